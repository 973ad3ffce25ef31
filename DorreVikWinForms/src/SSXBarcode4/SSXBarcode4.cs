using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using System.Diagnostics;
using DorreVik.WinForms.SSXBarcode4;

internal class resfinder
{
}

namespace DorreVik.WinForms.SSXBarcode4
{
    #region SSXBarcode Toolbox bitmap
    [ToolboxBitmap(typeof(resfinder),
    "DorreVik.WinForms.SSXBC4.SSXBarcode.bmp")]
    #endregion

    /// <summary>
	/// SSXBarcode provides functions for barcode [reading] and [writing] capabilities
	/// in C# environments. 
    /// </summary>
    public class SSXBarcode : System.ComponentModel.Component
    {
        #region constants
        /// <summary>
        /// Passed as the last argument of SetDesignRun.
        /// </summary>
        private const int USELESS_PARAM = 17;
        #endregion
        /// <summary>
        /// Writes barcodes out to an image.
        /// </summary>
        public Writer writer;
        /// <summary>
        /// Reads barcodes from an image.
        /// </summary>
        public Reader reader;

        #region fields
        //Private Fields

        private Licensing licensing = null;


        /// <summary>
        /// Private license number set for .net tools. 
        /// </summary>
        private IntPtr PegLicenseId = IntPtr.Zero;

        #endregion
        private IntPtr pBarcodeId = IntPtr.Zero;
        internal int BarcodeId = 0;

		#region Constructor
    /// <summary>
    /// Zero Argument Constructor.  Constructs the SSXBarcode object
    /// </summary>
        public SSXBarcode()
        {
            int Err = 0;
            // The native DLL is loaded from the embedded resource before any Worker call below.
            WorkerImports.LoadWorkerDllFromResource();
            int DesignMode;

            // In the constructor the component is not yet sited, so base.DesignMode is false and
            // the run-time flag passed below is 1 at this point. The engine asks again later
            // through OnDesignRun.
            if (base.DesignMode == true)
            {
                DesignMode = 0;
            }
            else
            {
                DesignMode = 1;
            }

            // The pointer is narrowed to int because every other engine call takes a 32-bit id.
            Err = WorkerImports.WorkerInitialize(out pBarcodeId);
            BarcodeId = pBarcodeId.ToInt32();
            if (Err != 0)
            {
                ErrorHandler.HandleBarcodeError(Err);
            }

            Err = WorkerImports.WorkerSetRunTime(BarcodeId, DesignMode);
            if (Err != 0)
            {
                ErrorHandler.HandleBarcodeError(Err);
            }

            // Each instance keeps its own delegate in a field, so the garbage collector does not
            // free it while native code may still call it.
            ptrDesignRun = new WorkerImports.DesignRunProc(OnDesignRun);
            WorkerImports.SetDesignRun(BarcodeId, ptrDesignRun, USELESS_PARAM);

            // The second initialisation needs the id from the first and writes the license handle.
            Err = WorkerImports.WorkerInitialize2(BarcodeId,out PegLicenseId);
            if (Err != 0)
            {
                ErrorHandler.HandleBarcodeError(Err);
            }

            // Licensing, writer and reader are built last, so they only ever see a fully
            // initialised engine id.
            licensing = new Licensing(BarcodeId);
            writer = new Writer(this);
            reader = new Reader(BarcodeId);
               
        }
        #endregion


		#region Destructor

        /// <summary>
        /// Destructor
        /// </summary>
        ~SSXBarcode()
        {
            Dispose(false);
        }
		#endregion

        /// <summary>
        /// This runs from both Dispose and the finalizer. BarcodeId is reset to 0 so the engine
        /// object is destroyed at most once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (BarcodeId != 0)
            {
                int Err = 0;
                Err = WorkerImports.WorkerDestroy(BarcodeId);
                BarcodeId = 0;

                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }

            }
            // The DLL is unloaded on every Dispose call, even when BarcodeId was already 0.
            WorkerImports.UnloadWorkerDll();
        }

        internal WorkerImports.DesignRunProc ptrDesignRun = null;

		#region Public Method

        /// <summary>
        /// AboutBox
        /// </summary>
        [CategoryAttribute("SSXBarcode")]
        public void AboutBox()
        {
            DorreVik.WinForms.Common.AboutBox box = new DorreVik.WinForms.Common.AboutBox();
            box.ShowDialog();
        }
		#endregion

		#region Public Property

        /// <summary>
        /// debug a getter and a setter
        /// </summary>
        /// <value>Debug</value>
        [BrowsableAttribute(true)]
        public bool Debug
        {
            get
            {
                int Err = 0;
                int DebugBool = 0;

                Err = WorkerImports.WorkerGetDebug(BarcodeId, out DebugBool);
                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }
                return System.Convert.ToBoolean(DebugBool);
            }
            set
            {
                int Err = 0;
                Err = WorkerImports.WorkerSetDebug(BarcodeId, System.Convert.ToInt32(value));
                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }
            }

        }

        /// <summary>
        /// DebugLogFile a getter and setter
        /// </summary>
        /// <value>DebugLofFile</value>
        [BrowsableAttribute(true)]
        public string DebugLogFile
        {
            get
            {
                int Err = 0;
                string outDebugLogFile = "";

                // The engine fills the string through ref, starting from an empty one.
                Err = WorkerImports.WorkerGetDebugLogFile(BarcodeId, ref outDebugLogFile);
                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }

                return outDebugLogFile;
            }
            set
            {
                int Err = 0;

                Err = WorkerImports.WorkerSetDebugLogFile(BarcodeId, value);
                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }
            }
        }

        /// <summary>
        /// ErrorLever a getter and setter
        /// </summary>
        /// <value>ErrorLevel</value>
        [BrowsableAttribute(true)]
        public ErrorLevelInfo ErrorLevel
        {
            get
            {
                int Err = 0;
                int errorlevel = 0;

                Err = WorkerImports.WorkerGetErrorLevel(BarcodeId, out errorlevel);
                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }
                return (ErrorLevelInfo)errorlevel;
            }
            set
            {
                int Err = 0;
                Err = WorkerImports.WorkerSetErrorLevel(BarcodeId, (int)value);
                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }
            }
        }

        /// <summary>
        /// Performance - Get: Retrieves totaltime, processing time and other tidbits about performance
        /// </summary>
        /// <value>Performance</value>
        [BrowsableAttribute(true)]
        public string Performance
        {
            get
            {
                int Err = 0;
                string perf = "";
                Err = WorkerImports.WorkerGetPerformance(BarcodeId, ref perf);
                if (Err != 0)
                {
                    ErrorHandler.HandleBarcodeError(Err);
                }
                return perf;
            }
        }

        /// <summary>
        /// Licensing - gets the current License instance
        /// </summary>
        /// <value>Licensing</value>
        [BrowsableAttribute(false)]
        public Licensing Licensing
        {
            get
            {
                return licensing;
            }
        }

        /// <summary>
        /// Engine callback: returns true only when the component is sited in a designer. dwID is
        /// not used.
        /// </summary>
        private bool OnDesignRun(int dwID)
        {
            if (this.DesignMode)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
