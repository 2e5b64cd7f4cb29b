/*
 * Holds the saved picture's path and whether the front camera was used.
 */
namespace CustomCamera.Android
{
	public class CameraResult
	{
		public string FilePath { get; set; }
		public bool FrontCameraUsed { get; set; }
	}
}
