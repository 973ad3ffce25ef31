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
        /// Result is read-only to callers; fields are filled by FillResult from the engine results
        /// for one reader id and index.
        /// </summary>
        private Rectangle area;
        private Point p1;
        private Point p2;
        private Point p3;
        private Point p4;
        private int skew;
        private int confidence;
        private bool validCheckSum;
        private int numberCheckSumChars;
        private int length;
        private string barcodeValue;
        /// <summary>
        /// The data comes in two forms, chars and bytes, so callers can read raw bytes without a
        /// char conversion.
        /// </summary>
        private char[] barcodeData;
        private byte[] barcodeDataAsByte;
        private string barcodeName;
        /// <summary>
        /// barcodeType keeps the default enum value until FillResult sets it.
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
    }
}
