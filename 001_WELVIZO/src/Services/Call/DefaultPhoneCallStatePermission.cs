/*
 * Grants the phone-call-state permission at once, always returning true without asking.
 */
using System.Threading.Tasks;

namespace WELVIZO.Services.Call
{
    public class DefaultPhoneCallStatePermission : IPhoneCallStatePermission
    {
        public Task<bool> RequestPhoneCallStatePermission()
        {
            return Task.FromResult(true);
        }
    }
}
