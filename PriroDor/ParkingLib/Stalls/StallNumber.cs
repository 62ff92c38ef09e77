/*
 * Parses, checks and formats parking stall identifiers made of an optional row, given as letters
 * or digits, and a stall number. It also describes inclusive stall ranges read from
 * comma-separated configuration text. StallNumber turns text into a row and a stall. StallRange
 * uses it to read range bounds, test whether a stall is in range and list every stall in the
 * range. Stall opens a record file, holds the configured ranges and writes payment records.
 * Lettered rows are converted to and from numbers by the shifted base-26 helpers on StallRange,
 * which StallNumber calls in both directions.
 */
using System;
using System.Collections.Generic;
using Cybelor.EvraRen.Diagnostics;
using System.Text.RegularExpressions;

namespace ParkingLib.Stalls
{
	public class StallNumber
	{
		private static readonly char[] Separators = new char[] {'.',':','-'};
		/// <summary>
		/// Static, so it is shared by every instance: changing Deliminator changes ToString output
		/// for all stall numbers at once.
		/// </summary>
		private static char _deliminator = '-';
		private readonly long _row;
		private readonly int  _stall;
		public readonly string RowString;
		public readonly string StallString;
		private readonly bool _firstInRow;
		/// <summary>
		/// Set only when the parsing constructor reaches its end without an exception;
		/// CheckStallNumber relies on it because that constructor catches its own errors.
		/// </summary>
		private readonly bool _parsed;

		public static char Deliminator { get => _deliminator; set => _deliminator = value; }
		public long Row { get => _row; }
		public int Stall { get => _stall; }
		public bool FirstInRow { get => _firstInRow; }

		protected StallNumber() { }

		public StallNumber(int stall)
		{
			// A row of -1 marks a stall with no row; RowString stays null, so ToString prints only
			// the stall.
			_row = -1;
			_stall = stall;
			StallString = _stall.ToString();
		}

		public StallNumber(bool firstInRow, long row, int stall)
		{
			_row = row;
			_stall = stall;
			// For example row 28 becomes "C".
			RowString = StallRange.ToShiftedBase26(_row);
			StallString = stall.ToString();
			_firstInRow = firstInRow;
		}

		public static bool CheckStallNumber(string stall)
		{
			try
			{
				// The parsing constructor swallows its own exceptions, so a bad entry shows up as
				// _parsed being false rather than as a throw.
				var stallnum = new StallNumber(stall);
				if (!stallnum._parsed)
					throw new FormatException(stall);
			}
			catch (Exception )
			{
				DebugLog.WriteLine(DebugLevel.Warning, "Invalid stall#: "+stall);
				return false;
			}
			return true;
		}



		public StallNumber(string stall)	// parse
		{
			try
			{
				// In the separated form a leading digit means a numeric row, otherwise the row
				// letters are decoded, so "C:12" gives row 28 and stall 12; only the first two
				// parts are read.
				if (stall.IndexOfAny(Separators) >= 0) // RxHxSxS   C:12:1
				{
					var parts = stall.Split(Separators);
					if (Char.IsDigit(parts[0][0]))
						_row = Convert.ToInt64(parts[0]);
					else
						_row = StallRange.ParseShiftedBase26(parts[0]);
					_stall = Int32.Parse(parts[1]);
					RowString = parts[0];
					StallString = parts[1];
				}
				else if (Char.IsLetter(stall, 0)) // 9Q   9Q11  Q9   Q11
				{
					// The first run of letters is the row and the next run of digits is the stall:
					// "H9" gives row 33 (from "H") and stall 9.
					Match m = Regex.Match(stall, @"([a-zA-Z]+|[0-9]+)");
					RowString = m.Value;
					_row = StallRange.ParseShiftedBase26(RowString);
					m = m.NextMatch();
					StallString = m.Value;
					_stall = Int32.Parse(StallString);
				}
				else
				{
					_row = -1;
					_stall = Int32.Parse(stall);
					StallString = _stall.ToString();
				}
				_parsed = true;
			}
			catch (Exception ex)
			{
				// On failure _parsed stays false and fields keep whatever was set before the
				// throw; the raw text becomes StallString so ToString can still show the entry.
				DebugLog.WriteException(ex);
				// Handle as garbage entry
				if (String.IsNullOrEmpty(StallString))
					StallString = stall;
			}
		}

		
		public StallNumber(string stall, StallNumber defaultValue)
			: this(stall)
		{
			// Only the plain-number form sets Row to -1, so only that form takes the default's
			// row; the stall always comes from the parsed text.
			if (Row < 0) // didn't have it, default it
				_row = defaultValue.Row;
		}

