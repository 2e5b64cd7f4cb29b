/*
 * Takes a photo with a default CameraRequest and checks the defaults: all permissions granted, a
 * CameraPics folder under the device storage, the back camera, and an upright portrait 1080x1920
 * photo.
 */
using System.IO;
using System.Threading.Tasks;
using Android;
using CustomCamera.Android;
using Xunit;

namespace Plugin.CustomCamera.Tests
{
	public class TakePhotoTests : DeviceTest
	{
		[Fact]
		public async Task BackCameraPhotoIsSavedUprightForThePortraitScreen()
		{
			var result = await TakePhoto(new CameraRequest());

			Assert.Equal(AllPermissions, Device.Current.Granted);
			Assert.Equal(Path.Combine(Device.Current.Storage, "CameraPics"), Path.GetDirectoryName(result.FilePath));
			Assert.False(result.FrontCameraUsed);
			using var photo = Read(result);
			Assert.Equal((1080, 1920), (photo.Width, photo.Height));
			Assert.Equal("top-right", MarkerCorner(photo));
		}
	}
}
