/*
 * Groups stall ranges, each optionally tagged with a zone, so callers can list every stall or find
 * the zone of one stall. Ranges stay in the order added, which fixes both the enumeration order
 * and which range wins when ranges overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KioskCore;

namespace ParkingLib.Stalls
{
    public class StallCollection : IEnumerable<StallNumber>
    {
        #region Constructors
        private readonly List<StallRange> _stallRanges;
        /// <summary>
        /// Initializes an empty stall collection.
        /// </summary>
        public StallCollection()
        {
            _stallRanges = new List<StallRange>();
        }

        /// <summary>
        /// initializes collection from an array of strings
        /// </summary>
        /// <param name="ranges"></param>
        public StallCollection(params string[] ranges)
            : this()
        {
            foreach (string range in ranges)
            {
                Add(range);
            }
        }

        #endregion
        /// <summary>
        /// Accepts several ranges separated by commas; StallRange parses each piece and it is
        /// appended in order.
        /// </summary>
        public void Add(string range)
        {
            string[] ranges = range.Split(',');
            foreach (string rng in ranges)
            {
                _stallRanges.Add(new StallRange(rng));
            }
        }

        /// <summary>
        /// Like Add, but tags every range from this string with the zone.
        /// </summary>
        public void Add(string range, string zoneID)
        {
            string[] ranges = range.Split(',');
            foreach (string rng in ranges)
            {
                _stallRanges.Add(new StallRange(rng) { Zone = zoneID });
            }
        }

        /// <summary>
        /// Returns the zone of the first range containing the stall, or null if none does. Row and
        /// stall bounds are accepted in either direction, so a range with rows 5 to 2 matches row
        /// 3. A stall with row -1 skips the row test when the range is simple.
        /// </summary>
        public string GetZone(StallNumber stall)
        {
            foreach (StallRange sr in _stallRanges)
            {
                if ((sr.IsSimple && stall.Row == -1)
                    || ((sr.FirstRow <= stall.Row && stall.Row <= sr.LastRow)
                        || (sr.LastRow <= stall.Row && stall.Row <= sr.FirstRow && sr.FirstRow >= sr.LastRow)))
                {
                    if ((sr.FirstStall <= stall.Stall && stall.Stall <= sr.LastStall)
                        || (sr.LastStall <= stall.Stall && stall.Stall <= sr.FirstStall && sr.FirstStall >= sr.LastStall))
                    {
                        return sr.Zone;
                    }
                }
            }
            
            return null;
        }

        #region IEnumerable<StallNumber> Members

        /// <summary>
        /// Yields each range's stalls range by range; overlapping ranges yield a shared stall more
        /// than once.
        /// </summary>
        public IEnumerator<StallNumber> GetEnumerator()
        {
            foreach (StallRange range in _stallRanges)
            {
                foreach (StallNumber sn in range)
                {
                    yield return sn;
                }
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (StallRange range in _stallRanges)
            {
                foreach (StallNumber sn in range)
                {
                    yield return sn;
                }
            }
        }

        #endregion
    }
}
