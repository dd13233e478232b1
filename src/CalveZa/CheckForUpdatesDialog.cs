/*
 * Checks for three kinds of update at once when the dialog loads: a newer program build, a newer
 * speaker database file and new firmware. The program check and the speaker download each run on
 * their own background thread, fetch an XML info document over HTTP and parse it with an
 * XmlTextReader. The firmware update is handed to an FwDb object, which reports progress through
 * DownloadStatus events. All three report back through helper methods that re-post themselves with
 * BeginInvoke when called off the UI thread, so only the UI thread touches the controls. The run
 * flag and the FormClosed handler tie the work to the dialog's closing, and the Close button stays
 * disabled until the firmware update reports Ready or Failure.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using System.Reflection;
using System.Threading;
using Calderix;
using Calderix.Firmware;
using Calderix.GUI;

namespace CalveZa
{
    public partial class CheckForUpdatesDialog : Form
    {
        /// <summary>
        /// Endpoints for the speaker info XML, the speaker data file and the program version XML;
        /// both worker threads send a user-agent made of the product name and version with each
        /// request.
        /// </summary>
        private const string SPEAKER_INFO_URL = "https://www.vendor.example/update/speaker/info.xml";
        private const string SPEAKER_DATA_BASE_URL = "https://www.vendor.example/update/speaker/speaker.dat";
        private const string UPDATE_INFO_URL = "https://www.vendor.example/update/software/calveza.xml";

        /// <summary>
        /// Localised string table from which the dialog takes its title and most status texts by
        /// number.
        /// </summary>
        private Dict dict;
        /// <summary>
        /// Worker thread references; both are background threads, so they do not keep the process
        /// alive once the application's foreground threads end.
        /// </summary>
        private Thread speakerUpdateThread;
        /// <summary>
        /// Created in startFirmwareDatabaseUpdate and stopped and unsubscribed in the FormClosed
        /// handler, which checks it for null.
        /// </summary>
        private FwDb db;
        private Thread softwareUpdateThread;

        public CheckForUpdatesDialog(Dict dict)
        {
            InitializeComponent();
            this.dict = dict;
            Text = dict.Get(294); //check for updates...
        }

        private delegate void SpeakerDownloadStatusDelegate(string s);

        /// <summary>
        /// Sets the speaker status label from any thread: off the UI thread it queues a call to
        /// itself with BeginInvoke and returns at once, so the worker does not wait for the label
        /// to change. Any exception, such as BeginInvoke failing after the form's handle is gone,
        /// is discarded.
        /// </summary>
        private void setSpeakerDatabaseStatus(string s)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    SpeakerDownloadStatusDelegate del = new SpeakerDownloadStatusDelegate(setSpeakerDatabaseStatus);
                    this.BeginInvoke(del, new object[] { s });
                }
                else
                {
                    labelSpeakerDatabase.Text = s;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clears the designer placeholder texts, then starts the three updates; the two thread
        /// starters return at once, and the firmware starter disables Close until its final status
        /// arrives.
        /// </summary>
        private void CheckForUpdatesDialog_Load(object sender, EventArgs e)
        {
            labelCalveZa.Text = "";
            labelFirmware.Text = "";
            labelSpeakerDatabase.Text = "";
            startCalveZaUpdateCheck();
            startSpeakerDatabaseUpdate();
            startFirmwareDatabaseUpdate();
        }

        #region CalveZa Update

        /// <summary>
        /// Runs updateCheckThread on a background thread so a slow or failing request does not
        /// block the UI.
        /// </summary>
        private void startCalveZaUpdateCheck()
        {
            softwareUpdateThread = new Thread(updateCheckThread);
            softwareUpdateThread.Name = "Check for new CalveZa Version";
            softwareUpdateThread.IsBackground = true;
            softwareUpdateThread.Start();
        }

        private void startSpeakerDatabaseUpdate()
        {
            speakerUpdateThread = new Thread(downloadThread);
            speakerUpdateThread.Name = "Speaker Database Download";
            speakerUpdateThread.IsBackground = true;
            speakerUpdateThread.Start();
        }

        /// <summary>
        /// Downloads the speaker database when the server advertises a higher version than the
        /// local file. Steps: open the info XML, read the server version, read the local file's
        /// version, copy the remote file over the local one if needed, then reopen it to show its
        /// version and date. Each path ends in one status text: a connect failure, a missing or
        /// unparsable version, the current version and date, or an exception message.
        /// </summary>
        private void downloadThread()
        {
            run = true;

            //we need to identify as a CalveZa running instance to get access to the download url.
            WebClient client = new WebClient();
            string version = Application.ProductVersion;
            client.Headers.Add("user-agent", String.Format("{0} {1}",Application.ProductName,version) );

            //open a stream to the url of the version info
            Stream strm = null;
            // A failure to open the info stream shows the connection-failure text and skips all
            // later steps.
            try
            {
                strm = client.OpenRead(SPEAKER_INFO_URL);
            }
            catch
            {
                setSpeakerDatabaseStatus(dict.Get(117));
                strm = null;
            }

            // The run flag is read only here, once the info stream is open; steps after this point
            // do not check it.
            if (run == true && strm != null)
            {
                XmlTextReader reader1 = new XmlTextReader(strm);
                reader1.XmlResolver = null;
                // valid turns true only after a speakerdata element carries version="1.0", so an
                // update element counts only if it comes after such an element.
                bool valid = false, foundVersion = false;
                int serverVersion = 0;
                while (reader1.Read())
                {
                    //get version node
                    if (reader1.NodeType == XmlNodeType.Element)
                    {
                        if (reader1.Name == "speakerdata")
                        {
                            while (reader1.MoveToNextAttribute())
                            {
                                //valid xml file
                                if (reader1.Name == "version" && reader1.Value == "1.0")
                                    valid = true;
                            }
                        }

                        if (valid && reader1.Name == "update")
                        {
                            while (reader1.MoveToNextAttribute())
                            {
                                switch (reader1.Name)
                                {
                                    case "version":
                                        try
                                        {
                                            // A non-numeric value such as "abc" leaves
                                            // foundVersion false, which leads to the invalid-info
                                            // status in the else branch below.
                                            serverVersion = Convert.ToInt32(reader1.Value);
                                            foundVersion = true;
                                        }
                                        catch
                                        {
                                            serverVersion = 0;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                if (foundVersion)
                {
                    #region start downloading new database
                    try
                    {
                        setSpeakerDatabaseStatus(dict.Get(114)); //checking for updates...
                        int localVersion = 0;
                        string localDate = "";
                        //get local version information
                        string localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                     + Path.DirectorySeparatorChar + "Calderix Audio AG" +
                                     Path.DirectorySeparatorChar + "Speaker" + Path.DirectorySeparatorChar +
                                     "speaker.dat";
                        //Try reading local version information.
                        try
                        {
                            SpeakerDatabase db = new SpeakerDatabase(localPath);
                            localVersion = db.Version;
                            localDate = db.Date;
                        }
                        catch
                        {
                            // A missing or unreadable local file counts as version 0, so any
                            // server version of 1 or more triggers a download.
                            localVersion = 0;
                        }

                        //now compare Versions and download if necessary
                        if (serverVersion > localVersion)
                        {
                            // Example: server 12 against local 10 downloads; server 10 against
                            // local 10 takes the else branch and shows the local version and date.
                            setSpeakerDatabaseStatus(dict.Get(115));
                            strm = client.OpenRead(SPEAKER_DATA_BASE_URL);
                            // FileMode.Create truncates an existing file, so the old database is
                            // overwritten while the copy runs; if the folder does not exist the
                            // constructor throws and the exception message becomes the status.
                            BinaryWriter fstrm = new BinaryWriter(new FileStream(localPath, System.IO.FileMode.Create, System.IO.FileAccess.Write));
                            BinaryReader sr = new BinaryReader(strm);
                            byte[] buffer = new byte[128];
                            // Copies in 128-byte blocks until Read returns 0 at the end of the
                            // response stream.
                            while (true)
                            {
                                int i = sr.Read(buffer, 0, 128);
                                if (i == 0)
                                    break;
                                fstrm.Write(buffer, 0, i);
                            }
                            fstrm.Close();
                            sr.Close();

                            try
                            {
                                // Reopening the written file checks that it parses and supplies
                                // the version and date shown; if it does not parse, the
                                // connection-failure text is shown instead.
                                SpeakerDatabase newDb = new SpeakerDatabase(localPath);
                                setSpeakerDatabaseStatus(String.Format(dict.Get(295),newDb.Version,newDb.Date));
                            }
                            catch
                            {
                                setSpeakerDatabaseStatus(dict.Get(117)); //unable to connect..
                            }
                        }
                        else
                        {
                            setSpeakerDatabaseStatus(String.Format(dict.Get(295),localVersion,localDate));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while opening, reading or writing during the download shows
                        // the exception's own message.
                        setSpeakerDatabaseStatus(ex.Message);
                        strm = null;
                    }

                    #endregion
                }
                else
                {
                    // Reached when no parsable version attribute was found after a valid
                    // speakerdata element.
                    setSpeakerDatabaseStatus(dict.Get(118));
                }
            }
        }

        /// <summary>
        /// Compares the running assembly's build number with the build of the last version element
        /// named CalveZa in the version XML, and shows either the new-version or the up-to-date
        /// text in the link label. If the request fails or no CalveZa entry with a positive build
        /// is found, nothing is shown and the link label stays hidden.
        /// </summary>
        private void updateCheckThread()
        {
            run = true;

            //we need to identify as a CalveZa running instance
            WebClient client = new WebClient();
            string version = Application.ProductVersion;
            client.Headers.Add("user-agent", String.Format("{0} {1}", Application.ProductName, version));

            //open a stream to the url of the version info
            Stream strm = null;
            try
            {
                strm = client.OpenRead(UPDATE_INFO_URL);
            }
            catch
            {
                strm = null;
            }

            int foundBuild = 0;
            string foundVersion = null;

            if (run == true && strm != null)
            {
                XmlTextReader reader1 = new XmlTextReader(strm);
                reader1.XmlResolver = null;
                // Only version elements that follow an update element with version="1.0" are read.
                bool valid = false;
                while (reader1.Read())
                {
                    //get version node
                    if (reader1.NodeType == XmlNodeType.Element)
                    {
                        if (reader1.Name == "update")
                        {
                            while (reader1.MoveToNextAttribute())
                            {
                                //valid xml file
                                if (reader1.Name == "version" && reader1.Value == "1.0")
                                    valid = true;
                            }
                        }

                        if (valid && reader1.Name == "version")
                        {
                            // b and n start afresh for each version element, so a build value
                            // never carries over from another entry.
                            int b = 0;
                            string n = "";
                            while (reader1.MoveToNextAttribute())
                            {
                                switch (reader1.Name)
                                {
                                    case "build":
                                        try
                                        {
                                            // An unparsable build gives 0, and a found build of 0
                                            // makes the check at the end show nothing.
                                            b = Convert.ToInt32(reader1.Value);
                                        }
                                        catch
                                        {
                                            b = 0;
                                        }
                                        break;
                                    case "name":
                                        n = reader1.Value;
                                        break;
                                    case "version_string":
                                        break;
                                }

                                // Once name is CalveZa, each following attribute of the element
                                // overwrites foundVersion with its own value, so the last
                                // attribute wins. For example, build="123" name="CalveZa"
                                // version_string="2.1" gives build 123 and version "2.1". A later
                                // CalveZa element replaces an earlier one.
                                if (n == "CalveZa")
                                {
                                    foundBuild = b;
                                    foundVersion = reader1.Value;
                                }
                            }
                        }
                    }
                }
            }

            if (foundBuild > 0 && foundVersion != null)
            {
                // Example: running build 120 against found build 123 shows the new-version text
                // with the found version string; a found build of 120 or lower shows the
                // up-to-date text.
                if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build < foundBuild)
                {
                    setLinkLabel(String.Format(dict.Get(297), foundVersion));           // new version available
                }
                else
                {
                    setLinkLabel(dict.Get(299));                                        // no new version available
                }
            }
        }

        private delegate void SetTextDelegate(string text);

        /// <summary>
        /// Sets and shows the link label; the thread test is made on the label but the call is
        /// queued on the form, and both belong to the UI thread. Exceptions are discarded as in
        /// setSpeakerDatabaseStatus.
        /// </summary>
        private void setLinkLabel(string text)
        {
            try
            {
                if (labelCalveZa.InvokeRequired)
                {
                    SetTextDelegate del = new SetTextDelegate(setLinkLabel);
                    this.BeginInvoke(del, new object[] { text });
                }
                else
                {
                    labelCalveZa.Text = text;
                    labelCalveZa.Visible = true;
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Firmware Database Update

        /// <summary>
        /// Builds FwDb with two folder paths, one beside the entry assembly and one under the
        /// per-user local application data folder, and starts the online update with the second as
        /// its target.
        /// </summary>
        private void startFirmwareDatabaseUpdate()
        {
            string[] pathOnline = {
                                 Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar + @"Firmware",
                                 Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                             + Path.DirectorySeparatorChar + "Calderix Audio AG" +
                             Path.DirectorySeparatorChar + @"Firmware" };

            db = new FwDb(pathOnline);
            // The marquee style shows activity until the first status event switches the bar to
            // blocks.
            this.progressBar.Style = ProgressBarStyle.Marquee;
            labelFirmware.Text = "Connecting...";
            buttonClose.Enabled = false;

            // The handler is attached before the update starts, so status events raised once it
            // runs reach the dialog.
            db.DownloadStatus += new FwDb.DownloadEventHandler(db_DownloadStatus);
            db.StartOnlineUpdate(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                             + Path.DirectorySeparatorChar + "Calderix Audio AG" +
                             Path.DirectorySeparatorChar + @"Firmware");
        }

        /// <summary>
        /// Called by FwDb, possibly on another thread; it forwards to setStatus, which moves the
        /// work to the UI thread.
        /// </summary>
        private void db_DownloadStatus(object sender, DownloadEventArgs e)
        {
            if (labelFirmware != null)
                setStatus(e);
        }

        private delegate void DownloadStatusDelegate(DownloadEventArgs e);

        /// <summary>
        /// Maps each download status to the progress bar, label and Close button. StartLoading sets
        /// the bar's maximum to e.Count and Loading sets its value to e.Count, so a maximum of 5
        /// followed by counts 1 to 5 fills the bar step by step; Ready fills it and Failure empties
        /// it, and both enable Close. A value outside the bar's range throws, and the catch
        /// discards it, so that update is not shown.
        /// </summary>
        private void setStatus(DownloadEventArgs e)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    DownloadStatusDelegate del = new DownloadStatusDelegate(setStatus);
                    this.BeginInvoke(del, new object[] { e });
                }
                else
                {
                    progressBar.Style = ProgressBarStyle.Blocks;
                    switch (e.Status)
                    {
                        case DownloadEventStatus.Ready:
                            progressBar.Value = progressBar.Maximum;
                            buttonClose.Enabled = true;
                            labelFirmware.Text = dict.Get(296);
                            break;
                        case DownloadEventStatus.Failure:
                            progressBar.Value = 0;
                            buttonClose.Enabled = true;
                            labelFirmware.Text = e.Message;
                            break;
                        case DownloadEventStatus.StartLoading:
                            progressBar.Maximum = e.Count;
                            labelFirmware.Text = e.Message;
                            break;
                        case DownloadEventStatus.Loading:
                            progressBar.Value = e.Count;
                            labelFirmware.Text = e.Message;
                            break;
                    }
                }
            }
            catch
            {
                //ignore
            }
        }

        #endregion

        #region Close Handling

        /// <summary>
        /// Cleared on close; each worker sets it true when it starts and reads it once after
        /// opening its info stream.
        /// </summary>
        private bool run = true;

        /// <summary>
        /// Stops the firmware update and detaches the handler so no further status reaches the
        /// closed form; removing a newly built delegate works because delegates compare equal by
        /// target and method.
        /// </summary>
        private void CheckForUpdatesDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            run = false;

            if (db != null)
            {
                db.DownloadStatus -= new FwDb.DownloadEventHandler(db_DownloadStatus);
                db.StopOnlineUpdate();
            }
        }

        #endregion //Close Handling

        #region Link

        /// <summary>
        /// Opens the product web site with the system's default handler for web addresses; if that
        /// fails, a message asks the user to open it by hand.
        /// </summary>
        private void labelCalveZa_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example");
            }
            catch
            {
                MessageBox.Show("Please use your favourite web browser and enter www.vendor.example", "Can not open url");
            }
        }

        #endregion
    }
}
