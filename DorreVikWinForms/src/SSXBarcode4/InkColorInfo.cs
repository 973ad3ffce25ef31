namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// The ink color
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    public enum InkColorInfo
    {
        /// <summary>
        /// Zero is Unknown, so an unset value never reads as a real colour.
        /// </summary>
        Unknown,
        Black,
        White
    };
}