		public string RowAsString()
		{
			return RowString;
		}

		public string StallAsString()
		{
			return StallString;
		}

		public override string ToString()
		{
			if (String.IsNullOrEmpty(RowString))
				return StallString;
			return RowString + _deliminator + StallString;
		}
	}

	/// <summary>
	/// Holds the StallFile, opened in the constructor and closed by Shutdown, plus the ranges used
	/// to validate kiosk entries.
	/// </summary>
	public class Stall
	{
		public StallFile StallFile;
		public StallRecord Record;
		public List<StallRange> StallRanges;

		public Stall(string filename, string validStalls)
		{
			StallFile = new StallFile(filename, typeof(StallRecord));
			StallFile.Open();

			StallRanges = new List<StallRange>();
			// Each comma-separated item goes to the StallRange string constructor, so
			// "330-350,H1-H9" gives two ranges.
			var ranges = validStalls.Split(new char[] { ',' });
			foreach (var range in ranges)
			{
				StallRanges.Add(new StallRange(range));
			}
		}

		public void Shutdown()
		{
			StallFile.Close();
		}

		public void Save(int stall, decimal amount, DateTime expires)
		{
			// Record is a field reused on each call: it is overwritten and then written at the
			// slot keyed by the stall number.
			Record.Number = stall;
			Record.Amount = amount;
			Record.Expires = expires;

			StallFile.WriteRecord(stall, Record);
		}

