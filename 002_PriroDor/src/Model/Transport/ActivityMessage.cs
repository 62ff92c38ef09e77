namespace Cybelor.PriroDor.Mobile.Common.Model
{
	public enum ActivityType
	{
		UndefinedActivity,
		ApplicationStartup,
		ApplicationShutdown,
		UserLogon,
		UserLogoff,
		UserEnteredLocation,
		UserExitedLocation,
		NoticeIssued,
		NetworkDisconnect = 9,
		NetworkReconnect,
		SoftwareVersion,
		LargeTimeAdjustment,
		InventoryCommitted,
		InventoryStarted,
		InventoryEnded
	}
}
