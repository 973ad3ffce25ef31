using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Reflection;
using System.Globalization;

namespace DorreVik.WinForms.Loader
{
	/// <summary>
	/// Load the worker dlls into memory using LoadLibrary( ..)
	/// </summary>

	internal class WorkerLoader
	{
		/// <summary>
		/// Header layout as read from the resource stream: a 4-byte signature, a 12-byte name,
		/// 2-byte date, 2-byte time, 4-byte unpacked size and 4-byte window size. That is 28 bytes
		/// in all, read field by field rather than marshalled.
		/// </summary>
		[CLSCompliant(false)]
		private struct _SSMHEAD
		{
			internal UInt32		Sig;
			internal Byte[]	Name;
			internal UInt16	Date;
			internal UInt16	Time;
			internal UInt32	UPSize;
			internal Int32		WinSize;

			public _SSMHEAD(int iNameSize)
			{
				Name = new byte[iNameSize];
				Sig  = 0;
				Date = 0;
				Time = 0;
				UPSize = 0;
				WinSize = 0;
			}
		}

		//constants
		private const int _SSMHEAD_SIZEOF_NAME = 12;
		/// <summary>
		/// A resource whose first four bytes read as this value is treated as compressed. Any other
		/// resource is taken as the raw worker image.
		/// </summary>
		private const uint _SSM_SIGNATURE = 0x004D5353;
		private const uint MAX_PATH_AND_FILENAME = 516;
		private static IntPtr m_hWorkerLib = IntPtr.Zero;

		private static bool m_bInitialized = false;
		/// <summary>
		/// Counts initialize calls across the process. Only the call that raises it to 1 does any
		/// extraction or loading.
		/// </summary>
		private static int m_iRefCount = 0;

		private static int m_iReadWriteBufferSize = 512000;
		private static string m_strWorkerLibNameAndPath = null;

		[DllImport("kernel32.dll")]
		private static extern IntPtr LoadLibrary(string strDllName);

		[DllImport("kernel32.dll")]
		private static extern uint GetSystemDirectory([Out] StringBuilder sbSystemDir, uint nBufferLength);

		[DllImport("kernel32.dll")]
		private static extern uint GetWindowsDirectory([Out] StringBuilder sbWindowsDir, uint nBufferLength);

		[DllImport("kernel32.dll")]
		private static extern uint GetPrivateProfileString(string strSectionName, string strKeyName, string strDefaulValue, 
			[Out] StringBuilder sbValue, uint dwValueSize, string strIniName );

		[DllImport("kernel32.dll")]
		private static extern uint GetModuleFileName(IntPtr hModule, [Out] StringBuilder sbModuleFilename,uint dwFilenameSize );

		internal WorkerLoader()
		{
		}

		internal int WorkerLoaderRefCount()
		{
			return m_iRefCount;
		}

		/// <summary>
		/// Extracts and loads the worker only on the first call. Later calls only bump the count
		/// and return whether that first call succeeded. A null resource name makes the name be
		/// built from the assembly name and the DLL name.
		/// </summary>
		internal bool WorkerLoaderInitialize(string strWorkerDllName, string strGUID, string strResourceName)
		{
			// The type object is the lock, so every instance and every thread shares the same
			// critical section around the count and the load.
			lock (typeof(WorkerLoader))
			{
				//Each new process increments the ref count for that app domain
				//When the process exits, the ref count for that app domain decrements
				if (Interlocked.Increment(ref m_iRefCount) == 1)
				{		
					//This is a kludge to enable loading the worker DLL from the resource assembly
					//and not loading the worker DLL from disk. This file is created manually.															
					StringBuilder sbSystemFilename = new StringBuilder((int)MAX_PATH_AND_FILENAME);
					GetSystemDirectory(sbSystemFilename, MAX_PATH_AND_FILENAME);
					string strDirSep = new string(Path.DirectorySeparatorChar, 1);

					if(   !sbSystemFilename.ToString().EndsWith(strDirSep) 
						)
					{
						sbSystemFilename.Append(strDirSep);
					}
					// While this file exists in the system directory, nothing is extracted or
					// loaded, and the method returns false.
					sbSystemFilename.Append("PicWorkerLoaderDebug.txt");

					if(  !File.Exists(sbSystemFilename.ToString()) 
						 && !m_bInitialized
						)
					{
						LoadWorkerDllFromAssemblyResource(strWorkerDllName, strGUID, strResourceName);
						// Registration for deletion and unloading at process exit happens only
						// after a successful load. A throw above leaves m_bInitialized false.
						WorkerCleanUp.Initialize(GetExtractionNameAndPath(), m_hWorkerLib);
						m_bInitialized = true;
					}
				}
			}

			return m_bInitialized;
		}

