using System.IO;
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
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.CustomCamera.Tests
{
	// The app's side: an activity that forwards its results to the manager, as the README shows.
	[Activity(Label = "Host")]
	public class HostActivity : Activity
	{
		public CustomCameraManager Manager { get; private set; }

		protected override void OnCreate(Bundle savedInstanceState) => Manager = new CustomCameraManager(this);

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
			=> Manager.OnRequestPermissionsResult(requestCode, permissions, grantResults);

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
			=> Manager.OnActivityResult(requestCode, resultCode, data);
	}

	/// <summary>
	/// Every test swaps in a new Device.Current, which is static, so the assembly turns off
	/// parallel tests.
	/// </summary>
	public abstract class DeviceTest
	{
		protected static readonly string[] AllPermissions = { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage };

		// a fresh portrait phone with a back camera (sensor at 90) and a front one (at 270); nothing is granted yet,
		// and the user grants all when asked
		protected DeviceTest()
		{
			Device.Current = new Device { Storage = Directory.CreateTempSubdirectory().FullName };
			Device.Current.Cameras.Add(Camera(CameraFacing.Back, 90));
			Device.Current.Cameras.Add(Camera(CameraFacing.Front, 270));
			Device.Current.UserGrants.UnionWith(AllPermissions);
		}

		/// <summary>
		/// 1920x1080 comes first in both lists, so it is the size a camera starts with.
		/// </summary>
		protected static CameraHardware Camera(CameraFacing facing, int orientation) => new CameraHardware
		{
			Facing = facing,
			Orientation = orientation,
			PreviewSizes = { new Camera.Size(1920, 1080), new Camera.Size(1280, 960) },
			PictureSizes = { new Camera.Size(1920, 1080), new Camera.Size(1600, 1200) }
		};

		// the app starts, asks for a photo, and the queue runs up to the camera screen
		protected static Task<CameraResult> GetPhoto(CameraRequest request)
		{
			var host = new HostActivity();
			Device.Current.Start(host);
			// The first run launches the host and so creates its manager. The second carries the
			// request up to the camera screen.
			Device.Current.Run();
			var photo = host.Manager.GetPhoto(request);
			Device.Current.Run();
			// The task is not awaited here, so a test can still act on the screen before the photo
			// comes back.
			return photo;
		}

		protected static Button ShootButton => Device.Current.Top.FindViewById<Button>(Resource.Id.shoot_button);

		protected static async Task<CameraResult> TakePhoto(CameraRequest request)
		{
			var photo = GetPhoto(request);
			ShootButton.PerformClick();
			Device.Current.Run();
			return await photo;
		}

		protected static SKBitmap Read(CameraResult result) => SKBitmap.Decode(result.FilePath);

		// the corner of the photo where the camera's red marker came out
		protected static string MarkerCorner(SKBitmap photo)
		{
			// Loose bounds let JPEG drift through. A mono or negative marker is no longer red and
			// gives none.
			bool Red(int x, int y) => photo.GetPixel(x, y) is var c && c.Red > 200 && c.Green < 60 && c.Blue < 60;
			// Samples sit 1/50 in from the edges, inside the marker that covers an eighth: for a
			// photo 1200 wide, x is 24 and 1175.
			int left = photo.Width / 50, top = photo.Height / 50, right = photo.Width - 1 - left, bottom = photo.Height - 1 - top;
			return Red(left, top) ? "top-left" : Red(right, top) ? "top-right" : Red(left, bottom) ? "bottom-left" : Red(right, bottom) ? "bottom-right" : "none";
		}
	}
}
