using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace DorreVik.WinForms.SSXBarcode4
{
	//*************************************************************

	/// <summary>
	/// WriterBase class.
	/// </summary>
	public class WriterBase : IDisposable
	{
		private Font textFont;
		private Font outsideTextFont;
		private bool adjustBarWidth;
		private bool autoSize;
		private ShowTextInfo showText;
		private bool checkSum;
		private int textNotchPercent;
		private int horizontalWhiteSpace;
		private int verticalWhiteSpace;
		private int horizontalTextGap;
		private int verticalTextGap;
		private int outsideVerticalTextOffset;
		private int minimumBarHeight;
		private int mininumBarWidth;
		private int height;
		private int width;
		private byte[] barcodeData;
		protected int workerBarcodeType;
		private BarcodeType barcodeType;
		private int barWidth;
		private int requiredHeight;
		private int requiredWidth;
		protected SSXBarcode BCParent;

		[DllImport("GDI32.dll")]
		private static extern bool DeleteObject(IntPtr objectHandle);

		/// <summary>
		/// Identifies this barcode to the worker. A writer without a parent uses id 0.
		/// </summary>
		protected int BarcodeId
		{
			get 
			{
				if (BCParent != null)
				{
					return BCParent.BarcodeId;
				}

				return 0;
			}
		}

		/// <summary>
		/// Initializes values of BarcodeWriter values to their defaults.
		/// </summary>
		private void InitializeValues()
		{
			// Defaults: 600 x 600 pixels, 50-pixel white space on each axis, thin bars at least 3
			// pixels, Code 39 (worker code 256), and empty data.
			textFont = new Font("Arial", 16);
			outsideTextFont = new Font("Arial", 16);
			adjustBarWidth = true;
			autoSize = true;
			showText = ShowTextInfo.All;
			checkSum = false;
			textNotchPercent = 10;
			horizontalWhiteSpace = 50;
			verticalWhiteSpace = 50;
			horizontalTextGap = 5;
			verticalTextGap = 0;
			outsideVerticalTextOffset = 0;
			minimumBarHeight = 100;
			mininumBarWidth = 3;
			height = 600;
			width = 600;
			barWidth = 0;
			requiredHeight = 0;
			requiredWidth = 0;
			barcodeData = new byte[0];
			workerBarcodeType = 256; //Code39Barcode is the default
			barcodeType = BarcodeType.Code39Barcode;
		}

		public WriterBase(SSXBarcode aBCParent)
		{
			BCParent = aBCParent;
			InitializeValues();
		}
            
		#region Dispose interface

		~WriterBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// Suppressed before cleanup so the finalizer never runs a second Dispose. The disposed
		/// flag also makes repeat calls do nothing.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		private bool disposed = false; //Flag to detect redundant calls

		//Disposes managed and unmanaged resources
		protected void Dispose(bool disposing)
		{
			if (!disposed) //Cannot allow redundant calls because will release unmanaged resources in indetermined order
			{
				try
				{	//Release managed resources
					// Fonts are managed objects and are only touched when called from Dispose, not
					// from the finalizer, where they may already be finalized.
					if (disposing)
					{
						textFont.Dispose();
						outsideTextFont.Dispose();
					}

				}
				finally
				{	//Set this flag to account for redundant calls not caught above
					disposed = true;
				}
			}
		}
		#endregion

		/// <summary>
		/// Helper function that loads all of the worker parameters.
		/// </summary>
		protected internal virtual void LoadWriterParameters()
		{
			int iRet, iCheckSum;

			// ToHfont creates a new GDI font on each call. It is deleted after the worker call so
			// repeated Create calls do not pile up GDI handles.
			IntPtr hFont = TextFont.ToHfont();

			iRet = WorkerImports.WorkerSetTextFont(BarcodeId, hFont);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}
			DeleteObject(hFont);

			hFont = outsideTextFont.ToHfont();

			iRet = WorkerImports.WorkerSetOutsideTextFont(BarcodeId, hFont);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}
			DeleteObject(hFont);

			// Convert.ToInt32 maps true to 1 and false to 0, which are the flag values the worker
			// expects.
			iRet = WorkerImports.WorkerSetAdjustBarWidth(BarcodeId, Convert.ToInt32(adjustBarWidth));
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetAutoSize(BarcodeId, Convert.ToInt32(autoSize));
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetShowText(BarcodeId, (int)showText);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			if(checkSum)
			{
				iCheckSum = 1;
			}
			else
			{
				iCheckSum = 0;
			}
			iRet = WorkerImports.WorkerSetCheckSum(BarcodeId, iCheckSum);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetTextNotchPercent(BarcodeId, textNotchPercent);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetHorizontalWhiteSpace(BarcodeId, horizontalWhiteSpace);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetVerticalWhiteSpace(BarcodeId, verticalWhiteSpace);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetHorizontalTextGap(BarcodeId, horizontalTextGap);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetVerticalTextGap(BarcodeId,  verticalTextGap);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetOutsideVerticalTextOffset(BarcodeId, outsideVerticalTextOffset);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetMinimumBarHeight(BarcodeId, minimumBarHeight);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetMinimumBarWidth(BarcodeId,  mininumBarWidth);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetHeight(BarcodeId , height);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetWidth(BarcodeId, width);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetBarcodeType(BarcodeId, workerBarcodeType);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			// An empty array sends length 0. BarcodeData may be set to null, and the Length read
			// here would then throw.
			iRet = WorkerImports.WorkerSetMakeBarcodeDataValue(BarcodeId, barcodeData, barcodeData.Length);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}
		}

		/// <summary>
		/// Helper function that gets results from the worker that were
		/// calculated during barcode creation.
		/// </summary>
		protected internal virtual void GetWriterResults()
		{
			int iRet = 0;

			// Results are read back from the same BarcodeId right after creation. BarWidth,
			// RequiredHeight and RequiredWidth stay 0 until the first Create.
			iRet = WorkerImports.WorkerGetBarWidth(BarcodeId, out barWidth);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}
		
			iRet = WorkerImports.WorkerGetRequiredHeight(BarcodeId, out requiredHeight);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerGetRequiredWidth(BarcodeId, out requiredWidth);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}
		}

		/// <summary>
		/// This function creates a barcode bitmap from current BarcodeWriter options
		/// </summary>
		/// <returns> Handle to the created barcode bitmap </returns>

		public int Create()
		{

			int iRet = 0;
			int bitmap = 0;
			// Writers without a parent share engine id 0, and so share one lock.
			lock((object)BCParent ?? typeof(WriterBase))
			{
				LoadWriterParameters();

				iRet = WorkerImports.WorkerCreateBarcode(BarcodeId, out bitmap);
				if (iRet != 0)
				{
					ErrorHandler.HandleBarcodeError(iRet);
				}

				GetWriterResults();

				return bitmap;
			}
		}


		////////////////////////////////////
		// Worker Properties
		///////////////////////////////////

		/// <summary>
		/// Gets or sets the font for the inside text.
		/// </summary>
		protected internal Font TextFont
		{
			get { return textFont; }
			set 
			{
				try
				{
					textFont = value;
				}
				catch
				{	ErrorHandler.HandleBarcodeError(9000);	}
			}
		}

		/// <summary>
		/// Gets or sets the font for the outside text.
		/// </summary>
		protected internal Font OutsideTextFont
		{
			get { return (outsideTextFont); }
			set
			{
				try
				{
					outsideTextFont = value;
				}
				catch
				{	ErrorHandler.HandleBarcodeError(9000);	}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not to adjust the thin and
		/// thick bars so that the barcode is justified on the left and right sides.
		/// </summary>
		public bool AdjustBarWidth
		{
			get { return (adjustBarWidth); }
			set { adjustBarWidth = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not to size 
		/// the barcode will be re-sized to the minimum dimensions
		/// required to meet the barcode specifications.
		/// </summary>
		public bool AutoSize
		{
			get { return (autoSize); }
			set { autoSize = value; }
		}

		/// <summary>
		/// Sets whether or not text will be displayed above and/or below a barcode.
		/// To display text above the barcode, use the OutsideVerticalTextOffset 
		/// to position the text.
		/// </summary>
		public ShowTextInfo ShowText
		{
			get { return (showText); }
			set { showText = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to generate a barcode mod 4 check digit.
		/// </summary>
		protected internal int CheckSum
		{
			// Exposed as an int: 1 means on and 0 means off.
			get 
			{
				return (checkSum ? 1 : 0);
			}
			set 
			{
				// Only 0 or 1 are accepted. Any other value reports error 9002 and leaves the
				// setting unchanged.
				if (value == 0 || value == 1)
				{
					checkSum = !(value == 0);
					return;
				}
				ErrorHandler.HandleBarcodeError(9002);
			}
		}

		/// <summary>
		/// Gets or sets the percentage that bars are </b>notched<b> when drawn lower than the normal
		/// distance for text placement. </summary>
		protected internal int TextNotchPercent
		{
			get { return (textNotchPercent); }
			set { textNotchPercent = value; }
		}

		/// <summary>
		/// Gets or sets spacing in pixels before and after the barcode.
		/// </summary>
		public int HorizontalWhiteSpace
		{
			get { return (horizontalWhiteSpace); }
			set { horizontalWhiteSpace = value; }
		}

		/// <summary>
		/// Gets or sets spacing in pixels above and below the barcode.
		/// </summary>
		public int VerticalWhiteSpace
		{
			get { return (verticalWhiteSpace); }
			set { verticalWhiteSpace = value; }
		}

		/// <summary>
		/// Gets or sets spacing in pixels before and after inside barcode text.
		/// </summary>
		protected internal int HorizontalTextGap
		{
			get { return (horizontalTextGap); }
			set { horizontalTextGap = value; }
		}

		/// <summary>
		/// Gets or sets spacing in pixels above and below inside barcode text.
		/// </summary>
		protected internal int VerticalTextGap
		{
			get { return (verticalTextGap); }
			set { verticalTextGap = value; }
		}

		/// <summary>
		/// Sets the offset from the top of barcode to the start of 
		/// the outside text.  TextLocation needs to be set to Inside
		/// to place text above the barcode.
		/// </summary>
		protected internal int OutsideVerticalTextOffset
		{
			get { return (outsideVerticalTextOffset); }
			set { outsideVerticalTextOffset = value; }
		}

		/********** Bar Code Options **********/

		/// <summary>
		/// Gets or sets the minimum bar height in pixels.
		/// </summary>
		/// <remarks>
		/// The actual bar height will depend on the barcode options.  For
		/// instance, extra height will be added to accomodate text and there will
		/// be extra height so that the barcode reader can "see" all bars from left
		/// to right.
		/// </remarks>
		public int MinimumBarHeight
		{
			get { return (minimumBarHeight); }
			set { minimumBarHeight = value; }
		}

		/// <summary>
		/// Gets or sets the minimum thin bar width in pixels.
		/// </summary>
		/// <remarks>
		/// The actual bar width may be different if the AdjustBarWidth option
		/// is true.  In that case the thin bars (and thus the thick bars) will
		/// be adjusted so that the barcode is equally spaced between the left and
		/// right borders.
		/// Typically the minimum thin bar width is 3 pixels for large images, but
		/// can be as low as 1 pixel.
		/// </remarks>
		public int MinimumBarWidth
		{
			get { return (mininumBarWidth); }
			set { mininumBarWidth = value; }
		}

		/// <summary>
		/// Gets or sets the drawing height of the final image
		/// </summary>
		/// <remarks>
		/// Create a horizontal barcode with a width greater than its height.
		/// AutoSize resizes to minimum dimensions required by the 
		/// selected barcode type.  The barcode default size is 600 x 600 pixels.
		/// </remarks>
		public int Height 
		{
			get { return (height); }
			set { height = value; }
		}

		/// <summary>
		/// Gets or sets the drawing width of a the final image.
		/// </summary>
		/// <remarks>
		/// Set Width and Height as required for your application.
		/// AutoSize will resize to minimum dimensions required by the 
		/// selected barcode type.  The barcode default size is 600 x 600 pixels.
		/// </remarks>
		public int Width
		{
			get { return (width); }
			set { width = value; }
		}


		/// <summary>
		/// Gets the thin bar width that will be used.
		/// </summary>
		/// <remarks>
		/// This property is accessible after the Create member function has been executed.
		/// </remarks>
		public int BarWidth
		{
			get { return (barWidth); }
		}

		

		/// <summary>
		/// Gets the height that will be used to create the barcode.
		/// </summary>
		/// <remarks>
		/// This property is accessible after the Create member function has been executed.
		/// </remarks>
		public int RequiredHeight
		{
			get { return (requiredHeight); }
		}

		/// <summary>
		/// Gets the width that will be used to create the barcode.
		/// </summary>
		/// <remarks>
		/// This property is accessible after the Create member function has been executed.
		/// </remarks>
		public int RequiredWidth
		{
			get { return (requiredWidth); }
		}

		/// <summary>
		/// Gets or sets the data to be converted into a barcode.
		/// </summary>
		public string BarcodeValue
		{
			// ASCII encoding turns every character outside 0 to 127 into '?', so such characters
			// do not survive the round trip.
			get { return (Encoding.ASCII.GetString(barcodeData)); }
			set { barcodeData = Encoding.ASCII.GetBytes(value); }
		}

		/// <summary>
		/// Gets or sets the data to be converted into a barcode.
		/// </summary>
		public byte[] BarcodeData
		{
			get { return (barcodeData); }
			set { barcodeData = value; }
		}

		/// <summary>
		/// Sets the type of barcode to be created.
		/// </summary>
		protected internal BarcodeType BarcodeType
		{	get{
				   return barcodeType;
			   }
			set
			{
				int iRet = 0;
				// Maps each public barcode type to the worker's type code. An unlisted value
				// reports error 9005 and keeps the previous code.
				switch (value)
				{
					case BarcodeType.Industry2of5Barcode:
						workerBarcodeType = 1;
						break;
					case BarcodeType.Interleaved2of5Barcode:
						workerBarcodeType = 2;
						break;
					case BarcodeType.Code39Barcode:
						workerBarcodeType = 256;
						break;
					case BarcodeType.CodabarBarcode:
						workerBarcodeType = 512;
						break;
					case BarcodeType.Code93Barcode:
						workerBarcodeType = 1024;
						break;
					case BarcodeType.Code128Barcode:
						workerBarcodeType = 2048;
						break;
					case BarcodeType.EAN13Barcode:
						workerBarcodeType = 4096;
						break;
					case BarcodeType.EAN8Barcode:
						workerBarcodeType = 8192;
						break;
					case BarcodeType.UPCABarcode:
						workerBarcodeType = 16384;
						break;
					case BarcodeType.UPCEBarcode:
						workerBarcodeType = 32768;
						break;
					case BarcodeType.EAN128Barcode:
						workerBarcodeType = 262144;
						break;
					case BarcodeType.Code39ExtendedBarcode:
						workerBarcodeType = 8388608;
						break;
					case BarcodeType.Code93ExtendedBarcode:
						workerBarcodeType = 16777216;
						break;
					case BarcodeType.PatchCodeBarcode:
						workerBarcodeType = 524288;
						break;
					default:
						iRet = 9005;
						break;
				}

				if (iRet != 0)
				{
					ErrorHandler.HandleBarcodeError(iRet);
				}
				barcodeType = value;
			}
		}
	}

	public class Writer : WriterBase
	{
		public Writer(SSXBarcode aBCParent) : base(aBCParent) {}

		~Writer()
		{
			Dispose(false);
		}

		/// <summary>
		/// Gets or sets the font for the inside text.
		/// </summary>
		public System.Drawing.Font TextFont
		{
			get { return base.TextFont; }
			set 
			{
				try
				{
					base.TextFont = value;
				}
				catch
				{	ErrorHandler.HandleBarcodeError(9000);	}
			}
		}

		/// <summary>
		/// Gets or sets the font for the outside text.
		/// </summary>
		public System.Drawing.Font OutsideTextFont
		{
			get { return base.OutsideTextFont; }
			set 
			{
				try
				{
					base.OutsideTextFont = value;
				}
				catch
				{	ErrorHandler.HandleBarcodeError(9000);	}
			}
		}

		/// <summary>
		/// Sets whether or not text will be displayed above and/or below a barcode.
		/// To display text above the barcode, use the OutsideVerticalTextOffset 
		/// to position the text.
		/// </summary>
		public ShowTextInfo ShowText
		{
			get { return base.ShowText; }
			set { base.ShowText = value;}
		}


		/// <summary>
		/// Gets or sets a value indicating whether to generate a barcode mod 4 check digit.
		/// </summary>
		public int CheckSum
		{	get{ return base.CheckSum;	}
			set{ base.CheckSum = value;	}
		}
		/// <summary>
		/// Gets or sets the percentage that bars are </b>notched<b> when drawn lower than the normal
		/// distance for text placement.
		/// </summary>
		public int TextNotchPercent
		{
			get { return base.TextNotchPercent; }
			set { base.TextNotchPercent = value; }
		}

	
		/// <summary>
		/// Gets or sets spacing in pixels before and after inside barcode text.
		/// </summary>
		public int HorizontalTextGap
		{
			get { return (base.HorizontalTextGap); }
			set { base.HorizontalTextGap = value; }
		}

		/// <summary>
		/// Gets or sets spacing in pixels above and below inside barcode text.
		/// </summary>
		public int VerticalTextGap
		{
			get { return (base.VerticalTextGap); }
			set { base.VerticalTextGap = value; }
		}

		/// <summary>
		/// Sets the offset in pixels from the top of barcode to the start of 
		/// the outside text.  TextLocation needs to be set to Inside
		/// to place text above the barcode.
		/// </summary>
		public int OutsideVerticalTextOffset
		{
			get { return (base.OutsideVerticalTextOffset); }
			set { base.OutsideVerticalTextOffset = value; }
		}

		/// <summary>
		/// Sets the type of barcode to be created.
		/// </summary>
		public BarcodeType BarcodeType
		{	get{	return base.BarcodeType;	}
			set{	base.BarcodeType = value;       }
		}
	}

	/// <summary>
	/// Data Matrix writer. It adds row and column control, and read-back of the size created.
	/// </summary>
	public class WriterDataMatrix : WriterBase
	{
		private int rows;
		private int columns;
		private int[] fileID;
		private int rowsCreated;
		private int columnsCreated;

		public WriterDataMatrix(SSXBarcode aBCParent)
			: base(aBCParent)
		{
			// -1 for both rows and columns means the size is chosen automatically.
			rows = -1;
			columns = -1;
			fileID = new int[1];
			fileID[0] = 0;
			rowsCreated=0;
			columnsCreated=0;
		}

		/// <summary>
		/// Gets or sets the number of rows and columns in the data matrix.  
		/// A value of AutoRowsAndColumns forces the barcode to be created with
		/// the minimum rows and columns to hold the barcode value given the Height
		/// and Width properties.
		/// </summary>
		public DataMatrixSizes RowsAndColumns
		{
			get 
			{
				if (rows==-1 || columns==-1)
				{
					return DataMatrixSizes.AutoRowsAndColumns;
				}
				
				// Size values pack rows in the high byte and columns in the low byte. For example,
				// 24 rows by 24 columns is 24*256 + 24 = 6168. A value above 255 columns would not
				// round-trip.
				return (DataMatrixSizes)(rows*256 + columns);
			}
			set 
			{
				if (value != DataMatrixSizes.AutoRowsAndColumns)
				{
					// Decodes the packed value. For example, 6168 gives rows 6168 / 256 = 24 and
					// columns 6168 % 256 = 24.
					rows = ((int)value) / 256;
					columns = ((int)value) % 256;
				}
				else
				{
					rows = -1;
					columns = -1;
				}
			}
		}		

		/// <summary>
		/// Gets the actual number of rows and columns in the barcode that was created.
		/// A value of AutoRowsAndColumns indicates that the barcode has not been created
		/// or that no valid values were read.
		/// </summary>
		public DataMatrixSizes RowsAndColumnsCreated
		{
			get 
			{
				try
				{
					if (rowsCreated==-1 || columnsCreated ==-1)
					{
						return DataMatrixSizes.AutoRowsAndColumns;
					}
					else
					{
						// Packed the same way as RowsAndColumns. A combination that is not a
						// defined size reads as AutoRowsAndColumns.
						long l = (rowsCreated*256 + columnsCreated);

						if (Enum.IsDefined(typeof(DataMatrixSizes), l))
						{ 
							return (DataMatrixSizes)l;
						}
						else
						{
							return DataMatrixSizes.AutoRowsAndColumns;
						}
					}
				}
				catch
				{
					return DataMatrixSizes.AutoRowsAndColumns;
				}
			}
		}

		/// <summary>
		/// Helper function that loads all of the worker parameters for a 2D barcode.
		/// </summary>
		protected internal override void LoadWriterParameters()
		{
			// data matrix specific values
			workerBarcodeType = 4194304;
			// The Data Matrix type code is set before the base call so the base pushes it to the
			// worker with the other settings. This overrides any BarcodeType set earlier.
			base.LoadWriterParameters();

			// Rows and columns of -1 are passed through to the worker unchanged for automatic
			// sizing.
			int iRet = WorkerImports.WorkerSetMakeBarcode2DRows(BarcodeId, rows);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerSetMakeBarcode2DColumns(BarcodeId, columns);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

		}

		/// <summary>
		/// Helper function that gets results from the worker that were
		/// calculated during barcode creation.
		/// </summary>
		protected internal override void GetWriterResults()
		{	
			base.GetWriterResults();
			int iRet = WorkerImports.WorkerGetMakeBarcode2DColumnsCreated(BarcodeId, out columnsCreated);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}

			iRet = WorkerImports.WorkerGetMakeBarcode2DRowsCreated(BarcodeId, out rowsCreated);
			if (iRet != 0)
			{
				ErrorHandler.HandleBarcodeError(iRet);
			}
		}

	}


}
