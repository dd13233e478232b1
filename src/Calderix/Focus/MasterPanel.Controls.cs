/*
 * Part of the MasterPanel control that ties its text boxes and check boxes to the setup held by
 * MyBox. A mouse-wheel event on an input box parses that box's text, steps and clamps the value,
 * passes it to the matching setup method and writes back what that method returns, then flags the
 * line data for sending. Loading a setup from a file or a stream fills MyBox.setup and records it
 * with StoreDataToList. ControlsUpdate then copies the setup values back into the controls and
 * picks the array or split view. Text parsing goes through rangecheck, which relies on the
 * dot-decimal provider that initProvider configures.
 */
using System;
using System.Collections.Generic;
using Calderix.Communication;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

namespace Calderix.Focus
{
public partial class MasterPanel : Panel
	{
		/// <summary>
		/// When the panel becomes visible, calculation is turned on in MyBox; hiding the panel
		/// leaves calc_enable as it was.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if ( this.Visible )
			{
				MyBox.calc_enable = true;
			}
		}

		private ContextMenuStrip mnu = new ContextMenuStrip();
		
		MemoryStream strmbuffer = new MemoryStream();

		List<IdMap> SpkList = new List<IdMap>();

		int virtualoffset = 1000;

		private event ValueChangeEventHandler ReadbackDataChanged;

		private SendIdHelper idList = new SendIdHelper();

		/// <summary>
		/// Shared number format used to parse and print wheel-edited values; initProvider sets its
		/// decimal separator to a dot.
		/// </summary>
		NumberFormatInfo provider = new NumberFormatInfo();
		SplitContainer splitdraw = new SplitContainer();

		Label lblmaxt = new Label();
		Label lblsplval = new Label();
		Label lblxval = new Label();
		Label lblyval = new Label();
		TextBox tilt = new TextBox();
		TextBox tilt2 = new TextBox();
		TextBox frequenz = new TextBox();

		TextBox beam = new TextBox();
		TextBox beam2 = new TextBox();
		TextBox hp = new TextBox();
		TextBox hp2 = new TextBox();
		TextBox gain = new TextBox();
		TextBox gain2 = new TextBox();

		CheckBox beamon = new CheckBox();
		CheckBox gainon = new CheckBox();
		CheckBox bhwon = new CheckBox();
		CheckBox hpon = new CheckBox();
	
		CheckBox beamon2 = new CheckBox();
		CheckBox gainon2 = new CheckBox();

		TextBox beamcenter1 = new TextBox();
		TextBox beamcenter2 = new TextBox();
		CheckBox bhwon2 = new CheckBox();
		CheckBox hpon2 = new CheckBox();
		CheckBox bsplit = new CheckBox();
		CheckBox bupsidedown = new CheckBox();

		TextBox boxx = new TextBox();
		TextBox boxy = new TextBox();
		ComboBox spkcount = new ComboBox();
		CheckBox portact = new CheckBox();
		FLabel lbldelayoffset = new FLabel();
		TextBox delayoffset = new TextBox();

		FLabel lblarraydistance = new FLabel();
		TextBox tbarraydistance = new TextBox();

		int [] idstatus = new int[5000];

		ContextMenuStrip cMenu = new ContextMenuStrip();

		List<Calderix.LineDataManager.LineDataSet> LinedataList = new List<Calderix.LineDataManager.LineDataSet>();
		/// <summary>
		/// One readback list per index from 0 to 255; the constructor fills every slot, so lookups
		/// in that range never meet a null list.
		/// </summary>
		List<Readback>[] ReadbackList = new List<Readback>[256];

		FocusLineDeviceList devicelist = new FocusLineDeviceList();

		public MasterPanel( CalderixCom com )
		{
			for ( int i = 0; i < 256; i++ )
			{
				ReadbackList[i] = new List<Readback>();
			}

			// MyBox is built around SpkList before InitControls runs, so the controls created
			// there can already reach MyBox and its setup.
			MyBox = new BoxArray(SpkList);
			InitControls( com );
		}

