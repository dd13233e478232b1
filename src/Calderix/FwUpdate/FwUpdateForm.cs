/*
 * Lists the devices that answer info queries sent to the given addresses, one grid row per device
 * and node, and flashes the checked ones with firmware packages found in two folders. Replies
 * arrive through the communication DataReceived event and are marshalled onto the grid's thread
 * before rows are added or refreshed. Start groups checked rows into one queue per node. Each node
 * flashes its devices one after another while nodes run side by side, and a shared countdown of
 * outstanding devices decides when the buttons come back. Every finished, failed or skipped device
 * writes its status into the row found by address and node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.IO;

using Calderix.Firmware;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.FwUpdate
{
	public class FwUpdateForm : Form
	{
		private CalderixCom com;
		/// <summary>
		/// Addresses to query when the page is first shown; each gets one GetRealDeviceInfo
		/// request.
		/// </summary>
		private List<int> deviceAddrList;

		/// <summary>
		/// DoubleBuffered is protected on Control, so a subclass is how it gets switched on to cut
		/// repaint flicker.
		/// </summary>
		internal class DeviceListGrid : DataGridView 
		{
			public DeviceListGrid()
			{
				this.DoubleBuffered = true;
			}
		}
		private DataGridView deviceList;

		private FwDb fwDb;
		/// <summary>
		/// True from a Start that queued at least one device until the countdown reaches zero;
		/// while set, closing the form asks for confirmation.
		/// </summary>
		private bool updateInProgress;
		/// <summary>
		/// Devices still outstanding across all nodes; each ready, failed, file-error or
		/// no-firmware outcome subtracts one, and the updateDevices call that sees zero re-enables
		/// the controls.
		/// </summary>
		private int globalCount;
		/// <summary>
		/// Per node, the checked devices still to flash, in grid order; rebuilt on every Start.
		/// </summary>
		private Dictionary<ComNodeInfo, Queue<DeviceTag>> updateList;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private SplitContainer splitContainer;
		private Button btnStart;
		private Button btnClose;
		private Label labelWarning;

		public FwUpdateForm(CalderixCom com, List<int> deviceAddrList)
		{
			this.com = com;
			this.deviceAddrList = deviceAddrList;
			InitializeComponent();
		}

		private void MainWindow_Load(object sender, EventArgs e)
		{
			// init firmware db
            string[] fwPaths = new string[2]{ Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)+Path.DirectorySeparatorChar+"Firmware",
                                              System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)+Path.DirectorySeparatorChar+"Calderix Audio AG"+Path.DirectorySeparatorChar+"Firmware"};
			// Packages are looked up in the Firmware folder beside the entry assembly and in the
			// per-user folder that CopyFirmware.Copy writes into.
			fwDb = new FwDb(fwPaths);

			// register communication events
			com.DataReceived += new DataReceivedEventHandler(com_DataReceived);
			com.DataCanceled += new DataCanceledEventHandler(com_DataCanceled);

			// The handlers are attached before initStartPage sends its queries, so replies to
			// those queries find them already in place.
			initStartPage();
		}

		private void initStartPage()
		{
			// The grid is built and the devices queried only on the first call; later calls just
			// show the grid again.
			if (deviceList == null)
			{
				this.deviceList = new DeviceListGrid();
				this.deviceList.Parent = splitContainer.Panel1;
				initGrid(deviceList);
				initdeviceListColumns();
				// Each answer arrives later through com_DataReceived and becomes a new row or
				// refreshes an existing one.
				foreach (int address in deviceAddrList)
				{
					// scan for devices at selected addresses
					com.Send(new GetRealDeviceInfo(address, 2));
				}
			}

			this.deviceList.Visible = true;
		}

		private void com_DataCanceled(object sender, DataCanceledEventArgs e)
		{
		}

		private void com_DataReceived(object sender, DataReceivedEventArgs e)
		{
			// handle received device info
			if (e.DecodedData.DataType is DeviceInfo)
			{
				// The event's sender identifies the node that answered; replies from any other
				// sender type are dropped, since rows are keyed by node.
				ComNodeInfo comNodeInfo = sender as ComNodeInfo;
				if (comNodeInfo != null)
				{
					addDevice((DeviceInfo)e.DecodedData.DataType, comNodeInfo);
				}
			}
		}

		private delegate void AddDeviceDelegate(DeviceInfo info, ComNodeInfo comNodeInfo);
		private void addDevice(DeviceInfo info, ComNodeInfo comNodeInfo)
		{
			// When called from a thread other than the grid's, the call is re-posted through
			// BeginInvoke with the same arguments and this invocation returns at once, so rows are
			// only touched on the grid's thread.
			if (deviceList.InvokeRequired)
			{
				AddDeviceDelegate del = new AddDeviceDelegate(addDevice);
				deviceList.BeginInvoke(del, info, comNodeInfo);
				return;
			}
			else
			{
				DeviceTag tag = new DeviceTag(info);
				bool add = true;
				// look for existing device
				foreach (DataGridViewRow row in deviceList.Rows)
				{
					// Rows are matched by DeviceAddr and node. A repeat answer, such as the query sent
					// after flashing, only refreshes the installed version. The check box,
					// Available and Node cells keep their values.
					if (isDeviceRow(row, tag.DeviceAddr, comNodeInfo))
					{
						row.Cells["cnVersion"].Value = tag.Version.ToString();
						add = false;
					}
				}
				if (add)
				{
					// add new device
					object[] o = new object[7];

					// Cell order must match the column order set in initdeviceListColumns: update
					// flag, tag, ID, installed version, available version, status, node.
					o[0] = false;
					// The tag object itself is stored, so the Device cell shows its ToString and
					// btnStart_Click can read the tag back.
					o[1] = tag;
					o[2] = tag.DeviceAddr;
					o[3] = tag.Version.ToString();
					// The database is keyed by the class-with-hardware code rather than by the
					// plain class.
					if (fwDb.Db.ContainsKey(info.DeviceClassWithHw))
					{
						o[4] = fwDb.Db[info.DeviceClassWithHw].Version.ToString();
						// use name from new firmware
						tag.SetName(fwDb.Db[info.DeviceClassWithHw].Name);
						// Equal or older packages leave the box unchecked, though the user may
						// still check it and flash again.
						if (fwDb.Db[info.DeviceClassWithHw].Version > tag.Version)
						{
							o[0] = true; // mark update automatically if a newer version is available
						}
					}
					else
					{
						// Without a package the row is still listed; if it is checked,
						// updateDevices reports "no update available" for it.
						o[4] = "none";
					}
					o[5] = "";
					// The node object is kept in the row so status updates and Start can find
					// devices per node.
					o[6] = comNodeInfo;
					deviceList.Rows.Add(o);
				}
			}
		}

		private void initdeviceListColumns()
		{
			DataGridViewCheckBoxColumn checkColumn = new DataGridViewCheckBoxColumn();
			DataGridViewTextBoxColumn columnDevice = new DataGridViewTextBoxColumn();
			DataGridViewTextBoxColumn columnId = new DataGridViewTextBoxColumn();
			DataGridViewTextBoxColumn columnVersion = new DataGridViewTextBoxColumn();
			DataGridViewTextBoxColumn columnAvailable = new DataGridViewTextBoxColumn();
			DataGridViewTextBoxColumn columnStatus = new DataGridViewTextBoxColumn();
			DataGridViewTextBoxColumn columnNode = new DataGridViewTextBoxColumn();
            
			checkColumn.HeaderText = "Update";
			checkColumn.Name = "cnUpdate";
			// In Fill mode, width is shared by FillWeight. The weights sum to 525, so Node gets
			// 160/525, about 30 percent, and the check box about 5 percent, each no narrower than
			// its MinimumWidth.
			checkColumn.FillWeight = 25F;
			checkColumn.MinimumWidth = 25; 

			columnDevice.HeaderText = "Device";
			columnDevice.Name = "cnDevice";
			columnDevice.FillWeight = 80F;
			columnDevice.MinimumWidth = 80; 

			// ID and Available get no Name, so unlike the other columns they cannot be looked up
			// with Cells[name].
			columnId.HeaderText = "ID";
			columnId.FillWeight = 20F;
			columnId.MinimumWidth = 20; 

			columnVersion.HeaderText = "Version";
			columnVersion.FillWeight = 80F;
			columnVersion.Name = "cnVersion";
			columnVersion.MinimumWidth = 80; 

			columnAvailable.HeaderText = "Available";
			columnAvailable.FillWeight = 80F;
			columnAvailable.MinimumWidth = 80; 

			columnStatus.HeaderText = "Status";
			columnStatus.Name = "cnStatus";
			columnStatus.FillWeight = 80F;
			columnStatus.MinimumWidth = 80; 

			columnNode.HeaderText = "Node";
			columnNode.Name = "cnNode";
			columnNode.FillWeight = 160F;
			columnNode.MinimumWidth = 80; 

			DataGridViewColumn[] a = {checkColumn,
			columnDevice,
			columnId,
			columnVersion,
			columnAvailable,
			columnStatus,
			columnNode};
			foreach (DataGridViewColumn column in a)
			{
				// set read only
				column.ReadOnly = true;
				// align all columns center
				column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			}
			// make checkbox editable
			checkColumn.ReadOnly = false;
			deviceList.Columns.AddRange(a);
		}

		private void initGrid(DataGridView grid)
		{
			grid.AutoSize = false; // the Fill dock sizes it; auto-sized, Mono repaints it without end
			grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
			grid.Dock = DockStyle.Fill;
			grid.AllowDrop = false;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.BackgroundColor = System.Drawing.SystemColors.Window;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.MultiSelect = false;
			grid.AllowUserToOrderColumns = true;
			grid.RowHeadersVisible = false;
			grid.AllowUserToResizeRows = false;
			grid.AllowUserToResizeColumns = true;
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.ColumnHeadersDefaultCellStyle.Alignment =  DataGridViewContentAlignment.MiddleCenter;
		}

		private void labelCalteZa_Click(object sender, EventArgs e)
		{

		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			// A fresh dictionary on each Start, so queues from an earlier run are dropped.
			updateList = new Dictionary<ComNodeInfo, Queue<DeviceTag>>();
			int count = 0;

			foreach (DataGridViewRow row in deviceList.Rows)
			{
				// Only rows whose check box holds true are taken; checked rows without a node
				// object are skipped and not counted.
				if ((bool)(row.Cells["cnUpdate"] as DataGridViewCheckBoxCell).Value)
				{
					ComNodeInfo comNodeInfo = row.Cells["cnNode"].Value as ComNodeInfo;

					if (comNodeInfo != null)
					{
						if (!updateList.ContainsKey(comNodeInfo))
						{
							updateList.Add(comNodeInfo, new Queue<DeviceTag>());
						}
						DeviceTag tag = row.Cells["cnDevice"].Value as DeviceTag;
						updateList[comNodeInfo].Enqueue(tag);

						count++;
					}
				}
			}

			if (count > 0)
			{
				// globalCount is set before any process starts, since the callbacks of the first
				// flashes decrement it.
				globalCount = count;
				updateInProgress = true;
				enableElements(false);
				// One chain is started per node. Example: node A with two devices and node B with
				// one gives globalCount 3. When B finishes, the count drops to 2 and B's empty
				// queue ends its chain. The count reaches zero only after A's second device.
				foreach (ComNodeInfo comNodeInfo in updateList.Keys)
				{
					updateDevices(comNodeInfo);
				}
			}
			else
			{
				MessageBox.Show("Please select a device first.", "No devices selected");
			}
		}

		private delegate void EnableElementsDelegate(bool enable);
		private void enableElements(bool enable)
		{
			// Same thread check as addDevice, so the buttons can be toggled from process
			// callbacks.
			if (this.InvokeRequired)
			{
				EnableElementsDelegate del = new EnableElementsDelegate(enableElements);
				deviceList.BeginInvoke(del, enable);
				return;
			}

			btnClose.Enabled = enable;
			btnStart.Enabled = enable;

			// While disabled, the check box column is read-only, so the selection cannot change
			// under a running update.
			deviceList.Columns["cnUpdate"].ReadOnly = !enable;
		}


		/// <summary>
		/// Runs one step of a node's chain: it takes the next queued device and starts its flash,
		/// whose Ready or Fail handler calls back here. Devices that cannot be flashed are counted
		/// off, and the next one is tried at once by recursion.
		/// </summary>
		private void updateDevices(ComNodeInfo comNodeInfo)
		{
			if (globalCount > 0)
			{
				// An empty queue while globalCount is still above zero ends only this node's
				// chain; another node's chain brings the count to zero.
				if (updateList[comNodeInfo].Count > 0)
				{
					// devices left to update
					DeviceTag tag = updateList[comNodeInfo].Dequeue();
					if (fwDb.Db.ContainsKey(tag.DeviceClassWithHw))
					{
						FwpakFile file = new FwpakFile(fwDb.Db[tag.DeviceClassWithHw].File);
						// A package that fails its check marks the row "file error" and moves on
						// without contacting the device.
						if (file.Check())
						{
							FwpakProcess process = new FwpakProcess(com, comNodeInfo, tag.DeviceAddr, file.Data, false);
							process.Fail += new FailEventHandler(process_Fail);
							process.Progress += new ProgressEventHandler(process_Progress);
							process.Ready += new EventHandler(process_Ready);
							process.Start();
						}
						else
						{
							updateStatus(tag.DeviceAddr, comNodeInfo, "file error");
							globalCount--;
							updateDevices(comNodeInfo);
						}

					}
					else
					{
						// no firmware available for this device
						updateStatus(tag.DeviceAddr, comNodeInfo, "no update available");
						globalCount--;
						updateDevices(comNodeInfo);
					}
				}
			}
			else
			{
				// all updates finished
				updateInProgress = false;
				enableElements(true);
			}

		}

		/// <summary>
		/// Runs when a flash completes. After a two-second pause the device is queried again, and
		/// the reply goes through addDevice to refresh the Version cell. The row is then marked
		/// ready and unchecked, and the node's next device starts.
		/// </summary>
		private void process_Ready(object sender, EventArgs e)
		{
			FwpakProcess process = sender as FwpakProcess;

			System.Threading.Thread.Sleep(2000);
			// get new device info
			com.Send(new GetDeviceInfo(process.DeviceAddr, 5, 0));

			updateStatus(process.DeviceAddr, process.ComNodeInfo, "ready");
			// Unchecking the row means a later Start will not flash this device again unless it is
			// checked anew.
			deselect(process.DeviceAddr, process.ComNodeInfo);

			globalCount--;
			updateDevices(process.ComNodeInfo);
		}

		private void process_Progress(object sender, ProgressEventArgs e)
		{
			FwpakProcess process = sender as FwpakProcess;

			// The progress event's own ToString becomes the status text, replaced on each report.
			updateStatus(process.DeviceAddr, process.ComNodeInfo, e.ToString());
		}

		private delegate void UpdateStatusDelegate(int deviceAddr, ComNodeInfo comNodeInfo, string statusText);
		/// <summary>
		/// Writes the text into every row that matches the address and node, marshalling to the
		/// grid's thread like addDevice. Any exception from the lookup or the post is swallowed and
		/// does not reach the caller.
		/// </summary>
		private void updateStatus(int deviceAddr, ComNodeInfo comNodeInfo, string statusText)
		{
			try
			{
				if (deviceList.InvokeRequired)
				{
					UpdateStatusDelegate del = new UpdateStatusDelegate(updateStatus);
					deviceList.BeginInvoke(del, deviceAddr, comNodeInfo, statusText);
					return;
				}
				else
				{
					// update status column
					foreach (DataGridViewRow row in deviceList.Rows)
					{
						if (isDeviceRow(row, deviceAddr, comNodeInfo))
						{
							row.Cells["cnStatus"].Value = statusText;
						}
					}
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// A device is known by its address on its node; two nodes may each have a device at one
		/// address.
		/// </summary>
		private bool isDeviceRow(DataGridViewRow row, int deviceAddr, ComNodeInfo comNodeInfo)
		{
			// object.Equals returns true when both values are null, false when only one is, and
			// otherwise defers to the node's Equals.
			return (row.Cells["cnDevice"].Value as DeviceTag).DeviceAddr == deviceAddr
				&& object.Equals(row.Cells["cnNode"].Value, comNodeInfo);
		}

		private delegate void DeselectDelegate(int deviceAddr, ComNodeInfo comNodeInfo);
		/// <summary>
		/// Clears the check box of the matching rows after a successful flash, with the same
		/// marshalling and exception swallowing as updateStatus.
		/// </summary>
		private void deselect(int deviceAddr, ComNodeInfo comNodeInfo)
		{
			try
			{
				if (deviceList.InvokeRequired)
				{
					DeselectDelegate del = new DeselectDelegate(deselect);
					deviceList.BeginInvoke(del, deviceAddr, comNodeInfo);
					return;
				}
				else
				{
					// deselect row
					foreach (DataGridViewRow row in deviceList.Rows)
					{
						if (isDeviceRow(row, deviceAddr, comNodeInfo))
						{
							row.Cells["cnUpdate"].Value = false;
						}
					}
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// A failure counts as done for the countdown, so one failing device does not stop the rest
		/// of its node's queue.
		/// </summary>
		private void process_Fail(object sender, FailEventArgs e)
		{
			FwpakProcess process = sender as FwpakProcess;
			updateStatus(process.DeviceAddr, process.ComNodeInfo, "failed");
			globalCount--;
			updateDevices(process.ComNodeInfo);
		}

		private void btnQuit_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Any answer other than Yes cancels the close; Yes lets the form close with no further
			// action here.
			if (updateInProgress)
			{
				if (MessageBox.Show("This will abort the firmware update - are you sure?", "Update in progress", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					e.Cancel = true;
					return;
				}
			}
		}

		private void FwUpdateForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Removing with a new delegate instance works because delegates compare equal when
			// they target the same method on the same object, so the shared com object stops
			// calling into the closed form.
			com.DataReceived -= new DataReceivedEventHandler(com_DataReceived);
			com.DataCanceled -= new DataCanceledEventHandler(com_DataCanceled);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FwUpdateForm));
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.labelWarning = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnStart = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.labelWarning);
			this.splitContainer.Panel2.Controls.Add(this.btnClose);
			this.splitContainer.Panel2.Controls.Add(this.btnStart);
			this.splitContainer.Size = new System.Drawing.Size(994, 499);
			this.splitContainer.SplitterDistance = 436;
			this.splitContainer.TabIndex = 0;
			// 
			// labelWarning
			// 
			this.labelWarning.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.labelWarning.AutoSize = true;
			this.labelWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelWarning.Location = new System.Drawing.Point(92, 28);
			this.labelWarning.Name = "labelWarning";
			this.labelWarning.Size = new System.Drawing.Size(335, 13);
			this.labelWarning.TabIndex = 5;
			this.labelWarning.Text = "Firmware update will reset your device to factory defaults.";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(906, 23);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 4;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnQuit_Click);
			// 
			// btnStart
			// 
			this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnStart.Location = new System.Drawing.Point(11, 23);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(75, 23);
			this.btnStart.TabIndex = 1;
			this.btnStart.Text = "Start";
			this.btnStart.UseVisualStyleBackColor = true;
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// FwUpdateForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(994, 499);
			this.Controls.Add(this.splitContainer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(580, 290);
			this.Name = "FwUpdateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Calderix firmware update";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FwUpdateForm_FormClosed);
			this.Load += new System.EventHandler(this.MainWindow_Load);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
