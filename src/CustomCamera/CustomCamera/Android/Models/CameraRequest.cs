/*
 * Holds the settings for one camera session as settable properties, with pictures defaulting to
 * the "CameraPics" directory and quality to 100.
 */
using System;

namespace CustomCamera.Android
{
   public class CameraRequest
   {
      private int _compressionQuality = 100;

	   public bool UseFrontCamera { get; set; }
	   public SurfaceOrientation Orientation { get; set; }
	   public string PicturesDirectory { get; set; } = "CameraPics";
	   public string InitialMessage { get; set; }
	   public LayoutMode LayoutMode { get; set; }

	   /// <summary>
	   /// Compression quality. Allowed values: Int between 1 and 100.
	   /// </summary>
	   public int CompressionQuality
	   {
		   get => _compressionQuality;
		   // Clamps to 1..100 rather than throwing, so 0 or -5 becomes 1, 150 becomes 100 and 75
		   // stays 75.
		   set => _compressionQuality = Math.Min(100, Math.Max(value, 1));
	   }
	   public int MaxWidthOrHeight { get; set; }
	   public int ReqWidth { get; set; }
	   public int ReqHeight { get; set; }
	   public Overlay Overlay { get; set; }
	   public int ShootButtonResource { get; set; }
	   public string[] ColorEffects { get; set; }

	   public CameraRequest()
            {
		   
	   }
   }
}
