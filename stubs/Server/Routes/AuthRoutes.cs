// Stand-in server for WELVIZO: sign-in and token refresh, sign-out, password reset, push subscription.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    public static class AuthRoutes
    {
        public const string ClientId = "welvizo-mobile";
        public const string ClientSecret = "welvizo-mobile-secret";

        public static void Map(WebApplication app, Store store)
        {
            // grant_type=password (username, password, device_id) or refresh_token (refresh_token).
            app.MapPost("/oauth/token", (HttpContext context) =>
            {
                if (Query(context, "client_id") != ClientId || Query(context, "client_secret") != ClientSecret)
                {
                    return Json(new JObject { ["error"] = "invalid_client", ["error_description"] = "Unknown client." }, 401);
                }

                var includeOperator = string.Equals(Query(context, "include_operator_info"), "true", StringComparison.OrdinalIgnoreCase);
                var token = Query(context, "grant_type") switch
                {
                    "password" => store.Tokens.SignIn(Query(context, "username"), Query(context, "password"), Query(context, "device_id"), includeOperator),
                    "refresh_token" => store.Tokens.Refresh(Query(context, "refresh_token"), includeOperator),
                    _ => null
                };
                return token == null
                    ? Json(new JObject { ["error"] = "invalid_grant", ["error_description"] = "Invalid login, password or refresh token." }, 401)
                    : Json(token);
            });

            app.MapPost("/api/operator/sign_out", async (HttpContext context) =>
            {
                var body = await Body(context);
                var deviceId = Query(context, "device_id") ?? (string)body["device_id"];
                var account = store.Tokens.Validate((string)body["access_token"]);
                if (account == null)
                {
                    return Json(new JObject { ["error"] = "invalid_token", ["message"] = "A valid access token is needed." }, 401);
                }

                lock (store.Sync)
                {
                    account.DeviceIds.Remove(deviceId);
                }

                return Ok(message: "Signed out.");
            });

            app.MapPost("/api/password/reset", async (HttpContext context) =>
            {
                var username = (string)(await Body(context))["username"];
                if (string.IsNullOrWhiteSpace(username))
                {
                    return Fail("A username is needed.", 400);
                }

                lock (store.Sync)
                {
                    store.PasswordResets.Add(username);
                }

                return Ok(message: "If the account exists, a reset link was sent.");
            }).Bare();

            // system: a comma-separated list such as "callback,repeat_chat" (empty = none).
            app.MapPost("/api/notifications/subscribe", (HttpContext context) =>
            {
                var account = Me(context);
                lock (store.Sync)
                {
                    account.PushSystems = (Query(context, "system") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct().ToList();
                    var deviceId = Query(context, "device_id");
                    if (!string.IsNullOrEmpty(deviceId) && !account.DeviceIds.Contains(deviceId))
                    {
                        account.DeviceIds.Add(deviceId);
                    }

                    return Ok(account.PushSystems, "Notification settings saved.");
                }
            });
        }
    }
}
