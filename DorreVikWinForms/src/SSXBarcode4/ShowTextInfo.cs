namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Determines if the barcode text is displayed
    /// </summary>
	[System.ComponentModel.BrowsableAttribute(true)]
    public enum ShowTextInfo
    {
        /// <summary>
        /// Zero hides text; each later member shows more.
        /// </summary>
        None = 0,
        Value,
        ValueAndCheckSum,
        All
    };
}