		internal bool WorkerLoaded()
		{
			return WorkerCleanUp.WorkerLoaded();
		}

		/// <summary>
		/// Only lowers the count. The library stays loaded and is released by the process exit
		/// handler, and the result is always false.
		/// </summary>
		internal bool  WorkerLoaderTerminate()
		{
			bool	bRet = false;

			Interlocked.Decrement(ref m_iRefCount);

			return bRet;
		}

		internal string GetExtractionNameAndPath()
		{
			return m_strWorkerLibNameAndPath;
		}


		/// <summary>
		/// Locates the embedded worker and unpacks it if needed. It then writes it under a per-GUID
		/// folder, or the ini tempdir, and loads it. Every failure ends in WorkerLoaderException.
		/// </summary>
		private void LoadWorkerDllFromAssemblyResource(string strWorkerDllName, string strGUID, string strResourceName)
		{
			Assembly assem = Assembly.GetExecutingAssembly();

			//Resources are prefixed by the namespace they are contained within so there name
			//will be Namespace.ResourceName, you should pass this to GetManifestResourceStream
			if (strResourceName == null)
			{
				//Get the environment name; this name must match the resource name portion of the
				//BarcodeWriter2600.ssm assembly
				int iNameSpaceSeparatorIndex = (assem.GetName().Name).LastIndexOf(".");
				if (iNameSpaceSeparatorIndex > -1)
				{
					// Keeps only the text after the last dot. For example, an assembly named
					// "A.B.Writer" gives "Writer".
					strResourceName = (assem.GetName().Name).Remove(0, iNameSpaceSeparatorIndex + 1);
				}
				else
				{
					strResourceName = assem.GetName().Name;
				}

				//Convert the compressed resource name to all uppercase else the Stream info
				//is not found
				string strWorkerDllNameUpper = (strWorkerDllName.ToUpper(CultureInfo.CurrentCulture));

				//Compressed worker DLLs have ssm extentions
				strWorkerDllNameUpper = Path.ChangeExtension(strWorkerDllNameUpper, ".ssm");

				strResourceName += "." + strWorkerDllNameUpper;
			}
				
			Stream ssmStream = assem.GetManifestResourceStream(strResourceName);
			if (ssmStream == null)
			{
				string strError = "No resource found by the name of ";
				strError += strResourceName;
				throw new WorkerLoaderException(strError);
			}

			if (0 == ssmStream.Length)
			{
				string strError = "Zero length resource found by the name of ";
				strError += strResourceName;
				ssmStream.Close();
				throw new WorkerLoaderException(strError);
			}

			// Disposing the reader at the end of the block also closes the resource stream.
			using (BinaryReader binReader = new BinaryReader(ssmStream))
			{
				/////
				// Get the compresssion blocking information
				/////
				_SSMHEAD	ssmHeader = new _SSMHEAD(_SSMHEAD_SIZEOF_NAME);

				bool bIsCompressed = false;

				ssmHeader.Sig = binReader.ReadUInt32();
				if( _SSM_SIGNATURE == ssmHeader.Sig )
				{
					bIsCompressed = true;

					ssmHeader.Name		= binReader.ReadBytes(_SSMHEAD_SIZEOF_NAME);
					ssmHeader.Date		= binReader.ReadUInt16();
					ssmHeader.Time		= binReader.ReadUInt16();
					ssmHeader.UPSize	= binReader.ReadUInt32();
					ssmHeader.WinSize	= binReader.ReadInt32();
				}
				else
				{
					// Not compressed: rewind so the four signature bytes become part of the raw
					// image again.
					ssmStream.Seek(0, SeekOrigin.Begin);
				}

				/////
				// Extract the resource
				/////
				string strDirSep = new string(Path.DirectorySeparatorChar, 1);

				//Determine whether the user set the tempdir option in the
				//	pegasusworkerloader.ini file, in the samem directory as the
				//	.exe

				string strTempDir = "";

				try
				{
					StringBuilder sbModuleFilename = new StringBuilder((int)MAX_PATH_AND_FILENAME);
					// A null module handle gives the path of the process executable. The ini file
					// is looked for beside it.
					if(GetModuleFileName(IntPtr.Zero,sbModuleFilename,MAX_PATH_AND_FILENAME)>0)
					{

						//Parse out the file portion of the path
						int index =  sbModuleFilename.ToString().LastIndexOf(Path.DirectorySeparatorChar);
						if(index>0)
						{

							//Remove the file porion of the path so we have only the path and file info

							int len  = sbModuleFilename.Length;
							sbModuleFilename.Remove(index,len-index);

							//Put the ini file name on the current directory path and name

							sbModuleFilename.Append("\\pegasusworkerloader.ini");

							StringBuilder sbReturnedString = new StringBuilder((int)MAX_PATH_AND_FILENAME);

							//Read the ini file with the directory information

							if(GetPrivateProfileString("pegasusworkerloader",
								"tempdir","",
								sbReturnedString,
								MAX_PATH_AND_FILENAME,
								sbModuleFilename.ToString())>0)
							{

								//If fnd a valid path, save it as the directory to put the worker dll in.

								if(sbReturnedString.Length>0)
								{
									// A trailing separator is stripped because a separator is
									// added again when the file name is appended.
									if(sbReturnedString[sbReturnedString.Length-1]==Path.DirectorySeparatorChar)
									{
										sbReturnedString.Remove(sbReturnedString.Length-1,1);

									}
									strTempDir = sbReturnedString.ToString();
								}

							}

						}
					}

				}
				catch
				{
					//If we don't find the ini file, then we leave strTempDir as a zero length startstring
					//and use the default folder path for the temp dir later in this function
				}


				//Use default path for temp dir.


				if (strTempDir.Length == 0)
				{
					// Default is CommonApplicationData\DorreVik\<GUID>, with the Windows directory
					// standing in if that folder path comes back empty.
					strTempDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					if (strTempDir.Length == 0)
					{
						StringBuilder sbWindowsFilename = new StringBuilder((int)MAX_PATH_AND_FILENAME);
						GetWindowsDirectory(sbWindowsFilename, MAX_PATH_AND_FILENAME);

						strTempDir = (sbWindowsFilename.ToString());
					}

					strTempDir = Path.Combine(strTempDir, @"DorreVik");

					if (!strTempDir.EndsWith(strDirSep))
					{
						strTempDir += strDirSep;
					}

					string dirname = strGUID;

					strTempDir += dirname;
				}



				// The full path is also what the exit handler later deletes.
				m_strWorkerLibNameAndPath = strTempDir + strDirSep + strWorkerDllName;

				/////
				// Build the expected worker image from the resource
				/////
				byte[] bWorkerImage;
				if (!bIsCompressed)
				{
					bWorkerImage = new byte[ssmStream.Length];
					int iImageOffset = 0;
					// Stream.Read may return fewer bytes than asked, so it loops until the buffer
					// is full or the stream ends. On a short read the image is trimmed to what
					// arrived.
					while (iImageOffset < bWorkerImage.Length)
					{
						int iRead = ssmStream.Read(bWorkerImage, iImageOffset, bWorkerImage.Length - iImageOffset);
						if (iRead == 0)
						{
							break;
						}
						iImageOffset += iRead;
					}
					if (iImageOffset != bWorkerImage.Length)
					{
						Array.Resize(ref bWorkerImage, iImageOffset);
					}
				}
				else
				{
					Byte[] bCompressedInputBuffer = new byte[ssmStream.Length];
					int iResourceLength = (int)ssmStream.Length;
					int iBytesRead = 0;
					while (iResourceLength > 0)
					{
						int iRead = ssmStream.Read
							(bCompressedInputBuffer, iBytesRead, iResourceLength);
						if (iRead == 0)
						{
							break;
						}
						iBytesRead += iRead;
						iResourceLength -=iRead;
					}

					// The output size comes from the header. SSMUnpack fails unless it produces
					// exactly this many bytes.
					bWorkerImage = new byte[ssmHeader.UPSize];

					if (!SSMUnpack(bCompressedInputBuffer, bWorkerImage))
					{
						//There was a problem uncompressing the worker dll; throw WorkerLoaderException
						StringBuilder strBuilderError = new StringBuilder(2056);
						strBuilderError.Append("Error occurred decompressing resource: ");
						strBuilderError.Append(strResourceName);
						throw new WorkerLoaderException(strBuilderError.ToString());
					}
				}

				FileStream wrkFileStream = null;
				FileStream extractFileStream = null;
				int iMSDelayTime = 100;

				const int iRetryCount = 100;
				// Up to 100 passes with 100 ms pauses, so about 10 seconds in the worst case. Each
				// branch either prepares the next pass or breaks once a matching file is loaded.
				// Several processes may extract to the same path at once.
				for (int iRetry = 0; iRetry < iRetryCount; ++iRetry)
				{
					wrkFileStream = null;
					extractFileStream = null;
					try
					{
						wrkFileStream = File.Open(m_strWorkerLibNameAndPath, 
							FileMode.Open, FileAccess.Read, FileShare.Read);
					}
					catch (DirectoryNotFoundException)
					{
						try
						{
							// The directory may have been created meanwhile by another process. In
							// that case the IOException path retries rather than failing.
							Directory.CreateDirectory(strTempDir);
							continue;
						}	
						catch (System.IO.IOException)
						{
							Thread.Sleep(iMSDelayTime);
							if (Directory.Exists(strTempDir))
							{
								continue;		//try again
							}
							throw;	//bubble up the exception

						}
					}
					catch (FileNotFoundException)
					{
						try
						{
							// CreateNew fails if another process created the file first. The next
							// pass then opens and compares that file instead of overwriting it.
							extractFileStream = File.Open(m_strWorkerLibNameAndPath, FileMode.
								CreateNew, FileAccess.Write, FileShare.None);
							extractFileStream.Write(bWorkerImage, 0, bWorkerImage.Length);
							extractFileStream.Close();
							extractFileStream = null;

							//open the extracted file read-only and verify it before loading
							continue;
						}
						catch (System.IO.IOException)
						{
							if (extractFileStream != null)
							{
								extractFileStream.Close();
								extractFileStream = null;
							}
							Thread.Sleep(iMSDelayTime);
							continue;
						}
					}
					catch (System.IO.IOException)
					{
						Thread.Sleep(iMSDelayTime);
						continue;
					}

					// the file is held open with read sharing only, so it cannot change
					// between this comparison and LoadLibrary
					if (!WorkerFileMatches(wrkFileStream, bWorkerImage))
					{
						wrkFileStream.Close();
						wrkFileStream = null;
						try
						{
							// A file of the wrong size or content is removed so the next pass can
							// write a fresh copy. If deletion fails, it is still retried.
							File.Delete(m_strWorkerLibNameAndPath);
						}
						catch (System.IO.IOException)
						{
						}
						catch (UnauthorizedAccessException)
						{
						}
						Thread.Sleep(iMSDelayTime);
						continue;
					}

					// close open file handles
					if (extractFileStream != null)extractFileStream.Close();
					m_hWorkerLib = LoadLibrary(m_strWorkerLibNameAndPath);
					if (wrkFileStream != null) wrkFileStream.Close();
					if (m_hWorkerLib != IntPtr.Zero)
					{
						break;
					}
				}
				if (m_hWorkerLib == IntPtr.Zero)
				{
					string strError = "Failed to load worker dll: ";
					strError += m_strWorkerLibNameAndPath;
					throw new WorkerLoaderException(strError);
				}
			}
		}

