using System;
using Brivanex.Internet;

/// <summary>
/// Looks for newer releases of an application, downloads each with its progress and unpacks them
/// beside the updater.
/// </summary>
class UpdateExample
{
    static int Main(string[] args)
    {
        if (args.Length != 4 && args.Length != 8)
        {
            Console.WriteLine("usage: UpdateExample XMLURL APPLICATIONID BUILD UPDATERPATH [PROXY PORT USER PASSWORD]");
            return 1;
        }
        bool proxy = args.Length == 8;
        SoftwareUpdate update = new SoftwareUpdate(args[0], proxy ? args[4] : "", proxy ? args[5] : "",
            proxy ? args[6] : "", proxy ? args[7] : "", "");
        int updatesFound;
        string[] downloadUrls;
        if (!update.IsNewVersionAvailable(args[1], args[2], out updatesFound, out downloadUrls))
        {
            Console.WriteLine("No update newer than build " + args[2]);
            return 0;
        }
        Console.WriteLine("{0} update(s) found", updatesFound);
        update.OnDownloadData += delegate(object sender, SoftwareUpdateEventArgs e)
        {
            Console.WriteLine("  {0} of {1} bytes", e.bytesReadSoFar, e.totalDownloadSize);
        };
        foreach (string url in downloadUrls)
        {
            Console.WriteLine("Downloading " + url);
            update.Download(url);
        }
        update.ApplyEngineUpdates(args[3]);
        Console.WriteLine("Unpacked beside " + args[3]);
        return 0;
    }
}
