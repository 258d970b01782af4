/*
 * Wraps HTTP work for ASP.NET Core apps: extension methods read the client address and parse the
 * User-Agent header into a UserAgent, and Execute/ExecuteAsync send requests through one shared
 * HttpClient and turn the body into T. The method-and-URL overloads build an HttpRequestMessage
 * and pass it to the overload that sends it; ExecuteAsync awaits while Execute blocks on .Result.
 * Non-success responses yield default(T), except byte[] reads in ExecuteAsync.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace RaldeZo
{
    public static class HttpHelper
    {

        private static HttpClient _httpClient;

        /// <summary>
        /// Created on first access and reused by every Execute and ExecuteAsync call.
        /// </summary>
        public static HttpClient HttpClient
        {
            get
            {
                if (_httpClient == null)
                {
                    _httpClient = new HttpClient();
                }
                return _httpClient;
            }
        }


        public static string GetClientIpAddress(this HttpRequest request)
        {
            // Header values are returned as sent, so a comma-separated X-Forwarded-For list is not
            // split; "Unknown" comes back only when both headers are empty.
            string ipAddress = request.Headers["X-Forwarded-For"].ToString();
            if (string.IsNullOrEmpty(ipAddress))
                ipAddress = request.Headers["X-Real-IP"].ToString();
            return string.IsNullOrEmpty(ipAddress) ? "Unknown" : ipAddress;
        }

        public static UserAgent UserAgentInfo(this HttpRequest request)
        {
            // An absent header converts to a null string, which makes this return null.
            string userAgentString = request.Headers["User-Agent"];

            if (userAgentString == null)
                return null;

            return UserAgentInfo(userAgentString);
        }

        /// <summary>
        /// Example: "Mozilla/5.0 (iPhone; CPU iPhone OS 14_6 like Mac OS X) AppleWebKit/605.1.15
        /// (KHTML, like Gecko) Version/14.1.1 Mobile/15E148 Safari/604.1" gives MozillaProduct
        /// "Mozilla/5.0" and post-platform parts ["Version", "14.1.1"], so iOS 14.6 on iPhone with
        /// Browser "Safari" 14.1.1.
        /// </summary>
        public static UserAgent UserAgentInfo(string userAgentString)
        {
            UserAgent userAgentInfo = new UserAgent();

            // Find mozilla product, e.g. Mozilla. It still exists as it what's browsers used to be
            userAgentInfo.MozillaProduct = userAgentString.Split(new[] { ' ' }, 2)[0];

            // Find the platform the user agent is running on
            string platformString = userAgentString.Substring(userAgentString.IndexOf(" (") + 2);
            // Keeps the text between the first " (" and the next ")"; with no ")" it becomes
            // empty, and with no " (" the start index is 1, so all but the first character is
            // kept.
            platformString = platformString.Substring(0, Math.Max(0, platformString.IndexOf(")")));

            // Split what is after the platform string as this is browser specific
            string postPlatformString = userAgentString.Contains("(KHTML, like Gecko)") ? userAgentString.Substring(userAgentString.IndexOf("(KHTML, like Gecko)") + "(KHTML, like Gecko)".Length + 1) : null;
            // The first token after the KHTML marker, split on '/', such as ["Version", "14.1.1"];
            // null when the marker is missing or nothing follows it.
            string[] postPlatformSplit = string.IsNullOrEmpty(postPlatformString) ? null : postPlatformString.Split(' ')[0].Split('/');
            // Filter platform specific components
            if (platformString.StartsWith("iPhone"))
            {
                // IndexOf starts at 6 to skip the leading "iPhone" and find the one in "CPU iPhone
                // OS 14_6", so the third space-separated word is the version.
                string[] components = platformString.Substring(platformString.IndexOf("iPhone", 6)).Split(' ');

                userAgentInfo.PlatformName = "iOS";
                userAgentInfo.PlatformVersion = components[2].Replace("_", ".");
                userAgentInfo.Device = "iPhone";

                // A first token of "Mobile" is reported as Mail and "Version" as Safari; any other
                // token is used as the browser name.
                userAgentInfo.Browser = postPlatformSplit[0] == "Mobile" ? "Mail" : postPlatformSplit[0] == "Version" ? "Safari" : postPlatformSplit[0];
                userAgentInfo.BrowserVersion = postPlatformSplit[1];
            }
            else if (platformString.StartsWith("Linux"))
            {
                // A one-letter security flag (U, I or N) is dropped, so the platform comes second.
                string[] components = Array.FindAll(platformString.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries), c => c.Length > 1);
                // With "Linux; U; Android 10; Tab A" the filter leaves ["Linux", "Android 10",
                // "Tab A"], giving platform "Android", version "10" and device "Tab".
                var subc = components[1].Split(' ');
                // Has formats for both Android for tablet and mobile
                userAgentInfo.PlatformName = subc[0];
                userAgentInfo.PlatformVersion = subc[1];
                userAgentInfo.Device = components[2].Split(' ')[0];
            }
            else if (platformString.StartsWith("Windows"))
            {
                // Only the part before the first ';' is used, so "Windows NT 10.0; Win64; x64"
                // gives version "10.0".
                string[] components = platformString.Split(';')[0].Split(' ');

                userAgentInfo.PlatformName = "Windows";
                userAgentInfo.PlatformVersion = components[2];
            }
            else if (userAgentInfo.MozillaProduct == "Mozilla/4.0" && platformString.StartsWith("compatible; MSIE 7.0"))
            {
                var subs = platformString.Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries);
                // The browser comes from the entry third from the end: in "compatible; MSIE 7.0;
                // Windows NT 6.0; Win64" that is "MSIE 7.0", giving Browser "MSIE 7.0" and
                // BrowserVersion "7.0".
                postPlatformSplit = subs[subs.Length - 3].Split(' ');
                userAgentInfo.PlatformName = "Windows";
                userAgentInfo.PlatformVersion = subs[2].Split(' ')[2];
                userAgentInfo.Browser = string.Join(" ", postPlatformSplit.Take(2));
                userAgentInfo.BrowserVersion = postPlatformSplit.Last();
            }

            // Browsers doesnt have a common format, so some special demarcation is needed for those
            if (postPlatformSplit != null && String.IsNullOrEmpty(userAgentInfo.Browser))
            {
                userAgentInfo.Browser = postPlatformSplit[0];
                userAgentInfo.BrowserVersion = postPlatformSplit[1];
            }

            return userAgentInfo;
        }

        public static T ReadJson<T>(Stream jsonStream)
        {
            // T must be a type DataContractJsonSerializer supports; the stream is read from its
            // current position.
            var serializer = new DataContractJsonSerializer(typeof(T));
            return (T)serializer.ReadObject(jsonStream);
        }

        public static async Task<T> ExecuteAsync<T>(HttpRequestMessage req)
        {
            try
            {
                var response = await HttpClient.SendAsync(req);
                // Byte arrays are returned for any status code, before the success check.
                if (typeof(T) == typeof(byte[]))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    return (T)Convert.ChangeType(bytes, typeof(T));
                }
                var result = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    if (result == "null")
                        return default(T);
                    // Types whose TypeCode is not Object, such as int or string, are converted
                    // from the body text, e.g. "42" to 42 for int; all other types are
                    // deserialized as JSON.
                    var typeCode = System.Type.GetTypeCode(typeof(T));
                    if (typeCode == TypeCode.Object)
                    {
                        var json = await response.Content.ReadAsStreamAsync();
                        return ReadJson<T>(json);
                    }
                    else
                    {
                        return (T)Convert.ChangeType(result, typeCode);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Non-success responses reach this point and yield default(T).
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(typeof(T)))
            {
                return default(T);
            }
            return default(T);

        }
        public static Task<T> ExecuteAsync<T>(HttpMethod method, string url, HttpContent content = null)
        {
            // One trailing slash is removed, so ".../api/" is requested as ".../api".
            if (url.EndsWith("/"))
                url = url.Substring(0, url.Length - 1);
            var req = new HttpRequestMessage(method, url);
            if (content != null)
                req.Content = content;
            return ExecuteAsync<T>(req);
        }

        public static T Execute<T>(HttpRequestMessage req)
        {
            try
            {
                // Blocks on .Result; there is no byte[] branch here, so every T with TypeCode
                // Object goes through ReadJson.
                var response = HttpClient.SendAsync(req).Result;
                var result = response.Content.ReadAsStringAsync().Result;
                if (response.IsSuccessStatusCode)
                {
                    if (result == "null")
                        return default(T);
                    var typeCode = System.Type.GetTypeCode(typeof(T));
                    if ( typeCode == TypeCode.Object)
                    {
                        var json = response.Content.ReadAsStreamAsync().Result;
                        return  ReadJson<T>(json);
                    }
                    else
                    {
                        return (T)Convert.ChangeType(result, typeCode);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(typeof(T)))
            {
                return default(T);
            }
            else
            {
                return default(T);
            }

        }

        public static T Execute<T>(HttpMethod method, string url, HttpContent content = null)
        {
            if (url.EndsWith("/"))
                url = url.Substring(0, url.Length - 1);
            var req = new HttpRequestMessage(method, url);
            if (content != null)
                req.Content = content;
            return Execute<T>(req);
        }


    }

    public class UserAgent
    {
        public string MozillaProduct { get; set; }
        public string PlatformName { get; set; }
        public string PlatformVersion { get; set; }
        public string Browser { get; set; }
        public string BrowserVersion { get; set; }
        public string Device { get; set; }
    }
}
