/*
 * Describes a model's ticket properties: a settable selected priority, category and department,
 * each alongside a read-only sequence of the values available to choose from.
 */
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.Ticket;
using System.Collections.Generic;

namespace WELVIZO.ViewModels.Tickets
{
    public interface IModelWithTicketProperties
    {
        TicketPriority SelectedPriority { get; set; }

        TicketCategory SelectedCategory { get; set; }

        Department SelectedDepartment { get; set; }
        
        IEnumerable<Department> AvailableDepartments { get; }

        IEnumerable<TicketPriority> Priorities { get; }

        IEnumerable<TicketCategory> AvailableCategories { get; }
    }
}
