namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Specifies the read direction(s).
    /// </summary>
	[System.ComponentModel.BrowsableAttribute(true)]
    public enum OrientationInfo
    {
        /// <summary>
        /// Zero is AllOrientations, so the default scans every direction.
        /// </summary>
        AllOrientations,
        Horizontal,
        Vertical
    };
}
