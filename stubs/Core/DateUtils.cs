// Stand-in for the product's Welririx.Core date utilities: business days (weekends are not
// business days).
using System;
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.Core
{
    /// <summary>Date calculations of the product.</summary>
    public static class DateUtils
    {
        #region Methods

        /// <summary>
        /// Walks from a date in a direction (-1 backwards, otherwise forwards) and returns the
        /// first business day met (the date itself when included and a business day) followed by
        /// the given number of further business days. With (from, 0, -1, true) the single day
        /// returned is the business day on or before the date.
        /// </summary>
        /// <param name="p_arDays">Receives the business days found, in walking order.</param>
        /// <param name="p_dtFrom">Date to start from.</param>
        /// <param name="p_iFurtherDays">Number of business days after the first one.</param>
        /// <param name="p_iDirection">-1 to walk backwards, otherwise forwards.</param>
        /// <param name="p_bIncludeFrom">True when the start date itself may be the first day.</param>
        /// <param name="p_objUser">The user asking.</param>
        public static Result GetBusinessDays(ref DateTime[] p_arDays, DateTime p_dtFrom, int p_iFurtherDays, int p_iDirection, bool p_bIncludeFrom, User p_objUser)
        {
            Result result = Result.Success;
            int iStep = p_iDirection < 0 ? -1 : 1;
            List<DateTime> arDays = new List<DateTime>();
            DateTime dtDay = p_bIncludeFrom ? p_dtFrom : p_dtFrom.AddDays(iStep);

            while (arDays.Count <= Math.Max(p_iFurtherDays, 0))
            {
                if (IsBusinessDay(dtDay))
                {
                    arDays.Add(dtDay);
                }
                dtDay = dtDay.AddDays(iStep);
            }
            p_arDays = arDays.ToArray();
            return result;
        }

        private static bool IsBusinessDay(DateTime p_dtDay)
        {
            return p_dtDay.DayOfWeek != DayOfWeek.Saturday && p_dtDay.DayOfWeek != DayOfWeek.Sunday;
        }

        #endregion
    }
}
