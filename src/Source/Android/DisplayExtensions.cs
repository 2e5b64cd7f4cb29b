/*
 * Converts a density-independent value to pixels with the context's display metrics and truncates
 * fractions.
 */
using Android.Util;

namespace CustomCamera.Android
{
	public static class DisplayExtensions
	{
		public static int DpToPixels(this int dp, global::Android.Content.Context context)
			=> (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, context.Resources.DisplayMetrics);
	}
}
