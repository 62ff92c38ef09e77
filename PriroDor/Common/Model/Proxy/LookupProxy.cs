/*
 * Plate-check flags are distinct powers of two and can be combined; the later status names alias
 * earlier values.
 */
namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
	public enum PlateCheckFlags
	{
		Parker = 1,
		Scofflaw = 2,
		OnlinePayments = 4,
		OnlineInventory = 8
	}

	public enum PlateCheckStatuses
	{
		Ok,
		PlateNotFound,
		RequestFailed,
		Timeout,
		UnknownError,
		ResponseParseError, Expired,
		Found = Ok, NotFound = PlateNotFound, ProivderUnavailable = Timeout, Error = UnknownError
	}
}
