/*
 * Regex helpers for HTML strings that collapse whitespace, replace the title element's text, and
 * extract the style element's text.
 */
using System.Text.RegularExpressions;

namespace RaldeZo
{


    public static class HtmlHelper
    {
        public static readonly Regex TitleRegex = new Regex("<title>([\\s\\S]*)<\\/title>");
        public static readonly Regex StyleRegex = new Regex("<style.*>([\\s\\S]*)<\\/style>");
        public static readonly Regex WhitespaceRegex = new Regex(@"(^\s+)|\s(?=\s+)|(\s+$)");
        public static readonly Regex WhitespaceRegex2 = new Regex(@"(>)(\s{1,})(<)");
        public static string RemoveWhitespaces(string html)
        {
            // Trims both ends and drops each whitespace character that is followed by more, so "a
            // b" becomes "a b"; whitespace between tags is then removed.
            html = WhitespaceRegex.Replace(html, "");
            html = WhitespaceRegex2.Replace(html, "><");
            return html.Replace("\n", "").Replace("\r\n", "");
        }

        public static string ReplaceTitle(string html, string title)
        {
            if (!string.IsNullOrEmpty(title))
            {
                // "$" is doubled because Regex.Replace reads it in the replacement as a group
                // reference.
                html = TitleRegex.Replace(html, string.Format("<title>{0}</title>", title.Replace("$", "$$")));
            }
            return html;
        }

        public static string GetStyle(string html)
        {
            return StyleRegex.Match(html).Result("$1");
        }
    }

}
