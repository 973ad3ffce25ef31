/*
 * Checks a remote XML release list for builds newer than an installed one, downloads the matching
 * zip packages, and either hands them to an external updater or extracts them in place. The
 * constructor sets up an optional proxy and fetches the XML once, and IsNewVersionAvailable reads
 * that cached text. Each completed Download records a temporary zip path in a shared list, so
 * downloads must come before ApplyUpdates or ApplyEngineUpdates, which both read that list.
 * Download progress is reported through the OnDownloadData event.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using System.Reflection;

namespace Brivanex.Internet
{
	public class SoftwareUpdate
	{
		private string _applicationXmlUrl;
		private string _proxyServer;
		private string _proxyPort;
		private string _proxyUser;
		private string _proxyPassword;
		private string _proxyDomain;
		private string xml;
		private WebProxy _webProxy = null;
		private NetworkCredential _credential = null;
		private WebClient _wc = new WebClient();
		private ArrayList filesToUnzip;

		public SoftwareUpdate(string applicationXmlUrl, string proxyServer, string proxyPort, string proxyUser, string proxyPassword, string proxyDomain)
		{
			WebClient wc = new WebClient();
			this._applicationXmlUrl = applicationXmlUrl;
			this._proxyServer = proxyServer;
			this._proxyPort = proxyPort;
			this._proxyUser = proxyUser;
			this._proxyPassword = proxyPassword;
			this._proxyDomain = proxyDomain;

			// An empty proxyServer means no proxy; otherwise proxyPort must parse as an integer or
			// the constructor throws. Setting WebRequest.DefaultWebProxy affects every later
			// WebRequest in the process, including the size request in Download.
			if(proxyServer != "")
			{
				this._credential = new NetworkCredential(proxyUser, proxyPassword, proxyDomain);
				this._webProxy = new WebProxy(proxyServer, System.Int32.Parse(proxyPort));
				this._webProxy.Credentials = this._credential;
				WebRequest.DefaultWebProxy = this._webProxy;
				wc.Credentials = this._credential;
			}

			// The release list is downloaded only here, and a network failure propagates out of
			// the constructor.
			byte[] b = wc.DownloadData(applicationXmlUrl);
			this.xml = System.Text.Encoding.UTF8.GetString(b, 0, b.Length);
			this.filesToUnzip = new System.Collections.ArrayList();
		}

		public event DownloadData OnDownloadData;

		public bool IsAnotherInstanceRunning()
		{
			Process currentP = Process.GetCurrentProcess();
			// The current process is included in the result, so more than one match means another
			// process with the same name exists.
			Process[] localByName = Process.GetProcessesByName(currentP.ProcessName);

			if (localByName.Length > 1)
			{
				return true;
			}
			return false;
		}

		public bool IsNewVersionAvailable(string applicationId, string buildNumber, out int updatesFound, out string[] downloadUrls)
		{
			updatesFound = 0;
			downloadUrls = null;
			ArrayList downloadUrlsList = new ArrayList();

			// Any exception, such as a non-numeric group or a release missing its build or
			// download attribute, makes the whole call return false, leaving downloadUrls null
			// while updatesFound may already be counted.
			try
			{
				if (this.xml != null)
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.LoadXml(this.xml);

					// applicationId is placed between double quotes in the XPath expression as
					// given.
					XmlNode appNode = xmlDoc.SelectSingleNode("/software/application[@id=\"" + applicationId + "\"]");

					if (appNode != null)
					{
						XmlNodeList releases = appNode.SelectNodes("release");
						string[] installedGroups = buildNumber.Split('.');
						foreach (XmlNode release in releases)
						{
							string build = release.Attributes["build"].InnerText;
							// Compared digit group by digit group; a missing group counts as 0.
							string[] releaseGroups = build.Split('.');
							int i32Compare = 0;
							// Example: installed 1.2 against release 1.2.1 compares 1=1, 2=2, then
							// 1 against a missing 0, giving 1, so the release counts; 1.10 against
							// 1.9 compares 10 to 9 numerically and also counts.
							for (int g = 0; i32Compare == 0 && g < Math.Max(releaseGroups.Length, installedGroups.Length); g++)
							{
								i32Compare = (g < releaseGroups.Length ? System.Convert.ToInt32(releaseGroups[g]) : 0).CompareTo(g < installedGroups.Length ? System.Convert.ToInt32(installedGroups[g]) : 0);
							}

							if(i32Compare > 0)
							{
								updatesFound++;
								downloadUrlsList.Add(release.Attributes["download"].InnerText);
							}
						}
					}
				}

				if (updatesFound > 0)
				{
					downloadUrls = (System.String[])downloadUrlsList.ToArray(typeof(System.String));
				}

				if (updatesFound > 0)
				{
					return true;
				}

				return false;
			}
			catch
			{
				return false;
			}
		}

		public bool Download(string url)
		{
			Stream strm = null;
			System.IO.FileStream fileSreamOut = null;
			try
			{
				strm = _wc.OpenRead(url);
				// Each package is saved under a new GUID name in the user's Personal folder;
				// FileMode.CreateNew throws if that name already exists.
				string tempZipFileName = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				tempZipFileName = tempZipFileName + "\\" + System.Guid.NewGuid() + ".zip";

				fileSreamOut = new System.IO.FileStream(tempZipFileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
				byte[] b = new Byte[1024];
				int i = 0;
				int bytesRead = 0;
				
				// A second request is made only to read ContentLength, which is -1 when the server
				// sends no length; a length beyond Int32 range makes Convert.ToInt32 throw.
				System.Net.WebRequest sizeRequest = System.Net.WebRequest.Create(url);
				if (_credential != null)
				{
					sizeRequest.Credentials = this._credential;
					sizeRequest.Proxy = this._webProxy;
					sizeRequest.Proxy.Credentials = this._credential;
				}
				SoftwareUpdateEventArgs ev = new SoftwareUpdateEventArgs();
				WebResponse sizeResponse = sizeRequest.GetResponse();
				ev.totalDownloadSize = System.Convert.ToInt32(sizeResponse.ContentLength);
				sizeResponse.Close();

				while ((i = strm.Read(b, 0, b.Length)) != 0)
				{
					bytesRead = bytesRead + i;
					fileSreamOut.Write(b, 0, i);
					fileSreamOut.Flush();
					// The same event-args object is reused and raised after every chunk with the
					// running byte total.
					if (OnDownloadData != null)
					{
						ev.bytesReadSoFar = bytesRead;
						OnDownloadData(this, ev);
					}
				}

				fileSreamOut.Close();
				strm.Close();

				if (System.IO.File.Exists(tempZipFileName))
				{
					// Only downloads that reach this point are queued for ApplyUpdates and
					// ApplyEngineUpdates.
					this.filesToUnzip.Add(tempZipFileName);
				}

				sizeRequest.Abort();
				return true;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				if (fileSreamOut != null) fileSreamOut.Close();
				if (strm != null) strm.Close();
			}
		}

		public void ApplyUpdates(string updaterPath)
		{
			string processPath = Application.ExecutablePath;
			StringBuilder args = new StringBuilder();
			// The argument string is the running executable's path followed by every queued zip
			// path, each quoted and space-separated; the trailing space is cut off by the
			// Substring below.
			args.Append("\"" + processPath + "\" ");

			foreach (string s in this.filesToUnzip)
			{
				args.Append("\"" + s + "\" ");
			}

			// Spawn the updater
			if (File.Exists(updaterPath))
			{
				ProcessStartInfo psi = new ProcessStartInfo(updaterPath, args.ToString().Substring(0, args.ToString().Length - 1));
				System.Diagnostics.Process.Start(psi);
			}
			// The application exits whether or not the updater was found and started.
			Application.Exit();
		}

		public void ApplyEngineUpdates(string updaterPath)
		{
			FileInfo f = new FileInfo(updaterPath);
			string dirPath = f.DirectoryName;

			// Each queued zip is extracted into the updater's directory and then deleted; the list
			// itself is not cleared.
			foreach (string s in this.filesToUnzip)
			{
				ICSharpCode.SharpZipLib.Zip.FastZip fz = new FastZip();
				fz.ExtractZip(s, dirPath, "");

				if (File.Exists(s))
				{
					File.Delete(s);
				}
			}
		}

		public string GetAssemblyFileVersion(string filename)
		{
			// Reads the assembly version from the file's metadata, not the Win32 file version
			// resource, and throws if the file is not a .NET assembly.
			return AssemblyName.GetAssemblyName(filename).Version.ToString();
		}

		public delegate void DownloadData(object sender, SoftwareUpdateEventArgs e);
	}

	/// <summary>
	/// Progress snapshot passed to OnDownloadData: bytes written so far and the length reported by
	/// the size request.
	/// </summary>
	public class SoftwareUpdateEventArgs
	{
		public int bytesReadSoFar;
		public int totalDownloadSize;
	}
}
