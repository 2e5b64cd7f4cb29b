// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Util: views keep their state, a new
// layout size is laid out on the main queue, a surface tells its callbacks when it is created, sized and destroyed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Gone = 8
	}

	public enum SurfaceOrientation
	{
		Rotation0 = 0,
		Rotation90 = 1,
		Rotation180 = 2,
		Rotation270 = 3
	}

	public enum SurfaceType
	{
		PushBuffers = 3
	}

	public enum WindowFeatures
	{
		NoTitle = 1
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 128,
		Fullscreen = 1024
	}

	public class Window
	{
		public WindowManagerFlags Flags { get; private set; }

		public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
	}

	public class WindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	public class Display
	{
		public SurfaceOrientation Rotation => Device.Current.Rotation;
	}

	public class View
	{
		private ViewGroup.LayoutParams _layoutParameters;

		public ViewStates Visibility { get; set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int BackgroundResource { get; private set; }
		public event EventHandler Click;

		public ViewGroup.LayoutParams LayoutParameters
		{
			get => _layoutParameters;
			set
			{
				_layoutParameters = value;
				Device.Current.Post(Layout);
			}
		}

		public void SetBackgroundResource(int resid) => BackgroundResource = resid;

		public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

		// the views fill a full-screen frame
		internal virtual void Layout()
		{
			// Any negative size, wrap_content included, fills the screen here, whereas Android
			// sizes a wrap_content view to its content.
			Width = _layoutParameters.Width < 0 ? Device.Current.ScreenWidth : _layoutParameters.Width;
			Height = _layoutParameters.Height < 0 ? Device.Current.ScreenHeight : _layoutParameters.Height;
		}
	}

	public class ViewGroup : View
	{
		public class LayoutParams
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public int Width { get; set; }
			public int Height { get; set; }

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}
		}
	}

	public interface ISurfaceHolder
	{
		void SetType(SurfaceType type);
		void AddCallback(ISurfaceHolderCallback callback);
		void RemoveCallback(ISurfaceHolderCallback callback);
	}

	public interface ISurfaceHolderCallback
	{
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	public class SurfaceView : View, ISurfaceHolder
	{
		private readonly List<ISurfaceHolderCallback> _callbacks = new List<ISurfaceHolderCallback>();
		private bool _created;

		public ISurfaceHolder Holder => this;

		public void SetType(SurfaceType type) { }

		public void AddCallback(ISurfaceHolderCallback callback) => _callbacks.Add(callback);

		public void RemoveCallback(ISurfaceHolderCallback callback) => _callbacks.Remove(callback);

		internal override void Layout()
		{
			var (width, height) = (Width, Height);
			base.Layout();
			if (_created && (width, height) != (Width, Height))
				Changed();
		}

		private void Changed()
		{
			foreach (var callback in _callbacks)
				callback.SurfaceChanged(this, Format.Rgb565, Width, Height);
		}

		// a new surface is always sized once after it is made
		internal void Create()
		{
			_created = true;
			foreach (var callback in _callbacks)
				callback.SurfaceCreated(this);
			base.Layout();
			Changed();
		}

		internal void Destroy()
		{
			_created = false;
			foreach (var callback in _callbacks)
				callback.SurfaceDestroyed(this);
		}
	}
}

namespace Android.Widget
{
	public class FrameLayout : ViewGroup
	{
		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public int LeftMargin { get; private set; }
			public int TopMargin { get; private set; }
			public int RightMargin { get; private set; }
			public int BottomMargin { get; private set; }

			public LayoutParams(int width, int height) : base(width, height) { }

			public LayoutParams(ViewGroup.LayoutParams source) : base(source.Width, source.Height) { }

			public void SetMargins(int left, int top, int right, int bottom)
				=> (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
		}
	}

	public class Button : View { }

	public class ProgressBar : View
	{
		public bool Indeterminate { get; set; }
	}

	public class ImageView : View
	{
		private ScaleType _scaleType;

		public enum ScaleType
		{
			FitXy
		}

		public int ImageResource { get; private set; }

		public void SetScaleType(ScaleType scaleType) => _scaleType = scaleType;

		public ScaleType GetScaleType() => _scaleType;

		public void SetImageResource(int resId) => ImageResource = resId;
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}

	public class Toast
	{
		public string Text { get; private set; }
		public ToastLength Duration { get; private set; }

		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { Text = text, Duration = duration };

		public void Show() => Device.Current.Toasts.Add(this);
	}
}

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1
	}

	public class DisplayMetrics
	{
		public float Density { get; set; }
	}

	public static class TypedValue
	{
		/// <summary>
		/// Only dip is scaled; any other unit comes back unchanged, whereas Android also converts
		/// sp, pt, in and mm.
		/// </summary>
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
			=> unit == ComplexUnitType.Dip ? value * metrics.Density : value;
	}
}
