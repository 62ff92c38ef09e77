/*
 * Defines the names and payload types that modules use to exchange notifications through the MVC
 * facade. The plain string fields are bare notification names. The nested Notification subclasses
 * carry data in one of two ways: some keep it in Body and cast it back through a typed getter such
 * as ShowProgress, FilePath or IsFirst, and others keep it in their own fields or properties.
 * Unlike the const names, the static string names are not compile-time constants, so they cannot
 * serve as switch case labels.
 */
using System;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model;


namespace Cybelor.PriroDor.Mobile.Common
{
  public class CommonNotifications
  {
    public static string APP_CLOSING = "Application_Closing";
    public static string APP_EXIT = "Application_Exit";

    public static string SWITCHBOARD_DOWNLOAD_LOCATIONS_DATA = "Switchboard_DownloadAll_Clicked";
    public const string SWITCHBOARD_EVENTPAYMENT_CLICKED = "Switchboard_Event_Payment_Clicked";
    public const string SWITCHBOARD_INVENTORY_CLICKED = "Switchboard_Inventory_Clicked";
    public const string SWITCHBOARD_PRINT_REPORT_CLICKED = "Switchboard_PrintReport_Clicked";
    public static string SWITCHBOARD_REPRINT_CLICKED = "Switchboard_Reprint_Clicked";

    public static string SWITCHBOARD_ISSUE_NOTICE_CLICKED = "Switchboard_IssueNotice_Clicked";
    public static string SWITCHBOARD_LOCATION_DETAILS_CLICKED = "Switchboard_LocationDetails_Clicked";
    public static string SWITCHBOARD_SEARCH_PARKER_CLICKED = "Switchboard_SearchParker_Clicked";
    public static string SWITCHBOARD_LPR_CLICKED = "Switchboard_LPR_Clicked";
    public const string SWITCHBOARD_SELECT_AREA_CLICKED = "Switchboard_SelectArea_Clicked";
    public const string SWITCHBOARD_EXITLOCATION_CLICKED = "Switchboard_ExitLocation_Clicked";

    public const string INVENTORY_EVENTPAYMENT_EXIT = "Inventory_EventPayment_Exit";

    public const string CARD_SWIPED = "CardSwiped";
    public const string CARD_ERROR = "CardError";

    public const string PRINTER_WARNING = "Printer_Warning";

    public const string CLOSE_MODULE_COMPLETE = "Common/Close_Module_Complete";
    public const string CLOSE_MODULES_COMMAND = "Common/Close_Modules_Command";

    public static string ENABLE_SWITCHBOARD = "Common/Enable_Switchboard";

    public static string LOCATION_LOGOFF = "Common/Location_Logoff";

    public class Sync {

      /// <summary>
      /// The nested Sync classes each pass their own NAME to the base constructor; this one is only
      /// a name.
      /// </summary>
      public static string SYNC_MODULES = "Sync_Module_Data";

      public class Start : Notification {
        public static string NAME = "Sync_Data_Start";
        /// <summary>
        /// The bool is stored in Body, and ShowProgress unboxes it from there.
        /// </summary>
        public Start(bool body) : base(NAME, body) { }
        public bool ShowProgress {
          get { return (bool)Body; }
        }
      }
      public class Progress : Notification {
        public const string NAME = "Common/Sync_Data_Progress";
        public string Sender;
        public float Percent;
        public int Increment;
        /// <summary>
        /// This overload fills only Percent, so Increment stays 0.
        /// </summary>
        public Progress(string sender, float percent) : base(NAME) {
          Sender = sender;
          Percent = percent;
        }
        /// <summary>
        /// This overload fills only Percent's sibling, Increment, and leaves Percent at 0. The
        /// argument type picks the overload: Progress("s", 5) sets Increment to 5, while
        /// Progress("s", 5f) sets Percent to 5.
        /// </summary>
        public Progress(string sender, int increment) : base(NAME) {
          Sender = sender;
          Increment = increment;
        }
      }
      public class SetSteps : Notification {
        public const string NAME = "Common/Sync_Data_Set_Steps";
        public string Sender;
        public int Steps;
        /// <summary>
        /// Steps is passed as given; nothing here checks that it is positive.
        /// </summary>
        public SetSteps(string sender, int steps) : base(NAME) {
          Sender = sender;
          Steps = steps;
        }
      }
      public class End : Notification {
        public const string NAME = "Common/Sync_Data_End";
        public string Sender;
        public bool Success;
        /// <summary>
        /// Success reports the outcome for the module named in Sender.
        /// </summary>
        public End(string sender, bool success) : base(NAME) {
          Success = success;
          Sender = sender;
        }
      }
      public class Acknowledge : Notification {
        public const string NAME = "Common/Sync_Data_Acknowledge";
        public string Sender;
        public string Label;
        public Acknowledge(string sender, string label) : base(NAME) {
          Sender = sender;
          Label = label;
        }
      }
    }

