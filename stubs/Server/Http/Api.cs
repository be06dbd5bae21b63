// Stand-in server for WELVIZO: JSON (Newtonsoft, so names follow the app's [JsonProperty]), envelopes, request reading.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELVIZO.StubServer.Data;

namespace WELVIZO.StubServer.Http
{
    public static class Api
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };

        public static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        public static JToken ToJson(object value)
        {
            return value == null ? JValue.CreateNull() : value as JToken ?? JToken.FromObject(value, Serializer);
        }

        public static IResult Json(object body, int statusCode = 200)
        {
            return Results.Content(JsonConvert.SerializeObject(ToJson(body), Settings), "application/json", Encoding.UTF8, statusCode);
        }

        // ApiResponseWithStatus: {"status":"ok","message":...,"payload":...}.
        public static IResult Ok(object payload = null, string message = null)
        {
            return Json(new JObject { ["status"] = "ok", ["message"] = message, ["payload"] = ToJson(payload) });
        }

        public static IResult Fail(string message, int statusCode = 200)
        {
            return Json(new JObject { ["status"] = "error", ["message"] = message, ["payload"] = null }, statusCode);
        }

        // For a route whose client method returns a bare Task (no envelope the app reads), a refusal
        // of the store is an HTTP error (400) that carries the message, as the app sees only that.
        public static RouteHandlerBuilder Bare(this RouteHandlerBuilder route)
        {
            return route.AddEndpointFilter(async (context, next) =>
            {
                try
                {
                    return await next(context);
                }
                catch (StoreException ex) when (ex.StatusCode == 200)
                {
                    return Fail(ex.Message, 400);
                }
            });
        }

        // LHApiResponse: {"payload":...}.
        public static IResult Payload(object payload)
        {
            return Json(new JObject { ["payload"] = ToJson(payload) });
        }

        public static OperatorAccount Me(HttpContext context)
        {
            return (OperatorAccount)context.Items[typeof(OperatorAccount)];
        }

        public static string Query(HttpContext context, string name)
        {
            var value = context.Request.Query[name];
            return value.Count == 0 ? null : value.ToString();
        }

        public static int QueryInt(HttpContext context, string name, int fallback)
        {
            return int.TryParse(Query(context, name), out var value) ? value : fallback;
        }

        // The JSON body, or an empty object when there is none.
        public static async Task<JObject> Body(HttpContext context)
        {
            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
            {
                var text = await reader.ReadToEndAsync();
                return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            }
        }

        // A value from the JSON body, else from the query string (complex parameters of DELETE may
        // arrive either way).
        public static string BodyOrQuery(JObject body, HttpContext context, string name)
        {
            return (string)body[name] ?? Query(context, name);
        }

        public static string BaseUrl(HttpContext context)
        {
            return context.Request.Scheme + "://" + context.Request.Host + "/";
        }

        // Refusals of the store become error envelopes; unreadable JSON a 400.
        public static async Task Guard(HttpContext context, Func<Task> next)
        {
            try
            {
                await next();
            }
            catch (StoreException ex) when (!context.Response.HasStarted)
            {
                await Fail(ex.Message, ex.StatusCode).ExecuteAsync(context);
            }
            catch (JsonException ex) when (!context.Response.HasStarted)
            {
                await Fail("Malformed JSON: " + ex.Message, 400).ExecuteAsync(context);
            }
        }

        // Everything but sign-in, password reset, sign-out (whose body carries the access token, as
        // the app has dropped its session by then), file downloads and the socket (which checks its
        // own ?token=) needs "Authorization: Bearer <valid access token>".
        public static async Task Authenticate(HttpContext context, Func<Task> next, Store store)
        {
            var path = context.Request.Path;
            var open = path.StartsWithSegments("/oauth") || path.StartsWithSegments("/api/password/reset")
                       || path.StartsWithSegments("/api/operator/sign_out")
                       || path.StartsWithSegments("/files") || path.StartsWithSegments("/socket");
            if (!open)
            {
                var header = context.Request.Headers.Authorization.ToString();
                var account = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                    ? store.Tokens.Validate(header.Substring(7).Trim())
                    : null;
                if (account == null)
                {
                    await Json(new JObject { ["error"] = "invalid_token", ["message"] = "A valid access token is needed." }, 401).ExecuteAsync(context);
                    return;
                }

                context.Items[typeof(OperatorAccount)] = account;
            }

            await next();
        }
    }
}
