/*
 * Builds the MasterPanel user interface and defines the Line parameter model that the interface
 * edits. InitControls creates the timer and calls initCom, then nests split containers: on the
 * left, a two-column parameter editor sits above the device list, and on the right the plot sits
 * above the frequency view. The editor's first column edits channel 1 of a line and the second
 * column edits channel 2, whose value controls start hidden. Most numeric fields share the same
 * key, focus, wheel and drag handlers, and the toggle controls share gainon_Click. Line holds
 * per-channel values, clamps them in its setter methods and writes each one into the dataList
 * entries that match by id, channel and function index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Calderix.Communication;
using Calderix.LineDataManager;
using Calderix.Communication.Types;

namespace Calderix.Focus
{
	/// <summary>
	/// This panel contains all IR relevant controls like buttons, images, tabcontrols, etc.
	/// </summary>
	public partial class MasterPanel : Panel
	{
		private void InitControls(CalderixCom com)
		{
			Color editcol = Color.White;
			// Rows are placed with a running offset oy: a label row adds my (23) to reach its edit
			// field, and a new group adds y (30); dy is added to every row and is 0 here.
			int dy = 0;
			int y=30;
			int my = 23;
			int oy = 10;
			this.com = com;
			// The timer gets a one-second interval and its Tick handler, but this method does not
			// start it.
			timer1 = new Timer();
			timer1.Interval = 1000;
			timer1.Tick += new EventHandler(timer1_Tick);
			initCom();
			Text = "Calderix Focus";
			ClientSize = new Size(600, 500);
			this.Resize += new EventHandler(MasterPanel_Resize);
			SplitContainer split = new SplitContainer();
			split.Parent = this;
			split.Dock = DockStyle.Fill;
			// FixedPanel.Panel1 keeps the left column at its width, starting at 230 pixels, when
			// the panel is resized; only the right side grows.
			split.FixedPanel = FixedPanel.Panel1;
			split.SplitterDistance = 230;
			// pane stacks the scrollable parameter editor above the device list, which is filled
			// into rp further down.
			SplitContainer pane = new SplitContainer();
			pane.Parent = split.Panel1;
			pane.Orientation = Orientation.Horizontal;
			pane.Dock = DockStyle.Fill;
			pane.SplitterDistance = 350+dy;
			pane.BorderStyle = BorderStyle.Fixed3D;
			pane.Panel1.AutoScroll = true;
			split.Resize += new EventHandler(split_Resize);
			split.BorderStyle = BorderStyle.Fixed3D;
			CustomPanel paneuser = new CustomPanel();
			paneuser.Parent = pane.Panel1;
			paneuser.Dock = DockStyle.Fill;
			paneuser.AutoScroll = true;
			
			// paneusersplit is not docked, so it can be taller than the visible area and scroll
			// inside paneuser; its height is later replaced by the final oy. Panel1 holds channel
			// 1 controls at x 15, and Panel2 holds channel 2 controls at x 0.
			SplitContainer paneusersplit = new SplitContainer();
			paneusersplit.Parent = paneuser;
			paneusersplit.Dock = DockStyle.None;
			paneusersplit.Width = 200;
			paneusersplit.Height = 800;
			paneusersplit.SplitterDistance = 100;
			
			initContextMenu();
			// A right click in either column goes to Paneluser_MouseClick.
			paneusersplit.Panel1.MouseClick += new MouseEventHandler(Paneluser_MouseClick);
			paneusersplit.Panel2.MouseClick += new MouseEventHandler(Paneluser_MouseClick);
			
			FLabel xlabel = new FLabel();	 	
			xlabel.Parent = paneusersplit.Panel1;
			xlabel.Text = "X-Pos (m)";
			xlabel.AutoSize = true;
			xlabel.Location = new Point(15, oy + dy);		
			
			FLabel ylabel = new FLabel();
			ylabel.Parent = paneusersplit.Panel2;
			ylabel.Text = "Z-Pos (m)";
			ylabel.AutoSize = true;
			ylabel.Location = new Point(0, oy + dy);
			
			// Trace with dy 0: labels at 10, position boxes at 33, frequency label at 63,
			// frequency field and UpSideDown at 86, angle label at 116, angle fields at 139, and
			// so on down to 484 after the speaker count row.
			oy += my;
			
			boxx.Parent = paneusersplit.Panel1;
			boxx.Location = new Point(15, oy + dy);
			boxx.Width = 50;
			boxx.Text="1,0";
			boxx.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			boxx.LostFocus += new EventHandler(boxx_LostFocus);
			
			boxy.Parent = paneusersplit.Panel2;
			boxy.Location = new Point(0, oy + dy);
			boxy.Width = 50;
			boxy.Text = "3,0";
			// boxy reuses the boxx handlers, as most numeric fields below do, so those handlers
			// receive the edited control as sender.
			boxy.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			boxy.LostFocus += new EventHandler(boxx_LostFocus);
			
			oy += y;
			FLabel frqlabel = new FLabel();
			frqlabel.Parent = paneusersplit.Panel1;
			frqlabel.Text = "Freq. (Hz)";
			frqlabel.AutoSize = true;
			frqlabel.Location = new Point(15, oy + dy);
			
			oy += my;
			
			frequenz.Parent = paneusersplit.Panel1;
			frequenz.Location = new Point(15, oy + dy);
			frequenz.Width=50;
			frequenz.Text="1500";
			// Besides typing, frequenz and the later value fields take wheel and click-drag input
			// through tilt_MouseWheel, EditField_MouseDown and EditField_MouseMove.
			frequenz.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			frequenz.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			frequenz.LostFocus += new EventHandler(boxx_LostFocus);
			frequenz.MouseDown += new MouseEventHandler(EditField_MouseDown);
			frequenz.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			bsplit.Parent = paneusersplit.Panel2;
			// bsplit is placed one group step (y) below the current row, while bupsidedown takes
			// the current row.
			bsplit.Location = new Point(0,oy+dy+y);
			bsplit.Width = 50;
			bsplit.AutoSize = true;
			bsplit.ForeColor = editcol;
			bsplit.Text = "Split";
			bsplit.Click += new EventHandler(bsplit_Click);
			
			bupsidedown.Parent = paneusersplit.Panel2;
			bupsidedown.Location = new Point(0,oy+dy);
			bupsidedown.Width = 50;
			bupsidedown.AutoSize = true;
			bupsidedown.ForeColor = editcol;
			bupsidedown.Text = "UpSideDown";
			// UpSideDown and every beam, highpass and optimize toggle click into gainon_Click,
			// which gets the clicked control as sender.
			bupsidedown.Click += new EventHandler(gainon_Click);
			
			lbldelayoffset.Parent = paneusersplit.Panel2;
			lbldelayoffset.Text = "Delay Offset (ms)";
			lbldelayoffset.AutoSize = false;
			lbldelayoffset.Location = new Point(0,oy+dy+y);
			
			oy += y;
			FLabel winkellabel = new FLabel();
			winkellabel.Parent = paneusersplit.Panel1;
			winkellabel.Text = "Angle (°)";
			winkellabel.Location = new Point(15, oy + dy);
			
			oy += my;
			
			tilt.Parent = paneusersplit.Panel1;
			tilt.Location = new Point(15, oy + dy);
			tilt.Width=50;
			tilt.BorderStyle = BorderStyle.Fixed3D;
			tilt.Text = "0.0";
			tilt.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			tilt.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			tilt.LostFocus += new EventHandler(boxx_LostFocus);
			tilt.MouseDown += new MouseEventHandler(EditField_MouseDown);
			tilt.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			// tilt2 and the channel 2 value controls that follow start hidden, while delayoffset
			// in the same row starts visible; SetSplitView(false) runs at the end, after all of
			// them exist.
			tilt2.Parent = paneusersplit.Panel2;
			tilt2.Location = new Point(0, oy + dy);
			tilt2.Width=50;
			tilt2.BorderStyle = BorderStyle.Fixed3D;
			tilt2.Text = "0,0";
			tilt2.Visible=false;
			tilt2.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			tilt2.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			tilt2.LostFocus += new EventHandler(boxx_LostFocus);
			tilt2.MouseDown += new MouseEventHandler(EditField_MouseDown);
			tilt2.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			delayoffset.Parent = paneusersplit.Panel2;
			delayoffset.Location = new Point(0, oy + dy);
			delayoffset.Width=50;
			delayoffset.BorderStyle = BorderStyle.Fixed3D;
			delayoffset.Text = "0,0";
			delayoffset.Visible=true;
			delayoffset.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			delayoffset.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			delayoffset.LostFocus += new EventHandler(boxx_LostFocus);
			delayoffset.MouseDown += new MouseEventHandler(EditField_MouseDown);
			delayoffset.MouseMove += new MouseEventHandler(EditField_MouseMove);
			

			oy+=y;
			beamon.Parent = paneusersplit.Panel1;
			beamon.Location = new Point(15, oy + dy);
			beamon.Width=50;
			beamon.AutoSize=true;
			beamon.ForeColor = editcol;
			beamon.Text = "Beam (°)";
			beamon.Click += new EventHandler(gainon_Click);
			
			beamon2.Parent = paneusersplit.Panel2;
			beamon2.Location = new Point(0, oy + dy);
			beamon2.Width=50;
			beamon2.AutoSize=true;
			beamon2.Checked=false;
			beamon2.ForeColor = editcol;
			beamon2.Text = "Beam (°)";
			beamon2.Visible=false;
			beamon2.Click += new EventHandler(gainon_Click);
			
			oy += my;
			beam.Parent = paneusersplit.Panel1;
			beam.Location = new Point(15, oy + dy);
			beam.Width=50;
			beam.Text = "0";
			beam.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			beam.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			beam.LostFocus += new EventHandler(boxx_LostFocus);
			beam.MouseDown += new MouseEventHandler(EditField_MouseDown);
			beam.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			beam2.Parent = paneusersplit.Panel2;
			beam2.Location = new Point(0, oy + dy);
			beam2.Width=50;
			beam2.Text = "0";
			beam2.Visible=false;
			beam2.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			beam2.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			beam2.LostFocus += new EventHandler(boxx_LostFocus);
			beam2.MouseDown += new MouseEventHandler(EditField_MouseDown);
			beam2.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			oy += y;
			
			hpon.Parent = paneusersplit.Panel1;
			hpon.Location = new Point(15, oy + dy);
			hpon.Width=50;
			hpon.AutoSize=true;
			hpon.ForeColor = editcol;
			hpon.Text = "Highpass (Hz)";
			hpon.Click += new EventHandler(gainon_Click);
			
			hpon2.Parent = paneusersplit.Panel2;
			hpon2.Location = new Point(0, oy + dy);
			hpon2.Width=50;
			hpon2.AutoSize=true;
			hpon2.Checked=false;
			hpon2.ForeColor = editcol;
			hpon2.Text = "Highpass (Hz)";
			hpon2.Visible=false;
			hpon2.Click += new EventHandler(gainon_Click);
			
			oy += my;
			hp.Parent = paneusersplit.Panel1;
			hp.Location = new Point(15, oy + dy);
			hp.Width=50;
			hp.Text = "2000";
			hp.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			hp.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			hp.LostFocus += new EventHandler(boxx_LostFocus);
			hp.MouseDown += new MouseEventHandler(EditField_MouseDown);
			hp.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			hp2.Parent = paneusersplit.Panel2;
			hp2.Location = new Point(0, oy + dy);
			hp2.Width=50;
			hp2.Text = "2000";
			hp2.Visible=false;
			hp2.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			hp2.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			hp2.LostFocus += new EventHandler(boxx_LostFocus);
			hp2.MouseDown += new MouseEventHandler(EditField_MouseDown);
			hp2.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			oy += y;
			
			FLabel headlabel = new FLabel();
			headlabel.Parent = paneusersplit.Panel1;
			headlabel.Location = new Point(15, oy + dy);
			headlabel.Text = "Side Lobes:";
			headlabel.AutoSize = true;
			// The header row advances by my-3 (20) instead of my, so the Optimize boxes land at
			// 295 rather than 298.
			oy += my-3;
			
			bhwon.Parent = paneusersplit.Panel1;
			bhwon.Location = new Point(15, oy + dy);
			bhwon.AutoSize = true;
			bhwon.Text = "Optimize";
			bhwon.ForeColor = editcol;
			// Optimize starts checked in both columns, matching Line's bhw1 and bhw2 defaults of
			// true.
			bhwon.Checked = true;
			bhwon.Click += new EventHandler(gainon_Click);
			
			bhwon2.Parent = paneusersplit.Panel2;
			bhwon2.Location = new Point(0, oy + dy);
			bhwon2.AutoSize = true;
			bhwon2.Text = "Optimize";
			bhwon2.ForeColor = editcol;
			bhwon2.Checked = true;
			bhwon2.Visible=false;
			bhwon2.Click += new EventHandler(gainon_Click);
			
			oy+=y;
			
			FLabel centerlabel = new FLabel();
			centerlabel.Parent = paneusersplit.Panel1;
			centerlabel.Text = "Center (%)";
			centerlabel.Location = new Point(15, oy + dy);
			
			oy += my;
			beamcenter1.Parent = paneusersplit.Panel1;
			beamcenter1.Location = new Point(15, oy + dy);
			beamcenter1.Width = 50;
			beamcenter1.Text = "50";
			beamcenter1.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			beamcenter1.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			beamcenter1.LostFocus += new EventHandler(boxx_LostFocus);
			beamcenter1.MouseDown += new MouseEventHandler(EditField_MouseDown);
			beamcenter1.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			beamcenter2.Parent = paneusersplit.Panel2;
			beamcenter2.Location = new Point(0, oy + dy);
			beamcenter2.Width = 50;
			beamcenter2.Text = "50";
			beamcenter2.Visible=false;
			beamcenter2.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			beamcenter2.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			beamcenter2.LostFocus += new EventHandler(boxx_LostFocus);
			beamcenter2.MouseDown += new MouseEventHandler(EditField_MouseDown);
			beamcenter2.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			oy += y;
			FLabel dbgainlabel = new FLabel();
			dbgainlabel.Parent = paneusersplit.Panel1;
			dbgainlabel.Text = "Gain (dB)";
			dbgainlabel.AutoSize = true;
			dbgainlabel.Location = new Point(15, oy + dy);
			
			oy += my;
			gain.Parent = paneusersplit.Panel1;
			gain.Location = new Point(15, oy + dy);
			gain.Width=50;
			gain.Text = "0,0";
			gain.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			gain.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			gain.LostFocus += new EventHandler(boxx_LostFocus);
			gain.MouseDown += new MouseEventHandler(EditField_MouseDown);
			gain.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			gain2.Parent = paneusersplit.Panel2;
			gain2.Location = new Point(0, oy + dy);
			gain2.Width = 50;
			gain2.Text = "0,0";
			gain2.Visible=false;
			gain2.MouseWheel += new MouseEventHandler(tilt_MouseWheel);
			gain2.KeyPress += new KeyPressEventHandler(boxx_KeyPress);
			gain2.LostFocus += new EventHandler(boxx_LostFocus);
			gain2.MouseDown += new MouseEventHandler(EditField_MouseDown);
			gain2.MouseMove += new MouseEventHandler(EditField_MouseMove);
			
			oy += y;		
			FLabel spklabel = new FLabel();
			spklabel.Parent = paneusersplit.Panel1;
			spklabel.Text = "Spk Count";
			spklabel.AutoSize = true;
			spklabel.Location = new Point(15, oy + dy);
			
			lblarraydistance.Parent = paneusersplit.Panel2;
			lblarraydistance.Text = "Distance";
			lblarraydistance.AutoSize = true;
			lblarraydistance.Location = new Point(0, oy + dy);
			
			oy += my;
			
			spkcount.Parent = paneusersplit.Panel1;
			spkcount.Location = new Point(15, oy + dy);
			spkcount.Width = 50;
			spkcount.Items.Add("2");
			spkcount.Items.Add("4");
			spkcount.Items.Add("8");
			spkcount.Items.Add("16");
			spkcount.Items.Add("24");
			spkcount.Items.Add("32");
			// Index 2 selects "8", matching Line.spkcount's default. It is set before
			// SelectedIndexChanged is subscribed, so spkcount_SelectedIndexChanged does not run
			// for this initial value; the list stays disabled.
			spkcount.SelectedIndex = 2;
			spkcount.Enabled=false;
			spkcount.SelectedIndexChanged += new EventHandler(spkcount_SelectedIndexChanged);
			
			tbarraydistance.Parent = paneusersplit.Panel2;
			tbarraydistance.Location = new Point(0, oy+dy);
			tbarraydistance.Width=50;
			tbarraydistance.Text = "1.2";
			tbarraydistance.Visible=false;
			
			oy += y;
			
			// Final height is 484 with dy 0; the hidden lblmaxt is placed at that same offset.
			paneusersplit.Height=oy;
			
			lblmaxt.Parent = paneusersplit.Panel1;
			lblmaxt.Text = "maxt";
			lblmaxt.AutoSize = true;
			lblmaxt.Location = new Point(15, oy + dy);
			lblmaxt.Visible = false;
			
			// bMenu is created hidden; its click goes to bMenu_Click, and the cMenu entries added
			// below are handled in cMenu_ItemClicked.
			bMenu = new Button();
			bMenu.Visible = false;
            bMenu.Parent = paneusersplit.Panel1;
            bMenu.Text = "Setup";
            bMenu.Width=60;
            bMenu.Location = new Point(15, 20);
            bMenu.BackColor = SystemColors.ButtonFace;
            bMenu.Click += new EventHandler(bMenu_Click);
		
			cMenu.Items.Add("Load Configuration");
            cMenu.Items.Add("Save Configuration");
            cMenu.Items.Add("-");
            cMenu.Items.Add("Load Line");
            cMenu.ItemClicked+=new ToolStripItemClickedEventHandler(cMenu_ItemClicked);

            splitdraw.Parent=split.Panel2;
            splitdraw.Dock = DockStyle.Fill;
            splitdraw.Orientation = Orientation.Horizontal;
            splitdraw.BorderStyle = BorderStyle.Fixed3D;
            // The splitter goes to half of splitdraw's height as it stands when this line runs,
            // before the form has laid out.
            splitdraw.SplitterDistance = (int) (splitdraw.Height*0.5);
            
			// MasterPanel_Resize is attached to both the panel and the plot pane, so a size change
			// in either one reaches it.
			splitdraw.Panel1.Resize+=new EventHandler(MasterPanel_Resize);
            
            MyBox.frqdraw.Parent = splitdraw.Panel2;
            MyBox.frqdraw.Dock = DockStyle.Fill;
            
            MyBox.bild.Parent = splitdraw.Panel1;
            MyBox.bild.Dock=DockStyle.Fill;
 			
            // The legend lives in the plot's right y axis with a fixed scale of 80 to 100 in mode
            // 1 and its x axis, progress bar and box picture hidden. calculate_legende runs before
            // Invalidate, so the repaint shows the computed legend.
            MyBox.legende.Parent = MyBox.bild.yaxisright;
            MyBox.legende.Width=160;
            MyBox.legende.Height=200;
            MyBox.legende.yaxis.yaxismode=1;
            MyBox.legende.yaxis.yaxismax=100;
            MyBox.legende.yaxis.yaxismin=80;
            MyBox.legende.xaxis.Visible=false;
            MyBox.legende.progressbar.Visible=false;
			MyBox.legende.boxpic.Visible=false;
            
            MyBox.calculate_legende();
            
            MyBox.legende.Invalidate();
            
            // legende_MouseUp serves both mouse-up on the legend's y axis and the wheel on the
            // legend, since both events use MouseEventHandler.
            MyBox.legende.yaxis.MouseUp+=new MouseEventHandler(legende_MouseUp);
            MyBox.legende.MouseWheel+=new MouseEventHandler(legende_MouseUp);
            
            Panel rp = new Panel();
            rp.Parent = pane.Panel2;
            rp.Dock = DockStyle.Fill;
            
            devicelist.panel.Parent = rp;
            devicelist.Visible = true;
            
			devicelist.Selected+=new IdSelectEventHandler(devicelist_Selected);
			devicelist.CMenu+=new ContextMenuEventHandler(devicelist_CMenu);
			
            
            OpenFileDialog ofd = new OpenFileDialog();
            SaveFileDialog sfd = new SaveFileDialog();
			
			// An offline demo entry is registered as device 0 with version bytes 2,4,0, and a
			// matching LineDataSet is added to LinedataList.
			byte[] dummyversion = {2,4,0};
			AddDevice(0,"Focus  "," Demo ",dummyversion,false);
			
			LineDataSet ld = new LineDataSet();
			ld.name = "Offline Demo";
			ld.devicetype = "LF-220";
			ld.fwversion = dummyversion;
			LinedataList.Add(ld);	
			
			// This loop clears the status for ids 0 to 255, so idstatus needs at least 256 slots.
			// It runs before SetDeviceStatus(0,2) so that the demo device's status is not wiped.
			for (int i=0;i<=255;i++)
			{
				idstatus[i]=0;
			}
			
			SetDeviceStatus(0,2);
			
			ReadbackDataChanged+=new ValueChangeEventHandler(MasterPanel_ReadbackDataChanged);
			
			// calc_enable is switched on only after every control and the demo entry exist.
			MyBox.calc_enable=true;
            
			SetSplitView(false);
		}
		
		
		//***************************************************************************************************
		
		void devicelist_CMenu (object sender, ContextMenuEventArgs e)
		{
			// Opens mnu at the position carried by the device list event, relative to
			// devicelist.panel.
			mnu.Show(devicelist.panel,e.Pos.X,e.Pos.Y);
			
		}
		
		void Paneluser_MouseClick(object sender, MouseEventArgs e)
		{
			// Only the right button opens mnu. The sender is one of paneusersplit's
			// SplitterPanels, which derive from Panel, so the cast holds for the subscribers wired
			// above.
			if (e.Button.Equals(MouseButtons.Right))
            {
                mnu.Show((Panel)sender,new Point(e.X,e.Y));
            }
		}
		
		#region clases
		
		public partial class Line
		{
			
			/// <summary>
			/// Fields ending in 1 belong to channel 1 and those ending in 2 to channel 2;
			/// DataListRefresh shows the function index each one is written under.
			/// </summary>
			public double positionx=1;
			public double positiony=3;
			public double positionz=2;
			public double angle1;
			public double angle2;	
			public double beam1;
			public double beam2;
			public double hipass1=2000d;
			public double hipass2=2000d;
			public double gain1;
			public double gain2;
			public bool slf1;
			public bool slf2;
			public bool bhw1 = true;
			public bool bhw2 = true;
			public bool beamon1;
			public bool beamon2;
			public bool hpon1;
			public bool hpon2;
			public bool beamspliton;
			public bool upsidedown;
			public int center1=50;
			public int center2=50;
			public int spkcount = 8;
			public double delayoffset;
			public double frequency=1800d;
			public bool controls_enabled = true;
			public string DeviceName = "";
			public string Version = "1.0";
			public byte[] firmwareversion={2,4,0};
			public double arraydistance = 1.0d;
			public bool allchanged;
			public bool SpkReadbackStatus;
			public int BoxId;
			public bool refreshrequest;
			public double splitpregain;
			
			/// <summary>
			/// The setters raise this without a null check, so a handler must be attached before
			/// any setter changes a value.
			/// </summary>
			public event ValueChangeEventHandler ValueChanged;
			
			/// <summary>
			/// The first loop of DataListUpdate casts every entry to LineFocusParameters, so the
			/// list must hold only that type.
			/// </summary>
			public List<DataType> dataList = new List<DataType>();
			
			/// <summary>
			/// Maps a stack id (idstack) to speaker addresses (idspk); DataListUpdate uses it to
			/// copy a stack's value to each mapped speaker entry.
			/// </summary>
			private List<IdMap> SpkList;
			
			public Line(List<IdMap> spkList)
			{
				this.SpkList=spkList;
			}	
			
			/// <summary>
			/// Writes value and flags into each entry matching id, channel and index, then into
			/// entries of each speaker mapped to id. Returns 0 if any entry matched, else -1.
			/// Example: id 5 with pairs (5,12) and (5,13) updates entries with VirtualId 5 and
			/// entries with DeviceAddr 12 or 13.
			/// </summary>
			public int DataListUpdate(int id, int channel, int index, double value, byte flags, int nochange)
			{
				int res=-1;
				foreach(DataType item in dataList)
				{
					if (((LineFocusParameters)item).VirtualId==id)
					if (item.Channel==channel)
					if (item.FunctionIndex==index)
					if ((LineFocusParameters)item != null)
					{
						((LineFocusParameters)item).Value = value;
						((LineFocusParameters)item).Flags = flags;
						// Changed is set, then cleared again when nochange is 1 or the index is
						// above 10, so frequency (11) and array distance (12) never stay marked
						// Changed.
						item.Changed = true;
						if (nochange==1) item.Changed = false;
						if (item.FunctionIndex>10) item.Changed=false;
						res=0;
					}
				}
				//boxes in line
				foreach(IdMap item in SpkList)
				{
					// Only mappings whose stack id equals id reach the inner loop, and matches
					// there go by DeviceAddr instead of VirtualId.
					if (item.idstack==id)
					foreach(DataType item2 in dataList)
					{
						if (item2.DeviceAddr == item.idspk)
						if (item2.Channel==channel)
						if (item2.FunctionIndex==index)
						if ((LineFocusParameters)item2 != null)
						{
							((LineFocusParameters)item2).Value = value;
							((LineFocusParameters)item2).Flags = flags;
							item2.Changed = true;
							if (nochange==1) item2.Changed = false;
							if (item2.FunctionIndex>10) item2.Changed=false;
							res=0;
						}
					}
				}
				return res;
			}
			
			public void DataListRefresh(Line l, int nochange)
			{
				byte flags=0;
				// Rewrites every value of this line into dataList under BoxId; with nochange 1,
				// the entries take the values without being marked Changed.
				DataListUpdate(this.BoxId, 1, 1, positionx,0, nochange);
				DataListUpdate(this.BoxId, 1, 2, positiony,0, nochange);
				DataListUpdate(this.BoxId, 1, 3, positionz,0, nochange);
				DataListUpdate(this.BoxId, 1, 4, angle1,0, nochange);
				
				//beam1
				if (beamon1) { flags=1;}
				// Beam flags: bit 0 is beam on, bit 1 is side lobe optimize. Off/off gives 0, on
				// only gives 1, optimize only gives 2, both give 3, the same values Beam1 and
				// Beam2 build with flags+=2. Beam 1 adds 4 when upside down, as Beam1 does.
				if (bhw1)
				{ if (flags==1) { flags=3;}
				else {flags=2; }
				}
				// Example: with beamon1, bhw1 and upsidedown all set, flags go 1, then 3, then 7.
				if (upsidedown) {flags+=4;}
				DataListUpdate(this.BoxId, 1, 5, beam1, flags, nochange);
				// The highpass flag follows hpon1, so switching the filter off keeps the cutoff in
				// the entry with flag 0.
				DataListUpdate(this.BoxId, 1, 6, hipass1, (byte)(hpon1 ? 1 : 0), nochange);
				DataListUpdate(this.BoxId, 1, 7, gain1,0, nochange);
				DataListUpdate(this.BoxId, 1, 8, center1,1, nochange);
				DataListUpdate(this.BoxId, 1, 9, delayoffset,0, nochange);
				DataListUpdate(this.BoxId, 1, 11, frequency, 0, nochange);
				DataListUpdate(this.BoxId, 1, 12, arraydistance, 0, nochange);
				
				flags=0;
				// The channel 2 angle flag is 1 while beamspliton is set; Angle2 builds the same
				// flag.
				if (beamspliton) {flags=1;}
				DataListUpdate(this.BoxId, 2, 4, angle2, flags, nochange);
				//beam2
				flags=0;
				if (beamon2) { flags=1;}
				if (bhw2)
				{ if (flags==1) { flags=3;}
				else {flags=2;}
				}
				// Channel 2 beam flags never include the upside-down bit.
				DataListUpdate(this.BoxId, 2, 5, beam2, flags, nochange);
				DataListUpdate(this.BoxId, 2, 6, hipass2, (byte)(hpon2 ? 1 : 0), nochange);
				DataListUpdate(this.BoxId, 2, 7, gain2,0, nochange);
				DataListUpdate(this.BoxId, 2, 8, center2,1, nochange);
			}
			
			/// <summary>
			/// Writes ln's channel 1 beam settings under ln.BoxId into this line's dataList, not
			/// this line's own values. Positions, highpass and frequency are left out, and the beam
			/// flag has no upside-down bit.
			/// </summary>
			public void DataListRefreshBassArray(Line ln, int nochange)
			{
				byte flags=0;
				int c = ln.BoxId;
				
				DataListUpdate(c, 1, 4, ln.angle1, 0, nochange);
				
				//beam1
				if (ln.beamon1) { flags=1;}
				if (ln.bhw1)
				{ if (flags==1) { flags=3;}
				else {flags=2;}}
				DataListUpdate(c, 1, 5, ln.beam1, flags, nochange);
				DataListUpdate(c, 1, 7, ln.gain1,0, nochange);
				DataListUpdate(c, 1, 8, ln.center1,1, nochange);
				DataListUpdate(c, 1, 9, ln.delayoffset,0, nochange);
				DataListUpdate(c, 1, 12, ln.arraydistance, 0, nochange);
		
			}
			
			//functions for DataListUpdate
			public double PositionX(double value)
			{
	 			// Each setter stores the value only when it differs and writes it with nochange 0
	 			// so the entry is marked Changed. It then raises ValueChanged and returns the
	 			// stored value to the caller.
	 			if (value!=positionx)
				{
					positionx=(double)value;
					DataListUpdate(this.BoxId, 1, 1, positionx, 0, 0);
					
					ValueChanged();
				}
 				return positionx;
			}
			
			public double PositionY(double value)
			{
	 			if (value!=positiony)
				{
					positiony=(double)value;
					DataListUpdate(this.BoxId, 1, 2, positiony,0, 0);
					
					ValueChanged();
				}
 				return positiony;
			}
			
			public double PositionZ(double value)
			{
	 			if (value!=positionz)
				{
					positionz=(double)value;
					DataListUpdate(this.BoxId, 1, 3, positionz,0, 0);
					
					ValueChanged();
				}
 				return positionz;
			}
			
			public double Angle1(double value)
			{
	 			if (value!=angle1)
				{
					angle1 = value;
					// Clamping comes after the comparison: with angle1 at 40, a value of 55 passes
					// the test, stores 40 again and still raises ValueChanged. The return value is
					// the clamped angle, so -50 gives -40.
					if (angle1>40) angle1=40;
					if (angle1<-40) angle1=-40;
					DataListUpdate(this.BoxId, 1, 4, angle1,0, 0);
					
					ValueChanged();
				}
 				return angle1;
			}
			
			public double Angle2(double value)
			{
	 			if (value!=angle2)
				{
					angle2=value;
					if (angle2>40) angle2=40;
					if (angle2<-40) angle2=-40;
					byte flags=0;
					// Flag 1 carries the split state, as DataListRefresh writes it for channel 2.
					if (beamspliton) {flags=1;}
					
					DataListUpdate(this.BoxId, 2, 4, angle2, flags, 0);
					
					ValueChanged();
				}
 				return angle2;
			}
	 		
	 		public double Beam1(double value)
			{
	 			if (value!=beam1)
				{
					beam1=value;
					// The beam angle is held between -90 and 90.
					if (beam1>90) beam1=90;
					if (beam1<-90) beam1=-90;
					byte flags=0;
					if (beamon1) { flags=1;}
					// Gives the same flag values as DataListRefresh, upside-down bit included.
					if (bhw1) {flags+=2;}
					if (upsidedown) {flags+=4;}
					DataListUpdate(this.BoxId, 1, 5, beam1, flags, 0);
					
					// The entry is updated even while the beam is off, but ValueChanged is raised
					// only while beamon1 is set.
					if (beamon1)
					{
						ValueChanged();
					}
				}
 				return beam1;
			}
	 		
	 		public double Beam2(double value)
			{
	 			if (value!=beam2)
				{
					beam2=value;
					if (beam2>90) beam2=90;
					if (beam2<-90) beam2=-90;
					byte flags=0;
					if (beamon2) { flags=1;}
					if (bhw2) {flags+=2;}
					DataListUpdate(this.BoxId, 2, 5, beam2, flags, 0);
					
					// As in Beam1, the channel 2 entry always changes, and ValueChanged fires only
					// while beamon2 is set.
					if (beamon2)
					{
						ValueChanged();
					}
				}
 				return beam2;
			}
	 		
	 		public double Hipass1(double value)
			{
	 			if (value!=hipass1)
				{
					hipass1=value;
					// The cutoff is held between 10 and 10000 Hz, so 5 becomes 10 and 12000
					// becomes 10000.
					if (hipass1<10.0d) hipass1=10.0d;
					if (hipass1>10000d) hipass1=10000d;
					
					byte flags=0;
					if (hpon1) { flags=1;}
					
					DataListUpdate(this.BoxId, 1, 6, hipass1, flags, 0);
					
					// The entry changes regardless of the switch, but ValueChanged fires only
					// while hpon1 is set.
					if (hpon1)
					{
						ValueChanged();
					}
				}
 				return hipass1;
			}
			
		}
		#endregion
	}
}
