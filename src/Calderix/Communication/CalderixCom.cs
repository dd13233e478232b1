using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using CalveZa;

namespace Calderix.Communication
{
    /// <summary>
    /// The program's link to the devices. It holds the transport plugins (UDP, TCP, USB) and
    /// their nodes, read from the node configuration file at the first Open, and the device
    /// table. A package goes to its device's node, or to every active node while that node is not
    /// known; each node sends its queue one package at a time (ComNode) and the first node whose
    /// answer comes back becomes the device's node. Answers are decoded with the package's
    /// decoder and reported through DataReceived (sender: the node's ComNodeInfo), packages
    /// without an answer after all attempts through DataCanceled. Events are raised one after
    /// the other on one event thread.
    /// Query scans addresses with the device info command (HighPriorityScan) and reports each
    /// device found through NewDevice. While monitoring is on, every device of the table is
    /// pinged with the device info command every MonitorInterval ms; after MissedPingsOffline
    /// pings without an answer it is offline, and the next answer sets it online again.
    /// </summary>
    public class CalderixCom
    {
        /// <summary>
        /// A transport plugin under the name its nodes carry in ComNodeInfo.Plugin.
        /// </summary>
        public class ComPluginInfo
        {
            private string name;
            private IComProvider plugin;

            public ComPluginInfo(string name, IComProvider plugin)
            {
                this.name = name;
                this.plugin = plugin;
            }

            public string Name
            {
                get { return name; }
            }

            public IComProvider Plugin
            {
                get { return plugin; }
            }
        }

        /// <summary>Retries of a package that asks for the default (retry below 0).</summary>
        public const int DefaultRetry = 2;

        /// <summary>Send ids from GetNextSendId start here; lower ids are fixed ids of commands.</summary>
        public const int FirstSendId = 8000;

        public const int FirstDeviceAddr = 1;
        public const int LastDeviceAddr = 254;

        /// <summary>Name of the node configuration file in the application's data folder.</summary>
        public const string ConfigFile = "calteza_config.xml";

        private bool monitorDevices;
        private string configFileName;
        private string discoverAddress = IPAddress.Loopback.ToString();
        private bool discoverNodes = true;
        private int monitorInterval = 2000;
        private int missedPingsOffline = 2;

        private Dictionary<string, ComPluginInfo> plugins;
        private List<ComNode> nodes = new List<ComNode>();
        private Dictionary<int, ComDevice> devices = new Dictionary<int, ComDevice>();
        private List<ComSendJob> queryJobs = new List<ComSendJob>();
        private object lockObject = new object();
        private bool initialized;
        private volatile bool open;
        private int sendId = FirstSendId - 1;

        private Queue<Action> events = new Queue<Action>();
        private Thread eventThread;
        private Thread monitorThread;
        private string lastStatusText;

        public event DataReceivedEventHandler DataReceived;
        public event DataCanceledEventHandler DataCanceled;
        public event NewDeviceEventHandler NewDevice;
        public event CollisionEventHandler Collision;
        public event NotificationEventHandler Notification;

        /// <summary>Communication was opened or closed, or a node changed.</summary>
        public event EventHandler ComStatusUpdate;

        /// <summary>A device of the table went online or offline.</summary>
        public event EventHandler DeviceStatusChanged;

