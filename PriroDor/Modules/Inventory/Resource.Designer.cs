#pragma warning disable 1591

namespace Cybelor.PriroDor.Mobile.Modules.Inventory {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public static int check_big = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int clear = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int disconnected = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int flash_off = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int flash_on = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int go = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int inventory = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int issue_notice = 2130837511;
			
			// aapt resource value: 0x7f020008
			public static int loading = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int more_options = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public static int payment = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public static int PaymentButton = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public static int PaymentButton_Neutral = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public static int PaymentButton_Selected = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public static int permit = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public static int RateButton = 2130837519;
			
			// aapt resource value: 0x7f020010
			public static int RateButton_Neutral = 2130837520;
			
			// aapt resource value: 0x7f020011
			public static int RateButton_Selected = 2130837521;
			
			// aapt resource value: 0x7f020012
			public static int reset = 2130837522;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f060033
			public static int gridView1 = 2131099699;
			
			// aapt resource value: 0x7f060000
			public static int InvDlgLblStall = 2131099648;
			
			// aapt resource value: 0x7f060003
			public static int InvDlgPaymentLbl = 2131099651;
			
			// aapt resource value: 0x7f060002
			public static int InvDlgPlateLbl = 2131099650;
			
			// aapt resource value: 0x7f060036
			public static int ProgressLabel = 2131099702;
			
			// aapt resource value: 0x7f060035
			public static int ProgressIndicator = 2131099701;
			
			// aapt resource value: 0x7f060005
			public static int InvDlgBtn1 = 2131099653;
			
			// aapt resource value: 0x7f060006
			public static int InvDlgBtn2 = 2131099654;
			
			// aapt resource value: 0x7f060007
			public static int InvDlgBtn3 = 2131099655;
			
			// aapt resource value: 0x7f060008
			public static int InvDlgBtn4 = 2131099656;
			
			// aapt resource value: 0x7f060034
			public static int relativeLayout1 = 2131099700;
			
			// aapt resource value: 0x7f06000a
			public static int InvLblStall = 2131099658;
			
			// aapt resource value: 0x7f06000b
			public static int InvLblPayment = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public static int InvLblPlate = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public static int InvLblHdr1 = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public static int InvLblHdr2 = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public static int InvListView = 2131099663;
			
			// aapt resource value: 0x7f060010
			public static int LprView = 2131099664;
			
			// aapt resource value: 0x7f060013
			public static int LprBtnClrTxt = 2131099667;
			
			// aapt resource value: 0x7f060011
			public static int LprLblPlate = 2131099665;
			
			// aapt resource value: 0x7f060012
			public static int LprTxtPlate = 2131099666;
			
			// aapt resource value: 0x7f060014
			public static int LprBtnSave = 2131099668;
			
			// aapt resource value: 0x7f060015
			public static int LprBtnNotice = 2131099669;
			
			// aapt resource value: 0x7f060016
			public static int LprBtnPermit = 2131099670;
			
			// aapt resource value: 0x7f060017
			public static int LprLaySurfaceHolder = 2131099671;
			
			// aapt resource value: 0x7f060018
			public static int LprSurfacePreview = 2131099672;
			
			// aapt resource value: 0x7f060023
			public static int tableRow3 = 2131099683;
			
			// aapt resource value: 0x7f060019
			public static int LprBtn1 = 2131099673;
			
			// aapt resource value: 0x7f06001a
			public static int LprBtn2 = 2131099674;
			
			// aapt resource value: 0x7f060027
			public static int tableRow4 = 2131099687;
			
			// aapt resource value: 0x7f06001b
			public static int LprBtn3 = 2131099675;
			
			// aapt resource value: 0x7f06001c
			public static int LprBtn4 = 2131099676;
			
			// aapt resource value: 0x7f06001d
			public static int LprBtnClr = 2131099677;
			
			// aapt resource value: 0x7f06001e
			public static int LprTxtError = 2131099678;
			
			// aapt resource value: 0x7f06001f
			public static int LprBtnResume = 2131099679;
			
