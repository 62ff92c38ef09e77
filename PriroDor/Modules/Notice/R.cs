#pragma warning disable 1591

namespace Cybelor.PriroDor.Mobile.Modules.Notice {
	
	
	/// <summary>
	/// Generated by the Android build tasks from the project's resources, so hand edits are lost
	/// when it is regenerated.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		/// <summary>
		/// Each nested class repeats this call because any of them can be touched first; it lets
		/// the runtime replace these ids with the values of the final application build.
		/// </summary>
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// Private so the id holders are never instantiated.
			/// </summary>
			private Attribute() {
			}
		}
		
		/// <summary>
		/// Fields stay non-const so they can be reassigned at runtime; const ids would be baked
		/// into callers. Each value is its hex comment, e.g. 0x7f050008 = 2131034120.
		/// </summary>
		public class Id {
			
			// aapt resource value: 0x7f050008
			public static int ActionBarConnectivity = 2131034120;
			
			// aapt resource value: 0x7f050009
			public static int ActionBarNext = 2131034121;
			
			// aapt resource value: 0x7f050000
			public static int NoticeListView = 2131034112;
			
			// aapt resource value: 0x7f050003
			public static int ProgressBar = 2131034115;
			
			// aapt resource value: 0x7f050001
			public static int ProgressIndicator = 2131034113;
			
			// aapt resource value: 0x7f050002
			public static int ProgressLabel = 2131034114;
			
			// aapt resource value: 0x7f050005
			public static int PropertyName = 2131034117;
			
			// aapt resource value: 0x7f050006
			public static int PropertyValue = 2131034118;
			
			// aapt resource value: 0x7f050007
			public static int SyncView = 2131034119;
			
			// aapt resource value: 0x7f050004
			public static int propertyItem = 2131034116;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f020000
			public static int Notice = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int ProgressIndicator = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int PropertyItem = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int SyncView = 2130837507;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Menu {
			
			// aapt resource value: 0x7f040000
			public static int MainMenu = 2130968576;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f030001
			public static int ApplicationName = 2130903041;
			
			// aapt resource value: 0x7f030000
			public static int Hello = 2130903040;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
