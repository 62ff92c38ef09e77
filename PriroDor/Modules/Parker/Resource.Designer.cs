#pragma warning disable 1591

namespace Cybelor.PriroDor.Mobile.Modules.Parker {
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Id {
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
			
			public static int ActionBarConnectivity;
			
			public static int ActionBarNext;
			
			public static int ParkerListView;
			
			public static int ProgressBar;
			
			public static int ProgressIndicator;
			
			public static int ProgressLabel;
			
			public static int PropertyName;
			
			public static int PropertyValue;
			
			public static int ScofflawListView;
			
			public static int SyncView;
			
			public static int propertyItem;
		}
		
		public partial class Layout {
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
			
			public static int Parker;
			
			public static int ProgressIndicator;
			
			public static int PropertyItem;
			
			public static int Scofflaw;
			
			public static int SyncView;
		}
		
		public partial class Menu {
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
			
			public static int MainMenu;
		}
		
		public partial class String {
			
			static String() {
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
