/*
 * Declares the calls into a native barcode worker file and manages loading that file from a
 * resource before any of those calls run. LoadWorkerDllFromResource passes the worker's file name,
 * an identifier and a resource name to WorkerLoader. The extern methods bind to the worker by that
 * same file name, so loading has to finish before the first of them is invoked. Most entry points
 * take an int dwID as their first argument and return an int, with getters writing through out or
 * ref parameters. A static flag, guarded by a lock on this class's Type, records whether the
 * worker is loaded, and UnloadWorkerDll terminates the loader and clears the flag.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using DorreVik.WinForms.Loader;

namespace DorreVik.WinForms.SSXBarcode4
{
    //********************************************************************
    /// <summary>
    /// Internal class which handles all imports from the worker ssm 
    /// </summary>
    //********************************************************************
	internal class WorkerImports
	{
        /// <summary>
        /// This identifier is passed to the loader together with the file and resource names. The
        /// loader names the folder it extracts the worker to after it.
        /// </summary>
        private const string barcodeGuid = "{910C2D68-849A-4857-9D2A-36F0AE455E64}";
		/// <summary>
		/// Shared by every caller in the process. It is read and written only inside the lock on
		/// typeof(WorkerImports), becomes true only after WorkerLoaderInitialize returns without
		/// throwing, and UnloadWorkerDll sets it back to false.
		/// </summary>
		private static bool workerDllLoaded = false;
		/// <summary>
		/// The loader instance the unload path later calls WorkerLoaderTerminate on. It is assigned
		/// inside the same lock that guards workerDllLoaded.
		/// </summary>
		private static WorkerLoader workerLoader;

		// internal delegate definition for designer
		internal delegate bool DesignRunProc(int dwID);

        #region DLL entry points

        /// <summary>
        /// Hands the identifier out through an IntPtr, while nearly every other entry point takes
        /// dwID as an int. No DllImport in this class sets CharSet, so string and char parameters
        /// use the default ANSI marshalling.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerInitialize")]
        internal static extern int WorkerInitialize(out IntPtr dwID);

        /// <summary>
        /// Takes an existing int identifier and returns a second value, dwPegID, through an IntPtr
        /// out parameter.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerInitialize2")]
        internal static extern int WorkerInitialize2(int dwID, out IntPtr dwPegID);

        /// <summary>
        /// Takes no identifier. Without a MarshalAs attribute, the bool return is marshalled as a
        /// four-byte Win32 BOOL, so any nonzero value reads as true.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerCanDestroy")]
        internal static extern bool WorkerCanDestroy();

        /// <summary>
        /// Takes the identifier as an int, like the other per-instance calls, and returns an int.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerDestroy")]
        internal static extern int WorkerDestroy(int dwID);

        /// <summary>
        /// The get/set pairs from here on share one shape: the getter writes the current value
        /// through an out int, and the setter takes the new value by value. Both return an int.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetDebug")]
        internal static extern int WorkerGetDebug(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetDebug")]
        internal static extern int WorkerSetDebug(int dwID, int newVal);

        /// <summary>
        /// A ref string is marshalled in and out as a null-terminated ANSI string, and whatever the
        /// worker leaves in the buffer comes back as a new managed string.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetDebugLogFile")]
        internal static extern int WorkerGetDebugLogFile(int dwID, ref string pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetDebugLogFile")]
        internal static extern int WorkerSetDebugLogFile(int dwID, string newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetErrorLevel")]
        internal static extern int WorkerGetErrorLevel(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetErrorLevel")]
        internal static extern int WorkerSetErrorLevel(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetPerformance")]
        internal static extern int WorkerGetPerformance(int dwID, ref string pVal);

        /// <summary>
        /// The created image comes back as an int hDIB. WorkerAnalyzeBarcode accepts an hDIB of the
        /// same int type, so a handle from this call can be passed there unchanged.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerCreateBarcode")]
        internal static extern int WorkerCreateBarcode(int dwID, out int hDIB);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetAdjustBarWidth")]
        internal static extern int WorkerGetAdjustBarWidth(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetAdjustBarWidth")]
        internal static extern int WorkerSetAdjustBarWidth(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetAutoSize")]
        internal static extern int WorkerGetAutoSize(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetAutoSize")]
        internal static extern int WorkerSetAutoSize(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetBarcodeFont")]
        internal static extern int WorkerGetBarcodeFont(int dwID, ref System.Drawing.Font pFont);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetBarcodeValue")]
        internal static extern int WorkerGetBarcodeValue(int dwID, ref string pVal);

        /// <summary>
        /// The value is marshalled to ANSI, so characters missing from the current code page do not
        /// reach the worker unchanged.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetBarcodeValue")]
        internal static extern int WorkerSetBarcodeValue(int dwID, string newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetBarcodeType")]
        internal static extern int WorkerGetBarcodeType(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetBarcodeType")]
        internal static extern int WorkerSetBarcodeType(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetBarWidth")]
        internal static extern int WorkerGetBarWidth(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetCheckSum")]
        internal static extern int WorkerGetCheckSum(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetCheckSum")]
        internal static extern int WorkerSetCheckSum(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetHeight")]
        internal static extern int WorkerGetHeight(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetHeight")]
        internal static extern int WorkerSetHeight(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetHorizontalTextGap")]
        internal static extern int WorkerGetHorizontalTextGap(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetHorizontalTextGap")]
        internal static extern int WorkerSetHorizontalTextGap(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetHorizontalWhiteSpace")]
        internal static extern int WorkerGetHorizontalWhiteSpace(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetHorizontalWhiteSpace")]
        internal static extern int WorkerSetHorizontalWhiteSpace(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMinimumBarHeight")]
        internal static extern int WorkerGetMinimumBarHeight(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetMinimumBarHeight")]
        internal static extern int WorkerSetMinimumBarHeight(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMinimumBarWidth")]
        internal static extern int WorkerGetMinimumBarWidth(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetMinimumBarWidth")]
        internal static extern int WorkerSetMinimumBarWidth(int dwID, int newVal);

        /// <summary>
        /// The text fonts are exchanged as raw IntPtr values in both directions, unlike
        /// WorkerGetBarcodeFont, which passes a System.Drawing.Font by ref.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetOutsideTextFont")]
        internal static extern int WorkerGetOutsideTextFont(int dwID, out IntPtr pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetOutsideTextFont")]
        internal static extern int WorkerSetOutsideTextFont(int dwID, IntPtr newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetOutsideVerticalTextOffset")]
        internal static extern int WorkerGetOutsideVerticalTextOffset(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetOutsideVerticalTextOffset")]
        internal static extern int WorkerSetOutsideVerticalTextOffset(int dwID, int newVal);

        /// <summary>
        /// Required height and required width have getters only; this class declares no matching
        /// setters for them.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetRequiredHeight")]
        internal static extern int WorkerGetRequiredHeight(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetRequiredWidth")]
        internal static extern int WorkerGetRequiredWidth(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetShowText")]
        internal static extern int WorkerGetShowText(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetShowText")]
        internal static extern int WorkerSetShowText(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetTextFont")]
        internal static extern int WorkerGetTextFont(int dwID, out IntPtr pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetTextFont")]
        internal static extern int WorkerSetTextFont(int dwID, IntPtr newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetTextNotchPercent")]
        internal static extern int WorkerGetTextNotchPercent(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetTextNotchPercent")]
        internal static extern int WorkerSetTextNotchPercent(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetVerticalTextGap")]
        internal static extern int WorkerGetVerticalTextGap(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetVerticalTextGap")]
        internal static extern int WorkerSetVerticalTextGap(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetVerticalWhiteSpace")]
        internal static extern int WorkerGetVerticalWhiteSpace(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetVerticalWhiteSpace")]
        internal static extern int WorkerSetVerticalWhiteSpace(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetWidth")]
        internal static extern int WorkerGetWidth(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetWidth")]
        internal static extern int WorkerSetWidth(int dwID, int newVal);

        /// <summary>
        /// Analyzes an image passed as an int handle and reports a count through pCount. The
        /// Bitmap1bpp variant below reads raw pixel memory instead.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerAnalyzeBarcode")]
        internal static extern int WorkerAnalyzeBarcode(int dwID, int hDIB, out int pCount);

        /// <summary>
        /// Stride is passed separately from width because a 1bpp row can span more bytes than its
        /// bits need. For example, a 100-pixel row needs 13 bytes (100 / 8 rounded up), but
        /// System.Drawing pads each BitmapData row to a multiple of 4, giving 16. pPixels is a bare
        /// pointer, so the memory behind it must stay locked or pinned until the call returns.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerAnalyzeBarcodeBitmap1bpp")]
        internal static extern int WorkerAnalyzeBarcodeBitmap1bpp(int dwID, int height, int width, int stride, int color, IntPtr pPixels, out int pCount);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetAppendCheckSum")]
        internal static extern int WorkerGetAppendCheckSum(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetAppendCheckSum")]
        internal static extern int WorkerSetAppendCheckSum(int dwID, int newVal);

        /// <summary>
        /// The area is exchanged as four separate ints, x, y, width and height, rather than as a
        /// struct. WorkerSetArea takes them in the same order.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetArea")]
        internal static extern int WorkerGetArea(int dwID, out int pX, out int pY, out int pWidth, out int pHeight);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetArea")]
        internal static extern int WorkerSetArea(int dwID, int newX, int newY, int newWidth, int newHeight);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetBarcodeTypes")]
        internal static extern int WorkerGetBarcodeTypes(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetBarcodeTypes")]
        internal static extern int WorkerSetBarcodeTypes(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetInkColor")]
        internal static extern int WorkerGetInkColor(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetInkColor")]
        internal static extern int WorkerSetInkColor(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetIncludeControlCharacters")]
        internal static extern int WorkerGetIncludeControlCharacters(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetIncludeControlCharacters")]
        internal static extern int WorkerSetIncludeControlCharacters(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMaximumBarcodes")]
        internal static extern int WorkerGetMaximumBarcodes(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetMaximumBarcodes")]
        internal static extern int WorkerSetMaximumBarcodes(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetOrientation")]
        internal static extern int WorkerGetOrientation(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetOrientation")]
        internal static extern int WorkerSetOrientation(int dwID, int newVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetReturnPossibleBarcodes")]
        internal static extern int WorkerGetReturnPossibleBarcodes(int dwID, out int pVal);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetReturnPossibleBarcodes")]
        internal static extern int WorkerSetReturnPossibleBarcodes(int dwID, int newVal);

        /// <summary>
        /// The result getters from here on take a resultIndex after dwID and return their data
        /// through out or ref parameters.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultArea")]
        internal static extern int WorkerGetResultArea(int dwID, int resultIndex, out int pX, out int pY, out int pWidth, out int pHeight);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultConfidence")]
        internal static extern int WorkerGetResultConfidence(int dwID, int resultIndex, out int pConfidence);

        /// <summary>
        /// The name comes back through ref string with the same ANSI in/out marshalling as the
        /// other string getters.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultName")]
        internal static extern int WorkerGetResultName(int dwID, int resultIndex, ref string pName);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultPoint1")]
        internal static extern int WorkerGetResultPoint1(int dwID, int resultIndex, out int pX, out int pY);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultPoint2")]
        internal static extern int WorkerGetResultPoint2(int dwID, int resultIndex, out int pX, out int pY);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultPoint3")]
        internal static extern int WorkerGetResultPoint3(int dwID, int resultIndex, out int pX, out int pY);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultPoint4")]
        internal static extern int WorkerGetResultPoint4(int dwID, int resultIndex, out int pX, out int pY);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultSkew")]
        internal static extern int WorkerGetResultSkew(int dwID, int resultIndex, out int pSkew);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultType")]
        internal static extern int WorkerGetResultType(int dwID, int resultIndex, out int pType);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultValidCheckSum")]
        internal static extern int WorkerGetResultValidCheckSum(int dwID, int resultIndex, out int pValue);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerGetResultNumberCheckSumChars")]
        internal static extern int WorkerGetResultNumberCheckSumChars(int dwID, int resultIndex, out int pValue);

        /// <summary>
        /// Reports a length for one result. WorkerGetResultValue returns the whole value as an ANSI
        /// string, while the two data getters below read it one charIndex at a time.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultLength")]
        internal static extern int WorkerGetResultLength(int dwID, int resultIndex, out int pLength);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultValue")]
        internal static extern int WorkerGetResultValue(int dwID, int resultIndex, ref string pValue);

        /// <summary>
        /// Under the default ANSI charset, the out char is a single byte converted through the code
        /// page. For example, a byte 0xE9 arrives as whatever character the current code page maps
        /// it to.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetResultData")]
        internal static extern int WorkerGetResultData(int dwID, int resultIndex, int charIndex, out char pValue);

        /// <summary>
        /// Returns the same position as a raw byte with no code page conversion, so 0xE9 arrives as
        /// 233. This matters for binary payloads that do not form text.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerGetResultDataAsByte")]
        internal static extern int WorkerGetResultDataAsByte(int dwID, int resultIndex, int charIndex, out byte pValue);

		// designer
		[DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="DesignRun", ExactSpelling=true)]
		internal static extern int SetDesignRun(int dwID, WorkerImports.DesignRunProc pfnDR, int dwUser);

		//licensing
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerIntegratorKey")]
		internal static extern bool WorkerIntegratorKey(int dwID, int pw0, int pw1, int pw2, int pw3);

		//licensing
		[DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="SetLicensedURL", ExactSpelling=true)]
		internal static extern int WorkerSetLicensedURL(string LicensedURL);

        /// <summary>
        /// This licensing call and the ones after it take the identifier plus a mode or edition
        /// value.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerSetRunTime")]
        internal static extern int WorkerSetRunTime(int dwID, int dwMode);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerGetEvalMode")]
        internal static extern int WorkerGetEvalMode(int dwID, out int pVal);

        /// <summary>
        /// The setter takes an EvaluationChoice, which is marshalled as its underlying integral
        /// value, while the getter above reports the mode as a plain int.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerSetEvalMode")]
        internal static extern int WorkerSetEvalMode(int dwID, EvaluationChoice mode);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerGetLicenseEdition")]
        internal static extern int WorkerGetLicenseEdition(int dwID, out int pVal);

        /// <summary>
        /// Same pattern as the evaluation mode: the getter returns an int and the setter takes a
        /// LicenseChoice enum, which is passed as its underlying integral value.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerSetLicenseEdition")]
        internal static extern int WorkerSetLicenseEdition(int dwID, LicenseChoice edition);

        /// <summary>
        /// Takes no identifier. ExactSpelling=true makes the runtime look up exactly
        /// "UnlockControl", without trying an "A"-suffixed name.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="UnlockControl", ExactSpelling=true)]
		internal static extern int WorkerUnlockControl(int pw0, int pw1, int pw2, int pw3);

		//cpu optimization
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetCPUOptimizationEnabled")]
		internal static extern int WorkerGetCPUOptimizationEnabled(int dwID,out int pVal);

        /// <summary>
        /// The setter takes an int here as well, rather than a bool.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetCPUOptimizationEnabled")]
		internal static extern int WorkerSetCPUOptimizationEnabled(int dwID, int newVal);
            
        #region New Properties for 2D Barcode Type to make 2D barcodes       

        /// <summary>
        /// The 2D settings follow the usual get/set pairing, each taking the identifier and a
        /// single int.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMakeBarcode2DRows")]
		internal static extern int WorkerGetMakeBarcode2DRows(int dwID, out int Rows);
        
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetMakeBarcode2DRows")]
		internal static extern int WorkerSetMakeBarcode2DRows(int dwID, int Rows);
        
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMakeBarcode2DColumns")]
		internal static extern int WorkerGetMakeBarcode2DColumns(int dwID, out int pColumns);
        
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetMakeBarcode2DColumns")]
		internal static extern int WorkerSetMakeBarcode2DColumns(int dwID, int aColumns);
        
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMakeBarcodeErrorCorrectionLevel")]
		internal static extern int WorkerGetMakeBarcodeErrorCorrectionLevel(int dwID, out int pErrorCorrectionLevel);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerSetMakeBarcodeErrorCorrectionLevel")]
		internal static extern int WorkerSetMakeBarcodeErrorCorrectionLevel(int dwID, int aErrorCorrectionLevel);

        /// <summary>
        /// Reports a data length on its own. The data getter below also carries a length, passed by
        /// ref next to the array.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerGetMakeBarcodeDataValueLength")]
        internal static extern int WorkerGetMakeBarcodeDataValueLength(int dwID, out int pDataValueLength);

        /// <summary>
        /// Both the array and the length are passed by ref, so the worker can update either one for
        /// the caller.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerGetMakeBarcodeDataVallue")]
        internal static extern int WorkerGetMakeBarcodeDataVallue(int dwID, ref byte[] pDataValue, ref int pDataValueLength);

        /// <summary>
        /// Passes the payload as a byte array plus an explicit int length instead of a string, so
        /// no ANSI conversion applies to it.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint = "WorkerSetMakeBarcodeDataValue")]
        internal static extern int WorkerSetMakeBarcodeDataValue(int dwID, byte[] pDataValue, int aDataValue);

        /// <summary>
        /// The "Created" and "Used" getters have no setters here; they can only be read.
        /// </summary>
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMakeBarcode2DRowsCreated")]
		internal static extern int WorkerGetMakeBarcode2DRowsCreated(int dwID, out int pRows);

        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMakeBarcode2DColumnsCreated")]
		internal static extern int WorkerGetMakeBarcode2DColumnsCreated(int dwID, out int pColumns);
                
        [DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm", EntryPoint="WorkerGetMakeBarcodeErrorCorrectionLevelUsed")]
		internal static extern int WorkerGetMakeBarcodeErrorCorrectionLevelUsed(int dwID, out int pErrorCorrectionLevel);

        #endregion
        
		#endregion

        #region Utility

        /// <summary>
        /// Must return the exact file name written in every DllImport above. The loader writes the
        /// worker under this name, and the runtime binds all the entry points by it.
        /// </summary>
        private static string GetWorkerDllName()
		{
            return @"DorreVik.Common.SSXBC4.4.0.38.0.ssm";
		}

		/// <summary>
		/// Passed as the third argument to WorkerLoaderInitialize. It differs from the file name
		/// only by the prefix in front of it.
		/// </summary>
		private static string GetWorkerDllResourceName()
		{
            return @"DorreVik.WinForms.SSXBC4.DorreVik.Common.SSXBC4.4.0.38.0.ssm";
		}

		/// <summary>
		/// Guarantees at most one successful initialization per load cycle. A second call while the
		/// flag is set does not initialize again. A failure leaves the flag false, so a later call
		/// retries.
		/// </summary>
		internal static void LoadWorkerDllFromResource()
		{

			// Serializes loading against UnloadWorkerDll and against other loaders, so two threads
			// cannot both run WorkerLoaderInitialize or interleave it with termination.
			lock(typeof(WorkerImports))
			{
				workerLoader = new WorkerLoader();
				// A WorkerLoaderException is translated according to whether the extraction path
				// exists on disk. If the path exists, an InternalErrorException with a fixed
				// message is thrown; otherwise the original exception is thrown again.
				try
				{
					// check to see if the worker dll is loaded
					if (!workerDllLoaded) 
					{
                        // This must finish before any of the DllImport entry points above is
                        // called. Each import binds by the file name
                        // "DorreVik.Common.SSXBC4.4.0.38.0.ssm", so that name has to match
                        // GetWorkerDllName exactly.
                        workerLoader.WorkerLoaderInitialize(GetWorkerDllName(), barcodeGuid, GetWorkerDllResourceName());

						// Reached only if WorkerLoaderInitialize returned without throwing. Any
						// exception skips this assignment, which leaves the class in the
						// not-loaded state.
						workerDllLoaded = true;
					}
				}
				catch(WorkerLoaderException ex)
				{
					// check to see if the file actually got created
					if (System.IO.File.Exists(workerLoader.GetExtractionNameAndPath()))
					{
							// worker dll not loaded
							throw new InternalErrorException("Could not initialize SSXBC, are all of the correct files on this PC?");
					}
					else
					{
						// something really bad happened 
						throw ex;
					}
				}
				catch(Exception exc)
				{
					// Exceptions other than WorkerLoaderException are thrown on unchanged in type,
					// and workerDllLoaded stays false.
					throw exc;
				}
				finally
				{
					// there really isn't anything to do here
				}
			}
		}

		/// <summary>
		/// Undoes LoadWorkerDllFromResource. Calling it before any load, or twice in a row, does
		/// nothing because of the flag check.
		/// </summary>
		internal static void UnloadWorkerDll()
		{
			// Takes the same lock as the load path, so termination cannot overlap an
			// initialization in progress.
			lock(typeof(WorkerImports))
			{
				if (workerDllLoaded)
				{
					// Termination runs before the flag is cleared. If WorkerLoaderTerminate
					// throws, workerDllLoaded stays true.
					workerLoader.WorkerLoaderTerminate();
					// Once this flag is cleared, the next LoadWorkerDllFromResource runs
					// WorkerLoaderInitialize again.
					workerDllLoaded = false;
				}
			}
		}
		#endregion
	
    }
}
