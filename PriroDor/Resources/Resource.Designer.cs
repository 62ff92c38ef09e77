#pragma warning disable 1591

namespace Cybelor.PriroDor.Mobile.Shell {

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {

		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues() {
			global::Framework.Resource.String.ApplicationName = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.ApplicationName;
			global::Framework.Resource.String.Hello = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.Hello;
			global::Cybelor.EvraRen.Resource.Id.PropertyName = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyName;
			global::Cybelor.EvraRen.Resource.Id.PropertyValue = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyValue;
			global::Cybelor.EvraRen.Resource.Id.propertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.propertyItem;
			global::Cybelor.EvraRen.Resource.Layout.PropertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.PropertyItem;
			global::Cybelor.EvraRen.Resource.String.ApplicationName = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.ApplicationName;
			global::Cybelor.EvraRen.Resource.String.Hello = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.Hello;
			global::PriroDor.Common.Resource.Id.ActionBarConnectivity = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarConnectivity;
			global::PriroDor.Common.Resource.Id.ActionBarNext = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarNext;
			global::PriroDor.Common.Resource.Id.ProgressBar = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressBar;
			global::PriroDor.Common.Resource.Id.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressIndicator;
			global::PriroDor.Common.Resource.Id.ProgressLabel = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressLabel;
			global::PriroDor.Common.Resource.Id.PropertyName = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyName;
			global::PriroDor.Common.Resource.Id.PropertyValue = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyValue;
			global::PriroDor.Common.Resource.Id.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.SyncView;
			global::PriroDor.Common.Resource.Id.propertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.propertyItem;
			global::PriroDor.Common.Resource.Layout.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.ProgressIndicator;
			global::PriroDor.Common.Resource.Layout.PropertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.PropertyItem;
			global::PriroDor.Common.Resource.Layout.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.SyncView;
			global::PriroDor.Common.Resource.Menu.MainMenu = global::Cybelor.PriroDor.Mobile.Shell.Resource.Menu.MainMenu;
			global::PriroDor.Common.Resource.String.ApplicationName = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.ApplicationName;
			global::PriroDor.Common.Resource.String.Hello = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.check_big = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.check_big;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.clear = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.clear;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.disconnected = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.disconnected;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.flash_off = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.flash_off;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.flash_on = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.flash_on;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.go = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.go;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.inventory = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.inventory;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.issue_notice = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.issue_notice;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.loading = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.loading;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.more_options = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.more_options;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.payment = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.payment;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.PaymentButton = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.PaymentButton;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.PaymentButton_Neutral = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.PaymentButton_Neutral;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.PaymentButton_Selected = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.PaymentButton_Selected;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.permit = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.permit;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.RateButton = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.RateButton;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.RateButton_Neutral = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.RateButton_Neutral;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.RateButton_Selected = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.RateButton_Selected;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Drawable.reset = global::Cybelor.PriroDor.Mobile.Shell.Resource.Drawable.reset;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ActionBarConnectivity = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ActionBarNext = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvDlgBtn1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvDlgBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn3 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvDlgBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgBtn4 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvDlgBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgLblStall = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvDlgLblStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgPaymentLbl = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvDlgPaymentLbl;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvDlgPlateLbl = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvDlgPlateLbl;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblHdr1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvLblHdr1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblHdr2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvLblHdr2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblPayment = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvLblPayment;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblPlate = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvLblPlate;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvLblStall = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvLblStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InvListView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InvListView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.InventoryDialogNoStall = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.InventoryDialogNoStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtn1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn3 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtn4 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnClr = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtnClr;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnClrTxt = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtnClrTxt;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnNotice = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtnNotice;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnPermit = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtnPermit;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnResume = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtnResume;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnSave = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtnSave;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprBtnTorch = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprBtnTorch;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprLaySurfaceHolder = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprLaySurfaceHolder;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprLblPlate = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprLblPlate;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprSurfacePreview = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprSurfacePreview;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprToggleRes = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprToggleRes;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprTxtError = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprTxtError;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprTxtPlate = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprTxtPlate;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.LprView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.LprView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.MoreBtn = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.MoreBtn;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn0 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PayBtn0;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PayBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn3 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PayBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn4 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PayBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PayBtn5 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PayBtn5;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ProgressBar = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.ProgressLabel = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PropertyName = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.PropertyValue = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn0 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.RateBtn0;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.RateBtn1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.RateBtn2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn3 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.RateBtn3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.RateBtn4 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.RateBtn4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.TxtTotal = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.TxtTotal;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehBtnClr = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.VehBtnClr;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehBtnEnter = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.VehBtnEnter;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehLbl = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.VehLbl;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.VehTxt = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.VehTxt;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.gridView1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.gridView1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.linearLayout1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.linearLayout1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.linearLayout2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.linearLayout2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.propertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.relativeLayout1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.relativeLayout1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableLayout1 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.tableLayout1;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableLayout2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.tableLayout2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableRow2 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.tableRow2;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableRow3 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.tableRow3;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Id.tableRow4 = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.tableRow4;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryDialog = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.InventoryDialog;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryDialogNoStall = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.InventoryDialogNoStall;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.InventoryItem;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.InventoryView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.InventoryView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.LprView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.LprView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.PaymentView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.PaymentView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.PropertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Layout.VehicleView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.VehicleView;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.Menu.MainMenu = global::Cybelor.PriroDor.Mobile.Shell.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.String.ApplicationName = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Modules.Inventory.Resource.String.Hello = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ActionBarConnectivity = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ActionBarNext = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.NoticeListView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.NoticeListView;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ProgressBar = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.ProgressLabel = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.PropertyName = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.PropertyValue = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Id.propertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.Notice = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.Notice;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.PropertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Layout.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.Menu.MainMenu = global::Cybelor.PriroDor.Mobile.Shell.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.String.ApplicationName = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Modules.Notice.Resource.String.Hello = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ActionBarConnectivity = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ActionBarNext = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ParkerListView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ParkerListView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ProgressBar = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ProgressLabel = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.PropertyName = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.PropertyValue = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.ScofflawListView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ScofflawListView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Id.propertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.Parker = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.Parker;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.PropertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.Scofflaw = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.Scofflaw;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Layout.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.Menu.MainMenu = global::Cybelor.PriroDor.Mobile.Shell.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.String.ApplicationName = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Modules.Parker.Resource.String.Hello = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.Hello;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ActionBarConnectivity = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarConnectivity;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ActionBarNext = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ActionBarNext;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ProgressBar = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressBar;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.ProgressLabel = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressLabel;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.PropertyName = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyName;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.PropertyValue = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.PropertyValue;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.SyncView;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Id.propertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Id.propertyItem;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Layout.ProgressIndicator = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.ProgressIndicator;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Layout.PropertyItem = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.PropertyItem;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Layout.SyncView = global::Cybelor.PriroDor.Mobile.Shell.Resource.Layout.SyncView;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.Menu.MainMenu = global::Cybelor.PriroDor.Mobile.Shell.Resource.Menu.MainMenu;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.String.ApplicationName = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.ApplicationName;
			global::Cybelor.PriroDor.Mobile.Printers.Resource.String.Hello = global::Cybelor.PriroDor.Mobile.Shell.Resource.String.Hello;
		}
		
		public class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}

		}
		
		public class Dimension {
			
			// aapt resource value: 0x7f050000
			public const int loaderButtonsPadding = 2131034112;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}

		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int background = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int backspace = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int barcode = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int camera = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int cc = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int check = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int check_big = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int clear = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int code_input = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int date = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int diagnostics = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int disconnected = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int down = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int empty = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int event_parking = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int exit_location = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int flash_off = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int flash_on = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int go = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int Icon = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int inventory = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int issue_notice = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int let_me_in = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int loading = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int location_details = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int location_notes = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int login = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int lookup_permit = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int more_options = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int network = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int notice = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int payment = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int PaymentButton = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int PaymentButton_Neutral = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int PaymentButton_Selected = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int permit = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int print = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int RateButton = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int RateButton_Neutral = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int RateButton_Selected = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int reports = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int reset = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int select_area = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int select_location = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int snow_lot = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int splashscreen = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int sync = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int sync_small = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int take_pic = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int unnumberedstallmode = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int up = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int vehicle = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int wifi_green = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int wifi_red = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int wifi_white = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int zero = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int _1_action_alert_4 = 2130837560;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}

		}
		
		public class Id {
			
			// aapt resource value: 0x7f080055
			public const int ActionBarConnectivity = 2131230805;
			
			// aapt resource value: 0x7f080056
			public const int ActionBarNext = 2131230806;
			
			// aapt resource value: 0x7f080002
			public const int CamBtnFlash = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int CamBtnTakePicture = 2131230723;
			
			// aapt resource value: 0x7f080001
			public const int CamSurfaceView = 2131230721;
			
			// aapt resource value: 0x7f080000
			public const int Camera = 2131230720;
			
			// aapt resource value: 0x7f080005
			public const int Diagnostics_ListView = 2131230725;
			
			// aapt resource value: 0x7f08000b
			public const int InvDlgBtn1 = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int InvDlgBtn2 = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int InvDlgBtn3 = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int InvDlgBtn4 = 2131230734;
			
			// aapt resource value: 0x7f080006
			public const int InvDlgLblStall = 2131230726;
			
			// aapt resource value: 0x7f080009
			public const int InvDlgPaymentLbl = 2131230729;
			
			// aapt resource value: 0x7f080008
			public const int InvDlgPlateLbl = 2131230728;
			
			// aapt resource value: 0x7f080013
			public const int InvLblHdr1 = 2131230739;
			
			// aapt resource value: 0x7f080014
			public const int InvLblHdr2 = 2131230740;
			
			// aapt resource value: 0x7f080011
			public const int InvLblPayment = 2131230737;
			
			// aapt resource value: 0x7f080012
			public const int InvLblPlate = 2131230738;
			
			// aapt resource value: 0x7f080010
			public const int InvLblStall = 2131230736;
			
			// aapt resource value: 0x7f080015
			public const int InvListView = 2131230741;
			
			// aapt resource value: 0x7f08000f
			public const int InventoryDialogNoStall = 2131230735;
			
			// aapt resource value: 0x7f080016
			public const int LicenseLayout = 2131230742;
			
			// aapt resource value: 0x7f08001a
			public const int LicenseTxtCode = 2131230746;
			
			// aapt resource value: 0x7f080018
			public const int LicenseTxtId = 2131230744;
			
			// aapt resource value: 0x7f080054
			public const int LoaderResetLicense = 2131230804;
			
			// aapt resource value: 0x7f080024
			public const int LprBtn1 = 2131230756;
			
			// aapt resource value: 0x7f080025
			public const int LprBtn2 = 2131230757;
			
			// aapt resource value: 0x7f080026
			public const int LprBtn3 = 2131230758;
			
			// aapt resource value: 0x7f080027
			public const int LprBtn4 = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int LprBtnClr = 2131230760;
			
			// aapt resource value: 0x7f08001e
			public const int LprBtnClrTxt = 2131230750;
			
			// aapt resource value: 0x7f080020
			public const int LprBtnNotice = 2131230752;
			
			// aapt resource value: 0x7f080021
			public const int LprBtnPermit = 2131230753;
			
			// aapt resource value: 0x7f08002a
			public const int LprBtnResume = 2131230762;
			
			// aapt resource value: 0x7f08001f
			public const int LprBtnSave = 2131230751;
			
			// aapt resource value: 0x7f08002b
			public const int LprBtnTorch = 2131230763;
			
			// aapt resource value: 0x7f080022
			public const int LprLaySurfaceHolder = 2131230754;
			
			// aapt resource value: 0x7f08001c
			public const int LprLblPlate = 2131230748;
			
			// aapt resource value: 0x7f080023
			public const int LprSurfacePreview = 2131230755;
			
			// aapt resource value: 0x7f08002c
			public const int LprToggleRes = 2131230764;
			
			// aapt resource value: 0x7f080029
			public const int LprTxtError = 2131230761;
			
			// aapt resource value: 0x7f08001d
			public const int LprTxtPlate = 2131230749;
			
			// aapt resource value: 0x7f08001b
			public const int LprView = 2131230747;
			
			// aapt resource value: 0x7f080030
			public const int MainBtnEnter = 2131230768;
			
			// aapt resource value: 0x7f08002f
			public const int MainBtnNetwork = 2131230767;
			
			// aapt resource value: 0x7f08002d
			public const int MainLblDeviceID = 2131230765;
			
			// aapt resource value: 0x7f08002e
			public const int MainLblDeviceIDVal = 2131230766;
			
			// aapt resource value: 0x7f08003b
			public const int MoreBtn = 2131230779;
			
			// aapt resource value: 0x7f080004
			public const int NotesTextView = 2131230724;
			
			// aapt resource value: 0x7f080031
			public const int NoticeListView = 2131230769;
			
			// aapt resource value: 0x7f080032
			public const int ParkerListView = 2131230770;
			
			// aapt resource value: 0x7f08003d
			public const int PayBtn0 = 2131230781;
			
			// aapt resource value: 0x7f08003f
			public const int PayBtn2 = 2131230783;
			
			// aapt resource value: 0x7f080041
			public const int PayBtn3 = 2131230785;
			
			// aapt resource value: 0x7f080042
			public const int PayBtn4 = 2131230786;
			
			// aapt resource value: 0x7f080043
			public const int PayBtn5 = 2131230787;
			
			// aapt resource value: 0x7f080048
			public const int ProgressBar = 2131230792;
			
			// aapt resource value: 0x7f080046
			public const int ProgressIndicator = 2131230790;
			
			// aapt resource value: 0x7f080047
			public const int ProgressLabel = 2131230791;
			
			// aapt resource value: 0x7f08004a
			public const int PropertyName = 2131230794;
			
			// aapt resource value: 0x7f08004b
			public const int PropertyValue = 2131230795;
			
			// aapt resource value: 0x7f080035
			public const int RateBtn0 = 2131230773;
			
			// aapt resource value: 0x7f080036
			public const int RateBtn1 = 2131230774;
			
			// aapt resource value: 0x7f080037
			public const int RateBtn2 = 2131230775;
			
			// aapt resource value: 0x7f080039
			public const int RateBtn3 = 2131230777;
			
			// aapt resource value: 0x7f08003a
			public const int RateBtn4 = 2131230778;
			
			// aapt resource value: 0x7f08004c
			public const int ScofflawListView = 2131230796;
			
			// aapt resource value: 0x7f08004f
			public const int SyncView = 2131230799;
			
			// aapt resource value: 0x7f08003e
			public const int TxtTotal = 2131230782;
			
			// aapt resource value: 0x7f080052
			public const int VehBtnClr = 2131230802;
			
			// aapt resource value: 0x7f080053
			public const int VehBtnEnter = 2131230803;
			
			// aapt resource value: 0x7f080050
			public const int VehLbl = 2131230800;
			
			// aapt resource value: 0x7f080051
			public const int VehTxt = 2131230801;
			
			// aapt resource value: 0x7f080044
			public const int gridView1 = 2131230788;
			
			// aapt resource value: 0x7f08000a
			public const int linearLayout1 = 2131230730;
			
			// aapt resource value: 0x7f080007
			public const int linearLayout2 = 2131230727;
			
			// aapt resource value: 0x7f080049
			public const int propertyItem = 2131230793;
			
			// aapt resource value: 0x7f080045
			public const int relativeLayout1 = 2131230789;
			
			// aapt resource value: 0x7f08004e
			public const int sbGridView = 2131230798;
			
			// aapt resource value: 0x7f08004d
			public const int slGridView = 2131230797;
			
			// aapt resource value: 0x7f08003c
			public const int tableLayout1 = 2131230780;
			
			// aapt resource value: 0x7f080033
			public const int tableLayout2 = 2131230771;
			
			// aapt resource value: 0x7f080040
			public const int tableRow2 = 2131230784;
			
			// aapt resource value: 0x7f080034
			public const int tableRow3 = 2131230772;
			
			// aapt resource value: 0x7f080038
			public const int tableRow4 = 2131230776;
			
			// aapt resource value: 0x7f080017
			public const int textView1 = 2131230743;
			
			// aapt resource value: 0x7f080019
			public const int textView2 = 2131230745;
			
			// aapt resource value: 0x7f080057
			public const int menu_reset_license = 2131230807;
			
			// aapt resource value: 0x7f080058
			public const int shell_lst_next = 2131230808;
			
			// aapt resource value: 0x7f080059
			public const int shell_lst_network = 2131230809;
			
			// aapt resource value: 0x7f08005a
			public const int shell_lb_device_id = 2131230810;
			
			// aapt resource value: 0x7f08005b
			public const int shell_lb_device_id_value = 2131230811;
			
			// aapt resource value: 0x7f08005c
			public const int GridSearchItems = 2131230812;
			
			// aapt resource value: 0x7f08005d
			public const int GridLayout = 2131230813;
			
			// aapt resource value: 0x7f08005e
			public const int PropertyViewList = 2131230814;
			
			// aapt resource value: 0x7f08005f
			public const int CheckerNotesDescription = 2131230815;
			
			// aapt resource value: 0x7f080060
			public const int CameraView = 2131230816;
			
			// aapt resource value: 0x7f080061
			public const int flashButton = 2131230817;
			
			// aapt resource value: 0x7f080062
			public const int cameraButton = 2131230818;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}

		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int Camera = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int CheckerNotes = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int Diagnostics = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int InventoryDialog = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int InventoryDialogNoStall = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int InventoryItem = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int InventoryView = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int LicenseDialog = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int LprView = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int Main = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int Notice = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int Parker = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int PaymentView = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int ProgressIndicator = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int PropertyItem = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int Scofflaw = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int SelectList = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int Startup = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int Switchboard = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int SyncView = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int VehicleView = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int main = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int activity_select_list = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int Diagnostics_Portrait = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int CameraCapture_Portrait = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int Waiting = 2130903065;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}

		}
		
		public class Menu {
			
			// aapt resource value: 0x7f070000
			public const int Loader = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int MainMenu = 2131165185;
			
			// aapt resource value: 0x7f070002
			public const int shellMenu = 2131165186;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}

		}
		
		public class String {
			
			// aapt resource value: 0x7f040001
			public const int ApplicationName = 2130968577;
			
			// aapt resource value: 0x7f040000
			public const int Hello = 2130968576;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}

		}
		
		public class Style {
			
			// aapt resource value: 0x7f060000
			public const int DarkGlass = 2131099648;
			
			// aapt resource value: 0x7f060002
			public const int SelectListItem = 2131099650;
			
			// aapt resource value: 0x7f060001
			public const int SwitchboardButton = 2131099649;
			
			// aapt resource value: 0x7f060003
			public const int ButtonSwitchboardItem = 2131099651;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}

		}
	}
}
#pragma warning restore 1591
