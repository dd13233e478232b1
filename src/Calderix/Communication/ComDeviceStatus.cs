using System;

using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Zustand eines Geräts im Netz, wie ihn die Kommunikation führt: Adresse, Geräteklasse,
    /// Firmware Version, online, Ping, Node, und was die Geräteoberfläche meldet (Name, Alias,
    /// Readback Status, Controls, Passwort Sperre). DataTypeEmulation bildet diesen Zustand als
    /// DataType ab und meldet jede Änderung mit NewData.
    /// </summary>
    public class ComDeviceStatus
    {
        private int deviceAddr;
        private ushort deviceClassWithHw;
        private ushort reportedDeviceClassWithHw;
        private bool deviceClassReported;
        private string deviceName = "";
        private string deviceAlias = "";
        private bool online;
        private int ping;
        private string node = "";
        private string nodeName = "";
        private int[] version = new int[3];
        private bool versionIsSet;
        private VersionInfo minVersion;
        private int readbackStatus;
        private Controls controls;
        private PasswordLockStatus lockStatus;
        private DeviceStatusDataType dataTypeEmulation;

        /// <summary>
        /// Gerät der Klasse deviceClassWithHw an deviceAddr, zuerst offline.
        /// </summary>
        public ComDeviceStatus(int deviceAddr, int deviceClassWithHw)
        {
            this.deviceAddr = deviceAddr;
            this.deviceClassWithHw = (ushort)deviceClassWithHw;
            dataTypeEmulation = new DeviceStatusDataType(this);
        }

        /// <summary>
        /// Gerät aus seiner Antwort auf die Geräteinfo, online.
        /// </summary>
        public ComDeviceStatus(DecodedDeviceInfo info)
            : this(info.DeviceAddr, info.DeviceClassWithHw)
        {
            online = true;
            SetDeviceInfo(info);
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }

        public int DeviceClassWithHw
        {
            get { return deviceClassWithHw; }
        }

        public ushort GetDeviceClassWithHw()
        {
            return deviceClassWithHw;
        }

        /// <summary>
        /// Geräteklasse ohne Hardware Variante (die unteren 4 Bit gelöscht).
        /// </summary>
        public int DeviceClass
        {
            get { return deviceClassWithHw & 0xFFF0; }
        }

        public string DeviceName
        {
            get { return deviceName; }
        }

        public void SetDeviceName(string name)
        {
            deviceName = name ?? "";
            update();
        }

        public string DeviceAlias
        {
            get { return deviceAlias; }
        }

        public void SetDeviceAlias(string name)
        {
            deviceAlias = name ?? "";
            update();
        }

        public bool Online
        {
            get { return online; }
            set
            {
                if (online != value)
                {
                    online = value;
                    update();
                }
            }
        }

        /// <summary>
        /// Antwortzeit der letzten Antwort in ms, 0 wenn unbekannt.
        /// </summary>
        public int Ping
        {
            get { return ping; }
            set
            {
                if (ping != value)
                {
                    ping = value;
                    update();
                }
            }
        }

        /// <summary>
        /// Node, über den das Gerät erreicht wird (Anzeige).
        /// </summary>
        public string Node
        {
            get { return node; }
            set { node = value ?? ""; update(); }
        }

        /// <summary>
        /// Adresse des Nodes, z.B. "192.168.1.20:2101".
        /// </summary>
        public string NodeName
        {
            get { return nodeName; }
            set { nodeName = value ?? ""; update(); }
        }

        /// <summary>
        /// Übernimmt Firmware Version und Geräteklasse aus der Antwort auf die Geräteinfo. Meldet
        /// das Gerät eine andere Klasse als die dieses Status, steht er auf Check.
        /// </summary>
        public void SetDeviceInfo(DecodedDeviceInfo info)
        {
            if (!info.DataValid)
            {
                return;
            }
            reportedDeviceClassWithHw = info.DeviceClassWithHw;
            deviceClassReported = true;
            version[0] = info.Version.VersionH;
            version[1] = info.Version.VersionL;
            version[2] = info.Version.VersionM;
            versionIsSet = true;
            update();
        }

        /// <summary>
        /// Firmware Version H, L, M; 0.0.0 solange sie nicht gesetzt ist.
        /// </summary>
        public int[] Version
        {
            get { return version; }
        }

        public bool VersionIsSet
        {
            get { return versionIsSet; }
        }

        /// <summary>
        /// Firmware Version als "H.L.M", leer solange sie nicht gesetzt ist.
        /// </summary>
        public string VersionString
        {
            get
            {
                if (!versionIsSet)
                {
                    return "";
                }
                return new VersionInfo(version[0], version[1], version[2]).ToString();
            }
        }

        /// <summary>
        /// Mindestversion der Firmware aus der Geräte XML (min_fw), drei Bytes H, L, M.
        /// </summary>
        public void SetMinVersion(byte[] fw)
        {
            minVersion = new VersionInfo(fw[0], fw[1], fw[2]);
        }

        /// <summary>
        /// false nur wenn Version und Mindestversion bekannt sind und die Version kleiner ist.
        /// </summary>
        public bool FirmwareVersionOk()
        {
            if (minVersion == null || !versionIsSet)
            {
                return true;
            }
            return !(new VersionInfo(version[0], version[1], version[2]) < minVersion);
        }

        /// <summary>
        /// Netzwerkstatus (DeviceStatusId): Offline wenn das Gerät nicht antwortet, Check wenn es
        /// mit einer anderen Geräteklasse antwortet, sonst Online.
        /// </summary>
        public int GetStatusId()
        {
            if (!online)
            {
                return CalveZa.DeviceStatusId.Offline;
            }
            if (deviceClassReported && reportedDeviceClassWithHw != deviceClassWithHw)
            {
                return CalveZa.DeviceStatusId.Check;
            }
            return CalveZa.DeviceStatusId.Online;
        }

        /// <summary>
        /// Readback Status der Geräteoberfläche in Prozent.
        /// </summary>
        public int ReadbackStatus
        {
            get { return readbackStatus; }
        }

        public void SetDeviceReadbackStatus(int percent)
        {
            readbackStatus = percent;
            update();
        }

        public void AddControls(Controls controls)
        {
            this.controls = controls;
        }

        public bool HwControlsAvailable
        {
            get { return controls != null; }
        }

        /// <summary>
        /// Hardwarestatus (HwStatusId) aus den Controls, -1 solange keine da oder gelesen sind.
        /// </summary>
        public int GetHwStatusId()
        {
            if (controls == null)
            {
                return CalveZa.HwStatusId.Unknown;
            }
            return controls.GetStatusId();
        }

        public void AddLockStatus(PasswordLockStatus lockStatus)
        {
            this.lockStatus = lockStatus;
        }

        public bool Locked
        {
            get { return lockStatus != null && lockStatus.Locked; }
        }

        public bool AllowUserPresetLoading
        {
            get { return lockStatus != null && lockStatus.AllowUserPresetLoading; }
        }

        /// <summary>
        /// Dieser Status als DataType, z.B. für Statusanzeigen und die NetStat Daten eines Geräts.
        /// </summary>
        public DeviceStatusDataType DataTypeEmulation
        {
            get { return dataTypeEmulation; }
        }

        private void update()
        {
            dataTypeEmulation.Update();
        }

        /// <summary>
        /// Empty: the device list cells hold the status as their value and paint its text
        /// themselves over the base paint, which draws this string.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