		/// <summary>
		/// Handles wheel events for the numeric input boxes by comparing the sender with each
		/// field, so only the block for the matching box runs. Each block reads the current text,
		/// steps it by one notch (Delta above zero steps up), clamps it and shows the value the
		/// setup method returns.
		/// </summary>
		private void tilt_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bool changed = false;
			// The send flag is set on every wheel event, whichever box raised it.
			MyBox.myline.LineDaten.sendenable = true;

			if ( sender.Equals( tilt ) )
			{
				CheckTextToValue chk = rangecheck( tilt.Text, 0 );
				// If the tilt text does not parse, the box is left unchanged and changed stays
				// false.
				if ( chk.valid )
				{
					// Truncates toward zero onto the half-degree grid before stepping. For
					// example, 3.7 becomes 3.5 and one notch up gives 4.0, while -3.7 becomes -3.5
					// and one notch down gives -4.0. The result is then held between -40 and 40.
					double angle = 0.5 * (int)( 2.0 * chk.value );
					angle += ( e.Delta > 0 ) ? 0.5 : -0.5;
					if ( angle > 40.0 ) angle = 40.0;
					if ( angle < -40.0 ) angle = -40.0;
					tilt.Text = Convert.ToString( MyBox.setup.Angle1( angle ), provider );
					changed = true;
				}
			}

			if ( sender.Equals( frequenz ) )
			{
				// Frequency is parsed as a whole number, so text like "12.5" or empty text fails
				// and yields 0; a downward notch from 0 then lands on the 20 floor.
				double freq = rangecheck( frequenz.Text, 1 ).value;
				if ( e.Delta < 0 )
				{
					// Each step is 10 percent of the current value, so 1000 goes to 900 down or
					// 1100 up. The value is held between 20 and 10000 and shown truncated to an
					// integer.
					freq *= 0.9;
					if ( freq < 20.0 ) freq = 20.0;
				}
				else
				{
					freq *= 1.1;
					if ( freq > 10000.0 ) freq = 10000.0;
				}
				frequenz.Text = Convert.ToString( (int)MyBox.setup.Frequenz( freq ), provider );
			}

			if ( sender.Equals( beam ) )
			{
				CheckTextToValue chk = rangecheck( beam.Text, 0 );
				double beamval = chk.valid ? chk.value : 0.0;
				beamval += ( e.Delta > 0 ) ? 1.0 : -1.0;
				if ( beamval > 90.0 ) beamval = 90.0;
				if ( beamval < -90.0 ) beamval = -90.0;
				beam.Text = Convert.ToString( MyBox.setup.Beam1( beamval ), provider );

				CheckTextToValue tiltchk = rangecheck( tilt.Text, 0 );
				double angle = tiltchk.valid ? tiltchk.value : 0.0;
				changed = true;
				// After the beam change, the current tilt text is applied again through Angle1,
				// using 0 if it does not parse.
				MyBox.setup.Angle1( angle );
			}

			if ( sender.Equals( beamcenter1 ) )
			{
				CheckTextToValue chk = rangecheck( beamcenter1.Text, 0 );
				double center = chk.valid ? chk.value : 0.0;
				// Delta is an int, so this is integer division: a standard 120 notch adds 1 and
				// -120 subtracts 1. The centre is then held between 0 and 100.
				center += e.Delta / 100;
				if ( center > 100.0 ) center = 100.0;
				if ( center < 0.0 ) center = 0.0;
				beamcenter1.Text = Convert.ToString( MyBox.setup.Center1( center ), provider );

				CheckTextToValue tiltchk = rangecheck( tilt.Text, 0 );
				double angle = tiltchk.valid ? tiltchk.value : 0.0;
				changed = true;
				MyBox.setup.Angle1( angle );
			}

			if ( sender.Equals( beamcenter2 ) )
			{
				CheckTextToValue chk = rangecheck( beamcenter2.Text, 0 );
				double center = chk.valid ? chk.value : 0.0;
				center += e.Delta / 100;
				if ( center > 100.0 ) center = 100.0;
				if ( center < 0.0 ) center = 0.0;
				beamcenter2.Text = Convert.ToString( MyBox.setup.Center2( center ), provider );

				CheckTextToValue tiltchk = rangecheck( tilt2.Text, 0 );
				MyBox.setup.Angle2( tiltchk.valid ? tiltchk.value : 0.0 );
				changed = true;
			}

