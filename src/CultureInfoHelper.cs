/*
 * Shared read-only Thai and British English cultures for formatting, created once when the type
 * loads.
 */
using System.Globalization;

namespace RaldeZo
{
    public static class CultureInfoHelper
    {
        public static CultureInfo CultureInfoTH = CultureInfo.GetCultureInfo("th-TH");
        public static CultureInfo CultureInfoEN = CultureInfo.GetCultureInfo("en-GB");
    }
}
