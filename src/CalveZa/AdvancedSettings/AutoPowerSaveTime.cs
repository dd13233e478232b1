using System;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Auto power save times in minutes; 0 switches auto power save off.
    /// </summary>
    static class AutoPowerSaveTime
    {
        /// <summary>
        /// The times AutoPowerSaveDialog offers, Off first.
        /// </summary>
        public static readonly int[] Times = { 0, 5, 10, 15, 20, 30, 45, 60, 90, 120, 180, 240 };

        public static string GetTimeString(int time)
        {
            if (time == 0)
            {
                return "Off";
            }
            return String.Format("{0} min", time);
        }
    }
}
