using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Brivanex.Internet;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

/// <summary>
/// Tests in one collection never run in parallel, which matters here because they share the
/// Personal folder and the process-wide default proxy.
/// </summary>
[Collection("WinForms")]
public class SoftwareUpdateTests : IDisposable
{
    readonly LocalHttpServer server = new LocalHttpServer();
    static readonly string Personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    public SoftwareUpdateTests()
    {
        // The releases are out of order and include one older build, so the expected result checks
        // both filtering and document order; only r101.zip is served.
        server.Files["app.xml"] = Encoding.ASCII.GetBytes(
            "<software><application id=\"demo\">" +
            "<release build=\"1.0.1\" download=\"" + server.Url("r101.zip") + "\"/>" +
            "<release build=\"0.9.9\" download=\"" + server.Url("r099.zip") + "\"/>" +
            "<release build=\"1.1.0\" download=\"" + server.Url("r110.zip") + "\"/>" +
            "</application></software>");
        // The central directory is written when the zip stream is disposed, so ToArray must come
        // after the using block; ToArray still works on a closed MemoryStream.
        MemoryStream zip = new MemoryStream();
        using (ZipOutputStream output = new ZipOutputStream(zip))
        {
            output.PutNextEntry(new ZipEntry("engine.txt"));
            byte[] text = Encoding.ASCII.GetBytes("release 1.0.1");
            output.Write(text, 0, text.Length);
        }
        server.Files["r101.zip"] = zip.ToArray();
    }

    public void Dispose()
    {
        server.Dispose();
    }

    SoftwareUpdate Connect()
    {
        return new SoftwareUpdate(server.Url("app.xml"), "", "", "", "", "");
    }

    static string[] Zips()
    {
        // Downloads land in a folder other files share, so the tests compare listings taken before
        // and after.
        return Directory.GetFiles(Personal, "*.zip");
    }

    [Fact]
    public void FindsTheReleasesNewerThanTheBuildInTheXmlItDownloaded()
    {
        int updatesFound;
        string[] downloadUrls;
        Assert.True(Connect().IsNewVersionAvailable("demo", "1.0.0", out updatesFound, out downloadUrls));
        Assert.Equal(2, updatesFound);
        Assert.Equal(new[] { server.Url("r101.zip"), server.Url("r110.zip") }, downloadUrls);
        Assert.StartsWith("GET /app.xml ", server.Requests[0]);

        // A four-group build, as GetAssemblyFileVersion gives it, against three-group releases.
        Assert.True(Connect().IsNewVersionAvailable("demo", "1.0.0.0", out updatesFound, out downloadUrls));
        Assert.Equal(new[] { server.Url("r101.zip"), server.Url("r110.zip") }, downloadUrls);
    }

    [Fact]
    public void FindsNothingForAnUnknownApplicationOrWhenNothingIsNewer()
    {
        SoftwareUpdate update = Connect();
        int updatesFound;
        string[] downloadUrls;
        Assert.False(update.IsNewVersionAvailable("other", "0.0.1", out updatesFound, out downloadUrls));
        Assert.Equal(0, updatesFound);
        Assert.Null(downloadUrls);
        // An equal build is not counted as newer.
        Assert.False(update.IsNewVersionAvailable("demo", "1.1.0", out updatesFound, out downloadUrls));
        Assert.Equal(0, updatesFound);
        Assert.Null(downloadUrls);
    }

