// Stand-in server for WELVIZO: canned responses, knowledge articles, attachment uploads and downloads.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.StubServer.Data;
using static WELVIZO.StubServer.Http.Api;

namespace WELVIZO.StubServer.Routes
{
    public static class ContentRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // Sets nest through parent_id (null = top level).
            app.MapGet("/api/canned_sets", () =>
            {
                lock (store.Sync)
                {
                    return Payload(new JObject
                    {
                        ["canned_sets"] = ToJson(store.CannedSets.Select(x => new JObject { ["id"] = x.Id, ["parent_id"] = x.ParentId, ["name"] = x.Name }))
                    });
                }
            });

            app.MapGet("/api/canned_sets/{id}/items", (string id) =>
            {
                lock (store.Sync)
                {
                    var set = store.CannedSets.FirstOrDefault(x => x.Id == id) ?? throw StoreException.NotFound("Canned set " + id);
                    return Payload(new JObject { ["set_content"] = ToJson(set.Items) });
                }
            });

            // Paged by startIndex and count.
            app.MapGet("/api/kb/articles", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var page = store.Articles.Skip(Math.Max(0, QueryInt(context, "startIndex", 0))).Take(Math.Max(0, QueryInt(context, "count", 15))).ToList();
                    return Ok(new JObject { ["knowledge_items"] = ToJson(page) });
                }
            });

            // search_term matches title, question or answer; no paging.
            app.MapGet("/api/kb/article/search", (HttpContext context) =>
            {
                var term = Query(context, "search_term") ?? "";
                lock (store.Sync)
                {
                    return Ok(new JObject { ["knowledge_items"] = ToJson(store.Articles.Where(x => Matches(x, term)).ToList()) });
                }
            });

            // Multipart: "name" (the file name, or only its extension for a photo) and "file".
            app.MapPost("/api/attachment/{kind}", async (string kind, HttpContext context) =>
            {
                if (kind != "chat" && kind != "ticket" && kind != "callback")
                {
                    return Fail("Unknown attachment kind " + kind + ".", 404);
                }

                if (!context.Request.HasFormContentType)
                {
                    return Fail("A multipart upload is needed.", 400);
                }

                var form = await context.Request.ReadFormAsync();
                var file = form.Files["file"] ?? form.Files.FirstOrDefault();
                if (file == null)
                {
                    return Fail("The upload has no file.", 400);
                }

                var name = form["name"].ToString();
                if (string.IsNullOrWhiteSpace(name) || name.StartsWith("."))
                {
                    name = string.IsNullOrEmpty(file.FileName) ? "file" + name : file.FileName;
                }

                name = Path.GetFileName(name.Trim('"'));
                using (var content = new MemoryStream())
                {
                    await file.CopyToAsync(content);
                    lock (store.Sync)
                    {
                        var id = store.NextId();
                        var attachment = new Attachment
                        {
                            Id = id,
                            Kind = kind,
                            Name = name,
                            ContentType = string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType,
                            Content = content.ToArray(),
                            Url = BaseUrl(context) + "files/" + id + "/" + Uri.EscapeDataString(name)
                        };
                        store.Attachments[id] = attachment;
                        return Ok(new JObject { ["attachment_id"] = id, ["url"] = attachment.Url }, "File uploaded.");
                    }
                }
            });

            app.MapGet("/files/{id}/{name}", (string id) =>
            {
                lock (store.Sync)
                {
                    return store.Attachments.TryGetValue(id, out var attachment)
                        ? Results.File(attachment.Content, attachment.ContentType, attachment.Name)
                        : Fail("File not found.", 404);
                }
            });
        }

        private static bool Matches(KnowledgeItem article, string term)
        {
            return new[] { article.Title, article.Question, article.Answer }.Any(x => x != null && x.Contains(term, StringComparison.OrdinalIgnoreCase));
        }
    }
}
