/*
 * Holds a username and password pair for saved login data.
 */
namespace WELVIZO.Model
{
    public class SavedLoginDataModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
