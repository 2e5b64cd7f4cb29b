/*
 * Checks how a photo request ends on failure: a refused permission, the back button, camera,
 * preview and storage failures, and a phone with no camera each end it with their own exception.
 * IsPermissionGranted is checked against listed permissions and their results.
 */
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.Content.PM;
using CustomCamera.Android;
using Xunit;

namespace Plugin.CustomCamera.Tests
{
	public class OutcomeTests : DeviceTest
	{
		[Fact]
		public async Task PermissionsAreRequestedOnlyWhenMissingAndARefusalEndsTheRequest()
		{
			Device.Current.UserGrants.Remove(Manifest.Permission.WriteExternalStorage);
			await Assert.ThrowsAsync<PermissionNotGrantedException>(() => GetPhoto(new CameraRequest()));
			// A refusal leaves the host on top: the camera screen is never started.
			Assert.IsType<HostActivity>(Device.Current.Top);

			Device.Current.Granted.UnionWith(AllPermissions);
			Device.Current.UserGrants.Clear();
			Assert.False(string.IsNullOrEmpty((await TakePhoto(new CameraRequest())).FilePath));
		}

		[Fact]
		public async Task BackOnTheCameraScreenCancels()
		{
			var photo = GetPhoto(new CameraRequest());
			// Unless a result is set, Finish delivers the default Result, Canceled.
			Device.Current.Back();
			Device.Current.Run();

			await Assert.ThrowsAsync<CameraCancelledException>(() => photo);
		}

		[Fact]
		public async Task FailuresInTheCameraScreenEndInCameraException()
		{
			async Task Fails(CameraErrorType errorType, string message)
			{
				var exception = await Assert.ThrowsAsync<CameraException>(() => GetPhoto(new CameraRequest()));
				Assert.Equal((errorType, message), (exception.ErrorType, exception.Message));
			}

			Device.Current.Cameras[0].InUse = true;
			await Fails(CameraErrorType.CameraOpenError, "Fail to connect to camera service");

			Device.Current.Cameras[0].InUse = false;
			Device.Current.Cameras[0].FailingPreviewSizes.UnionWith(new[] { (1920, 1080), (1280, 960) });
			// With every preview size failing to start, the request gives up with
			// PreviewSizeError.
			await Fails(CameraErrorType.PreviewSizeError, "Gave up starting preview");

			Device.Current.Cameras[0].FailingPreviewSizes.Clear();
			Device.Current.Storage = Path.Combine(Device.Current.Storage, "CameraPics");
			// A plain file takes the CameraPics path under storage, and the request is expected to
			// end in Wtf.
			File.WriteAllText(Device.Current.Storage, "a file, not a folder");
			var storage = await Assert.ThrowsAsync<CameraException>(() => TakePhoto(new CameraRequest()));
			Assert.Equal(CameraErrorType.Wtf, storage.ErrorType);
		}

		[Fact]
		public void NoCameraOnTheDeviceThrowsAtOnce()
		{
			Device.Current.Cameras.Clear();

			// The exception comes from the call itself, before any task exists: the lambda drops
			// the task, so only a synchronous throw is recorded.
			Assert.IsType<CameraNotAvailableException>(Record.Exception(() => { GetPhoto(new CameraRequest()); }));
		}

		[Fact]
		public void PermissionIsGrantedOnlyWhenListedAndGranted()
		{
			var permissions = new[] { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage };
			var results = new[] { Permission.Granted, Permission.Denied };

			Assert.True(results.IsPermissionGranted(permissions, Manifest.Permission.Camera));
			Assert.False(results.IsPermissionGranted(permissions, Manifest.Permission.WriteExternalStorage));
			Assert.False(results.IsPermissionGranted(permissions, Manifest.Permission.ReadExternalStorage));
			// An empty results array gives false rather than an index error, even for a listed
			// permission.
			Assert.False(new Permission[0].IsPermissionGranted(permissions, Manifest.Permission.Camera));
		}
	}
}
