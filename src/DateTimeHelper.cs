/*
 * Extension helpers for ages, elapsed time, Thai or English duration text, parsing Thai duration
 * strings, and rounding times to minute intervals. The int and remaining-time helpers build a
 * TimeSpan and hand it to the TimeSpan formatters. Those formatters drop zero parts and fall back
 * to a zero-minutes text.
 */
using System;
using System.Text.RegularExpressions;

namespace RaldeZo
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Year difference minus one while this year's anniversary, time of day included, is still
        /// ahead; someone born on day 10 of month 6 and checked on day 1 of month 6 thirty years
        /// later is 29.
        /// </summary>
        public static int GetYearsOld(this DateTime datetime)
        {
            DateTime today = DateTime.Now;
            int age = today.Year - datetime.Year;
            if (today < datetime.AddYears(age))
                age--;
            return age;
        }
        public static TimeSpan ClearMilliSeconds(this TimeSpan ts)
        {
            return ts.Subtract(TimeSpan.FromMilliseconds(ts.Milliseconds));
        }
        public static DateTime ClearMilliSeconds(this DateTime dt) => dt.AddMilliseconds(-dt.Millisecond);
        public static DateTime ClearSecond(this DateTime dt) => dt.AddMilliseconds(-(dt.Second * 1000 + dt.Millisecond));
        /// <summary>
        /// Formats the time from dt to now in Thai words, dropping milliseconds; a future dt gives
        /// negative parts.
        /// </summary>
        public static string ToTimeRemainingString(this DateTime dt)
        {
            var remaining = DateTime.Now.Subtract(dt);
            remaining = remaining.Subtract(TimeSpan.FromMilliseconds(remaining.Milliseconds));
            return remaining.ToLongTimeString();
        }
        public static string ToTimeRemainingStringShort(this DateTime dt)
        {
            var remaining = DateTime.Now.Subtract(dt);
            remaining = remaining.Subtract(TimeSpan.FromMilliseconds(remaining.Milliseconds));
            return remaining.ToShortTimeString();
        }
        /// <summary>
        /// Returns zero for null or empty input, then tries TimeSpan.TryParse with the current
        /// culture, which accepts 01:30:00, before the Thai patterns.
        /// </summary>
        public static TimeSpan ToTimeSpan(this string str)
        {
            if (str == null || str.Length == 0) return TimeSpan.Zero;

            int days = 0, hours = 0, minutes = 0, seconds = 0;
            TimeSpan ts;
            if (TimeSpan.TryParse(str, out ts))
                return ts;
            //regex to check in case "seconds"
            Regex regSeconds = new Regex(@"^(\d{1,2})\s?(วินาที|วิ)");
            // Checked first because the combined pattern would read the ว that starts วิ as days,
            // turning 30วิ into 30 days.
            if (regSeconds.IsMatch(str))
            {
                seconds = Convert.ToInt32(regSeconds.Match(str).Groups[1].Value);
            }
            else
            {
                //regex to check in case not only "seconds"
                Regex reg = new Regex(@"((\d{1,2})\s?(วัน|ว))?\s?((\d{1,3})\s?(ชั่วโมง|ช))?\s?((\d{1,3})\s?(นาที|น))?\s?((\d{1,2})\s?(วินาที|วิ))?\s?");
                // Every part is optional, so the match succeeds at position 0. Parts must begin
                // there, in day, hour, minute, second order: 1ว 2ช 30น gives 1 day 2 hours 30
                // minutes, and other text gives zero.
                Match m = reg.Match(str);
                if (m.Groups[1].Success)
                {
                    days = Convert.ToInt32(m.Groups[2].Value);
                }
                if (m.Groups[4].Success)
                {
                    hours = Convert.ToInt32(m.Groups[5].Value);
                }
                if (m.Groups[7].Success)
                {
                    minutes = Convert.ToInt32(m.Groups[8].Value);
                }
                if (m.Groups[10].Success)
                {
                    seconds = Convert.ToInt32(m.Groups[11].Value);
                }
            }
            // Hours above 23 carry into days, so 30ช gives 1 day 6 hours.
            return new TimeSpan(days, hours, minutes, seconds);
        }
        public static string ToShortTimeString(this int durationInSeconds)
        {
            return new TimeSpan(0, 0, 0, durationInSeconds).ToShortTimeString();
        }
        public static string ToLongTimeString(this int durationInSeconds)
        {
            return new TimeSpan(0, 0, 0, durationInSeconds).ToLongTimeString();
        }
        public static string ToLongTimeString(this int durationInSeconds, string language)
        {
            return new TimeSpan(0, 0, 0, durationInSeconds).ToLongTimeString(language);
        }
        /// <summary>
        /// Abbreviated Thai units with zero parts left out; a span under one second prints 0น., and
        /// 90 seconds prints 1น. 30วิ.
        /// </summary>
        public static string ToShortTimeString(this TimeSpan ts)
        {
            string strTime = string.Empty;
            if (!ts.Days.Equals(0))
            {
                strTime += string.Format("{0}ว. ", ts.Days);
            }
            if (!ts.Hours.Equals(0))
            {
                strTime += string.Format("{0}ชม. ", ts.Hours);
            }
            if (!ts.Minutes.Equals(0) || ((int)ts.TotalSeconds == 0 && strTime == string.Empty))
            {
                strTime += string.Format("{0}น. ", ts.Minutes);
            }
            if (!ts.Seconds.Equals(0))
            {
                strTime += string.Format("{0}วิ", ts.Seconds);
            }
            return strTime == string.Empty ? "0น." : strTime.Trim();
        }
        /// <summary>
        /// Full Thai words; a nonzero span under one second adds no part and returns the 0 นาที
        /// fallback.
        /// </summary>
        public static string ToLongTimeString(this TimeSpan ts)
        {
            string strTime = string.Empty;
            if (!ts.Days.Equals(0))
            {
                strTime += string.Format("{0} วัน ", ts.Days);
            }
            if (!ts.Hours.Equals(0))
            {
                strTime += string.Format("{0} ชั่วโมง ", ts.Hours);
            }
            if (!ts.Minutes.Equals(0) || (ts.TotalSeconds == 0 && strTime == string.Empty))
            {
                strTime += string.Format("{0} นาที ", ts.Minutes);
            }
            if (!ts.Seconds.Equals(0))
            {
                strTime += string.Format("{0} วินาที", ts.Seconds);
            }
            return strTime == string.Empty ? "0 นาที" : strTime.Trim();
        }
        /// <summary>
        /// Exactly th gives Thai; anything else gives English, with singular units for 1. So 3661
        /// seconds gives 1 hour 1 minute 1 second, and zero gives 0 minutes.
        /// </summary>
        public static string ToLongTimeString(this TimeSpan ts, string language)
        {
            string strTime = string.Empty;
            bool isTH = (language == "th");
            string sec = isTH ? "วินาที" : "seconds";
            string min = isTH ? "นาที" : "minutes";
            string hrs = isTH ? "ชั่วโมง" : "hours";
            string days = isTH ? "วัน" : "days";
            if (!ts.Days.Equals(0))
            {
                if (ts.Days == 1 && !isTH) days = "day";
                strTime += string.Format("{0} {1} ", ts.Days, days);
            }
            if (!ts.Hours.Equals(0))
            {
                if (ts.Hours == 1 && !isTH) hrs = "hour";
                strTime += string.Format("{0} {1} ", ts.Hours, hrs);
            }
            if (!ts.Minutes.Equals(0) || (ts.TotalSeconds == 0 && strTime == string.Empty))
            {
                if (ts.Minutes == 1 && !isTH) min = "minute";
                strTime += string.Format("{0} {1} ", ts.Minutes, min);
            }
            if (!ts.Seconds.Equals(0))
            {
                if (ts.Seconds == 1 && !isTH) sec = "second";
                strTime += string.Format("{0} {1}", ts.Seconds, sec);
            }
            return strTime == string.Empty ? string.Format("0 {0}", min) : strTime.Trim();
        }
        /// <summary>
        /// Rounds to the nearest multiple of thresHold minutes counted within the hour and clears
        /// seconds and milliseconds; 0 returns dt unchanged. With 15, 10:08:30 has mod 8 &gt; 7 and
        /// moves up 390000 ms to 10:15, while 10:07:59 drops to 10:00.
        /// </summary>
        public static DateTime ToThresholdTime(this DateTime dt, int thresHold)
        {
            if (thresHold == 0) return dt;

            int mod = dt.Minute % thresHold;
            if (mod > thresHold / 2) //underlap
            {
                return dt.AddMilliseconds(CalculateUnderlapTime(dt, thresHold, mod));
            }
            else //overlap
            {
                return dt.AddMilliseconds(-CalculateOverlapTime(dt, mod));
            }
        }

        /// <summary>
        /// Milliseconds back to the last multiple: mod minutes plus seconds and milliseconds.
        /// </summary>
        private static int CalculateOverlapTime(DateTime dt, int mod)
        {
            return ((mod * 60 * 1000) + (dt.Second * 1000) + (dt.Millisecond));
        }
        /// <summary>
        /// Milliseconds forward to the next multiple: a full interval minus that same past part.
        /// </summary>
        private static int CalculateUnderlapTime(DateTime dt, int threshold, int mod)
        {
            int tmod = (mod * 60 * 1000) + (dt.Second * 1000) + (dt.Millisecond);
            int tt = (threshold * 60 * 1000);
            return tt - tmod;
        }
        /// <summary>
        /// Not an extension; builds #MM/dd/year#, where / becomes the current culture's date
        /// separator while Year is always the Gregorian number.
        /// </summary>
        public static string ToSQLDateString(System.DateTime DateTime)
        {
            return "#" + DateTime.ToString("MM/dd/") + DateTime.Year.ToString() + "#";
        }

        /// <summary>
        /// Now minus datetime in raw ticks, ignoring Kind; the result is negative when datetime is
        /// in the future.
        /// </summary>
        public static TimeSpan Elapsed(this DateTime datetime)
        {

            return TimeSpan.FromTicks(DateTime.Now.Ticks - datetime.Ticks);

        }
        public static TimeSpan Elapsed(this DateTime datetimeFrom, DateTime datetimeTo)
        {

            return TimeSpan.FromTicks(datetimeTo.Ticks - datetimeFrom.Ticks);

        }
    }
}
