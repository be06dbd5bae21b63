/*
 * Carries one id on navigation. The empty constructor leaves Id null so it can be set later.
 */
namespace WELVIZO.Model.Navigation
{
    public class IdNavigationData
    {
        public IdNavigationData()
        {
        }

        public IdNavigationData(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }
}