        /// <summary>
        /// monitorDevices switches the periodic ping of the table's devices on.
        /// </summary>
        public CalderixCom(string applicationName, bool monitorDevices)
        {
            this.monitorDevices = monitorDevices;
            configFileName = Path.Combine(Path.Combine(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Calderix Audio AG"), applicationName), ConfigFile);
        }

        #region settings

        /// <summary>
        /// The node configuration file read at the first Open and written by Configure.
        /// </summary>
        public string ConfigFileName
        {
            get { return configFileName; }
            set { configFileName = value; }
        }

        /// <summary>
        /// Where node discovery requests go (discover_address of the configuration).
        /// </summary>
        public string DiscoverAddress
        {
            get { return discoverAddress; }
        }

        /// <summary>
        /// Time between two pings of a device, in ms.
        /// </summary>
        public int MonitorInterval
        {
            get { return monitorInterval; }
            set { monitorInterval = Math.Max(10, value); }
        }

        /// <summary>
        /// Pings in a row without an answer after which a device is offline.
        /// </summary>
        public int MissedPingsOffline
        {
            get { return missedPingsOffline; }
            set { missedPingsOffline = Math.Max(1, value); }
        }

        /// <summary>
        /// Discovery of nodes by the plugins (UDP discovery and service location).
        /// </summary>
        public bool DiscoverNodes
        {
            get { return discoverNodes; }
            set
            {
                discoverNodes = value;
                if (open)
                {
                    updateDiscovery();
                }
            }
        }

        #endregion

        #region open, close, configure

        /// <summary>
        /// Opens communication: at the first call the plugins are created and the configured
        /// nodes added; then every node carries traffic. Opening again does nothing.
        /// </summary>
        public void Open()
        {
            lock (lockObject)
            {
                initialize();
                if (open)
                {
                    return;
                }
                open = true;
            }
            foreach (ComNode node in getNodes())
            {
                node.Open();
            }
            updateDiscovery();
            updateStatus();
        }

        /// <summary>
        /// Closes communication: the nodes stop and queued packages are canceled. The device
        /// table stays.
        /// </summary>
        public void Close()
        {
            lock (lockObject)
            {
                if (!open)
                {
                    return;
                }
                open = false;
            }
            foreach (ComNode node in getNodes())
            {
                node.Close();
            }
            updateDiscovery();
            updateStatus();
        }

        /// <summary>
        /// Shows the node configuration; with OK it is saved to ConfigFileName and applied.
        /// </summary>
        public void Configure()
        {
            lock (lockObject)
            {
                initialize();
            }
            CalteZaConfiguration configuration = new CalteZaConfiguration(this, configFileName, plugins, discoverNodes);
            configuration.ShowDialog();
            updateStatus();
        }

        /// <summary>
        /// Creates the plugins, reads the configuration file and adds its nodes; once.
        /// </summary>
        private void initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;

            eventThread = new Thread(eventThreadLoop);
            eventThread.Name = "CalderixCom events";
            eventThread.IsBackground = true;
            eventThread.Start();

            plugins = new Dictionary<string, ComPluginInfo>();
            plugins["UDP"] = new ComPluginInfo("UDP", new Plugin());
            plugins["TCP"] = new ComPluginInfo("TCP", new TcpPlugin());
            plugins["USB"] = new ComPluginInfo("USB", new UsbPlugin());

            List<ComNodeInfo> configuredNodes = new List<ComNodeInfo>();
            if (File.Exists(configFileName))
            {
                try
                {
                    CalteZaConfigXmlReader reader = new CalteZaConfigXmlReader(configFileName, plugins);
                    configuredNodes = reader.Nodes;
                    discoverNodes = reader.DiscoverNodes;
                    if (reader.DiscoverAddress != null)
                    {
                        discoverAddress = reader.DiscoverAddress.Trim();
                    }
                }
                catch (Exception ex)
                {
                    emitNotification(String.Format("{0}: {1}", configFileName, ex.Message));
                }
            }
            IPAddress address;
            if (!IPAddress.TryParse(discoverAddress, out address))
            {
                emitNotification(String.Format("discover_address {0} is no IP address, using {1}", discoverAddress, IPAddress.Loopback));
                address = IPAddress.Loopback;
                discoverAddress = address.ToString();
            }
            UdpNodeDiscovery.RequestAddress = address;
            Srvloc.RequestAddress = address;

            foreach (ComPluginInfo pluginInfo in plugins.Values)
            {
                IComProvider plugin = pluginInfo.Plugin;
                plugin.NewNode += plugin_NewNode;
                plugin.ClearNode += plugin_ClearNode;
                plugin.StatusChanged += plugin_StatusChanged;
                plugin.Init();
                plugin.Run();
            }
            foreach (ComNodeInfo info in configuredNodes)
            {
                if (plugins.ContainsKey(info.Plugin))
                {
                    plugins[info.Plugin].Plugin.AddNode(info);
                }
            }

            monitorThread = new Thread(monitorThreadLoop);
            monitorThread.Name = "CalderixCom monitoring";
            monitorThread.IsBackground = true;
            monitorThread.Start();
        }

        private void updateDiscovery()
        {
            if (plugins == null)
            {
                return;
            }
            foreach (ComPluginInfo pluginInfo in plugins.Values)
            {
                if (open && discoverNodes)
                {
                    pluginInfo.Plugin.EnableDiscoverNodes();
                }
                else
                {
                    pluginInfo.Plugin.DisableDiscoverNodes();
                }
            }
        }

        private void plugin_NewNode(IComProvider sender, NodeChangedEventArgs e)
        {
            ComNode node = e.ComNode;
            node.Acknowledged += node_Acknowledged;
            node.Canceled += node_Canceled;
            node.Collision += node_Collision;
            lock (lockObject)
            {
                nodes.Add(node);
            }
            if (open)
            {
                node.Open();
            }
            emitNotification(String.Format("node {0} added", node.Info));
            updateStatus();
        }

        private void plugin_ClearNode(IComProvider sender, NodeChangedEventArgs e)
        {
            ComNode node = e.ComNode;
            lock (lockObject)
            {
                nodes.Remove(node);
                foreach (ComDevice device in devices.Values)
                {
                    if (device.Node == node)
                    {
                        device.Node = null;
                    }
                }
            }
            node.Close();
            node.Stop();
            node.Acknowledged -= node_Acknowledged;
            node.Canceled -= node_Canceled;
            node.Collision -= node_Collision;
            emitNotification(String.Format("node {0} removed", node.Info));
            updateStatus();
        }

        private void plugin_StatusChanged(object sender, EventArgs e)
        {
            updateStatus();
        }

        private List<ComNode> getNodes()
        {
            lock (lockObject)
            {
                return new List<ComNode>(nodes);
            }
        }

        /// <summary>
        /// The infos of every node of every plugin.
        /// </summary>
        public List<ComNodeInfo> GetNodeInfoList()
        {
            List<ComNodeInfo> list = new List<ComNodeInfo>();
            lock (lockObject)
            {
                initialize();
            }
            foreach (ComPluginInfo pluginInfo in plugins.Values)
            {
                foreach (ComNode node in pluginInfo.Plugin.GetNodes())
                {
                    list.Add(node.Info);
                }
            }
            return list;
        }

        #endregion

        #region status

        /// <summary>
        /// True while communication is open and at least one node is active.
        /// </summary>
        public bool StatusOk()
        {
            if (!open)
            {
                return false;
            }
            foreach (ComNode node in getNodes())
            {
                if (node.Info.Active)
                {
                    return true;
                }
            }
            return false;
        }

        public string StatusText()
        {
            if (!open)
            {
                return "Calderix-Net (closed)";
            }
            List<ComNode> all = getNodes();
            int active = 0;
            foreach (ComNode node in all)
            {
                if (node.Info.Active)
                {
                    active++;
                }
            }
            return String.Format("Calderix-Net ({0}/{1} nodes active)", active, all.Count);
        }

        /// <summary>
        /// Raises ComStatusUpdate when the status text has changed since the last call.
        /// </summary>
        private void updateStatus()
        {
            string text = StatusText();
            lock (lockObject)
            {
                if (text == lastStatusText)
                {
                    return;
                }
                lastStatusText = text;
            }
            post(delegate
            {
                EventHandler handler = ComStatusUpdate;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            });
        }

        private void emitNotification(string message)
        {
            SystemLog.Instance.WriteLine(message);
            post(delegate
            {
                NotificationEventHandler handler = Notification;
                if (handler != null)
                {
                    handler(this, new NotificationEventArgs(message));
                }
            });
        }

        #endregion

        #region send

        public int GetNextSendId()
        {
            int id = Interlocked.Increment(ref sendId);
            if (id < FirstSendId)
            {
                // wrapped past int.MaxValue
                Interlocked.Exchange(ref sendId, FirstSendId);
                id = FirstSendId;
            }
            return id;
        }

        /// <summary>
        /// Queues a package; a send id of 0 is replaced by a new one. Returns the send id the
        /// answer (DataReceived) or the cancel (DataCanceled) will carry.
        /// </summary>
        public int Send(DataPackage package)
        {
            if (package.SendId == 0)
            {
                package.SetNewSendId(GetNextSendId());
            }
            int retry = package.retry < 0 ? DefaultRetry : package.retry;
            enqueue(new ComSendJob(package, ComSendJob.JobKind.Data, 1 + retry));
            return package.SendId;
        }

        /// <summary>
        /// Sends the value: with Readback set the type's Get command asks the device, otherwise
        /// its Set command writes it. Changed is cleared.
        /// </summary>
        public void Send(DataType d)
        {
            Send(d, -1, 0);
        }

        public int Send(DataType d, int retry)
        {
            return send(d, retry, 0);
        }

        public void Send(DataType d, int retry, int sendId)
        {
            send(d, retry, sendId);
        }

        /// <summary>
        /// Returns the send id, 0 when the type has no command to send.
        /// </summary>
        private int send(DataType d, int retry, int sendId)
        {
            d.Changed = false;
            DataPackage package = d.CreateCommand(retry, sendId);
            if (package == null)
            {
                return 0;
            }
            return Send(package);
        }

        /// <summary>
        /// True while no package of a caller is queued or in flight for the device.
        /// </summary>
        public bool IsDeviceFifoReadyForNewCommands(int deviceAddr)
        {
            lock (lockObject)
            {
                ComDevice device;
                if (devices.TryGetValue(deviceAddr, out device))
                {
                    return device.Pending == 0;
                }
                return true;
            }
        }

        /// <summary>
        /// Hands the job to the device's node, or to every active node while that is not known.
        /// Without an active node the job is canceled at once.
        /// </summary>
        private void enqueue(ComSendJob job)
        {
            List<ComNode> targets = new List<ComNode>();
            int deviceAddr = job.Package.DeviceAddr;
            lock (lockObject)
            {
                if (open)
                {
                    ComDevice device;
                    devices.TryGetValue(deviceAddr, out device);
                    if (device != null && device.Node != null && device.Node.Info.Active)
                    {
                        targets.Add(device.Node);
                    }
                    else
                    {
                        foreach (ComNode node in nodes)
                        {
                            if (node.Info.Active)
                            {
                                targets.Add(node);
                            }
                        }
                    }
                    if (device != null && job.Kind == ComSendJob.JobKind.Data && targets.Count > 0)
                    {
                        device.Pending++;
                        job.Device = device;
                    }
                }
                job.Copies = targets.Count;
                if (job.Kind == ComSendJob.JobKind.Query)
                {
                    queryJobs.Add(job);
                }
                if (targets.Count == 0)
                {
                    job.Done = true;
                }
            }
            if (targets.Count == 0)
            {
                post(delegate { canceled(null, job); });
                return;
            }
            foreach (ComNode node in targets)
            {
                node.Enqueue(job);
            }
        }

        /// <summary>
        /// The first answer to a job counts. A second node answering a scan means two devices
        /// with one address.
        /// </summary>
        private void node_Acknowledged(ComNode node, ComSendJob job, byte[] receivedBytes, int responseTime)
        {
            int deviceAddr = job.Package.DeviceAddr;
            ComDeviceStatus assigned = null;
            lock (lockObject)
            {
                if (job.Done)
                {
                    if (job.Kind == ComSendJob.JobKind.Query && job.AnsweredBy != null && job.AnsweredBy != node)
                    {
                        post(delegate { emitCollision(deviceAddr); });
                    }
                    return;
                }
                job.Done = true;
                job.AnsweredBy = node;
                if (job.Device != null)
                {
                    job.Device.Pending--;
                }
                ComDevice device;
                if (devices.TryGetValue(deviceAddr, out device) && device.Node == null)
                {
                    device.Node = node;
                    assigned = device.Status;
                }
            }
            post(delegate
            {
                // The status raises change events, so it is set on the event thread.
                if (assigned != null)
                {
                    setNode(assigned, node);
                }
                answered(node, job, receivedBytes, responseTime);
            });
        }

        private void node_Canceled(ComNode node, ComSendJob job)
        {
            lock (lockObject)
            {
                job.Copies--;
                if (job.Done || job.Copies > 0)
                {
                    return;
                }
                job.Done = true;
                if (job.Device != null)
                {
                    job.Device.Pending--;
                }
            }
            post(delegate { canceled(node, job); });
        }

        private void node_Collision(ComNode node, int deviceAddr)
        {
            post(delegate { emitCollision(deviceAddr); });
        }

        private static void setNode(ComDeviceStatus status, ComNode node)
        {
            ComNodeInfo info = node.Info;
            status.NodeName = info.Name;
            status.Node = info.Description != "" ? info.Description : info.ToString();
        }

        /// <summary>
        /// Runs on the event thread: decodes the answer and reports it as its job asks.
        /// </summary>
        private void answered(ComNode node, ComSendJob job, byte[] receivedBytes, int responseTime)
        {
            DataPackage package = job.Package;
            ReceivedDataPackage received = new ReceivedDataPackage(package.DeviceAddr, package.Command, package.Addr_msb, package.Addr_lsb, receivedBytes, package.SendId);
            DecodedDataPackge decoded;
            try
            {
                decoded = (DecodedDataPackge)Activator.CreateInstance(package.decoder ?? typeof(DecodedDataPackge), received);
            }
            catch (Exception ex)
            {
                SystemLog.Instance.WriteLine(String.Format("decoder {0} failed: {1}", package.decoder, ex.Message));
                decoded = new DecodedDataPackge(received);
            }

            switch (job.Kind)
            {
                case ComSendJob.JobKind.Data:
                    setOnline(package.DeviceAddr, true, -1);
                    DataReceivedEventHandler handler = DataReceived;
                    if (handler != null)
                    {
                        handler(node.Info, new DataReceivedEventArgs(received, decoded));
                    }
                    break;
                case ComSendJob.JobKind.Query:
                    deviceFound(node, decoded as DecodedDeviceInfo);
                    break;
                case ComSendJob.JobKind.Ping:
                    ComDeviceStatus status = null;
                    lock (lockObject)
                    {
                        ComDevice device;
                        if (devices.TryGetValue(package.DeviceAddr, out device))
                        {
                            device.PingPending = false;
                            device.MissedPings = 0;
                            status = device.Status;
                        }
                    }
                    DecodedDeviceInfo info = decoded as DecodedDeviceInfo;
                    if (status != null && info != null)
                    {
                        status.SetDeviceInfo(info);
                    }
                    setOnline(package.DeviceAddr, true, responseTime);
                    break;
            }
        }

        private void canceled(ComNode node, ComSendJob job)
        {
            DataPackage package = job.Package;
            switch (job.Kind)
            {
                case ComSendJob.JobKind.Data:
                    DataCanceledEventHandler handler = DataCanceled;
                    if (handler != null)
                    {
                        object sender = node != null ? (object)node.Info : this;
                        handler(sender, new DataCanceledEventArgs(package));
                    }
                    break;
                case ComSendJob.JobKind.Ping:
                    bool offline = false;
                    lock (lockObject)
                    {
                        ComDevice device;
                        if (devices.TryGetValue(package.DeviceAddr, out device))
                        {
                            device.PingPending = false;
                            device.MissedPings++;
                            offline = device.MissedPings >= missedPingsOffline;
                        }
                    }
                    if (offline)
                    {
                        setOnline(package.DeviceAddr, false, -1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the device's online state (and its ping time when given, ping &gt;= 0);
        /// DeviceStatusChanged when the state changed.
        /// </summary>
        private void setOnline(int deviceAddr, bool online, int ping)
        {
            ComDeviceStatus status = null;
            lock (lockObject)
            {
                ComDevice device;
                if (devices.TryGetValue(deviceAddr, out device))
                {
                    status = device.Status;
                }
            }
            if (status == null)
            {
                return;
            }
            if (ping >= 0)
            {
                status.Ping = ping;
            }
            if (status.Online != online)
            {
                status.Online = online;
                EventHandler handler = DeviceStatusChanged;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
        }

        private void emitCollision(int deviceAddr)
        {
            CollisionEventHandler handler = Collision;
            if (handler != null)
            {
                handler(this, new CollisionEventArgs(deviceAddr));
            }
        }

        #endregion

        #region query

        /// <summary>
        /// Scans the addresses fromDeviceAddr..toDeviceAddr that have no device in the table
        /// with the device info command. Each device that answers is added to the table and
        /// reported through NewDevice.
        /// </summary>
        public void Query(int fromDeviceAddr, int toDeviceAddr)
        {
            for (int addr = Math.Max(fromDeviceAddr, FirstDeviceAddr); addr <= Math.Min(toDeviceAddr, LastDeviceAddr); addr++)
            {
                if (IsDeviceAddrFree(addr))
                {
                    enqueue(new ComSendJob(new HighPriorityScan(addr), ComSendJob.JobKind.Query, 1));
                }
            }
        }

        /// <summary>
        /// Takes the queued scans out of the queues; the one in flight is ignored when it
        /// answers.
        /// </summary>
        public void CancelQuery()
        {
            foreach (ComNode node in getNodes())
            {
                node.Dequeue(delegate (ComSendJob job) { return job.Kind == ComSendJob.JobKind.Query; });
            }
            lock (lockObject)
            {
                foreach (ComSendJob job in queryJobs)
                {
                    job.Done = true;
                }
                queryJobs.Clear();
            }
        }

        /// <summary>
        /// Number of scanned addresses still waiting for their answer or timeout.
        /// </summary>
        public int GetQueryCount()
        {
            lock (lockObject)
            {
                queryJobs.RemoveAll(delegate (ComSendJob job) { return job.Done; });
                return queryJobs.Count;
            }
        }

        private void deviceFound(ComNode node, DecodedDeviceInfo info)
        {
            if (info == null || !info.DataValid)
            {
                return;
            }
            ComDeviceStatus status;
            lock (lockObject)
            {
                if (devices.ContainsKey(info.DeviceAddr))
                {
                    return;
                }
                status = new ComDeviceStatus(info);
                ComDevice device = new ComDevice(status);
                device.Node = node;
                setNode(status, node);
                devices[info.DeviceAddr] = device;
            }
            NewDeviceEventHandler handler = NewDevice;
            if (handler != null)
            {
                handler(this, new NewDeviceEventArgs(status));
            }
        }

        #endregion

        #region device table

        /// <summary>
        /// Adds a device that has not answered (offline) to the table; null when the address is
        /// not free or out of range.
        /// </summary>
        public ComDeviceStatus AddOfflineDevice(int deviceAddr, int deviceClassWithHw)
        {
            if (deviceAddr < FirstDeviceAddr || deviceAddr > LastDeviceAddr)
            {
                return null;
            }
            lock (lockObject)
            {
                if (devices.ContainsKey(deviceAddr))
                {
                    return null;
                }
                ComDeviceStatus status = new ComDeviceStatus(deviceAddr, deviceClassWithHw);
                devices[deviceAddr] = new ComDevice(status);
                return status;
            }
        }

        public void Remove(int deviceAddr)
        {
            lock (lockObject)
            {
                devices.Remove(deviceAddr);
            }
        }

        /// <summary>
        /// Forgets the device's node, so the next packages look for it on every node.
        /// </summary>
        public void ReAssignDevice(int deviceAddr)
        {
            ComDeviceStatus status = null;
            lock (lockObject)
            {
                ComDevice device;
                if (devices.TryGetValue(deviceAddr, out device))
                {
                    device.Node = null;
                    device.MissedPings = 0;
                    status = device.Status;
                }
            }
            if (status != null)
            {
                status.Node = "";
                status.NodeName = "";
            }
        }

        public bool IsDeviceAddrFree(int deviceAddr)
        {
            lock (lockObject)
            {
                return !devices.ContainsKey(deviceAddr);
            }
        }

        /// <summary>
        /// The addresses 1..254 without a device in the table.
        /// </summary>
        public List<int> GetFreeAddrList()
        {
            List<int> list = new List<int>();
            lock (lockObject)
            {
                for (int addr = FirstDeviceAddr; addr <= LastDeviceAddr; addr++)
                {
                    if (!devices.ContainsKey(addr))
                    {
                        list.Add(addr);
                    }
                }
            }
            return list;
        }

        public void SuspendDeviceMonitoring(int deviceAddr)
        {
            lock (lockObject)
            {
                ComDevice device;
                if (devices.TryGetValue(deviceAddr, out device))
                {
                    device.MonitoringSuspended = true;
                }
            }
        }

        public void ResumeDeviceMonitoring(int deviceAddr)
        {
            lock (lockObject)
            {
                ComDevice device;
                if (devices.TryGetValue(deviceAddr, out device))
                {
                    device.MonitoringSuspended = false;
                    device.MissedPings = 0;
                }
            }
        }

        #endregion

        #region threads

        /// <summary>
        /// Every MonitorInterval: pings the devices (with monitoring on) and reports a changed
        /// status.
        /// </summary>
        private void monitorThreadLoop()
        {
            while (true)
            {
                Thread.Sleep(monitorInterval);
                if (open && monitorDevices)
                {
                    List<int> addrs = new List<int>();
                    lock (lockObject)
                    {
                        foreach (ComDevice device in devices.Values)
                        {
                            if (!device.MonitoringSuspended && !device.PingPending)
                            {
                                device.PingPending = true;
                                addrs.Add(device.Status.DeviceAddr);
                            }
                        }
                    }
                    foreach (int addr in addrs)
                    {
                        enqueue(new ComSendJob(new HighPriorityScan(addr), ComSendJob.JobKind.Ping, 1));
                    }
                }
                updateStatus();
            }
        }

        private void post(Action action)
        {
            lock (events)
            {
                events.Enqueue(action);
                Monitor.Pulse(events);
            }
        }

        private void eventThreadLoop()
        {
            while (true)
            {
                Action action;
                lock (events)
                {
                    while (events.Count == 0)
                    {
                        Monitor.Wait(events);
                    }
                    action = events.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    SystemLog.Instance.WriteLine("CalderixCom event handler: " + ex);
                }
            }
        }

        #endregion
    }
}
