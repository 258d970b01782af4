/*
 * Fetches a rendered report from a Reporting Services server through URL access. BuildQueryString
 * turns the server, report path, parameters and format into a render URL, with GetFormat supplying
 * the format name. GetReportBinary sends an authenticated GET and returns the body bytes, or null
 * with a message in errorMsg. ReportParameter formats DateTime values with a fixed pattern and
 * culture so the URL does not depend on the current culture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace RaldeZo
{
    public static class ReportingHelper
    {
        /// <summary>
        /// ดาวน์โหลดรายงานซึ่งอยู่บน SSRS 2005 และส่งผลกลับในรูปแบบของ Byte-Stream
        /// </summary>
        /// <param name="errorMsg">ข้อความผิดพลาดที่อาจเกิดขึ้น</param>
        /// <param name="reportServer">ชื่อรายงานเซิร์ฟเวอร์</param>
        /// <param name="reportName">ชื่อรายงาน</param>
        /// <param name="format">รูปแบบของรายงานที่ร้องขอมา เช่น PDF,Excel 2003, CSV ฯลฯ</param>
        /// <param name="parameters">ชุดของตัวแปรที่ใช้ในการสร้างรายงาน</param>
        /// <param name="timeout">การหมดเวลา</param>
        /// <param name="username">ชื่อผู้ใช้ที่ใช้ดาวน์โหลดรายงาน</param>
        /// <param name="password">รหัสผ่านของผู้ใช้</param>
        /// <returns>Stream ของไฟล์รายงาน</returns>
        public static byte[] GetReportBinary(out string errorMsg, string reportServer, string reportName, ReportFormat format, IEnumerable<ReportParameter> parameters, int timeout = 15000, string username = null, string password = null)
        {
            // Stays null on every failure path, so a null result together with errorMsg marks a
            // failure.
            byte[] data = null;
            HttpWebRequest webRequest;
            HttpWebResponse response = null;

            // Build Request
            var request = BuildQueryString(reportServer, reportName, format, parameters);

            try
            {
                // Get Http Request and assign some value to it.
                webRequest = (HttpWebRequest)WebRequest.Create(request);
                webRequest.Timeout = timeout;
                // A null username or password falls back to built-in default credentials.
                webRequest.Credentials = new NetworkCredential(username ?? "<report-username>", password ?? "<report-password>");

                // Get response stream and convert into Byte-Stream
                response = (HttpWebResponse)webRequest.GetResponse();
                data = IOHelper.ReadToEnd(response.GetResponseStream());

                // Set to null only on success; each catch path below sets it instead.
                errorMsg = null;

            }
            catch (WebException ex)
            {
                // Only WebException is handled here; any other exception, such as one from a
                // malformed URL, propagates to the caller.
                try
                {
                    // With no response (timeout, name resolution or connection failure), the
                    // message comes from the exception and its inner exception.
                    if (ex.Response == null)
                    {
                        if (ex.InnerException == null)
                        {
                            errorMsg = string.Format("{0} : {1}", ex.GetType(), ex.Message);
                        }
                        else
                        {
                            errorMsg = string.Format("{0} : {1}", ex.Message, ex.InnerException.Message);
                        }
                    }
                    else
                    {
                        // Reads the server's error page so its message text can be extracted.
                        string message = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();

                        if (ex.Response != null)
                        {
                            ex.Response.Close();
                        }

                        // Removing line breaks lets the regex below, whose dot does not match a
                        // newline, span text that was spread over several lines.
                        message = message.Replace("\r\n", "").Replace("\t", "");

                        Regex pattern = new Regex("<li>.*?<a");
                        Match m = pattern.Match(message);
                        message = m.Value;

                        // Strips the 4-character "<li>" and the last 3 characters, so for
                        // "<li>Error text <a" (17 characters) Substring(4, 10) gives "Error text".
                        // When nothing matched, Value is empty, Substring throws, and the catch
                        // below reports both messages.
                        errorMsg = message.Substring(4, message.Length - 7);

                    }
                }
                catch (Exception ex1)
                {
                    // Reached when the error page cannot be read or parsed.
                    errorMsg = ex.Message + " :: " + ex1.Message;
                }
            }
            finally
            {
                // Closes the response on every path; it is still null when GetResponse threw.
                response?.Close();
            }

            return data;
        }

        private static string BuildQueryString(string reportServer, string reportName, ReportFormat format, IEnumerable<ReportParameter> parameters)
        {
            // Build Request (Command + CommonParameter + CustomParameters)
            StringBuilder sb = new StringBuilder();
            // Plain http; the report path follows "?/", and commands and parameters are appended
            // with &.
            sb.AppendFormat("http://{0}/ReportServer?/", reportServer);

            // reportname &rs:format=pdf,csv,Excel,excel,tiff,png,image/tiff,image/png,XML
            sb.Append(Uri.EscapeDataString(reportName));

            sb.Append("&rs:Command=Render&rc:Toolbar=false");

            // Parameters
            foreach (ReportParameter p in parameters)
            {
                // Keys are inserted as given and only values are escaped; a null Value becomes an
                // empty string through Convert.ToString.
                sb.AppendFormat("&{0}={1}", p.Key, Uri.EscapeDataString(Convert.ToString(p.Value)));
            }

            sb.AppendFormat("&rs:Format={0}", GetFormat(format));

            return sb.ToString();
        }

        /// <summary>
        /// Maps each ReportFormat to the render format name the server expects; unlisted values
        /// default to pdf.
        /// </summary>
        private static string GetFormat(ReportFormat format)
        {
            switch (format)
            {
                case ReportFormat.Excel2003:
                    return "excel";
                case ReportFormat.Excel2007:
                    return "EXCELOPENXML";
                case ReportFormat.PDF:
                    return "pdf";
                case ReportFormat.CSV:
                    return "csv";
                case ReportFormat.WORD:
                    return "WORDOPENXML";
                case ReportFormat.HTML:
                    return "HTML";
                default:
                    return "pdf";
            }
        }
    }
    /// <summary>
    /// รูปแบบของรายงานที่ร้องขอ
    /// </summary>
    public enum ReportFormat
    {
        Excel2003,
        Excel2007,
        PDF,
        CSV,
        WORD,
        HTML
    }

    /// <summary>
    /// ตัวแปรที่ใช้ในการดาวน์โหลดรายงาน
    /// </summary>
    public class ReportParameter
    {
        /// <summary>
        /// ชื่อของตัวแปร
        /// </summary>
        public string Key { get; set; }

        private object value;

        /// <summary>
        /// The getter returns a string or null, never the stored object, so BuildQueryString always
        /// sees formatted text.
        /// </summary>
        public object Value
        {
            get
            {
                // A boxed DateTime? carries a plain DateTime, so it also takes this branch.
                if (value?.GetType() == typeof(DateTime))
                {
                    // Month, day and year in that order with a 24-hour clock and no leading zeros
                    // on month, day or hour, using the culture from CultureInfoHelper.
                    return ((DateTime)value).ToString("M/d/yyyy H:mm:ss", CultureInfoHelper.CultureInfoEN);
                }
                else
                {
                    return value?.ToString();
                }
            }
            set
            {
                this.value = value;
            }
        }

        public ReportParameter()
        {}

        /// <summary>
        /// ตัวแปรที่ใช้ในการดาวน์โหลดรายงาน
        /// </summary>
        /// <param name="key">ชื่อตัวแปร</param>
        /// <param name="value">ค่าของตัวแปร</param>
        public ReportParameter(string key, object value)
        {
            this.Key = key;
            this.value = value;
        }
    }
}
