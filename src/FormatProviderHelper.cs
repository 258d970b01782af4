/*
 * Shared Thai and US English culture providers that NumberingHelper parses numbers with.
 */
using System;
using System.Globalization;

namespace RaldeZo
{
    public static class FormatProviderHelper
    {
        public static IFormatProvider formatProviderTH = CultureInfo.GetCultureInfo("th-TH");
        public static IFormatProvider formatProviderEN = CultureInfo.GetCultureInfo("en-US");
    }
}
