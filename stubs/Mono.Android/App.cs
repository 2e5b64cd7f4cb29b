// Stand-in for Mono.Android's Android.App, Android.Content and Android.OS and the support libraries' activity
// helpers: activities run on the stand-in device's main queue, their layouts come from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Hardware;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string Camera = "android.permission.CAMERA";
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		Ok = -1
	}

	public class Application : Context
	{
		public static Context Context { get; } = new Application();
	}

	public class Activity : Context
	{
		private Activity _caller;
		private int _requestCode;
		private Result _resultCode;
		private Intent _resultData;
		private bool _resumed;
		private readonly Dictionary<int, View> _views = new Dictionary<int, View>();

		public Window Window { get; } = new Window();
		public WindowManager WindowManager { get; } = new WindowManager();
		public bool IsFinishing { get; private set; }

		public ScreenOrientation RequestedOrientation
		{
			set => Device.Current.Rotation = value == ScreenOrientation.Landscape ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
		public virtual void OnBackPressed() => Finish();

		/// <summary>
		/// Always gives true and accepts any timing, where Android throws if the feature is
		/// requested after content is added.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) => true;

		/// <summary>
		/// Runs the action at once on the calling thread; Android does so only on the UI thread and
		/// otherwise posts it.
		/// </summary>
		public void RunOnUiThread(Action action) => action();

		public T FindViewById<T>(int id) where T : View => (T)_views.GetValueOrDefault(id);

		/// <summary>
		/// Reads the .axml from the output folder and makes one view per element, ignoring nesting;
		/// only width, height, visibility and id are read, and any size other than match_parent
		/// counts as wrap_content.
		/// </summary>
		public void SetContentView(int layoutResID)
		{
			var resource = GetType().Assembly.GetTypes().Single(t => t.Name == "Resource");
			var name = resource.GetNestedType("Layout").GetFields().Single(f => (int)f.GetValue(null) == layoutResID).Name;
			XNamespace android = "http://schemas.android.com/apk/res/android";
			foreach (var element in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml")).Root.DescendantsAndSelf())
			{
				var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().Single(t => t.Name == element.Name.LocalName));
				int Size(string attribute) => (string)element.Attribute(android + attribute) == "match_parent" ? ViewGroup.LayoutParams.MatchParent : ViewGroup.LayoutParams.WrapContent;
				view.LayoutParameters = new FrameLayout.LayoutParams(Size("layout_width"), Size("layout_height"));
				view.Visibility = Enum.Parse<ViewStates>((string)element.Attribute(android + "visibility") ?? "visible", true);
				var id = (string)element.Attribute(android + "id");
				if (id != null)
					_views[(int)resource.GetNestedType("Id").GetField(id.Replace("@+id/", "")).GetValue(null)] = view;
			}
		}

		public void StartActivityForResult(Intent intent, int requestCode)
			=> Device.Current.Post(() => ((Activity)Activator.CreateInstance(intent.Component)).Launch(this, requestCode));

		public void SetResult(Result resultCode, Intent data)
		{
			_resultCode = resultCode;
			_resultData = data;
		}

		internal void Launch(Activity caller, int requestCode)
		{
			var theme = (GetType().GetCustomAttribute<ActivityAttribute>() ?? throw new Java.Lang.RuntimeException(GetType() + " is not declared in the manifest")).Theme;
			if (theme != null)
			{
				var style = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "styles.xml")).Root.Elements("style").Single(s => "@style/" + (string)s.Attribute("name") == theme);
				if (this is Support.V7.App.AppCompatActivity && !((string)style.Attribute("parent")).StartsWith("Theme.AppCompat"))
					throw new Java.Lang.RuntimeException("You need to use a Theme.AppCompat theme (or descendant) with this activity.");
			}

			_caller = caller;
			_requestCode = requestCode;
			// The previous top activity is not paused here, unlike Android, which pauses it before
			// the new one starts.
			Device.Current.Top = this;
			OnCreate(null);
			if (IsFinishing)
				return;

			Resume();
		}

		// the screen comes to the front: it resumes and its surfaces are made
		internal void Resume()
		{
			_resumed = true;
			OnResume();
			foreach (var surface in _views.Values.OfType<SurfaceView>())
				surface.Create();
		}

		// the screen leaves the front: it pauses and its surfaces go
		internal void Pause()
		{
			if (_resumed)
				OnPause();
			_resumed = false;
			foreach (var surface in _views.Values.OfType<SurfaceView>())
				surface.Destroy();
		}

		public void Finish()
		{
			IsFinishing = true;
			Device.Current.Post(() =>
			{
				Pause();
				// The caller gets its result but no OnResume afterwards, unlike Android.
				Device.Current.Top = _caller;
				_caller?.OnActivityResult(_requestCode, _resultCode, _resultData);
			});
		}
	}
}

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.App.Activity { }
}

namespace Android.Support.V4.App
{
	public static class ActivityCompat
	{
		// the user answers on the main queue; what the user grants is granted from then on
		public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => Device.Current.Post(() =>
		{
			Device.Current.Granted.UnionWith(permissions.Where(Device.Current.UserGrants.Contains));
			activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Content.ContextCompat.CheckSelfPermission(activity, p)).ToArray());
		});
	}
}

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		public static Permission CheckSelfPermission(Context context, string permission)
			=> Device.Current.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
	}
}

namespace Android.Content
{
	public class Context
	{
		public Resources Resources { get; } = new Resources();
		public PackageManager PackageManager { get; } = new PackageManager();
	}

	public class Intent
	{
		public Type Component { get; }
		public Bundle Extras { get; } = new Bundle();

		public Intent() { }

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public Intent PutExtra(string name, object value)
		{
			Extras.Values[name] = value;
			return this;
		}
	}
}

namespace Android.Content.PM
{
	public enum Permission
	{
		Denied = -1,
		Granted = 0
	}

	public enum ScreenOrientation
	{
		Landscape = 0,
		Portrait = 1
	}

	public class PackageManager
	{
		public const string FeatureCamera = "android.hardware.camera";
		public const string FeatureCameraFront = "android.hardware.camera.front";

		public bool HasSystemFeature(string name)
			=> Device.Current.Cameras.Any(c => (c.Facing == CameraFacing.Front ? FeatureCameraFront : FeatureCamera) == name);
	}
}

namespace Android.Content.Res
{
	public enum Orientation
	{
		Portrait = 1,
		Landscape = 2
	}

	public class Configuration
	{
		public Orientation Orientation => Device.Current.ScreenWidth < Device.Current.ScreenHeight ? Orientation.Portrait : Orientation.Landscape;
	}

	public class Resources
	{
		public Configuration Configuration { get; } = new Configuration();
		public DisplayMetrics DisplayMetrics => new DisplayMetrics { Density = Device.Current.Density };
	}
}

namespace Android.OS
{
	public class Bundle
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public int GetInt(string key) => (int)(Values.GetValueOrDefault(key) ?? 0);
		public bool GetBoolean(string key) => (bool)(Values.GetValueOrDefault(key) ?? false);
		public string GetString(string key) => (string)Values.GetValueOrDefault(key);
	}

	public enum BuildVersionCodes
	{
		Gingerbread = 9,
		M = 23
	}

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
		}
	}

	public static class Environment
	{
		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.Current.Storage);
	}
}
