namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Identifies the license being used
    /// </summary>
    public enum LicenseChoice : int
    {
        /// <summary>
        /// Explicit values; higher numbers are the larger editions.
        /// </summary>
        BasicEdition = 0,
        StandardEdition = 1,
        ProfessionalEdition = 2,
        ProfessionalPlus2DWriteEdition = 3
    };
}
