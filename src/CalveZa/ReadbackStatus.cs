/*
 * Computes, per channel 1 to 8 and overall, the percentage of counted items whose Readback flag is
 * cleared, and keeps the items still flagged as the wait list. Results sit in the shared value
 * array read by the getters and ToString, and NewData fires only when the overall figure changes.
 */
using Calderix.Communication.Types;
using System;
using System.Collections.Generic;

namespace CalveZa
{
    public sealed class ReadbackStatus
    {
        private bool ready;

        public event EventHandler NewData;

        /// <summary>
        /// Slot 0 holds the overall percentage and slots 1 to 8 the per-channel ones; all read 0
        /// until Calculate runs.
        /// </summary>
        private int[] value = new int[9];

        private List<DataType> waitList;

        public bool Ready => this.ready;

        public List<DataType> WaitList => this.waitList;

        /// <summary>
        /// A null list leaves every earlier result untouched.
        /// </summary>
        public void Calculate(List<DataType> data)
        {
            if (data != null)
            {
                int[] entryCount = new int[9];
                int[] readBackCount = new int[9];
                List<DataType> waiting = new List<DataType>();
                foreach (DataType datum in data)
                {
                    if (!datum.IgnoreReadBackStatus)
                    {
                        // Channel indexes the nine-slot arrays, so a value above 8 throws.
                        entryCount[datum.Channel]++;
                        if (!datum.Readback)
                        {
                            readBackCount[datum.Channel]++;
                        }
                        entryCount[0]++;
                        if (!datum.Readback)
                        {
                            readBackCount[0]++;
                        }
                        else
                        {
                            waiting.Add(datum);
                        }
                    }
                }
                // True when no counted item has Readback set, including when nothing was counted.
                this.ready = readBackCount[0] == entryCount[0];
                for (int i = 1; i <= 8; i++)
                {
                    // An empty channel reports 100; three items on channel 2 with one cleared give
                    // round(33.3) = 33.
                    this.value[i] = entryCount[i] == 0 ? 100 : (int)Math.Round((double)readBackCount[i] / (double)entryCount[i] * 100.0);
                }
                int totalValue = entryCount[0] == 0 ? 100 : (int)Math.Round((double)readBackCount[0] / (double)entryCount[0] * 100.0);
                // Since value[0] starts at 0, the first call with a nonzero total raises NewData.
                if (totalValue != this.value[0])
                {
                    this.value[0] = totalValue;
                    if (this.NewData != null)
                    {
                        this.NewData(this, new EventArgs());
                    }
                }
                this.waitList = waiting;
            }
        }

        public int GetChannelValue(int channel)
        {
            if (channel > 0 && channel <= 8)
            {
                return this.value[channel];
            }
            // Out-of-range channels read 0, unlike empty channels, which read 100.
            return 0;
        }

        public int GetTotalValue()
        {
            return this.value[0];
        }

        public override string ToString()
        {
            return this.value[0].ToString() + "%";
        }
    }
}
