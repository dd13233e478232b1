/*
 * Keeps channel link switches and data items in step: when a Volume reports new data and its
 * channel's switch is pressed, its gain change and on state are copied to every other Volume whose
 * switch is pressed. Switch Selected events either record which channels are linked or restore
 * pressed states from a switch's stored links. Link flags are exported and imported as one byte
 * per switch.
 */
using System;
using System.Collections.Generic;
using Calderix.Communication.Types;
using Calderix.Communication;
using System.Windows.Forms;

namespace Calderix.GUI {
    /// <summary>
    /// Pairs a device with a channel number; both are fixed at construction.
    /// </summary>
    public class GroupSpeakerPresetEntry {
        private int channel;
        private CalderixDevice device;

        public GroupSpeakerPresetEntry(CalderixDevice device, int channel) {
            this.device = device;
            this.channel = channel;
        }

        public CalderixDevice Device {
            get {
                return this.device;
            }
        }

        public int Channel {
            get {
                return this.channel;
            }
        }
    }

    public sealed class LinkGroup {
        private Dictionary<int, LinkSwitch> switches = new Dictionary<int, LinkSwitch>();
        private List<Calderix.Communication.Types.DataType> ConnectedData = new List<Communication.Types.DataType>();
        private bool linksEnabled = true;
        /// <summary>
        /// True while linkChange pushes changes to other Volumes, so their NewData events do not
        /// spread the change again.
        /// </summary>
        private bool soft_locked;

        #region - constructor -
        public LinkGroup() {
        }
        #endregion - constructor -

        #region - public functions -

        /// <summary>
        /// Only switches with a positive channel are registered, keyed by that channel, so a second
        /// switch with the same channel makes Dictionary.Add throw.
        /// </summary>
        public void ConnectLinkSwitch(LinkSwitch linkSwitch) {
            if (linkSwitch.Channel > 0) {
                switches.Add(linkSwitch.Channel, linkSwitch);
                linkSwitch.Selected += new LinkSwitchEventHandler(linkSwitch_Selected);
            }
        }

        public void ConnectData(DataType data) {
            if (data != null) {
                ConnectedData.Add(data);
                // Only Volume items are hooked; other data types are stored but never drive or
                // receive linked changes.
                if (data is Volume) {
                    data.NewData += new EventHandler(data_NewData);
                    ((Volume)data).LinkControl += new LinkEventHandler(LinkGroup_LinkControl);
                }
            }
        }

        /// <summary>
        /// A Volume's LinkControl event turns propagation on or off for the whole group.
        /// </summary>
        void LinkGroup_LinkControl(object sender, LinkEventArgs e) {
            this.linksEnabled = e.Enabled;
        }

        public void ConnectData(List<DataType> dataList) {
            if (dataList != null) {
                foreach (DataType d in dataList) {
                    this.ConnectData(d);
                }
            }
        }

        /// <summary>
        /// Bytes follow the dictionary's enumeration order, which SetLinkBuf uses to map them back
        /// to the same switches.
        /// </summary>
        public byte[] GetLinkBuf() {
            byte[] buf = new byte[this.switches.Count];
            int i = 0;
            foreach (int channel in this.switches.Keys) {
                buf[i] = switches[channel].GetLinkFlags();
                i++;
            }
            return buf;
        }

        public void SetLinkBuf(byte[] buf) {
            int i = 0;
            foreach (int channel in this.switches.Keys) {
                // With a shorter buffer the remaining switches keep their flags; extra bytes are
                // ignored.
                if (i < buf.Length) {
                    switches[channel].SetLinkFlags(buf[i]);
                    i++;
                }
            }
        }
        #endregion - public functions -

        #region - private functions -
        /// <summary>
        /// In link mode each pressed switch records which channels are pressed. Otherwise pressing
        /// the sender sets every other switch to the sender's stored link state for that channel,
        /// and releasing it releases all switches.
        /// </summary>
        private void linkSwitch_Selected(object sender, LinkSwitchEventArgs e) {
            LinkSwitch theSwitch = (LinkSwitch)sender;

            foreach (int channel in this.switches.Keys) {
                if (e.Link) {
                    if (switches[channel].Pressed) {
                        foreach (int otherChannel in this.switches.Keys) {
                            switches[channel].SetLinkState(otherChannel, switches[otherChannel].Pressed);
                        }
                    }
                } else {
                    if (theSwitch.Pressed) {
                        if (switches[channel] != sender) {
                            switches[channel].Pressed = theSwitch.GetLinkSate(channel);
                        }
                    } else {
                        switches[channel].Pressed = false;
                    }
                }
            }
        }

        #region - event handlers -

        private void data_NewData(object sender, EventArgs e) {
            if (!this.soft_locked) {
                this.linkChange(sender);
            }
        }

        private void linkChange(object sender) {
            if (this.linksEnabled) {
                this.soft_locked = true;

                if (sender is Volume) {
                    Volume theSender = (Volume)sender;

                    // The lookup needs a switch registered for the sender's channel.
                    if (switches[theSender.Channel].Pressed) {
                        foreach (Calderix.Communication.Types.DataType data in this.ConnectedData) {
                            // For example, with channels 1 and 3 pressed, a +2 gain step on
                            // channel 1 adds 2 to channel 3's gain and copies channel 1's on
                            // state.
                            if ((data != sender) && (switches[data.Channel].Pressed) && (data is Volume)) {
                                ((Volume)data).Gain += ((Volume)sender).GainDelta;

                                ((Volume)data).On = ((Volume)sender).On;
                            }
                        }
                    }
                }

                this.soft_locked = false;
            }

            // The delta is reset even when links are disabled, so the next event carries only its
            // own step.
            if (sender is Volume) {
                ((Volume)sender).ResetDelta();
            }
        }

        #endregion - event handlers -
        #endregion - private functions -
    }
}