		public bool IsValid(int stall) // compares number entered @ kiosk with valid ranges list
		{
			foreach (StallRange r in StallRanges)
			{
				// Compares only the stored stall bounds, inclusive, and ignores rows; the first
				// matching range returns true.
				if (stall >= r.FirstStall && stall <= r.LastStall)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// A rectangle of stalls: each row from FirstRow to LastRow combined with each stall from
	/// FirstStall to LastStall, where either bound may be the larger.
	/// </summary>
	public class StallRange : IEnumerable<StallNumber>
	{
		private readonly bool _simpleStalls;
		public bool IsSimple { get => _simpleStalls; }
		public int FirstStall;
		public int LastStall;
		private int _lowestStall;
		private int _highestStall;
		public int StallDirection = 1;                      // N50-31

		public long FirstRow;
		public long LastRow;
		private long _lowestRow;
		private long _highestRow;
		public int RowDirection = 1;                        // 9N4-9G

		public string Zone;

		public StallRange(int first, int last, string zone)
		{
			_simpleStalls = true;
			FirstStall = first;
			LastStall = last;
			Zone = zone;
			SetLowestHighest();
		}

		public StallRange(string first, string last, string zone)
			: this(new StallNumber(first), new StallNumber(last), zone)
		{
		}

		/// <summary>
		/// Ranges built from two StallNumber values are never marked simple, so InRange and the
		/// enumerator treat them as row-based.
		/// </summary>
		public StallRange(StallNumber firstStall, StallNumber lastStall, string zone)
		{
			FirstStall = firstStall.Stall;
			FirstRow = firstStall.Row;
			LastStall = lastStall.Stall;
			LastRow = lastStall.Row;

			Zone = zone;
			SetLowestHighest();
		}

		private static void GetFirstAndLast(string source, out string first, out string last)
		{
			// Only the first '-' splits; a '-' at position 0, or none at all, makes first and last
			// the same text, so "401" is a one-stall range.
			int deliPos = source.IndexOf("-");
			if (deliPos > 0)
			{
				// prefix deliminator used
				first = source.Substring(0, deliPos);
				last = source.Substring(deliPos + 1);
			}
			else
			{
				first = last = source;
			}
		}

		public StallRange(string stallStr)
		{
			// R1S4-R1S8
			// R2S1-R2S9
			// R4S1-R4S9
			// 330-350
			// 401-415
			// 501-531
			// H1-H9
			stallStr = stallStr.Trim();
			int zonePos;
			// Everything from the first ':' on is dropped; Zone ends up empty in both branches.
			if ((zonePos = stallStr.IndexOf(':')) > 0)
			{
				// zone
				Zone = String.Empty;
				stallStr = stallStr.Substring(0, zonePos);
			}
			else
			{
				Zone = String.Empty;
			}
			StallNumber stallFirstN, stallLastN;
			string simpleFirst, simpleLast;
			if (stallStr.Contains("["))
			{
				string rowFirst, rowLast;
				// For "[A-C]1-9" the rows are "A" to "C" (26 to 28) and the stalls 1 to 9; each
				// row and stall are joined with '.' so that StallNumber takes its separated
				// branch.
				var expr = new Regex(@"\[(?<rows>[0-9a-zA-Z\-]+)\](?<stalls>.+)");
				Match match = expr.Match(stallStr);
				string rows = match.Groups["rows"].Value;
				string stalls = match.Groups["stalls"].Value;
				_simpleStalls = false;
				GetFirstAndLast(rows, out rowFirst, out rowLast);
				GetFirstAndLast(stalls, out simpleFirst, out simpleLast);
				stallFirstN = new StallNumber(rowFirst + "." + simpleFirst);
				stallLastN = new StallNumber(rowLast + "." + simpleLast);
				FirstStall = stallFirstN.Stall;
				LastStall = stallLastN.Stall;
				FirstRow = stallFirstN.Row;
				LastRow = stallLastN.Row;
			}
			else if (Char.IsLetter(stallStr, 0))
			{
				// H1-H9
				_simpleStalls = false;
				GetFirstAndLast(stallStr, out simpleFirst, out simpleLast);
				stallFirstN = new StallNumber(simpleFirst);
				stallLastN = new StallNumber(simpleLast);
				FirstStall = stallFirstN.Stall;
				LastStall = stallLastN.Stall;
				FirstRow = stallFirstN.Row;
				LastRow = stallLastN.Row;
			}
			else
			{
				_simpleStalls = true;
				GetFirstAndLast(stallStr, out simpleFirst, out simpleLast);
				// Simple numeric ranges leave FirstRow and LastRow at 0, which limits the
				// enumerator's row loop to a single pass.
				FirstStall = Int32.Parse(simpleFirst);
				LastStall = Int32.Parse(simpleLast);
			}

			SetLowestHighest();
		}

		private void SetLowestHighest()
		{
			// Orders the bounds for InRange and records the walking direction for the enumerator;
			// "50-31" gives StallDirection -1, lowest 31 and highest 50.
			if (FirstStall > LastStall)
			{
				StallDirection = -1;
				_lowestStall = LastStall;
				_highestStall = FirstStall;
			}
			else
			{
				_lowestStall = FirstStall;
				_highestStall = LastStall;
			}
			if (FirstRow > LastRow)
			{
				RowDirection = -1;
				_lowestRow = LastRow;
				_highestRow = FirstRow;
			}
			else
			{
				_lowestRow = FirstRow;
				_highestRow = LastRow;
			}
		}

		// This is really "resolve" and not inRange.
		public bool InRange(string stall2Check)
		{
			// find out if we are at least inside on Stall ranges
			if (_simpleStalls)
			{
				// Simple ranges compare the number only; non-numeric input makes Int32.Parse throw
				// here.
				return (Int32.Parse(stall2Check) >= _lowestStall) &&
					!(Int32.Parse(stall2Check) > _highestStall);
			}

			// check for valid stall number and get elements only once
			StallNumber stallNum = new StallNumber(stall2Check);

			// if so, check row if needed
			if (stallNum.Row >= _lowestRow &&
				stallNum.Row <= _highestRow &&
				stallNum.Stall >= _lowestStall &&
				stallNum.Stall <= _highestStall)
			{ return true; }

			return false;
		}

		public static long ParseShiftedBase26(string source)
		{
			// Letters are base-26 digits with A as 0; the prepended "B" adds a leading 1 so that
			// leading A's still count, so "C" becomes "BC" = 1*26 + 2 = 28, and "A" gives 26.
			long value = 1;
			long total = 0;
			source = "B" + source.ToUpper();
			for (int i = source.Length - 1; i >= 0; --i)
			{
				total += (source[i] - 'A') * value;
				value *= 26;
			}
			return total;
		}

		public static string ToShiftedBase26(long source)
		{
			var sb = new System.Text.StringBuilder();
			// Reverses ParseShiftedBase26: 28 yields "BC", and removing the leading digit that the
			// parse added leaves "C".
			while (source > 0)
			{
				var space = (source % 26);
				source /= 26;
				sb.Insert(0, (char)(65 + space));
			}
			sb.Remove(0, 1); // remove extra digit
			return sb.ToString();
		}

		public IEnumerator<StallNumber> GetEnumerator()
		{
			// Rows are the outer loop and each row restarts at FirstStall, which is how firstInRow
			// is set for the stall equal to FirstStall.
			for (var row = FirstRow; RowDirection > 0 ? row <= LastRow : row >= LastRow; row += RowDirection)
			{
				for (var stall = FirstStall; StallDirection > 0 ? stall <= LastStall : stall >= LastStall; stall += StallDirection)
				{
					if (IsSimple)
						yield return new StallNumber(stall);
					else
						yield return new StallNumber(stall == FirstStall, row, stall);
				}
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
