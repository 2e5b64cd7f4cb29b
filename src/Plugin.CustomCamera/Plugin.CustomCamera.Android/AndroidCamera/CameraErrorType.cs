/*
 * Lists the kinds of camera failure as fixed integer codes.
 */
namespace CustomCamera.Android
{
    public enum CameraErrorType
    {
        /// <summary>
        /// Zero value, so an unset or default-initialized error type reads as Undefined.
        /// </summary>
        Undefined = 0,
        CameraOpenError = 1,
        PreviewIoError = 2,
        PreviewSizeError = 3,
        StorageError = 4,
        CaptureError = 5,
        Wtf = 6,
        CameraActivityError = 7
    }
}
