#pragma warning disable 1591

namespace Cybelor.PriroDor.Mobile.Printers {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
			// Runs the update when Resource is first used, even though the class has no fields of
			// its own.
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public Resource() {
		}
		
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// Private constructors stop the nested classes from being instantiated; only their
			/// static fields are used.
			/// </summary>
			private Attribute() {
			}
		}
		
		public partial class Id {
			
			static Id() {
				ActionBarConnectivity = 2131034119;
				ActionBarNext = 2131034120;
				ProgressBar = 2131034114;
				ProgressIndicator = 2131034112;
				ProgressLabel = 2131034113;
				PropertyName = 2131034116;
				PropertyValue = 2131034117;
				SyncView = 2131034118;
				propertyItem = 2131034115;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
			
			/// <summary>
			/// The fields are static rather than const, so their values can change at runtime
			/// instead of being copied into the code that reads them.
			/// </summary>
			public static int ActionBarConnectivity;
			
			public static int ActionBarNext;
			
			public static int ProgressBar;
			
			public static int ProgressIndicator;
			
			public static int ProgressLabel;
			
			public static int PropertyName;
			
			public static int PropertyValue;
			
			public static int SyncView;
			
			public static int propertyItem;
		}
		
		public partial class Layout {
			
			static Layout() {
				ProgressIndicator = 2130837504;
				PropertyItem = 2130837505;
				SyncView = 2130837506;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
			
			public static int ProgressIndicator;
			
			public static int PropertyItem;
			
			public static int SyncView;
		}
		
		public partial class Menu {
			
			static Menu() {
				MainMenu = 2130968576;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
			
			public static int MainMenu;
		}
		
		public partial class String {
			
			static String() {
				ApplicationName = 2130903041;
				Hello = 2130903040;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
			
			public static int ApplicationName;
			
			public static int Hello;
		}
	}
}
#pragma warning restore 1591
