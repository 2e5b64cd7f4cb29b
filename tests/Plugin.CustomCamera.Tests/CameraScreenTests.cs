using System;
using System.Threading.Tasks;
using Android;
using Android.Hardware;
using Android.Views;
using Android.Widget;
using CustomCamera.Android;
using Xunit;

namespace Plugin.CustomCamera.Tests
{
	public class CameraScreenTests : DeviceTest
	{
		// the preview and picture sizes, the focus mode and colour effect set, the surface's size and the photo
		private static async Task<string> Shoot(CameraRequest request)
		{
			var photo = GetPhoto(request);
			var surface = Device.Current.Top.FindViewById<SurfaceView>(Resource.Id.surface_view);
			ShootButton.PerformClick();
			Device.Current.Run();
			// Read after the shot: Release only clears InUse, so the hardware still holds the
			// parameters last set.
			var parameters = Device.Current.Cameras[0].Parameters;
			using var bitmap = Read(await photo);
			// The default picture colour (40, 120, 200) has red and blue 160 apart, as does its
			// negative (215, 135, 55); only mono, 105 in each channel, passes the under-10 check
			// and adds " grey".
			var centre = bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
			return $"preview {parameters.PreviewSize.Width}x{parameters.PreviewSize.Height}, picture {parameters.PictureSize.Width}x{parameters.PictureSize.Height}, "
				+ $"{parameters.FocusMode}, {parameters.ColorEffect}, surface {surface.Width}x{surface.Height}, photo {bitmap.Width}x{bitmap.Height}"
				+ (Math.Abs(centre.Red - centre.Blue) < 10 ? " grey" : "");
		}

		[Fact]
		public async Task PreviewTakesTheExactSizeOrTheBestAspectWithTheSurfaceResizedByLayoutMode()
		{
			var camera = Device.Current.Cameras[0];
			// Leaves 1280x960 as the only 4:3 preview size, next to a square 640x640.
			camera.PreviewSizes.RemoveAt(0);
			camera.PreviewSizes.Add(new Camera.Size(640, 640));
			camera.FocusModes.Add("continuous-picture");
			camera.ColorEffects.AddRange(new[] { "negative", "mono" });

			Assert.Equal("preview 1280x960, picture 1600x1200, continuous-picture, none, surface 1080x1920, photo 1200x1600",
				await Shoot(new CameraRequest { ReqWidth = 1280, ReqHeight = 960 }));
			// FitToParent keeps the full 1080 width and gives 1080 * 4 / 3 = 1440 height; of sepia
			// and mono only mono is supported, so it is set.
			Assert.Equal("preview 1280x960, picture 1600x1200, continuous-picture, mono, surface 1080x1440, photo 1200x1600 grey",
				await Shoot(new CameraRequest { LayoutMode = LayoutMode.FitToParent, ColorEffects = new[] { "sepia", "mono" } }));

			camera.FocusModes.Clear();
			// NoBlank keeps the full 1920 height and gives 1920 * 3 / 4 = 1440 width; with no
			// focus modes none is set, and unsupported sepia leaves the effect at none.
			Assert.Equal("preview 1280x960, picture 1600x1200, , none, surface 1440x1920, photo 1200x1600",
				await Shoot(new CameraRequest { LayoutMode = LayoutMode.NoBlank, ColorEffects = new[] { "sepia" } }));

			camera.ColorEffects.Clear();
			// With no effects the camera reports null supported effects, so the requested mono is
			// not set.
			Assert.Equal("preview 1280x960, picture 1600x1200, , none, surface 1440x1920, photo 1200x1600",
				await Shoot(new CameraRequest { LayoutMode = LayoutMode.NoBlank, ColorEffects = new[] { "mono" } }));
		}

		[Fact]
		public async Task LeavingTheScreenReleasesTheCameraAndComingBackOpensItAgain()
		{
			var photo = GetPhoto(new CameraRequest());
			// Pausing the screen is expected to release the back camera.
			Device.Current.Leave();
			Assert.False(Device.Current.Cameras[0].InUse);

			Device.Current.Return();
			ShootButton.PerformClick();
			Device.Current.Run();
			using (var bitmap = Read(await photo))
				Assert.Equal((1080, 1920), (bitmap.Width, bitmap.Height));

			photo = GetPhoto(new CameraRequest());
			Device.Current.Leave();
			// Another holder has the camera when the screen returns, so reopening fails and the
			// pending request ends in CameraOpenError.
			Device.Current.Cameras[0].InUse = true;
			Device.Current.Return();
			Device.Current.Run();
			Assert.Equal(CameraErrorType.CameraOpenError, (await Assert.ThrowsAsync<CameraException>(() => photo)).ErrorType);
		}

		[Fact]
		public async Task ScreenShowsOverlayButtonMessageAndProgress()
		{
			var photo = GetPhoto(new CameraRequest { Overlay = new Overlay(0x7f020010, 4, 8, 12, 16), ShootButtonResource = 0x7f020011, InitialMessage = "Hold still" });
			var overlay = Device.Current.Top.FindViewById<ImageView>(Resource.Id.overlay_image);
			var margins = (FrameLayout.LayoutParams)overlay.LayoutParameters;
			var progress = Device.Current.Top.FindViewById<ProgressBar>(Resource.Id.shoot_progress);

			Assert.Equal((ViewStates.Visible, 0x7f020010, ImageView.ScaleType.FitXy), (overlay.Visibility, overlay.ImageResource, overlay.GetScaleType()));
			// The overlay margins 4, 8, 12, 16 are in dip: times the density 2.625 they give 10.5,
			// 21, 31.5 and 42, truncated to 10, 21, 31, 42.
			Assert.Equal((10, 21, 31, 42), (margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin));
			Assert.Equal(0x7f020011, ShootButton.BackgroundResource);
			Assert.Equal(ViewStates.Gone, progress.Visibility);
			Assert.Equal(("Hold still", ToastLength.Long), (Device.Current.Toasts[0].Text, Device.Current.Toasts[0].Duration));

			ShootButton.PerformClick();
			// Checked before the queue runs: the click itself hides the button and shows the
			// progress and message, while the picture arrives only with Run.
			Assert.Equal((ViewStates.Gone, ViewStates.Visible), (ShootButton.Visibility, progress.Visibility));
			Assert.Equal("Processing image...", Device.Current.Toasts[1].Text);

			Device.Current.Run();
			Assert.NotNull((await photo).FilePath);
		}
	}
}
