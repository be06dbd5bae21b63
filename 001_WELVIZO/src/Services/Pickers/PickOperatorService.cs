/*
 * Lets one caller await an operator choice made elsewhere. PickOperator creates a fresh pending
 * task, which OnOperatorPicked then completes with the chosen Agent. CancelIfNotCompleted instead
 * cancels it, and that turns into a response carrying the "canceled" error message. PickOperator
 * must run before either of the other calls.
 */
using System.Threading.Tasks;
using WELVIZO.Model.ServiceObjects.People;

using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Pickers
{
    public class PickOperatorService
    {
        TaskCompletionSource<Agent> tcs;

        public async Task<Response<Agent>> PickOperator()
        {
            tcs = new TaskCompletionSource<Agent>();
            try
            {
                return new Response<Agent>(await tcs.Task);
            }
            catch (TaskCanceledException)
            {
                return new Response<Agent>().AddErrorMessage( "canceled");
            }
        }

        public void OnOperatorPicked(Agent operatorItem)
        {
            tcs.SetResult(operatorItem);
        }

        public void CancelIfNotCompleted()
        {
            if(!tcs.Task.IsCompleted)
                tcs.SetCanceled();
        }
    }
}
