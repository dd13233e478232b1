/*
 * Handles the main window's menu, toolbar, device-list, network and file events and feeds them
 * into one shared device table, the devices dictionary keyed by device address. Devices enter
 * through addDevice (scan, manual offline add, address change, project load) and leave through
 * removeDevice. Removals queued in removeList and pending project loads are run by
 * controlThreadLoop, a background thread that wakes every 250 ms and also refreshes the status
 * counters. Work that touches controls is moved to the UI thread with Invoke or BeginInvoke, and
 * lockObject serialises address changes with removals during a layout load. Project and preset
 * files become DataType lists that loadPresetData copies onto matching device data; copy and paste
 * goes through copyPasteBuffer, filled from a device or from XML received over TCP.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CalveZa.AdvancedSettings;
using Calderix;
using Calderix.Communication;
using Calderix.GUI;
using Calderix.Focus;
using Calderix.Remote;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using System.Threading;
using System.Xml;

namespace CalveZa
{
    public partial class MainWindow
    {
        #region Events


        #region COM

        /// <summary>
        /// Raised by com for received data, on whatever thread com uses. While any address change
        /// is pending, each received SendId is offered to changeIdPostClear, which acts only when
        /// that id was recorded by guiDeviceList_ChangeId. The Count test skips the call entirely
        /// when nothing is pending.
        /// </summary>
        private void com_DataReceived(object sender, DataReceivedEventArgs e)
        {
            //en: workaround. 
            //    move to changeIdPostClear as soon as a new device is
            //    found along the way
            //    status updates allways come after change, so that should work.  
            //de: workaround.
            //    sollte an changeIdPostClear verschoben werden, wenn das neue gerät im scanvorgang schon auftaucht...
            //    statusupdates kommen immer nach den änderungen also reicht das so erstmal
            if (this.deviceAddrChangeList.Count > 0)
            {
                this.changeIdPostClear(e.Data.SendId);
            }


        }

        private void com_DeviceStatusChanged(object sender, EventArgs e)
        {

        }

        private void com_Notification(object sender, NotificationEventArgs e)
        {

        }

        /// <summary>
        /// Only refreshes the netStat colour; updateCalteZaStatusLabel moves itself to the UI
        /// thread, so this handler can run on the com thread.
        /// </summary>
        private void com_ComStatusChanged(object sender, EventArgs e)
        {
            updateCalteZaStatusLabel();
        }

        /// <summary>
        /// Adds a scanned device unless its address is already in devices. The device list gets the
        /// status first, then addDevice builds the device with sending and the device view both
        /// started. A second report for the same address is ignored.
        /// </summary>
        private void addNewDevice(ComDeviceStatus status)
        {
            if (deviceFromDeviceAddr(status.DeviceAddr) == null)
            {
                deviceList.AddDevice(status);
                addDevice(status, true, true);
            }
        }

        /// <summary>
        /// Same steps as addNewDevice, used for devices created without a live unit: the manual
        /// offline add and the placeholder that changeIdPostClear creates at a new address.
        /// </summary>
        private void addOfflineDevice(ComDeviceStatus status)
        {
            if (deviceFromDeviceAddr(status.DeviceAddr) == null)
            {
                deviceList.AddDevice(status);
                addDevice(status, true, true);
            }
        }

        #endregion

        #region FAMSA Status

        /// <summary>
        /// Status changes of the TCP server are shown in the famsa status label together with the
        /// event's comment.
        /// </summary>
        private void server_NewStatus(object sender, TcpServerStatusEventArgs e)
        {
            setFamsaStatus(e.ToString(), e.Comment, e.StatusColor);
        }

        /// <summary>
        /// Re-enters itself through BeginInvoke when called off the UI thread, so the label update
        /// is queued and the caller does not wait. lastFamsaStatusText keeps only the status part,
        /// so resetFamsaStatus can show it again without the comment. Any exception is swallowed.
        /// </summary>
        private void setFamsaStatus(string s, string comment, System.Drawing.Color color)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    SetFamsaStatusDelegate d = new SetFamsaStatusDelegate(setFamsaStatus);
                    this.BeginInvoke(d, new object[] { s, comment, color });
                }
                else
                {
                    lastFamsaStatusText = s;
                    famsaStatus.Text = s + " " + comment;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// famsaStatus exists only when remote copy was enabled in the ini file, hence the null
        /// test. Redisplays the last status with an empty comment; deviceDataPaste calls this
        /// before each paste, which clears the comment the last TCP status carried.
        /// </summary>
        private void resetFamsaStatus()
        {
            if (this.famsaStatus != null)
            {
                setFamsaStatus(lastFamsaStatusText, "", this.famsaStatus.BackColor);
            }
        }
        #endregion

        #region MENU





        #region WINDOW

        /// <summary>
        /// Detaches the active MDI child through dockMdiForm so it becomes a top-level window;
        /// saveMdiLocations later records that state as undock 1.
        /// </summary>
        private void menu_UnDock(object sender, EventArgs e)
        {
            dockMdiForm();
        }

        private void menu_WindowsArrangeIcons(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.ArrangeIcons);
        }

        private void menu_WindowsCascade(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.Cascade);
        }

        private void menu_WindowsTileHorizontal(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void menu_WindowsTileVertical(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileVertical);
        }

        /// <summary>
        /// The clicked item's Name is the key for getFormFromName, so it must be one of the form
        /// names such as "Devices" or "Focus"; any other name shows nothing.
        /// </summary>
        private void menu_ShowForm(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                showMdiForm(item.Name);
            }
        }

        /// <summary>
        /// Toolbar buttons carry the form name in Name, set in initToolBar; the same name opens the
        /// form here and lets updateToolBar mark the active one.
        /// </summary>
        private void toolStripButton_Click(object sender, EventArgs e)
        {
            ToolStripButton b = sender as ToolStripButton;
            if (b != null)
            {
                showMdiForm(b.Name);
            }
        }

        private void menu_ShowMdiFormFocus(object sender, EventArgs e)
        {
            showMdiForm("Focus");
        }

        private void menu_ShowMdiFormGroups(object sender, EventArgs e)
        {
            showMdiForm("Groups");
        }

        private void menu_ShowMdiFormSpeaker(object sender, EventArgs e)
        {
            showMdiForm("Speaker");
        }

        private void menu_ShowMdiFormChannels(object sender, EventArgs e)
        {
            showMdiForm("Channels");
        }

        private void menu_ShowMdiFormDevices(object sender, EventArgs e)
        {
            showMdiForm("Devices");
        }

        private void menu_ShowMdiFormDeviceList(object sender, EventArgs e)
        {
            showMdiForm("DeviceList");
        }

        /// <summary>
        /// Maps the names used by menus, toolbar buttons and the ini "window" key to the seven MDI
        /// forms. An unknown or null name, or a form that was never created, yields null, which the
        /// callers test before use.
        /// </summary>
        private MdiForm getFormFromName(string name)
        {
            MdiForm form = null;
            switch (name)
            {
                case "Devices":
                    form = formDeviceView;
                    break;
                case "Channels":
                    form = formChannelView;
                    break;
                case "Inputs":
                    form = formInputsView;
                    break;
                case "Speaker":
                    form = formSpeakerView;
                    break;
                case "Groups":
                    form = formGroupView;
                    break;
                case "Focus":
                    form = formFocusLine;
                    break;
                case "DeviceList":
                    form = formDeviceList;
                    break;
            }

            return form;
        }

        /// <summary>
        /// Show makes a hidden form visible, BringToFront then raises it above its sibling MDI
        /// forms if it was already visible.
        /// </summary>
        private void showMdiForm(string name)
        {
            MdiForm form = getFormFromName(name);
            if (form != null)
            {
                form.Show();
                form.BringToFront();
            }
        }

        /// <summary>
        /// Every change of the active MDI child resyncs which toolbar button is checked.
        /// </summary>
        protected override void OnMdiChildActivate(EventArgs e)
        {
            base.OnMdiChildActivate(e);

            updateToolBar();
        }

        /// <summary>
        /// Checks the button whose Name equals the active child's Name and unchecks the others.
        /// Example: activating the form named "Groups" checks only the Groups button. With no
        /// active child nothing changes, so the previous check stays.
        /// </summary>
        private void updateToolBar()
        {
            if (this.ActiveMdiChild != null)
            {
                string name = this.ActiveMdiChild.Name;
                foreach (ToolStripItem item in toolStrip.Items)
                {
                    ToolStripButton button = item as ToolStripButton;
                    if (button != null)
                    {
                        if (button.Name == name)
                        {
                            button.Checked = true;
                        }
                        else
                        {
                            button.Checked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IsMdiChild guards against a form that is already detached; clearing MdiParent turns the
        /// child into a separate window.
        /// </summary>
        private void dockMdiForm()
        {
            System.Windows.Forms.Form form = this.ActiveMdiChild;
            if (form != null && form.IsMdiChild)
            {
                form.MdiParent = null;
            }
        }

        #endregion

        #region CopyPaste @ Preset

        /// <summary>
        /// Bytes received by the TCP server are parsed as copy XML and replace copyPasteBuffer;
        /// they take effect only when a later paste names the same buffer type.
        /// </summary>
        private void server_NewData(object sender, TcpServerEventArgs e)
        {
            getCopyPastBufferFromStream(e.Data);
        }

        #endregion

        #region Events @ Com

        /// <summary>
        /// Address collisions are not reported while a scan dialog is open; startDeviceScan sets
        /// deviceScanActive only around that dialog.
        /// </summary>
        private void com_Collision(object sender, CollisionEventArgs e)
        {
            if (deviceScanActive)
                return;
            showCollisionInfo(e.DeviceAddr);
        }

        /// <summary>
        /// Moves to the UI thread with BeginInvoke, then shows the warning button with a dictionary
        /// text formatted with the colliding address. Clicking the button hides it again through
        /// warningStatus_Click. Exceptions are swallowed.
        /// </summary>
        private void showCollisionInfo(int deviceAddr)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    ShowCollisionInfoDelegate d = new ShowCollisionInfoDelegate(showCollisionInfo);
                    this.BeginInvoke(d, new object[] { deviceAddr });
                    return;
                }

                warningStatus.Text = string.Format(this.dict.Get(302), deviceAddr);
                warningStatus.Visible = true;
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Close raises FormClosing, so the confirmation and cleanUp in CalveZaClosing apply to
        /// this path as well.
        /// </summary>
        private void menu_Exit(object sender, EventArgs e)
        {
            this.Close();
        }

        #region VIEW

        private void menu_ShowInputsView(object sender, EventArgs e)
        {
            showMdiForm("Inputs");
        }

        private void menu_ShowChannelView(object sender, EventArgs e)
        {
            showMdiForm("Channels");
        }

        private void menu_ShowDeviceView(object sender, EventArgs e)
        {
            showMdiForm("Devices");
        }

        private void menu_ShowSpeakerView(object sender, EventArgs e)
        {
            showMdiForm("Speaker");
        }

        private void menu_ShowGroupView(object sender, EventArgs e)
        {
            showMdiForm("Groups");
        }

        private void menu_ShowFocusLine(object sender, EventArgs e)
        {
            showMdiForm("Focus");
        }

        #endregion

        #region DEVICELIST

        /// <summary>
        /// Hands the address to com; nothing in this window changes here.
        /// </summary>
        private void deviceList_ReAssign(object sender, DeviceActionEventArgs e)
        {
            this.com.ReAssignDevice(e.DeviceAddr);
        }

        /// <summary>
        /// Addresses that are no longer in devices are ignored, for example a device removed
        /// between the list click and this handler.
        /// </summary>
        private void deviceList_ShowInfo(object sender, DeviceActionEventArgs e)
        {
            CalderixDevice device = deviceFromDeviceAddr(e.DeviceAddr);
            if (device == null)
                return;

            DeviceInfoDialog diag = new DeviceInfoDialog(device);
            diag.ShowDialog();
        }

        /// <summary>
        /// Picks one dialog by the device's abilities, in this order: IP configuration, then remote
        /// configuration, then the advanced settings dialog for this single device. Unknown
        /// addresses do nothing.
        /// </summary>
        private void deviceList_ShowSettings(object sender, DeviceActionEventArgs e)
        {
            CalderixDevice device = deviceFromDeviceAddr(e.DeviceAddr);
            if (device == null)
                return;

            if (device.IpConfig)
            {
                IpSettingsDialog diag = new IpSettingsDialog(this.dict);
                diag.FeedConfig(device.Data);
                diag.ShowDialog();
                return;
            }
            if (device.RemoteConfig)
            {
                // The remote setup dialog receives a fresh snapshot of all current group buttons,
                // built on each opening by getRemoteGroupSectionList.
                var allRemoteGroups = this.getRemoteGroupSectionList();

                EldaDorControlSetup diag = new EldaDorControlSetup(device.Status, this.com, device.RemoteSwitchList, allRemoteGroups, device.Status.DeviceClassWithHw, device.Status.DeviceName, this.dict);
                diag.ShowDialog();

                return;
            }

            // Reuses the multi-device advanced settings handler with a one-element address list.
            var deviceAddrs = new System.Collections.Generic.List<int>();
            deviceAddrs.Add(e.DeviceAddr);
            deviceList_ShowAdvancedSettings(this, new DevicesActionEventArgs(deviceAddrs));
        }

        /// <summary>
        /// Gathers, for each known address, only the ErrorConfig, AutoPowerSave,
        /// SwitchConfiguration, PasswordLockControl and PasswordLockStatus data items. Unknown
        /// addresses and devices holding none of these are left out, and the dialog opens even when
        /// the list ends up empty.
        /// </summary>
        private void deviceList_ShowAdvancedSettings(object sender, DevicesActionEventArgs e)
        {
            System.Collections.Generic.List<AdvancedSettings.AdvancedSettingsData> devices = new System.Collections.Generic.List<AdvancedSettings.AdvancedSettingsData>();

            foreach (var deviceAddr in e.DeviceAddrList)
            {
                CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                if (device != null)
                {
                    System.Collections.Generic.List<DataType> settings = new System.Collections.Generic.List<DataType>();

                    foreach (DataType data in device.Data)
                    {
                        if (data is ErrorConfig)
                            settings.Add(data);
                        if (data is AutoPowerSave)
                            settings.Add(data);
                        if (data is SwitchConfiguration)
                            settings.Add(data);
                        if (data is PasswordLockControl)
                            settings.Add(data);
                        if (data is PasswordLockStatus)
                            settings.Add(data);
                    }

                    if (settings.Count > 0)
                        devices.Add(new AdvancedSettingsData(device.Status.DeviceAddr, device.Status.DeviceName, device.Status.DeviceAlias, settings));
                }
            }

            AdvancedSettingsDialog diag = new AdvancedSettingsDialog(devices);

            diag.ShowDialog();
        }

        /// <summary>
        /// Collects the selected devices for the speaker preset dialog but refuses to open it when
        /// any of them runs firmware below 2.10.3 or holds no speaker preset. The firmware message
        /// wins over the preset message. The preset message names the last device found without
        /// presets: of three devices where the first and third have none, the third's alias is
        /// shown.
        /// </summary>
        private void deviceList_ManageSpeakerPresets(object sender, DevicesActionEventArgs e)
        {
            System.Collections.Generic.List<CalderixDevice> devices = new System.Collections.Generic.List<CalderixDevice>();
            bool firmwareVersionTooOld = false;
            bool missingSpeakerPreset = false;
            string missingSpeakerPresetDevice = "";


            foreach (var deviceAddr in e.DeviceAddrList)
            {
                CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                devices.Add(device);

                VersionInfo versionNow = new VersionInfo(device.Status.VersionString);
                VersionInfo versionNeeded = new VersionInfo(2, 10, 3);
                if (versionNow < versionNeeded)
                    firmwareVersionTooOld = true;

                if (device.SpeakerPresetCount == 0)
                {
                    missingSpeakerPreset = true;
                    missingSpeakerPresetDevice = device.Alias.Name;
                }
            }

            if (firmwareVersionTooOld)
            {
                System.Windows.Forms.MessageBox.Show(this.dict.Get(199), this.dict.Get(198), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            if (missingSpeakerPreset)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(this.dict.Get(195), missingSpeakerPresetDevice), this.dict.Get(194), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            // Reached only when every selected device passed both checks above.
            SpeakerUpload diag = new SpeakerUpload(devices, null, this.dict);
            diag.EnableFspakMode();
            diag.ShowDialog();
        }

        /// <summary>
        /// Keeps the devices whose CurrentPresetName is set and asks once for a preset number and
        /// name. On OK the same number and name are saved on each kept device; with no kept device
        /// no dialog appears.
        /// </summary>
        private void deviceList_SavePresets(object sender, DevicesActionEventArgs e)
        {
            System.Collections.Generic.List<CalderixDevice> devices = new System.Collections.Generic.List<CalderixDevice>();

            foreach (var deviceAddr in e.DeviceAddrList)
            {
                CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                if (device != null && device.CurrentPresetName != null)
                    devices.Add(device);
            }

            if (devices.Count > 0)
            {
                GroupPreset diag = new GroupPreset(devices, GroupPreset.GroupPresetFunction.Save, this.dict);
                if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (var device in devices)
                    {
                        device.SavePreset(diag.PresetNumber, diag.PresetName);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors deviceList_SavePresets: the same filter and one dialog, and on OK each kept
        /// device loads the chosen preset number.
        /// </summary>
        private void deviceList_LoadPresets(object sender, DevicesActionEventArgs e)
        {
            System.Collections.Generic.List<CalderixDevice> devices = new System.Collections.Generic.List<CalderixDevice>();

            foreach (var deviceAddr in e.DeviceAddrList)
            {
                CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                if (device != null && device.CurrentPresetName != null)
                    devices.Add(device);
            }

            if (devices.Count > 0)
            {
                GroupPreset diag = new GroupPreset(devices, GroupPreset.GroupPresetFunction.Load, this.dict);
                if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (var device in devices)
                    {
                        device.LoadPreset(diag.PresetNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the group view into the structure used by the remote setup dialog. Each custom
        /// group widget becomes a section named by its text, and each toggle button inside it
        /// becomes a remote group carrying command data. Elements of other types are skipped at
        /// both levels.
        /// </summary>
        private System.Collections.Generic.List<Calderix.Remote.SelectRemoteGroupDialog.RemoteGroupSection> getRemoteGroupSectionList()
        {
            var allRemoteGroups = new System.Collections.Generic.List<Calderix.Remote.SelectRemoteGroupDialog.RemoteGroupSection>();

            foreach (var uiElem in this.groups.Elements)
            {
                var groupWidget = uiElem as GuiCustomWidget;
                if (groupWidget != null)
                {
                    var groupSection = new Calderix.Remote.SelectRemoteGroupDialog.RemoteGroupSection(groupWidget.Text);

                    foreach (var uiButton in groupWidget.Elements)
                    {
                        var groupButton = uiButton as GuiGroupToggleButton;
                        if (groupButton != null)
                        {
                            var remoteGroup = new Calderix.Remote.SelectRemoteGroupDialog.RemoteGroup(groupButton.Text);

                            // A preset button contributes one preset command per device in its
                            // PresetList, pairing the device address with the preset stored for
                            // it; a null PresetList contributes nothing.
                            if (groupButton.IsPresetButton)
                            {
                                // load preset
                                if (groupButton.PresetList != null)
                                {

                                    foreach (var presetDevice in groupButton.PresetList.Keys)
                                    {
                                        var funcData = new CmdPresetFunctionData(presetDevice, groupButton.PresetList[presetDevice]);
                                        remoteGroup.FunctionDataList.Add(funcData);
                                    }
                                }
                            }
                            else
                            {
                                // load volume / mute
                                foreach (var data in groupButton.ConnectedDataList)
                                {
                                    // Volume data on input or output channels become mute
                                    // commands; volumes on other channel types are left out.
                                    if (data is Volume)
                                    {
                                        if (data.ChannelType == ChannelType.Output || data.ChannelType == ChannelType.Input)
                                        {
                                            var volume = data as Calderix.Communication.Types.Volume;

                                            // The channel encoding depends on the device. With
                                            // decimal addressing the DspAddrMsb value is used as
                                            // is; otherwise a one-bit mask is built from the
                                            // 1-based channel, e.g. channel 3 gives 2^(3-1) = 4
                                            // and channel 1 gives 1.
                                            bool decimalChannelAddressing = deviceFromDeviceAddr(volume.DeviceAddr).DecimalChannelAddressing;
                                            int channel = 0;
                                            if (decimalChannelAddressing)
                                                channel = volume.DspAddrMsb;
                                            else
                                                channel = (int)Math.Pow(2, (volume.Channel - 1));

                                            var funcData = new CmdMuteFunctionData(volume.DeviceAddr, channel);
                                            funcData.DecimalChannelAddressing = decimalChannelAddressing;

                                            remoteGroup.FunctionDataList.Add(funcData);
                                        }
                                    }
                                    // Routing data become routing commands with the same channel
                                    // encoding as volumes; DspAddrLsb is passed as the third
                                    // value. No channel-type filter applies here.
                                    if (data is Routing)
                                    {
                                        var routing = data as Calderix.Communication.Types.Routing;

                                        bool decimalChannelAddressing = deviceFromDeviceAddr(routing.DeviceAddr).DecimalChannelAddressing;
                                        int channel = 0;
                                        if (decimalChannelAddressing)
                                            channel = routing.DspAddrMsb;
                                        else
                                            channel = (int)Math.Pow(2, (routing.Channel - 1));

                                        var funcData = new CmdRoutingFunctionData(routing.DeviceAddr, channel, routing.DspAddrLsb);
                                        funcData.DecimalChannelAddressing = decimalChannelAddressing;

                                        remoteGroup.FunctionDataList.Add(funcData);
                                    }

                                }
                            }

                            groupSection.RemoteGroupList.Add(remoteGroup);
                        }
                    } // loop groupWidget.Elements

                    allRemoteGroups.Add(groupSection);
                }
            }// loop this.groups.Elements

            return allRemoteGroups;
        }

        #endregion

        #region zoom

        /// <summary>
        /// Opens the device list form; initStatus also binds this to the two device status buttons.
        /// </summary>
        private void showDeviceList_Click(object sender, EventArgs e)
        {
            showMdiForm("DeviceList");
        }

        private void zoom50_Click(object sender, EventArgs e)
        {
            zoomChange(0.5f);
        }

        private void zoom75_Click(object sender, EventArgs e)
        {
            zoomChange(0.75f);
        }

        private void zoom200_Click(object sender, EventArgs e)
        {
            zoomChange(2.0f);
        }

        private void zoom100_Click(object sender, EventArgs e)
        {
            zoomChange(1.0f);
        }

        /// <summary>
        /// Zooms only the active child and only if it is an MdiForm; zoom75_Click passes 0.75, for
        /// example. Without an active child nothing happens.
        /// </summary>
        private void zoomChange(float z)
        {
            MdiForm form = this.ActiveMdiChild as MdiForm;
            if (form != null)
            {
                form.Zoom(z);
            }
        }

        #endregion

        /// <summary>
        /// Clicking the network status opens com's configuration, the same action as
        /// menu_ShowConfiguration.
        /// </summary>
        private void netStat_Click(object sender, EventArgs e)
        {
            if (com != null)
                com.Configure();
        }

        /// <summary>
        /// Tracks the state set by this switch; it starts true because initCom opens com at
        /// startup.
        /// </summary>
        bool netSwitchOn = true;
        /// <summary>
        /// Toggles communication while run is true: closing com turns the switch red, reopening it
        /// turns it green, each time with the matching dictionary caption.
        /// </summary>
        private void netSwitch_Click(object sender, EventArgs e)
        {
            if (run && com != null)
            {
                if (netSwitchOn)
                {
                    netSwitchOn = false;
                    this.com.Close();
                    this.netSwitch.Text = this.dict.Get(53);
                    this.netSwitch.BackColor = CalteZaColor.Red;
                }
                else
                {
                    netSwitchOn = true;
                    this.com.Open();
                    this.netSwitch.Text = this.dict.Get(52);
                    this.netSwitch.BackColor = CalteZaColor.Green;
                }
            }
        }

        /// <summary>
        /// Colours netStat green or red from com.StatusOk. Off the UI thread it queues itself
        /// through BeginInvoke on the status strip and returns at once. Exceptions are swallowed.
        /// </summary>
        private void updateCalteZaStatusLabel()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    GuiUpdateCallback guiUpdate = new GuiUpdateCallback(updateCalteZaStatusLabel);
                    this.status.BeginInvoke(guiUpdate);
                }
                else
                {
                    if (this.com.StatusOk())
                        this.netStat.BackColor = CalteZaColor.Green;
                    else
                        this.netStat.BackColor = CalteZaColor.Red;
                }
            }
            catch
            {
            }
        }


        #region DeviceList
        #region DeviceList Controls

        /// <summary>
        /// Asks speakers to reset the view positions stored for this address.
        /// </summary>
        private void guiDeviceList_ResetSpeaker(object sender, DeviceActionEventArgs e)
        {
            CalderixDevice device = deviceFromDeviceAddr(e.DeviceAddr);
            speakers.ResetPositions(e.DeviceAddr);
        }

        /// <summary>
        /// Makes the device's main widgets visible again without moving them; other widgets keep
        /// their visibility.
        /// </summary>
        private void deviceList_Show(object sender, DeviceActionEventArgs e)
        {
            CalderixDevice device = deviceFromDeviceAddr(e.DeviceAddr);
            foreach (GuiWidget widget in device.Widgets)
            {
                if (widget.IsMainWidget)
                    widget.Visible = true;
            }
        }

        /// <summary>
        /// Unlike deviceList_Show, this hides every non-main widget, shows the main ones and moves
        /// all of them to 0,0 with NoPos set.
        /// </summary>
        private void guiDeviceList_Reset(object sender, DeviceActionEventArgs e)
        {
            CalderixDevice device = deviceFromDeviceAddr(e.DeviceAddr);
            foreach (GuiWidget widget in device.Widgets)
            {
                if (widget.IsMainWidget == false)
                    widget.Visible = false;
                else
                    widget.Visible = true;
                widget.X = 0;
                widget.Y = 0;
                widget.NoPos = true;
            }
        }

        /// <summary>
        /// Restarts readback for every data item of the device except PresetName, SpeakerPresetName
        /// and Generator data.
        /// </summary>
        private void guiDeviceList_Readback(object sender, DeviceActionEventArgs e)
        {
            CalderixDevice device = deviceFromDeviceAddr(e.DeviceAddr);
            foreach (DataType data in device.Data)
            {
                if (!(data is PresetName) && !(data is SpeakerPresetName) && !(data is Generator))
                    data.StartReadback();
            }
        }

        /// <summary>
        /// The alias changes only when the edit dialog returns OK; unknown addresses do nothing.
        /// </summary>
        private void deviceList_Rename(object sender, DeviceActionEventArgs e)
        {
            CalderixDevice device = deviceFromDeviceAddr(e.DeviceAddr);
            if (device != null)
            {
                Calderix.GUI.EditName dialog = new Calderix.GUI.EditName(device.Alias.Name, dict);
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    device.Alias.Name = dialog.NewName;
            }
        }

        /// <summary>
        /// Asks the device to change its address and records the request keyed by its send id, so
        /// the reply can be matched in com_DataReceived. The views are not touched here;
        /// changeIdPostClear moves the device once a reply with that id arrives. If the new address
        /// is already taken a message appears and nothing is sent.
        /// </summary>
        private void guiDeviceList_ChangeId(object sender, DeviceChangeIdEventArgs e)
        {
            if (com.IsDeviceAddrFree(e.NewDeviceAddr))
            {
                CalderixDevice device = this.deviceFromDeviceAddr(e.DeviceAddr);
                int sendId = com.GetNextSendId();
                com.Send(new DeviceSetNewAddress(e.DeviceAddr, e.NewDeviceAddr, 3, sendId));

                // The record keeps old and new address plus the hardware device class, which
                // changeIdPostClear needs to recreate the device at the new address.
                deviceAddrChangeList.TryAdd(sendId, new DeviceScan.DeviceAddrChangeInformation(e.DeviceAddr, e.NewDeviceAddr, device.Status.DeviceClassWithHw, null));
            }
            else
                System.Windows.Forms.MessageBox.Show(@"Id is already assigned", @"Information");
        }

        /// <summary>
        /// Finishes an address change when a reply carries a recorded send id; TryRemove makes each
        /// id take effect once, even if more replies carry it. Under lockObject it checks again
        /// that the new address is still free, removes the old device from all views, from devices,
        /// speakers and com, then registers an offline device at the new address and adds it like a
        /// manually added one.
        /// </summary>
        private void changeIdPostClear(int sendId)
        {
            DeviceScan.DeviceAddrChangeInformation temp;
            if (deviceAddrChangeList.TryRemove(sendId, out temp))
            {
                lock (this.lockObject)
                {
                    if (com.IsDeviceAddrFree(temp.NewDeviceAddr))
                    {
                        // removeDeviceSync returns only after the UI thread has removed the old
                        // device from every view; the table entry is dropped afterwards.
                        removeDeviceSync(temp.OldDeviceAddr);

                        CalderixDevice device = deviceFromDeviceAddr(temp.OldDeviceAddr);
                        if (device != null)
                        {
                            device.PrepareToRemove();
                            devices.TryRemove(device.Status.DeviceAddr, out device);
                            speakers.Remove(temp.OldDeviceAddr);
                            com.Remove(temp.OldDeviceAddr);
                        }
                        ComDeviceStatus newStatus = com.AddOfflineDevice(temp.NewDeviceAddr, temp.DeviceClassWithHw);
                        // The offline status takes its display name from the device information
                        // catalogue, looked up by device class.
                        newStatus.SetDeviceName(CalderixDeviceInformation.Instance.GetDeviceName(newStatus.DeviceClass));

                        addOfflineDevice(newStatus);
                    }
                    else
                        System.Windows.Forms.MessageBox.Show(@"Id is already assigned", @"Information");
                }
            }
        }

        /// <summary>
        /// removes device sync -> because of concurrent List which is in control thread
        /// </summary>
        /// <param name="deviceAddr"></param>
        private void removeDeviceSync(int deviceAddr)
        {
            // Uses Invoke, not BeginInvoke, so the calling thread waits until every view has
            // dropped the device. The views are cleared in a fixed order: focus line, device view,
            // speaker view, device list, channel view, inputs view.
            if (guiDeviceView.InvokeRequired)
            {
                RemoveDeviceDelegate d = new RemoveDeviceDelegate(removeDeviceSync);
                this.guiDeviceView.Invoke(d, new object[] { deviceAddr });
            }
            else
            {
                this.focusLine.RemoveDevice(deviceAddr);
                guiDeviceView.Remove(deviceAddr);
                guiSpeakerView.Remove(deviceAddr);
                this.deviceList.RemoveDevice(deviceAddr);
                this.channelView.RemoveDevice(deviceAddr);
                this.inputsView.RemoveDevice(deviceAddr);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Interactive scan from the menu or the status bar; MainWindow_Shown starts the waiting
        /// variant at startup.
        /// </summary>
        private void menu_ScanDevice(object sender, EventArgs e)
        {
            this.startDeviceScan(false);
        }

        /// <summary>
        /// Runs the scan dialog modally. The remembered scan range is passed in and read back after
        /// the dialog closes, so a range edited there is reused for the next scan and saved by
        /// cleanUp. deviceScanActive is true only while the dialog is open, which mutes collision
        /// warnings.
        /// </summary>
        private void startDeviceScan(bool wait)
        {
            DeviceScan diag = new DeviceScan(com, dict, wait);
            diag.NewDevice += new NewDeviceEventHandler(this.scan_NewDevice);
            diag.FromDeviceAddr = fromDeviceAddr;
            diag.ToDeviceAddr = toDeviceAddr;
            deviceScanActive = true;
            diag.ShowDialog();
            deviceScanActive = false;
            fromDeviceAddr = diag.FromDeviceAddr;
            toDeviceAddr = diag.ToDeviceAddr;
            diag.NewDevice -= new NewDeviceEventHandler(this.scan_NewDevice);
        }

        /// <summary>
        /// Each device found by the scan goes through addNewDevice, which ignores addresses already
        /// known.
        /// </summary>
        private void scan_NewDevice(object sender, NewDeviceEventArgs e)
        {
            this.addNewDevice(e.DeviceStatus);
        }

        /// <summary>
        /// Removal is only queued here; controlThreadLoop dequeues it within about 250 ms and calls
        /// removeDevice off the UI thread.
        /// </summary>
        private void guiDeviceList_Remove(object sender, DeviceActionEventArgs e)
        {
            this.removeList.Enqueue(e.DeviceAddr);
        }

        /// <summary>
        /// Counts offline devices and devices with hardware errors, writes good and total counts
        /// into the two status buttons and colours each red when it has any failure. Called from
        /// the control thread, so it re-enters itself on the UI thread through BeginInvoke.
        /// Example: 5 devices with 1 offline and none faulty give the online text 4 of 5 on red and
        /// the hardware text 5 of 5 on green.
        /// </summary>
        private void updateDeviceStatus()
        {
            if (this.InvokeRequired)
            {
                GuiUpdateCallback cb = new GuiUpdateCallback(updateDeviceStatus);
                this.BeginInvoke(cb);
                return;
            }

            int count = this.devices.Count;
            int commFailed = 0;
            int hwFailed = 0;
            foreach (CalderixDevice device in this.devices.Values)
            {
                if (device.Status.GetStatusId() == DeviceStatusId.Offline)
                    commFailed++;
                if (device.Status.GetHwStatusId() == HwStatusId.Error)
                    hwFailed++;
            }

            this.deviceOnlineStatus.Text = string.Format(this.dict.Get(290), count - commFailed, count);
            this.deviceHardwareStatus.Text = string.Format(this.dict.Get(291), count - hwFailed, count);

            if (commFailed > 0)
            {
                this.deviceOnlineStatus.BackColor = CalteZaColor.Red;
            }
            else
            {
                this.deviceOnlineStatus.BackColor = CalteZaColor.Green;
            }

            if (hwFailed > 0)
            {
                this.deviceHardwareStatus.BackColor = CalteZaColor.Red;
            }
            else
            {
                this.deviceHardwareStatus.BackColor = CalteZaColor.Green;
            }
        }

        #region Classic

        /// <summary>
        /// Background loop that runs while run is true, waking every 250 ms. Each pass drains all
        /// queued removals, then runs a pending project load, then queues a status refresh. The
        /// project load therefore runs on this thread, and removals queued during a long load wait
        /// until it is done. cleanUp clears run and joins this thread for up to one second.
        /// </summary>
        private void controlThreadLoop()
        {
            while (run == true)
            {
                Thread.Sleep(250);

                int deviceAddr = 0;
                while (removeList.TryDequeue(out deviceAddr))
                {
                    removeDevice(deviceAddr);
                }

                // The flag is cleared before loading, so each request set by loadProjectFromFile
                // runs loadProject once.
                if (loadProjectFlag)
                {
                    loadProjectFlag = false;
                    loadProject();
                }

                // Errors from the status refresh are swallowed so the loop keeps running.
                try
                {
                    this.updateDeviceStatus();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// removes device
        /// </summary>
        /// <param name="deviceAddr">device address</param>
        private void removeDevice(int deviceAddr)
        {
            // Removes a device from devices, com, speakers and, through removeDeviceSync, from all
            // views; unknown addresses do nothing. PrepareToRemove and the unhooking of the
            // device's events happen only when this call took the entry out of devices, while com,
            // speakers and views are cleaned either way.
            CalderixDevice device = null;
            device = deviceFromDeviceAddr(deviceAddr);
            if (device != null)
            {
                if (devices.TryRemove(device.Status.DeviceAddr, out device))
                {
                    device.PrepareToRemove();
                    device.MainWidgetClosed -= new EventHandler(device_MainWidgetClosed);
                    device.CopyPaste -= new DataCopyHandler(device_CopyPaste);
                    device = null;
                }
                com.Remove(deviceAddr);
                speakers.Remove(deviceAddr);

                removeDeviceSync(deviceAddr);
            }
        }

        #endregion

        #region Devices

        /// <summary>
        /// Fills the offline-device dialog with the free addresses from com and one entry per
        /// device description resource that is marked visible and has a name. Resources that cannot
        /// be opened are skipped.
        /// </summary>
        private void menu_AddOfflineDevice(object sender, EventArgs e)
        {
            AddOfflineDevice add = new AddOfflineDevice(com.GetFreeAddrList(), dict);
            foreach (string deviceResource in DeviceXmlResources.GetDeviceResourceNames())
            {
                // Resource names follow the pattern built in addDevice, "device" plus four hex
                // digits, so characters 6 to 9 hold the device class; e.g. "device00A3.xml" yields
                // 0x00A3 = 163.
                int hexCode = int.Parse(deviceResource.Substring(6, 4), System.Globalization.NumberStyles.HexNumber);

                XmlTextReader device;
                try
                {
                    device = new XmlTextReader(DeviceXmlResources.Data(deviceResource));
                    device.Read();
                }
                catch
                {
                    device = null;
                }
                if (device != null)
                {
                    string name = "";
                    string series = null;
                    if (xmlGetDeviceName(device, out name, out series))
                        add.FeedDevice(series, hexCode, name);
                }
            }
            // The handler is attached only for the dialog's lifetime; each Add raised while it is
            // open creates one offline device.
            add.Add += new AddOfflineDevice.AddOfflineDeviceEventHandler(addOfflineDevice_Add);
            add.ShowDialog();
            add.Add -= new AddOfflineDevice.AddOfflineDeviceEventHandler(addOfflineDevice_Add);
        }

        /// <summary>
        /// Replaces the chosen device class with its current hardware revision from the local
        /// speaker database that copySpeakerDatabase placed at startup. If the database cannot be
        /// read a message appears and the chosen class is used unchanged. A null status from com
        /// means the device could not be created.
        /// </summary>
        private void addOfflineDevice_Add(object sender, AddOfflineDevice.AddOfflineDeviceEventArgs e)
        {
            ushort deviceClass = (ushort)e.DeviceClass;
            // check for active hardware rev.
            try
            {
                string fileName = "speaker.dat";


                string targetDir = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                    + Path.DirectorySeparatorChar + COMPANY_NAME +
                                    Path.DirectorySeparatorChar + "Speaker" + Path.DirectorySeparatorChar;
                string target = targetDir + fileName;
                SpeakerDatabase db = new SpeakerDatabase(target);

                deviceClass = (ushort)(db.GetCurrentHwVersion(deviceClass));
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message, "Speaker database problem");
            }

            ComDeviceStatus status = com.AddOfflineDevice(e.DeviceAddr, deviceClass);
            if (status != null)
                addOfflineDevice(status);
            else
                System.Windows.Forms.MessageBox.Show("Can't create device.");
        }

        /// <summary>
        /// Reads the whole resource; every "device" element's name, series and visible attributes
        /// overwrite earlier values. Returns true only when visible is "true" after trimming, in
        /// any case, and the name is not empty; series stays "Other" when absent.
        /// </summary>
        private bool xmlGetDeviceName(XmlTextReader xml, out string name, out string series)
        {
            name = "";
            series = "Other";
            bool result = false;
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "device")
                    {
                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "name")
                                name = xml.Value.Trim();
                            if (xml.Name == "series")
                                series = xml.Value.Trim();
                            if (xml.Name == "visible")
                            {
                                if (xml.Value.Trim().ToLower() == "true")
                                    result = true;
                            }
                        }
                    }
                }
            }
            if (result == true && name != "")
                return true;

            return false;
        }

        #endregion

        #region Load Project

        /// <summary>
        /// Only parses the file and asks what to load; the load itself runs later on the control
        /// thread.
        /// </summary>
        private void menu_LoadProject(object sender, EventArgs e)
        {
            if (loadProjectDialog.ShowDialog() == DialogResult.OK)
            {
                loadProjectFromFile(loadProjectDialog.FileName);
            }
        }
        /// <summary>
        /// Parses the file, ".fproj" through ImportFilterFDSP and anything else through LoadFile,
        /// then asks which parts to load. loadProjectFlag is set only when layout or data was
        /// chosen, and controlThreadLoop then calls loadProject. loadProjectIsInProgress ends equal
        /// to the flag, so it stays true only while a load is pending; loadProject clears it. A
        /// thrown exception cancels the request and shows its message.
        /// </summary>
        private void loadProjectFromFile(string filename)
        {
            loadProjectFlag = false;
            loadProjectIsInProgress = true;
            try
            {
                if (filename.EndsWith(".fproj"))
                    this.project = new ImportFilterFDSP(filename, LoadFileMode.Project, this.dict);
                else
                    this.project = new LoadFile(filename, LoadFileMode.Project);

                // CheckFailed marks an unusable file; LastException explains why when it is set,
                // otherwise a generic dictionary text is shown.
                if (this.project.CheckFailed)
                {
                    if (this.project.LastException != null)
                    {
                        System.Windows.Forms.MessageBox.Show(this.project.LastException, dict.Get(60));
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(dict.Get(61), dict.Get(60));
                    }
                }
                else
                {
                    LoadProjectDialog load = new LoadProjectDialog(this.project, this.dict);
                    if (load.ShowDialog() == DialogResult.OK)
                    {
                        loadProjectLayout = load.LoadLayout;
                        loadProjectData = load.LoadData;
                        loadSpeakerPresets = load.LoadSpeaker;
                        if (loadProjectData || loadProjectLayout)
                            loadProjectFlag = true;
                    }

                }
            }
            catch (Exception exc)
            {
                loadProjectFlag = false;
                System.Windows.Forms.MessageBox.Show(exc.Message, dict.Get(60), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            loadProjectIsInProgress = loadProjectFlag;
        }

        /// <summary>
        /// loads currently selected project
        /// </summary>
        private void loadProject()
        {
            // Applies the project chosen in loadProjectFromFile, on the control thread. With
            // layout, all current devices and groups are removed first and each project device is
            // recreated offline at its stored address; with data only, the existing device at each
            // address is updated and missing ones are skipped. Alias, links, preset data and
            // widget positions follow per device, then groups, stacks and channel configuration,
            // and with layout every device's send loop is started at the end.
            if (project != null)
            {
                if (project.Devices != null)
                {
                    // LAYOUT
                    if (loadProjectLayout)
                    {
                        speakers.ResetPositionCounter();

                        // Addresses are collected before removal, so the dictionary is not changed
                        // while it is being enumerated; each removal takes lockObject, which
                        // serialises it with changeIdPostClear.
                        System.Collections.Generic.List<int> deviceAddrList = new System.Collections.Generic.List<int>();
                        foreach (CalderixDevice device in this.devices.Values)
                        {
                            deviceAddrList.Add(device.Status.DeviceAddr);
                        }
                        foreach (int deviceAddr in deviceAddrList)
                        {
                            lock (lockObject)
                            {
                                removeDevice(deviceAddr);
                            }
                        }

                        foreach (GuiElementBase elem in groups.Elements)
                        {
                            guiGroupView.Remove(elem);
                        }
                        groups.Clear();

                        GC.Collect();
                    }

                    // LOAD DEVICES
                    foreach (LoadedDeviceData ldd in project.Devices)
                    {
                        CalderixDevice device = null;

                        if (loadProjectLayout)
                        {
                            // Devices start sending at creation only in a layout-only load; when
                            // data is loaded too they start through StartSendLoop after the data
                            // has been applied.
                            bool start = false;
                            if (!loadProjectData)
                                start = true;

                            ComDeviceStatus status = com.AddOfflineDevice(ldd.DeviceAddr, ldd.DeviceClass);
                            if (status != null)
                            {
                                this.deviceList.AddDevice(status);
                                device = addDevice(status, start, true);
                            }
                            else
                            {
                                SystemLog.Instance.WriteLine(string.Format("Loading Project - Add device {0} failed", ldd.DeviceAddr));
                            }
                        }
                        else
                        {
                            device = deviceFromDeviceAddr(ldd.DeviceAddr);
                        }

                        if (device != null)
                        {
                            device.Alias.Name = ldd.Alias;
                            if (loadProjectData)
                                device.Alias.Readback = false;

                            // Link buffers are applied only when the project is a LoadFile and the
                            // device is not in classic two-channel link mode. Each widget takes
                            // the buffer stored under its LinkId, and key 0 goes to the device's
                            // link group.
                            if (project is LoadFile)
                            {
                                if (device.Classic2ChannelLinkMode == false)
                                {
                                    foreach (GuiWidget widget in device.Widgets)
                                    {
                                        if (ldd.Links.ContainsKey(widget.LinkId))
                                        {
                                            widget.SetLinkBuf(ldd.Links[widget.LinkId]);
                                        }
                                    }
                                    if (ldd.Links.ContainsKey(0) && device.LinkGroup != null)
                                        device.LinkGroup.SetLinkBuf(ldd.Links[0]);
                                }
                            }

                            // Copies the project's data list onto the device's data according to
                            // the three load choices; see loadPresetData.
                            loadPresetData(ldd.Data, device, loadProjectLayout, loadProjectData, loadSpeakerPresets);

                            if (loadProjectLayout)
                            {
                                foreach (GuiWidget widget in device.Widgets)
                                {
                                    // Widgets and stored layout entries are matched by name;
                                    // widgets without an entry keep their current position and
                                    // visibility.
                                    foreach (DeviceLayout dl in ldd.Layout)
                                    {
                                        if (widget.Name == dl.Name)
                                        {
                                            widget.X = dl.X;
                                            widget.Y = dl.Y;
                                            widget.Visible = dl.Visible;
                                            widget.NoPos = dl.NoPos;
                                        }
                                    }
                                }
                                // SPEAKER GROUPS
                                speakers.LoadSpeakerGroups(project.SpeakerGroups);
                            }
                        }
                    }//for each device

                    if (loadProjectLayout)
                    {
                        // load groups
                        if (project.GroupData != null)
                        {
                            // Rebuilds volume and custom group widgets; other group data types are
                            // skipped. The widgets bind to device data by address, so this runs
                            // after all project devices exist.
                            foreach (GroupData gd in project.GroupData)
                            {
                                if (gd is VolumeGroupData)
                                {
                                    this.groups.Add(loadVolumeGroupWidget((VolumeGroupData)gd));
                                }
                                else
                                {
                                    if (gd is CustomGroupData)
                                    {
                                        this.groups.Add(loadCustomGroupWidget((CustomGroupData)gd));
                                    }
                                }
                            }
                        }

                        // LOAD STACKS
                        if (project.StackData != null)
                        {
                            // The trigger tells the speaker stacks whether data or only layout was
                            // loaded; focusLineCombineStacks maps it to the focus stack trigger of
                            // the same name.
                            SpeakerCombineTrigger trigger = SpeakerCombineTrigger.LoadData;
                            if (!loadProjectData)
                                trigger = SpeakerCombineTrigger.LoadLayout;

                            this.speakers.SetSpeakerStacks(project.StackData, trigger);
                        }

                        System.Threading.Thread.Sleep(100);

                        // LOAD GROUPS
                        if (project.ChannelConfigList != null)
                        {
                            this.channelView.SetChannelViewGroupConfig(project.ChannelConfigList);
                        }

                        if (project.InputChannelConfigList != null)
                        {
                            this.inputsView.SetChannelViewGroupConfig(project.InputChannelConfigList);

                        }

                        // Starts the send loop of every device in the table, including devices
                        // created with sending already on in a layout-only load.
                        foreach (CalderixDevice device in this.devices.Values)
                        {
                            device.StartSendLoop();
                        }
                    }

                }
            }

            // loadProjectIsInProgress is cleared on every path through here, including a null
            // project.
            GC.Collect();
            loadProjectIsInProgress = false;
        }

        /// <summary>
        /// Rebuilds a custom group widget with the saved position and name. Mute entries become
        /// green toggle buttons bound to matching Volume or Routing data; preset entries become
        /// blue buttons bound to each device's CurrentPreset data plus one preset function per
        /// device. Functions whose device address is not in devices connect nothing.
        /// </summary>
        private GuiCustomWidget loadCustomGroupWidget(CustomGroupData cgd)
        {
            GuiCustomWidget gcw = new GuiCustomWidget(skin.Image("widget2.png"), dict);
            gcw.Visible = true;
            gcw.SetMainWidget();
            gcw.X = cgd.X;
            gcw.Y = cgd.Y;
            gcw.Text = cgd.Name;
            foreach (GroupData gd in cgd.Elements)
            {
                if (gd is MuteGroupData)
                {
                    MuteGroupData mgd = (MuteGroupData)gd;

                    GuiGroupToggleButton newMute = new GuiGroupToggleButton(skin.Image("btn_unpressed.png"), skin.Image("btn_green_pressed.png"), false, dict);
                    newMute.SetIsGroup();
                    newMute.X = mgd.X;
                    newMute.Y = mgd.Y;
                    newMute.Text = mgd.Name;
                    newMute.Exclusive = mgd.Exclusive;
                    foreach (GroupFunctionData fd in mgd.Functions)
                    {
                        if (fd is VolumeFunctionData)
                        {
                            VolumeFunctionData vfd = (VolumeFunctionData)fd;
                            CalderixDevice device = deviceFromDeviceAddr(vfd.DeviceAddr);
                            if (device != null)
                            {
                                foreach (DataType data in device.Data)
                                {
                                    if (data is Volume)
                                    {
                                        // A Volume matches when both channel type and channel
                                        // equal the saved ones; every match is connected, so
                                        // several data items may bind to one button.
                                        if (data.ChannelType == vfd.ChannelType && data.Channel == vfd.Channel)
                                            newMute.ConnectData(data);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (fd is RoutingFunctionData)
                            {
                                RoutingFunctionData rfd = (RoutingFunctionData)fd;
                                CalderixDevice device = deviceFromDeviceAddr(rfd.DeviceAddr);
                                if (device != null)
                                {
                                    foreach (DataType data in device.Data)
                                    {
                                        if (data is Routing)
                                        {
                                            // Routing data match on channel and on FunctionIndex
                                            // equal to the saved input number.
                                            if (data.Channel == rfd.Channel && data.FunctionIndex == rfd.Input)
                                                newMute.ConnectData(data);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Initialises the button from its connected data once all connections are
                    // made.
                    newMute.InitFromConnectedData();
                    gcw.Add(newMute);
                }
                else
                {
                    if (gd is PresetGroupData)
                    {
                        PresetGroupData pd = (PresetGroupData)gd;
                        GuiGroupToggleButton preset = new GuiGroupToggleButton(skin.Image("btn_unpressed.png"), skin.Image("btn_blue_pressed.png"), false, dict);
                        preset.SetIsGroup();
                        preset.X = pd.X;
                        preset.Y = pd.Y;
                        preset.Text = pd.Name;
                        preset.SetType("Preset");

                        foreach (GroupFunctionData fd in pd.Functions)
                        {
                            if (fd is PresetFunctionData)
                            {
                                PresetFunctionData prfd = (PresetFunctionData)fd;
                                CalderixDevice device = deviceFromDeviceAddr(prfd.DeviceAddr);
                                if (device != null)
                                {
                                    foreach (DataType data in device.Data)
                                    {
                                        if (data is CurrentPreset)
                                            preset.ConnectData(data);
                                    }

                                    // The preset number is registered for the address even when
                                    // the device has no CurrentPreset data.
                                    preset.AddPresetFunction(prfd.DeviceAddr, prfd.PresetNr);
                                }
                            }
                        }
                        preset.InitFromConnectedData();
                        gcw.Add(preset);
                    }
                }
            }

            return gcw;
        }

        /// <summary>
        /// Rebuilds a volume group widget at the saved position and name, connecting every Volume
        /// whose channel type and channel match a saved function; addresses without a device are
        /// skipped.
        /// </summary>
        private GuiVolumeGroupWidget loadVolumeGroupWidget(VolumeGroupData gd)
        {
            GuiVolumeGroupWidget gvgw = new GuiVolumeGroupWidget(skin, false, true, dict);
            gvgw.Visible = true;
            gvgw.SetMainWidget();
            gvgw.X = gd.X;
            gvgw.Y = gd.Y;
            gvgw.Text = gd.Name;
            foreach (GroupFunctionData fd in gd.Functions)
            {
                if (fd is VolumeFunctionData)
                {
                    VolumeFunctionData vfd = (VolumeFunctionData)fd;
                    CalderixDevice device = deviceFromDeviceAddr(vfd.DeviceAddr);
                    if (device != null)
                    {
                        foreach (DataType data in device.Data)
                        {
                            if (data is Volume)
                            {
                                if (data.ChannelType == vfd.ChannelType && data.Channel == vfd.Channel)
                                    gvgw.ConnectData(data);
                            }
                        }
                    }
                }
            }

            gvgw.InitFromConnectedData();
            return gvgw;
        }

        #endregion

        #region Presets

        /// <summary>
        /// Imports one preset file onto several devices chosen in a multi-select dialog that starts
        /// with the device view's active device selected. Only data is applied, without layout or
        /// speaker presets, and LoadFile results also restore link buffers as in loadProject. The
        /// file is parsed once, after the choice, and a failed parse stops the import with a
        /// message.
        /// </summary>
        private void importPresetFromFile(string filename)
        {
            // dialog for target selection
            SelectDevice diag = new SelectDevice(this.dict);
            diag.MultiSelect = true;
            foreach (CalderixDevice device in this.devices.Values)
            {
                diag.AddDevice(device.Status.DeviceName, device.Alias.Name, device.Status.DeviceAddr);
            }
            diag.Select(guiDeviceView.ActiveDeviceAddr);
            if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (diag.SelectedDevice.Count > 0)
                {
                    LoadFileBase loadFile = null;
                    if (filename.EndsWith(".fdsp"))
                        loadFile = new ImportFilterFDSP(filename, LoadFileMode.Preset, this.dict);
                    else
                        loadFile = new LoadFile(filename, LoadFileMode.Preset);

                    if (loadFile.CheckFailed)
                    {
                        if (loadFile.LastException != null)
                        {
                            System.Windows.Forms.MessageBox.Show(loadFile.LastException, dict.Get(60));
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(dict.Get(61), dict.Get(60));
                        }
                        return;
                    }

                    for (int i = 0; i < diag.SelectedDevice.Count; i++)
                    {
                        CalderixDevice device = null;
                        // Finds the target by alias address with a full scan; if several match,
                        // the last one found is used.
                        foreach (CalderixDevice dev in devices.Values)
                        {
                            if (dev.Alias.DeviceAddr == diag.SelectedDevice[i])
                                device = dev;
                        }
                        if (device != null)
                        {
                            loadPresetData(loadFile.Data, device, false, true, false);
                            if (loadFile is LoadFile)
                            {
                                if (device.Classic2ChannelLinkMode == false)
                                {
                                    foreach (GuiWidget widget in device.Widgets)
                                    {
                                        LoadFile f = loadFile as LoadFile;
                                        if (f.Links.ContainsKey(widget.LinkId))
                                        {
                                            widget.SetLinkBuf(f.Links[widget.LinkId]);
                                        }
                                    }
                                    if ((loadFile as LoadFile).Links.ContainsKey(0) && device.LinkGroup != null)
                                        device.LinkGroup.SetLinkBuf((loadFile as LoadFile).Links[0]);
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each pair of preset item and device item with the same function, copies values
        /// according to the flags: loadSpeaker copies CurrentSpeakerPreset and
        /// CurrentSpeakerPresetName, loadData copies everything except SpeakerPosition and those
        /// two, and loadLayout copies SpeakerPosition. Each copied item has readback switched off.
        /// The work grows with preset count times device data count.
        /// </summary>
        private void loadPresetData(System.Collections.Generic.List<DataType> preset, CalderixDevice device, bool loadLayout, bool loadData, bool loadSpeaker)
        {
            foreach (DataType p in preset)
            {
                foreach (DataType d in device.Data)
                {
                    if (p.SameFunction(d))
                    {
                        if (loadSpeaker == true)
                        {
                            if (d is CurrentSpeakerPreset || d is CurrentSpeakerPresetName)
                            {
                                d.Readback = false;
                                d.Load(p, DataTypeNewDataEventTrigger.File);
                            }
                        }

                        if (loadData == true)
                        {
                            if (!(d is SpeakerPosition || d is CurrentSpeakerPreset || d is CurrentSpeakerPresetName))
                            {
                                d.Readback = false;
                                d.Load(p, DataTypeNewDataEventTrigger.File);
                                // Loaded data are flagged Changed, except CurrentPreset and
                                // CurrentPresetName, which are flagged unchanged.
                                if (d is CurrentPresetName || d is CurrentPreset)
                                    d.Changed = false;
                                else
                                    d.Changed = true;
                            }
                        }
                        if (loadLayout == true)
                        {
                            if (d is SpeakerPosition)
                            {
                                d.Readback = false;
                                ((SpeakerPosition)d).Load((SpeakerPosition)p, DataTypeNewDataEventTrigger.File);
                            }
                        }
                        // Whatever the flags, a matching CurrentSpeakerPresetName ends with
                        // readback on and Changed set, overriding the readback off set above when
                        // speaker presets were loaded.
                        if (d is CurrentSpeakerPresetName)
                        {
                            d.Readback = true;
                            d.Changed = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Errors thrown while importing are shown in a message box instead of propagating.
        /// </summary>
        private void menu_ImportPreset(object sender, EventArgs e)
        {
            if (run)
            {
                this.importPresetFileDialog.Title = this.dict.Get(5);
                if (importPresetFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        importPresetFromFile(importPresetFileDialog.FileName);
                    }
                    catch (Exception exc)
                    {
                        System.Windows.Forms.MessageBox.Show(exc.Message, @"Error loading file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Exports one device: only the first selected address is used. If that device has not
        /// finished reading back, the user must confirm before its preset is written. The file name
        /// offered in the save dialog comes from SaveFile.
        /// </summary>
        private void menu_ExportPreset(object sender, EventArgs e)
        {
            if (run)
            {
                // dialog for target selection

                SelectDevice diag = new SelectDevice(this.dict);
                foreach (CalderixDevice device in this.devices.Values)
                {
                    diag.AddDevice(device.Status.DeviceName, device.Alias.Name, device.Status.DeviceAddr);
                }

                diag.Select(guiDeviceView.ActiveDeviceAddr);

                if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (diag.SelectedDevice.Count > 0)
                    {
                        CalderixDevice device = deviceFromDeviceAddr(diag.SelectedDevice[0]);
                        bool ok = device.ReadbackStatus.Ready;
                        if (!ok)
                        {
                            if (System.Windows.Forms.MessageBox.Show(dict.Get(63) + "\n\n" + dict.Get(64), dict.Get(62), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning) == DialogResult.OK)
                                ok = true;
                        }

                        if (ok)
                        {
                            SaveFile sf = new SaveFile(SaveFileType.Preset);
                            sf.SetFocusLine(this.focusLine);
                            sf.FeedDevice(device);
                            this.exportPresetDialog.FileName = sf.Filename;
                            if (this.exportPresetDialog.ShowDialog() == DialogResult.OK)
                            {
                                try
                                {
                                    if (!sf.SaveToFile(this.exportPresetDialog.FileName))
                                        System.Windows.Forms.MessageBox.Show(sf.Message, dict.Get(65), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                catch (Exception exc)
                                {
                                    System.Windows.Forms.MessageBox.Show(exc.Message, dict.Get(65), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saving is offered only while run is true, before cleanUp.
        /// </summary>
        private void menu_SaveProjectAs(object sender, EventArgs e)
        {
            if (run)
            {
                saveProject();
            }
        }

        /// <summary>
        /// Warns once if any device has not finished reading back, and OK continues anyway. The
        /// project then holds every device, the group widgets, the speaker stacks and both
        /// channel-view group configurations. A false return from SaveToFile shows SaveFile's
        /// message, a thrown exception its text.
        /// </summary>
        private void saveProject()
        {
            bool ok = true;
            // The UI thread takes no lock here: a worker holding lockObject waits in
            // removeDeviceSync for this thread. Devices may still change while the file is written.
            foreach (CalderixDevice device in this.devices.Values)
            {
                if (!device.ReadbackStatus.Ready)
                    ok = false;
            }
            if (!ok)
            {
                if (System.Windows.Forms.MessageBox.Show(dict.Get(63) + "\n\n" + dict.Get(64), dict.Get(62), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning) == DialogResult.OK)
                    ok = true;
            }

            if (ok && saveProjectDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    SaveFile sf = new SaveFile(SaveFileType.Project);
                    sf.SetFocusLine(this.focusLine);
                    foreach (CalderixDevice device in this.devices.Values)
                    {
                        sf.FeedDevice(device);
                    }

                    sf.FeedGroups(this.groups.Elements);
                    sf.FeedSpeakerStacks(this.speakers.GetSpeakerStacks());
                    sf.FeedChannelConfig(this.channelView.Groups, this.channelView.GetChannelViewGroupConfig());
                    sf.FeedInputChannelConfig(this.inputsView.Groups, this.inputsView.GetChannelViewGroupConfig());
                    if (!sf.SaveToFile(saveProjectDialog.FileName))
                        System.Windows.Forms.MessageBox.Show(sf.Message, dict.Get(65), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception exc)
                {
                    System.Windows.Forms.MessageBox.Show(exc.Message, dict.Get(65), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion




        /// <summary>
        /// get device
        /// </summary>
        /// <param name="deviceAddr"></param>
        /// <returns></returns>
        private CalderixDevice deviceFromDeviceAddr(int deviceAddr)
        {
            // Returns null for an address that is not in devices.
            CalderixDevice device = null;
            devices.TryGetValue(deviceAddr, out device);
            return device;
        }

        /// <summary>
        /// add a device
        /// </summary>
        /// <param name="deviceStatus"></param>
        private CalderixDevice addDevice(ComDeviceStatus deviceStatus, bool startSending, bool startDeviceView)
        {
            // Device descriptions are resources named after the class in four uppercase hex
            // digits, e.g. class 26 gives "device001A.xml"; if that resource cannot be read,
            // "device0000.xml" is tried. When both fail a message appears and null is returned.
            string f = "device" + String.Format("{0:X4}", deviceStatus.DeviceClass) + ".xml";
            CalderixDevice device = null;
            XmlTextReader xml = null;

            try
            {
                xml = new XmlTextReader(DeviceXmlResources.Data(f));
                xml.Read();
            }
            catch
            {
                xml = null;
            }

            if (xml == null)
            {
                try
                {
                    xml = new XmlTextReader(DeviceXmlResources.Data("device0000.xml"));
                    xml.Read();
                }
                catch
                {
                    xml = null;
                }
            }

            if (xml == null)
            {
                System.Windows.Forms.MessageBox.Show("Can't add device: " + deviceStatus, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // The device is placed at the current create position, which is advanced
                // afterwards for the next device.
                device = new CalderixDevice(xml, com, deviceStatus, createPositionX, createPositionY, startSending, this.dict);
                device.MainWidgetClosed += new EventHandler(device_MainWidgetClosed);
                device.CopyPaste += new DataCopyHandler(device_CopyPaste);

                if (device.IsLineFocusDevice && focusLine != null)
                {
                    focusLineAddDevice(device, startSending);
                }

                // Each device with widgets shown in the device view moves the next start 220 down.
                // Past 7800 the start goes back to the top at x 220: from 0,0 the 36th step
                // reaches y 7920, giving 220,0. An x above 400 resets both values to 0.
                if (startDeviceView && device.Widgets.Count > 0)
                {
                    createPositionX = createPositionX;
                    createPositionY += 220;
                    if (createPositionX > 400)
                    {
                        createPositionX = 0;
                        createPositionY = 0;
                    }
                    if (createPositionY > 7800)
                    {
                        createPositionX = 220;
                        createPositionY = 0;
                    }
                }

                // Every widget goes into the device view; only main widgets are made visible, and
                // only when startDeviceView is set.
                foreach (GuiWidget widget in device.Widgets)
                {
                    if (startDeviceView && widget.IsMainWidget == true)
                        widget.Visible = true;
                    this.guiDeviceView.Add(widget);
                }

                // The device enters devices after its widgets are in the view and before the
                // speaker, channel and inputs views are fed.
                this.devices.TryAdd(device.Status.DeviceAddr, device);

                if (device.Data != null)
                {
                    foreach (DataType data in device.Data)
                    {
                        // Each CurrentSpeakerPresetName item registers the device in the speaker
                        // view with its class, stack data and alias.
                        if (data is CurrentSpeakerPresetName)
                            this.speakers.FeedSpeaker((CurrentSpeakerPresetName)data, device.Status.DeviceClass, device.StackId, device.StackMax, device.Alias.Name);
                    }

                    this.channelView.AddDevice(device);
                    this.inputsView.AddDevice(device);
                }
            }

            return device;
        }

        /// <summary>
        /// Copy stores a separate copy of the data together with its type name; paste applies the
        /// buffer only to a target reporting the same type name. A paste before any copy, or under
        /// another name, does nothing.
        /// </summary>
        private void device_CopyPaste(object sender, DataCopyEventArgs e)
        {
            if (e.Command == DataCopyType.Copy)
            {
                copyPastBufferType = e.Name;
                copyPasteBuffer = this.copyDataList(e.Data);
            }
            else
            {
                if (e.Command == DataCopyType.Paste)
                {
                    if (e.Name == copyPastBufferType)
                    {
                        if (copyPasteBuffer != null)
                            deviceDataPaste(copyPasteBuffer, e.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a copy buffer from remote.xml in the user's documents folder; errors while opening
        /// are shown in a message box.
        /// </summary>
        private void getCopyPasteBufferFromFile()
        {
            this.initProvider();
            XmlTextReader xml = null;
            try
            {
                xml = new XmlTextReader(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\remote.xml");
                xml.XmlResolver = null;
                xml.Read();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
            if (xml != null)
            {
                this.getCopyPasteBuffer(xml);
            }
        }

        /// <summary>
        /// Same as getCopyPasteBufferFromFile, but reads the bytes delivered by the TCP server.
        /// </summary>
        private void getCopyPastBufferFromStream(System.IO.MemoryStream stream)
        {
            this.initProvider();
            XmlTextReader xml = null;
            try
            {
                xml = new XmlTextReader(stream);
                xml.XmlResolver = null;
                xml.Read();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
            if (xml != null)
            {
                this.getCopyPasteBuffer(xml);
            }
        }

        /// <summary>
        /// Replaces the buffer with a fresh list, then walks all elements: the "remote" element
        /// sets the buffer type and decides whether later "filter" elements are read. Filters
        /// before a valid "remote" element, or under an unsupported type or version, are skipped,
        /// leaving the buffer empty or partial.
        /// </summary>
        private void getCopyPasteBuffer(XmlTextReader xml)
        {
            copyPasteBuffer = new System.Collections.Generic.List<DataType>();
            bool versionOk = false;
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    switch (xml.Name)
                    {
                        case "remote":

                            versionOk = checkVersion(xml);
                            break;

                        case "filter":
                            if (versionOk == true)
                            {
                                this.readFilter(xml);
                            }
                            break;
                    }
                }
            }
            try
            {
                xml.Close();
            }
            catch { }
        }

        /// <summary>
        /// Reads the type and version attributes of the remote element. The type is stored even
        /// when the check fails; only type "Equalizer" with version "1.0" passes.
        /// </summary>
        private bool checkVersion(XmlTextReader xml)
        {
            string version = "";
            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "type":
                        this.copyPastBufferType = xml.Value;
                        break;
                    case "version":
                        version = xml.Value;
                        break;
                }
            }
            if (this.copyPastBufferType == "Equalizer" && version == "1.0")
                return true;

            return false;
        }

        /// <summary>
        /// Reads one filter's attributes with the provider set up by initProvider, so "1.5" parses
        /// the same whatever the system culture. Missing attributes keep the defaults: gain 0, q
        /// 0.1, frequency 1000, off. Only indexes 1 to 255 add a Filter to the buffer, so an absent
        /// index, which stays 0, drops the filter. Unparsable numbers throw to the caller.
        /// </summary>
        private void readFilter(XmlTextReader xml)
        {
            double gain = 0.0;
            double quality = 0.1f;
            int frequency = 1000;
            bool on = false;
            int index = 0;
            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "index":
                        index = int.Parse(xml.Value, provider);
                        break;
                    case "gain":
                        gain = double.Parse(xml.Value, provider);
                        break;
                    case "frequency":
                        frequency = int.Parse(xml.Value, provider);
                        break;
                    case "q":
                        quality = double.Parse(xml.Value, provider);
                        break;
                    case "on":
                        on = bool.Parse(xml.Value);
                        break;
                }
            }

            if (index > 0 && index < 256)
            {
                Filter f = new Filter(0, 0, index, 0, index, frequency, quality, gain, on, ChannelType.None);
                copyPasteBuffer.Add(f);
            }
        }

        /// <summary>
        /// Makes an independent copy of each supported item by building a new object of the
        /// matching type from it; items that are not Filter, Volume, Xover, Dynamic, DynamicGain,
        /// DynamicTime, Gate, GateTime or SystemDelay are left out of the copy.
        /// </summary>
        private System.Collections.Generic.List<DataType> copyDataList(System.Collections.Generic.List<DataType> dataList)
        {
            System.Collections.Generic.List<DataType> result = new System.Collections.Generic.List<DataType>();
            foreach (DataType cd in dataList)
            {
                if (cd is Filter)
                {
                    result.Add(new Filter((Filter)cd));
                }
                else
                {
                    if (cd is Volume)
                    {
                        result.Add(new Volume((Volume)cd));
                    }
                    else
                    {
                        if (cd is Xover)
                        {
                            result.Add(new Xover((Xover)cd));
                        }
                        else
                        {
                            if (cd is Dynamic)
                            {
                                result.Add(new Dynamic((Dynamic)cd));
                            }
                            else
                            {
                                if (cd is DynamicGain)
                                {
                                    result.Add(new DynamicGain((DynamicGain)cd));
                                }
                                else
                                {
                                    if (cd is DynamicTime)
                                    {
                                        result.Add(new DynamicTime((DynamicTime)cd));
                                    }
                                    else
                                    {
                                        if (cd is Gate)
                                        {
                                            result.Add(new Gate((Gate)cd));
                                        }
                                        else
                                        {
                                            if (cd is GateTime)
                                            {
                                                result.Add(new GateTime((GateTime)cd));
                                            }
                                            else
                                            {
                                                if (cd is SystemDelay)
                                                {
                                                    result.Add(new SystemDelay((SystemDelay)cd));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pairs every buffer item with every target item that has the same function index; Volume
        /// targets also need the same channel. Each match loads the source values, turns readback
        /// off and marks the target Changed.
        /// </summary>
        private void deviceDataPaste(System.Collections.Generic.List<DataType> buffer, System.Collections.Generic.List<DataType> target)
        {
            this.resetFamsaStatus();
            foreach (DataType source in buffer)
            {
                foreach (DataType t in target)
                {
                    if (source.SameFunctionIndex(t))
                    {
                        if (t is Volume)
                        {
                            if (t.Channel == source.Channel)
                            {
                                t.Load(source, DataTypeNewDataEventTrigger.Copy);
                                t.Readback = false;
                                t.Changed = true;
                            }
                        }
                        else
                        {
                            t.Load(source, DataTypeNewDataEventTrigger.Copy);
                            t.Readback = false;
                            t.Changed = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints the device view when a device's main widget closes.
        /// </summary>
        private void device_MainWidgetClosed(object sender, EventArgs e)
        {
            this.guiDeviceView.Refresh();
        }

        /// <summary>
        /// On each redraw request every group element is handed to the group view again.
        /// </summary>
        private void groups_Redraw(object sender, EventArgs e)
        {
            foreach (GuiElementBase gui in this.groups.Elements)
            {
                this.guiGroupView.Add(gui);
            }
        }

        /// <summary>
        /// Sets netStat's text and colour from com, or a fixed text when there is no com; off the
        /// UI thread it queues itself on the status strip with BeginInvoke.
        /// </summary>
        private void updateStatus()
        {
            if (this.status.InvokeRequired)
            {
                GuiUpdateCallback guiUpdate = new GuiUpdateCallback(updateStatus);
                this.status.BeginInvoke(guiUpdate);
            }
            else
            {
                if (com != null)
                {
                    this.netStat.Text = com.StatusText();
                    if (com.StatusOk())
                        this.netStat.BackColor = CalteZaColor.Green;
                    else
                        this.netStat.BackColor = CalteZaColor.Red;
                }
                else
                {
                    this.netStat.Text = @"no communication";
                }
            }
        }

        private void menu_AddVolumeGroup(object sender, EventArgs e)
        {
            groups.AddVolumeGroup();
        }

        private void menu_AddCustomGroup(object sender, EventArgs e)
        {
            groups.AddCustomGroup();
        }



        private void menu_ShowManualEn(object sender, EventArgs e)
        {
            showPDF("manual_en.pdf");
        }

        private void menu_ShowManualDe(object sender, EventArgs e)
        {
            showPDF("manual_de.pdf");
        }

        private void menu_ShowAbout(object sender, EventArgs e)
        {
            Info i = new Info();
            i.Text = dict.Get(44);
            i.ShowDialog();
        }

        /// <summary>
        /// The choice is only written to the ini file; initConfig reads it at the next start.
        /// </summary>
        private void menu_ShowSelectLanguage(object sender, EventArgs e)
        {
            SelectLanguageWindow languageWindow = new SelectLanguageWindow(this.dict, this.currentLanguage, this.languages);
            if (languageWindow.ShowDialog() == DialogResult.OK)
            {
                this.inifile.Write("gui", "language", languageWindow.NewLanguage);
            }
        }

        private void menu_ShowConfiguration(object sender, EventArgs e)
        {
            if (com != null)
                com.Configure();
        }

        private void menu_ShowFirmwareAndSpeakerDatabase(object sender, EventArgs e)
        {
            CheckForUpdatesDialog diag = new CheckForUpdatesDialog(this.dict);
            diag.ShowDialog();
        }

        /// <summary>
        /// A user close with more than three devices asks for confirmation, and No cancels it.
        /// cleanUp runs only for the instance that owns the mutex, so a second instance closed in
        /// MainWindow_Load writes no settings.
        /// </summary>
        private void CalveZaClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && devices.Count > 3)
            {
                if (System.Windows.Forms.MessageBox.Show(this.dict.Get(66), APPLICATION_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    e.Cancel = true;
            }

            if (e.Cancel == false && newInstance)
            {
                this.cleanUp();
            }
        }

        /// <summary>
        /// Flushes the system log once the window has closed.
        /// </summary>
        private void CalveZaClosed(object sender, FormClosedEventArgs e)
        {
            SystemLog.Instance.Flush();
        }

        /// <summary>
        /// Shutdown sequence: stop the control loop by clearing run and joining for up to one
        /// second, release the mutex, hide the focus line, let each device prepare for removal,
        /// store main and MDI window geometry and the active form, close com, store the scan range
        /// and write the ini file once at the end.
        /// </summary>
        private void cleanUp()
        {
            run = false;
            appMutex.Close();

            if (controlThread != null)
                controlThread.Join(1000);

            if (focusLine != null)
                focusLine.Visible = false;
            focusLine = null;

            // SAVE DATA
            // device
            foreach (CalderixDevice device in devices.Values)
                device.PrepareToRemove();

            // main window
            if (this.WindowState == FormWindowState.Maximized)
            {
                // When maximized, RestoreBounds is stored so the next start gets the normal size,
                // with maximized kept as a separate flag.
                inifile.Write("location", "top", RestoreBounds.Top.ToString());
                inifile.Write("location", "left", RestoreBounds.Left.ToString());
                inifile.Write("location", "width", RestoreBounds.Width.ToString());
                inifile.Write("location", "height", RestoreBounds.Height.ToString());
                inifile.Write("location", "maximized", "1");
            }
            else
            {
                inifile.Write("location", "top", Top.ToString());
                inifile.Write("location", "left", Left.ToString());
                inifile.Write("location", "width", Width.ToString());
                inifile.Write("location", "height", Height.ToString());
                inifile.Write("location", "maximized", "0");
            }

            // forms

            this.saveMdiLocations(this.formDeviceList);
            this.saveMdiLocations(this.formDeviceView);
            this.saveMdiLocations(this.formChannelView);
            this.saveMdiLocations(this.formInputsView);
            this.saveMdiLocations(this.formSpeakerView);
            this.saveMdiLocations(this.formGroupView);
            this.saveMdiLocations(this.formFocusLine);

            // The active form's name is stored so initMdiLocations can bring it to the front
            // again.
            MdiForm active = this.ActiveMdiChild as MdiForm;
            if (active != null)
                inifile.Write("GUI", "window", active.Name);

            // com
            if (com != null)
            {
                com.Close();
                com = null;
            }

            // Scan range last used in the scan dialog, read back by initConfig.
            inifile.Write("communication", "scan_from", fromDeviceAddr.ToString());
            inifile.Write("communication", "scan_to", toDeviceAddr.ToString());
            inifile.WriteFile();
        }

        /// <summary>
        /// A second instance, whose mutex was already held and which got no -new, closes itself
        /// here; its constructor returned early. The control thread is a background thread, so it
        /// cannot keep the process alive after the window closes.
        /// </summary>
        private void MainWindow_Load(object sender, EventArgs e)
        {
            if (newInstance)
            {
                controlThread = new Thread(new ThreadStart(controlThreadLoop));
                controlThread.Name = "Main Control Thread";
                controlThread.IsBackground = true;
                controlThread.Start();
                initMdiLocations();
                updateStatus();
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// A file given on the command line is loaded once and then cleared; otherwise, if
        /// communication is up, a scan runs with the waiting option.
        /// </summary>
        private void MainWindow_Shown(object sender, System.EventArgs e)
        {
            if(autoloadFile != "")
            {
                loadProjectFromFile(autoloadFile);
                autoloadFile = "";
            }
            else
            {
                if (this.com != null && this.com.StatusOk())
                    this.startDeviceScan(true);
            }
        }
        #endregion


        #region Types

        #endregion
        #endregion
    }
}