		/// <summary>
		/// True only when the file length and every byte equal the expected image. A short read or
		/// IO error counts as a mismatch. Reads start from the current stream position, which is 0
		/// for a newly opened file.
		/// </summary>
		private static bool WorkerFileMatches(FileStream fileStream, byte[] bExpected)
		{
			try
			{
				if (fileStream.Length != bExpected.Length)
				{
					return false;
				}
				byte[] bActual = new byte[bExpected.Length];
				int iOffset = 0;
				while (iOffset < bActual.Length)
				{
					int iRead = fileStream.Read(bActual, iOffset, bActual.Length - iOffset);
					if (iRead == 0)
					{
						return false;
					}
					iOffset += iRead;
				}
				for (int i = 0; i < bExpected.Length; ++i)
				{
					if (bActual[i] != bExpected[i])
					{
						return false;
					}
				}
				return true;
			}
			catch (System.IO.IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// Decodes the token stream into OutBuffer. Tokens by first byte:
		/// </summary>
		private bool SSMUnpack(byte[] InBuffer, byte[] OutBuffer)
		{
			int		cx;
			uint	wcode;
			uint	wlen, wdist;
			byte	b;

			cx		= 0;
			int outBufferIndex = 0;
	
			while(	true )
			{
				b = InBuffer[cx++];
				if( b < 192 )
				{
					// The table maps each code below 192 to one output byte. Entries from 192 up
					// are never used here.
					OutBuffer[outBufferIndex++] = SSMInverseFreq[b];
				}
				else
				{
					if (b >= 240)
					{
						if (b != 255)
						{
							 b &= 0x0f;
							 // The count is post-decremented, so a low nibble n copies n + 1
							 // bytes. For example, 0xF2 copies the next 3 input bytes.
							 do
							 {
								 OutBuffer[outBufferIndex++] = InBuffer[cx++];
							 } while (b-- != 0);
						}
						else
						{
							// Handle terminator
							if( 255 == InBuffer[cx++] )
							{
								break;
							}

							return(false);	// bad pair or invalid terminator
						}
					}
					else
					{
						// Two-byte reference (bit 13 clear): length is bits 10 to 12 plus 3, so 3
						// to 10. Distance is the low 10 bits. For example, 0xC4 0x05 gives wcode
						// 0xC405, length 1 + 3 = 4, distance 5, so it copies 4 bytes starting 6
						// back. Three-byte reference: length is bits 6 to 11 plus 4, so 4 to 67.
						// Distance is 14 bits formed from the low 6 bits and the next byte.
						wcode = (uint)((b << 8) + InBuffer[cx++]);
						if( 0 == (wcode & 8192) )
						{
							wlen  = ((wcode >> 10) & 7) + 3;
							wdist = wcode & 1023;
						}
						else
						{
							wlen  = ((wcode >> 6) & 63) + 4;
							wdist = ((wcode & 63) << 8) + InBuffer[cx++];
						}
						int outBufferIndex2 = outBufferIndex - ((int)wdist + 1);

						// Copies byte by byte, so a distance shorter than the length repeats
						// already-written output. For example, distance 0 with length 5 repeats
						// the last byte 5 times.
						while(wlen-- > 0)
						{
							OutBuffer[outBufferIndex++] = OutBuffer[outBufferIndex2++];
						}
					}
				}
			}

			// Indexing past either buffer throws IndexOutOfRangeException inside the loop. This
			// check only covers the final lengths.
			if(   cx > InBuffer.Length 
				 || OutBuffer.Length != outBufferIndex
				)
			{
				return(false);
			}

			return(true);
		}

		private static byte[] SSMInverseFreq = new byte[] {
			0	, 255,	0x8B,	0x01,	0x45,	0x03,	0x80,	0xE8,// 0 - 7
			0x02	, 0x66,	0x89,	0x08,	0x26,	0x04,	0x67,	0x05,// 8 - 15
			0x83	, 0x77,	0x10,	0x50,	0xC3,	0xCD,	0x0A,	0x76,// 16 - 23
			0x0F	, 0xCB,	0x06,	0x90,	0x0C,	0xC0,	0x0B,	0xEB,// 24 - 31
			0x85	, 0xB7,	0xE9,	0xA1,	0x55,	0x47,	0xC7,	0x14,// 32 - 39
			0x75	, 0xF0,	0x74,	0x46,	0x09,	0x20,	0x18,	0x88,// 40 - 47
			0x07	, 0x4C,	0x56,	0xEC,	0x8A,	0x8D,	0xC4,	0xC1,// 48 - 55
			0x1C	, 0x5E,	0x31,	0xE0,	0x0E,	0xB8,	0xF8,	0x3B,// 56 - 63
			0x40	, 0x3F,	0xFE,	0xD0,	0xC2,	0x72,	0x7D,	0x81,// 64 - 71
			0x44	, 0x52,	0x6A,	0xB6,	0x24,	0xE4,	0x57,	0xD8,// 72 - 79
			0x1F	, 0x0D,	0x5D,	0x1E,	0x8E,	0x5F,	0x16,	0xFC,// 80 - 87
			0x34	, 0xE5,	0x11,	0xA0,	0xD2,	0x30,	0xFA,	0x33,// 88 - 95
			0x12	, 0xC8,	0x8C,	0x65,	0x94,	0x2B,	0xC6,	0x7E,// 96 - 103
			0x53	, 0xDC,	0x32	,0x35,	0x1A,	0x64,	0x15,	0x19,// 104 - 111
			0x7C	, 0x38,	0x4E,	0xF4,	0xB0,	0x51,	0xD3,	0x73,// 112 - 119
			0x5B	, 0xA3,	0x29,	0x28,	0x4D,	0x3D,	0x82,	0x58,// 120 - 127
			0xF6	, 0xC9,	0xCA,	0x36,	0x2C,	0x39,	0x78,	0xF7,// 128 - 135
			0xE2	, 0x84,	0xD1,	0x70,	0x5A,	0x13,	0x68,	0xD4,// 136 - 143
			0xFB	, 0x9A,	0x6C,	0xF3,	0xBD,	0x21,	0xCC,	0xB4,// 144 - 151
			0x69	, 0x3E,	0x2E,	0x60,	0x42,	0x3C,	0x98,	0x6E,// 152 - 159
			0x1D	, 0x54,	0xB3,	0xA4,	0xDB,	0x25,	0xB2,	0xA5,// 160 - 167
			0x6F	, 0x2D,	0xE1,	0x61,	0x49,	0x95,	0x5C,	0x59,// 168 - 175
			0x6D	, 0xEA,	0xF2,	0x17,	0xD6,	0xBC,	0x4A,	0xA8,// 176 - 183
			0xDA	, 0xEF,	0x3A,	0x37,	0xFD,	0x22,	0x86,	0x2A,// 184 - 191
			0x41	, 0x63,	0x7B,	0x9C,	0xEE,	0xF9,	0x48,	0x7F,// 192 - 199
			0x92	, 0x43,	0xE3,	0x6B,	0x7A,	0xB9,	0xBA,	0x62,// 200 - 207
			0xE6	, 0x79,	0x4F,	0xF1,	0xD9,	0x2F,	0xDE,	0xA7,// 208 - 215
			0xBF	, 0x4B,	0xF5,	0xCE,	0x71,	0xD7,	0xED,	0x96,// 216 - 223
			0xAE	, 0xAC,	0xA2,	0x9D,	0xCF,	0xC5,	0x1B,	0xAF,// 224 - 231
			0xAA	, 0xBE,	0xB1,	0x87,	0xB5,	0xBB,	0xDF,	0xA6,// 232 - 239
			0x99	, 0x91,	0x27,	0xE7,	0xDD,	0x9E,	0x23,	0xA9,// 240 - 247
			0x93	, 0xAD,	0x8F,	0xD5,	0x9B,	0x9F,	0xAB,	0x97,// 248 -255
		};
	}

	////
	// Clean up routine
	//  this is to delete the file from the file system when the process is terminated
	////

	internal class WorkerCleanUp
	{
		public static IntPtr hWorkerLib = IntPtr.Zero;
		public static string strFilePath;

		[DllImport("Kernel32.dll",SetLastError=true)]
		private static extern bool FreeLibrary( IntPtr hModule );

		[DllImport("DorreVik.Common.SSXBC4.4.0.38.0.ssm",EntryPoint="WorkerCanDestroy")]
		internal static extern bool WorkerCanDestroy();

		static private EventHandler eventH = new EventHandler(ProcessExitHandler);

		public static bool WorkerLoaded()
		{
			return (hWorkerLib != IntPtr.Zero);
		} 

		/// <summary>
		/// Runs at process exit. Finalizers run first so objects still using the worker are
		/// finished before it is freed.
		/// </summary>
		public static void ProcessExitHandler(Object sender, EventArgs e)
		{

			GC.Collect();
			GC.WaitForPendingFinalizers();

			if( hWorkerLib != IntPtr.Zero )
			{

				bool bCanDestroy = false;
				// The worker decides whether it may be unloaded. If it says no, the handle stays
				// and only the file deletion is attempted, which fails while the module is mapped
				// and is then ignored.
				bCanDestroy = WorkerCanDestroy();
				if( bCanDestroy )
				{
					bool bRetVal = false;

					// FreeLibrary is repeated until it fails, so every load reference on the
					// module is dropped, not just one.
					do
					{
						bRetVal = FreeLibrary( hWorkerLib );						
					} while(bRetVal);

					hWorkerLib = IntPtr.Zero;
				}
			}

			try
			{
				// A locked or protected file is left behind silently. The next extraction compares
				// it and reuses it if it matches.
				if (strFilePath != null && strFilePath.Length > 0)
				{
					File.Delete(strFilePath);
				}
			}
			catch (System.IO.IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		/// <summary>
		/// Called once, after the first successful load. A failure to subscribe is swallowed, and
		/// the file then stays after exit.
		/// </summary>
		public static void Initialize(string FilePath, IntPtr WorkerLib)
		{
			strFilePath = FilePath;
			hWorkerLib = WorkerLib;
			try
			{
			AppDomain.CurrentDomain.ProcessExit += new EventHandler(ProcessExitHandler);
			}
			catch
			{
			}
		}
	}
}
