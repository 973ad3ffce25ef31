namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Error correction levels available for the PDF417 2D barcode symbol
    /// </summary>
    public enum PDF417ErrorCorrectionLevel : long
    {
        /// <summary>
        /// Auto is -1 so that ErrorCorrection0 through ErrorCorrection8 take the values 0 to 8,
        /// matching the level numbers.
        /// </summary>
        ErrorCorrectionAuto = -1,
        ErrorCorrection0,              // Error correction level 0. 
        ErrorCorrection1,              // Error correction level 1. 
        ErrorCorrection2,              // Error correction level 2. 
        ErrorCorrection3,              // Error correction level 3. 
        ErrorCorrection4,              // Error correction level 4. 
        ErrorCorrection5,              // Error correction level 5. 
        ErrorCorrection6,              // Error correction level 6. 
        ErrorCorrection7,              // Error correction level 7. 
        ErrorCorrection8              // Error correction level 8. 
    };
}