    [Fact]
    public void ReadsTheXmlThroughTheProxyWithItsCredentials()
    {
        // DefaultWebProxy is process-wide and is put back so later tests don't go through this
        // proxy.
        IWebProxy before = WebRequest.DefaultWebProxy;
        server.ProxyCredential = "user:secret";
        try
        {
            // A host under .invalid never resolves, so the XML can only arrive through the local
            // server acting as the proxy.
            SoftwareUpdate update = new SoftwareUpdate("http://updates.invalid/app.xml", "127.0.0.1", server.Port.ToString(), "user", "secret", "");
            int updatesFound;
            string[] downloadUrls;
            Assert.True(update.IsNewVersionAvailable("demo", "1.0.0", out updatesFound, out downloadUrls));
            Assert.Contains(server.Requests, r => r.StartsWith("GET http://updates.invalid/app.xml ")
                && r.Contains("Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:secret"))));
        }
        finally
        {
            WebRequest.DefaultWebProxy = before;
        }
    }

    [Fact]
    public void DownloadSavesTheZipInThePersonalFolderAndReportsProgress()
    {
        SoftwareUpdate update = Connect();
        List<SoftwareUpdateEventArgs> progress = new List<SoftwareUpdateEventArgs>();
        // The two fields are copied so the list keeps the values from each event.
        update.OnDownloadData += (sender, e) => progress.Add(new SoftwareUpdateEventArgs { bytesReadSoFar = e.bytesReadSoFar, totalDownloadSize = e.totalDownloadSize });
        string[] before = Zips();

        Assert.True(update.Download(server.Url("r101.zip")));

        // Single fails if any other zip appears in the folder during the download.
        string saved = Zips().Except(before).Single();
        try
        {
            Assert.Equal(server.Files["r101.zip"], File.ReadAllBytes(saved));
            Assert.NotEmpty(progress);
            Assert.All(progress, p => Assert.Equal(server.Files["r101.zip"].Length, p.totalDownloadSize));
            Assert.Equal(server.Files["r101.zip"].Length, progress.Last().bytesReadSoFar);
        }
        finally
        {
            File.Delete(saved);
        }
    }

    [Fact]
    public void ApplyEngineUpdatesUnpacksEachDownloadBesideTheUpdaterAndDeletesIt()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        SoftwareUpdate update = Connect();
        string[] before = Zips();
        update.Download(server.Url("r101.zip"));

        // No updater.exe exists; only its folder is used as the target.
        update.ApplyEngineUpdates(Path.Combine(folder, "updater.exe"));

        Assert.Equal("release 1.0.1", File.ReadAllText(Path.Combine(folder, "engine.txt")));
        Assert.Empty(Zips().Except(before));
    }

    [Fact]
    public void ApplyUpdatesStartsTheUpdaterWithTheProgramAndTheDownloads()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        string updater = Path.Combine(folder, "updater.sh");
        string argsFile = Path.Combine(folder, "args.txt");
        // The script writes to a temporary name and then renames it, so the polling loop below
        // never reads a half-written argument list.
        File.WriteAllText(updater, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"" + argsFile + ".tmp\"\nmv \"" + argsFile + ".tmp\" \"" + argsFile + "\"\n");
        // Needs a Unix-like system with chmod and /bin/sh.
        System.Diagnostics.Process.Start("chmod", "+x " + updater).WaitForExit();
        SoftwareUpdate update = Connect();
        string[] before = Zips();
        update.Download(server.Url("r101.zip"));
        string saved = Zips().Except(before).Single();

        // Application.Exit ends this thread's message loop, so it runs on a thread of its own.
        Thread thread = new Thread(() => update.ApplyUpdates(updater));
        thread.Start();
        thread.Join();

        // The updater runs as a separate process that nobody waits on, so this polls for up to 100
        // × 50 ms = 5 seconds.
        for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
        {
            Thread.Sleep(50);
        }
        // The zip is deleted before the assertion so it is removed even when the assertion fails.
        File.Delete(saved);
        // The download path is joined with "\\" as the library writes it.
        Assert.Equal(new[] { Application.ExecutablePath, Personal + "\\" + Path.GetFileName(saved) }, File.ReadAllLines(argsFile));
    }

    [Fact]
    public void TellsNoOtherInstanceRunsAndReadsAnAssemblysVersion()
    {
        SoftwareUpdate update = Connect();
        Assert.False(update.IsAnotherInstanceRunning());
        Assert.Equal("1.0.0.0", update.GetAssemblyFileVersion(typeof(SoftwareUpdate).Assembly.Location));
    }
}
