// Stand-in for Mono.Android's Android.Hardware.Camera: it drives the stand-in device's cameras, and its picture is
// a JPEG drawn with SkiaSharp at the picture size set, with a marker in its top-left corner and the colour effect set.
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using SkiaSharp;

namespace Android.Hardware
{
	public enum CameraFacing
	{
		Back = 0,
		Front = 1
	}

	public class Camera
	{
		private readonly CameraHardware _hardware;
		private bool _previewing;

		private Camera(CameraHardware hardware)
		{
			_hardware = hardware;
		}

		public static int NumberOfCameras => Device.Current.Cameras.Count;

		public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
		{
			cameraInfo.Facing = Device.Current.Cameras[cameraId].Facing;
			cameraInfo.Orientation = Device.Current.Cameras[cameraId].Orientation;
		}

		public static Camera Open(int cameraId)
		{
			var hardware = Device.Current.Cameras.ElementAtOrDefault(cameraId);
			if (hardware == null || hardware.InUse || hardware.Disabled)
				throw new Java.Lang.RuntimeException("Fail to connect to camera service");

			hardware.InUse = true;
			hardware.Parameters = new Parameters(hardware);
			return new Camera(hardware);
		}

		public Parameters GetParameters() => _hardware.Parameters.Copy();

		public void SetParameters(Parameters parameters)
		{
			if (!parameters.SupportedPictureSizes.Any(s => s.Width == parameters.PictureSize.Width && s.Height == parameters.PictureSize.Height))
				throw new Java.Lang.RuntimeException("setParameters failed");
			_hardware.Parameters = parameters;
		}

		/// <summary>
		/// This and SetDisplayOrientation do nothing here, whereas Android attaches the surface and
		/// rotates the preview.
		/// </summary>
		public void SetPreviewDisplay(ISurfaceHolder holder) { }

		public void SetDisplayOrientation(int degrees) { }

		public void StartPreview()
		{
			var size = _hardware.Parameters.PreviewSize;
			if (_hardware.FailingPreviewSizes.Contains((size.Width, size.Height)))
				throw new Java.Lang.RuntimeException("startPreview failed");
			_previewing = true;
		}

		public void StopPreview() => _previewing = false;

		public void Release() => _hardware.InUse = false;

		public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
		{
			if (!_previewing)
				throw new Java.Lang.RuntimeException("takePicture failed");

			_previewing = false;
			var parameters = _hardware.Parameters;
			Device.Current.Post(() =>
			{
				shutter?.OnShutter();
				raw?.OnPictureTaken(null, this);
				jpeg?.OnPictureTaken(Picture(parameters), this);
			});
		}

		private static byte[] Picture(Parameters parameters)
		{
			var size = parameters.PictureSize;
			using var bitmap = new SKBitmap(size.Width, size.Height);
			using (var canvas = new SKCanvas(bitmap))
			{
				canvas.Clear(Effect(new SKColor(40, 120, 200), parameters.ColorEffect));
				using var marker = new SKPaint { Color = Effect(SKColors.Red, parameters.ColorEffect) };
				canvas.DrawRect(0, 0, size.Width / 8, size.Height / 8, marker);
			}
			return bitmap.Encode(SKEncodedImageFormat.Jpeg, 95).ToArray();
		}

		/// <summary>
		/// Only mono and negative change the colour here; any other effect, such as sepia, leaves
		/// it as it is, unlike Android.
		/// </summary>
		private static SKColor Effect(SKColor color, string effect)
		{
			var grey = (byte)(color.Red * 0.299 + color.Green * 0.587 + color.Blue * 0.114);
			return effect == "mono" ? new SKColor(grey, grey, grey)
				: effect == "negative" ? new SKColor((byte)(255 - color.Red), (byte)(255 - color.Green), (byte)(255 - color.Blue))
				: color;
		}

		public class Size
		{
			public int Width { get; }
			public int Height { get; }

			public Size(int width, int height)
			{
				Width = width;
				Height = height;
			}
		}

		public class CameraInfo
		{
			public CameraFacing Facing;
			public int Orientation;
		}

		public class Parameters
		{
			private readonly CameraHardware _hardware;

			internal Parameters(CameraHardware hardware)
			{
				_hardware = hardware;
				PreviewSize = hardware.PreviewSizes.First();
				PictureSize = hardware.PictureSizes.First();
			}

			public IList<Size> SupportedPreviewSizes => _hardware.PreviewSizes.ToList();
			public IList<Size> SupportedPictureSizes => _hardware.PictureSizes.ToList();
			public IList<string> SupportedFocusModes => _hardware.FocusModes.ToList();
			public IList<string> SupportedColorEffects => _hardware.ColorEffects.Count > 0 ? _hardware.ColorEffects.ToList() : null;
			public string FocusMode { get; set; }
			public string ColorEffect { get; set; } = "none";
			/// <summary>
			/// Never read here: the picture is always JPEG, whatever format is set.
			/// </summary>
			public ImageFormatType PictureFormat { get; set; }
			public Size PreviewSize { get; private set; }
			public Size PictureSize { get; private set; }

			public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);

			public void SetPictureSize(int width, int height) => PictureSize = new Size(width, height);

			internal Parameters Copy() => (Parameters)MemberwiseClone();
		}

		public interface IPictureCallback
		{
			void OnPictureTaken(byte[] data, Camera camera);
		}

		public interface IShutterCallback
		{
			void OnShutter();
		}
	}
}
