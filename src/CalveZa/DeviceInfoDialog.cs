using System;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Shows what is known about one device: name, alias, id, device class with hardware
    /// revision, firmware version, network node, online state and, where the device has one, its
    /// operating time.
    /// </summary>
    public partial class DeviceInfoDialog : Form
    {
        public DeviceInfoDialog(CalderixDevice device)
        {
            InitializeComponent();

            this.Text = device.Status.DeviceName + " - " + device.Alias.Name;

            addLine("Device", device.Status.DeviceName);
            addLine("Name", device.Alias.Name);
            addLine("Id", device.Status.DeviceAddr.ToString());
            addLine("Device class", String.Format("0x{0:X4}", device.Status.DeviceClassWithHw));
            addLine("Firmware", device.Status.VersionString);
            addLine("Node", device.Status.NodeName);
            addLine("Online", device.Status.Online ? "yes" : "no");
            foreach (DataType data in device.Data)
            {
                if (data is OperatingTime)
                    addLine("Operating time", ((OperatingTime)data).GetOperatingTimeString());
            }
        }

        private void addLine(string name, string value)
        {
            listViewInfo.Items.Add(new ListViewItem(new string[] { name, value }));
        }
    }
}
