/*
 * Looks up a permission's grant result by its index among the requested permissions.
 */
using Android.Content.PM;
using System.Linq;

namespace CustomCamera.Android
{
   public static class PermissionExtensions
   {
      public static bool IsPermissionGranted(this Permission[] grantResults, string[] permissions, string permission)
      {
         var permissionList = permissions.ToList();
         var permissionIndex = permissionList.IndexOf(permission);
         // Returns false if the name is absent or there are no results; with duplicate names, the
         // first index is used.
         return permissionIndex > -1
             && grantResults.Length > 0
             && grantResults[permissionIndex] == Permission.Granted;
      }
   }
}
