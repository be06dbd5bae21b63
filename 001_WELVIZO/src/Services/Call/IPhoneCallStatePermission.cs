/*
 * Requests the phone call state permission asynchronously; the result is true or false.
 */
using System.Threading.Tasks;

namespace WELVIZO.Services.Call
{
    public interface IPhoneCallStatePermission
    {
        Task<bool> RequestPhoneCallStatePermission();
    }
}
