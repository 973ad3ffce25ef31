/*
 * Holds the requested row count, column count and error correction level for a PDF417 symbol and
 * exchanges them with a native worker addressed by BarcodeId. LoadWriterParameters sends these
 * three values after the base class loads its own parameters. GetWriterResults runs after the base
 * reads its results and fetches the columns, rows and level the worker actually produced.
 * RowsCreated, ColumnsCreated and ErrorCorrectionLevelUsed change only in that method.
 */
namespace DorreVik.WinForms.SSXBarcode4
{
    /// <summary>
    /// Writes PDF417 2D barcode symbols
    /// </summary>
    public class WriterPDF417 : WriterBase
    {
        private int rows;
        private int columns;
        private PDF417ErrorCorrectionLevel errorCorrectionLevel;
        private int[] fileID;
        private int rowsCreated;
        private int columnsCreated;
        /// <summary>
        /// The constructor does not set this, so before GetWriterResults succeeds it holds the enum
        /// default 0, which is ErrorCorrection0 rather than ErrorCorrectionAuto.
        /// </summary>
        private PDF417ErrorCorrectionLevel errorCorrectionLevelUsed;

        public WriterPDF417(SSXBarcode aBCParent) : base(aBCParent)
        {
            rows = -1;
            columns = -1;
            errorCorrectionLevel = PDF417ErrorCorrectionLevel.ErrorCorrectionAuto;
            fileID = new int[1];
            fileID[0] = 0;
            rowsCreated = 0;
            columnsCreated = 0;
        }

        /// <summary>
        /// Number of rows to create (3 to 90), or -1 for automatic
        /// </summary>
        public int Rows
        {
            get { return rows; }
            set
            {
                // Accepts 3 through 90 or -1, so 2 and 91 are rejected; a rejected value leaves
                // rows unchanged and goes to the error handler as code 9101.
                if ((value >= 3 && value <= 90) || value == -1)
                {
                    rows = value;
                    return;
                }
                ErrorHandler.HandleBarcodeError(9101);
            }
        }

        /// <summary>
        /// Number of columns to create (1 to 30), or -1 for automatic
        /// </summary>
        public int Columns
        {
            get { return columns; }
            set
            {
                // Zero is rejected here even though -1 is allowed; a rejected value keeps the old
                // column count and is reported as code 9102.
                if ((value > 0 && value <= 30) || value == -1)
                {
                    columns = value;
                    return;
                }
                ErrorHandler.HandleBarcodeError(9102);
            }
        }

        public PDF417ErrorCorrectionLevel ErrorCorrectionLevel
        {
            get { return errorCorrectionLevel; }
            set { errorCorrectionLevel = value; }
        }

        public int RowsCreated
        {
            get { return rowsCreated; }
        }

        public int ColumnsCreated
        {
            get { return columnsCreated; }
        }

        public PDF417ErrorCorrectionLevel ErrorCorrectionLevelUsed
        {
            get { return errorCorrectionLevelUsed; }
        }

        protected internal override void LoadWriterParameters()
        {
            workerBarcodeType = 2097152;
            base.LoadWriterParameters();

            // Each worker call returns 0 on success; a nonzero code goes to the error handler, and
            // the next setting is still sent if the handler returns.
            int result = WorkerImports.WorkerSetMakeBarcode2DRows(BarcodeId, rows);
            if (result != 0)
            {
                ErrorHandler.HandleBarcodeError(result);
            }
            result = WorkerImports.WorkerSetMakeBarcode2DColumns(BarcodeId, columns);
            if (result != 0)
            {
                ErrorHandler.HandleBarcodeError(result);
            }
            // The enum is cast to int, so ErrorCorrectionAuto is sent as -1.
            result = WorkerImports.WorkerSetMakeBarcodeErrorCorrectionLevel(BarcodeId, (int)errorCorrectionLevel);
            if (result != 0)
            {
                ErrorHandler.HandleBarcodeError(result);
            }
        }

        protected internal override void GetWriterResults()
        {
            base.GetWriterResults();

            int result = WorkerImports.WorkerGetMakeBarcode2DColumnsCreated(BarcodeId, out columnsCreated);
            if (result != 0)
            {
                ErrorHandler.HandleBarcodeError(result);
            }
            result = WorkerImports.WorkerGetMakeBarcode2DRowsCreated(BarcodeId, out rowsCreated);
            if (result != 0)
            {
                ErrorHandler.HandleBarcodeError(result);
            }
            int levelUsed;
            result = WorkerImports.WorkerGetMakeBarcodeErrorCorrectionLevelUsed(BarcodeId, out levelUsed);
            if (result != 0)
            {
                ErrorHandler.HandleBarcodeError(result);
                // Returning here skips the cast below, so errorCorrectionLevelUsed keeps its
                // previous value.
                return;
            }
            errorCorrectionLevelUsed = (PDF417ErrorCorrectionLevel)levelUsed;
        }
    }
}
