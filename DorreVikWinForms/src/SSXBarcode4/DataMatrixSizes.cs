/*
 * Lists Data Matrix symbol sizes as long values in which each fixed size packs its row count times
 * 256 plus its column count, for example 8 * 256 + 18 = 2066 for Rows8Columns18 and 10 * 256 + 10
 * = 2570 for Rows10Columns10.
 */
namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Size options for the Data Matrix 2D barcode symbol.
    /// </summary>
    public enum DataMatrixSizes : long
    {
        /// <summary>
        /// -1 is the only member that does not follow the rows * 256 + columns packing.
        /// </summary>
        AutoRowsAndColumns = -1,
        Rows10Columns10 = 2570,
        Rows12Columns12 = 3084,
        Rows14Columns14 = 3598,
        Rows16Columns16 = 4112,
        Rows18Columns18 = 4626,
        Rows20Columns20 = 5140,
        Rows22Columns22 = 5654,
        Rows24Columns24 = 6168,
        Rows26Columns26 = 6682,
        Rows32Columns32 = 8224,
        Rows36Columns36 = 9252,
        Rows40Columns40 = 10280,
        Rows44Columns44 = 11308,
        Rows48Columns48 = 12336,
        Rows52Columns52 = 13364,
        Rows64Columns64 = 16448,
        Rows72Columns72 = 18504,
        Rows80Columns80 = 20560,
        Rows88Columns88 = 22616,
        Rows96Columns96 = 24672,
        Rows104Columns104 = 26728,
        Rows120Columns120 = 30840,
        Rows132Columns132 = 33924,
        Rows144Columns144 = 37008,
        Rows8Columns18 = 2066,
        Rows8Columns32 = 2080,
        Rows12Columns26 = 3098,
        Rows12Columns36 = 3108,
        Rows16Columns36 = 4132,
        Rows16Columns48 = 4144
    };
}
