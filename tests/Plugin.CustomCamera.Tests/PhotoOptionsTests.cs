/*
 * Takes photos through TakePhoto with single CameraRequest options set, then checks the saved file
 * and the device state held by Device.Current. Each photo is read back to compare its size and the
 * corner holding the marker, which shows how it was turned and mirrored.
 */
using System.IO;
using System.Threading.Tasks;
using Android;
using CustomCamera.Android;
using Xunit;

namespace Plugin.CustomCamera.Tests
{
	public class PhotoOptionsTests : DeviceTest
	{
		[Fact]
		public async Task FrontCameraPhotoIsMirroredAndUprightAndTheBackCameraStandsInForAMissingOne()
		{
			var front = await TakePhoto(new CameraRequest { UseFrontCamera = true });
			Assert.True(front.FrontCameraUsed);
			using (var photo = Read(front))
				Assert.Equal((1080, 1920, "bottom-right"), (photo.Width, photo.Height, MarkerCorner(photo)));

			// The request below still asks for the front camera, so once this entry is gone the
			// photo must come from the back camera, unmirrored like the default photo.
			Device.Current.Cameras.RemoveAt(1);
			var back = await TakePhoto(new CameraRequest { UseFrontCamera = true });
			Assert.False(back.FrontCameraUsed);
			using (var photo = Read(back))
				Assert.Equal("top-right", MarkerCorner(photo));
		}

		[Fact]
		public async Task MaxWidthOrHeightScalesTheLongerSideDown()
		{
			using var photo = Read(await TakePhoto(new CameraRequest { MaxWidthOrHeight = 800 }));

			// The default 1080x1920 photo has its longer side scaled from 1920 to 800, which gives
			// a width of 1080 × 800 / 1920 = 450.
			Assert.Equal((450, 800), (photo.Width, photo.Height));
		}

		[Fact]
		public async Task CompressionQualityIsTheJpegQuality()
		{
			var best = await TakePhoto(new CameraRequest { CompressionQuality = 100 });
			var worst = await TakePhoto(new CameraRequest { CompressionQuality = 5 });

			Assert.True(new FileInfo(worst.FilePath).Length < new FileInfo(best.FilePath).Length);
			using (var photo = Read(worst))
				Assert.Equal((1080, 1920), (photo.Width, photo.Height));
			// Qualities outside the range are clamped when set, so 0 becomes 1 and 101 becomes
			// 100.
			Assert.Equal((1, 100), (new CameraRequest { CompressionQuality = 0 }.CompressionQuality, new CameraRequest { CompressionQuality = 101 }.CompressionQuality));
		}

		[Fact]
		public async Task PhotoLandsInPicturesDirectory()
		{
			var result = await TakePhoto(new CameraRequest { PicturesDirectory = Path.Combine("Holiday", "Beach") });

			// A relative PicturesDirectory is placed under the device storage.
			Assert.Equal(Path.Combine(Device.Current.Storage, "Holiday", "Beach"), Path.GetDirectoryName(result.FilePath));
		}

		[Fact]
		public async Task LandscapeLockTurnsTheScreenAndThePhoto()
		{
			var result = await TakePhoto(new CameraRequest { Orientation = SurfaceOrientation.Landscape });

			// Rotation90 swaps the screen sides to 1920x1080.
			Assert.Equal((Android.Views.SurfaceOrientation.Rotation90, 1920, 1080), (Device.Current.Rotation, Device.Current.ScreenWidth, Device.Current.ScreenHeight));
			using var photo = Read(result);
			Assert.Equal((1920, 1080, "top-left"), (photo.Width, photo.Height, MarkerCorner(photo)));
		}
	}
}
