/*
 * Builds an HTML error report by filling placeholders in a template loaded from the project's
 * resources. CreateExceptionMessage adds exception text, application details, machine name and
 * first IPv4 address; when an HTTP request is given it also adds a header table, the raw body and
 * request fields. Comment markers are substituted so one template section is hidden depending on
 * whether a request was given, and leftover {Name} placeholders are stripped last.
 */
using Microsoft.AspNetCore.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace RaldeZo
{


    public class PRINOVIOExceptionReporter
    {
        /// <summary>
        /// Matches brace tokens of a letter followed by one or more word characters, e.g. "{RAW}"
        /// when no request is given; single-letter tokens like "{x}" are not matched.
        /// </summary>
        private static readonly Regex EmptyHeader = new Regex(@"{([A-Z])\w+}", RegexOptions.IgnoreCase | RegexOptions.None);
        /// <summary>
        /// Looks up Exception's non-public _stackTraceString instance field by reflection; GetField
        /// returns null when no such field exists.
        /// </summary>
        private static readonly FieldInfo STACK_TRACE_STRING_FI = typeof(Exception).GetField("_stackTraceString", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly Type TRACE_FORMAT_TI = Type.GetType("System.Diagnostics.StackTrace").GetNestedType("TraceFormat", BindingFlags.NonPublic);
        private static readonly MethodInfo TRACE_TO_STRING_MI = typeof(System.Diagnostics.StackTrace).GetMethod("ToString", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { TRACE_FORMAT_TI }, null);

        internal async System.Threading.Tasks.Task<string> CreateExceptionMessage(string applicationName, string version, Exception exception, Microsoft.AspNetCore.Http.HttpRequest httpRequest, Assembly assembly, string username)
        {
            string machine = Environment.MachineName;
            string strHostName = Dns.GetHostName();
            IPHostEntry ipEntry = await Dns.GetHostEntryAsync(strHostName);
            IPAddress[] addr = ipEntry.AddressList;
            string ipAddress = "";
            // Keeps the first IPv4 address; ipAddress stays empty when the host reports none.
            foreach (IPAddress ipAdd in addr)
            {
                if (ipAdd.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    ipAddress = ipAdd.ToString();
                    break;
                }
            }

            string bodyHtml = Properties.Resources.ResourceManager.GetString("PRINOVIOExceptionReporter");
            // Exception text, user name and request values are HTML-encoded before insertion;
            // application name, version and machine name go in as they are.
            bodyHtml = bodyHtml.Replace("{errorMessage}", WebUtility.HtmlEncode(exception.GetBaseException().GetType().ToString() + " : " + exception.Message));
            bodyHtml = bodyHtml.Replace("{errorDetail}", WebUtility.HtmlEncode(exception.ToString()));
            bodyHtml = bodyHtml.Replace("{applicationData}", "Application : " + assembly.FullName);
            bodyHtml = bodyHtml.Replace("{dateCreated}", DateTime.Now.ToString("dd/MM/yyy HH:mm"));
            bodyHtml = bodyHtml.Replace("{GI_APPLICATION}", applicationName);
            bodyHtml = bodyHtml.Replace("{GI_VERSION}", version);
            bodyHtml = bodyHtml.Replace("{GI_MACHINE}", machine);
            bodyHtml = bodyHtml.Replace("{GI_IP}", ipAddress);
            bodyHtml = bodyHtml.Replace("{GI_USER}", WebUtility.HtmlEncode(username));

            bodyHtml = bodyHtml.Replace("{GI_CREATED_DATETIME}", DateTime.Now.ToString("dd/MM/yyy HH:mm"));

            if (httpRequest != null)
            {
                string httpInfo = string.Empty;

                // Each header becomes one table row holding its name and its comma-joined values,
                // both encoded.
                List<KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues>> headers = httpRequest.Headers.ToList();
                foreach (var header in headers)
                {
                    httpInfo += string.Format("<tr><td>{0}</td><td colspan=\"3\">{1}</td></tr>\n", WebUtility.HtmlEncode(header.Key), WebUtility.HtmlEncode(header.Value.ToString()));
                }

                // A buffered body is read from its start; the framework's stream is left open.
                if (httpRequest.Body.CanSeek)
                {
                    httpRequest.Body.Position = 0;
                }
                using (var reader = new StreamReader(httpRequest.Body, leaveOpen: true))
                {
                    string raw = await reader.ReadToEndAsync();
                    bodyHtml = bodyHtml.Replace("{RAW}", WebUtility.HtmlEncode(raw));
                }


                bodyHtml = bodyHtml.Replace("{httpInfo}", httpInfo);
                bodyHtml = bodyHtml.Replace("{REMOTE_USER}", WebUtility.HtmlEncode(username));
                bodyHtml = bodyHtml.Replace("{REMOTE_ADDR}", httpRequest.HttpContext.Connection.RemoteIpAddress?.ToString());
                bodyHtml = bodyHtml.Replace("{HTTP_PATH}", WebUtility.HtmlEncode(httpRequest.Path.Value));
                bodyHtml = bodyHtml.Replace("{HTTP_REFERER}", WebUtility.HtmlEncode(httpRequest.Headers["referer"].ToString()));
                bodyHtml = bodyHtml.Replace("{HTTP_USER_AGENT}", WebUtility.HtmlEncode(httpRequest.Headers["User-Agent"].ToString()));
                // With a request, the section between the web comment tags is wrapped in <!-- -->;
                // without one, the other section is wrapped instead.
                bodyHtml = bodyHtml.Replace("{openCommentTag}", "");
                bodyHtml = bodyHtml.Replace("{closeCommentTag}", "");
                bodyHtml = bodyHtml.Replace("{openWebCommentTag}", "<!--");
                bodyHtml = bodyHtml.Replace("{closeWebCommentTag}", "-->");
            }
            else
            {
                bodyHtml = bodyHtml.Replace("{openCommentTag}", "<!--");
                bodyHtml = bodyHtml.Replace("{closeCommentTag}", "-->");
                bodyHtml = bodyHtml.Replace("{openWebCommentTag}", "");
                bodyHtml = bodyHtml.Replace("{closeWebCommentTag}", "");
            }

            // Runs last so every placeholder not filled above is removed.
            bodyHtml = EmptyHeader.Replace(bodyHtml, "");
            return bodyHtml;
        }

    }
}
