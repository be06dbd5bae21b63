/*
 * An option exposed only as an id and a value.
 */
namespace WELVIZO.Model.FilterRelated
{
    public interface ISelectModel
    {
        string Id { get; set; }

        string Value { get; set; }
    }
}
