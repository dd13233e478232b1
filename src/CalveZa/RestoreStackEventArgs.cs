using System;
using System.Collections.Generic;

using Calderix.SpeakerArray;

namespace CalveZa
{
    /// <summary>
    /// The speakers the focus panel asks the speaker view to combine again, top to bottom.
    /// </summary>
    public class RestoreStackEventArgs : EventArgs
    {
        private List<CombinedSpeaker> stack;

        public RestoreStackEventArgs(List<CombinedSpeaker> stack)
        {
            this.stack = stack;
        }

        public List<CombinedSpeaker> Stack
        {
            get { return stack; }
        }
    }
}
