/*
 * Plugs the notice module into the application by registering command types against notification
 * names on the facade. All of the module's wiring happens in InitializeController. Model and view
 * setup are empty, and Dispose only passes through to the base class.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Notice.Controller;

namespace Cybelor.PriroDor.Mobile.Modules.Notice {
	public class NoticeModule : ApplicationModule {
		 public NoticeModule(IFacade facade)
			  : base(facade) {

		 }

		 public override void InitializeController() {
			// Some names are CommonNotifications constants and others are literal strings. A
			// literal must match the sender's string exactly, so renaming it on only one side
			// leaves its command unregistered for that name.
			Facade.RegisterCommand("Notice/Module_Startup", typeof(ModuleStartupCommand));

			Facade.RegisterCommand("Shell/Context_Menu", typeof(ContextMenuCommand));

			// Both this notification and SWITCHBOARD_ISSUE_NOTICE_CLICKED map to
			// EnterIssueNoticeCommand, so the inventory and switchboard entry points start the
			// same command.
			Facade.RegisterCommand(CommonNotifications.INVENTORY_NOTICE_CLICKED, typeof(EnterIssueNoticeCommand));
			Facade.RegisterCommand(CommonNotifications.SWITCHBOARD_ISSUE_NOTICE_CLICKED, typeof(EnterIssueNoticeCommand));
			Facade.RegisterCommand(CommonNotifications.SWITCHBOARD_REPRINT_CLICKED, typeof(ReprintNoticeCommand));

			Facade.RegisterCommand("NoticeModule/Add_Violation", typeof(SelectViolationCommand));
			Facade.RegisterCommand(CommonNotifications.Sync.SYNC_MODULES, typeof(SyncDataCommand));
			Facade.RegisterCommand(CommonNotifications.ISSUE_NOTICE, typeof(IssueNoticeCommand));
			// Location changes, HTTP access status changes and the sync request all come from
			// outside this module, yet each one runs one of this module's commands.
			Facade.RegisterCommand("Proxy/Location/Location_Changed", typeof(LocationChangedCommand));
			Facade.RegisterCommand("NoticeModule/Save_Notice", typeof(SaveNoticeCommand));
			Facade.RegisterCommand("Proxy/Network/Http_Access_Status_Changed", typeof (NetworkRestoredCommand));
			Facade.RegisterCommand("Common/Close_Modules_Command", typeof(CloseModuleCommand));
			Facade.RegisterCommand("Common/BackupNoticeFilesCommand", typeof(BackupNoticeFilesCommand));
			Facade.RegisterCommand("Notices/EnsureNoticesUploaded", typeof(EnsureNoticesUploadedCommand));
			Facade.RegisterCommand(CommonNotifications.UNSYNCED_ITEMS_CHECK, typeof(UnsyncedItemsCheckCommand));
			Facade.RegisterCommand("Notices/PrintImageDownloadCompleteCommand", typeof(PrintImageDownloadCompleteCommand));
			Facade.RegisterCommand("Notice/ReprintFromArchive", typeof(ReprintFromArchiveCommand));
		}

		 /// <summary>
		 /// Nothing is set up here, because the module's commands are its only registrations.
		 /// </summary>
		 public override void InitializeModel() {
		 }

		 public override void InitializeView() {
		 }

		 protected override void Dispose(bool disposing) {
			  base.Dispose(disposing);
		 }
	}
}
