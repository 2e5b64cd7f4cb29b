namespace CustomCamera.Android
{
    /// <summary>
    /// preview orientation  1.default = follow device 2 always portrait 3.always landscape
    /// </summary>
    public enum SurfaceOrientation
    {
        /// <summary>
        /// follow device
        /// </summary>
        Auto = 0,
        /// <summary>
        /// always portrait
        /// </summary>
        Portrait = 1,
        /// <summary>
        /// always landscape
        /// </summary>
        Landscape = 2
    }
}
