// Stand-in for the Android host's Mono.Android (not available here): the activity, context, bundle and resources members the app head calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Content
{
	[Register ("android/content/Context", DoNotGenerateAcw = true)]
	public partial class Context : Java.Lang.Object
	{
		Resources resources;
		/// <summary>
		/// Creates one table-backed Resources per context on first use; Android's Context instead
		/// returns the app's real resources.
		/// </summary>
		public virtual Resources Resources => resources ?? (resources = new Resources ());
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128,
		ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, Density = 4096, LayoutDirection = 8192,
		FontScale = 0x40000000
	}

	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5 }
}

namespace Android.OS
{
	[Register ("android/os/Bundle", DoNotGenerateAcw = true)]
	public sealed partial class Bundle : Java.Lang.Object
	{
	}
}

namespace Android.Util
{
	[Register ("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
	public partial class DisplayMetrics : Java.Lang.Object
	{
		// A 1080 x 2152 px phone at 2.625 px per dp (411 x 820 dp).
		public float Density { get; set; } = 2.625f;
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 2152;
	}
}

namespace Android.Content.Res
{
	/// <summary>Answers from a small table of the system resources the app asks for.</summary>
	[Register ("android/content/res/Resources", DoNotGenerateAcw = true)]
	public partial class Resources : Java.Lang.Object
	{
		// "package:type/name" -> (id, value in dp)
		static readonly Dictionary<string, (int id, float dp)> system = new Dictionary<string, (int, float)> {
			{ "android:dimen/status_bar_height", (0x01050010, 24) },
		};

		public virtual DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();

		/// <summary>0 when there is no such resource, as on Android.</summary>
		public virtual int GetIdentifier (string name, string defType, string defPackage)
		{
			// Only the single table entry resolves. A fully qualified "package:type/name" passed
			// with null type and package also gives 0 here, whereas Android accepts that form.
			return system.TryGetValue (defPackage + ":" + defType + "/" + name, out var r) ? r.id : 0;
		}

		public virtual int GetDimensionPixelSize (int id)
		{
			// Rounds the fixed density with Math.Round, which rounds half to even, e.g. 24 dp ×
			// 2.625 = 63 px. Android rounds half away from zero and gives at least 1 px for any
			// nonzero size.
			foreach (var r in system.Values)
				if (r.id == id)
					return (int) Math.Round (r.dp * DisplayMetrics.Density);
			throw new NotFoundException ("Resource ID #0x" + id.ToString ("x"));
		}

		public class NotFoundException : Exception
		{
			public NotFoundException (string message) : base (message) { }
		}
	}
}

namespace Android.App
{
	[Register ("android/app/Activity", DoNotGenerateAcw = true)]
	public partial class Activity : Context
	{
		protected virtual void OnCreate (Bundle savedInstanceState) { }

		internal void PerformCreate (Bundle savedInstanceState) => OnCreate (savedInstanceState);
	}

	/// <summary>How the host drives an activity's life cycle.</summary>
	[Register ("android/app/Instrumentation", DoNotGenerateAcw = true)]
	public partial class Instrumentation : Java.Lang.Object
	{
		public virtual void CallActivityOnCreate (Activity activity, Bundle icicle) => activity.PerformCreate (icicle);
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string RoundIcon { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public bool MainLauncher { get; set; }
		public bool Exported { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}
}
