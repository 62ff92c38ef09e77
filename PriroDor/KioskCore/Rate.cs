/*
 * Holds one parking rate rule, decides whether it applies at a moment or across a span, and works
 * out when time bought under it runs out. A rate is built either from an XML element or from one
 * comma-separated line, and both paths end in InitFromString, which turns empty or placeholder
 * fields into open-ended defaults. Callers first test IsValid, then call GetExpiration to fill
 * ExpiresAt. RateCollection does this on clones, then filters and sorts them by that value.
 */
using System;
using System.Collections.Generic;
using Cybelor.EvraRen.Utility;
using System.Xml;
namespace KioskCore
{
    /// <summary>
    /// Clone is a shallow MemberwiseClone, so a copy shares the ValidDays and Fee arrays with its
    /// source but has its own Flags and ExpiresAt.
    /// </summary>
    public class Rate : ICloneable
    {
        /// <summary>
        /// Lower bound of the calendar window; DateTime.MinValue when no start date was given.
        /// </summary>
        public DateTime ActiveDate;
        /// <summary>
        /// Set to midnight after the given end date so the whole end day counts; DateTime.MaxValue
        /// when open-ended.
        /// </summary>
        public DateTime DeactiveDate;
        /// <summary>
        /// Daily window start; TimeSpan.MinValue means no lower bound, so every time of day
        /// compares at or after it.
        /// </summary>
        public TimeSpan StartTime;
        /// <summary>
        /// Daily window end, defaulting to 24 hours; a value below StartTime marks a window that
        /// crosses midnight.
        /// </summary>
        public TimeSpan EndTime;
        /// <summary>
        /// Duration bought, parsed from a count of minutes; null when the field is missing or does
        /// not start with a digit.
        /// </summary>
        public TimeSpan? GoodFor;
        /// <summary>
        /// Time of day by which the bought time ends; null when absent.
        /// </summary>
        public TimeSpan? EndsAt;

        public decimal BaseAmount;
        public decimal Amount;
        public string Label;
        public string Detail;
        public string Zone;
        public string RateId;
        /// <summary>
        /// Bit set of RateFlags values; SortRates may OR in Remove on a clone.
        /// </summary>
        public uint Flags;
        /// <summary>
        /// Indexed like DayOfWeek, with Sunday at 0 through Saturday at 6.
        /// </summary>
        public bool[] ValidDays = new bool[7];

        /// <summary>
        /// Filled only by GetExpiration; neither constructor sets it.
        /// </summary>
        public DateTime ExpiresAt;
        /// <summary>
        /// Ordering key for the Predefined sort; stays zero when the field is empty.
        /// </summary>
        public int Sequence;
        /// <summary>
        /// Three fee slots, each left at zero when its field is empty.
        /// </summary>
        public decimal[] Fee = new decimal[3];

