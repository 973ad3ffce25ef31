using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DorreVik.WinForms.Common;
using DorreVik.WinForms.SSXBarcode4;
using Xunit;

[Collection("WinForms")]
public class SSXBarcodeTests
{
    const string WorkerFile = "DorreVik.Common.SSXBC4.4.0.38.0.ssm";
    static readonly string Data = Path.Combine(Path.GetDirectoryName(typeof(SSXBarcodeTests).Assembly.Location), "data");

    [Fact]
    public void LoadsTheWorkerExtractedFromItsResourceAndDestroysTheEngineOnDispose()
    {
        string extracted = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "DorreVik", "{910C2D68-849A-4857-9D2A-36F0AE455E64}", WorkerFile);
        SSXBarcode barcode = new SSXBarcode();
        Reader reader = barcode.reader;

        MemoryStream resource = new MemoryStream();
        typeof(SSXBarcode).Assembly.GetManifestResourceStream("DorreVik.WinForms.SSXBC4." + WorkerFile).CopyTo(resource);
        Assert.Equal(resource.ToArray(), File.ReadAllBytes(extracted));
        Assert.Contains(extracted, File.ReadAllText("/proc/self/maps"));
        Assert.Equal(100, reader.MaximumBarcodes);

        barcode.Dispose();
        Assert.Throws<InternalErrorException>(() => reader.MaximumBarcodes);
    }

    [Fact]
    public void DebugSettingsRoundTripAndDebugLogsAMeasuredCreate()
    {
        string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
        using (SSXBarcode barcode = new SSXBarcode())
        {
            barcode.DebugLogFile = log;
            barcode.Debug = true;
            barcode.ErrorLevel = ErrorLevelInfo.Detailed;
            Assert.Equal(log, barcode.DebugLogFile);
            Assert.True(barcode.Debug);
            Assert.Equal(ErrorLevelInfo.Detailed, barcode.ErrorLevel);

            barcode.writer.BarcodeValue = "LOG";
            barcode.writer.Create();

            Assert.Matches(@"^Total time: \d+\.\d{3} ms \(create\)$", barcode.Performance);
            Assert.StartsWith("create type 256, 3 bytes result 0", File.ReadAllText(log));
        }
    }

    [Fact]
    public void WriterCreatesABarcodeThatReadsBack()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        {
            Writer writer = barcode.writer;
            Assert.Equal(BarcodeType.Code39Barcode, writer.BarcodeType);
            writer.BarcodeType = BarcodeType.Code128Barcode;
            writer.BarcodeValue = "Hello 128";

            Result[] results = barcode.reader.Analyze(writer.Create());

            Assert.Equal(BarcodeType.Code128Barcode, writer.BarcodeType);
            Assert.Equal(3, writer.BarWidth);
            Result result = Assert.Single(results);
            Assert.Equal(writer.RequiredWidth - 2 * writer.HorizontalWhiteSpace, result.Area.Width);
            Assert.True(writer.RequiredHeight > writer.MinimumBarHeight + 2 * writer.VerticalWhiteSpace);
            Assert.Equal("Hello 128", result.BarcodeValue);
            Assert.Equal(BarcodeType.Code128Barcode, result.BarcodeType);
            Assert.Equal("Code 128", result.BarcodeName);
            Assert.Equal("Hello 128".ToCharArray(), result.BarcodeData);
            Assert.Equal(writer.BarcodeData, result.BarcodeDataAsByte);
            Assert.True(result.ValidCheckSum);
            Assert.Equal(new Point(50, 50), result.Point1);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void LeaveAWriterWithTheFont(Font font)
    {
        Writer writer = new Writer(null);
        writer.TextFont = font;
        writer.OutsideTextFont = font;
    }

    [Fact]
    public void AWriterWithoutAComponentAsksTheEngineAndItsFinalizerLeavesTheCallersFonts()
    {
        InternalErrorException e = Assert.Throws<InternalErrorException>(() => new Writer(null).Create());
        Assert.Contains("barcode engine error", e.Message);

        Font font = new Font("Arial", 12);
        for (int i = 0; i < 3; i++)
        {
            LeaveAWriterWithTheFont(font);
        }
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Assert.NotEqual(IntPtr.Zero, font.ToHfont());
    }

    [Fact]
    public void WriterDataMatrixMakesTheSizeAskedForAndReadsBack()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        {
            WriterDataMatrix writer = new WriterDataMatrix(barcode);
            writer.RowsAndColumns = DataMatrixSizes.Rows16Columns48;
            writer.BarcodeValue = "Data Matrix";

            Result result = Assert.Single(barcode.reader.Analyze(writer.Create()));

            Assert.Equal(DataMatrixSizes.Rows16Columns48, writer.RowsAndColumnsCreated);
            Assert.Equal("Data Matrix", result.BarcodeValue);
            Assert.Equal(BarcodeType.DataMatrixBarcode, result.BarcodeType);
        }
    }

    [Fact]
    public void WriterPDF417MakesTheRowsColumnsAndLevelAskedForAndReadsBack()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        {
            WriterPDF417 writer = new WriterPDF417(barcode);
            writer.Rows = 12;
            writer.Columns = 4;
            writer.ErrorCorrectionLevel = PDF417ErrorCorrectionLevel.ErrorCorrection4;
            writer.BarcodeValue = "PDF417 symbol";

            Result result = Assert.Single(barcode.reader.Analyze(writer.Create()));

            Assert.Equal(12, writer.RowsCreated);
            Assert.Equal(4, writer.ColumnsCreated);
            Assert.Equal(PDF417ErrorCorrectionLevel.ErrorCorrection4, writer.ErrorCorrectionLevelUsed);
            Assert.Equal("PDF417 symbol", result.BarcodeValue);
            Assert.Equal(BarcodeType.PDF417Barcode, result.BarcodeType);
        }
    }

    [Fact]
    public void AFixedSizeImageWidensTheBarsToFitAndRefusesASizeTooSmall()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        {
            Writer writer = barcode.writer;
            writer.BarcodeValue = "WIDE";
            writer.AutoSize = false;
            writer.Width = 1000;
            writer.Height = 400;

            Result result = Assert.Single(barcode.reader.Analyze(writer.Create()));

            Assert.Equal("WIDE", result.BarcodeValue);
            Assert.True(writer.BarWidth > 3);
            Assert.InRange(writer.RequiredWidth, 900, 1000);

            writer.Width = 200;
            InternalErrorException e = Assert.Throws<InternalErrorException>(() => writer.Create());
            Assert.Contains("barcode engine error", e.Message);
        }
    }

    // code128.bmp has the brighter colour first in its palette, datamatrix.png the darker.
    [Theory]
    [InlineData("code128.bmp", "ink-bit-set", BarcodeType.Code128Barcode)]
    [InlineData("datamatrix.png", "black-first", BarcodeType.DataMatrixBarcode)]
    public void ReaderFindsTheBarcodeInA1BitImageOfEitherPaletteOrder(string file, string value, BarcodeType type)
    {
        using (SSXBarcode barcode = new SSXBarcode())
        using (Bitmap bitmap = new Bitmap(Path.Combine(Data, file)))
        {
            Assert.Equal(PixelFormat.Format1bppIndexed, bitmap.PixelFormat);
            Result result = Assert.Single(barcode.reader.Analyze(bitmap));
            Assert.Equal(value, result.BarcodeValue);
            Assert.Equal(type, result.BarcodeType);
        }
    }

    [Fact]
    public void ReaderSettingsLimitWhatIsFound()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        using (Bitmap bitmap = new Bitmap(Path.Combine(Data, "code128.bmp")))
        {
            Reader reader = barcode.reader;
            reader.BarcodeTypes = new[] { BarcodeType.PDF417Barcode, BarcodeType.DataMatrixBarcode, BarcodeType.PDF417Barcode };
            Assert.Equal(new[] { BarcodeType.PDF417Barcode, BarcodeType.DataMatrixBarcode }, reader.BarcodeTypes.Cast<BarcodeType>());
            Assert.Empty(reader.Analyze(bitmap));

            reader.BarcodeTypes = new[] { BarcodeType.Code128Barcode };
            reader.Area = new Rectangle(0, 0, 100, bitmap.Height);
            Assert.Empty(reader.Analyze(bitmap));
            reader.Area = new Rectangle(10, 0, bitmap.Width - 10, bitmap.Height);
            Assert.Equal(20, Assert.Single(reader.Analyze(bitmap)).Point1.X);
        }
    }

    [Fact]
    public void RefusesABitmapThatIsNot1BitAndDataTheSymbologyCannotCarry()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        using (Bitmap bitmap = new Bitmap(50, 50, PixelFormat.Format24bppRgb))
        {
            InternalErrorException e = Assert.Throws<InternalErrorException>(() => barcode.reader.Analyze(bitmap));
            Assert.Contains("9003", e.Message);
            Assert.Contains("1 bit per pixel", e.Message);

            barcode.writer.BarcodeType = BarcodeType.EAN13Barcode;
            barcode.writer.BarcodeValue = "12345ABCDEFG";
            e = Assert.Throws<InternalErrorException>(() => barcode.writer.Create());
            Assert.Contains("barcode engine error", e.Message);
        }
    }

    [Fact]
    public void WritersRefuseSettingsOutOfRange()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        {
            WriterPDF417 pdf417 = new WriterPDF417(barcode);
            Assert.Contains("rows are 3 to 90", Assert.Throws<InternalErrorException>(() => pdf417.Rows = 91).Message);
            Assert.Contains("columns are 1 to 30", Assert.Throws<InternalErrorException>(() => pdf417.Columns = 0).Message);
            Assert.Equal(-1, pdf417.Rows);
            Assert.Contains("CheckSum takes 0 or 1", Assert.Throws<InternalErrorException>(() => barcode.writer.CheckSum = 2).Message);
            InternalErrorException e = Assert.Throws<InternalErrorException>(() => barcode.writer.BarcodeType = BarcodeType.PostNetBarcode);
            Assert.Contains("9005", e.Message);
            Assert.Equal(BarcodeType.Code39Barcode, barcode.writer.BarcodeType);
        }
    }

    [Fact]
    public void AboutBoxShowsTheNameAndVersionAndClosesOnOk()
    {
        using (SSXBarcode barcode = new SSXBarcode())
        {
            string shown = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                AboutBox box = Application.OpenForms.OfType<AboutBox>().FirstOrDefault();
                if (box != null)
                {
                    timer.Stop();
                    shown = string.Join("|", box.Controls.Cast<Control>().Select(c => c.Text));
                    ((Button)box.AcceptButton).PerformClick();
                }
            };
            timer.Start();

            barcode.AboutBox();

            Assert.Equal("SSXBarcode|Version 4.0.38.0|OK", shown);
        }
    }
}
