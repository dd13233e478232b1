/*
 * Describes one USB node by its adapter serial, which is also its name and the only value saved to
 * XML and compared between nodes. Changes to Enabled, GlobalEnabled and availability raise
 * StatusChanged. GlobalEnabled and SetAvailable raise it only when the value actually differs,
 * while every Enabled assignment raises it.
 */
using System;
using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// Node configuration for an FTDI USB adapter, named by its serial number. Available while
    /// the adapter is attached.
    /// </summary>
    internal class UsbComNodeInfo : ComNodeInfo
    {
        /// <summary>
        /// Raised when Enabled, GlobalEnabled or the availability changes.
        /// </summary>
        public event EventHandler StatusChanged;

        private string serial;

        public UsbComNodeInfo(string serial) : base("USB")
        {
            this.serial = serial;
            // A new info starts unavailable until its owner checks whether the adapter is
            // attached.
            available = false;
            name = serial;
        }

        public string Serial
        {
            get { return serial; }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                emitStatusChanged();
            }
        }

        public bool GlobalEnabled
        {
            get { return globalEnabled; }
            set
            {
                if (globalEnabled != value)
                {
                    globalEnabled = value;
                    emitStatusChanged();
                }
            }
        }

        public void SetAvailable(bool available)
        {
            if (this.available != available)
            {
                this.available = available;
                emitStatusChanged();
            }
        }

        /// <summary>
        /// A node runs this info now.
        /// </summary>
        public void Ready()
        {
            waiting = false;
        }

        private void emitStatusChanged()
        {
            // Copying the handler first avoids calling null if the last handler is removed on
            // another thread between the check and the call.
            EventHandler handler = StatusChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public override bool IsEqualNode(ComNodeInfo comNodeInfo)
        {
            UsbComNodeInfo other = comNodeInfo as UsbComNodeInfo;
            // Only the serial is compared, so two infos for the same adapter count as one node
            // whatever their description or flags.
            return other != null && other.Serial == serial;
        }

        public override void SaveXML(XmlTextWriter xml)
        {
            xml.WriteStartElement("serial");
            // Written as a "serial" element, which UsbPlugin.LoadNode reads back.
            xml.WriteString(serial);
            xml.WriteEndElement();
        }
    }
}
