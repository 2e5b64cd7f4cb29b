/*
 * Stores four integer edge margins, set either one edge at a time or from a single value copied to
 * all four.
 */
namespace CustomCamera.Android
{
   public class Margins
   {
      public int Left { get; set; }
      public int Top { get; set; }
      public int Right { get; set; }
      public int Bottom { get; set; }

      public Margins(int left, int top, int right, int bottom)
      {
         Left = left;
         Top = top;
         Right = right;
         Bottom = bottom;
      }

      public Margins(int margin)
      {
         Left = margin;
         Top = margin;
         Right = margin;
         Bottom = margin;
      }
   }
}
