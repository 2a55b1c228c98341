/*
 * Extension helpers for clamping, first-letter casing, month stepping and invariant date
 * formatting, plus ToBarItem, which turns a leave-usage summary into a BarItem. ToBarItem picks
 * one quota period from the summary's usages and reads remaining minutes, dates and a value
 * description from it. When no period matches, it falls back to the summary's total and fiscal
 * dates. Each nullable formatter returns null for null and otherwise defers to its non-nullable
 * overload.
 */
using System;
using System.Globalization;
using System.Linq;

using CloudTAAPIv4.Models;

using MobileTAv4.Models;
using MobileTAv4.Resources;

namespace MobileTAv4.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Returns minimum below the range, maximum above it, else value, so 15.Clamp(0, 10) gives
        /// 10; the lower bound is checked first.
        /// </summary>
        public static T Clamp<T>(this T value, T minimum, T maximum)
            where T : IComparable
        {
            if (value.CompareTo(minimum) < 0)
                return minimum;

            if (value.CompareTo(maximum) > 0)
                return maximum;

            return value;
        }

        public static BarItem ToBarItem(this SumLeaveUsageViewModels sumLvUsage, DateTime? fiscalDate = null, bool useDecimalDayformatOnly = false)
        {
            int total = sumLvUsage.quotaTotalMinutes;
            int remain = 0;

            string desc = string.Empty;
            string fromDate = "", toDate = "";
            bool lifeTime = false;

            // Without fiscalDate, takes the first usage flagged as current quota; with it, the
            // first that is lifetime (both dates DateTime.MinValue) or whose range holds the date,
            // ends inclusive. A null usages list leaves curUsage null.
            var curUsage = (fiscalDate == null) 
                ? sumLvUsage.usages?.FirstOrDefault(x => x.isCurrentQuota) 
                : sumLvUsage.usages?.FirstOrDefault(x => (x.fromDate == DateTime.MinValue && x.toDate == DateTime.MinValue) || (x.fromDate <= fiscalDate.Value && x.toDate >= fiscalDate.Value));

            // With no match the bar is full, e.g. quotaTotalMinutes 480 gives Value 480 of
            // MaxValue 480.
            remain = curUsage?.remainTotalMinutes ?? total;
            lifeTime = curUsage != null && curUsage.fromDate == DateTime.MinValue && curUsage.toDate == DateTime.MinValue;
            fromDate = curUsage != null ? Utility.ToDateFormat(curUsage.fromDate.Date) : Utility.ToDateFormat(sumLvUsage.fiscalStartDate);
            toDate = curUsage != null ? Utility.ToDateFormat(curUsage.toDate.Date) : Utility.ToDateFormat(sumLvUsage.fiscalEndDate);
            desc = useDecimalDayformatOnly ? Utility.GetUsageValueDescriptionInDecimalDayFormat(curUsage, sumLvUsage.quotaDecimalDays, false) 
                : Utility.GetUsageValueDescription(curUsage, sumLvUsage.quotaDays, sumLvUsage.quotaHours, sumLvUsage.quotaMinutes, true);

            // Description uses the local leave type name only when the app language starts with
            // "th" and that name is non-empty.
            return new BarItem()
            {
                Value = remain,
                MaxValue = total,

                Description = App.GetLang().StartsWith("th", StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrEmpty(sumLvUsage.leaveTypeLocalName) ? sumLvUsage.leaveTypeLocalName : sumLvUsage.leaveTypeName,
                SubDescription = lifeTime ? $"({AppResource.LifeTime})" : $"({fromDate} - {toDate})",
                ValueDescription = desc,
            };
        }

        /// <summary>
        /// Uppercases only the first character, with the current culture: "abc" becomes "Abc". Null
        /// and empty input are returned unchanged.
        /// </summary>
        public static string FirstCharToUpper(this string input)
        {
            if (input == null || input == "")
                return input;
            return input.First().ToString().ToUpper() + input.Substring(1);
        }

        /// <summary>
        /// Drops the time and goes back one month, clamping the day: 31 March 2024 gives 29
        /// February 2024. Only January of year 1 fails, which wraps to 1 December 9999.
        /// </summary>
        public static DateTime PrevMonthFirstDateLoop(this DateTime input)
        {
            DateTime result;
            try
            {
                result = new DateTime(input.Year, input.Month, input.Day);
                result = result.AddMonths(-1);
            }
            catch
            {
                result = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, 1);
            }
            return result;
        }
        /// <summary>
        /// One month forward with the day clamped; December 9999 wraps to 1 January of year 1.
        /// </summary>
        public static DateTime NextMonthFirstDateLoop(this DateTime input)
        {
            DateTime result;
            try
            {
                result = new DateTime(input.Year, input.Month, input.Day);
                result = result.AddMonths(+1);
            }
            catch
            {
                result = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, 1);
            }

            return result;
        }

        public static DateTime FirstDayOfMonth(this DateTime input)
        {
            return new DateTime(input.Year, input.Month, 1);
        }
        /// <summary>
        /// Time is dropped: any time on 10 February 2024 gives 29 February 2024.
        /// </summary>
        public static DateTime LastDayOfMonth(this DateTime input)
        {
            return new DateTime(input.Year, input.Month, (DateTime.DaysInMonth(input.Year, input.Month)));
        }
        /// <summary>
        /// A language starting with "th" shifts the year by 543 to the Thai Buddhist era, so 2024
        /// shows as 2567.
        /// </summary>
        public static string GetMonthTitle(this DateTime input, string lang = "en")
        {
            return $"{Utility.GetStringMonthName(input.Month, lang)} {input.Year + (lang.StartsWith("th", StringComparison.InvariantCultureIgnoreCase) ? 543 : 0)}";
        }

        /// <summary>
        /// Each channel is scaled by alpha and truncated, and alpha is not emitted: white at alpha
        /// 0.5 gives 127.5, so 127, "#7F7F7F".
        /// </summary>
        public static string ToHexNoAlpha(this Xamarin.Forms.Color source)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}",
                (int)(source.R * 255 * source.A),
                (int)(source.G * 255 * source.A),
                (int)(source.B * 255 * source.A)
                                );
        }

        public static string ToDateFormat(this DateTime? input)
        {
            if (input == null)
            {
                return null;
            }

            return ToDateFormat(input.GetValueOrDefault());
        }

        public static string ToDateFormat(this DateTime input)
        {
            return input.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static string ToDateTimeFormat(this DateTime? input)
        {
            if (input == null)
            {
                return null;
            }

            return ToDateTimeFormat(input.GetValueOrDefault());
        }

        public static string ToDateTimeFormat(this DateTime input)
        {
            return input.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC; a time of unspecified kind counts as local time.
        /// </summary>
        public static long ToUnixTimeSeconds(this DateTime input)
        {
            return new DateTimeOffset(input).ToUnixTimeSeconds();
        }

        public static string ToDateTimeOffsetFormat(this DateTimeOffset? input)
        {
            if (input == null)
            {
                return null;
            }

            return ToDateTimeOffsetFormat(input.GetValueOrDefault());
        }

        public static string ToDateTimeOffsetFormat(this DateTimeOffset input)
        {
            return input.ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz", CultureInfo.InvariantCulture);
        }
    }
}
