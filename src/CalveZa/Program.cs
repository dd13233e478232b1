/*
 * Starts the application by checking the installed .NET Framework release, then either handles a
 * single firmware or preset file argument or opens the main window.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;
using CalveZa;

namespace CalveZa
{

    static class Program
    {

        private static int MIN_NET_RELEASE = 394254;


        private static string NET_VERSION_INFO = "Microsoft .NET Framework 4.6.1 or later is required.";

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            int release = 0;
            try
            {
                // A missing key makes OpenSubKey return null and the call throw, while a missing
                // value converts to 0. Either way the release is 0 and the warning shows.
                release = Convert.ToInt32(Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full").GetValue("Release"));
            }
            catch
            {
                release = 0;
            }

            // The warning does not stop startup, and the program continues after it is closed.
            if (release < MIN_NET_RELEASE)
            {
                MessageBox.Show(
                    string.Format("{0}\n\nRelease is {1}.", NET_VERSION_INFO, release),
                    "CalveZa",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
            }

            string firmwareFile = null;
            string presetFile = null;
            // Only a single argument is inspected, and the extension match is case-sensitive, so
            // any other argument list goes unchanged to MainWindow.
            if (args.Length == 1)
            {
                if (args[0].EndsWith(".fwpak"))
                {
                    firmwareFile = args[0];
                }
                else if (args[0].EndsWith(".prst"))
                {
                    presetFile = args[0];
                }
            }

            // Preset files are not opened here, and the program exits after the hint.
            if (presetFile != null)
            {
                MessageBox.Show("Use \"File\" -> \"Import\" in CalveZa to load this file.", "Preset file");
                return;
            }

            if (firmwareFile != null)
            {
                CopyFirmware.Copy(firmwareFile);
                return;
            }
            Application.Run(new MainWindow(args));
        }
    }
}
