/*
 * Keeps the loaded rates and answers which of them apply at a moment or over a span. Rates arrive
 * through ReadFromFile or Add. SortRates clones each applicable rate, computes its expiry, lets
 * override rates displace all others, drops equal-priced rates that buy less time, and orders the
 * rest by the RateSortType set beforehand. Rates in RateList are left unchanged by SortRates, but
 * IsOverride is reset and recomputed on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace KioskCore
{
    public class RateCollection
    {
        public List<Rate> RateList = new List<Rate>();

        /// <summary>
        /// When true, SortRates keeps only the later-expiring rate among rates with the same
        /// Amount.
        /// </summary>
        public bool UseSmartFilter = true;

        /// <summary>
        /// Result of the last SortRates call: true when any applicable rate carried the Override
        /// bit.
        /// </summary>
        public bool IsOverride = false;

        /// <summary>
        /// Chooses the ordering SortRates applies; the RateCalc methods overwrite it before each
        /// use.
        /// </summary>
        public RateSortType RateSortType = RateSortType.MaxTime;

        /// <summary>
        /// Appends one rate per line in the comma-separated form; a bad line throws after earlier
        /// lines have already been added.
        /// </summary>
        public void ReadFromFile(string fileName)
        {
            using (TextReader r = new StreamReader( fileName )) 
            {
                string str;
                while ((str = r.ReadLine()) != null)
                {
                    RateList.Add(new Rate(str));
                }
            }
        }

        public void Add(Rate r)
        {
            RateList.Add(r);
        }

        /// <summary>
        /// Reports lot status from the rates valid now, after filtering: Closed if none apply,
        /// Reserved if any carries the Reserved bit, otherwise LotOpen. Because it calls SortRates,
        /// it also resets IsOverride.
        /// </summary>
        public uint CheckForLotFlags()
        {
            List<Rate> ratesForStep = SortRates(DateTime.Now);
            if (ratesForStep == null || ratesForStep.Count == 0)
                return RateFlags.Closed;

            foreach (Rate rate in ratesForStep)
            {
                if ((rate.Flags & RateFlags.Reserved) != 0)
                    return RateFlags.Reserved;
            }
            return RateFlags.LotOpen;

        }


        /// <summary>
        /// Span version: a rate qualifies if it overlaps start to end, and its expiry is computed
        /// as of end.
        /// </summary>
        public List<Rate> SortRates(DateTime start, DateTime end)
        {
            List<Rate> resultList = new List<Rate>();
            IsOverride = false;

            foreach (Rate r in RateList)
            {
                if (r.IsValid(start, end))
                {
                    Rate clone = (Rate)r.Clone();
                    clone.GetExpiration(end);
                    // Once an override rate is seen, later ordinary rates are skipped here;
                    // earlier ones are removed below, so only override rates remain.
                    if (clone.IsOverride())
                    {
                        IsOverride = true;
                    }
                    else if (IsOverride)
                    {
                        continue;
                    }
                    resultList.Add(clone);
                }
            }
            if (IsOverride)
            {
                for (int i = 0; i < resultList.Count; )
                {
                    if (!resultList[i].IsOverride())
                    {
                        resultList.RemoveAt(i);
                    }
                    else
                    {
                        ++i;
                    }
                }
            }
            if (UseSmartFilter)
            {
                // Compares each pair of rates with equal Amounts and marks Remove on the one
                // expiring earlier, or on the later-listed one when they tie. Two rates at 2
                // expiring 11:00 and 12:00 leave only the 12:00 rate. A rate already marked is not
                // compared again.
                for (int i = 0; i < resultList.Count - 1; ++i)
                {
                    decimal iAmt = resultList[i].Amount;
                    for (int j = i + 1; j < resultList.Count; ++j)
                    {
                        if (!resultList[i].IsRemoved() && !resultList[j].IsRemoved() &&
                                iAmt == resultList[j].Amount)
                        {
                            if (resultList[i].ExpiresAt < resultList[j].ExpiresAt)
                            {
                                // The bit is set on the clone, so the rate in RateList keeps its
                                // flags.
                                resultList[i].Flags |= RateFlags.Remove;
                            }
                            else
                            {
                                resultList[j].Flags |= RateFlags.Remove;
                            }
                        }
                    }
                }
            }
            // Drops every marked rate, including any whose source flags already carried Remove.
            for (int i = 0; i < resultList.Count; )
            {
                if (resultList[i].IsRemoved())
                {
                    resultList.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
            // List.Sort is not stable, so rates with equal keys may come out in any order; a sort
            // type matching none of these branches keeps RateList order.
            if (RateSortType == RateSortType.MaxTime)
            {
                resultList.Sort(CompareRatesByTime);
            }
            else if (RateSortType == RateSortType.MinAmount)
            {
                resultList.Sort(CompareRatesByAmount);
            }
            else if (RateSortType == RateSortType.MinTime)
            {
                resultList.Sort(CompareRatesByMinTime);
            }
            else if (RateSortType == RateSortType.Predefined)
            {
                resultList.Sort(CompareRatesBySequence);
            } 
            return resultList;
        }

        /// <summary>
        /// Instant version: the same filtering, sorting and IsOverride side effect, but both
        /// validity and expiry are taken at when.
        /// </summary>
        public List<Rate> SortRates(DateTime when)
        {
            List<Rate> resultList = new List<Rate>();
            IsOverride = false;

            foreach (Rate r in RateList)
            {
                if (r.IsValid(when))
                {
                    Rate clone = (Rate)r.Clone();
                    clone.GetExpiration(when);
                    if (clone.IsOverride())
                    {
                        IsOverride = true;
                    }
                    else if (IsOverride)
                    {
                        continue;
                    }
                    resultList.Add(clone);
                }
            }
            if (IsOverride)
            {
                for (int i = 0; i < resultList.Count;)
                {
                    if (!resultList[i].IsOverride())
                    {
                        resultList.RemoveAt(i);
                    }
                    else
                    {
                        ++i;
                    }
                }
            }
            if (UseSmartFilter)
            {
                for (int i = 0; i < resultList.Count - 1; ++i)
                {
                    decimal iAmt = resultList[i].Amount;
                    for (int j = i + 1; j < resultList.Count; ++j)
                    {
                        if (!resultList[i].IsRemoved() && !resultList[j].IsRemoved() &&
                                iAmt == resultList[j].Amount )
                        {
                            if (resultList[i].ExpiresAt < resultList[j].ExpiresAt)
                            {
                                resultList[i].Flags |= RateFlags.Remove;
                            }
                            else
                            {
                                resultList[j].Flags |= RateFlags.Remove;
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < resultList.Count;)
            {
                if (resultList[i].IsRemoved())
                {
                    resultList.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
            if (RateSortType == RateSortType.MaxTime)
            {
                resultList.Sort(CompareRatesByTime);
            }
            else if (RateSortType == RateSortType.MinAmount)
            {
                resultList.Sort(CompareRatesByAmount);
            }
            else if (RateSortType == RateSortType.MinTime)
            {
                resultList.Sort(CompareRatesByMinTime);
            }
            else if (RateSortType == RateSortType.Predefined)
            {
                resultList.Sort(CompareRatesBySequence);
            } 
            return resultList;
        }


        /// <summary>
        /// Compare rates by Max Time for reverse sorted rate 
        /// </summary>
        /// <param name="x">first rate</param>
        /// <param name="y">second rate</param>
        /// <returns></returns>
        private static int CompareRatesByTime(Rate x, Rate y)
        {
            // Putting y before x reverses the order, so the latest expiry comes first.
            return y.ExpiresAt.CompareTo(x.ExpiresAt);
        }

        /// <summary>
        ///  Compare rates by Min Time for sorted rate 
        /// </summary>
        /// <param name="x">first rate</param>
        /// <param name="y">second rate</param>
        /// <returns></returns>
        private static int CompareRatesByMinTime(Rate x, Rate y)
        {
            return x.ExpiresAt.CompareTo(y.ExpiresAt);
        }

        private static int CompareRatesBySequence(Rate x, Rate y)
        {
            // Ascending Sequence; a rate read without a sequence field has zero and sorts before
            // any positive sequence.
            return x.Sequence.CompareTo(y.Sequence);
        }

        /// <summary>
        /// Compare rates by Amount for Min amount sorted rate 
        /// </summary>
        /// <param name="x">first rate</param>
        /// <param name="y">second rate</param>
        /// <returns></returns>
        private static int CompareRatesByAmount(Rate x, Rate y)
        {
            return x.Amount.CompareTo(y.Amount);
        }

    }
}
