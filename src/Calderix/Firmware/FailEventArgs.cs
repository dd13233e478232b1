/*
 * Names why a firmware transfer stopped, and carries that reason to Fail subscribers; ToString
 * returns just the enum name, such as "Timeout".
 */
using System;

namespace Calderix.Firmware
{
    public enum FwpakProcessFailureReason { Timeout, Verify, Abort }

    public delegate void FailEventHandler(object sender, FailEventArgs e);

    public class FailEventArgs : EventArgs
    {
        private FwpakProcessFailureReason reason;
        public FwpakProcessFailureReason Reason
        {
            get
            {
                return reason;
            }
        }
        public FailEventArgs(FwpakProcessFailureReason reason)
        {
            this.reason = reason;
        }
        public override string ToString()
        {
            return reason.ToString();
        }
    }
}
