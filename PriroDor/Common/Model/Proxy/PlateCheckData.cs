/*
 * Holds the latest plate-check results in static state that all callers share. SetPlateCheckData
 * puts responses from providers 4 and 8 into an online-payment list and keys all others by
 * provider; the lookup methods read from these, and VerifyOnlinePaymentsStatus reduces the list to
 * one status.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
	public class PlateCheckData
	{
        private static readonly Dictionary<int, PlateCheckResponse> Data = new Dictionary<int, PlateCheckResponse>();
        private static List<PlateCheckResponse> _onlinePayments = new List<PlateCheckResponse>();

		public static bool IsEmpty { get; private set; }
	    public static bool RequestFailed { get; set; }

	    public static void Clear()
	    {
	        Data.Clear();
	        _onlinePayments.Clear();
	        IsEmpty = true;
	        RequestFailed = false;
	    }

		/// <summary>
		/// Replaces all stored data; a second response for the same non-payment provider makes
		/// Dictionary.Add throw, leaving only the earlier items stored.
		/// </summary>
		public static void SetPlateCheckData(ICollection<PlateCheckResponse> data)
		{
			Clear();

			if (data != null && data.Count > 0)
			{
				foreach (var item in data)
				{
					if (item.PlateCheckProvider.Equals(4) || item.PlateCheckProvider.Equals(8))
					{
                        _onlinePayments.Add(item);
					}
					else
					{
						Data.Add(item.PlateCheckProvider, item);
					}
				}
				if (data.Any())
				{
					IsEmpty = false;
				}
			}
		}

		public static PlateCheckResponse GetPlateCheckData(int provider)
		{
			if (!Data.ContainsKey(provider))
			{
				return null;
			}

			return Data[provider];
		}

		/// <summary>
		/// Looks only at the provider 2 entry and returns it when its plate matches, ignoring case.
		/// </summary>
		public static PlateCheckResponse GetScofflaw(string plate)
		{
			if (Data.ContainsKey(2))
			{
				var item = Data[2];
				if (string.Equals(plate, item.Plate, StringComparison.InvariantCultureIgnoreCase))
				{
					return item;
				}
			}

			return null;
		}

        /// <summary>
        /// The first Ok payment with no expiry or an expiry after now wins; otherwise the result is
        /// the last status that is neither Ok nor PlateNotFound. An unparsable expiry gives null,
        /// which never compares greater, so that payment is skipped. Example: [Ok but expired, S]
        /// returns S with a null response.
        /// </summary>
        public static PlateCheckStatuses VerifyOnlinePaymentsStatus(out PlateCheckResponse response)
        {
            if (RequestFailed)
            {
                response = null;
                return PlateCheckStatuses.RequestFailed;
            }

            var result = _onlinePayments;
            var status = PlateCheckStatuses.PlateNotFound;
            PlateCheckResponse onlinePayment = null;

            foreach (var plate in result)
            {
                if (plate.PlateCheckStatus == PlateCheckStatuses.Ok)
                {
                    if (plate.PaymentValidUntil == null || plate.GetPaymentValidUntilDateTime() > DateTime.Now)
                    {
                        status = PlateCheckStatuses.Ok;
                        onlinePayment = plate;
                        break; // found online payment, getting out
                    }
                }

                else if (plate.PlateCheckStatus != PlateCheckStatuses.PlateNotFound)
                    status = plate.PlateCheckStatus;
            }

            response = onlinePayment;
            return status;
        }
	}
}
