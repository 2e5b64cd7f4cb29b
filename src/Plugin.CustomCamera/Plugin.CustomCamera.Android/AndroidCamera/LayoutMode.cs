namespace CustomCamera.Android
{
    /// <summary>
    /// Camera manage preview size mode
    /// </summary>
    public enum LayoutMode
    {
        /// <summary>
        /// Preview size max width , max height  is view size
        /// </summary>
        FitToParent = 0,
        /// <summary>
        /// Auto Calculation preview size, with Aspect Ratio 
        /// </summary>
        NoBlank = 1
    }
}
