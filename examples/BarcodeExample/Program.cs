using System;
using System.Drawing;
using System.IO;
using DorreVik.WinForms.SSXBarcode4;

/// <summary>
/// Writes a barcode and reads it back, reads the barcodes of an image, or opens the About box,
/// through the SSXBarcode component; with Debug on, the engine logs each job.
/// </summary>
class BarcodeExample
{
    static int Main(string[] args)
    {
        if (args.Length == 0 || (args[0] == "write" && args.Length != 3) || (args[0] == "read" && args.Length != 2))
        {
            Console.WriteLine("usage: BarcodeExample write TYPE VALUE | read IMAGE | about");
            Console.WriteLine("TYPE is a BarcodeType name, e.g. Code39Barcode, Code128Barcode, PDF417Barcode, DataMatrixBarcode");
            return 1;
        }
        using (SSXBarcode barcode = new SSXBarcode())
        {
            barcode.DebugLogFile = Path.Combine(Path.GetTempPath(), "ssxbarcode-example.log");
            barcode.Debug = true;
            if (args[0] == "write")
            {
                Write(barcode, (BarcodeType)Enum.Parse(typeof(BarcodeType), args[1]), args[2]);
            }
            else if (args[0] == "read")
            {
                using (Bitmap bitmap = new Bitmap(args[1]))
                {
                    Print(barcode.reader.Analyze(bitmap));
                }
            }
            else
            {
                barcode.AboutBox();
            }
            Console.WriteLine("Performance: " + barcode.Performance);
            Console.WriteLine("Debug log: " + barcode.DebugLogFile);
        }
        return 0;
    }

    static void Write(SSXBarcode barcode, BarcodeType type, string value)
    {
        WriterBase writer;
        WriterDataMatrix dataMatrix = null;
        WriterPDF417 pdf417 = null;
        if (type == BarcodeType.DataMatrixBarcode)
        {
            writer = dataMatrix = new WriterDataMatrix(barcode);
        }
        else if (type == BarcodeType.PDF417Barcode)
        {
            writer = pdf417 = new WriterPDF417(barcode);
        }
        else
        {
            barcode.writer.BarcodeType = type;
            writer = barcode.writer;
        }
        writer.BarcodeValue = value;
        int handle = writer.Create();
        Console.WriteLine("Created {0}: {1} x {2} pixels, bar width {3}, image handle {4}",
            type, writer.RequiredWidth, writer.RequiredHeight, writer.BarWidth, handle);
        if (dataMatrix != null)
        {
            Console.WriteLine("Rows and columns: " + dataMatrix.RowsAndColumnsCreated);
        }
        if (pdf417 != null)
        {
            Console.WriteLine("Rows {0}, columns {1}, {2}", pdf417.RowsCreated, pdf417.ColumnsCreated, pdf417.ErrorCorrectionLevelUsed);
        }
        Print(barcode.reader.Analyze(handle));
    }

    static void Print(Result[] results)
    {
        Console.WriteLine("Found {0} barcode(s)", results.Length);
        foreach (Result result in results)
        {
            Console.WriteLine("{0} ({1}): \"{2}\", length {3}, area {4}, skew {5}, confidence {6}, valid checksum {7} ({8} chars)",
                result.BarcodeName, result.BarcodeType, result.BarcodeValue, result.Length, result.Area,
                result.Skew, result.Confidence, result.ValidCheckSum, result.NumberCheckSumChars);
        }
    }
}
