/*
 * Computes a calendar difference in whole years, months and days and writes it in Thai words. A
 * year is borrowed when the end month is earlier, and a month when the end day is earlier, with
 * borrowed days taken from the start month's length. A start at or after the end gives zero in
 * every part.
 */
using System;

namespace RaldeZo
{
    public class DateSpan
    {
        /// <summary>
        /// Only the t fields are read after construction; the e fields stay 0 when the start is not
        /// before the end.
        /// </summary>
        private int sDay, eDay, sMonth, eMonth, sYear, eYear;
        private int tDays, tMonths, tYears;

        /// <summary>
        /// Years
        /// </summary>
        public int Years
        {
            get { return tYears; }
        }

        /// <summary>
        /// Months
        /// </summary>
        public int Months
        {
            get { return tMonths; }
        }

        /// <summary>
        /// Days
        /// </summary>
        public int Days
        {
            get { return tDays; }
        }

        /// <summary>
        /// Ends at DateTime.Today, which is midnight, so a start later today or in the future gives
        /// zeros.
        /// </summary>
        public DateSpan(DateTime startDate)
        {
            sDay = startDate.Day;
            sMonth = startDate.Month;
            sYear = startDate.Year;

            DateTime endDate = DateTime.Today;

            if (startDate >= endDate)
            {
                tYears = 0; tMonths = 0; tDays = 0;
            }
            else
            {
                eDay = endDate.Day;
                eMonth = endDate.Month;
                eYear = endDate.Year;

                tYears = eYear - sYear;

                if (eMonth >= sMonth)
                {
                    tMonths = eMonth - sMonth;
                }
                else
                {
                    tYears--;
                    tMonths = 12 - sMonth + eMonth;
                }

                if (eDay >= sDay)
                {
                    tDays = eDay - sDay;
                }
                else
                {
                    if (tMonths == 0)
                    {
                        tYears--;
                        tMonths = 12;
                    }
                    tMonths--;
                    // Example: start on day 31 of month 1 and end on day 1 of month 3 of the same
                    // year. Months go from 2 to 1 after the borrow, and days are 31 - 31 + 1 = 1.
                    tDays = DateTime.DaysInMonth(sYear, sMonth) - sDay + eDay;
                }
            }
        }
        /// <summary>
        /// A null endDate means DateTime.Now, including the time of day; after the ordering check,
        /// only the calendar parts of both dates are used.
        /// </summary>
        public DateSpan(DateTime startDate, DateTime? endDate)
        {
            sDay = startDate.Day;
            sMonth = startDate.Month;
            sYear = startDate.Year;
            DateTime dateEnd;
            if (endDate == null)
            {
                dateEnd = DateTime.Now;
            }
            else dateEnd = endDate.Value;
            if (startDate >= dateEnd)
            {
                tYears = 0; tMonths = 0; tDays = 0;
            }
            else
            {
                eDay = dateEnd.Day;
                eMonth = dateEnd.Month;
                eYear = dateEnd.Year;

                tYears = eYear - sYear;

                if (eMonth >= sMonth)
                {
                    tMonths = eMonth - sMonth;
                }
                else
                {
                    tYears--;
                    // Example: start in month 11 and end in month 2 of the next year. Years become
                    // 1 - 1 = 0 and months 12 - 11 + 2 = 3.
                    tMonths = 12 - sMonth + eMonth;
                }

                if (eDay >= sDay)
                {
                    tDays = eDay - sDay;
                }
                else
                {
                    if (tMonths == 0) { tYears--; tMonths = 12; }
                    tMonths--;
                    tDays = DateTime.DaysInMonth(sYear, sMonth) - sDay + eDay;
                }
            }
        }

        /// <summary>
        /// เปลี่ยนเป็น String Format ภาษาไทย เช่น 2 ปี 3 เดือน 5 วัน
        /// </summary>
        /// <returns></returns>
        public string ToStringInThaiWords()
        {
            string str = "";
            if (Years > 0) str += string.Format("{0} ปี ", Years);
            if (Months > 0) str += string.Format("{0} เดือน ", Months);
            // Days are also written when no other part was, so a zero span reads 0 วัน; TrimEnd
            // removes the trailing space left by a final year or month part.
            if (Days > 0 || str.Length == 0) str += string.Format("{0} วัน", Days);            
            return str.TrimEnd();
        }
    }
}