			// aapt resource value: 0x7f060020
			public static int LprBtnTorch = 2131099680;
			
			// aapt resource value: 0x7f060021
			public static int LprToggleRes = 2131099681;
			
			// aapt resource value: 0x7f06002b
			public static int tableLayout1 = 2131099691;
			
			// aapt resource value: 0x7f06002a
			public static int MoreBtn = 2131099690;
			
			// aapt resource value: 0x7f06002c
			public static int PayBtn0 = 2131099692;
			
			// aapt resource value: 0x7f06002f
			public static int tableRow2 = 2131099695;
			
			// aapt resource value: 0x7f06002e
			public static int PayBtn2 = 2131099694;
			
			// aapt resource value: 0x7f060030
			public static int PayBtn3 = 2131099696;
			
			// aapt resource value: 0x7f060031
			public static int PayBtn4 = 2131099697;
			
			// aapt resource value: 0x7f060032
			public static int PayBtn5 = 2131099698;
			
			// aapt resource value: 0x7f060037
			public static int ProgressBar = 2131099703;
			
			// aapt resource value: 0x7f060038
			public static int propertyItem = 2131099704;
			
			// aapt resource value: 0x7f060039
			public static int PropertyName = 2131099705;
			
			// aapt resource value: 0x7f06003a
			public static int PropertyValue = 2131099706;
			
			// aapt resource value: 0x7f060022
			public static int tableLayout2 = 2131099682;
			
			// aapt resource value: 0x7f060024
			public static int RateBtn0 = 2131099684;
			
			// aapt resource value: 0x7f060025
			public static int RateBtn1 = 2131099685;
			
			// aapt resource value: 0x7f060026
			public static int RateBtn2 = 2131099686;
			
			// aapt resource value: 0x7f060028
			public static int RateBtn3 = 2131099688;
			
			// aapt resource value: 0x7f060029
			public static int RateBtn4 = 2131099689;
			
			// aapt resource value: 0x7f06003b
			public static int SyncView = 2131099707;
			
			// aapt resource value: 0x7f06003c
			public static int VehLbl = 2131099708;
			
			// aapt resource value: 0x7f06003d
			public static int VehTxt = 2131099709;
			
			// aapt resource value: 0x7f06003e
			public static int VehBtnClr = 2131099710;
			
			// aapt resource value: 0x7f06003f
			public static int VehBtnEnter = 2131099711;
			
			// aapt resource value: 0x7f060040
			public static int ActionBarConnectivity = 2131099712;
			
			// aapt resource value: 0x7f060041
			public static int ActionBarNext = 2131099713;
			
			// aapt resource value: 0x7f060004
			public static int linearLayout1 = 2131099652;
			
			// aapt resource value: 0x7f060001
			public static int linearLayout2 = 2131099649;
			
			// aapt resource value: 0x7f060009
			public static int InventoryDialogNoStall = 2131099657;
			
			// aapt resource value: 0x7f06002d
			public static int TxtTotal = 2131099693;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public static int InventoryDialog = 2130903040;
			
			// aapt resource value: 0x7f030001
			public static int InventoryDialogNoStall = 2130903041;
			
			// aapt resource value: 0x7f030002
			public static int InventoryItem = 2130903042;
			
			// aapt resource value: 0x7f030003
			public static int InventoryView = 2130903043;
			
			// aapt resource value: 0x7f030004
			public static int LprView = 2130903044;
			
			// aapt resource value: 0x7f030005
			public static int PaymentView = 2130903045;
			
			// aapt resource value: 0x7f030006
			public static int ProgressIndicator = 2130903046;
			
			// aapt resource value: 0x7f030007
			public static int PropertyItem = 2130903047;
			
			// aapt resource value: 0x7f030008
			public static int SyncView = 2130903048;
			
			// aapt resource value: 0x7f030009
			public static int VehicleView = 2130903049;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f050000
			public static int MainMenu = 2131034112;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f040001
			public static int ApplicationName = 2130968577;
			
			// aapt resource value: 0x7f040000
			public static int Hello = 2130968576;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
