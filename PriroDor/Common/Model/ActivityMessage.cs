/*
 * Names the activity kinds the app records. Values count up from zero, so NoticeIssued is 7;
 * NetworkDisconnect is set to 9, so no member has the value 8, and the later names are aliases
 * that share earlier values.
 */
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
		InventoryEnded,
		InventoryListView,
		ExitInventoryListView,
		AppStarted = ApplicationStartup,
		AppStopped = ApplicationShutdown,
		AppExit = ApplicationShutdown,
		LocationChanged = UserEnteredLocation,
		LocationExit = UserExitedLocation,
		ExitLocation = UserExitedLocation,
		InventoryStart = InventoryStarted,
		InventoryEnd = InventoryEnded,
		IssueNotice = NoticeIssued
	}
}
