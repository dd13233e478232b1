using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Calderix.Communication
{
    /// <summary>
    /// Protokoll der Kommunikation. Es schreibt nur, wenn es mit Enable eingeschaltet wurde
    /// (Programmparameter -log). Die Zeilen werden gesammelt und mit Flush (spätestens bei
    /// Programmende) in die Datei system.log im Anwendungsdatenordner angehängt.
    /// </summary>
    public class SystemLog
    {
        private const int FlushLineCount = 200;

        private static readonly SystemLog instance = new SystemLog();
        private static bool enabled;

        private List<string> lines = new List<string>();
        private string fileName;

        private SystemLog()
        {
            fileName = Path.Combine(Path.Combine(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Calderix Audio AG"), "CalveZa"), "system.log");
        }

        public static SystemLog Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Schaltet das Protokoll ein.
        /// </summary>
        public static void Enable()
        {
            enabled = true;
        }

        public static bool Enabled
        {
            get { return enabled; }
        }

        /// <summary>
        /// Datei, an die Flush anhängt.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Merkt die Zeile mit Uhrzeit vor; ab 200 Zeilen wird geschrieben.
        /// </summary>
        public void WriteLine(string line)
        {
            if (!enabled)
            {
                return;
            }
            bool flush;
            lock (lines)
            {
                lines.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line);
                flush = lines.Count >= FlushLineCount;
            }
            if (flush)
            {
                Flush();
            }
        }

        /// <summary>
        /// Hängt die gesammelten Zeilen an die Datei an. Fehler beim Schreiben werden ignoriert,
        /// das Protokoll darf das Programm nicht stören.
        /// </summary>
        public void Flush()
        {
            lock (lines)
            {
                if (lines.Count == 0)
                {
                    return;
                }
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    File.AppendAllLines(fileName, lines);
                }
                catch
                {
                }
                lines.Clear();
            }
        }

        /// <summary>
        /// Bytes als Hex Text, z.B. { 0x01, 0xA0 } ergibt "01 A0".
        /// </summary>
        public static string GetHexString(byte[] data)
        {
            if (data == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(' ');
                }
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
