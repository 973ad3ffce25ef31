/*
 * Lists the barcode symbologies as an enum whose implicit values count up from UnknownBarcode at 0
 * to DataMatrixBarcode at 25, so inserting or reordering a member changes the number of every
 * member after it.
 */
namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// The barcode type
    /// </summary>
	[System.ComponentModel.BrowsableAttribute(true)]
    public enum BarcodeType
    {
        UnknownBarcode = 0,
        Industry2of5Barcode,
        Interleaved2of5Barcode,
        IATA2of5Barcode,
        DataLogic2of5Barcode,
        Invert2of5Barcode,
        BCDMatrixBarcode,
        Matrix2of5Barcode,
        Code32Barcode,
        Code39Barcode,
        Code39ExtendedBarcode,
        CodabarBarcode,
        Code93Barcode,
        Code93ExtendedBarcode,
        Code128Barcode,
        EAN13Barcode,
        EAN8Barcode,
        UPCABarcode,
        UPCEBarcode,
        Add5Barcode,
        Add2Barcode,
        EAN128Barcode,
        PatchCodeBarcode,
        PostNetBarcode,
        PDF417Barcode,
        DataMatrixBarcode
    };
}
