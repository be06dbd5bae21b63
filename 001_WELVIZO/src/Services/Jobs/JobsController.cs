using System.Collections.Generic;
using System.Linq;

namespace WELVIZO.Services.Jobs
{
    public class JobsController
    {
        private readonly IList<Job> _jobs;

        public JobsController()
        {
            _jobs = new List<Job>();
        }

        public JobsController Add(Job job)
        {
            _jobs.Add(job);
            return this;
        }

        public void Start()
        {
            // Only idle jobs are started; a job in the middle of OnExecuted counts as not running
            // and is started again.
            foreach (var job in _jobs.Where(x => !x.IsRunning))
                job.Start();
        }

        public void Stop()
        {
            // Every job is stopped, including one that is executing its work and so does not
            // count as running.
            foreach (var job in _jobs)
                job.Stop();
        }
    }
}