			if ( sender.Equals( gain ) )
			{
				CheckTextToValue chk = rangecheck( gain.Text, 0 );
				double level = chk.valid ? chk.value : 0.0;
				level += ( e.Delta > 0 ) ? 1.0 : -1.0;
				// Gain moves in steps of 1 and is held between -90 and 0; unparsable text starts
				// from 0.
				if ( level > 0.0 ) level = 0.0;
				if ( level < -90.0 ) level = -90.0;
				gain.Text = Convert.ToString( MyBox.setup.Gain1( level ), provider );
				changed = true;
			}

			if ( sender.Equals( tilt2 ) )
			{
				CheckTextToValue chk = rangecheck( tilt2.Text, 0 );
				double start = chk.valid ? chk.value : 0.0;
				double angle = 0.5 * (int)( 2.0 * start );
				angle += ( e.Delta > 0 ) ? 0.5 : -0.5;
				if ( angle > 40.0 ) angle = 40.0;
				if ( angle < -40.0 ) angle = -40.0;
				tilt2.Text = Convert.ToString( MyBox.setup.Angle2( angle ), provider );
				changed = true;
			}

			if ( sender.Equals( beam2 ) )
			{
				CheckTextToValue chk = rangecheck( beam2.Text, 0 );
				double beamval = chk.valid ? chk.value : 0.0;
				beamval += ( e.Delta > 0 ) ? 1.0 : -1.0;
				if ( beamval > 90.0 ) beamval = 90.0;
				if ( beamval < -90.0 ) beamval = -90.0;
				beam2.Text = Convert.ToString( MyBox.setup.Beam2( beamval ), provider );

				CheckTextToValue tiltchk = rangecheck( tilt2.Text, 0 );
				MyBox.setup.Angle2( tiltchk.valid ? tiltchk.value : 0.0 );
				changed = true;
			}

			if ( sender.Equals( gain2 ) )
			{
				CheckTextToValue chk = rangecheck( gain2.Text, 0 );
				double level = chk.valid ? chk.value : 0.0;
				level += ( e.Delta > 0 ) ? 1.0 : -1.0;
				if ( level > 0.0 ) level = 0.0;
				if ( level < -90.0 ) level = -90.0;
				gain2.Text = Convert.ToString( MyBox.setup.Gain2( level ), provider );
				changed = true;
			}

			if ( sender.Equals( hp ) )
			{
				// Unparsable text gives 0 here, and a downward notch then lands on the 10 floor.
				// Steps are 10 percent, the value is held between 10 and 10000, and it is shown
				// truncated to an integer.
				double cutoff = rangecheck( hp.Text, 0 ).value;
				if ( e.Delta < 0 )
				{
					cutoff *= 0.9;
					if ( cutoff < 10.0 ) cutoff = 10.0;
				}
				else
				{
					cutoff *= 1.1;
					if ( cutoff > 10000.0 ) cutoff = 10000.0;
				}
				hp.Text = Convert.ToString( (int)MyBox.setup.Hipass1( cutoff ), provider );
				changed = true;
			}

			if ( sender.Equals( hp2 ) )
			{
				double cutoff = rangecheck( hp2.Text, 0 ).value;
				if ( e.Delta < 0 )
				{
					cutoff *= 0.9;
					if ( cutoff < 10.0 ) cutoff = 10.0;
				}
				else
				{
					cutoff *= 1.1;
					if ( cutoff > 10000.0 ) cutoff = 10000.0;
				}
				hp2.Text = Convert.ToString( (int)MyBox.setup.Hipass2( cutoff ), provider );
				changed = true;
			}

			if ( sender.Equals( delayoffset ) )
			{
				// Delay offset moves in 0.1 steps within 0 to 100, and only when the current text
				// parses; otherwise nothing changes and changed stays false.
				CheckTextToValue chk = rangecheck( delayoffset.Text, 0 );
				if ( chk.valid )
				{
					double offset = chk.value;
					offset += ( e.Delta > 0 ) ? 0.1 : -0.1;
					if ( offset >= 100.0 ) offset = 100.0;
					if ( offset < 0.0 ) offset = 0.0;
					delayoffset.Text = Convert.ToString( MyBox.setup.Delayoffset( offset ), provider );
					changed = true;
				}
			}

