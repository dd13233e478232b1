/*
 * Carries a transfer progress percentage, 0 to 100, from FwpakProcess; ToString shows one decimal,
 * e.g. 25 giving "25.0%", with the current culture's decimal separator.
 */
using System;

namespace Calderix.Firmware
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public class ProgressEventArgs : EventArgs
    {
        private double value;
        public double Value
        {
            get
            {
                return value;
            }
        }
        public ProgressEventArgs(double value)
        {
            this.value = value;
        }
        public override string ToString()
        {
            return value.ToString("0.0")+"%";
        }
    }
}
