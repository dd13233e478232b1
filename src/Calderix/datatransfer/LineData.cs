/*
 * Holds command data: each command class carries a command name, a channel, an index, a value, an
 * id and a changed flag. LineData pre-allocates grids of these, one object per channel and per
 * index 0..64, with each object's channel and index set to its own slot. It also holds two
 * crossover commands and two further 65-element arrays. LineDevice records a device's id, type,
 * name and status.
 */
using System;
using System.Windows.Forms;

namespace Calderix.datatransfer
{
    public class Delaycommand
    {
        public string command = "SetStepDelay";
        public int channel = 1;
        public int index = 1;
        public int delay = 0;
        public int id = 0;
        public bool changed = false;
    }

    public class FocusDelaycommand
    {
        public string command = "SetFocusDelay";
        public int channel = 1;
        public int index = 1;
        public double delay = 0;
        public int id = 0;
        public bool changed = false;
    }


    public class Gaincommand
    {
        public string command = "SetGainLine";
        public int channel = 1;
        public int index = 1;
        public double gain = -140;
        public int id = 0;
        public bool changed = false;
    }

    public class PreGaincommand
    {
        public string command = "SetGain";
        public int channel = 1;
        public int index = 3;
        public int on = 1;
        public double gain = 0;
        public int id = 0;
        public bool changed = false;
    }

    public class Xovercommand
    {
        public string command = "SetXover";
        public int channel = 1;
        public int index = 3;
        public Boolean on = false;
        public double freq = 2000;
        public int lhtype = 1;
        public int flags = 0;
        public int id = 0;
        public bool changed = false;
    }

    public class LineData
    {
        public int count = 8;
        public Xovercommand xover1 = new Xovercommand();
        public Xovercommand xover2 = new Xovercommand();
        /// <summary>
        /// The first dimension is the channel (0..4), the second the index (0..64); the constructor
        /// fills every element.
        /// </summary>
        public Delaycommand[,] stepdelay = new Delaycommand[5, 65];
        /// <summary>
        /// Channels 0..2 by index 0..64, all filled by the constructor.
        /// </summary>
        public FocusDelaycommand[,] focusdelay = new FocusDelaycommand[3, 65];
        public Gaincommand[] gain1 = new Gaincommand[65];
        public Gaincommand[] gain2 = new Gaincommand[65];
        /// <summary>
        /// Holds Gaincommand objects, so each entry carries "SetGainLine", not PreGaincommand's
        /// "SetGain".
        /// </summary>
        public Gaincommand[] pregain = new Gaincommand[9];

        /// <summary>
        /// Both arrays are allocated with 65 slots, but the constructor does not fill them.
        /// </summary>
        public Calderix.Communication.Types.SystemDelay[] Delay = new Calderix.Communication.Types.SystemDelay[65];
        public Calderix.Communication.Types.DynamicGain[] Gain = new Calderix.Communication.Types.DynamicGain[65];

        public bool changed = false;
        public bool sendenable = false;

        public LineData()
        {
            // The two crossovers differ only in index (3 and 4); both keep channel 1.
            xover1.index = 3;
            xover2.index = 4;

            for (int i = 0; i <= 64; i++)
            {
                for (int j = 0; j <= 2; j++)
                {
                    // The channel and index are set to the array position, so element [j, i] names
                    // channel j, index i.
                    focusdelay[j, i] = new FocusDelaycommand();
                    focusdelay[j, i].index = i;
                    focusdelay[j, i].channel = j;
                }

                for (int j = 0; j <= 4; j++)
                {
                    stepdelay[j, i] = new Delaycommand();
                    stepdelay[j, i].index = i;
                    stepdelay[j, i].channel = j;
                }

                // gain1 keeps the default channel 1; gain2 is set to channel 2. Both use the same
                // indices 0..64.
                gain1[i] = new Gaincommand();
                gain1[i].index = i;

                gain2[i] = new Gaincommand();
                gain2[i].channel = 2;
                gain2[i].index = i;
            }

            for (int i = 0; i <= 8; i++)
            {
                pregain[i] = new Gaincommand();
                // The 9 entries get indices 2..10 and keep channel 1.
                pregain[i].index = i + 2;
            }
        }
    }

    public class LineDevice
    {
        public int id = 0;
        public string deviceType;
        public string deviceName;
        public string status;
    }

}
