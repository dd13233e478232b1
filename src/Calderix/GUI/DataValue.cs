/*
 * Maps element types onto members of data objects by reflection and converts values on the way in
 * and out. Resolve chooses a member name: first the requested type, then its alias, then the first
 * usable name from a fixed list. TryGet, TryGetBool and Set then read or write that member, and
 * Format turns a number into display text with a unit. Status reduces several status data types to
 * 0, 1 or 2. Every member lookup goes through member(), so all of these see the same set of usable
 * properties and fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Calderix.Communication;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Reads and writes the value an element shows on a data type, by member name: the "type" an
    /// XML layout gives a fader, knob, edit or toggle is the name of the data's property ("Gain",
    /// "Freq", "Q", "Delay", "Ratio", "Inv", ...). Without a type the first of the usual names the
    /// data has is used. A write marks the data Changed (and not Readback), so the device's send
    /// loop sends it.
    /// </summary>
    internal static class DataValue
    {
        /// <summary>
        /// Search order matters: the first name the data has with a numeric member is chosen, so a
        /// type with both Gain and Level resolves to Gain.
        /// </summary>
        private static readonly string[] numberNames = { "Gain", "SubLevel", "Threshold", "Delay", "Frequency", "Freq", "Level", "Value", "Limit", "Time", "Release", "Attack" };
        private static readonly string[] switchNames = { "On", "IsStandby", "Standby", "Locked" };
        /// <summary>
        /// Frequency and Freq map both ways, so either spelling finds whichever one the data
        /// declares. Alias keys match without regard to case.
        /// </summary>
        private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Frequency", "Freq" },
            { "Freq", "Frequency" },
            { "Level", "Gain" },
            { "Mute", "On" },
            { "Polarity", "Inv" },
            { "Invert", "Inv" },
            { "Standby", "IsStandby" }
        };

        /// <summary>
        /// The member name to use on d for a numeric (or, with asSwitch, a bool) value, or null.
        /// </summary>
        public static string Resolve(DataType d, string type, bool asSwitch)
        {
            if (d == null)
            {
                return null;
            }
            if (!String.IsNullOrEmpty(type))
            {
                // The requested name is tried as given before its alias. For example, "Level" on
                // data with only a Gain member fails here, and the alias then finds "Gain".
                string name = find(d, type, asSwitch);
                if (name == null)
                {
                    string alias;
                    if (aliases.TryGetValue(type, out alias))
                    {
                        name = find(d, alias, asSwitch);
                    }
                }
                // A type that neither it nor its alias can resolve does not fail; it falls through
                // to the default name list.
                if (name != null)
                {
                    return name;
                }
            }
            foreach (string n in (asSwitch ? switchNames : numberNames))
            {
                string name = find(d, n, asSwitch);
                if (name != null)
                {
                    return name;
                }
            }
            return null;
        }

        public static bool TryGet(DataType d, string name, out double value)
        {
            value = 0;
            // A null here means either no usable member or a member that currently holds null;
            // both give false with value 0.
            object o = read(d, name);
            if (o == null)
            {
                return false;
            }
            try
            {
                // Conversion failures, such as a non-numeric string, are caught and also give
                // false.
                value = Convert.ToDouble(o, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool TryGetBool(DataType d, string name, out bool value)
        {
            value = false;
            object o = read(d, name);
            if (o == null)
            {
                return false;
            }
            // Non-bool values count as true when nonzero, so an int 2 or a double 0.5 reads as
            // true.
            if (o is bool)
            {
                value = (bool)o;
                return true;
            }
            try
            {
                value = Convert.ToDouble(o, CultureInfo.InvariantCulture) != 0;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The string Name a data type carries ("" when unset), or null when it has none.
        /// </summary>
        public static string Name(DataType d)
        {
            // Only a public instance property typed string counts; a field named Name or a
            // non-string Name gives null.
            PropertyInfo p = d.GetType().GetProperty("Name", BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.PropertyType == typeof(string))
            {
                return (string)p.GetValue(d, null) ?? "";
            }
            return null;
        }

        /// <summary>
        /// Writes a number or bool into the member and marks the data for sending.
        /// </summary>
        public static bool Set(DataType d, string name, object value)
        {
            MemberInfo m = member(d, name);
            if (m == null)
            {
                return false;
            }
            Type t = memberType(m);
            object v;
            try
            {
                if (t == typeof(bool))
                {
                    // A bool member accepts a bool as is or any number as "nonzero is true".
                    v = (value is bool) ? value : (Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0);
                }
                else if (t == typeof(object))
                {
                    // A member typed object takes the runtime type of its current value. For
                    // example, an int 5 written with 2.0 stores int 2. A null or bool current
                    // value stores the given value unchanged.
                    object current = read(d, name);
                    v = (current != null && !(current is bool) && !(value is bool)) ? Convert.ChangeType(value, current.GetType(), CultureInfo.InvariantCulture) : value;
                }
                else if (value is bool)
                {
                    // A bool written to a numeric member becomes 1 or 0 of that member's type.
                    v = Convert.ChangeType((bool)value ? 1 : 0, t, CultureInfo.InvariantCulture);
                }
                else if (t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(long) || t == typeof(ushort))
                {
                    // Integer members are rounded first with Math.Round, which rounds halves to
                    // even, so 2.6 stores 3 and 2.5 stores 2.
                    v = Convert.ChangeType(Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture)), t, CultureInfo.InvariantCulture);
                }
                else
                {
                    v = Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                // A value that cannot be converted, such as 300 into a byte member, returns false
                // before anything is written, so the data is neither changed nor marked.
                return false;
            }

            PropertyInfo p = m as PropertyInfo;
            if (p != null)
            {
                p.SetValue(d, v, null);
            }
            else
            {
                ((FieldInfo)m).SetValue(d, v);
            }
            // The flags are set only after a successful write.
            d.Readback = false;
            d.Changed = true;
            return true;
        }

        /// <summary>
        /// The status a data type reports: 0 ok, 1 warning, 2 fault. Device status (network),
        /// controls and amplifier status report their own status id; a device in standby is a
        /// warning.
        /// </summary>
        public static int Status(DataType d)
        {
            if (d == null)
            {
                return 0;
            }
            // A device in standby reports 1, a warning; otherwise Standby reports 0.
            if (d is Standby)
            {
                return ((Standby)d).IsStandby ? 1 : 0;
            }
            if (d is Controls)
            {
                // Negative status ids are clamped to 0 for Controls and for device status, as they
                // are for the reflection fallback below.
                return Math.Max(0, ((Controls)d).GetStatusId());
            }
            if (d is DeviceStatusDataType)
            {
                ComDeviceStatus status = ((DeviceStatusDataType)d).Status;
                return status != null ? Math.Max(0, status.GetStatusId()) : 0;
            }
            if (d is BittnerAmpStatus)
            {
                // This id is returned without clamping.
                return ((BittnerAmpStatus)d).GetStatusId();
            }
            // Other amplifier status types report their status id the same way.
            MethodInfo getStatus = d.GetType().GetMethod("GetStatusId", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            // Any other type with a public, parameterless GetStatusId returning int is handled the
            // same way; types without one report 0.
            if (getStatus != null && getStatus.ReturnType == typeof(int))
            {
                return Math.Max(0, (int)getStatus.Invoke(d, null));
            }
            return 0;
        }

        /// <summary>
        /// Shows a value with the unit its member name stands for.
        /// </summary>
        public static string Format(string name, double value)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            // Matching ignores case, and a null name uses the default format.
            switch ((name ?? "").ToLowerInvariant())
            {
                case "gain":
                case "sublevel":
                case "threshold":
                case "limit":
                case "compress":
                case "level":
                    // The sign is always shown except at zero: 3 gives "+3.0 dB", -2.5 gives "-2.5
                    // dB" and 0 gives "0.0 dB".
                    return value.ToString("+0.0;-0.0;0.0", c) + " dB";
                case "freq":
                case "frequency":
                    // Values from 1000 up switch to kHz. For example, 1500 gives "1.50 kHz" and
                    // 440 gives "440 Hz".
                    if (value >= 1000)
                    {
                        return (value / 1000).ToString("0.00", c) + " kHz";
                    }
                    return value.ToString("0", c) + " Hz";
                case "q":
                    return value.ToString("0.00", c);
                case "delay":
                    return value.ToString("0.00", c) + " ms";
                case "attack":
                case "release":
                case "time":
                    return value.ToString("0", c) + " ms";
                case "ratio":
                    return value.ToString("0.0", c) + ":1";
                default:
                    // Up to two decimals are shown with no trailing zeros, so 2.5 gives "2.5" and
                    // 3 gives "3".
                    return value.ToString("0.##", c);
            }
        }

        private static string find(DataType d, string name, bool asSwitch)
        {
            MemberInfo m = member(d, name);
            if (m == null)
            {
                return null;
            }
            Type t = memberType(m);
            bool isBool = t == typeof(bool);
            // Decimal counts as numeric here. In Set it is handled by the general ChangeType
            // branch rather than the rounding one.
            bool isNumber = t == typeof(double) || t == typeof(float) || t == typeof(int) || t == typeof(short) || t == typeof(long) || t == typeof(byte) || t == typeof(ushort) || t == typeof(decimal);
            // For a member typed object, its current value decides: a bool makes it a switch, any
            // other non-null value makes it a number, and null makes it neither.
            if (t == typeof(object))
            {
                object o = read(d, m.Name);
                isBool = o is bool;
                isNumber = o != null && !isBool;
            }
            if (asSwitch ? isBool : isNumber)
            {
                // The member's declared name is returned, so a type given as "gain" resolves to
                // "Gain".
                return m.Name;
            }
            return null;
        }

        private static MemberInfo member(DataType d, string name)
        {
            if (d == null || String.IsNullOrEmpty(name))
            {
                return null;
            }
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            PropertyInfo p = d.GetType().GetProperty(name, flags);
            // A property must be both readable and writable and must not be an indexer. This means
            // Resolve never picks a member that Set cannot write.
            if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
            {
                return p;
            }
            // A field is used only when no suitable property exists, and readonly fields are
            // skipped.
            FieldInfo f = d.GetType().GetField(name, flags);
            if (f != null && !f.IsInitOnly)
            {
                return f;
            }
            return null;
        }

        private static Type memberType(MemberInfo m)
        {
            PropertyInfo p = m as PropertyInfo;
            // m is always a property or a field here, because member() returns nothing else.
            return p != null ? p.PropertyType : ((FieldInfo)m).FieldType;
        }

        private static object read(DataType d, string name)
        {
            MemberInfo m = member(d, name);
            if (m == null)
            {
                return null;
            }
            PropertyInfo p = m as PropertyInfo;
            return p != null ? p.GetValue(d, null) : ((FieldInfo)m).GetValue(d);
        }
    }
}
