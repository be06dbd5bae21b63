/*
 * Refit contract that subscribes a device to push notifications; system, device_id and device_type
 * are sent as query parameters.
 */
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using Refit;

namespace WELVIZO.RestApi.Rest.RealInterfaces
{
    public interface INotificationsApi
    {
        [Post("/api/notifications/subscribe")]
        Task<ApiResponseWithStatus> SubscribeToPushNotifications(string system, [AliasAs("device_id")] string deviceId, [AliasAs("device_type")] string deviceType);
    }
}
