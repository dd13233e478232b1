/*
 * Keeps a channel speaker's x, y and z as one value. Each setter stores its coordinate under the
 * lock, marks the value changed and raises NewData on its own. Load takes all three coordinates
 * from a reply at once and raises NewData a single time, without touching Changed.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Where the tile of a channel's speaker lies in the speaker view (x, y) and its height (z),
    /// stored in the device. The channel is the address MSB.
    /// </summary>
    public class SpeakerPosition : DataType
    {
        public SpeakerPosition(int deviceAddr, int channel, int x, int y, int z)
            : base(typeof(SetSpeakerPosition), typeof(GetSpeakerPosition), deviceAddr, channel, 1)
        {
            // Set through the properties, so the new instance is already marked changed; NewData
            // has no subscribers yet.
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        private int x;
        public int X
        {
            get { return x; }
            set { lock (lockObject) { x = value; this.Changed = true; } this.emitNewData(); }
        }

        private int y;
        public int Y
        {
            get { return y; }
            set { lock (lockObject) { y = value; this.Changed = true; } this.emitNewData(); }
        }

        private int z;
        public int Z
        {
            get { return z; }
            set { lock (lockObject) { z = value; this.Changed = true; } this.emitNewData(); }
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            SpeakerPosition position = data as SpeakerPosition;
            if (position == null) return;

            lock (lockObject)
            {
                // All three are copied under one lock and followed by one event, whereas setting
                // X, Y and Z one by one raises three events, with handlers seeing partly updated
                // positions in between.
                this.x = position.X;
                this.y = position.Y;
                this.z = position.Z;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return String.Format("speaker position channel {0}", this.Channel);
        }
    }
}
