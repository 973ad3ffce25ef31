namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// The status of a barcode result
    /// </summary>
	[System.ComponentModel.BrowsableAttribute(true)]
    public enum BarcodeStatus
    {
        /// <summary>
        /// Zero means success; higher values mean worse outcomes.
        /// </summary>
        Status_OK = 0,
        Status_Warning,
        Status_Error
    };
}
