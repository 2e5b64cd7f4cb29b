/*
 * Runs a full-screen camera screen: it reads the pending request from the manager's static
 * CurrentRequest, opens the front or back camera, fits the preview surface to a supported size,
 * and on the shoot button captures a JPEG. The photo is then rotated, mirrored, downscaled and
 * written to external storage. Surface callbacks drive setup in order: SurfaceCreated binds the
 * preview display, and SurfaceChanged picks preview and picture sizes and may resize the surface
 * layout, which brings another SurfaceChanged before the preview starts. Both success and handled
 * errors end in FinishWithResult, which releases the camera and returns the file path or the error
 * details as intent extras with Result.Ok.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Java.Lang;
using Java.IO;
using Java.Util;
using System.Linq;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.Interop;
using Android;
using Android.Support.V7.App;
using Android.Widget;
using Exception = System.Exception;
using File = System.IO.File;
using Path = System.IO.Path;
using Camera = Android.Hardware.Camera;
using Orientation = Android.Content.Res.Orientation;
using Size = Android.Hardware.Camera.Size;

namespace CustomCamera.Android
{
	[Activity(Label = "", Theme = "@style/Theme.AppTheme")]
	public class CustomCameraActivity : AppCompatActivity, Camera.IPictureCallback, Camera.IShutterCallback, ISurfaceHolderCallback
	{
		/// <summary>
		/// Null while no camera is open; ReleaseCamera sets it to null and SurfaceCreated reopens
		/// it in that case, so a pause and resume gets a fresh camera.
		/// </summary>
		private Camera _camera;
		/// <summary>
		/// Index chosen in OpenCamera and reused by GetCameraInfo and
		/// GetCompensatedDisplayOrientation, so orientation is always read from the camera that was
		/// opened.
		/// </summary>
		private int _cameraId;
		private Button _shootButton;
		private SurfaceView _surface;
		/// <summary>
		/// Incremented on every SurfaceChanged entry and decremented only when a call runs to its
		/// end; the early return after a layout resize skips the decrement, so the count stays
		/// raised and a later pass that resizes again falls through instead of returning.
		/// </summary>
		private int _surfaceChangedCount;
		/// <summary>
		/// True after AdjustSurfaceLayoutSize changed the surface layout; the following
		/// SurfaceChanged then skips size selection and applies the sizes already chosen.
		/// </summary>
		private bool _surfaceConfiguring;

		private CameraRequest _request;
		/// <summary>
		/// FrontCameraUsed is filled in when the camera opens and FilePath when the photo is saved.
		/// </summary>
		private CameraResult _result;

		/// <summary>
		/// Keeps its value between SurfaceChanged calls, so when no exact match is found an earlier
		/// choice is reused instead of recomputed.
		/// </summary>
		private Size _previewSize;
		private Size _pictureSize;

		private ProgressBar _shoot_progress;

		/// <summary>
		/// Read once in OnCreate; entries are removed from the preview list when StartPreview fails
		/// with them.
		/// </summary>
		IList<Size> _previewSizes;
		IList<Size> _pictureSizes;

		private const int CenterX = -1;
		private const int CenterY = 0;

		/// <summary>
		/// When set, FinishWithResult adds its message, error type and stack trace to the result
		/// intent.
		/// </summary>
		private CameraException _cameraException;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Window features have to be requested before content is set, so this runs ahead of
			// base.OnCreate and SetContentView.
			RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate(savedInstanceState);

			try
			{
				_request = CustomCameraManager.CurrentRequest;
				_result = new CameraResult();

				//keep screen light on
				Window.AddFlags(WindowManagerFlags.KeepScreenOn);

				//fullscreen
				Window.AddFlags(WindowManagerFlags.Fullscreen);

				// Auto leaves rotation to the system; any other value locks the activity to
				// portrait or landscape.
				if (_request.Orientation != SurfaceOrientation.Auto)
					RequestedOrientation = _request.Orientation == SurfaceOrientation.Portrait ? global::Android.Content.PM.ScreenOrientation.Portrait : global::Android.Content.PM.ScreenOrientation.Landscape;

				SetContentView(Resource.Layout.CustomCamera);
				_shootButton = FindViewById<Button>(Resource.Id.shoot_button);
				_surface = FindViewById<SurfaceView>(Resource.Id.surface_view);
				_surface.Holder.SetType(SurfaceType.PushBuffers);
				_shoot_progress = FindViewById<ProgressBar>(Resource.Id.shoot_progress);
				_shoot_progress.Indeterminate = true;
				_shoot_progress.Visibility = ViewStates.Gone;

				// use picture from resource if provided
				if (_request.Overlay?.Resource > 0)
				{
					var image = FindViewById<ImageView>(Resource.Id.overlay_image);
					image.SetScaleType(ImageView.ScaleType.FitXy);
					image.SetImageResource(_request.Overlay.Resource);
					image.Visibility = ViewStates.Visible;

					// set margins if provided
					Margins margins = _request.Overlay.Margins;
					if (margins != null)
					{
						// Copies the current layout params so only the margins change; margins are
						// given in dp and converted to pixels for this display.
						FrameLayout.LayoutParams overlayLayoutParams = new FrameLayout.LayoutParams(image.LayoutParameters);
						overlayLayoutParams.SetMargins(
							margins.Left.DpToPixels(this),
							margins.Top.DpToPixels(this),
							margins.Right.DpToPixels(this),
							margins.Bottom.DpToPixels(this)
						);
						image.LayoutParameters = overlayLayoutParams;
					}
				}

				if (_request.ShootButtonResource > 0)
                {
					_shootButton.SetBackgroundResource(_request.ShootButtonResource);
				}

				// display toast if initial message was specified
				if (!string.IsNullOrEmpty(_request.InitialMessage))
					Toast.MakeText(this, _request.InitialMessage, ToastLength.Long).Show();

				// On failure OpenCamera has already recorded the error and finished the activity,
				// and the size lists stay unset.
				if (OpenCamera())
				{
					// This camera is released in OnPause and reopened by SurfaceCreated; the size
					// lists read here serve all later size selection.
					var parameters = _camera.GetParameters();
					_previewSizes = parameters.SupportedPreviewSizes;
					_pictureSizes = parameters.SupportedPictureSizes;
				}
			}
			catch (Exception ex)
			{
				ApplyExceptionToResult(ex, CameraErrorType.CameraActivityError);
				FinishWithResult();
			}
		}

        protected override void OnResume()
		{
			base.OnResume();

			// Attached here and detached in OnPause, so the callback and click handler are
			// registered once per resumed period.
			_surface.Holder.AddCallback(this);

			_shootButton.Click += ShootButtonOnClick;
		}

		protected override void OnPause()
		{
			base.OnPause();

			_surface.Holder.RemoveCallback(this);
			_shootButton.Click -= ShootButtonOnClick;
			// Frees the camera while the activity is in the background; SurfaceCreated reopens it
			// when the surface returns.
			ReleaseCamera();
		}

		/// <summary>
		/// The result code is Ok even on failure; the manager treats an ErrorType extra above zero
		/// as an error.
		/// </summary>
		private void FinishWithResult()
		{
			ReleaseCamera();

			var intent = new Intent();
			intent.PutExtra("FrontCameraUsed", _result.FrontCameraUsed);
			intent.PutExtra("FilePath", _result.FilePath);

			if (_cameraException != null)
			{
				intent.PutExtra("Message", _cameraException.Message);
				intent.PutExtra("ErrorType", (int)_cameraException.ErrorType);
				intent.PutExtra("StackTrace", _cameraException.StackTrace);
			}

			SetResult(Result.Ok, intent);
			Finish();
		}

		private void ApplyExceptionToResult(Exception exception, CameraErrorType errorType)
		{
			_cameraException = new CameraException(errorType, exception.Message, exception.StackTrace);
		}

		public void SurfaceCreated(ISurfaceHolder holder)
		{
			// A failed open has already finished the activity, so the method just returns.
			if (_camera == null && !OpenCamera())
				return;

			try
			{
				_camera.SetPreviewDisplay(holder);
			}
			catch (Java.IO.IOException exception)
			{
				ApplyExceptionToResult(exception, CameraErrorType.PreviewIoError);
				FinishWithResult();
			}
		}

		/// <summary>
		/// Stops the preview, picks preview and picture sizes, and may resize the surface and
		/// return to wait for the resulting callback; it then applies focus, color effect, JPEG
		/// format and sizes, and starts the preview. If StartPreview throws, the failing size is
		/// dropped and the method calls itself with the same dimensions until a size works or none
		/// remain.
		/// </summary>
		public void SurfaceChanged(ISurfaceHolder holder, global::Android.Graphics.Format format, int width, int height)
		{
			if (_camera == null)
				return;

			_surfaceChangedCount++;

			_camera.StopPreview();

			var portrait = IsPortrait;

			// low level changes for surface size - system provides even bigger size from the predefined list
			// used for spoofing so WYSIWYG on the camera preview is preserved (only in center crop scale type)
			if (_request.ReqWidth != 0 && _request.ReqHeight != 0)
			{
				width = _request.ReqWidth;
				height = _request.ReqHeight;
			}

			// Skipped on the callback that follows a layout resize, so the sizes chosen before the
			// resize are kept.
			if (!_surfaceConfiguring)
			{
				// Looks for a supported size equal to the target; the last match wins.
				foreach (var size in _previewSizes)
				{
					if (size.Width == width && size.Height == height)
					{
						_previewSize = size;
					}
				}

				// if not found, calculate the best one for the POV
				if (_previewSize == null)
				{
					//get best preview size
					_previewSize = GetBestPreviewSize(portrait, width, height);

					//calculate the best picture size
					_pictureSize = GetBestPictureSize(_previewSize);
					// True when the surface layout had to change, which triggers another
					// SurfaceChanged with the new dimensions.
					_surfaceConfiguring = AdjustSurfaceLayoutSize(_previewSize, portrait, width, height);
				}
				else
				{
					//if the supported size is found, the aspect ratio is right
					_pictureSize = GetBestPictureSize(_previewSize);

					// handover to next surfaceChanged call
					_surfaceConfiguring = false;
				}

				// Returns on the first pass after a resize so the next callback finishes
				// configuration; when calls are nested the counter is above one and configuration
				// continues here.
				if (_surfaceConfiguring && _surfaceChangedCount <= 1)
					return;
			}

			_camera.SetDisplayOrientation(GetCompensatedDisplayOrientation());

			var parameters = _camera.GetParameters();

			//set the continous picture focus mode if available
			if (parameters.SupportedFocusModes.ToList().Contains("continuous-picture"))
			{
				parameters.FocusMode = "continuous-picture";
			}

			if (_request.ColorEffects != null && parameters.SupportedColorEffects != null)
			{
				var supportedEffects = parameters.SupportedColorEffects.ToList();
				// Takes the first requested effect the camera supports, in request order; if none
				// is supported the camera's effect is left as it is.
				var effect = _request.ColorEffects.FirstOrDefault(x => supportedEffects.Contains(x));

				if (effect != null)
				{
					parameters.ColorEffect = effect;
				}
			}

			// Android 5lp fix
			parameters.PictureFormat = ImageFormatType.Jpeg;

			//get camera parameters and set the size for both pictures and preview images
			parameters.SetPreviewSize(_previewSize.Width, _previewSize.Height);
			parameters.SetPictureSize(_pictureSize.Width, _pictureSize.Height);

			// apply camera parameters
			_camera.SetParameters(parameters);
			// Cleared so that a retry after a failed StartPreview runs size selection again.
			_surfaceConfiguring = false;

			try
			{
				_camera.StartPreview();
			}
			catch (Java.Lang.Exception)
			{
				// Drops the size that failed and clears the choice so the recursive call picks
				// again from the remaining sizes; the holder argument is not used by this method.
				_previewSizes.Remove(_previewSize);
				_previewSize = null;
				if (_previewSizes.Count > 0)
				{
					SurfaceChanged(null, 0, width, height);
				}
				else
				{
					// No remaining preview size could start a preview.
					_cameraException = new CameraException(CameraErrorType.PreviewSizeError, "Gave up starting preview", null);
					FinishWithResult();
				}
			}

			// Balances the increment at entry; not reached on the early return above.
			_surfaceChangedCount--;
		}

		public void SurfaceDestroyed(ISurfaceHolder holder)
		{
			ReleaseCamera();
		}

		//custom methods
		private int GetCompensatedDisplayOrientation()
		{
			// Combines sensor orientation and screen rotation into the angle for
			// SetDisplayOrientation. Front camera with sensor 270 and screen 0: (270 + 0) % 360 =
			// 270, mirrored to (360 − 270) % 360 = 90.
			var camInfo = new Camera.CameraInfo();
			Camera.GetCameraInfo(_cameraId, camInfo);

			// screen rotation
			var degrees = GetDisplayRotation();

			int orientation;

			if (camInfo.Facing == CameraFacing.Front)
			{
				orientation = (camInfo.Orientation + degrees) % 360;
				orientation = (360 - orientation) % 360;  // compensate the mirror
			}
			else
			{  // back-facing
				// Adding 360 keeps the result non-negative, e.g. sensor 90 and screen 270 give (90
				// − 270 + 360) % 360 = 180.
				orientation = (camInfo.Orientation - degrees + 360) % 360;
			}

			return orientation;
		}

		private int GetDisplayRotation()
		{
			// Unlisted rotation values count as 0 degrees.
			global::Android.Views.SurfaceOrientation rotation = WindowManager.DefaultDisplay.Rotation;
			switch (rotation)
			{
				case global::Android.Views.SurfaceOrientation.Rotation0: return 0;
				case global::Android.Views.SurfaceOrientation.Rotation90: return 90;
				case global::Android.Views.SurfaceOrientation.Rotation180: return 180;
				case global::Android.Views.SurfaceOrientation.Rotation270: return 270;
				default: return 0;
			}
		}

		/// <summary>
		/// Picks the supported preview size whose width-to-height ratio is closest to the target.
		/// Candidates are compared as width over height, so in portrait the target is swapped
		/// first: 1080×1920 becomes 1920/1080 ≈ 1.78, which 1280×720 matches with a difference of
		/// 0. The strict comparison keeps the earliest size on ties; the result is null when the
		/// list is empty.
		/// </summary>
		private Size GetBestPreviewSize(bool portrait, int reqWidth, int reqHeight)
		{
			int reqX;
			int reqY;

			if (portrait)
			{
				reqX = reqHeight;
				reqY = reqWidth;
			}
			else
			{
				reqX = reqWidth;
				reqY = reqHeight;
			}

			float reqAspect = (float)reqX / reqY;
			float bestAspectDif = 127;
			Size bestSize = null;

			foreach (var size in _previewSizes)
			{
				float candAspect = (float)size.Width / size.Height;
				float aspectDif = System.Math.Abs(reqAspect - candAspect);

				if (aspectDif < bestAspectDif)
				{
					bestAspectDif = aspectDif;
					bestSize = size;
				}
			}

			return bestSize;
		}

		/// <summary>
		/// Prefers a picture size identical to the preview size, otherwise the closest aspect ratio
		/// with the first one winning ties, so picture and preview share their proportions as
		/// closely as the list allows.
		/// </summary>
		private Size GetBestPictureSize(Size previewSize)
		{
			var exactSizeItem = _pictureSizes.FirstOrDefault(x => x.Width == previewSize.Width && x.Height == previewSize.Height);

			if (exactSizeItem != null)
			{
				return exactSizeItem;
			}

			Size bestSize = null;
			float previewAspect = (float)previewSize.Width / previewSize.Height;
			float bestAspectDif = 127f;

			foreach (var size in _pictureSizes)
			{
				float candAspect = (float)size.Width / size.Height;
				float aspectDif = System.Math.Abs(previewAspect - candAspect);

				if (aspectDif < bestAspectDif)
				{
					bestAspectDif = aspectDif;
					bestSize = size;
				}
			}

			return bestSize;
		}

		/// <summary>
		/// Scales the preview size, swapped to screen orientation in portrait, by one factor so the
		/// surface keeps the camera's aspect ratio. FitToParent takes the smaller factor to fit
		/// inside; other modes take the larger one to cover the area. Example: 1920×1080 available,
		/// preview 1280×960: factorH = 1.125, factorW = 1.5, so fit gives 1440×1080 and crop gives
		/// 1920×1440. Returns true only when the result differs from the current surface size.
		/// </summary>
		private bool AdjustSurfaceLayoutSize(Size previewSize, bool portrait, int availableWidth, int availableHeight)
		{
			float tmpLayoutHeight, tmpLayoutWidth;
			if (portrait)
			{
				tmpLayoutHeight = previewSize.Width;
				tmpLayoutWidth = previewSize.Height;
			}
			else
			{
				tmpLayoutHeight = previewSize.Height;
				tmpLayoutWidth = previewSize.Width;
			}

			float factorH = availableHeight / tmpLayoutHeight;
			float factorW = availableWidth / tmpLayoutWidth;
			float ratio;

			// cropCenter
			ratio = _request.LayoutMode == LayoutMode.FitToParent ? (factorH < factorW ? factorH : factorW) : (factorH < factorW ? factorW : factorH);

			var layoutParams = (FrameLayout.LayoutParams)_surface.LayoutParameters;

			var scaleH = (int)(tmpLayoutHeight * ratio);
			var scaleW = (int)(tmpLayoutWidth * ratio);

			// calculate and apply new surface layout
			if (scaleW != _surface.Width || scaleH != _surface.Height)
			{
				layoutParams.Height = scaleH;
				layoutParams.Width = scaleW;
				_surface.LayoutParameters = layoutParams;

				return true;
			}

			return false;
		}

		private bool IsPortrait => Resources.Configuration.Orientation == Orientation.Portrait;

		private void ReleaseCamera()
		{
			// Returns when nothing is open, so OnPause, SurfaceDestroyed and FinishWithResult can
			// each call it.
			if (_camera == null)
				return;

			_camera.StopPreview();
			_camera.Release();
			_camera = null;
		}

		private Camera.CameraInfo GetCameraInfo()
		{
			var cameraInfo = new Camera.CameraInfo();
			Camera.GetCameraInfo(_cameraId, cameraInfo);

			return cameraInfo;
		}

		/// <summary>
		/// Scans every camera and remembers the last front-facing index and the last other index.
		/// Java exceptions are recorded as open errors and others as Wtf; both finish the activity
		/// and return false.
		/// </summary>
		private bool OpenCamera()
		{
			var camInfo = new Camera.CameraInfo();
			var backCam = -1;
			var frontCam = -1;

			//get back and front camera
			for (var i = 0; i < Camera.NumberOfCameras; i++)
			{
				Camera.GetCameraInfo(i, camInfo);

				if (camInfo.Facing == CameraFacing.Front)
				{
					frontCam = i;
				}
				else
				{
					backCam = i;
				}
			}

			// A front-camera request falls back to the back camera when no front camera exists.
			_cameraId = _request.UseFrontCamera && frontCam > -1 ? frontCam : backCam;

			try
			{
				_camera = Camera.Open(_cameraId);
				// Compared with the index actually opened, so a front request that fell back
				// reports false.
				_result.FrontCameraUsed = _cameraId == frontCam;

				return true;
			}
			catch (Java.Lang.Exception ex)
			{
				ApplyExceptionToResult(ex, CameraErrorType.CameraOpenError);
				FinishWithResult();
				return false;
			}
			catch (Exception ex)
			{
				ApplyExceptionToResult(ex, CameraErrorType.Wtf);
				FinishWithResult();
				return false;
			}
		}

		//interfaces implementation
		public void OnShutter()
		{ }

		/// <summary>
		/// TakePicture registers this object for both the raw and JPEG callbacks; calls with null
		/// data return without finishing, so only a call carrying image data saves and finishes.
		/// </summary>
		public void OnPictureTaken(byte[] data, Camera camera)
		{
			if (data == null)
				return;

			try
			{
				RotateResizeSave(data);
			}
			catch (Java.Lang.Exception e) when (e is Java.IO.FileNotFoundException || e is Java.IO.IOException)
			{
				ApplyExceptionToResult(e, CameraErrorType.StorageError);
			}
			catch (Exception ex)
			{
				ApplyExceptionToResult(ex, CameraErrorType.Wtf);
			}
			finally
			{
				// Runs on success and on both recorded failures, returning the saved path or the
				// error.
				FinishWithResult();
			}
		}

		/// <summary>
		/// The result path is set before decoding, so it is filled in even when saving later
		/// throws.
		/// </summary>
		private void RotateResizeSave(byte[] data)
		{
			var (rotation, flip) = GetDisplayRotationFix();

			var options = new BitmapFactory.Options();
			_result.FilePath = GetFilePath();

			// to prevent method from failing
			if (_request.CompressionQuality == 1)
				_request.CompressionQuality = 92;
			
			// for quick save
			if (rotation == 0 && !flip && _request.MaxWidthOrHeight < 1)
			{
				// Nothing to rotate, mirror or shrink, so the image is decoded once at full size
				// and saved.
				options.InJustDecodeBounds = false;
				var sourceBitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length, options);
				SaveBitmap(sourceBitmap, _result.FilePath, _request.CompressionQuality);
				return;
			}

			// get dimensions first
			options.InJustDecodeBounds = true;
			// A bounds-only decode fills OutWidth and OutHeight without allocating pixels.
			BitmapFactory.DecodeByteArray(data, 0, data.Length, options);

			// calculate scale ratio
			float scaleRatio = 1;
			var originalMaxWidthOrHeight = System.Math.Max(options.OutWidth, options.OutHeight);
			if (_request.MaxWidthOrHeight > 0 && originalMaxWidthOrHeight > _request.MaxWidthOrHeight)
			{
				// Example: 4000×3000 with MaxWidthOrHeight 1600 gives 0.4 and a target of
				// 1600×1200; a limit of 0 or of at least 4000 keeps 1.0.
				scaleRatio = (float)_request.MaxWidthOrHeight / originalMaxWidthOrHeight;
			}

			int width = (int)(options.OutWidth * scaleRatio);
			int height = (int)(options.OutHeight * scaleRatio);

			// load it with sample size
			options.InSampleSize = CalculateInSampleSize(options, width, height);
			options.InJustDecodeBounds = false;
			var preSizedBitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length, options);

			//the bitmap is null if the original image is not saved
			if (preSizedBitmap == null)
				throw new Exception("Original image was not saved");

			// not scaled by native method
			if (width != preSizedBitmap.Width || height != preSizedBitmap.Height)
			{
				// Subsampling only reaches power-of-two steps, so a 2000×1500 decode is resized
				// here to exactly 1600×1200.
				preSizedBitmap = Bitmap.CreateScaledBitmap(preSizedBitmap, width, height, true);
			}

			// swap for rotation
			if (rotation % 180 == 90)
			{
				var tmp = width;
				width = height;
				height = tmp;
			}

			// manipulate only if we need to
			if (rotation != 0 || flip) 
			{
				var matrix = new Matrix();
				// Rotation comes before the mirror; CreateBitmap derives the output size from the
				// matrix.
				matrix.PostRotate(rotation);

				// flip over the Y axis 
				if (flip)
					matrix.PostScale(-1, 1);

				// create new scaled and oriented bitmap
				var orientedBitmap = Bitmap.CreateBitmap(preSizedBitmap, 0, 0, preSizedBitmap.Width, preSizedBitmap.Height, matrix, true);

				// save and close
				SaveBitmap(orientedBitmap, _result.FilePath, _request.CompressionQuality);

				// free memory
				preSizedBitmap.Recycle();
				// SaveBitmap has already recycled the oriented bitmap; this frees the intermediate
				// scaled one.
				preSizedBitmap.Dispose();
				GC.Collect();
			}
			// save without modification
			else
			{
				SaveBitmap(preSizedBitmap, _result.FilePath, _request.CompressionQuality);
			}
		}

		/// <summary>
		/// Creates or overwrites the file, writes JPEG at the given quality, then recycles and
		/// disposes the bitmap, so callers must not use it afterwards.
		/// </summary>
		private static void SaveBitmap(Bitmap bitmap, string filePath, int quality)
		{
			using (var outStream = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite))
			{
				bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, outStream);
				outStream.Close();
			}

			// free memory
			bitmap.Recycle();
			bitmap.Dispose();
			GC.Collect();
		}

		private static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// raw height and width of image
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;

			if (height > reqHeight || width > reqWidth)
			{
				// Doubles the sample size while both halved dimensions divided by it still reach
				// the target: 4000×3000 toward 1600×1200 gives 2, because 1500 / 2 = 750 falls
				// below 1200.
				for (int halfHeight = height / 2, halfWidth = width / 2; (halfHeight / inSampleSize) >= reqHeight && (halfWidth / inSampleSize) >= reqWidth; inSampleSize *= 2) ;
			}

			return inSampleSize;
		}

		private string GetFilePath()
		{
			// The directory is created when missing, and a new GUID names each file, so every
			// capture is written to a separate file.
			var mediaStorageDir = Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, _request.PicturesDirectory);
			if (!Directory.Exists(mediaStorageDir))
				Directory.CreateDirectory(mediaStorageDir);

			var fileName = string.Format("{0}.jpg", System.Guid.NewGuid());

			return Path.Combine(mediaStorageDir, fileName);
		}

		private (int rotation, bool flip) GetDisplayRotationFix()
		{
			// get camera info
			var camInfo = GetCameraInfo();

			// device natural rotation
			int deviceRotation = GetDisplayRotation();

			// camera sensor rotation
			int sensorRotation = camInfo.Orientation;

			// front camera should be flipped
			var flip = _result.FrontCameraUsed;

			// orientation based off camera system API
			var compensatedOrientation = GetCompensatedDisplayOrientation();

			// ignore device rotation in landscape mode
			var ignoreDeviceRotation = IsPortrait;

			// Front camera in portrait uses the absolute difference of screen rotation and sensor
			// orientation, e.g. |0 − 270| = 270; every other case reuses the preview angle, such
			// as 90 for a back camera with a 90° sensor and screen at 0.
			var rotation = flip && ignoreDeviceRotation
				? System.Math.Abs(deviceRotation - sensorRotation)
				: compensatedOrientation;

			return (rotation, flip);
		}

		/// <summary>
		/// Hides the button so it cannot be pressed again during capture and shows progress;
		/// TakePicture uses this activity as shutter, raw and JPEG callback, and results arrive in
		/// OnPictureTaken. A Java exception from TakePicture is recorded as CaptureError.
		/// </summary>
		private void ShootButtonOnClick(object sender, EventArgs eventArgs)
		{
			try
			{
				RunOnUiThread(() =>
				{
					Toast.MakeText(this, "Processing image...", ToastLength.Short).Show();
				});
				_shootButton.Visibility = ViewStates.Gone;

				RunOnUiThread(() =>
				{
					_shoot_progress.Visibility = ViewStates.Visible;
				});
				
				_camera.TakePicture(this, this, this);
			}
			catch (Java.Lang.Exception ex)
			{
				ApplyExceptionToResult(ex, CameraErrorType.CaptureError);
				FinishWithResult();
			}
		}
	}
}
