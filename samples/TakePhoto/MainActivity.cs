/*
 * Asks a camera manager for one photo when the activity is created, keeps the pending task in
 * Photo, and passes permission and activity results on to that manager. Main prepares
 * Device.Current with a storage folder, a back and a front camera and the camera and storage
 * grants, then starts the activity, runs it, taps the shoot button and runs again. It then prints
 * the saved file's path, its pixel size and whether the front camera was used, or the type and
 * message of the error that faulted the task.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.OS;
using Android.Widget;
using CustomCamera.Android;
using SkiaSharp;

namespace TakePhoto
{
	// An app's activity: it asks the library for a photo and forwards its results to the manager.
	[Activity(Label = "TakePhoto")]
	public class MainActivity : Activity
	{
		private CustomCameraManager _cameraManager;

		public static bool UseFrontCamera { get; set; }
		public Task<CameraResult> Photo { get; private set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			_cameraManager = new CustomCameraManager(this);
			// The request copies the static UseFrontCamera, so Main has to set it before Start
			// creates this activity.
			Photo = _cameraManager.GetPhoto(new CameraRequest { UseFrontCamera = UseFrontCamera });
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
			=> _cameraManager.OnRequestPermissionsResult(requestCode, permissions, grantResults);

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
			=> _cameraManager.OnActivityResult(requestCode, resultCode, data);

		// Starts the app on the stand-in device, taps the shoot button and prints the result.
		public static void Main(string[] args)
		{
			Device.Current.Storage = Path.Combine(Path.GetTempPath(), "TakePhoto-storage");
			Device.Current.Cameras.Add(Camera(CameraFacing.Back, 90));
			Device.Current.Cameras.Add(Camera(CameraFacing.Front, 270));
			Device.Current.UserGrants.UnionWith(new[] { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage });
			// Any argument equal to --front picks the front camera.
			UseFrontCamera = args.Contains("--front");

			var app = new MainActivity();
			Device.Current.Start(app);
			Device.Current.Run();
			// If the top view has no shoot button, the null-conditional skips the click.
			Device.Current.Top.FindViewById<Button>(CustomCamera.Android.Resource.Id.shoot_button)?.PerformClick();
			Device.Current.Run();

			try
			{
				// Result waits for the task and wraps any failure in an AggregateException, which
				// is handled below.
				var result = app.Photo.Result;
				var bounds = SKBitmap.DecodeBounds(result.FilePath);
				Console.WriteLine($"{result.FilePath}\n{bounds.Width} x {bounds.Height}, front camera used: {result.FrontCameraUsed}");
			}
			catch (AggregateException ex)
			{
				Console.WriteLine($"{ex.InnerException.GetType().Name}: {ex.InnerException.Message}");
			}
		}

		private static CameraHardware Camera(CameraFacing facing, int orientation) => new CameraHardware
		{
			Facing = facing,
			Orientation = orientation,
			PreviewSizes = { new Camera.Size(1920, 1080), new Camera.Size(1280, 960) },
			PictureSizes = { new Camera.Size(1600, 1200), new Camera.Size(1920, 1080) },
			FocusModes = { "auto", "continuous-picture" }
		};
	}
}
