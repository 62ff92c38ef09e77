/*
 * Parses a magnetic-stripe Track 1 string, assigned through the write-only Track1 property, into
 * the cardholder name, the first and last four account digits and the expiry. IsTrackValid reports
 * whether the last assignment parsed.
 */
using System;
using Cybelor.EvraRen.Utility;
using System.Text.RegularExpressions;
using Cybelor.EvraRen.Diagnostics;

namespace Cybelor.PriroDor.Mobile.Common.Model {
  public class CardSwipe {
    #region Track1 processing
    private bool _validData = false;
    private string _nameOnCard;
    private string _last4;
    private string _first4;
    private int _expYear;
    private int _expMonth;
    private DateTime _expDate;

    public string Track1 {
      set {
        try {
          // Format code B, then an account of up to 19 characters with no ^ or non-word
          // characters, then ^, a name of 2 to 26 characters, ^, two year digits, two month digits
          // and a three-character service code.
          Regex reg = new Regex(@"B([^\^\W]{0,19})\^([^\^]{2,26})\^(\d{2})(\d{2})(\w{3})");
          Match mat = reg.Match(value);
          // Groups.Count counts the pattern's groups, so it is 6 whether or not the text matched.
          // On a non-match the group values are empty, the Substring below throws, and the catch
          // clears _validData.
          if (mat.Groups.Count > 4) {
            _validData = true;
            _nameOnCard = mat.Groups[2].Value.Trim();
            string full = mat.Groups[1].Value.Trim();
            // For an account of 4111111111111111, First4 is 4111 and Last4 is 1111. An account
            // shorter than 4 characters throws and is treated as invalid.
            _last4 = full.Substring(full.Length - 4);
            _first4 = full.Substring(0, 4);
            int yr = int.Parse(mat.Groups[3].Value);
            // Expiry digits 2512 give year 2025 and month 12, so ExpDate is 2025-12-01. A month
            // outside 1 to 12 makes the DateTime constructor throw, which marks the data invalid.
            _expYear = yr + 2000;
            yr = int.Parse(mat.Groups[4].Value);
            _expMonth = yr;
            _expDate = new DateTime(_expYear, _expMonth, 1);
          }
        } catch (Exception ex) {
          // Only the input length is logged, not the track text.
          DebugLog.WriteLine(DebugLevel.Warning, "Track1 contents could not be parsed (length {0})", value == null ? 0 : value.Length);
          DebugLog.WriteException(ex);
          _validData = false;
        }
      }
    }

    public string NameOnCard {
      get { return _nameOnCard; }
    }

    public string Last4 {
      get { return _last4; }
    }

    public string First4 {
      get { return _first4; }
    }

    public int ExpYear {
      get { return _expYear; }
    }

    public int ExpMonth {
      get { return _expMonth; }
    }

    public DateTime ExpDate {
      get { return _expDate; }
    }
    #endregion

    public bool IsTrackValid() {
      return _validData;
    }
  }
}
