/*
 * Launches the camera activity and exposes its outcome as a Task. GetPhoto checks for a camera,
 * then either requests missing camera and storage permissions or starts the activity, passing the
 * request through the static CurrentRequest. The host activity must forward its
 * OnRequestPermissionsResult and OnActivityResult calls here; they start the camera once
 * permissions are granted and complete the task with the photo result or a permission,
 * cancellation or camera exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static CustomCamera.Android.PermissionExtensions;
using Android.App;
using Android.Content;

namespace CustomCamera.Android
{
	public class CustomCameraManager
	{
		/// <summary>
		/// These request codes tell this class's callbacks apart from the host activity's other
		/// requests.
		/// </summary>
		public const int CameraPermissionRequestCode = 110;
		public const int CameraResultRequestCode = 112;
		private readonly Activity _activity;
		private TaskCompletionSource<CameraResult> _tcs;
		private CameraRequest _request;
		/// <summary>
		/// Read by the camera activity in OnCreate; set just before launch and cleared when its
		/// result arrives.
		/// </summary>
		internal static CameraRequest CurrentRequest { get; set; }

		public CustomCameraManager(Activity activity)
		{
			_activity = activity;
			_tcs = new TaskCompletionSource<CameraResult>();
		}

		public Task<CameraResult> GetPhoto(CameraRequest request)
		{
			if (!IsCameraAvailable)
				throw new CameraNotAvailableException();

			// A new source per call gives each GetPhoto its own task; a still-pending earlier task
			// is no longer completed.
			_tcs = new TaskCompletionSource<CameraResult>();

			_request = request;

			// When permissions are requested, the camera starts later from
			// OnRequestPermissionsResult.
			if (!RequestingPermissions())
				StartCamera();

			return _tcs.Task;
		}

		private void StartCamera()
		{
			CurrentRequest = _request;

			var intent = new Intent(_activity, typeof(CustomCameraActivity));
			_activity.StartActivityForResult(intent, CameraResultRequestCode);
		}

		private bool RequestingPermissions()
		{
			var permissionsNeeded = GetPermissionsNeeded();

			if (!permissionsNeeded.Any())
			{
				return false;
			}

			global::Android.Support.V4.App.ActivityCompat.RequestPermissions(_activity, permissionsNeeded.ToArray(), CameraPermissionRequestCode);
			return true;
		}

		private IEnumerable<string> GetPermissionsNeeded()
		{
			foreach (var permission in new[] { global::Android.Manifest.Permission.Camera, global::Android.Manifest.Permission.WriteExternalStorage, global::Android.Manifest.Permission.ReadExternalStorage })
				if (!HasPermission(permission))
					yield return permission;
		}

		private static bool IsCameraAvailable
		{
			get
			{
				var context = global::Android.App.Application.Context;
				var isCameraAvailable = context.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureCamera);

				// A front camera also counts, checked only from API level 9 on.
				if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Gingerbread)
					isCameraAvailable |= context.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureCameraFront);

				return isCameraAvailable;
			}
		}

		public void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
		{
			if (requestCode == CameraPermissionRequestCode)
			{
				// Permissions still missing now must each be granted in this result, otherwise the
				// task fails.
				if (GetPermissionsNeeded().Any(x => !grantResults.IsPermissionGranted(permissions, x)))
				{
					_tcs.TrySetException(new PermissionNotGrantedException());
					return;
				}

				StartCamera();
			}
		}

		public void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != CameraResultRequestCode)
				return;

			CurrentRequest = null;

			// Any code other than Ok, such as the back button cancelling the activity, becomes a
			// cancellation; errors arrive as Ok with an ErrorType extra.
			if (!resultCode.Equals(Result.Ok))
			{
				_tcs.TrySetException(new CameraCancelledException());
				return;
			}

			// An absent ErrorType reads as 0, so only a recorded error takes this branch.
			if (data.Extras.GetInt("ErrorType") > 0)
			{
				CameraErrorType errorType = (CameraErrorType)data.Extras.GetInt("ErrorType");
				string message = data.Extras.GetString("Message");
				string stackTrace = data.Extras.GetString("StackTrace");

				_tcs.TrySetException(new CameraException(errorType, message, stackTrace));

				return;
			}

			_tcs.TrySetResult(new CameraResult
			{
				FrontCameraUsed = data.Extras.GetBoolean("FrontCameraUsed"),
				FilePath = data.Extras.GetString("FilePath")
			});
		}

		private bool HasPermission(string permission)
		{
			return global::Android.Support.V4.Content.ContextCompat.CheckSelfPermission(_activity, permission) == global::Android.Content.PM.Permission.Granted;
		}
	}
}
