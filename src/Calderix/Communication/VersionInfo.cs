/*
 * Holds a three-part firmware version, either built from three numbers or parsed from a dotted
 * string, and orders versions part by part from H down to M. The string constructor fills a
 * three-slot array that stays zero wherever a part is missing or unparsable. CompareTo drives both
 * comparison operators, and ToString writes the parts back in dotted form.
 */
using System;

namespace Calderix.Communication
{
    /// <summary>
    /// Firmware Version aus drei Teilen "H.L.M", z.B. "2.10.3". Verglichen wird Teil für Teil.
    /// </summary>
    public class VersionInfo : IComparable<VersionInfo>
    {
        private int versionH;
        private int versionL;
        private int versionM;

        public VersionInfo(int versionH, int versionL, int versionM)
        {
            this.versionH = versionH;
            this.versionL = versionL;
            this.versionM = versionM;
        }

        /// <summary>
        /// Liest "H.L.M". Fehlende oder ungültige Teile zählen als 0, ein leerer oder nicht
        /// gesetzter Text ergibt 0.0.0.
        /// </summary>
        public VersionInfo(string versionString)
        {
            int[] parts = new int[3];
            if (versionString != null)
            {
                string[] split = versionString.Trim().Split('.');
                for (int i = 0; i < split.Length && i < parts.Length; i++)
                {
                    // TryParse writes 0 into the slot when it fails, so "2.x.3" gives 2.0.3.
                    int.TryParse(split[i].Trim(), out parts[i]);
                }
            }
            versionH = parts[0];
            versionL = parts[1];
            versionM = parts[2];
        }

        public int VersionH
        {
            get { return versionH; }
        }

        public int VersionL
        {
            get { return versionL; }
        }

        public int VersionM
        {
            get { return versionM; }
        }

        public int CompareTo(VersionInfo other)
        {
            // Parts compare as numbers, so 2.10.3 is greater than 2.9.9, and 3.0.0 is greater than
            // both.
            if (versionH != other.versionH)
            {
                return versionH.CompareTo(other.versionH);
            }
            if (versionL != other.versionL)
            {
                return versionL.CompareTo(other.versionL);
            }
            return versionM.CompareTo(other.versionM);
        }

        public static bool operator <(VersionInfo a, VersionInfo b)
        {
            return a.CompareTo(b) < 0;
        }

        public static bool operator >(VersionInfo a, VersionInfo b)
        {
            return a.CompareTo(b) > 0;
        }

        public override string ToString()
        {
            return String.Format("{0}.{1}.{2}", versionH, versionL, versionM);
        }
    }
}
