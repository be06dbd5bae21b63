// Stand-in server for WELVIZO: operators, their online status, departments and department tags.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.Extensions;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    public static class OperatorRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/operator/{id}", (string id) =>
            {
                lock (store.Sync)
                {
                    return Payload(new[] { store.AgentOf(Operator(store, id)) });
                }
            });

            app.MapGet("/api/operator/{id}/status", (string id) =>
            {
                lock (store.Sync)
                {
                    return Payload(new JObject { ["is_online"] = Operator(store, id).Agent.IsOnline });
                }
            });

            // status: "online" or "offline"; operators set their own, or others' with log_people_off.
            app.MapPost("/api/operator/{id}/status/{status}", (string id, string status, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var account = Operator(store, id);
                    if (account != Me(context) && !Me(context).Agent.CanLogPeopleOff())
                    {
                        return Fail("You may not change another operator's status.");
                    }

                    if (status != "online" && status != "offline")
                    {
                        return Fail("Unknown status " + status + ".");
                    }

                    account.Agent.IsOnline = status == "online";
                    account.Agent.Status = status == "online" ? PersonStatus.Chatting : PersonStatus.Offline;
                    return Ok(new JObject { ["status"] = status }, account.Agent.Fullname + " is now " + status + ".");
                }
            });

            app.MapPost("/api/operator/{operatorId}/logout", (string operatorId, HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var account = Operator(store, operatorId);
                    if (!Me(context).Agent.CanLogPeopleOff())
                    {
                        return Fail("You may not log other operators off.");
                    }

                    account.Agent.IsOnline = false;
                    account.Agent.Status = PersonStatus.Offline;
                    return Ok(new JObject(), account.Agent.Fullname + " has been logged off.");
                }
            });

            app.MapGet("/api/departments", () =>
            {
                lock (store.Sync)
                {
                    return Payload(store.Departments.Select(x => new JObject
                    {
                        ["department_id"] = x.Id,
                        ["department_name"] = x.Name,
                        ["department_description"] = x.Description,
                        ["department_email"] = x.Email
                    }));
                }
            });

            // department_id (optional) and online=true narrow the list.
            app.MapGet("/api/operators", (HttpContext context) =>
            {
                var departmentId = Query(context, "department_id");
                var onlineOnly = string.Equals(Query(context, "online"), "true", StringComparison.OrdinalIgnoreCase);
                lock (store.Sync)
                {
                    return Payload(store.Operators
                        .Where(x => string.IsNullOrEmpty(departmentId) || x.Agent.Departments.Any(d => d.Id == departmentId))
                        .Where(x => !onlineOnly || x.Agent.IsOnline)
                        .Select(store.AgentOf)
                        .ToList());
                }
            });

            app.MapGet("/api/department/{departmentId}/tags", (string departmentId) =>
            {
                lock (store.Sync)
                {
                    var department = store.FindDepartment(departmentId) ?? throw StoreException.NotFound("Department " + departmentId);
                    return Payload(department.Tags.OrderBy(x => x.ItemOrder).ToList());
                }
            });
        }

        public static OperatorAccount Operator(Store store, string id)
        {
            return store.FindOperator(id) ?? throw StoreException.NotFound("Operator " + id);
        }
    }
}
