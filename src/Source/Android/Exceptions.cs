/*
 * Defines parameterless exceptions for an unavailable camera, a denied permission and a
 * cancellation, plus CameraException, which carries an error type and a stack trace supplied by
 * the caller.
 */
using System;

namespace CustomCamera.Android
{
   public class CameraNotAvailableException : System.Exception
   {
      public CameraNotAvailableException() { }
   }

   public class PermissionNotGrantedException : System.Exception
   {
      public PermissionNotGrantedException() { }
   }

   public class CameraCancelledException : System.Exception
   {
      public CameraCancelledException() { }
   }

   public class CameraException : System.Exception
   {
      private readonly string _customStackTrace;

      /// <summary>
      /// Returns the trace passed to the constructor instead of the runtime's trace, so it is null
      /// when none was given.
      /// </summary>
      public override string StackTrace => _customStackTrace;

      public CameraErrorType ErrorType { get; }

      public CameraException(CameraErrorType errorType, string message, string stackTrace = null)
                  : base(message)
      {
         ErrorType = errorType;
         _customStackTrace = stackTrace;
      }
   }
}