        /// <summary>
        /// Returns null for an empty string or any text TimeSpan.Parse rejects, instead of
        /// throwing.
        /// </summary>
        public static TimeSpan? SetTimeValueN(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            try
            {
                return TimeSpan.Parse(value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same null-on-empty-or-bad-input pattern, for dates.
        /// </summary>
        public static DateTime? SetDateValueN(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            try
            {
                return DateTime.Parse(value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static decimal? SetDecimalValueN(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            try
            {
                return Decimal.Parse(value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static int? SetIntValueN(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            try
            {
                return Int32.Parse(value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool IsOverride()
        {
            return (Flags & RateFlags.Override) != 0;
        }

        public bool IsRemoved()
        {
            return (Flags & RateFlags.Remove) != 0;
        }

        public bool IsRepeatable()
        {
            return (Flags & RateFlags.Repeatable) != 0;
        }

        /// <summary>
        /// True exactly when Repeatable is clear, so every rate is either repeatable or
        /// first-pass-only.
        /// </summary>
        public bool IsFirstPassOnly()
        {
            return ((Flags & RateFlags.Repeatable) == 0);
        }

        public bool IsStop()
        {
            return (Flags & RateFlags.Stop) != 0;
        }

        /// <summary>
        /// True only if every bit in flags2Check is set; an empty mask always gives true.
        /// </summary>
        public bool AllFlagsSet(uint flags2Check)
        {
            return ((Flags & flags2Check) == flags2Check);
        }

        /// <summary>
        /// True if at least one bit matches; an empty mask always gives false.
        /// </summary>
        public bool AnyFlagsSet(uint flags2Check)
        {
            return ((Flags & flags2Check) != 0);
        }

        /// <summary>
        /// Reads named values with XmlHelper.SafeGet, builds the flag number from the Event, Stop
        /// and Repeatable values that Parse.IsTrue accepts, and passes everything to InitFromString
        /// as text.
        /// </summary>
        public Rate(XmlElement xRate)
        {
            string activeDate = XmlHelper.SafeGet(xRate, "StartDate");
            string deactiveDate = XmlHelper.SafeGet(xRate, "EndDate");
            string startTime = XmlHelper.SafeGet(xRate, "StartTimeStr");
            string endTime = XmlHelper.SafeGet(xRate, "EndTimeStr");
            string dow = XmlHelper.SafeGet(xRate, "DOW");
            string goodFor = XmlHelper.SafeGet(xRate, "PaysFor");
            string endsAt = XmlHelper.SafeGet(xRate, "OutByStr");
            string amount = XmlHelper.SafeGet(xRate, "Amount");
            string baseRate = XmlHelper.SafeGet(xRate, "BaseRate");
            string label = XmlHelper.SafeGet(xRate, "Label");
            string label2 = "";
            string label3 = "";
            string fee1 = XmlHelper.SafeGet(xRate, "Fee1");
            string fee2 = XmlHelper.SafeGet(xRate, "Fee2");
            string fee3 = XmlHelper.SafeGet(xRate, "Fee3");
            string rateId = XmlHelper.SafeGet(xRate, "RuleID");
            string sequence = XmlHelper.SafeGet(xRate, "Sequence");
            uint iFlags = 0;
            if ( Parse.IsTrue( XmlHelper.SafeGet( xRate, "Event" ) ) )
            {
                // Adds 1, the same bit RateFlags.Override holds, so IsOverride reports an Event
                // rate as an override; each flag adds a distinct bit, so the sum equals a bitwise
                // OR.
                iFlags += 1;
            }
            if (Parse.IsTrue(XmlHelper.SafeGet(xRate, "Stop")))
            {
                iFlags += RateFlags.Stop;
            }
            if (Parse.IsTrue(XmlHelper.SafeGet(xRate, "Repeatable")))
            {
                iFlags += RateFlags.Repeatable;
            }

            // Zone and Detail receive locals that this constructor never fills from the element.
            string zone = label2;
            // Flags travel as text because InitFromString parses every field from strings.
            string flags = iFlags.ToString();
            InitFromString(activeDate, deactiveDate, startTime, endTime, dow, goodFor, endsAt, amount, baseRate, label, flags, zone, label3, fee1, fee2, fee3, rateId, sequence);
        }

        /// <summary>
        /// Parses each field in turn; dates, times, amounts and flags use the throwing Parse
        /// methods, so malformed text raises an exception, while empty optional fields fall back to
        /// defaults. Amount and flags have no default: a null or empty value throws.
        /// </summary>
        public void InitFromString(string activeDate, string deactiveDate, string startTime, string endTime, string dow,
                                                string goodFor, string endsAt, string amount, string baseRate,
                                                 string label, string flags, string group, string detail,
                                                string fee1, string fee2, string fee3, string rateId, string sequence)
        {
            // A leading '-' is a placeholder meaning no start date.
            if (string.IsNullOrEmpty(activeDate) || activeDate[0] == '-')
            {
                ActiveDate = DateTime.MinValue;
            }
            else
            {
                ActiveDate = DateTime.Parse(activeDate);
            }
            if (string.IsNullOrEmpty(deactiveDate) || deactiveDate[0] == '-')
            {
                DeactiveDate = DateTime.MaxValue;
            }
            else
            {
                // Adding a day makes the end date inclusive: an end date D gives a cut-off at
                // midnight at the start of D+1.
                DeactiveDate = DateTime.Parse(deactiveDate).AddDays(1);
            }

            // Non-digit text and 00:00 both mean the window has no lower bound.
            if (string.IsNullOrEmpty(startTime) || !char.IsDigit(startTime[0]) || startTime.Equals("00:00"))
            {
                StartTime = TimeSpan.MinValue;
            }
            else
            {
                StartTime = TimeSpan.Parse(startTime);
            }
            // A missing or non-numeric value, or 24:00, ends the window at the end of the day.
            if (string.IsNullOrEmpty(endTime) || !char.IsDigit(endTime[0]) || endTime.Equals("24:00"))
            {
                EndTime = TimeSpan.FromHours(24);
            }
            else
            {
                EndTime = TimeSpan.Parse(endTime);
            }

            if (string.IsNullOrEmpty(goodFor) || !char.IsDigit(goodFor[0]))
            {
                GoodFor = null;
            }
            else
            {
                // The field counts minutes and may be fractional: "90" gives 1 hour 30 minutes.
                GoodFor = TimeSpan.FromMinutes(double.Parse(goodFor));
            }
            if (string.IsNullOrEmpty(endsAt) || !char.IsDigit(endsAt[0]))
            {
                EndsAt = null;
            }
            else
            {
                EndsAt = TimeSpan.Parse(endsAt);
            }
            if (string.IsNullOrEmpty(dow))
            {
                // An empty day list means every day.
                ValidDays[0] = ValidDays[1] = ValidDays[2] = ValidDays[3] = ValidDays[4] = ValidDays[5] = ValidDays[6] = true;
            }
            else
            {
                // Each day is one letter (S Sunday, M Monday, T Tuesday, W Wednesday, H Thursday,
                // F Friday, A Saturday), matched case-sensitively, so "MTWHF" enables weekdays
                // only.
                ValidDays[0] = (dow.IndexOf('S') >= 0);
                ValidDays[1] = (dow.IndexOf('M') >= 0);
                ValidDays[2] = (dow.IndexOf('T') >= 0);
                ValidDays[3] = (dow.IndexOf('W') >= 0);
                ValidDays[4] = (dow.IndexOf('H') >= 0);
                ValidDays[5] = (dow.IndexOf('F') >= 0);
                ValidDays[6] = (dow.IndexOf('A') >= 0);
            }

            // BaseAmount stays zero when absent, which always happens on the comma-separated path.
            if (!string.IsNullOrEmpty(baseRate))
            {
                BaseAmount = Decimal.Parse(baseRate);
            }
            Amount = Decimal.Parse(amount);
            Label = label;
            Flags = UInt32.Parse(flags);

            Zone = group;
            Detail = detail;
            RateId = rateId;

            if (!string.IsNullOrEmpty(fee1))
            {
                Fee[0] = Decimal.Parse(fee1);
            }
            if (!string.IsNullOrEmpty(fee2))
            {
                Fee[1] = Decimal.Parse(fee2);
            }
            if (!string.IsNullOrEmpty(fee3))
            {
                Fee[2] = Decimal.Parse(fee3);
            }
            if (!string.IsNullOrEmpty(sequence))
            {
                Sequence = Int32.Parse(sequence);
            }
        }

        /// <summary>
        /// Splits one line on commas into 17 slots. Fewer fields leave trailing slots null, so the
        /// optional fields take their defaults, while more than 17 make CopyTo throw. Slot 7 is the
        /// amount, and slots 8 to 16 are label, flags, zone, detail, three fees, rate id and
        /// sequence. No base rate is read.
        /// </summary>
        public Rate(string rateString)
        {
            string[] rateList = new string[17];
            rateString.Split(',').CopyTo(rateList, 0);

            InitFromString(rateList[0], rateList[1], rateList[2], rateList[3], rateList[4],
                    rateList[5], rateList[6], rateList[7],null, rateList[8], rateList[9],
                    rateList[10], rateList[11], rateList[12], rateList[13], rateList[14], rateList[15],
                    rateList[16]);
        }


        /// <summary>
        /// Checks one instant against the date window, the daily time window and the allowed days,
        /// with inclusive bounds.
        /// </summary>
        public bool IsValid(DateTime when)
        {
            if ((when < ActiveDate) || (when > DeactiveDate))
            {
                return false;
            }
            // For a window such as 22:00 to 06:00, the part after StartTime belongs to the current
            // day and the part before EndTime to the day the window began.
            if (EndTime < StartTime) //we cross midnight
            {
                if (when.TimeOfDay > StartTime)
                {
                    if (!ValidDays[(int)when.DayOfWeek]) return false;
                }
                else if (when.TimeOfDay < EndTime)
                {
                    // Early-morning times use the previous day's flag, with Sunday mapping back to
                    // Saturday at 6, so Tuesday 03:00 checks Monday.
                    if (!ValidDays[when.DayOfWeek == DayOfWeek.Sunday ? 6 : (int)when.DayOfWeek - 1]) return false;
                }
                else //middle of the night
                {
                    return false;
                }
            }
            else //not crossing midnight
            {
                if (when.TimeOfDay < StartTime || when.TimeOfDay > EndTime)
                {
                    return false;
                }
                if (!ValidDays[(int)when.DayOfWeek])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests whether a parking span touches the rate rather than lies inside it: start must be
        /// on or after ActiveDate and end on or before DeactiveDate, and the span only needs to
        /// reach the daily window on an allowed day.
        /// </summary>
        public bool IsValid(DateTime start, DateTime end)
        {
            if (start < ActiveDate || end > DeactiveDate)
            {
                return false;
            }
            if (EndTime < StartTime) //we cross midnight
            {
                // Days are compared by weekday only, not by date.
                if (start.DayOfWeek == end.DayOfWeek) //stay within our day
                {
                    TimeSpan startTime = start.TimeOfDay;
                    TimeSpan endTime = end.TimeOfDay;
                    if (endTime >= StartTime || startTime <= EndTime)
                    {
                        if (!ValidDays[(int)start.DayOfWeek]) return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (!ValidDays[(int)start.DayOfWeek] && !ValidDays[(int)end.DayOfWeek])
                {
                    // Reached when the span covers different weekdays and neither the start day
                    // nor the end day is allowed.
                    return false;
                }
            }
            else //not crossing midnight
            {
                TimeSpan startTime = start.TimeOfDay;
                TimeSpan endTime = end.TimeOfDay;
                if (start.DayOfWeek == end.DayOfWeek)
                {
                    // Same-day overlap test: rejected only when the span lies wholly before
                    // StartTime or wholly after EndTime, so 09:00 to 11:00 against 10:00 to 18:00
                    // passes.
                    if (EndTime < startTime || StartTime > endTime)
                    {
                        return false;
                    }
                    if (!ValidDays[(int)start.DayOfWeek])
                    {
                        return false;
                    }
                }
                else
                {
                    // For a span across days, it qualifies if its first day's part (start time to
                    // midnight) reaches the window on an allowed day, or its last day's part
                    // (midnight to end time) does.
                    if (EndTime >= startTime && ValidDays[(int)start.DayOfWeek])
                    {
                        return true;
                    }
                    if (StartTime <= endTime && ValidDays[(int)end.DayOfWeek])
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Sets ExpiresAt for parking that begins at when and changes this instance, which is why
        /// SortRates calls it on clones. With EndsAt the result is the next EndsAt time of day,
        /// capped by when plus GoodFor. Without EndsAt it is when plus GoodFor, or when itself if
        /// GoodFor is null.
        /// </summary>
        public void GetExpiration(DateTime when)
        {
            if (EndsAt.HasValue)
            {
                // EndsAt has already passed today and the window has started, so the cut-off is
                // EndsAt tomorrow: when at 20:00, EndsAt 08:00 and StartTime 18:00 give 08:00 the
                // next day.
                if (EndsAt < when.TimeOfDay && when.TimeOfDay > StartTime)
                {
                    ExpiresAt = when + (TimeSpan.FromDays(1) - when.TimeOfDay + EndsAt.Value);
                    TimeSpan span = ExpiresAt.TimeOfDay;
                    // Resets to EndsAt on the computed date if the time of day lands after it.
                    if (span > EndsAt) ExpiresAt = ExpiresAt.Date.Add(EndsAt.Value);
                }
                else
                {
                    // Otherwise the cut-off is EndsAt on the date of when.
                    ExpiresAt = when + (EndsAt.Value - when.TimeOfDay);
                    TimeSpan span = ExpiresAt.TimeOfDay;
                    if (span > EndsAt) ExpiresAt = ExpiresAt.Date.Add(EndsAt.Value);
                }
                if (GoodFor != null)
                {
                    // GoodFor shortens the time only when it ends first: when at 20:00, GoodFor
                    // 120 minutes and a cut-off at 08:00 give 22:00.
                    if (when + GoodFor < ExpiresAt)
                    {
                        ExpiresAt = when + GoodFor.Value;
                    }
                }
            }
            else
            {
                ExpiresAt = when + GoodFor.GetValueOrDefault();
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
