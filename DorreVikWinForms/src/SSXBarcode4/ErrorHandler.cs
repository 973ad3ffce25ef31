namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Turns an error code from the worker engine, or one raised by the component itself, into an
    /// InternalErrorException whose message names the code.
    /// </summary>
    internal static class ErrorHandler
    {
        internal static void HandleBarcodeError(int errorCode)
        {
            string message;
            switch (errorCode)
            {
                case 9000:
                    message = "the font could not be set";
                    break;
                case 9002:
                    message = "CheckSum takes 0 or 1";
                    break;
                case 9003:
                    message = "Analyze needs a 1 bit per pixel bitmap";
                    break;
                case 9005:
                    message = "that barcode type cannot be written";
                    break;
                case 9101:
                    message = "PDF417 rows are 3 to 90 or -1";
                    break;
                case 9102:
                    message = "PDF417 columns are 1 to 30 or -1";
                    break;
                default:
                    message = "barcode engine error " + errorCode;
                    break;
            }
            throw new InternalErrorException("SSXBarcode error " + errorCode + ": " + message);
        }
    }
}
