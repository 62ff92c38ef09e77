namespace Cybelor.PriroDor.Mobile.Common
{
	/// <summary>
	/// Shared limits: LOCAL_FILE_EXPIRE_DAYS counts days, LOCAL_FILE_LOCATION_EXPIRATION counts
	/// seconds.
	/// </summary>
	public static class GlobalConstants
	{

		/// <summary>
		/// Controls how many days the app keeps local files before expiring them
		/// </summary>
		public const int LOCAL_FILE_EXPIRE_DAYS = 5;

		/// <summary>
		/// Controls how many seconds the app caches location lookup information before requesting again
		/// </summary>
		public const int LOCAL_FILE_LOCATION_EXPIRATION = 10;
	}
}
