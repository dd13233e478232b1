/*
 * Keeps a device's link switches as the bits of one byte, read and written with the GetLink and
 * SetLink commands at fixed address 1/1 on channel 0. Each id selects bit id, so id 0 is mask 1
 * and id 3 is mask 8.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class Link : DataType
    {
        /// <summary>
        /// The cast keeps only the low 8 bits of linkflags.
        /// </summary>
        public Link(int deviceAddr, int linkflags)
            : base(typeof(SetLink), typeof(GetLink), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.linkflags = (byte)linkflags;
        }

        private byte linkflags;

        public bool GetLink(int id) 
        {
            // Returns true only when bit id is set: with flags 0x05, id 2 (mask 4) gives true and
            // id 1 gives false.
            if ((linkflags & (byte)Math.Pow(2, id)) == (byte)Math.Pow(2, id))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SetLink(int id, bool value) 
        {
            // Captured before the change so that Changed and NewData happen only when the byte
            // really differs; setting a bit that is already set does nothing.
            byte oldLinkflags = this.linkflags;

            lock (lockObject)
            {
                if (value)
                {
                    this.linkflags |= (byte)Math.Pow(2, id);
                }
                else
                {
                    // XOR with 0xFF inverts the mask, so for id 2 the AND uses 0xFB and clears
                    // only bit 2.
                    this.linkflags &= (byte) ((byte)Math.Pow(2, id) ^ 0xFF);
                }
            }

            if (oldLinkflags != linkflags)
            {
                this.Changed = true;
                this.emitNewData();
            }
        }

        public byte LinkFlags
        {
            get { return linkflags; }
        }


        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        /// <summary>
        /// Replaces the whole byte without setting Changed, then raises NewData.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Link link = data as Link;
            if (link == null) return;

            this.linkflags = link.LinkFlags;
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "link flags";
        }
    }
}
