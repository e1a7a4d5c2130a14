#pragma warning disable 1591

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core {
	
	
	/// <summary>
	///  Class containing all the different resource IDs
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
            Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Attribute {
			// aapt resource value: 0x7f010000
			public static int MvxBind = 2130771968;
			
			// aapt resource value: 0x7f010001
			public static int MvxDropDownItemTemplate = 2130771969;
			
			// aapt resource value: 0x7f010002
			public static int MvxItemTemplate = 2130771970;
			
			// aapt resource value: 0x7f010003
			public static int MvxLang = 2130771971;
			
			// aapt resource value: 0x7f010004
			public static int MvxSource = 2130771972;
			
			// aapt resource value: 0x7f010005
			public static int MvxTemplate = 2130771973;
			
			static Attribute() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f030000
			public static int MvxBindingTagUnique = 2130903040;
			
			static Id() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f040000
			public static int FirstView = 2130968576;
			
			// aapt resource value: 0x7f040001
			public static int SplashScreen = 2130968577;
			
			static Layout() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f050000
			public static int ApplicationName = 2131034112;
			
			// aapt resource value: 0x7f050001
			public static int Hello = 2131034113;
			
			static String() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f060000
			public static int Theme_Splash = 2131099648;
			
			static Style() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			public static int[] MvxBinding = new int[] {
					2130771968,
					2130771971};
			
			// aapt resource value: 0
			public static int MvxBinding_MvxBind = 0;
			
			// aapt resource value: 1
			public static int MvxBinding_MvxLang = 1;
			
			public static int[] MvxControl = new int[] {
					2130771973};
			
			// aapt resource value: 0
			public static int MvxControl_MvxTemplate = 0;
			
			public static int[] MvxImageView = new int[] {
					2130771972};
			
			// aapt resource value: 0
			public static int MvxImageView_MvxSource = 0;
			
			public static int[] MvxListView = new int[] {
					2130771969,
					2130771970};
			
			// aapt resource value: 0
			public static int MvxListView_MvxDropDownItemTemplate = 0;
			
			// aapt resource value: 1
			public static int MvxListView_MvxItemTemplate = 1;
			
			static Styleable() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public static int splash = 2130837504;
			
			static Drawable() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
	}
}
#pragma warning restore 1591
