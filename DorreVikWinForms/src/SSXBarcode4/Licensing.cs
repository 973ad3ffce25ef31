namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// The licence of one SSXBarcode instance, built once the engine is initialised.
    /// </summary>
    public class Licensing
    {
        /// <summary>
        /// Constructs the Licensing object for the engine instance barcodeId.
        /// </summary>
        public Licensing(int barcodeId)
        {
        }
    }
}
