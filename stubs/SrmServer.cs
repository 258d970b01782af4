/*
 * Stand-in for the SRM server that SRMHelper.CreateNewRequest posts to. It checks cipherText
 * against the upper-case MD5 hex of the MD5 hex of detail + dateTime; on a match it appends the
 * request as a line to the log file set by SrmLog (default: srm-requests.log) and answers with the
 * request's new number, else 403.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RaldeZo.Stubs
{
    public static class SrmServer
    {
        private static readonly object LogLock = new object();

        public static void MapSrmServer(this WebApplication app)
        {
            string logFile = Path.GetFullPath(app.Configuration["SrmLog"] ?? "srm-requests.log");
            app.MapPost("/api/SRM/PostCreateNewRequest", (HttpRequest request) =>
            {
                IQueryCollection query = request.Query;
                string detail = query["detail"];
                if (query["cipherText"] != Md5Hex(Md5Hex(detail + query["dateTime"])))
                {
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                }

                int number;
                lock (LogLock)
                {
                    string line = string.Join("\t", query["dateTime"], query["username"], query["applicationId"], query["topicId"], detail.ReplaceLineEndings(" "));
                    File.AppendAllText(logFile, line + Environment.NewLine);
                    number = File.ReadLines(logFile).Count();
                }
                return Results.Ok(number);
            });
        }

        private static string Md5Hex(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
