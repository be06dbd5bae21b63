/*
 * Navigation data for a department's details screen, holding the department and its agents.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.Model
{
    public class DepartmentDetailsNavigationData
    {
        public Department Department { get; set; }
        public IEnumerable<Agent> Agents { get; set; }
    }
}
