/*
 * Holds the data for one barcode found by Reader.Analyze. FillResult pulls each item from the
 * engine by instance id and result index, using one native call per item and two per data
 * position, and stores it in private fields that the properties only return. A Result built with
 * the public constructor and never filled keeps default values, with null strings and arrays. Each
 * nonzero return code goes to ErrorHandler.HandleBarcodeError, and if that handler returns,
 * filling continues with the next item.
 */
using System.Drawing;

namespace DorreVik.WinForms.SSXBarcode4
{
	/// <summary>
	/// Result
    /// 
    /// Abstract: contains all of the results of detected barcode(s)
	/// </summary>
	public class Result 
	{
        /// <summary>
        /// Set from the engine's x, y, width and height for this result.
        /// </summary>
        private Rectangle area;
        /// <summary>
        /// p1 to p4 are four points the engine reports for the result, each read by its own call.
        /// </summary>
        private Point p1;
        private Point p2;
        private Point p3;
        private Point p4;
        private int skew;
        private int confidence;
        /// <summary>
        /// Nonzero from the engine becomes true when FillResult converts it.
        /// </summary>
        private bool validCheckSum;
        private int numberCheckSumChars;
        private int length;
        private string barcodeValue;
        /// <summary>
        /// barcodeData and barcodeDataAsByte both get Length elements, one char and one byte per
        /// position, filled by separate engine calls.
        /// </summary>
        private char[] barcodeData;
        private byte[] barcodeDataAsByte;
        private string barcodeName;
        /// <summary>
        /// Holds the raw engine number cast to BarcodeType, with no check that it names a defined
        /// member.
        /// </summary>
        private BarcodeType barcodeType;
             
        
		/// <summary>
		/// Area
		/// </summary>
        public Rectangle Area
		{
			get
			{
                return area;
                }
		}

        /// <summary>
        /// Point1
        /// </summary>
        public Point Point1
        {
            get
            {
                return p1;
            }
        }
        /// <summary>
        /// Point2
        /// </summary>
        public Point Point2
        {
            get
            {
                return p2;
            }
        }

        /// <summary>
        /// Point3
        /// </summary>
        public Point Point3
        {
            get
            {
                return p3;
            }
        }

        /// <summary>
        /// Point4
        /// </summary>
        public Point Point4
        {
            get
            {
                return p4;
            }
        }

        /// <summary>
        /// Skew
        /// </summary>
        public int Skew
        {
            get
            {
                return skew;
            }
        }

        /// <summary>
        /// Confidence
        /// </summary>
        public int Confidence
        {
            get
            {
                return confidence;
            }
        }

        /// <summary>
        /// validCheckSUm
        /// </summary>
        public bool ValidCheckSum
        {
            get
            {
                return validCheckSum;
            }
        }

        /// <summary>
        ///  NumberCheckSumChars
        /// </summary>
        public int NumberCheckSumChars
        {
            get
            {
                return numberCheckSumChars;
                }
        }

        /// <summary>
        /// Length
        /// </summary>
        public int Length
        {
            get
            {
                return length;
            }
        }

        /// <summary>
        /// BarcodeValue
        /// </summary>
        public string BarcodeValue
        {
            get
            {
                return barcodeValue;
            }
        }

        /// <summary>
        ///  BarcodeData 
        /// </summary>
        public char[] BarcodeData
        {
            get
            {
                return barcodeData;
            }
        }
        /// <summary>
        /// BarcodeDataAsByte
        /// </summary>
        public byte[]BarcodeDataAsByte
        {
            get
            {
                return barcodeDataAsByte;
            }
        }
        /// <summary>
        /// BarcodeName
        /// </summary>
        public string BarcodeName
        {
            get
            {
                return barcodeName;
            }
        }

        /// <summary>
        /// BarcodeType enumerated
        /// </summary>
        public BarcodeType BarcodeType
        {
            get
            {
                return barcodeType;
            }
        }

        /// <summary>
        /// Default empty constructor
        /// </summary>
        public Result()
        {
        }

        /// <summary>
        /// Fills every field from the engine's results of the last Analyze on barcodeId, for the
        /// result at resultIndex.
        /// </summary>
        internal void FillResult(int barcodeId, int resultIndex)
        {
            // x, y, w and h are reused by the area call and all four point calls, and value by the
            // checksum and type calls. Each is copied into a field before the next call overwrites
            // it.
            int iRet, x, y, w, h, value;

            iRet = WorkerImports.WorkerGetResultArea(barcodeId, resultIndex, out x, out y, out w, out h);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }
            area = new Rectangle(x, y, w, h);

            iRet = WorkerImports.WorkerGetResultPoint1(barcodeId, resultIndex, out x, out y);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }
            p1 = new Point(x, y);

            iRet = WorkerImports.WorkerGetResultPoint2(barcodeId, resultIndex, out x, out y);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }
            p2 = new Point(x, y);

            iRet = WorkerImports.WorkerGetResultPoint3(barcodeId, resultIndex, out x, out y);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }
            p3 = new Point(x, y);

            iRet = WorkerImports.WorkerGetResultPoint4(barcodeId, resultIndex, out x, out y);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }
            p4 = new Point(x, y);

            // skew, confidence and the counts below are written by the engine straight into the
            // fields through out.
            iRet = WorkerImports.WorkerGetResultSkew(barcodeId, resultIndex, out skew);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }

            iRet = WorkerImports.WorkerGetResultConfidence(barcodeId, resultIndex, out confidence);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }

            iRet = WorkerImports.WorkerGetResultValidCheckSum(barcodeId, resultIndex, out value);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }
            // Any nonzero int from the engine counts as a valid checksum.
            validCheckSum = System.Convert.ToBoolean(value);

            iRet = WorkerImports.WorkerGetResultNumberCheckSumChars(barcodeId, resultIndex, out numberCheckSumChars);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }

            // Length must be read before the data loop, since it sizes both arrays.
            iRet = WorkerImports.WorkerGetResultLength(barcodeId, resultIndex, out length);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }

            // Initialized because a ref argument must be assigned before the call; the engine then
            // writes the decoded text into it.
            barcodeValue = "";
            iRet = WorkerImports.WorkerGetResultValue(barcodeId, resultIndex, ref barcodeValue);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }

            barcodeName = "";
            iRet = WorkerImports.WorkerGetResultName(barcodeId, resultIndex, ref barcodeName);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }

            // The engine gives the BarcodeType enum's own number.
            iRet = WorkerImports.WorkerGetResultType(barcodeId, resultIndex, out value);
            if (iRet != 0)
            {
                ErrorHandler.HandleBarcodeError(iRet);
            }
            barcodeType = (BarcodeType)value;

            // A length of 0 gives two empty arrays and skips the loop. A negative length makes the
            // allocation throw OverflowException.
            barcodeData = new char[length];
            barcodeDataAsByte = new byte[length];
            for (int i = 0; i < length; i++)
            {
                // Each position i is fetched separately, first as a char and then as a byte, and
                // written straight into its array slot through out.
                iRet = WorkerImports.WorkerGetResultData(barcodeId, resultIndex, i, out barcodeData[i]);
                if (iRet != 0)
                {
                    ErrorHandler.HandleBarcodeError(iRet);
                }

                iRet = WorkerImports.WorkerGetResultDataAsByte(barcodeId, resultIndex, i, out barcodeDataAsByte[i]);
                if (iRet != 0)
                {
                    ErrorHandler.HandleBarcodeError(iRet);
                }
            }
        }
    }
}
