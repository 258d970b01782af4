/*
 * Stand-in for the report server that ReportingHelper.GetReportBinary calls. It renders nothing: it
 * fills the report's template in Reports/ (name.txt) with the request's parameters, {key} standing
 * for each value, and returns the text as the body with the requested format's content type. An
 * unknown report gets the report server's error page with status 404.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RaldeZo.Stubs
{
    public static class ReportServer
    {
        private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "excel", "application/vnd.ms-excel" },
            { "EXCELOPENXML", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "pdf", "application/pdf" },
            { "csv", "text/csv" },
            { "WORDOPENXML", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "HTML", "text/html" }
        };

        public static void MapReportServer(this WebApplication app)
        {
            // The raw query is /{report}&rs:Command=Render&rc:Toolbar=false&{key}={value}...&rs:Format={format}.
            app.MapGet("/ReportServer", (HttpContext context) =>
            {
                string[] parts = (context.Request.QueryString.Value ?? string.Empty).TrimStart('?').Split('&');
                string report = Uri.UnescapeDataString(parts[0]);
                string template = Path.Combine(AppContext.BaseDirectory, "Reports", report.TrimStart('/') + ".txt");
                if (!File.Exists(template))
                {
                    string page = string.Format("<html><head><title>Report Server</title></head><body><h1>Report Server Error</h1><hr><ul><li>The item '{0}' cannot be found. <a href=\"/ReportServer\">Report Server</a></li></ul></body></html>", WebUtility.HtmlEncode(report));
                    return Results.Content(page, "text/html", null, StatusCodes.Status404NotFound);
                }

                string text = File.ReadAllText(template);
                string format = "pdf";
                for (int i = 1; i < parts.Length; i++)
                {
                    string[] pair = parts[i].Split('=', 2);
                    string key = Uri.UnescapeDataString(pair[0]);
                    string value = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : string.Empty;
                    if (key == "rs:Format")
                    {
                        format = value;
                    }
                    text = text.Replace("{" + key + "}", value);
                }
                return Results.Text(text, ContentTypes.GetValueOrDefault(format, "application/octet-stream"));
            });
        }
    }
}
