/*
 * Turns a rate collection into money and time: AmountOwed prices a stay from start to end, and the
 * two TimePaidFor overloads spend a payment on rates to find how long it buys. Each one sets the
 * collection's RateSortType before calling SortRates, so every call changes that shared setting.
 * Each also queries SortRates again on every step, getting fresh clones with ExpiresAt already
 * computed.
 */
using System;
using System.Collections.Generic;

namespace KioskCore
{
    public class RateCalc
    {
        /// <summary>
        /// Charges rates back to back. At each step it takes the rates valid at start in ascending
        /// expiry, picks the first that reaches end (or the latest if none does), adds its Amount
        /// and restarts from its expiry. With rates at 2 expiring 11:00 and at 5 expiring 13:00, a
        /// 10:00 to 13:30 stay first takes the 5, then continues from 13:00.
        /// </summary>
        public static decimal AmountOwed(RateCollection allRates, DateTime start, DateTime end)
        {
            decimal fee = 0m;
            Rate rate = null;
            allRates.RateSortType = RateSortType.MinTime;
            do
            {
                rate = null;
                List<Rate> ratesForStep = allRates.SortRates(start);
                foreach (Rate r in ratesForStep)
                {
                    rate = r;
                    if (rate.ExpiresAt >= end)
                    {
                        break;
                    }
                }
                if (rate == null)
                {
                    // An empty list at any step aborts the whole calculation.
                    throw new RateException("undefined", "No valid Rates Found");
                }
                fee += rate.Amount;
                start = rate.ExpiresAt;
            } while (start < end);
            return fee;
        }

        /// <summary>
        /// Determine when the lot opens the stall (paid until) based on the specified amount being paid in at the current time.
        /// </summary>
        /// <param name="allRates">Collection of all active rates</param>
        /// <param name="start">Out time</param>
        /// <param name="startRateTime">Now</param>
        /// <param name="endRateTime">One day out maximum</param>
        /// <param name="amount">Transaction amount</param>
        /// <returns></returns>
        public static DateTime TimePaidFor(RateCollection allRates, DateTime start, DateTime startRateTime, DateTime endRateTime, decimal amount)
        {
            DateTime now = start;
            bool stop = false;
            bool firstPass = true;
            allRates.RateSortType = RateSortType.Predefined;

            while (!stop)
            {
                // The arguments never change between passes, so each pass sees the same rates with
                // expiries computed from endRateTime; later passes differ only by skipping
                // first-pass-only rates.
                List<Rate> ratesForStep = allRates.SortRates(startRateTime, endRateTime);
                DateTime lastTime = now;
                foreach (Rate r in ratesForStep)
                {
                    if ((!firstPass) && r.IsFirstPassOnly())
                    {
                        continue;
                    }
                    // Within one pass every affordable rate in Sequence order is applied, each
                    // moving now to its expiry and spending its Amount.
                    if (r.Amount <= amount)
                    {
                        now = r.ExpiresAt;
                        amount -= r.Amount;
                        if (r.IsStop())
                        {
                            stop = true;
                            break;
                        }
                    }
                }
                firstPass = false;
                // Stops when a pass leaves now where it was or the money is spent.
                if (lastTime == now || amount == 0m)
                    break;
            }
            return now;
        }


        /// <summary>
        /// Determine when the lot opens the stall (paid until) based on the specified amount being paid in at the current time.
        /// </summary>
        /// <param name="allRates">Collection of all active rates</param>
        /// <param name="startTime">Now</param>
        /// <param name="end">Out time</param>
        /// <param name="amount">Transaction amount</param>
        /// <returns></returns>
        public static DateTime TimePaidFor(RateCollection allRates, DateTime startTime, DateTime end, decimal amount)
        {
            DateTime endTime = end;
            bool stop = false;
            List<string> repeatTracker = new List<string>();
            allRates.RateSortType = RateSortType.MaxTime;

            while (!stop)
            {
                // Each pass takes the rates valid from startTime up to the latest end reached so
                // far, with expiries computed from that end, latest expiry first.
                List<Rate> ratesForStep = allRates.SortRates(startTime, end);
                DateTime lastTime = endTime;
                foreach (Rate r in ratesForStep)
                {
                    // Only the first affordable rate not yet tracked is applied per pass. A
                    // first-pass-only rate's id is recorded so it is used once, while a repeatable
                    // rate can apply again: paying 4, with a first-pass rate at 3 expiring latest
                    // and a repeatable rate at 1, applies the 3, then the 1 from the new end.
                    if (!repeatTracker.Contains(r.RateId) && r.Amount <= amount)
                    {
                        endTime = r.ExpiresAt;
                        end = endTime;
                        amount -= r.Amount;
                        if (r.IsStop())
                        {
                            stop = true;
                            break;
                        }
                        if (!r.IsFirstPassOnly())
                        {
                            break;
                        }
                        repeatTracker.Add(r.RateId);
                        break;
                    }
                }
                if (lastTime == endTime || amount == 0m)
                    break;
            }
            return endTime;
        }

    }
}
