namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Determines whether the exceptions thrown in SSXBarcode include a more detailed error message
    /// </summary>
	[System.ComponentModel.BrowsableAttribute(true)]
    public enum ErrorLevelInfo
    {
        /// <summary>
        /// Each later member gives more detail in exception messages.
        /// </summary>
        Production = 0,
        Development,
        Detailed
    };
}
