/*
 * Lets the user edit, per remote switch, a list of command objects (mute, preset, routing, volume,
 * standby), then save it as a project file, write it to a device, or read it back from one. The
 * left grid lists the switches, and the right grid shows the commands of the one selected switch.
 * Context menus and shortcut keys edit that switch's list in place, and each edit ends by
 * rebuilding or repainting the command grid. Writing compiles the project, then sends SetEEProm,
 * 128-byte WriteEEProm blocks and a system reset, each step started by the previous reply. Reading
 * walks a chain of ReadEEProm requests, all matched in com_DataReceived by stored send ids, and
 * then parses the collected bytes like a loaded file. The methods that finish a transfer check
 * InvokeRequired and re-post themselves with BeginInvoke before they touch controls.
 */
using Calderix.Communication.Commands;
using Calderix.Communication;
using Calderix.GUI;
using System.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Besides the editing state, the fields hold one transfer state machine that reads and writes
    /// share: the send ids of the outstanding requests, the stream and position of the data, and
    /// the progress step. A running transfer disables splitMain until a finishing method enables it
    /// again.
    /// </summary>
    public class EldaDorControlSetup : System.Windows.Forms.Form
    {
        /// <summary>
        /// Written into the project header, together with deviceClass, both on save and when
        /// building the data for a write.
        /// </summary>
        private string deviceName;
        private int deviceClass;
        /// <summary>
        /// Target of every SetEEProm, WriteEEProm, ReadEEProm and reset request, and the filter for
        /// DataCanceled events.
        /// </summary>
        private int deviceAddr;
        /// <summary>
        /// Shared link object; this form subscribes to its reply and cancel events in Load and
        /// unsubscribes when closed.
        /// </summary>
        private CalderixCom com;
        /// <summary>
        /// Source of the predefined command groups offered by "Add from user-defined controls";
        /// their entries are inserted as copies made by getCopy.
        /// </summary>
        private List<SelectRemoteGroupDialog.RemoteGroupSection> remoteGroupSectionList;
        /// <summary>
        /// Edited in place: the grid rows hold these same RemoteSwitch objects, so edits here
        /// change the objects in the caller's list.
        /// </summary>
        private List<RemoteSwitch> remoteSwitchList;
        private DataGridView grid;
        private DataGridView cmdGrid;
        /// <summary>
        /// Passed on only to the rename dialog.
        /// </summary>
        private Dict dict;
        /// <summary>
        /// Version string given to every ProjectSaveFile, both for saved files and for the project
        /// compiled for the device.
        /// </summary>
        private string required_version = "4.1";
        /// <summary>
        /// Set from a loaded or read-back project; either flag shows the warning link until a save,
        /// the start of a write or the start of a read clears them.
        /// </summary>
        private bool containsNotSupportedFunctionsRelais;
        private bool containsNotSupportedFunctionsVolGroups;

        #region Context Menues

        // Create Context Menus
        private ContextMenuStrip contextMenuRemoteSwitches = new ContextMenuStrip();
        private ContextMenuStrip contextMenuCmdList = new ContextMenuStrip();

        /// <summary>
        /// Holds references to the cut or copied command objects. Paste inserts fresh copies made
        /// by getCopy, so the clipboard can be pasted many times, and each paste reflects the
        /// originals' state at paste time.
        /// </summary>
        private List<CmdFunctionData> clipBoard = new List<CmdFunctionData>();

        /// <summary>
        /// Kept as fields so loadRemoteSwitchList can hide both entries when no switch supports the
        /// power-up state feature.
        /// </summary>
        ToolStripItem menuItemCheckState = new ToolStripMenuItem("Check state on power up");
        ToolStripItem menuItemIgnoreState = new ToolStripMenuItem("Ignore state on power up");

        #endregion Context Menues

        /// <summary>
        /// Switch grid columns, in the order loadRemoteSwitchList fills each row: the switch
        /// itself, its name, its power-up state and its command count.
        /// </summary>
        private DataGridViewTextBoxColumn cnSignal = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn cnName = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn cnInit = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn cnCmdCount = new DataGridViewTextBoxColumn();
        /// <summary>
        /// Command grid columns; initCmdColumns adds them as Command, Device, Value, which matches
        /// the cell order used by updateCmdGrid.
        /// </summary>
        private DataGridViewTextBoxColumn cnDevice = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn cnCommand = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn cnValue = new DataGridViewTextBoxColumn();

        /// <summary>
        /// Block size in bytes for each EEPROM write and for each full read, and the divisor for
        /// the progress steps.
        /// </summary>
        private const byte SIZE = 128;
        /// <summary>
        /// Passed unchanged as the second argument of the SetEEProm that starts a read or a write.
        /// </summary>
        private const byte EEADDR = 0xA0;
        /// <summary>
        /// Send ids of the write-phase requests; com_DataReceived compares each reply's SendId with
        /// them to advance the write, and -1 means none has been sent.
        /// </summary>
        private int sendIdSetEeprom = -1;
        private int sendIdWrite = -1;
        private int sendIdReset = -1;
        /// <summary>
        /// Byte count asked for by the current data read; a reply must be exactly this long, or the
        /// read back fails.
        /// </summary>
        private int readCount = SIZE;
        /// <summary>
        /// Send ids of the read-back stages; readBackReset sets them all back to -1, so replies to
        /// an abandoned read no longer match.
        /// </summary>
        private int startReadBackSendId = -1;
        private int readEeHeaderSendId = -1;
        private int readFileHeaderSendId = -1;
        private int readDataSendId = -1;
        /// <summary>
        /// First holds the start address from the EEPROM header; the file header then overwrites it
        /// with the data address.
        /// </summary>
        private int startAddr;
        /// <summary>
        /// Address of the next data block to read, advanced by SIZE after each request.
        /// </summary>
        private int addr;
        /// <summary>
        /// Bytes still to request; continueReadData counts it down, and a value of zero after a
        /// reply ends the read.
        /// </summary>
        private int length;
        /// <summary>
        /// Collects the data blocks of a read back; created only once the file header is valid.
        /// </summary>
        private MemoryStream readBackStream;
        private BinaryWriter readBackWriter;
        /// <summary>
        /// True while a read or a write runs; com_DataCanceled reports a lost connection only in
        /// this state.
        /// </summary>
        private bool transferInProgress;
        private BinaryReader transferReader;
        /// <summary>
        /// Compiled image being written; writeNext reads it in order, one block per reply.
        /// </summary>
        private MemoryStream transferStream;
        /// <summary>
        /// Index of the next block to write; block n goes to address n * SIZE.
        /// </summary>
        private int writePos;
        /// <summary>
        /// Percent added to the bar after each block, computed anew for each transfer.
        /// </summary>
        private int progressStep;

        private System.ComponentModel.IContainer components;
        private SplitContainer splitMain;
        private SplitContainer splitCmd;
        private Button buttonClose;
        private Button buttonWrite;
        private Button buttonRead;
        private Button buttonFileSave;
        private Button buttonFileLoad;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;
        private ProgressBar progress;
        private LinkLabel labelWarning;
        private Button buttonAddPreset;

        /// <summary>
        /// Stores the references it is given and builds the designer controls; the two grids are
        /// created later, in Load. With the device offline, read and write stay disabled, because
        /// nothing in this form enables them again.
        /// </summary>
        public EldaDorControlSetup(ComDeviceStatus deviceStatus, CalderixCom com, List<RemoteSwitch> remoteSwitchList,
            List<SelectRemoteGroupDialog.RemoteGroupSection> remoteGroupSectionList, int deviceClass, string deviceName, Dict dict)
        {
            this.com = com;
            this.dict = dict;
            // Only the address and the online flag are taken from the status; the status object
            // itself is not kept.
            this.deviceAddr = deviceStatus.DeviceAddr;
            this.deviceClass = deviceClass;
            this.deviceName = deviceName;
            this.remoteSwitchList = remoteSwitchList;
            this.remoteGroupSectionList = remoteGroupSectionList;
            InitializeComponent();
            if (!deviceStatus.Online)
            {
                buttonWrite.Enabled = false;
                buttonRead.Enabled = false;
            }
        }

        #region Events

        /// <summary>
        /// Order matters here. The menus exist before they are attached, and the switch grid has
        /// its columns before loadRemoteSwitchList adds four-cell rows. The command grid is created
        /// only after the switch rows are added, so the closing updateCmdGrid fills it for whatever
        /// switch is selected by then.
        /// </summary>
        private void EldaDorControlSetup_Load(object sender, EventArgs e)
        {
            this.grid = new DataGridView();

            initContextMenuRemoteSwitches();
            initContextMenuCmdList();

            initGrid();
            initColumns();

            grid.Parent = this.splitCmd.Panel1;
            grid.ContextMenuStrip = contextMenuRemoteSwitches;
            loadRemoteSwitchList();

            this.cmdGrid = new DataGridView();
            this.cmdGrid.ContextMenuStrip = this.contextMenuCmdList;

            initCmdGrid();
            initCmdColumns();
            cmdGrid.Parent = this.splitCmd.Panel2;

            updateCmdGrid();

            // Subscribed here and removed in EldaDorControlSetup_FormClosed, so the shared com
            // stops calling into the form once it is closed.
            com.DataReceived += com_DataReceived;
            com.DataCanceled += com_DataCanceled;
        }

        /// <summary>
        /// Builds the command grid's context menu. The five "Add new command" entries sit in a
        /// submenu, and separators group on/off, addressing, volume, edit, add, optimize and
        /// clipboard actions.
        /// </summary>
        private void initContextMenuCmdList()
        {
            // Create items
            ToolStripItem menuItemOn = new ToolStripMenuItem("On");
            ToolStripItem menuItemOff = new ToolStripMenuItem("Off");

            ToolStripItem menuItemSetDevice = new ToolStripMenuItem("Set device");
            ToolStripItem menuItemSetChannels = new ToolStripMenuItem("Set channels");
            ToolStripItem menuItemSetPreset = new ToolStripMenuItem("Set preset");

            ToolStripItem menuItemVolumeUp = new ToolStripMenuItem("Volume +1.0dB");
            ToolStripItem menuItemVolumeDown = new ToolStripMenuItem("Volume -1.0dB");

            ToolStripItem menuItemEdit = new ToolStripMenuItem("Edit command");
            ToolStripMenuItem menuItemAdd = new ToolStripMenuItem("Add new command");

            ToolStripItem menuItemAddPreset = new ToolStripMenuItem("Preset");
            ToolStripItem menuItemAddMute = new ToolStripMenuItem("Mute");
            ToolStripItem menuItemAddRouting = new ToolStripMenuItem("Routing");
            ToolStripItem menuItemAddVolume = new ToolStripMenuItem("Volume");
            ToolStripItem menuItemAddStandby = new ToolStripMenuItem("Standby");

            ToolStripItem menuItemGroup = new ToolStripMenuItem("Add from user-defined controls");

            ToolStripItem menuItemOptimize = new ToolStripMenuItem("Optimize");

            ToolStripItem menuItemCut = new ToolStripMenuItem("Cut");
            ToolStripItem menuItemCopy = new ToolStripMenuItem("Copy");
            ToolStripItem menuItemPaste = new ToolStripMenuItem("Paste");
            ToolStripItem menuItemDelete = new ToolStripMenuItem("Delete");

            // Add event handlers

            menuItemOn.Click += new EventHandler(menuItemOn_Click);
            menuItemOff.Click += new EventHandler(menuItemOff_Click);

            menuItemSetDevice.Click += new EventHandler(menuItemSetDevice_Click);
            menuItemSetChannels.Click += new EventHandler(menuItemSetChannels_Click);
            menuItemSetPreset.Click += new EventHandler(menuItemSetPreset_Click);

            menuItemVolumeUp.Click += new EventHandler(menuItemVolumeUp_Click);
            menuItemVolumeDown.Click += new EventHandler(menuItemVolumeDown_Click);

            menuItemEdit.Click += new EventHandler(menuItemEdit_Click);

            menuItemOptimize.Click += new EventHandler(menuItemOptimize_Click);

            menuItemCut.Click += new EventHandler(menuItemCut_Click);
            menuItemCopy.Click += new EventHandler(menuItemCopy_Click);
            menuItemPaste.Click += new EventHandler(menuItemPaste_Click);
            menuItemDelete.Click += new EventHandler(menuItemDelete_Click);

            menuItemGroup.Click += new EventHandler(menuItemAddGroup_Click);

            menuItemAddPreset.Click += new EventHandler(menuItemAddPreset_Click);
            menuItemAddMute.Click += new EventHandler(menuItemAddMute_Click);
            menuItemAddRouting.Click += new EventHandler(menuItemAddRouting_Click);
            menuItemAddVolume.Click += new EventHandler(menuItemAddVolume_Click);
            menuItemAddStandby.Click += new EventHandler(menuItemAddStandby_Click);

            // Add items to container

            menuItemAdd.DropDownItems.Add(menuItemAddPreset);
            menuItemAdd.DropDownItems.Add(menuItemAddMute);
            menuItemAdd.DropDownItems.Add(menuItemAddRouting);
            menuItemAdd.DropDownItems.Add(menuItemAddVolume);
            menuItemAdd.DropDownItems.Add(menuItemAddStandby);

            contextMenuCmdList.Items.Add(menuItemOn);
            contextMenuCmdList.Items.Add(menuItemOff);
            contextMenuCmdList.Items.Add(new ToolStripSeparator());

            contextMenuCmdList.Items.Add(menuItemSetDevice);
            contextMenuCmdList.Items.Add(menuItemSetChannels);
            contextMenuCmdList.Items.Add(menuItemSetPreset);
            contextMenuCmdList.Items.Add(new ToolStripSeparator());

            contextMenuCmdList.Items.Add(menuItemVolumeUp);
            contextMenuCmdList.Items.Add(menuItemVolumeDown);
            contextMenuCmdList.Items.Add(new ToolStripSeparator());

            contextMenuCmdList.Items.Add(menuItemEdit);
            contextMenuCmdList.Items.Add(new ToolStripSeparator());

            contextMenuCmdList.Items.Add(menuItemAdd);
            contextMenuCmdList.Items.Add(menuItemGroup);
            contextMenuCmdList.Items.Add(new ToolStripSeparator());

            contextMenuCmdList.Items.Add(menuItemOptimize);
            contextMenuCmdList.Items.Add(new ToolStripSeparator());

            contextMenuCmdList.Items.Add(menuItemCut);
            contextMenuCmdList.Items.Add(menuItemCopy);
            contextMenuCmdList.Items.Add(menuItemPaste);
            contextMenuCmdList.Items.Add(menuItemDelete);
        }

        // Event used in CmdList Conxaxt Menu

        private void menuItemVolumeDown_Click(object sender, EventArgs e)
        {
            // setVolume assigns this gain to each selected volume command; it does not add it to
            // the current value.
            setVolume(-1.0);
        }

        private void menuItemVolumeUp_Click(object sender, EventArgs e)
        {
            setVolume(+1.0);
        }

        /// <summary>
        /// Collects the command objects behind the selected rows. Rows whose first cell is not a
        /// CmdFunctionData are skipped, so the list can be shorter than the selection.
        /// </summary>
        private List<CmdFunctionData> getSelectedFunctionList()
        {
            List<CmdFunctionData> list = new List<CmdFunctionData>();
            foreach (DataGridViewRow row in cmdGrid.SelectedRows)
            {
                CmdFunctionData function = row.Cells[0].Value as CmdFunctionData;
                if (function != null)
                {
                    list.Add(function);
                }
            }
            return list;
        }

        /// <summary>
        /// On OK the grid is only repainted, not rebuilt; the Device and Value cells wrap the
        /// command objects, so any change the dialog makes to them shows on repaint.
        /// </summary>
        private void menuItemSetPreset_Click(object sender, EventArgs e)
        {
            if (cmdGrid.SelectedRows.Count == 0)
            {
                return;
            }

            ChangePreset dialog = new ChangePreset(
                getSelectedFunctionList()
                );
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                cmdGrid.Refresh();
            }
        }

        private void menuItemSetChannels_Click(object sender, EventArgs e)
        {
            if (cmdGrid.SelectedRows.Count == 0)
            {
                return;
            }

            // Same pattern as Set preset: the dialog gets the selected command objects, and OK
            // only repaints.
            ChangeChannels dialog = new ChangeChannels(
                getSelectedFunctionList()
                );

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                cmdGrid.Refresh();
            }
        }

        private void menuItemSetDevice_Click(object sender, EventArgs e)
        {
            if (cmdGrid.SelectedRows.Count == 0)
            {
                return;
            }

            ChangeDeviceAddr dialog = new ChangeDeviceAddr(
                getSelectedFunctionList()
                );

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                cmdGrid.Refresh();
            }
        }

        /// <summary>
        /// Opens the editor that matches the runtime type of the single selected command. With zero
        /// or several rows selected, or a command type with no editor, nothing happens.
        /// Double-clicking the command grid also lands here.
        /// </summary>
        private void menuItemEdit_Click(object sender, EventArgs e)
        {
            Form dialog = null;
            CmdFunctionData function = null;

            if (cmdGrid.SelectedRows.Count != 1)
            {
                return;
            }

            // Column 0 of each command row holds the command object itself.
            function = cmdGrid.SelectedRows[0].Cells[0].Value as CmdFunctionData;

            if (function is CmdMuteFunctionData)
            {
                dialog = new EditMute(function);
            }
            else if (function is CmdPresetFunctionData)
            {
                dialog = new EditPreset(function);
            }
            else if (function is CmdRoutingFunctionData)
            {
                dialog = new EditRouting(function);
            }
            else if (function is CmdVolumeFunctionData)
            {
                dialog = new EditVolume(function);
            }
            else if (function is CmdStandbyFunctionData)
            {
                dialog = new EditStandby(function);
            }

            if (dialog == null || function == null)
            {
                return;
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                cmdGrid.Refresh();
            }
        }

        /// <summary>
        /// Each add handler follows one pattern: focus the command grid, build a command with
        /// device address 0 and default values, let the user edit it, and insert it only on OK.
        /// Address 0 fails validate unless the switch has SelfControlFeature.
        /// </summary>
        private void menuItemAddStandby_Click(object sender, EventArgs e)
        {
            cmdGrid.Select();

            CmdStandbyFunctionData function = new CmdStandbyFunctionData(0,
                true);
            EditStandby dialog = new EditStandby(function);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                insert(function);
            }
        }

        private void menuItemAddVolume_Click(object sender, EventArgs e)
        {
            cmdGrid.Select();

            CmdVolumeFunctionData function = new CmdVolumeFunctionData(0,
                (int)1);
            EditVolume dialog = new EditVolume(function);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                insert(function);
            }
        }

        private void menuItemAddRouting_Click(object sender, EventArgs e)
        {
            cmdGrid.Select();

            CmdRoutingFunctionData function = new CmdRoutingFunctionData(0, (int)1, (int)1);
            EditRouting dialog = new EditRouting(function);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                insert(function);
            }
        }

        private void menuItemAddMute_Click(object sender, EventArgs e)
        {
            cmdGrid.Select();

            CmdMuteFunctionData function = new CmdMuteFunctionData(0, (int)1);
            EditMute dialog = new EditMute(function);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                insert(function);
            }
        }

        private void menuItemAddPreset_Click(object sender, EventArgs e)
        {
            cmdGrid.Select();

            CmdPresetFunctionData function = new CmdPresetFunctionData(0, (int)1);
            EditPreset dialog = new EditPreset(function);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                insert(function);
            }
        }

        /// <summary>
        /// Repaints both grids without rebuilding any rows.
        /// </summary>
        private void updateGrids()
        {
            grid.Refresh();
            this.cmdGrid.Refresh();
        }

        private void menuItemOn_Click(object sender, EventArgs e)
        {
            // Passes toggle false, so each selected mute or routing command is set on rather than
            // flipped, and standby commands get Standby = false.
            toggleOnOff(false, true);
        }

        private void menuItemOff_Click(object sender, EventArgs e)
        {
            // Sets mute and routing commands off and standby commands to Standby = true.
            toggleOnOff(false, false);
        }

        private void menuItemOptimize_Click(object sender, EventArgs e)
        {
            optimizeSelected();
        }

        /// <summary>
        /// Moves the selected commands of the selected switch to the clipboard and removes them
        /// from its list, then selects the row just above the first cut row. Example: cutting rows
        /// 3 and 5 selects row 2 after the rebuild; cutting row 0 gives -1, which is clamped to row
        /// 0.
        /// </summary>
        private void menuItemCut_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }
            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            // Cut replaces the clipboard rather than appending to it; after removal, the cut
            // objects survive only there.
            clipBoard.Clear();

            int selectIndex = -1;

            for (int i = cmdGrid.SelectedRows.Count - 1; i >= 0; i--)
            {
                var row = cmdGrid.SelectedRows[i];

                var function = row.Cells[0].Value as CmdFunctionData;
                if (function != null)
                {
                    clipBoard.Add(function);
                    if (selectIndex > row.Index || selectIndex < 0)
                    {
                        selectIndex = row.Index - 1;
                    }
                }
            }

            // Commands are taken out of the switch's own list; the grid still shows them until
            // updateCmdGrid rebuilds it.
            foreach (var entry in clipBoard)
            {
                remoteSwitch.CmdList.Remove(entry);
            }

            if (selectIndex < 0)
            {
                selectIndex = 0;
            }
            updateCmdGrid(remoteSwitch);

            // The rows were rebuilt, so the selection is set by index; if that index lies past the
            // last row (for example, after cutting every command), no row ends up selected.
            foreach (DataGridViewRow r in cmdGrid.Rows)
            {
                if (r.Index == selectIndex)
                {
                    r.Selected = true;
                }
                else
                {
                    r.Selected = false;
                }
            }
        }

        /// <summary>
        /// Copies references, not objects; paste makes the actual copies. With no switch row
        /// selected it returns before clearing, so the old clipboard stays intact.
        /// </summary>
        private void menuItemCopy_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }
            if (!(grid.SelectedRows[0].Cells[0].Value is RemoteSwitch))
            {
                return;
            }

            clipBoard.Clear();

            for (int i = cmdGrid.SelectedRows.Count - 1; i >= 0; i--)
            {
                var function = cmdGrid.SelectedRows[i].Cells[0].Value as CmdFunctionData;
                if (function != null)
                {
                    clipBoard.Add(function);
                }
            }
        }

        /// <summary>
        /// Returns the position right after the selected command that sits latest in the switch's
        /// list, or 0 when no command is selected (-1 + 1). Example: selected commands at list
        /// indices 2 and 4 give 5. It reads SelectedRows[0] of the switch grid, so callers need a
        /// switch row selected; a row without a switch gives 0.
        /// </summary>
        private int getInsertPos()
        {
            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return 0;
            }

            int insertPos = -1;

            foreach (DataGridViewRow row in cmdGrid.SelectedRows)
            {
                CmdFunctionData function = row.Cells[0].Value as CmdFunctionData;
                if (function != null)
                {
                    // IndexOf gives -1 for a command not in this switch's list, and -1 never
                    // raises insertPos.
                    int cmdIndex = remoteSwitch.CmdList.IndexOf(function);
                    if (cmdIndex > insertPos)
                    {
                        insertPos = cmdIndex;
                    }
                }
            }

            insertPos++;

            return insertPos;
        }

        /// <summary>
        /// Inserts one command after the selection, rebuilds the command grid and leaves only the
        /// new command selected, so a following add lands right after it.
        /// </summary>
        private void insert(CmdFunctionData function)
        {
            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            remoteSwitch.CmdList.Insert(getInsertPos(), function);

            updateCmdGrid(remoteSwitch);

            foreach (DataGridViewRow row in cmdGrid.Rows)
            {
                var inFunction = row.Cells[0].Value as CmdFunctionData;
                if (inFunction != null)
                {
                    if (inFunction == function)
                    {
                        row.Selected = true;
                    }
                    else
                    {
                        row.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts fresh copies of all clipboard commands as one block after the selection, then
        /// selects exactly the pasted rows. Commands that getCopy does not recognise are dropped;
        /// an empty clipboard inserts nothing and leaves no row selected.
        /// </summary>
        private void menuItemPaste_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            List<CmdFunctionData> list = new List<CmdFunctionData>();

            foreach (var entry in clipBoard)
            {
                var function = getCopy(entry);
                if (function != null)
                {
                    list.Add(function);
                }
            }

            remoteSwitch.CmdList.InsertRange(getInsertPos(), list);

            updateCmdGrid(remoteSwitch);

            foreach (DataGridViewRow row in cmdGrid.Rows)
            {
                var function = row.Cells[0].Value as CmdFunctionData;
                if (function != null)
                {
                    if (list.Contains(function))
                    {
                        row.Selected = true;
                    }
                    else
                    {
                        row.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same removal and reselection rule as cut, but the clipboard is left alone. Example:
        /// deleting rows 1 and 2 selects row 0; deleting row 0 also selects row 0, which is now the
        /// former row 1.
        /// </summary>
        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            List<CmdFunctionData> functions = new List<CmdFunctionData>();

            int selectPos = -1;
            foreach (DataGridViewRow r in cmdGrid.SelectedRows)
            {
                var function = r.Cells[0].Value as CmdFunctionData;
                if (function != null)
                {
                    functions.Add(function);
                    if (selectPos > r.Index || selectPos < 0)
                    {
                        selectPos = r.Index - 1;
                    }
                }
            }

            if (selectPos < 0)
            {
                selectPos = 0;
            }

            foreach (var f in functions)
            {
                remoteSwitch.CmdList.Remove(f);
            }

            updateCmdGrid(remoteSwitch);

            foreach (DataGridViewRow r in cmdGrid.Rows)
            {
                if (r.Index == selectPos)
                {
                    r.Selected = true;
                }
                else
                {
                    r.Selected = false;
                }
            }
        }

        /// <summary>
        /// Inserts copies of a predefined group's commands, so later edits in this switch leave the
        /// group's own data unchanged. cmdGrid.Select runs before the selection check, so focus
        /// moves even when nothing is inserted.
        /// </summary>
        private void menuItemAddGroup_Click(object sender, EventArgs e)
        {
            cmdGrid.Select();

            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            SelectRemoteGroupDialog dialog = new SelectRemoteGroupDialog(remoteGroupSectionList);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Selected may be null even after OK; then nothing is inserted.
                SelectRemoteGroupDialog.RemoteGroup groupList = dialog.Selected;
                if (groupList != null)
                {
                    List<CmdFunctionData> list = new List<CmdFunctionData>();

                    foreach (var entry in groupList.FunctionDataList)
                    {
                        CmdFunctionData function = getCopy(entry);
                        if (function != null)
                        {
                            list.Add(function);
                        }
                    }

                    remoteSwitch.CmdList.InsertRange(getInsertPos(), list);

                    updateCmdGrid(remoteSwitch);

                    foreach (DataGridViewRow row in cmdGrid.Rows)
                    {
                        var function = row.Cells[0].Value as CmdFunctionData;
                        if (function != null)
                        {
                            if (list.Contains(function))
                            {
                                row.Selected = true;
                            }
                            else
                            {
                                row.Selected = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new command of the same concrete type and copies the fields of that type:
        /// channels and On for mute, preset number for preset, channels, input, gain and On for
        /// routing, the standby flag for standby, and channels and gain for volume. Any other type
        /// yields null, which every caller drops. DecimalChannelAddressing is carried over for each
        /// recognised type.
        /// </summary>
        private CmdFunctionData getCopy(CmdFunctionData orignal)
        {
            CmdFunctionData function = null;
            if (orignal is CmdMuteFunctionData)
            {
                function = new CmdMuteFunctionData(orignal.DeviceAddr, ((CmdMuteFunctionData)orignal).Channels);
                ((CmdMuteFunctionData)function).On = ((CmdMuteFunctionData)orignal).On;
            }
            if (orignal is CmdPresetFunctionData)
            {
                function = new CmdPresetFunctionData(orignal.DeviceAddr, ((CmdPresetFunctionData)orignal).PresetNr);
            }
            if (orignal is CmdRoutingFunctionData)
            {
                function = new CmdRoutingFunctionData(orignal.DeviceAddr, ((CmdRoutingFunctionData)orignal).Channels, ((CmdRoutingFunctionData)orignal).Input);
                ((CmdRoutingFunctionData)function).Gain = ((CmdRoutingFunctionData)orignal).Gain;
                ((CmdRoutingFunctionData)function).On = ((CmdRoutingFunctionData)orignal).On;
            }
            if (orignal is CmdStandbyFunctionData)
            {
                function = new CmdStandbyFunctionData(orignal.DeviceAddr, ((CmdStandbyFunctionData)orignal).Standby);
            }
            if (orignal is CmdVolumeFunctionData)
            {
                function = new CmdVolumeFunctionData(orignal.DeviceAddr, ((CmdVolumeFunctionData)orignal).Channels);
                ((CmdVolumeFunctionData)function).Gain = ((CmdVolumeFunctionData)orignal).Gain;
            }

            if (function != null)
            {
                function.DecimalChannelAddressing = orignal.DecimalChannelAddressing;
            }

            return function;
        }

        /// <summary>
        /// Builds the switch grid's context menu: the two power-up state entries, rename, and the
        /// two reset actions.
        /// </summary>
        private void initContextMenuRemoteSwitches()
        {
            // Create items
            ToolStripItem menuItemRename = new ToolStripMenuItem("Rename");

            ToolStripItem menuItemReset = new ToolStripMenuItem("Reset Selected");
            ToolStripItem menuItemResetAll = new ToolStripMenuItem("Reset All");

            // Add event handlers

            menuItemCheckState.Click += new EventHandler(menuItemCheckState_Click);
            menuItemIgnoreState.Click += new EventHandler(menuItemIgnoreState_Click);
            menuItemRename.Click += new EventHandler(menuItemRename_Click);
            menuItemReset.Click += new EventHandler(menuItemReset_Click);
            menuItemResetAll.Click += new EventHandler(menuItemResetAll_Click);

            // Add items to container
            contextMenuRemoteSwitches.Items.Add(menuItemCheckState);
            contextMenuRemoteSwitches.Items.Add(menuItemIgnoreState);
            contextMenuRemoteSwitches.Items.Add(menuItemRename);
            contextMenuRemoteSwitches.Items.Add(menuItemReset);
            contextMenuRemoteSwitches.Items.Add(menuItemResetAll);
        }

        private void menuItemIgnoreState_Click(object sender, EventArgs e)
        {
            setStartUpRead(false);
        }

        private void menuItemCheckState_Click(object sender, EventArgs e)
        {
            setStartUpRead(true);
        }

        /// <summary>
        /// Applies the flag to every switch that shares the selected switch's ContactNumber, not
        /// only to the selected object, so entries on one contact change together here.
        /// </summary>
        private void setStartUpRead(bool enabled)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            foreach (RemoteSwitch inSwitch in remoteSwitchList)
            {
                if (inSwitch.ContactNumber == remoteSwitch.ContactNumber)
                {
                    inSwitch.StartUpRead = enabled;
                }
            }

            grid.Refresh();
        }

        /// <summary>
        /// After confirmation, resets each switch that has a row in the grid. The command grid is
        /// cleared directly instead of being rebuilt, and the repaint updates the names and counts
        /// shown.
        /// </summary>
        private void menuItemResetAll_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("This will reset the complete remote configuration.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
            {
                return;
            }

            foreach (var row in grid.Rows)
            {
                var remoteSwitch = ((DataGridViewRow)row).Cells[0].Value as RemoteSwitch;
                if (remoteSwitch != null)
                {
                    remoteSwitch.Reset();
                }
            }

            cmdGrid.Rows.Clear();
            grid.Refresh();
        }

        /// <summary>
        /// Shows the name dialog with the current name; only OK writes the new name back.
        /// </summary>
        private void menuItemRename_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            EditName dialog = new EditName(remoteSwitch.Name, dict);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                remoteSwitch.Name = dialog.NewName;
                grid.Refresh();
            }
        }

        /// <summary>
        /// Resets only the selected switch after confirmation, then rebuilds the command grid from
        /// its emptied state; the prompt formats the switch through its ToString.
        /// </summary>
        private void menuItemReset_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            if (MessageBox.Show(string.Format("This will reset [{0}].", remoteSwitch), "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
            {
                return;
            }

            remoteSwitch.Reset();
            updateCmdGrid(remoteSwitch);
        }

        #endregion Events

        /// <summary>
        /// Adds one row per switch, keeping the RemoteSwitch itself in the first cell so that each
        /// handler can recover it from SelectedRows[0].Cells[0]. The Init column and both power-up
        /// menu entries appear only when at least one switch has StartUpReadFeature.
        /// </summary>
        private void loadRemoteSwitchList()
        {
            bool init = false;
            foreach (RemoteSwitch remoteSwitch in remoteSwitchList)
            {
                grid.Rows.Add(remoteSwitch, new DescriptionEntry(remoteSwitch), new FeatureEntry(remoteSwitch), new CountEntry(remoteSwitch));
                if (remoteSwitch.StartUpReadFeature)
                {
                    init = true;
                }
            }
            cnInit.Visible = init;
            menuItemIgnoreState.Visible = init;
            menuItemCheckState.Visible = init;
        }

        #region Content inspection

        /// <summary>
        /// This class and the following cell wrappers each hold a reference and compute their text
        /// in ToString, so a repaint shows the current name, count, state or value without
        /// rebuilding rows.
        /// </summary>
        private class DescriptionEntry
        {
            private RemoteSwitch remoteSwitch;

            public DescriptionEntry(RemoteSwitch remoteSwitch)
            {
                this.remoteSwitch = remoteSwitch;
            }

            public override string ToString()
            {
                return remoteSwitch.Name;
            }
        }

        /// <summary>
        /// Shows GetCount of the switch, read each time the cell is painted.
        /// </summary>
        private class CountEntry
        {
            private RemoteSwitch remoteSwitch;

            public CountEntry(RemoteSwitch remoteSwitch)
            {
                this.remoteSwitch = remoteSwitch;
            }

            public override string ToString()
            {
                return remoteSwitch.GetCount().ToString();
            }
        }

        /// <summary>
        /// Shows Yes or No for switches with the power-up feature, and a dash for all others.
        /// </summary>
        private class FeatureEntry
        {
            private RemoteSwitch remoteSwitch;

            public FeatureEntry(RemoteSwitch remoteSwitch)
            {
                this.remoteSwitch = remoteSwitch;
            }

            public override string ToString()
            {
                if (remoteSwitch.StartUpReadFeature)
                {
                    if (remoteSwitch.StartUpRead)
                    {
                        return "Yes";
                    }
                    else
                    {
                        return "No";
                    }
                }
                else
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// Shows the command's Value text, so changes made by the edit dialogs appear on repaint.
        /// </summary>
        private class ValueEntry
        {
            private CmdFunctionData function;

            public ValueEntry(CmdFunctionData function)
            {
                this.function = function;
            }

            public override string ToString()
            {
                return function.Value;
            }
        }

        /// <summary>
        /// Shows the command's device address as text; the DeviceAddr property exposes the number
        /// itself.
        /// </summary>
        private class DeviceEntry
        {
            private CmdFunctionData function;

            public DeviceEntry(CmdFunctionData function)
            {
                this.function = function;
            }

            public int DeviceAddr
            {
                get { return function.DeviceAddr; }
            }
            public override string ToString()
            {
                return function.DeviceAddr.ToString();
            }
        }

        #endregion Content inspection

        #region View

        /// <summary>
        /// Switch grid settings: read-only rows, full-row selection, no user-added or user-deleted
        /// rows, and columns that fill the panel width.
        /// </summary>
        private void initGrid()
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
            // Single selection keeps the command grid tied to exactly one switch, the one every
            // handler reads from SelectedRows[0].
            grid.MultiSelect = false;
            grid.AllowUserToOrderColumns = false;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = true;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Selection changes drive the command grid, and Ctrl+V on this grid pastes into the
            // selected switch.
            grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
            grid.KeyDown += new KeyEventHandler(grid_KeyDown);
        }

        /// <summary>
        /// Only Ctrl+V is handled here; marking the key handled stops the grid from processing it
        /// further.
        /// </summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                if (e.KeyCode == Keys.V)
                {
                    menuItemPaste_Click(sender, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same settings as the switch grid, except that MultiSelect lets cut, copy, delete,
        /// optimize and the change dialogs act on several commands at once.
        /// </summary>
        private void initCmdGrid()
        {
            cmdGrid.AutoSize = false; // the Fill dock sizes it; auto-sized, Mono repaints it without end
            cmdGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            cmdGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            cmdGrid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            cmdGrid.Dock = DockStyle.Fill;
            cmdGrid.AllowDrop = false;
            cmdGrid.AllowUserToAddRows = false;
            cmdGrid.AllowUserToDeleteRows = false;
            cmdGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            cmdGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            cmdGrid.MultiSelect = true;
            cmdGrid.AllowUserToOrderColumns = false;
            cmdGrid.RowHeadersVisible = false;
            cmdGrid.AllowUserToResizeRows = false;
            cmdGrid.AllowUserToResizeColumns = true;
            cmdGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            cmdGrid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            cmdGrid.KeyDown += new KeyEventHandler(cmdGrid_KeyDown);
            // Double-click opens the editor for the single selected command.
            cmdGrid.DoubleClick += new EventHandler(menuItemEdit_Click);
        }

        /// <summary>
        /// Ctrl+C, Ctrl+V and Ctrl+X map to copy, paste and cut, and Delete without Ctrl removes
        /// the selected commands. The handlers are given null event args, which none of them reads.
        /// </summary>
        private void cmdGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.C:
                        menuItemCopy_Click(sender, null);
                        e.Handled = true;
                        break;

                    case Keys.V:
                        menuItemPaste_Click(sender, null);
                        e.Handled = true;
                        break;

                    case Keys.X:
                        menuItemCut_Click(sender, null);
                        e.Handled = true;
                        break;
                }
            }
            else
            {
                if (e.KeyCode == Keys.Delete)
                {
                    menuItemDelete_Click(sender, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// With no switch selected, the command grid is emptied and its menu and the Add preset
        /// button are disabled, since each command action needs a switch. cmdGrid stays null until
        /// Load has added the switch rows, so selection events raised before then skip it.
        /// </summary>
        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                if (cmdGrid != null)
                {
                    cmdGrid.Rows.Clear();
                }
                if (contextMenuCmdList != null)
                {
                    contextMenuCmdList.Enabled = false;
                }
                this.buttonAddPreset.Enabled = false;
                return;
            }

            if (contextMenuCmdList != null)
            {
                contextMenuCmdList.Enabled = true;
            }
            this.buttonAddPreset.Enabled = true;

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch ==  null)
            {
                return;
            }

            updateCmdGrid(remoteSwitch);
        }

        /// <summary>
        /// Rebuilds the command grid for whichever switch is selected, or empties it when none is.
        /// Used after loads and read backs, where the user did not change the selection.
        /// </summary>
        private void updateCmdGrid()
        {
            if (grid.SelectedRows.Count == 0)
            {
                if (cmdGrid != null)
                {
                    cmdGrid.Rows.Clear();
                }
            }
            else
            {
                RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
                updateCmdGrid(remoteSwitch);
            }
        }

        /// <summary>
        /// Rebuilds all command rows from the switch's list in list order, so a grid row's index
        /// equals its command's list index while the list holds no nulls. The switch grid is
        /// repainted as well, because its Count column depends on this list.
        /// </summary>
        private void updateCmdGrid(RemoteSwitch remoteSwitch)
        {
            if (cmdGrid == null) { return; }

            cmdGrid.Rows.Clear();
            foreach (CmdFunctionData data in remoteSwitch.CmdList)
            {
                CmdFunctionData function = data as CmdFunctionData;
                if (function != null)
                {
                    cmdGrid.Rows.Add(function, new DeviceEntry(function), new ValueEntry(function));
                }
            }
            grid.Refresh();
        }

        /// <summary>
        /// FillWeight shares the width in proportion: weights of 80, 80, 30 and 30 give Signal and
        /// Name 80/220 each (about 36 percent) and Init and Count about 14 percent each.
        /// MinimumWidth keeps each column readable when the form is narrow.
        /// </summary>
        private void initColumns()
        {
            cnSignal.HeaderText = "Signal";
            cnSignal.FillWeight = 80;
            cnSignal.MinimumWidth = 80;

            cnName.HeaderText = "Name";
            cnName.FillWeight = 80;
            cnName.MinimumWidth = 80;

            cnInit.HeaderText = "Init";
            cnInit.FillWeight = 30;
            cnInit.MinimumWidth = 30;

            cnCmdCount.HeaderText = "Count";
            cnCmdCount.FillWeight = 30;
            cnCmdCount.MinimumWidth = 30;

            // All four columns are read-only and not sortable, so the rows stay in the order
            // loadRemoteSwitchList added them.
            DataGridViewColumn[] visuals = { cnSignal, cnName, cnInit, cnCmdCount };
            foreach (DataGridViewColumn c in visuals)
            {
                c.ReadOnly = true;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            grid.Columns.AddRange(visuals);
        }

        /// <summary>
        /// Command gets 120 of the 180 weight, two thirds of the width, while Device and Value get
        /// one sixth each. Sorting stays off so that row order matches the switch's command list,
        /// which the index-based reselection after cut and delete relies on.
        /// </summary>
        private void initCmdColumns()
        {
            cnCommand.HeaderText = "Command";
            cnCommand.FillWeight = 120;
            cnCommand.MinimumWidth = 120;

            cnDevice.HeaderText = "Device";
            cnDevice.FillWeight = 30;
            cnDevice.MinimumWidth = 30;

            cnValue.HeaderText = "Value";
            cnValue.FillWeight = 30;
            cnValue.MinimumWidth = 30;

            DataGridViewColumn[] visuals = { cnCommand, cnDevice, cnValue };
            foreach (DataGridViewColumn c in visuals)
            {
                c.ReadOnly = true;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            cnDevice.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            cmdGrid.Columns.AddRange(visuals);
        }

        #endregion View

        #region Input & Output Handling

        /// <summary>
        /// Asks for confirmation only when some switch already has commands; declining leaves
        /// everything unchanged.
        /// </summary>
        private void buttonFileLoad_Click(object sender, EventArgs e)
        {
            bool blank = true;

            foreach (RemoteSwitch remoteSwitch in remoteSwitchList)
            {
                if (remoteSwitch.CmdList.Count > 0)
                {
                    blank = false;
                }
            }

            if (!blank && MessageBox.Show("This will overwrite your current setup.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                blank = true;
            }

            if (blank)
            {
                // The dialog's FileOk event does the loading, so cancelling the dialog changes
                // nothing.
                openFileDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Copies the project's two unsupported-function flags; updateNotSupportedFunctions then
        /// decides whether the warning link shows.
        /// </summary>
        private void checkForNotSupportedFunctions(ProjectLoadFile project)
        {
            containsNotSupportedFunctionsRelais = project.ContainsNotSupportedFunctionsRelais;
            containsNotSupportedFunctionsVolGroups = project.ContainsNotSupportedFunctionsVolGroups;
        }

        /// <summary>
        /// Clears both flags and hides the warning. Called after a save that succeeds, once a write
        /// has started its transfer, and at the start of a read.
        /// </summary>
        private void resetNotSupportedFunctions()
        {
            containsNotSupportedFunctionsRelais = false;
            containsNotSupportedFunctionsVolGroups = false;
            labelWarning.Visible = false;
        }

        private void updateNotSupportedFunctions()
        {
            if (containsNotSupportedFunctionsRelais || containsNotSupportedFunctionsVolGroups)
            {
                labelWarning.Text = "Warning - configuration contains not supported functions.";
                labelWarning.Visible = true;
            }
            else
            {
                labelWarning.Visible = false;
            }
        }

        /// <summary>
        /// A load error is shown, and the method returns before any switch is reset, so a bad file
        /// leaves the setup as it was. Otherwise each switch is cleared and refilled from the
        /// loaded button with the same RemoteSwitchId, taking its name, power-up flag and commands.
        /// Switches with no matching button stay empty.
        /// </summary>
        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            ProjectLoadFile pf = new ProjectLoadFile();
            try
            {
                pf.LoadFile(openFileDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            checkForNotSupportedFunctions(pf);

            foreach (RemoteSwitch remoteSwitch in remoteSwitchList)
            {
                remoteSwitch.Reset();
                foreach (LoadedRemoteSwitch loadedRemoteSwitch in pf.Buttons)
                {
                    if (loadedRemoteSwitch.RemoteSwitchId == remoteSwitch.RemoteSwitchId)
                    {
                        remoteSwitch.StartUpRead = loadedRemoteSwitch.StartUpRead;
                        remoteSwitch.Name = loadedRemoteSwitch.Name;
                        foreach (CmdFunctionData function in loadedRemoteSwitch.CmdList)
                        {
                            // The loaded command objects are added as they are, not through
                            // getCopy.
                            remoteSwitch.CmdList.Add(function);
                        }
                    }
                }
            }
            grid.Refresh();
            updateCmdGrid();
            updateNotSupportedFunctions();
        }

        /// <summary>
        /// With toggle true, the On flag of mute and routing commands is flipped; with toggle false
        /// it is set to on. Standby commands ignore toggle and get Standby = !on, and other command
        /// types are left alone. Both callers in this form pass toggle false.
        /// </summary>
        private void toggleOnOff(bool toggle, bool on)
        {
            // Reads SelectedRows[0] without a count check, so it needs a switch row selected; the
            // command menu is enabled only in that state.
            if (!(grid.SelectedRows[0].Cells[0].Value is RemoteSwitch))
            {
                return;
            }

            foreach (DataGridViewRow r in cmdGrid.SelectedRows)
            {
                CmdFunctionData function = r.Cells[0].Value as CmdFunctionData;

                if (function is CmdMuteFunctionData)
                {
                    if (toggle)
                    {
                        var cmdMuteFunction = (CmdMuteFunctionData)function;
                        cmdMuteFunction.On = !(cmdMuteFunction.On);
                    }
                    else
                    {
                        ((CmdMuteFunctionData)function).On = on;
                    }
                }
                else if (function is CmdRoutingFunctionData)
                {
                    if (toggle)
                    {
                        var cmdRoutingFunction = (CmdRoutingFunctionData)function;
                        cmdRoutingFunction.On = !(cmdRoutingFunction.On);
                    }
                    else
                    {
                        ((CmdRoutingFunctionData)function).On = on;
                    }
                }
                else if (function is CmdStandbyFunctionData)
                {
                    ((CmdStandbyFunctionData)function).Standby = !on;
                }
            }
            cmdGrid.Refresh();
        }

        /// <summary>
        /// Sets Gain of each selected volume command to exactly the given value, so the two menu
        /// entries store +1.0 or -1.0 rather than shifting the present gain.
        /// </summary>
        private void setVolume(double gain)
        {
            if (!(grid.SelectedRows[0].Cells[0].Value is RemoteSwitch))
            {
                return;
            }

            foreach (DataGridViewRow r in cmdGrid.SelectedRows)
            {
                CmdFunctionData function = r.Cells[0].Value as CmdFunctionData;

                if (function is CmdVolumeFunctionData)
                {
                    ((CmdVolumeFunctionData)function).Gain = gain;
                }
            }
            cmdGrid.Refresh();
        }

        /// <summary>
        /// Merges selected commands for the same device into fewer commands. Each pair of the same
        /// type with equal On (mute), equal Gain (volume) or equal On and Input (routing) has the
        /// second command's channels added to the first, and the second is removed. Example: two
        /// selected mutes on device 2, both On, one per channel, become one mute carrying both
        /// channels. Commands with DecimalChannelAddressing, presets and standby commands are never
        /// merged.
        /// </summary>
        private void optimizeSelected()
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            RemoteSwitch remoteSwitch = grid.SelectedRows[0].Cells[0].Value as RemoteSwitch;
            if (remoteSwitch == null)
            {
                return;
            }

            //Remove used cmd from command list
            List<CmdFunctionData> removeFunction = new List<CmdFunctionData>();

            // Save selected row
            List<CmdFunctionData> selectedFunction = new List<CmdFunctionData>();

            foreach (DataGridViewRow r in cmdGrid.SelectedRows)
            {
                CmdFunctionData function1 = r.Cells[0].Value as CmdFunctionData;

                // Decimal-addressed commands are left out of the reselection list, so after the
                // rebuild they end up deselected.
                if (function1.DecimalChannelAddressing == false)
                    selectedFunction.Add(function1);

                foreach (DataGridViewRow r2 in cmdGrid.SelectedRows)
                {
                    CmdFunctionData function2 = r2.Cells[0].Value as CmdFunctionData;

                    // A command already absorbed can neither absorb another nor be absorbed again,
                    // so each command is merged into at most one survivor.
                    if (function1.DecimalChannelAddressing == false &&
                        function2.DecimalChannelAddressing == false &&
                        function1.DeviceAddr == function2.DeviceAddr &&
                        function1 != function2 &&
                        !removeFunction.Contains(function1) &&
                        !removeFunction.Contains(function2))
                    {
                        if (function1 is CmdMuteFunctionData && function2 is CmdMuteFunctionData)
                        {
                            CmdMuteFunctionData muteFunction1 = (CmdMuteFunctionData)function1 as CmdMuteFunctionData;
                            CmdMuteFunctionData muteFunction2 = (CmdMuteFunctionData)function2 as CmdMuteFunctionData;

                            if (muteFunction1.On == muteFunction2.On)
                            {
                                muteFunction1.AddChannels(muteFunction2.Channels);
                                if (!removeFunction.Contains(function2))
                                {
                                    removeFunction.Add(function2);
                                }
                            }
                        }
                        else if (function1 is CmdVolumeFunctionData && function2 is CmdVolumeFunctionData)
                        {
                            CmdVolumeFunctionData volumeFunction1 = (CmdVolumeFunctionData)function1 as CmdVolumeFunctionData;
                            CmdVolumeFunctionData volumeFunction2 = (CmdVolumeFunctionData)function2 as CmdVolumeFunctionData;

                            if (volumeFunction1.Gain == volumeFunction2.Gain)
                            {
                                volumeFunction1.AddChannels(volumeFunction2.Channels);
                                if (!removeFunction.Contains(function2))
                                {
                                    removeFunction.Add(function2);
                                }
                            }
                        }
                        else if (function1 is CmdRoutingFunctionData && function2 is CmdRoutingFunctionData)
                        {
                            CmdRoutingFunctionData routingFunction1 = (CmdRoutingFunctionData)function1 as CmdRoutingFunctionData;
                            CmdRoutingFunctionData routingFunction2 = (CmdRoutingFunctionData)function2 as CmdRoutingFunctionData;

                            if (routingFunction1.On == routingFunction2.On && routingFunction1.Input == routingFunction2.Input)
                            {
                                routingFunction1.AddChannels(routingFunction2.Channels);
                                if (!removeFunction.Contains(function2))
                                {
                                    removeFunction.Add(function2);
                                }
                            }
                        }
                    }
                }
            }

            // Remove all cmd's that were added on the first selected cmd.
            foreach (CmdFunctionData remove in removeFunction)
            {
                // The survivors already hold the merged channels, so the absorbed commands can
                // simply be dropped from the list.
                remoteSwitch.CmdList.Remove(remove);
            }

            // Update table.
            updateCmdGrid(remoteSwitch);

            // Update selected rows
            foreach (DataGridViewRow r in cmdGrid.Rows)
            {
                CmdFunctionData function = r.Cells[0].Value as CmdFunctionData;

                if (function != null)
                {
                    if (selectedFunction.Contains(function))
                    {
                        r.Selected = true;
                    }
                    else
                    {
                        r.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Saving runs the same validate as writing; when there are errors, the dialog lists them
        /// and no file dialog opens. The file itself is written in saveFileDialog_FileOk.
        /// </summary>
        private void buttonFileSave_Click(object sender, EventArgs e)
        {
            var validationErrors = validate();

            if (validationErrors.Count == 0)
            {
                saveFileDialog.ShowDialog();
            }
            else
            {
                MessageDialog dialog = new MessageDialog("Can't continue", validationErrors);
                dialog.ShowDialog();
                return;
            }
        }

        /// <summary>
        /// Returns one message per failed rule for each switch. The channel and device rules add a
        /// message for each offending command, so the same switch can appear several times. An
        /// empty list lets the setup be saved or written.
        /// </summary>
        private List<string> validate()
        {
            List<string> errors = new List<string>();

            foreach (var remoteSwitch in remoteSwitchList)
            {
                // At most 31 commands per switch; optimize can lower the count by merging.
                if (remoteSwitch.CmdList.Count > 31)
                {
                    errors.Add(string.Format("{0} exceeds the maximum of 31 commands. Try to use the optimize function to reduce command count.", remoteSwitch));
                }

                bool hasVolumeCmd = false;
                foreach (CmdFunctionData cmd in remoteSwitch.CmdList)
                {
                    if (cmd is CmdVolumeFunctionData)
                    {
                        hasVolumeCmd = true;
                    }
                }

                // A switch that holds any volume command must hold only volume commands.
                if (hasVolumeCmd)
                {
                    bool hasNormalCmd = false;
                    foreach (CmdFunctionData cmd in remoteSwitch.CmdList)
                    {
                        if (!(cmd is CmdVolumeFunctionData))
                        {
                            hasNormalCmd = true;
                        }
                    }

                    if (hasNormalCmd)
                    {
                        errors.Add(string.Format("{0} can't mix Volume commands with other commands.", remoteSwitch));
                    }
                }

                foreach (CmdFunctionData cmd in remoteSwitch.CmdList)
                {
                    if (cmd is CmdMuteFunctionData || cmd is CmdVolumeFunctionData || cmd is CmdRoutingFunctionData)
                    {
                        // For mute, volume and routing commands, an ADR_MSB of zero is reported as
                        // no channel selected.
                        if (cmd.ADR_MSB == 0)
                        {
                            errors.Add(string.Format("{0} contains a command with no channel selected.", remoteSwitch));
                        }
                    }
                }

                foreach (CmdFunctionData cmd in remoteSwitch.CmdList)
                {
                    // Device address 0 is accepted only on switches with SelfControlFeature, and
                    // new commands start with address 0.
                    if (cmd.DeviceAddr == 0 && !remoteSwitch.SelfControlFeature)
                    {
                        errors.Add(string.Format("{0} contains a invalid device id.", remoteSwitch));
                    }
                }
            }
            return errors;
        }

        /// <summary>
        /// Writes the device header with name, class and the version of the assembly containing
        /// this form, then the buttons section and one entry per switch. Only a save that throws no
        /// exception clears the unsupported-function warning; an exception is shown in an error
        /// box.
        /// </summary>
        private void saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            ProjectSaveFile pf =
                new ProjectSaveFile(required_version);

            pf.WriteRemoteDevice(deviceName, deviceClass, System.Reflection.Assembly.GetAssembly(typeof(EldaDorControlSetup)).GetName().Version.ToString());
            pf.WriteButtons();
            foreach (RemoteCommands remoteSwitch in remoteSwitchList)
            {
                pf.WriteButton(remoteSwitch);
            }
            try
            {
                pf.SaveToFile(saveFileDialog.FileName);
                resetNotSupportedFunctions();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starts a read back after the same overwrite confirmation as loading. The warning is
        /// cleared first, even if the user then cancels. Disabling splitMain blocks all grids and
        /// buttons until readBackReady, readBackFailed or noConnection enables it again, and the
        /// SetEEProm reply is matched through startReadBackSendId in com_DataReceived.
        /// </summary>
        private void buttonRead_Click(object sender, EventArgs e)
        {
            this.resetNotSupportedFunctions();
            bool blank = true;

            foreach (RemoteSwitch remoteSwitch in remoteSwitchList)
            {
                if (remoteSwitch.CmdList.Count > 0)
                {
                    blank = false;
                }
            }

            if (!blank && MessageBox.Show("This will overwrite your current setup.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                blank = true;
            }

            if (blank)
            {
                this.transferInProgress = true;
                splitMain.Enabled = false;
                progress.Value = 0;
                progress.Visible = true;
                this.startReadBackSendId = com.GetNextSendId();
                com.Send(new SetEEProm(deviceAddr, EEADDR, 3, this.startReadBackSendId));
            }
        }

        /// <summary>
        /// After validation, each switch is added to the compiler, and a project is built as for
        /// saving. Its compressed stream and the highest ContactNumber go into Compile; for
        /// example, switches on contacts 1, 2 and 4 give a count of 4. If the compiler yields no
        /// stream, nothing is sent.
        /// </summary>
        private void buttonWrite_Click(object sender, EventArgs e)
        {
            var validationErrors = validate();

            if (validationErrors.Count == 0)
            {
                Compiler compiler = new Compiler();

                foreach (RemoteCommands remoteSwitch in remoteSwitchList)
                {
                    compiler.AddCmdButton(remoteSwitch);
                }
                ProjectSaveFile pf = new ProjectSaveFile(required_version);

                pf.WriteRemoteDevice(deviceName, deviceClass, System.Reflection.Assembly.GetAssembly(typeof(EldaDorControlSetup)).GetName().Version.ToString());
                pf.WriteButtons();
                int remoteConnectionCount = 0;
                foreach (RemoteSwitch remoteSwitch in remoteSwitchList)
                {
                    pf.WriteButton(remoteSwitch);
                    if (remoteSwitch.ContactNumber > remoteConnectionCount)
                    {
                        remoteConnectionCount = remoteSwitch.ContactNumber;
                    }
                }

                compiler.Compile(pf.GetCompressedStream(), remoteConnectionCount);
                if (compiler.CompiledStream != null)
                {
                    this.transferStream = compiler.CompiledStream;
                    this.transferToDevice();

                    // The warning is cleared once the transfer has started, not after it
                    // completes.
                    this.resetNotSupportedFunctions();
                }
            }
            else
            {
                MessageDialog dialog = new MessageDialog("Can't continue", validationErrors);
                dialog.ShowDialog();
                return;
            }
        }

        /// <summary>
        /// Puts every read-back send id back to -1 and drops the buffers, so replies from an
        /// abandoned read match no branch in com_DataReceived. It leaves the write-phase ids and
        /// the controls untouched.
        /// </summary>
        private void readBackReset()
        {
            this.startReadBackSendId = -1;
            this.readEeHeaderSendId = -1;
            this.readFileHeaderSendId = -1;
            this.readDataSendId = -1;
            this.readBackStream = null;
            this.readBackWriter = null;
            this.startAddr = 0;
            this.addr = 0;
            this.length = 0;
            this.transferInProgress = false;
        }

        /// <summary>
        /// Starts the write sequence: SetEEProm first, then one WriteEEProm per reply, then a
        /// reset, each triggered by the previous reply in com_DataReceived. progressStep divides
        /// 100 by the number of full blocks. Example: a 1000-byte image gives 1000 / 128 = 7 and 14
        /// percent per block; eight blocks are sent, and the bar is capped at 100. Images under 128
        /// bytes use a divisor of 1.
        /// </summary>
        private void transferToDevice()
        {
            this.transferInProgress = true;
            splitMain.Enabled = false;
            progress.Value = 0;
            progress.Visible = true;
            // Rewinds the compiled stream so the first block starts at its beginning.
            this.transferStream.Seek(0, SeekOrigin.Begin);
            this.transferReader = new BinaryReader(this.transferStream);
            this.writePos = 0;
            this.progressStep = (int)(100 / Math.Max(1L, transferStream.Length / SIZE));
            this.sendIdSetEeprom = com.GetNextSendId();
            com.Send(new SetEEProm(deviceAddr, EEADDR, 3, this.sendIdSetEeprom));
        }

        /// <summary>
        /// Sends the block at writePos * SIZE while that address lies inside the image; otherwise
        /// it ends the write with DeviceSystemReset. Example: block 3 goes to address 384.
        /// </summary>
        private void writeNext()
        {
            if (this.writePos * SIZE < this.transferStream.Length)
            {
                //prepare data
                ushort addr = (ushort)(this.writePos * SIZE);
                byte[] data = new byte[SIZE];
                // The buffer starts zeroed, so a short last block is still sent as SIZE bytes,
                // padded with zeros.
                this.transferStream.Read(data, 0, SIZE);

                // send data
                this.sendIdWrite = com.GetNextSendId();
                com.Send(new WriteEEProm(deviceAddr, addr, data, 3, this.sendIdWrite));
                this.writePos++;

                int value = progress.Value + this.progressStep;
                if (value > 100)
                {
                    value = 100;
                }
                setProgress(value);
            }
            else
            {
                this.sendIdReset = com.GetNextSendId();
                com.Send(new DeviceSystemReset(deviceAddr, 3, this.sendIdReset));
            }
        }

        #endregion Input & Output Handling

        #region Event handling

        /// <summary>
        /// A cancelled request for this device during a read or write ends it as "No connection";
        /// cancels for other devices, or while idle, are ignored.
        /// </summary>
        private void com_DataCanceled(object sender, DataCanceledEventArgs e)
        {
            if (this.transferInProgress && e.DeviceAddr == this.deviceAddr)
            {
                noConnection();
            }
        }

        /// <summary>
        /// Routes each reply by comparing its SendId with the stored ids, in this order. The write
        /// side loops through writeNext until the reset reply, and the read side runs through
        /// start, EEPROM header, file header, then data blocks.
        /// </summary>
        private void com_DataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data.SendId == this.sendIdSetEeprom)
            {
                this.writeNext();
            }
            else if (e.Data.SendId == this.sendIdWrite)
            {
                this.writeNext();
            }
            else if (e.Data.SendId == this.sendIdReset)
            {
                this.writeReady();
            }
            else if (e.Data.SendId == this.startReadBackSendId)
            {
                // Read start acknowledged: request the 16 header bytes at address 0, which hold
                // the start address.
                this.setProgress(3);
                this.startReadBackSendId = -1;
                this.readEeHeaderSendId = com.GetNextSendId();
                com.Send(new ReadEEProm(this.deviceAddr, 0, 16, 3, this.readEeHeaderSendId));
            }
            else if (e.Data.SendId == this.readEeHeaderSendId)
            {
                if (e.Data.Data.Length == 16)
                {
                    // Combined low byte first, so byte 9 is the high byte. Example: bytes 8 and 9
                    // of 0x20 and 0x01 give 0x0120 = 288. Zero and 0xFFFF are treated as no stored
                    // data.
                    this.startAddr = e.Data.Data[9] * 256 + e.Data.Data[8];
                    if (this.startAddr != 0xffff && this.startAddr != 0)
                    {
                        this.setProgress(7);
                        this.readFileHeaderSendId = com.GetNextSendId();
                        // Next, 16 bytes at that address hold the data length and the data
                        // address.
                        com.Send(new ReadEEProm(this.deviceAddr, this.startAddr, 16, 3, this.readFileHeaderSendId));
                    }
                    else
                    {
                        this.readBackFailed();
                    }
                }
                else
                {
                    // no valid header -> no data on remote
                    this.readBackFailed();
                }
            }
            else if (e.Data.SendId == this.readFileHeaderSendId)
            {
                if (e.Data.Data.Length == 16)
                {
                    // Length comes from bytes 2-3 and the data address from bytes 0-1, both low
                    // byte first; either being 0 or 0xFFFF fails the read.
                    this.length = e.Data.Data[3] * 256 + e.Data.Data[2];
                    this.startAddr = e.Data.Data[1] * 256 + e.Data.Data[0];
                    if (this.length != 0xffff && this.length > 0 && this.startAddr != 0xffff && this.startAddr > 0)
                    {
                        this.setProgress(10);
                        // The remaining 90 percent is shared among the full blocks, after the 10
                        // already shown. Example: length 300 gives 300 / 128 = 2 and 45 per reply;
                        // three replies push the bar past 100, where it is capped.
                        this.progressStep = 90 / Math.Max(1, length / SIZE);
                        this.addr = this.startAddr;
                        this.readBackStream = new MemoryStream();
                        this.readBackWriter = new BinaryWriter(this.readBackStream);
                        this.continueReadData();
                    }
                    else
                    {
                        // no valid header -> no data on remote
                        this.readBackFailed();
                    }
                }
                else
                {
                    // no valid header -> no data on remote
                    this.readBackFailed();
                }
            }
            else if (e.Data.SendId == this.readDataSendId)
            {
                // A reply shorter or longer than requested fails the whole read.
                if (e.Data.Data.Length == this.readCount)
                {
                    this.readBackWriter.Write(e.Data.Data);
                    int value = progress.Value + this.progressStep;
                    if (value > 100)
                    {
                        value = 100;
                    }
                    setProgress(value);

                    // length reaches 0 as soon as the request for the last block is sent, so this
                    // check ends the read on that block's reply.
                    if (this.length > 0)
                    {
                        continueReadData();
                    }
                    else
                    {
                        // Flushes the writer and rewinds, so ProjectLoadFile parses from the first
                        // byte.
                        this.readBackWriter.Flush();
                        this.readBackStream.Seek(0, SeekOrigin.Begin);
                        readFromStream();
                    }
                }
                else
                {
                    this.readBackFailed();
                }
            }
        }

        /// <summary>
        /// Requests the next block: SIZE bytes while at least SIZE remain, otherwise exactly the
        /// remainder, after which length is 0. Example: length 300 asks for 128, 128 and 44 bytes
        /// at startAddr, startAddr + 128 and startAddr + 256. With length 256, the second request
        /// reads a full 128 bytes and leaves length at 0.
        /// </summary>
        private void continueReadData()
        {
            this.readCount = SIZE;
            if (this.length - SIZE < 0)
            {
                this.readCount = this.length;
                this.length = 0;
            }
            else
            {
                this.length -= SIZE;
            }
            this.readDataSendId = com.GetNextSendId();
            com.Send(new ReadEEProm(this.deviceAddr, this.addr, this.readCount, 3, this.readDataSendId));
            this.addr += SIZE;
        }

        /// <summary>
        /// Parses the collected bytes like a project file and merges them into the switches the
        /// same way openFileDialog_FileOk does. A parse error ends as "No valid data" with the
        /// current setup untouched, because no switch is reset before parsing succeeds.
        /// </summary>
        private void readFromStream()
        {
            if (this.readBackStream == null)
            {
                return;
            }

            ProjectLoadFile pf = new ProjectLoadFile();

            // Generic exception catch in order to not crash the whole remote.
            try
            {
                pf.LoadFile(this.readBackStream);
            }
            catch
            {
                this.readBackFailed();
                return;
            }

            checkForNotSupportedFunctions(pf);

            foreach (RemoteSwitch remoteSwitch in remoteSwitchList)
            {
                remoteSwitch.Reset();
                foreach (LoadedRemoteSwitch loadedRemoteSwitch in pf.Buttons)
                {
                    if (loadedRemoteSwitch.RemoteSwitchId == remoteSwitch.RemoteSwitchId)
                    {
                        remoteSwitch.StartUpRead = loadedRemoteSwitch.StartUpRead;
                        remoteSwitch.Name = loadedRemoteSwitch.Name;
                        foreach (CmdFunctionData function in loadedRemoteSwitch.CmdList)
                        {
                            remoteSwitch.CmdList.Add(function);
                        }
                    }
                }
            }
            // Clears the read state before the controls are enabled again.
            this.readBackReset();
            readBackReady();
        }

        private delegate void UpdateDelegate();

        private delegate void ProgressDelegate(int value);

        /// <summary>
        /// When called off the UI thread, it re-posts itself with BeginInvoke and returns. The
        /// second run updates both grids, hides the bar, enables the form again and shows the
        /// warning link if a flag is set.
        /// </summary>
        private void readBackReady()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    UpdateDelegate update = new UpdateDelegate(this.readBackReady);
                    this.BeginInvoke(update, null);
                }
                else
                {
                    grid.Refresh();
                    updateCmdGrid();
                    progress.Visible = false;
                    splitMain.Enabled = true;
                    updateNotSupportedFunctions();
                    transferInProgress = false;
                }
            }
            catch
            {
                //window was closed
            }
        }

        /// <summary>
        /// Runs on the reset reply that ends a write: hides the bar and enables the form again,
        /// re-posting itself the same way as readBackReady.
        /// </summary>
        private void writeReady()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    UpdateDelegate update = new UpdateDelegate(this.writeReady);
                    this.BeginInvoke(update, null);
                }
                else
                {
                    progress.Visible = false;
                    splitMain.Enabled = true;
                    transferInProgress = false;
                }
            }
            catch
            {
                //window was closed
            }
        }

        /// <summary>
        /// Clears the read state at once, then shows "No valid data" and restores the controls on
        /// the UI thread. When re-posted, readBackReset runs a second time, which changes nothing
        /// further.
        /// </summary>
        private void readBackFailed()
        {
            this.readBackReset();
            try
            {
                if (this.InvokeRequired)
                {
                    UpdateDelegate update = new UpdateDelegate(this.readBackFailed);
                    this.BeginInvoke(update, null);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("No valid data");
                    grid.Refresh();
                    updateCmdGrid();
                    progress.Visible = false;
                    splitMain.Enabled = true;
                }
            }
            catch
            {
                //Read back canceled. Window was closed.
            }
        }

        /// <summary>
        /// Same as readBackFailed, with a "No connection" message. It also ends a write, since
        /// readBackReset clears transferInProgress, while the write-phase send ids are left as they
        /// are.
        /// </summary>
        private void noConnection()
        {
            this.readBackReset();
            try
            {
                if (this.InvokeRequired)
                {
                    UpdateDelegate update = new UpdateDelegate(this.noConnection);
                    this.BeginInvoke(update, null);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("No connection");
                    grid.Refresh();
                    updateCmdGrid();
                    progress.Visible = false;
                    splitMain.Enabled = true;
                }
            }
            catch
            {
                //Read back canceled. Window was closed.
            }
        }

        /// <summary>
        /// Callers cap the value at 100 before calling; off the UI thread, the value is passed
        /// along through BeginInvoke.
        /// </summary>
        private void setProgress(int value)
        {
            try
            {
                if (progress.InvokeRequired)
                {
                    ProgressDelegate update = new ProgressDelegate(this.setProgress);
                    this.BeginInvoke(update, value);
                }
                else
                {
                    progress.Value = value;
                }
            }
            catch
            {
                //Read back canceled. Window was closed.
            }
        }

        #endregion Event handling

        /// <summary>
        /// Detaches from com, so replies that arrive after closing no longer reach this form's
        /// handlers.
        /// </summary>
        private void EldaDorControlSetup_FormClosed(object sender, FormClosedEventArgs e)
        {
            com.DataReceived -= com_DataReceived;
            com.DataCanceled -= com_DataCanceled;
        }

        /// <summary>
        /// Names the unsupported kinds from the two flags; with neither flag set, clicking shows
        /// nothing.
        /// </summary>
        private void labelWarning_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string notSupportedFunctionsText = null;

            if (containsNotSupportedFunctionsRelais && containsNotSupportedFunctionsVolGroups)
            {
                notSupportedFunctionsText = "Relais and volume group";
            }
            else if (containsNotSupportedFunctionsRelais)
            {
                notSupportedFunctionsText = "Relais";
            }
            else if (containsNotSupportedFunctionsVolGroups)
            {
                notSupportedFunctionsText = "Volume group";
            }

            if (notSupportedFunctionsText != null)
            {
                MessageBox.Show(notSupportedFunctionsText + " functions are not supported and will be lost. Please use EldaDor control software to keep this configuration.", "Not supported functions.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Same as the context menu's Add new command &gt; Preset; the button is enabled only while
        /// a switch is selected.
        /// </summary>
        private void buttonAddPreset_Click(object sender, EventArgs e)
        {
            this.menuItemAddPreset_Click(sender, e);
        }

        /// <summary>
        /// Disposes the designer components when disposing explicitly, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: splitMain stacks the grid area above a button bar of fixed height, and
        /// splitCmd divides the grid area into the switch side and the command side that Load
        /// fills. Both file dialogs filter on *.frproj. The Close button's Cancel DialogResult
        /// closes the form when it is shown as a modal dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.splitCmd = new System.Windows.Forms.SplitContainer();
            this.buttonAddPreset = new System.Windows.Forms.Button();
            this.progress = new System.Windows.Forms.ProgressBar();
            this.labelWarning = new System.Windows.Forms.LinkLabel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonWrite = new System.Windows.Forms.Button();
            this.buttonRead = new System.Windows.Forms.Button();
            this.buttonFileSave = new System.Windows.Forms.Button();
            this.buttonFileLoad = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitCmd)).BeginInit();
            this.splitCmd.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            this.splitMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitMain.Location = new System.Drawing.Point(0, 0);
            this.splitMain.Name = "splitMain";
            this.splitMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.splitCmd);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.buttonAddPreset);
            this.splitMain.Panel2.Controls.Add(this.progress);
            this.splitMain.Panel2.Controls.Add(this.labelWarning);
            this.splitMain.Panel2.Controls.Add(this.buttonClose);
            this.splitMain.Panel2.Controls.Add(this.buttonWrite);
            this.splitMain.Panel2.Controls.Add(this.buttonRead);
            this.splitMain.Panel2.Controls.Add(this.buttonFileSave);
            this.splitMain.Panel2.Controls.Add(this.buttonFileLoad);
            this.splitMain.Size = new System.Drawing.Size(1004, 452);
            this.splitMain.SplitterDistance = 386;
            this.splitMain.TabIndex = 0;
            // 
            // splitCmd
            // 
            this.splitCmd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitCmd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitCmd.Location = new System.Drawing.Point(0, 0);
            this.splitCmd.Name = "splitCmd";
            this.splitCmd.Size = new System.Drawing.Size(1004, 386);
            this.splitCmd.SplitterDistance = 467;
            this.splitCmd.TabIndex = 0;
            // 
            // buttonAddPreset
            // 
            this.buttonAddPreset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddPreset.Location = new System.Drawing.Point(666, 26);
            this.buttonAddPreset.Name = "buttonAddPreset";
            this.buttonAddPreset.Size = new System.Drawing.Size(85, 23);
            this.buttonAddPreset.TabIndex = 7;
            this.buttonAddPreset.Text = "Add preset";
            this.buttonAddPreset.UseVisualStyleBackColor = true;
            this.buttonAddPreset.Click += new System.EventHandler(this.buttonAddPreset_Click);
            // 
            // progress
            // 
            this.progress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.progress.Location = new System.Drawing.Point(535, 26);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(125, 23);
            this.progress.TabIndex = 5;
            this.progress.Visible = false;
            // 
            // labelWarning
            // 
            this.labelWarning.AutoSize = true;
            this.labelWarning.LinkColor = System.Drawing.Color.Red;
            this.labelWarning.Location = new System.Drawing.Point(535, 31);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(44, 13);
            this.labelWarning.TabIndex = 6;
            this.labelWarning.TabStop = true;
            this.labelWarning.Text = "warning";
            this.labelWarning.Visible = false;
            this.labelWarning.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelWarning_LinkClicked);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(916, 26);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // buttonWrite
            // 
            this.buttonWrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonWrite.Location = new System.Drawing.Point(404, 26);
            this.buttonWrite.Name = "buttonWrite";
            this.buttonWrite.Size = new System.Drawing.Size(125, 23);
            this.buttonWrite.TabIndex = 3;
            this.buttonWrite.Text = "Write to device";
            this.buttonWrite.UseVisualStyleBackColor = true;
            this.buttonWrite.Click += new System.EventHandler(this.buttonWrite_Click);
            // 
            // buttonRead
            // 
            this.buttonRead.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRead.Location = new System.Drawing.Point(273, 26);
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.Size = new System.Drawing.Size(125, 23);
            this.buttonRead.TabIndex = 2;
            this.buttonRead.Text = "Read form device";
            this.buttonRead.UseVisualStyleBackColor = true;
            this.buttonRead.Click += new System.EventHandler(this.buttonRead_Click);
            // 
            // buttonFileSave
            // 
            this.buttonFileSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonFileSave.Location = new System.Drawing.Point(142, 26);
            this.buttonFileSave.Name = "buttonFileSave";
            this.buttonFileSave.Size = new System.Drawing.Size(125, 23);
            this.buttonFileSave.TabIndex = 1;
            this.buttonFileSave.Text = "Save to file";
            this.buttonFileSave.UseVisualStyleBackColor = true;
            this.buttonFileSave.Click += new System.EventHandler(this.buttonFileSave_Click);
            // 
            // buttonFileLoad
            // 
            this.buttonFileLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonFileLoad.Location = new System.Drawing.Point(11, 26);
            this.buttonFileLoad.Name = "buttonFileLoad";
            this.buttonFileLoad.Size = new System.Drawing.Size(125, 23);
            this.buttonFileLoad.TabIndex = 0;
            this.buttonFileLoad.Text = "Load from file";
            this.buttonFileLoad.UseVisualStyleBackColor = true;
            this.buttonFileLoad.Click += new System.EventHandler(this.buttonFileLoad_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Remote Project|*.frproj";
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "frproj";
            this.saveFileDialog.Filter = "Remote Project|*.frproj";
            this.saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
            // 
            // EldaDorControlSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1004, 452);
            this.Controls.Add(this.splitMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EldaDorControlSetup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EldaDor control setup";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EldaDorControlSetup_FormClosed);
            this.Load += new System.EventHandler(this.EldaDorControlSetup_Load);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitCmd)).EndInit();
            this.splitCmd.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