    public class PrintImageNotification : Notification {
      public const string NAME = "Printing/Print_Image_File";
      /// <summary>
      /// The body is the file path that FilePath reads back. With this constructor DeleteAfterPrint
      /// stays false.
      /// </summary>
      public PrintImageNotification(string body) : base(NAME, body) {
      }

      /// <summary>
      /// No constructor sets PrintTwoCopies, so it is false unless it is assigned after
      /// construction.
      /// </summary>
      public bool PrintTwoCopies { get; set; }

      public PrintImageNotification(string body, bool deleteAfterPrint) : base(NAME, body) {
        this.DeleteAfterPrint = deleteAfterPrint;
      }

      public bool DeleteAfterPrint { get; set; }
      public string FilePath {
        get { return (string)Body; }
      }
    }

    public class PrintTextNotification : Notification {
      public const string NAME = "Printing/Print_Text_File";
      /// <summary>
      /// ShowVerifyPrinterMsg defaults to true here and in the two-argument constructor. Only the
      /// three-argument constructor, or the setter, can turn it off.
      /// </summary>
      public PrintTextNotification(string body) : base(NAME, body) {
        ShowVerifyPrinterMsg = true;
      }

      public bool PrintTwoCopies { get; set; }

      public PrintTextNotification(string body, bool deleteAfterPrint) : base(NAME, body) {
        DeleteAfterPrint = deleteAfterPrint;
        ShowVerifyPrinterMsg = true;
      }

      public PrintTextNotification(string body, bool deleteAfterPrint, bool showVerifyPrinter) : base(NAME, body) {
        DeleteAfterPrint = deleteAfterPrint;
        ShowVerifyPrinterMsg = showVerifyPrinter;
      }

      public bool DeleteAfterPrint { get; set; }
      public string FilePath {
        get { return (string)Body; }
      }

      public bool ShowVerifyPrinterMsg { get; set; }
    }

    public class PrintTestNotification : Notification {
      public const string NAME = "Printing/Print_Test";

      /// <summary>
      /// Carries only its name and no body.
      /// </summary>
      public PrintTestNotification() : base(NAME) { }
    }

    /// <summary>
    /// Names for starting, stopping, enabling and reporting tag reads from the reader.
    /// </summary>
    public static string TRANSCORE_START_READER = "TransCore/StartReader";
    public static string TRANSCORE_STOP_READER = "TransCore/StopReader";
    public static string TRANSCORE_TAG_READ = "TransCore/TagRead";
    public static string TRANSCORE_ENABLE_READER = "TransCore/EnableReader";

    public static string PARKER_SEARCHPARKER = "ParkerModule/SearchParker";

    public static string ISSUE_NOTICE = "Issue_Notice";
    public static string CHECK_PLATE = "Check_Plate";

    public static string INVENTORY_NOTICE_CLICKED = "Inventory_Notice_Clicked";
    public static string INVENTORY_DATA_DOWNLOADED = "Inventory_Data_Downloaded";

    public class SelectViolationNotification : Notification {
      public const string NAME = "NoticeModule/Add_Violation";

      /// <summary>
      /// This constructor passes no body and uses the caller's name instead of NAME, so IsFirst
      /// must be set before it is read.
      /// </summary>
      public SelectViolationNotification(string name) : base(name) { }

      /// <summary>
      /// The flag is boxed into Body, and IsFirst reads and writes it there.
      /// </summary>
      public SelectViolationNotification(bool isFirst) : base(NAME, isFirst) { }

      public bool IsFirst {
        get { return (bool)Body; }
        set { Body = value; }
      }
    }

    public class CheckExternalPayments : Notification {
      public const string NAME = "NoticeModule/Check_external_Payments";

      /// <summary>
      /// The notification takes the caller's name; NAME is not applied automatically.
      /// </summary>
      public CheckExternalPayments(string name) : base(name) { }
    }

    public class NoticeIssuedNotification : Notification {
      public const string NAME = "Notice_Issued";

      /// <summary>
      /// Both values go into properties rather than Body.
      /// </summary>
      public NoticeIssuedNotification(InventoryState inventoryState, Guid noticeID)
        : base(NAME) {
        NoticeID = noticeID;
        InventoryState = inventoryState;
      }

      public InventoryState InventoryState { get; set; }
      public Guid NoticeID { get; set; }
    }

    public static string DISCONNECT_PRINTER = "Common/DisconnectPrinter";

    public static string UNSYNCED_ITEMS_CHECK = "Common/UnsyncedItemsCheck";

    public static string UNSYNCED_ITEMS_RESPONSE = "Common/UnsyncedItemsResponse";
  }
}
