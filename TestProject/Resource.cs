#pragma warning disable 1591

namespace TestProject
{
	/// <summary>
	///  Auto generated resource class. Do not change or modify.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
			global::Framework.Resource.String.ApplicationName = global::TestProject.Resource.String.ApplicationName;
			global::Framework.Resource.String.Hello = global::TestProject.Resource.String.Hello;
			global::Cybelor.EvraRen.Resource.Id.PropertyName = global::TestProject.Resource.Id.PropertyName;
			global::Cybelor.EvraRen.Resource.Id.PropertyValue = global::TestProject.Resource.Id.PropertyValue;
			global::Cybelor.EvraRen.Resource.Id.propertyItem = global::TestProject.Resource.Id.propertyItem;
			global::Cybelor.EvraRen.Resource.Layout.PropertyItem = global::TestProject.Resource.Layout.PropertyItem;
			global::Cybelor.EvraRen.Resource.String.ApplicationName = global::TestProject.Resource.String.ApplicationName;
			global::Cybelor.EvraRen.Resource.String.Hello = global::TestProject.Resource.String.Hello;
			global::PriroDor.Common.Resource.Id.ActionBarConnectivity = global::TestProject.Resource.Id.ActionBarConnectivity;
			global::PriroDor.Common.Resource.Id.ActionBarNext = global::TestProject.Resource.Id.ActionBarNext;
			global::PriroDor.Common.Resource.Id.ProgressBar = global::TestProject.Resource.Id.ProgressBar;
			global::PriroDor.Common.Resource.Id.ProgressIndicator = global::TestProject.Resource.Id.ProgressIndicator;
			global::PriroDor.Common.Resource.Id.ProgressLabel = global::TestProject.Resource.Id.ProgressLabel;
			global::PriroDor.Common.Resource.Id.PropertyName = global::TestProject.Resource.Id.PropertyName;
			global::PriroDor.Common.Resource.Id.PropertyValue = global::TestProject.Resource.Id.PropertyValue;
			global::PriroDor.Common.Resource.Id.SyncView = global::TestProject.Resource.Id.SyncView;
			global::PriroDor.Common.Resource.Id.propertyItem = global::TestProject.Resource.Id.propertyItem;
			global::PriroDor.Common.Resource.Layout.ProgressIndicator = global::TestProject.Resource.Layout.ProgressIndicator;
			global::PriroDor.Common.Resource.Layout.PropertyItem = global::TestProject.Resource.Layout.PropertyItem;
			global::PriroDor.Common.Resource.Layout.SyncView = global::TestProject.Resource.Layout.SyncView;
			global::PriroDor.Common.Resource.Menu.MainMenu = global::TestProject.Resource.Menu.MainMenu;
			global::PriroDor.Common.Resource.String.ApplicationName = global::TestProject.Resource.String.ApplicationName;
			global::PriroDor.Common.Resource.String.Hello = global::TestProject.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.check_big = global::TestProject.Resource.Drawable.check_big;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.clear = global::TestProject.Resource.Drawable.clear;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.disconnected = global::TestProject.Resource.Drawable.disconnected;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.flash_off = global::TestProject.Resource.Drawable.flash_off;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.flash_on = global::TestProject.Resource.Drawable.flash_on;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.go = global::TestProject.Resource.Drawable.go;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.inventory = global::TestProject.Resource.Drawable.inventory;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.issue_notice = global::TestProject.Resource.Drawable.issue_notice;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.loading = global::TestProject.Resource.Drawable.loading;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.more_options = global::TestProject.Resource.Drawable.more_options;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.payment = global::TestProject.Resource.Drawable.payment;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.PaymentButton = global::TestProject.Resource.Drawable.PaymentButton;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.PaymentButton_Neutral = global::TestProject.Resource.Drawable.PaymentButton_Neutral;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.PaymentButton_Selected = global::TestProject.Resource.Drawable.PaymentButton_Selected;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.permit = global::TestProject.Resource.Drawable.permit;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.RateButton = global::TestProject.Resource.Drawable.RateButton;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.RateButton_Neutral = global::TestProject.Resource.Drawable.RateButton_Neutral;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.RateButton_Selected = global::TestProject.Resource.Drawable.RateButton_Selected;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.reset = global::TestProject.Resource.Drawable.reset;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ActionBarConnectivity = global::TestProject.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ActionBarNext = global::TestProject.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn1 = global::TestProject.Resource.Id.InvDlgBtn1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn2 = global::TestProject.Resource.Id.InvDlgBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn3 = global::TestProject.Resource.Id.InvDlgBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn4 = global::TestProject.Resource.Id.InvDlgBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgLblStall = global::TestProject.Resource.Id.InvDlgLblStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgPaymentLbl = global::TestProject.Resource.Id.InvDlgPaymentLbl;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgPlateLbl = global::TestProject.Resource.Id.InvDlgPlateLbl;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblHdr1 = global::TestProject.Resource.Id.InvLblHdr1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblHdr2 = global::TestProject.Resource.Id.InvLblHdr2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblPayment = global::TestProject.Resource.Id.InvLblPayment;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblPlate = global::TestProject.Resource.Id.InvLblPlate;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblStall = global::TestProject.Resource.Id.InvLblStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvListView = global::TestProject.Resource.Id.InvListView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InventoryDialogNoStall = global::TestProject.Resource.Id.InventoryDialogNoStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn1 = global::TestProject.Resource.Id.LprBtn1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn2 = global::TestProject.Resource.Id.LprBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn3 = global::TestProject.Resource.Id.LprBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn4 = global::TestProject.Resource.Id.LprBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnClr = global::TestProject.Resource.Id.LprBtnClr;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnClrTxt = global::TestProject.Resource.Id.LprBtnClrTxt;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnNotice = global::TestProject.Resource.Id.LprBtnNotice;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnPermit = global::TestProject.Resource.Id.LprBtnPermit;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnResume = global::TestProject.Resource.Id.LprBtnResume;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnSave = global::TestProject.Resource.Id.LprBtnSave;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnTorch = global::TestProject.Resource.Id.LprBtnTorch;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprLaySurfaceHolder = global::TestProject.Resource.Id.LprLaySurfaceHolder;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprLblPlate = global::TestProject.Resource.Id.LprLblPlate;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprSurfacePreview = global::TestProject.Resource.Id.LprSurfacePreview;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprToggleRes = global::TestProject.Resource.Id.LprToggleRes;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprTxtError = global::TestProject.Resource.Id.LprTxtError;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprTxtPlate = global::TestProject.Resource.Id.LprTxtPlate;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprView = global::TestProject.Resource.Id.LprView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.MoreBtn = global::TestProject.Resource.Id.MoreBtn;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn0 = global::TestProject.Resource.Id.PayBtn0;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn2 = global::TestProject.Resource.Id.PayBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn3 = global::TestProject.Resource.Id.PayBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn4 = global::TestProject.Resource.Id.PayBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn5 = global::TestProject.Resource.Id.PayBtn5;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ProgressBar = global::TestProject.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ProgressIndicator = global::TestProject.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ProgressLabel = global::TestProject.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PropertyName = global::TestProject.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PropertyValue = global::TestProject.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn0 = global::TestProject.Resource.Id.RateBtn0;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn1 = global::TestProject.Resource.Id.RateBtn1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn2 = global::TestProject.Resource.Id.RateBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn3 = global::TestProject.Resource.Id.RateBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn4 = global::TestProject.Resource.Id.RateBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.SyncView = global::TestProject.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.TxtTotal = global::TestProject.Resource.Id.TxtTotal;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehBtnClr = global::TestProject.Resource.Id.VehBtnClr;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehBtnEnter = global::TestProject.Resource.Id.VehBtnEnter;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehLbl = global::TestProject.Resource.Id.VehLbl;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehTxt = global::TestProject.Resource.Id.VehTxt;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.gridView1 = global::TestProject.Resource.Id.gridView1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.linearLayout1 = global::TestProject.Resource.Id.linearLayout1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.linearLayout2 = global::TestProject.Resource.Id.linearLayout2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.propertyItem = global::TestProject.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.relativeLayout1 = global::TestProject.Resource.Id.relativeLayout1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableLayout1 = global::TestProject.Resource.Id.tableLayout1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableLayout2 = global::TestProject.Resource.Id.tableLayout2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableRow2 = global::TestProject.Resource.Id.tableRow2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableRow3 = global::TestProject.Resource.Id.tableRow3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableRow4 = global::TestProject.Resource.Id.tableRow4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryDialog = global::TestProject.Resource.Layout.InventoryDialog;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryDialogNoStall = global::TestProject.Resource.Layout.InventoryDialogNoStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryItem = global::TestProject.Resource.Layout.InventoryItem;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryView = global::TestProject.Resource.Layout.InventoryView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.LprView = global::TestProject.Resource.Layout.LprView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.PaymentView = global::TestProject.Resource.Layout.PaymentView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.ProgressIndicator = global::TestProject.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.PropertyItem = global::TestProject.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.SyncView = global::TestProject.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.VehicleView = global::TestProject.Resource.Layout.VehicleView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Menu.MainMenu = global::TestProject.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.String.ApplicationName = global::TestProject.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.String.Hello = global::TestProject.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ActionBarConnectivity = global::TestProject.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ActionBarNext = global::TestProject.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.NoticeListView = global::TestProject.Resource.Id.NoticeListView;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ProgressBar = global::TestProject.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ProgressIndicator = global::TestProject.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ProgressLabel = global::TestProject.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.PropertyName = global::TestProject.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.PropertyValue = global::TestProject.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.SyncView = global::TestProject.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.propertyItem = global::TestProject.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.Notice = global::TestProject.Resource.Layout.Notice;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.ProgressIndicator = global::TestProject.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.PropertyItem = global::TestProject.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.SyncView = global::TestProject.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Menu.MainMenu = global::TestProject.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.String.ApplicationName = global::TestProject.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.String.Hello = global::TestProject.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ActionBarConnectivity = global::TestProject.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ActionBarNext = global::TestProject.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ParkerListView = global::TestProject.Resource.Id.ParkerListView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ProgressBar = global::TestProject.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ProgressIndicator = global::TestProject.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ProgressLabel = global::TestProject.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.PropertyName = global::TestProject.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.PropertyValue = global::TestProject.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ScofflawListView = global::TestProject.Resource.Id.ScofflawListView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.SyncView = global::TestProject.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.propertyItem = global::TestProject.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.Parker = global::TestProject.Resource.Layout.Parker;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.ProgressIndicator = global::TestProject.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.PropertyItem = global::TestProject.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.Scofflaw = global::TestProject.Resource.Layout.Scofflaw;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.SyncView = global::TestProject.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Menu.MainMenu = global::TestProject.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.String.ApplicationName = global::TestProject.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.String.Hello = global::TestProject.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ActionBarConnectivity = global::TestProject.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ActionBarNext = global::TestProject.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ProgressBar = global::TestProject.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ProgressIndicator = global::TestProject.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ProgressLabel = global::TestProject.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.PropertyName = global::TestProject.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.PropertyValue = global::TestProject.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.SyncView = global::TestProject.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.propertyItem = global::TestProject.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Layout.ProgressIndicator = global::TestProject.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Layout.PropertyItem = global::TestProject.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Layout.SyncView = global::TestProject.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Menu.MainMenu = global::TestProject.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.String.ApplicationName = global::TestProject.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.String.Hello = global::TestProject.Resource.String.Hello;
		}
		
		public Resource()
		{
		}
		
		public class Attribute
		{
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int check_big = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int clear = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int disconnected = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int flash_off = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int flash_on = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int go = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int Icon = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int inventory = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int issue_notice = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int loading = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int more_options = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int payment = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int PaymentButton = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int PaymentButton_Neutral = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int PaymentButton_Selected = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int permit = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int RateButton = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int RateButton_Neutral = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int RateButton_Selected = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int reset = 2130837523;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f060046
			public const int ActionBarConnectivity = 2131099718;
			
			// aapt resource value: 0x7f060047
			public const int ActionBarNext = 2131099719;
			
			// aapt resource value: 0x7f060024
			public const int BtnNoticePrint = 2131099684;
			
			// aapt resource value: 0x7f060005
			public const int InvDlgBtn1 = 2131099653;
			
			// aapt resource value: 0x7f060006
			public const int InvDlgBtn2 = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int InvDlgBtn3 = 2131099655;
			
			// aapt resource value: 0x7f060008
			public const int InvDlgBtn4 = 2131099656;
			
			// aapt resource value: 0x7f060000
			public const int InvDlgLblStall = 2131099648;
			
			// aapt resource value: 0x7f060003
			public const int InvDlgPaymentLbl = 2131099651;
			
			// aapt resource value: 0x7f060002
			public const int InvDlgPlateLbl = 2131099650;
			
			// aapt resource value: 0x7f06000d
			public const int InvLblHdr1 = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public const int InvLblHdr2 = 2131099662;
			
			// aapt resource value: 0x7f06000b
			public const int InvLblPayment = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int InvLblPlate = 2131099660;
			
			// aapt resource value: 0x7f06000a
			public const int InvLblStall = 2131099658;
			
			// aapt resource value: 0x7f06000f
			public const int InvListView = 2131099663;
			
			// aapt resource value: 0x7f060009
			public const int InventoryDialogNoStall = 2131099657;
			
			// aapt resource value: 0x7f060019
			public const int LprBtn1 = 2131099673;
			
			// aapt resource value: 0x7f06001a
			public const int LprBtn2 = 2131099674;
			
			// aapt resource value: 0x7f06001b
			public const int LprBtn3 = 2131099675;
			
			// aapt resource value: 0x7f06001c
			public const int LprBtn4 = 2131099676;
			
			// aapt resource value: 0x7f06001d
			public const int LprBtnClr = 2131099677;
			
			// aapt resource value: 0x7f060013
			public const int LprBtnClrTxt = 2131099667;
			
			// aapt resource value: 0x7f060015
			public const int LprBtnNotice = 2131099669;
			
			// aapt resource value: 0x7f060016
			public const int LprBtnPermit = 2131099670;
			
			// aapt resource value: 0x7f06001f
			public const int LprBtnResume = 2131099679;
			
			// aapt resource value: 0x7f060014
			public const int LprBtnSave = 2131099668;
			
			// aapt resource value: 0x7f060020
			public const int LprBtnTorch = 2131099680;
			
			// aapt resource value: 0x7f060017
			public const int LprLaySurfaceHolder = 2131099671;
			
			// aapt resource value: 0x7f060011
			public const int LprLblPlate = 2131099665;
			
			// aapt resource value: 0x7f060018
			public const int LprSurfacePreview = 2131099672;
			
			// aapt resource value: 0x7f060021
			public const int LprToggleRes = 2131099681;
			
			// aapt resource value: 0x7f06001e
			public const int LprTxtError = 2131099678;
			
			// aapt resource value: 0x7f060012
			public const int LprTxtPlate = 2131099666;
			
			// aapt resource value: 0x7f060010
			public const int LprView = 2131099664;
			
			// aapt resource value: 0x7f06002f
			public const int MoreBtn = 2131099695;
			
			// aapt resource value: 0x7f060022
			public const int MyButton = 2131099682;
			
			// aapt resource value: 0x7f060025
			public const int NoticeListView = 2131099685;
			
			// aapt resource value: 0x7f060026
			public const int ParkerListView = 2131099686;
			
			// aapt resource value: 0x7f060031
			public const int PayBtn0 = 2131099697;
			
			// aapt resource value: 0x7f060033
			public const int PayBtn2 = 2131099699;
			
			// aapt resource value: 0x7f060035
			public const int PayBtn3 = 2131099701;
			
			// aapt resource value: 0x7f060036
			public const int PayBtn4 = 2131099702;
			
			// aapt resource value: 0x7f060037
			public const int PayBtn5 = 2131099703;
			
			// aapt resource value: 0x7f06003c
			public const int ProgressBar = 2131099708;
			
			// aapt resource value: 0x7f06003a
			public const int ProgressIndicator = 2131099706;
			
			// aapt resource value: 0x7f06003b
			public const int ProgressLabel = 2131099707;
			
			// aapt resource value: 0x7f06003e
			public const int PropertyName = 2131099710;
			
			// aapt resource value: 0x7f06003f
			public const int PropertyValue = 2131099711;
			
			// aapt resource value: 0x7f060029
			public const int RateBtn0 = 2131099689;
			
			// aapt resource value: 0x7f06002a
			public const int RateBtn1 = 2131099690;
			
			// aapt resource value: 0x7f06002b
			public const int RateBtn2 = 2131099691;
			
			// aapt resource value: 0x7f06002d
			public const int RateBtn3 = 2131099693;
			
			// aapt resource value: 0x7f06002e
			public const int RateBtn4 = 2131099694;
			
			// aapt resource value: 0x7f060040
			public const int ScofflawListView = 2131099712;
			
			// aapt resource value: 0x7f060041
			public const int SyncView = 2131099713;
			
			// aapt resource value: 0x7f060032
			public const int TxtTotal = 2131099698;
			
			// aapt resource value: 0x7f060044
			public const int VehBtnClr = 2131099716;
			
			// aapt resource value: 0x7f060045
			public const int VehBtnEnter = 2131099717;
			
			// aapt resource value: 0x7f060042
			public const int VehLbl = 2131099714;
			
			// aapt resource value: 0x7f060043
			public const int VehTxt = 2131099715;
			
			// aapt resource value: 0x7f060048
			public const int exitTestButton = 2131099720;
			
			// aapt resource value: 0x7f060038
			public const int gridView1 = 2131099704;
			
			// aapt resource value: 0x7f060004
			public const int linearLayout1 = 2131099652;
			
			// aapt resource value: 0x7f060001
			public const int linearLayout2 = 2131099649;
			
			// aapt resource value: 0x7f06003d
			public const int propertyItem = 2131099709;
			
			// aapt resource value: 0x7f060039
			public const int relativeLayout1 = 2131099705;
			
			// aapt resource value: 0x7f060023
			public const int scrollView1 = 2131099683;
			
			// aapt resource value: 0x7f060030
			public const int tableLayout1 = 2131099696;
			
			// aapt resource value: 0x7f060027
			public const int tableLayout2 = 2131099687;
			
			// aapt resource value: 0x7f060034
			public const int tableRow2 = 2131099700;
			
			// aapt resource value: 0x7f060028
			public const int tableRow3 = 2131099688;
			
			// aapt resource value: 0x7f06002c
			public const int tableRow4 = 2131099692;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int InventoryDialog = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int InventoryDialogNoStall = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int InventoryItem = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int InventoryView = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int LprView = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int Main = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int Notice = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int Parker = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int PaymentView = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int ProgressIndicator = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int PropertyItem = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int Scofflaw = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int SyncView = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int VehicleView = 2130903053;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class Menu
		{
			
			// aapt resource value: 0x7f050000
			public const int MainMenu = 2131034112;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f040001
			public const int ApplicationName = 2130968577;
			
			// aapt resource value: 0x7f040000
			public const int Hello = 2130968576;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
