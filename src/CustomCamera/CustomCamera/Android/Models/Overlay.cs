/*
 * Pairs an overlay resource identifier with margins built from four edges, from one shared value,
 * or not at all.
 */
namespace CustomCamera.Android
{
   public class Overlay
   {
      public int Resource { get; set; }
      public Margins Margins { get; set; }

      public Overlay(int resource, int marginLeft, int marginTop, int marginRight, int marginBottom)
      {
         Resource = resource;
         Margins = new Margins(marginLeft, marginTop, marginRight, marginBottom);
      }

      /// <summary>
      /// Leaves Margins null, so code reading it must handle an overlay that has no margins.
      /// </summary>
      public Overlay(int resource)
      {
         Resource = resource;
      }

      public Overlay(int resource, int margin)
      {
         Resource = resource;
         Margins = new Margins(margin);
      }
   }
}
