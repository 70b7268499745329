#pragma warning disable 1591

namespace xm_Bluetooth {
	
	
	/// <summary>
	///  Resource数据储存类，供外部调用
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		/// <summary>
		///  成员
		///</summary>
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		/// <summary>
		///  图片
		///</summary>
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int Icon = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int monoandroidsplash = 2130837505;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		/// <summary>
		///  控件ID
		///</summary>
		public partial class Id {
			
			// aapt resource value: 0x7f070005
			public const int btnPrint = 2131099653;
			
			// aapt resource value: 0x7f070008
			public const int btnScan = 2131099656;
			
			// aapt resource value: 0x7f070003
			public const int btncon = 2131099651;
			
			// aapt resource value: 0x7f070002
			public const int btnfile = 2131099650;
			
			// aapt resource value: 0x7f070004
			public const int labmsg = 2131099652;
			
			// aapt resource value: 0x7f070007
			public const int listView1 = 2131099655;
			
			// aapt resource value: 0x7f070001
			public const int listadd = 2131099649;
			
			// aapt resource value: 0x7f070000
			public const int listname = 2131099648;
			
			// aapt resource value: 0x7f070006
			public const int textView1 = 2131099654;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		/// <summary>
		///  界面
		///</summary>
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int list = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int Main = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int showblue = 2130903042;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		/// <summary>
		///  字符
		///</summary>
		public partial class String {
			
			// aapt resource value: 0x7f040001
			public const int app_name = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int btncon = 2130968578;
			
			// aapt resource value: 0x7f040004
			public const int btnfile = 2130968580;
			
			// aapt resource value: 0x7f040003
			public const int btnprint = 2130968579;
			
			// aapt resource value: 0x7f040007
			public const int btnscan = 2130968583;
			
			// aapt resource value: 0x7f040000
			public const int hello = 2130968576;
			
			// aapt resource value: 0x7f04000c
			public const int iscon = 2130968588;
			
			// aapt resource value: 0x7f040006
			public const int listadd = 2130968582;
			
			// aapt resource value: 0x7f040005
			public const int listname = 2130968581;
			
			// aapt resource value: 0x7f040009
			public const int noblue = 2130968585;
			
			// aapt resource value: 0x7f04000b
			public const int nocon = 2130968587;
			
			// aapt resource value: 0x7f04000a
			public const int nofilefun = 2130968586;
			
			// aapt resource value: 0x7f040008
			public const int textcondev = 2130968584;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		/// <summary>
		///  样式
		///</summary>
		public partial class Style {
			
			// aapt resource value: 0x7f050000
			public const int Mono_Android_Theme_Splash = 2131034112;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
