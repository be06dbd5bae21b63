/*
 * A form item with a unique id that exposes its selection state, submitted value, form id and the
 * IsFormNotFieldParameter flag.
 */
namespace WELVIZO.Model.AddForm
{
    public interface IFormField : IUniqueId
    {
        bool IsSelected { get; }

        string FormValue { get; }

        string FormId { get; }

        bool IsFormNotFieldParameter { get; }
    }
}
