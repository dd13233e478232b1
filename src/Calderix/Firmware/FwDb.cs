/*
 * Finds the newest valid firmware package per device in the local search folders, and can fetch
 * newer ones from a remote XML feed on a background thread. InitDb fills the device-to-package
 * table, and the download thread compares the feed against that table, so the table must be built
 * before an online update starts. Progress is reported through DownloadStatus, and a shared run
 * flag lets StopOnlineUpdate cut the thread short and silence further events. Downloaded files are
 * gzip-decompressed into the store folder; they enter the table only on a later InitDb call over a
 * search path that includes that folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using Calderix.Communication;
using System.Threading;
using System.Net;
using System.Xml;

namespace Calderix.Firmware
{
    public class FwDb
    {
        private string[] searchPath;
        /// <summary>
        /// Keyed by the device id read from each package header, holding only the highest version
        /// seen for that device.
        /// </summary>
        private Dictionary<ushort, FwpakInfo> db = new Dictionary<ushort, FwpakInfo>();
        public Dictionary<ushort, FwpakInfo> Db
        {
            get
            {
                return db;
            }
        }
        public FwDb(string[] searchPath)
        {
            this.searchPath = searchPath;
            InitDb();
        }

        /// <summary>
        /// Rebuilds the table from scratch, reading every *.fwpak file in each search folder and
        /// keeping only files whose checksum passes.
        /// </summary>
        public void InitDb()
        {
            FwpakFile fwpakFile;
            db.Clear();
            foreach (string s in searchPath)
            {
                // A folder that is missing or unreadable, or a file that fails to load, ends the
                // scan of that folder silently; later folders are still scanned.
                try
                {
                    string[] dbFiles = System.IO.Directory.GetFiles(s, "*.fwpak");
                    foreach (string s2 in dbFiles)
                    {
                        fwpakFile = new FwpakFile(s2);
                        if (fwpakFile.Check())
                        {
                            ushort device = fwpakFile.Device;
                            FwpakInfo fwpakInfo = new FwpakInfo(s2, fwpakFile.Name, fwpakFile.VersionString);
                            // Duplicates are settled by version: for 1.2.0 already stored and
                            // 1.3.0 found, the newer entry replaces it; an equal or lower version
                            // is ignored.
                            if (db.ContainsKey(device))
                            {
                                FwpakInfo fwpakInfoOld = db[device];
                                if (fwpakInfo.Version > fwpakInfoOld.Version)
                                {
                                    db.Remove(device);
                                    db.Add(device, fwpakInfo);
                                }
                            }
                            else
                            {
                                db.Add(device, fwpakInfo);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Shared with the download thread, which sets it true on start; clearing it makes the
        /// thread skip its remaining steps and stops emitDownloadStatus from raising events.
        /// </summary>
        private bool run = true;
        private Thread t;
        private string storePath;

        public void StopOnlineUpdate()
        {
            run = false;
            if (t != null)
            {
                try
                {
                    // Waits at most 100 ms, so the thread may still be finishing a blocking
                    // network call after this returns.
                    t.Join(100);
                }
                catch { }
            }
        }

        /// <summary>
        /// A separator is appended so file names can be joined directly; any failure to create the
        /// folder or start the thread is swallowed and no event is raised.
        /// </summary>
        public void StartOnlineUpdate(string storePath)
        {
            this.storePath = storePath + Path.DirectorySeparatorChar;
            try
            {
                System.IO.Directory.CreateDirectory(storePath);
                t = new Thread(new ThreadStart(downloadThread));
                t.Name = "Firmware Update Download";
                t.IsBackground = true;
                t.Start();
            }
            catch { }
        }

        // Event handler
        public delegate void DownloadEventHandler(object sender, DownloadEventArgs e);

        // Event
        public event DownloadEventHandler DownloadStatus;

        //emitters
        private void emitDownloadStatus(DownloadEventArgs e)
        {
            // Events are raised on the download thread, so subscribers must marshal to their own
            // thread if needed.
            if (run && DownloadStatus != null)
            {
                DownloadStatus(this, e);
            }
        }

        /// <summary>
        /// Reads the feed, collects the file names of packages that are new or newer than the local
        /// table, downloads each in turn, and reports each step through DownloadStatus.
        /// </summary>
        private void downloadThread()
        {
            run = true;
            // Make a client instance
            WebClient client = new WebClient();
            client.Headers.Add("user-agent", "Firmware.dll");

            // Load XML Feed with the files
            Stream xmlStream = null;
            // Holds file names relative to the remote package folder, in feed order.
            List<string> updString = new List<string>();
            try
            {
                // A failed connection leaves the stream null, which later yields a Failure event
                // with "No connection.".
                xmlStream = client.OpenRead("https://www.audio-vendor.example/update/firmware/fwpak.xml");
            }
            catch (Exception exc)
            {
                string debugMsg = exc.Message;
                xmlStream = null;
            }

            if (run)
            {
                if (xmlStream != null)
                {
                    XmlTextReader xr = new XmlTextReader(xmlStream);
                    // Setting the resolver to null stops the reader from fetching external
                    // resources referenced by the feed.
                    xr.XmlResolver = null;
                    // The version attribute of the fwpak element sets these flags: "1.0" turns on
                    // parsing of update elements, and any other value only changes the message
                    // shown when nothing is found.
                    bool oldFormat = false;
                    bool newFormat = false;
                    while (xr.Read())
                    {
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            if (xr.Name == "fwpak")
                            {
                                while (xr.MoveToNextAttribute())
                                {
                                    if (xr.Name == "version")
                                    {
                                        if (xr.Value == "1.0")
                                        {
                                            oldFormat = true;
                                        }
                                        else
                                        {
                                            newFormat = true;
                                        }
                                    }
                                }
                            }
                            if (oldFormat)
                            {
                                if (xr.Name == "update")
                                {
                                    ushort device = 0;
                                    VersionInfo version = null;
                                    string name = "";
                                    string file = "";
                                    while (xr.MoveToNextAttribute())
                                    {
                                        switch (xr.Name)
                                        {
                                            case "device":
                                                string devStr = xr.Value;
                                                // Only a six-character value such as "0x01A0" is
                                                // accepted; stripping "0x" leaves "01A0", parsed as
                                                // hex to 416. Any other length, or a parse error,
                                                // leaves device at 0.
                                                if (devStr.Length == 6)
                                                {
                                                    try
                                                    {
                                                        devStr = devStr.Replace("0x", "").Trim();
                                                        device = ushort.Parse(devStr, System.Globalization.NumberStyles.HexNumber);
                                                    }
                                                    catch { device = 0; }
                                                }
                                                break;
                                            case "version":
                                                version = new VersionInfo(xr.Value.Trim());
                                                break;
                                            case "name":
                                                name = xr.Value.Trim();
                                                break;
                                            case "file":
                                                file = xr.Value.Trim();
                                                break;
                                        }
                                    }

                                    // Entries with device 0 or no version attribute are skipped.
                                    if (device > 0 && version != null)
                                    {
                                        // A device unknown locally is always offered; a known one
                                        // only when the feed version compares greater than the
                                        // stored one.
                                        if (db.ContainsKey(device))
                                        {
                                            if (version > db[device].Version)
                                            {
                                                updString.Add(file);
                                            }
                                        }
                                        else
                                        {
                                            updString.Add(file);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (updString.Count > 0)
                    {
                        emitDownloadStatus(new DownloadEventArgs(DownloadEventStatus.StartLoading, "Loading updates...", updString.Count));
                        // Counts only successful downloads, so with 3 files and one failure the
                        // Loading events report 1 and 2 while the final Ready still reports 3.
                        int count = 0;
                        foreach (string s in updString)
                        {
                            if (downloadFile(client, "https://www.audio-vendor.example/update/firmware/fwpak/", s))
                            {
                                count++;
                                emitDownloadStatus(new DownloadEventArgs(DownloadEventStatus.Loading, "Loading updates...", count));
                            }
                            else
                            {
                                emitDownloadStatus(new DownloadEventArgs(DownloadEventStatus.Failure, "Failed to download upates. ", count));
                            }
                        }
                        emitDownloadStatus(new DownloadEventArgs(DownloadEventStatus.Ready, "Ready.", updString.Count));
                    }
                    else
                    {
                        // Nothing to download under a non-1.0 feed means the feed format is not
                        // understood here, so the user is asked to update the application instead.
                        if (newFormat)
                        {
                            emitDownloadStatus(new DownloadEventArgs(DownloadEventStatus.Ready, "Please get new version of Calderix Audio Soft.", 0));
                        }
                        else
                        {
                            emitDownloadStatus(new DownloadEventArgs(DownloadEventStatus.Ready, "No updates available.", 0));
                        }
                    }
                }
                else
                {
                    emitDownloadStatus(new DownloadEventArgs(DownloadEventStatus.Failure, "No connection.", 0));
                }
            }
        }

        /// <summary>
        /// Opens the remote file, gunzips it into the store folder and returns false on any error;
        /// if run is cleared before or after opening, nothing is written and the result stays true.
        /// </summary>
        private bool downloadFile(WebClient client, string location, string filename)
        {
            bool success = true;
            if (run)
            {
                Stream fileFwpak = null;
                try
                {
                    fileFwpak = client.OpenRead(location + filename);
                }
                catch
                {
                    fileFwpak = null;
                }

                if (run)
                {
                    if (fileFwpak != null)
                    {
                        try
                        {
                            // A name such as "abc.fwpak.gz" is stored as "abc.fwpak", matching the
                            // pattern InitDb scans for.
                            string filenameFwpak = filename.Replace(".gz", "").Trim();
                            string basePath = Path.GetFullPath(storePath);
                            string targetPath = Path.GetFullPath(storePath + filenameFwpak);
                            // The resolved target must be strictly longer than and start with the
                            // store folder, so a name like "../x.fwpak" that resolves elsewhere is
                            // refused.
                            if (targetPath.Length <= basePath.Length || !targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                            {
                                fileFwpak.Close();
                                return false;
                            }

                            // Load fwpak data
                            GZipStream fileDec = new GZipStream(fileFwpak, CompressionMode.Decompress);

                            // Create and save local copy
                            BinaryWriter fileBin = new BinaryWriter(new FileStream(targetPath, FileMode.Create, FileAccess.Write));
                            // Copies in 128-byte chunks until the gzip stream reports end of data
                            // with a read of 0 bytes.
                            byte[] tmp = new byte[128];
                            while (true)
                            {
                                int bytes = fileDec.Read(tmp, 0, 128);
                                if (bytes == 0)
                                {
                                    break;
                                }
                                fileBin.Write(tmp, 0, bytes);
                            }
                            fileDec.Close();
                            fileBin.Close();
                        }
                        catch { success = false; }
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            return success;
        }
    }

}
