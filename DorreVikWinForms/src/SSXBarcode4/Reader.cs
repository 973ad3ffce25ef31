/*
 * Wraps the barcode-reading half of a native engine instance identified by an integer id. Analyze
 * hands image pixels or a DIB handle to the engine, then builds one Result per barcode found by
 * asking the engine for each result by index. Every property passes straight through to a setting
 * stored in the engine under the same id, with nothing cached on the managed side, so a value read
 * back is whatever the engine holds at that moment. Each native call returns an error code, and
 * any nonzero code goes to ErrorHandler.HandleBarcodeError. BarcodeTypes converts between an array
 * of BarcodeType values and the engine's bit mask, one bit per symbology.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DorreVik.WinForms.SSXBarcode4
{	
	/// <summary>
	/// Reader  
    /// 
    /// There are different types of barcodes. Barcodes are composed of 
    /// different number of chars representing digits or letters. Barcodes can be found in different 
    /// size, orientation, noise, quality, etc...
	/// 
    /// The SSXBarcode API lets you [analyze()] a given DIB and returns a result containing [the barcode 
    /// value] the [location of the barcode] and the [orientation] as well as other parameters. SSXBarcode will 
    /// return all possible barcodes in a given bitmap. For instance, if a solid background images contains 3
    /// datamatrix barcodes and 1 pdf417 barcode, the result will contain a sequence of type [BarcodeType]
    /// and a sequence of [Result]. Reader can detect 25 different barcode symbologies.
	/// </summary>
	public class Reader
	{
        //some private variables
        private int BarcodeId = 0;
        
              
        #region native calls tied to this object

        /// <summary>
        /// Analyze - find the barcodes in the bitmap passed to the method, barcodes can be 
        /// detected from [Industry2of5Barcode] to [Code93ExtendedBarcode]
        ///
        /// Barcodes can be in various orientations throughout a bitmap, the [analyze] 
        /// method will detect and return with all of the barcodes found 
        /// </summary>
        /// <param name="bitmap">1 bit per pixel bitmap</param>
        /// <returns>results - [numberOfCheckSumChars] [validCheckSum] [length] as well as [data] and [value]</returns>
        public Result[] Analyze(Bitmap bitmap)
        {
            int Error = 0;
            // Starts at zero, so the loop below builds an empty array, not null, when the pixel
            // format check fails or no barcode is reported.
            int numberOfBarcodes = 0;

            // Only 1 bit per pixel indexed images are read directly. Any other format is reported
            // as error code 9003 below, and if ErrorHandler returns, the method yields an empty
            // array.
            if ((bitmap.PixelFormat == PixelFormat.Format1bppIndexed))
            {
                // Locks the whole image, from (0,0) across its full width and height, so the
                // engine gets a pointer covering every row.
                Rectangle myArea = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(myArea, System.Drawing.Imaging.ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
                // Passed to the engine as 0 or 1 to say which palette entry is the darker one. It
                // stays 0 unless the palette has exactly two entries.
                int isMinIsBlack = 0;

                //Check to see if the MinIsBlack boolean needs to be set. 
                if (bitmap.Palette.Entries.Length == 2)
                {

                    Color c1 = (Color)bitmap.Palette.Entries.GetValue(0);
                    Color c2 = (Color)bitmap.Palette.Entries.GetValue(1);
                    // If entry 0 is brighter than entry 1, the flag is set to 1. For example, a
                    // palette of {White, Black} has brightness 1.0 against 0.0, while a palette of
                    // {Black, White} leaves the flag at 0.
                    if (c1.GetBrightness() > c2.GetBrightness())
                    {
                        isMinIsBlack = 1;
                    }
                }


                // Stride is passed along with the width because locked rows are padded to a
                // multiple of four bytes. A 100 pixel wide row needs 13 bytes of bits but has a
                // stride of 16. The engine writes the count of barcodes found into
                // numberOfBarcodes.
                Error = WorkerImports.WorkerAnalyzeBarcodeBitmap1bpp(BarcodeId, bitmapData.Height, bitmap.Width, bitmapData.Stride, isMinIsBlack, bitmapData.Scan0, out numberOfBarcodes);

                // The lock is released before the error code is examined, so the bitmap is
                // unlocked whether or not ErrorHandler returns.
                bitmap.UnlockBits(bitmapData);

                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
            else
            {
                ErrorHandler.HandleBarcodeError(9003);
            }

            // Builds one Result per barcode the engine reported. Each FillResult queries the
            // engine by this instance's id and the index i, so the array is built right after the
            // analyze call whose results it reads.
            Result[] res = new Result[numberOfBarcodes];
            for (int i = 0; i < numberOfBarcodes; i++)
            {
                Result myresult = new Result();
                myresult.FillResult(BarcodeId, i);
                res.SetValue(myresult, i);
            }

            return res;
        }





        /// <summary>
        /// Takes a DIB handle as an integer and passes it straight to the engine. There is no pixel
        /// format check and no locking on the managed side.
        /// </summary>
        public Result[] Analyze(Int32 hDIB)
        {
            int Error = 0;
            int numberOfBarcodes = 0;
            Error = WorkerImports.WorkerAnalyzeBarcode(BarcodeId, hDIB, out numberOfBarcodes);
            if (Error != 0)
            {
                ErrorHandler.HandleBarcodeError(Error);
            }

            // Same construction as in the Bitmap overload: a count of zero yields an empty array
            // rather than null.
            Result[] res = new Result[numberOfBarcodes];
            for (int i = 0; i < numberOfBarcodes; i++)
            {
                Result myresult = new Result();
                myresult.FillResult(BarcodeId, i);
                res.SetValue(myresult, i);
            }

            return res;
        }
        #endregion

        #region getters and setters
        /// <summary>
        /// AppendCheckSum - Sets a flag 
        /// </summary>
        public bool AppendCheckSum
        {
            get
            {
                int Error = 0;
                int append = 0;
                // The engine stores the flag as an int, and Convert.ToBoolean turns any nonzero
                // value into true.
                Error = WorkerImports.WorkerGetAppendCheckSum(BarcodeId, out append);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                return System.Convert.ToBoolean(append);
            }
            set
            {
                int Error = 0;
                // Convert.ToInt32 sends true as 1 and false as 0.
                Error = WorkerImports.WorkerSetAppendCheckSum(BarcodeId, System.Convert.ToInt32(value));
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        }

        /// <summary>
        /// MaximumBarcodes - Specifies the maximum number of barcodes to search for
        /// </summary>
        public int MaximumBarcodes
        {
            get
            {
                int Error = 0;
                int max = 0;
                // The value is read from and written to the engine as given. Any range check is
                // left to the engine.
                Error = WorkerImports.WorkerGetMaximumBarcodes(BarcodeId, out max);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                return max;
            }
            set
            {
                int Error = 0;
                Error = WorkerImports.WorkerSetMaximumBarcodes(BarcodeId, value);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        }

        /// <summary>
        /// InkColor - barcode ink color setter and getter
        /// </summary>
        public InkColorInfo InkColor
        {
            get
            {
                int Error = 0;
                int ink = 0;
                Error = WorkerImports.WorkerGetInkColor(BarcodeId, out ink);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                // The engine's integer is cast to InkColorInfo without checking that it names a
                // defined member.
                return (InkColorInfo)ink;
            }
            set
            {
                int Error = 0;
                // Convert.ToInt32 on the enum sends its underlying number.
                Error = WorkerImports.WorkerSetInkColor(BarcodeId, System.Convert.ToInt32(value));
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        }

        /// <summary>
        /// IncludeControlCharacters - specifies whether the barcode data value may include non-printable control characters
        /// </summary>
        public bool IncludeControlCharacters
        {
            get
            {
                int Error = 0;
                int Include = 0;
                Error = WorkerImports.WorkerGetIncludeControlCharacters(BarcodeId, out Include);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                // Nonzero from the engine means control characters are included.
                return System.Convert.ToBoolean(Include);
            }
            set
            {
                int Error = 0;
                Error = WorkerImports.WorkerSetIncludeControlCharacters(BarcodeId, System.Convert.ToInt32(value));
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        }

        /// <summary>
        /// Orientation - specifies the barcode orientation (left to right, right to left, bottom to top, top to bottom)
        /// </summary>
        public OrientationInfo Orientation
        {
            get
            {
                int Error = 0;
                int ori = 0;
                Error = WorkerImports.WorkerGetOrientation(BarcodeId, out ori);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                // Like InkColor, the raw int is cast to OrientationInfo unchecked.
                return (OrientationInfo)ori;
            }
            set
            {
                int Error = 0;
                Error = WorkerImports.WorkerSetOrientation(BarcodeId, System.Convert.ToInt32(value));
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        }
        /// <summary>
        /// ReturnPossibleBarcodes - returns all possible barcodes
        /// </summary>
        public bool ReturnPossibleBarcodes
        {
            get
            {
                int Error = 0;
                int possibleBarcodes = 0;
                Error = WorkerImports.WorkerGetReturnPossibleBarcodes(BarcodeId, out possibleBarcodes);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                // Any nonzero value from the engine reads as true.
                return System.Convert.ToBoolean(possibleBarcodes);
            }
            set
            {
                int Error = 0;
                Error = WorkerImports.WorkerSetReturnPossibleBarcodes(BarcodeId, System.Convert.ToInt32(value));
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        }

        /// <summary>
        /// Area - the area of the image where the barcodes are located
        /// </summary>
        public Rectangle Area
        {
            get
            {
                int Error = 0;
                int opX = 0;
                int opY = 0;
                int opWidth = 0;
                int opHeight = 0;
                // The four out values arrive separately and are packed into a Rectangle as x, y,
                // width and height.
                Error = WorkerImports.WorkerGetArea(BarcodeId, out opX, out opY, out opWidth, out opHeight);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                return new Rectangle(opX, opY, opWidth, opHeight);
            }
            set
            {
                int Error = 0;
                // The Rectangle is split back into its four fields. No check is made here that it
                // lies inside any image.
                Error = WorkerImports.WorkerSetArea(BarcodeId, value.X, value.Y, value.Width, value.Height);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        }


        /// <summary>
        /// BarcodeTypes - specifies the types of barcodes to include in the search
        /// </summary>
        public System.Array BarcodeTypes
        {
            get
            {
                int Error = 0;
                int possible = 0;
                int i = 0;
                int found = 0;
                // The engine returns one int in which bit i, worth 2 to the power i, enables one
                // symbology.
                Error = WorkerImports.WorkerGetBarcodeTypes(BarcodeId, out possible);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
                //defaults to 32 possible barcode types
                System.Array barcodeTypes = new BarcodeType[32];

                // the barcode types are bit flags, check if the bits are set and set the array accordingly
                for (i = 0; i < barcodeTypes.Length; i++)
                {
                    // Masking leaves either 0 or exactly the bit 2^i, so at most one case matches
                    // per pass, and set bits from 25 to 30 match no case and are dropped. For
                    // possible = 2305 (1 + 256 + 2048), the loop fills Industry2of5Barcode,
                    // Code39Barcode and Code128Barcode into slots 0, 1 and 2 in bit order, giving
                    // found = 3.
                    switch (possible & (int)Math.Pow(2, i))
                    {
                        case 1:
                            // found is both the count so far and the next free slot, so enabled
                            // types are packed to the front of the 32-slot array.
                            barcodeTypes.SetValue(BarcodeType.Industry2of5Barcode, found);
                            found++;
                            break;
                        case 2:
                            barcodeTypes.SetValue(BarcodeType.Interleaved2of5Barcode, found);
                            found++;
                            break;
                        case 4:
                            barcodeTypes.SetValue(BarcodeType.IATA2of5Barcode, found);
                            found++;
                            break;
                        case 8:
                            barcodeTypes.SetValue(BarcodeType.DataLogic2of5Barcode, found);
                            found++;
                            break;
                        case 16:
                            barcodeTypes.SetValue(BarcodeType.Invert2of5Barcode, found);
                            found++;
                            break;
                        case 32:
                            barcodeTypes.SetValue(BarcodeType.BCDMatrixBarcode, found);
                            found++;
                            break;
                        case 64:
                            barcodeTypes.SetValue(BarcodeType.Matrix2of5Barcode, found);
                            found++;
                            break;
                        case 128:
                            barcodeTypes.SetValue(BarcodeType.Code32Barcode, found);
                            found++;
                            break;
                        case 256:
                            barcodeTypes.SetValue(BarcodeType.Code39Barcode, found);
                            found++;
                            break;
                        case 512:
                            barcodeTypes.SetValue(BarcodeType.CodabarBarcode, found);
                            found++;
                            break;
                        case 1024:
                            barcodeTypes.SetValue(BarcodeType.Code93Barcode, found);
                            found++;
                            break;
                        case 2048:
                            barcodeTypes.SetValue(BarcodeType.Code128Barcode, found);
                            found++;
                            break;
                        case 4096:
                            barcodeTypes.SetValue(BarcodeType.EAN13Barcode, found);
                            found++;
                            break;
                        case 8192:
                            barcodeTypes.SetValue(BarcodeType.EAN8Barcode, found);
                            found++;
                            break;
                        case 16384:
                            barcodeTypes.SetValue(BarcodeType.UPCABarcode, found);
                            found++;
                            break;
                        case 32768:
                            barcodeTypes.SetValue(BarcodeType.UPCEBarcode, found);
                            found++;
                            break;
                        case 65536:
                            barcodeTypes.SetValue(BarcodeType.Add5Barcode, found);
                            found++;
                            break;
                        case 131072:
                            barcodeTypes.SetValue(BarcodeType.Add2Barcode, found);
                            found++;
                            break;
                        case 262144:
                            barcodeTypes.SetValue(BarcodeType.EAN128Barcode, found);
                            found++;
                            break;
                        case 524288:
                            barcodeTypes.SetValue(BarcodeType.PatchCodeBarcode, found);
                            found++;
                            break;
                        case 1048576:
                            barcodeTypes.SetValue(BarcodeType.PostNetBarcode, found);
                            found++;
                            break;
                        case 2097152:
                            barcodeTypes.SetValue(BarcodeType.PDF417Barcode, found);
                            found++;
                            break;
                        case 4194304:
                            barcodeTypes.SetValue(BarcodeType.DataMatrixBarcode, found);
                            found++;
                            break;
                        case 8388608:
                            barcodeTypes.SetValue(BarcodeType.Code39ExtendedBarcode, found);
                            found++;
                            break;
                        case 16777216:
                            barcodeTypes.SetValue(BarcodeType.Code93ExtendedBarcode, found);
                            found++;
                            break;
                    }
                }
                //if the barcodeTypes is empty, return BarcodeType.UnknownBarcode
                if (found == 0)
                {
                    // With no known bit set, for example possible = 0, the property returns a
                    // one-element array holding UnknownBarcode rather than an empty one.
                    barcodeTypes.SetValue(BarcodeType.UnknownBarcode, 0);
                    found = 1;
                }
                //put it into a new array of exact lenght of barcodetypes list
                Array newTypes = new BarcodeType[found];
                // Copies only the filled slots, so the returned length equals the number of
                // enabled types, which is at most 25.
                Array.Copy(barcodeTypes, 0, newTypes, 0, found);
                return newTypes;
            }
            set
            {
                int Error = 0;
                int barcodes = 0;
                // GetLength(0) reads only the first dimension, so value is walked as a
                // one-dimensional list of BarcodeType values.
                int size = value.GetLength(0);
                for (int i = 0; i < size; i++)
                {
                    BarcodeType p = (BarcodeType)value.GetValue(i);
                    // A type listed again adds nothing more, so its bit is added once.
                    if (Array.IndexOf(value, value.GetValue(i)) < i)
                    {
                        continue;
                    }
                    #region switch
                    // Each type adds its own bit to the mask, mirroring the getter's table. Types
                    // with no case, such as UnknownBarcode, add nothing. For {Code39Barcode,
                    // Code128Barcode, Code39Barcode}, the repeat is skipped and barcodes = 256 +
                    // 2048 = 2304.
                    switch (p)
                    {
                        case BarcodeType.Industry2of5Barcode:
                            barcodes += 1;
                            break;
                        case BarcodeType.Interleaved2of5Barcode:
                            barcodes += 2;
                            break;
                        case BarcodeType.IATA2of5Barcode:
                            barcodes += 4;
                            break;
                        case BarcodeType.DataLogic2of5Barcode:
                            barcodes += 8;
                            break;
                        case BarcodeType.Invert2of5Barcode:
                            barcodes += 16;
                            break;
                        case BarcodeType.BCDMatrixBarcode:
                            barcodes += 32;
                            break;
                        case BarcodeType.Matrix2of5Barcode:
                            barcodes += 64;
                            break;
                        case BarcodeType.Code32Barcode:
                            barcodes += 128;
                            break;
                        case BarcodeType.Code39Barcode:
                            barcodes += 256;
                            break;
                        case BarcodeType.CodabarBarcode:
                            barcodes += 512;
                            break;
                        case BarcodeType.Code93Barcode:
                            barcodes += 1024;
                            break;
                        case BarcodeType.Code128Barcode:
                            barcodes += 2048;
                            break;
                        case BarcodeType.EAN13Barcode:
                            barcodes += 4096;
                            break;
                        case BarcodeType.EAN8Barcode:
                            barcodes += 8192;
                            break;
                        case BarcodeType.UPCABarcode:
                            barcodes += 16384;
                            break;
                        case BarcodeType.UPCEBarcode:
                            barcodes += 32768;
                            break;
                        case BarcodeType.Add5Barcode:
                            barcodes += 65536;
                            break;
                        case BarcodeType.Add2Barcode:
                            barcodes += 131072;
                            break;
                        case BarcodeType.EAN128Barcode:
                            barcodes += 262144;
                            break;
                        case BarcodeType.PatchCodeBarcode:
                            barcodes += 524288;
                            break;
                        case BarcodeType.PostNetBarcode:
                            barcodes += 1048576;
                            break;
                        case BarcodeType.PDF417Barcode:
                            barcodes += 2097152;
                            break;
                        case BarcodeType.DataMatrixBarcode:
                            barcodes += 4194304;
                            break;
                        case BarcodeType.Code39ExtendedBarcode:
                            barcodes += 8388608;
                            break;
                        case BarcodeType.Code93ExtendedBarcode:
                            barcodes += 16777216;
                            break;
                        default:
                            break;
                    }
                    #endregion
                }
                // The whole mask is sent in one call, so an empty array sends a mask of 0.
                Error = WorkerImports.WorkerSetBarcodeTypes(BarcodeId, barcodes);
                if (Error != 0)
                {
                    ErrorHandler.HandleBarcodeError(Error);
                }
            }
        } 

        
     
        #endregion
		#region CPU Optimization Property
		/// <summary>
		/// Allows the user to turn this property on or off.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public bool CPUOptimizationEnabled
		{
			get
			{
				int Error = 0;
				int CPUOptimize = 0;
				// Uses the same int-to-bool round trip as the other flags. EditorBrowsable
				// Advanced hides the property from IntelliSense when advanced members are filtered
				// out.
				Error = WorkerImports.WorkerGetCPUOptimizationEnabled(BarcodeId, out CPUOptimize);
				if (Error != 0)
				{
					ErrorHandler.HandleBarcodeError(Error);
				}
				return System.Convert.ToBoolean(CPUOptimize);
			}
			set
			{
				int Error = 0;
				Error = WorkerImports.WorkerSetCPUOptimizationEnabled(BarcodeId, System.Convert.ToInt32(value));
				if (Error != 0)
				{
					ErrorHandler.HandleBarcodeError(Error);
				}
			}
		}
		#endregion
        /// <summary>
        /// Reader - the constructor
        /// </summary>
        /// <param name="instanceID"></param>
        public Reader(int instanceID)
        {
            // The Reader keeps only this id and releases nothing. In SSXBarcode the id comes from
            // WorkerInitialize, and WorkerDestroy is called for it in SSXBarcode's Dispose.
            BarcodeId = instanceID;
        }






	}
}