			if ( changed )
			{
				MyBox.myline.LineDaten.sendenable = true;
			}
			// The max time label is refreshed after every wheel event, whether or not a value
			// changed.
			lblmaxt.Text = Convert.ToString( MyBox.maxt, provider );
		}

		private void MasterPanel_Resize(object sender, System.EventArgs e)
		{
		}

		private void InitializeComponent()
		{

			this.SuspendLayout();
			// MasterPanel
			this.Name = "MasterPanel";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Loads a .ffc config that the user picks. The steps run in order: the file is read into
		/// MyBox, stored, flagged for sending, then shown with recalculation. XML and I/O errors
		/// are shown in a warning box; any other exception propagates to the caller.
		/// </summary>
		private void OpenOnClick()
		{
			OpenFileDialog dialog = new OpenFileDialog();

			dialog.Filter="Config File (*.ffc)|*.ffc";
			if( dialog.ShowDialog() == DialogResult.OK )
			{
				EventArgs e = new EventArgs();
				try
				{
				MyBox.ReadData( dialog.FileName );
				StoreDataToList(MyBox.setup);

				MyBox.myline.LineDaten.sendenable = true;
				ControlsUpdate( GetControlsEnable( MyBox.setup.BoxId ), true);
				}
				catch (Exception ex) when (ex is System.Xml.XmlException || ex is IOException)
				{
					MessageBox.Show(ex.Message, "Read Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
		/// <summary>
		/// Applies a setup from a stream while keeping the current position and frequency. These
		/// are saved first and written back after the read, so the stream cannot change them. A
		/// null stream does nothing.
		/// </summary>
		public void ReadSetupFromStream( MemoryStream mstream )
		{
			if (mstream != null)
			{

				EventArgs e = new EventArgs();

				double sposx = MyBox.setup.positionx;
				double sposy = MyBox.setup.positiony;
				double sposz = MyBox.setup.positionz;
				double sfreq = MyBox.setup.frequency;

				MyBox.ReadDataFromStream( mstream ,MyBox.setup );
				// Setups with BoxId 2000 or more always end with high-pass 1 and beam split turned
				// off, and ControlsUpdate shows the array view for them.
				if ( MyBox.setup.BoxId >= 2000 )
				{
					MyBox.setup.hpon1 = false;
					MyBox.setup.beamspliton = false;
				}
				MyBox.setup.positionx = sposx;
				MyBox.setup.positiony = sposy;
				MyBox.setup.positionz = sposz;
				MyBox.setup.frequency = sfreq;

				StoreDataToList(MyBox.setup);
				MyBox.myline.LineDaten.sendenable = true;
				ControlsUpdate( GetControlsEnable( MyBox.setup.BoxId ), true);
				
			}
		}

		private bool GetControlsEnable( int itemid )
		{
			foreach( Calderix.LineDataManager.LineDataSet lds in LinedataList )
			{
				if ( lds.global_adr == itemid )
				{
					bool readback = lds.readback;
				}
			}
			return true;
		}

		/// <summary>
		/// Copies every setup value into its control. The enabled flag goes to most controls, but
		/// spkcount and bupsidedown keep their Enabled state. The array distance box is always
		/// disabled and shows its value with an "m" suffix.
		/// </summary>
		private void ControlsUpdate(bool enabled, bool recalculate)
		{
			tilt.Text = Convert.ToString(MyBox.setup.angle1);
			tilt.Enabled = enabled;
			tilt2.Text = Convert.ToString(MyBox.setup.angle2);
			tilt2.Enabled = enabled;

			beam.Text = Convert.ToString(MyBox.setup.beam1);
			beam.Enabled = enabled;
			beam2.Text = Convert.ToString(MyBox.setup.beam2);
			beam2.Enabled = enabled;
	
			beamon.Checked = MyBox.setup.beamon1;
			beamon.Enabled = enabled;
			beamon2.Checked = MyBox.setup.beamon2;
			beamon2.Enabled = enabled;
			hpon.Checked = MyBox.setup.hpon1;
			hpon.Enabled = enabled;
			hpon2.Checked = MyBox.setup.hpon2;
			hpon2.Enabled = enabled;

			hp.Text = Convert.ToString(MyBox.setup.hipass1);
			hp.Enabled = enabled;
			hp2.Text = Convert.ToString(MyBox.setup.hipass2);
			hp2.Enabled = enabled;

			frequenz.Text = Convert.ToString(MyBox.setup.frequency);
			frequenz.Enabled = enabled;			

			boxx.Text = Convert.ToString(MyBox.setup.positionx);
			boxx.Enabled = enabled;
			boxy.Text = Convert.ToString(MyBox.setup.positiony);
			boxy.Enabled = enabled;

			beamcenter1.Text = Convert.ToString(MyBox.setup.center1);
			beamcenter1.Enabled = enabled;
			beamcenter2.Text = Convert.ToString(MyBox.setup.center2);
			beamcenter2.Enabled = enabled;

			gain.Text = Convert.ToString(MyBox.setup.gain1);
			gain.Enabled = enabled;
			gain2.Text = Convert.ToString(MyBox.setup.gain2);
			gain2.Enabled = enabled;

			spkcount.Text = Convert.ToString(MyBox.setup.spkcount);

			bhwon.Checked = MyBox.setup.bhw1;
			bhwon.Enabled = enabled;
			gainon.Checked = MyBox.setup.slf1;
			gainon.Enabled = enabled;
			bhwon2.Checked = MyBox.setup.bhw2;
			bhwon2.Enabled = enabled;
			gainon2.Checked = MyBox.setup.slf2;
			gainon2.Enabled = enabled;
			bsplit.Checked = MyBox.setup.beamspliton;
			bupsidedown.Checked = MyBox.setup.upsidedown;
			delayoffset.Text = MyBox.setup.delayoffset.ToString();
			bsplit.Enabled = enabled;
			tbarraydistance.Enabled = false;
			tbarraydistance.Text = MyBox.setup.arraydistance.ToString() + "m" ;

			// A BoxId of 2000 or more shows the array view; below that, the split view follows the
			// beam split box that was just set from the setup.
			if ( MyBox.setup.BoxId >= 2000 )
			{
				SetArrayView(true);
			}
			else
			{
				SetSplitView(bsplit.Checked);	
			}
			// With recalculate set, the setup is marked changed only after all controls and the
			// view have been updated.
			if (recalculate)
			{
				MyBox.setup.SetValueChanged();
			}
		}




		/// <summary>
		/// Parses txt after turning commas into dots, so "1,5" reads as 1.5. Type 0 parses a double
		/// and type 1 an integer; on any failure, including null text (Replace runs inside the
		/// try), value is 0 and valid is false. Any other type returns the result as constructed.
		/// </summary>
		private CheckTextToValue rangecheck( string txt, int type )
		{
			CheckTextToValue res = new CheckTextToValue();
			if ( type == 0 )
			{
				try
				{
					res.value = Convert.ToDouble( txt.Replace(',','.'), provider );
					res.valid = true;
				}
				catch
				{
					res.value = 0;
					res.valid = false;
				}
			}
			if ( type == 1 )
			{
				try
				{
					res.value = Convert.ToInt32( txt.Replace(',','.'), provider );
					res.valid = true;
				}
				catch
				{
					res.value = 0;
					res.valid = false;
				}
			}
			return res;
		}

		public MemoryStream SaveDSPData()
		{
			Encoding cod = Encoding.ASCII;
			MemoryStream strm = new MemoryStream();
			
			// Returns the stream that SaveDSPDataBox builds from the setup's device name and
			// version.
			return MyBox.SaveDSPDataBox(MyBox.setup.DeviceName, MyBox.setup.Version);
		}



		/// <summary>
		/// Sets a dot decimal separator and explicit sign characters on provider. rangecheck and
		/// the wheel handler depend on this, so parsing and printing use a dot whatever the system
		/// culture.
		/// </summary>
		private void initProvider()
		{
			provider.NumberDecimalSeparator = ".";
			provider.PositiveSign = "+";
			provider.NegativeSign = "-";
		}


	}//class
}
