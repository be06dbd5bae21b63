using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.RestApi.Model.ApiResponses;

namespace WELVIZO.Model.Ticket
{
    /// <summary>
    /// What the new-ticket form starts from: the form windows, the chosen one's fields and the
    /// departments.
    /// </summary>
    public class AddTicketDetails
    {
        public IEnumerable<Department> AvailableDepartments { get; set; }

        public IEnumerable<FormSettings> FormSettings { get; set; }

        public IEnumerable<FormWindowField> FormWindowFields { get; set; }

        public long CurrentViewId { get; set; }
    }
}
