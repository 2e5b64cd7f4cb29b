// Android's R for this library, kept by hand as Xamarin generates it from Resources/.
namespace CustomCamera.Android
{
	public partial class Resource
	{
		public partial class Id
		{
			public const int overlay_image = 0x7f080001;
			public const int shoot_button = 0x7f080002;
			public const int shoot_progress = 0x7f080003;
			public const int surface_view = 0x7f080004;
		}

		public partial class Layout
		{
			public const int CustomCamera = 0x7f0a0001;
		}
	}
}
