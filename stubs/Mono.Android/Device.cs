// Stand-in: the Android device that the stand-in platform runs on (no Android runs here).
// Tests and the example set up its cameras, storage and the user's answers; it runs the main queue.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Hardware;
using Android.Views;

namespace Android
{
	public class Device
	{
		public static Device Current = new Device();

		public List<CameraHardware> Cameras = new List<CameraHardware>();
		public int NaturalWidth = 1080, NaturalHeight = 1920;
		public float Density = 2.625f;
		public SurfaceOrientation Rotation;
		public string Storage;
		public HashSet<string> Granted = new HashSet<string>(), UserGrants = new HashSet<string>();
		public List<Widget.Toast> Toasts = new List<Widget.Toast>();
		public Activity Top;
		readonly Queue<Action> _queue = new Queue<Action>();

		public int ScreenWidth => (int)Rotation % 2 == 0 ? NaturalWidth : NaturalHeight;
		public int ScreenHeight => (int)Rotation % 2 == 0 ? NaturalHeight : NaturalWidth;

		public void Post(Action action) => _queue.Enqueue(action);

		public void Run()
		{
			while (_queue.Count > 0)
				_queue.Dequeue()();
		}

		public void Start(Activity activity) => Post(() => activity.Launch(null, 0));

		public void Back() => Top.OnBackPressed();

		// the user switches to another app and then back
		public void Leave() => Top.Pause();

		public void Return() => Top.Resume();
	}

	public class CameraHardware
	{
		public CameraFacing Facing;
		public int Orientation;
		public List<Camera.Size> PreviewSizes = new List<Camera.Size>(), PictureSizes = new List<Camera.Size>();
		public List<string> FocusModes = new List<string>(), ColorEffects = new List<string>();
		public HashSet<(int, int)> FailingPreviewSizes = new HashSet<(int, int)>();
		public bool InUse, Disabled;
		public Camera.Parameters Parameters;
	}
}
