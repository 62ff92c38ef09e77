/*
 * Describes one plate-check result and converts its string fields into a date and a scofflaw
 * record.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class PlateCheckResponse
    {
        public int PlateCheckProvider { get; set; }
        public PlateCheckStatuses PlateCheckStatus { get; set; }
        public string Plate { get; set; }
        public string Location { get; set; }
        public string AdditionalData { get; set; }
        public string PaymentValidUntil { get; set; }
        public string PaymentValidFrom { get; set; }
        public string Stall { get; set; }

        /// <summary>
        /// Tries the offset-aware parser first and, if it reports failure, passes the same nullable
        /// to TryParseDateTime.
        /// </summary>
        public DateTime? GetPaymentValidUntilDateTime()
        {
            DateTime? dt;

            if (!Cybelor.EvraRen.Utility.DateHelper.TryParseOffsetNullable(PaymentValidUntil, out dt))
            {
                Cybelor.EvraRen.Utility.DateHelper.TryParseDateTime(PaymentValidUntil, ref dt);
            }

            return dt;
        }

        public ScofflawDC ToScofflawDC()
        {
            if (string.IsNullOrEmpty(AdditionalData))
            {
                return null;
            }

            // Expects "id|amount|notices": empty parts become Guid.Empty or 0, and fewer than
            // three parts throw. Example: "|12.50|3" gives an empty ActionID, 12.50 owed and 3
            // notices.
            var split = AdditionalData.Split('|');
            return new ScofflawDC
            {
                ActionID = string.IsNullOrEmpty(split[0]) ? Guid.Empty : new Guid(split[0]),
                PrimaryTag = Plate,
                TotalAmountOwed = string.IsNullOrEmpty(split[1]) ? 0.0m : decimal.Parse(split[1]),
                TotalNotices = string.IsNullOrEmpty(split[2]) ? 0 : int.Parse(split[2])
            };
        }
    }
}
