/*
 * Extends MasterPanel with a sound-pressure simulation of a speaker line. Line's setters clamp a
 * parameter, send it through DataListUpdate with a parameter number and flag byte, and raise
 * ValueChanged. Box turns per-speaker gains, delays and the highpass setting into packed sample
 * points along the line. BoxArray handles ValueChanged by reconfiguring the Box and setting
 * startrequest; a background thread running calc picks that up and renders a colored SPL map block
 * by block with calc_spl. The UI handlers and that thread share the BoxArray flags and size
 * fields, and the thread takes Monitor locks on the BoxArray around its state changes and bitmap
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Graph;
using Calderix.datatransfer;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Xml;
using Calderix;
using System.Globalization;
using Calderix.LineDataManager;

namespace Calderix.Focus
{
    public partial class MasterPanel : Panel
    {
		public partial class Line
		{
			/// <summary>
			/// Acts only when the input differs from the stored value, then clamps it to 10..10000.
			/// The comparison uses the unclamped input, so passing 5 twice stores 10 and resends
			/// both times. The value goes out as parameter 6 on channel 2, with flag 1 when hpon2
			/// is set.
			/// </summary>
			public double Hipass2(double value)
			{
				if (value != hipass2)
				{
					hipass2 = value;
					if (hipass2 < 10)
					{
						hipass2 = 10;
					}
					if (hipass2 > 10000)
					{
						hipass2 = 10000;
					}
					byte flag = 0;
					if (hpon2 == true)
						flag = 1;
					DataListUpdate(BoxId, 2, 6, hipass2, flag, 0);
					// Raised only while the highpass is on, so moving the corner of a disabled
					// filter updates the data list without rebuilding the simulation.
					if (hpon2)
						ValueChanged();
				}
				return (hipass2);
			}
			/// <summary>
			/// Resends the current hipass1 corner with the new on/off flag, so the receiver always
			/// gets the corner and the state together; a real change always raises ValueChanged.
			/// </summary>
			public bool HPON1(bool value)
			{
				if (value != hpon1)
				{
					hpon1 = value;
					byte flag = 0;
					if (hpon1 == true)
						flag = 1;
					DataListUpdate(BoxId, 1, 6, hipass1, flag, 0);
					ValueChanged();
				}
				return (hpon1);
			}
			public bool HPON2(bool value)
			{
				if (value != hpon2)
				{
					hpon2 = value;
					byte flag = 0;
					if (hpon2 == true)
						flag = 1;
					DataListUpdate(BoxId, 2, 6, hipass2, flag, 0);
					ValueChanged();
				}
				return (hpon2);
			}
			/// <summary>
			/// Clamps to -90..0 and sends it as parameter 7 on channel 1 with flag 0; for example,
			/// +3 is stored as 0 and -120 as -90.
			/// </summary>
			public double Gain1(double value)
			{
				if (value != gain1)
				{
					gain1 = value;
					if (gain1 > 0)
					{
						gain1 = 0;
					}
					if (gain1 < -90)
					{
						gain1 = -90;
					}
					DataListUpdate(BoxId, 1, 7, gain1, 0, 0);
					ValueChanged();
				}
				return (gain1);
			}
			/// <summary>
			/// Channel-2 twin of Gain1, with the same -90..0 range and parameter 7.
			/// </summary>
			public double Gain2(double value)
			{
				if (value != gain2)
				{
					gain2 = value;
					if (gain2 > 0)
					{
						gain2 = 0;
					}
					if (gain2 < -90)
					{
						gain2 = -90;
					}
					DataListUpdate(BoxId, 2, 7, gain2, 0, 0);
					ValueChanged();
				}
				return (gain2);
			}
			/// <summary>
			/// Clamps to 20..10000 and sends it as parameter 11 on channel 1. Its last
			/// DataListUpdate argument is 1, where the other setters pass 0. BoxArray copies this
			/// value into Frequenz, and calculate_bitmap reads it directly.
			/// </summary>
			public double Frequenz(double value)
			{
				if (value != frequency)
				{
					frequency = value;
					if (frequency < 20)
					{
						frequency = 20;
					}
					if (frequency > 10000)
					{
						frequency = 10000;
					}
					DataListUpdate(BoxId, 1, 11, frequency, 0, 1);
					ValueChanged();
				}
				return (frequency);
			}
			/// <summary>
			/// Only stores the flag and raises ValueChanged; nothing is sent through
			/// DataListUpdate.
			/// </summary>
			public bool SLF1(bool value)
			{
				if (value != slf1)
				{
					slf1 = value;
					ValueChanged();
				}
				return (slf1);
			}
			public bool SLF2(bool value)
			{
				if (value != slf2)
				{
					slf2 = value;
					ValueChanged();
				}
				return (slf2);
			}

			/// <summary>
			/// Flag layout for parameter 5: bit 0 = beam on, bit 1 = BHW, bit 2 = upside down. The
			/// BHW1 setter keeps bit 2 as well.
			/// </summary>
			public bool BHW1(bool value)
			{
				// Example: with beamon1 on, bhw1 on and upsidedown off, the flag is 1 + 2 = 3;
				// with upsidedown also on, it is 7.
				if (value != bhw1)
				{
					bhw1 = value;
					byte flag = 0;
					if (beamon1 == true)
						flag = 1;
					if (bhw1 == true)
					{
						flag = (byte)(flag + 2);
					}
					if (upsidedown == true)
						flag = (byte)(flag + 4);
					DataListUpdate(BoxId, 1, 5, beam1, flag, 0);
					ValueChanged();
				}
				return bhw1;
			}
			/// <summary>
			/// The channel-2 flag holds only bits 0 and 1; the upside-down bit is written only into
			/// channel 1's parameter 5.
			/// </summary>
			public bool BHW2(bool value)
			{
				if (value != bhw2)
				{
					bhw2 = value;
					byte flag = 0;
					if (beamon2 == true)
						flag = 1;
					if (bhw2 == true)
						flag = (byte)(flag + 2);
					DataListUpdate(BoxId, 2, 5, beam2, flag, 0);
					ValueChanged();
				}
				return bhw2;
			}
			/// <summary>
			/// The input is truncated to int before clamping to 0..100, so 42.7 is stored as 42.
			/// The next call with 42.7 compares unequal again and resends. Parameter 8 is sent with
			/// flag 1.
			/// </summary>
			public double Center1(double value)
			{
				if (value != center1)
				{
					center1 = (int)value;
					if (center1 > 100)
					{
						center1 = 100;
					}
					if (center1 < 0)
					{
						center1 = 0;
					}
					DataListUpdate(BoxId, 1, 8, center1, 1, 0);
					ValueChanged();
				}
				return center1;
			}
			public double Center2(double value)
			{
				if (value != center2)
				{
					center2 = (int)value;
					if (center2 > 100)
					{
						center2 = 100;
					}
					if (center2 < 0)
					{
						center2 = 0;
					}
					DataListUpdate(BoxId, 2, 8, center2, 1, 0);
					ValueChanged();
				}
				return center2;
			}
			/// <summary>
			/// Rebuilds the full parameter-5 flag byte exactly as BHW1 and USD do, so whichever of
			/// the three changes last, the byte holds all three bits.
			/// </summary>
			public bool BEAMON1(bool value)
			{
				if (value != beamon1)
				{
					beamon1 = value;
					byte flag = 0;
					if (beamon1 == true)
					{
						flag = 1;
					}
					if (bhw1 == true)
					{
						flag = (byte)(flag + 2);
					}
					if (upsidedown == true)
						flag = (byte)(flag + 4);

					DataListUpdate(BoxId, 1, 5, beam1, flag, 0);
					ValueChanged();
				}
				return beamon1;
			}
			public bool BEAMON2(bool value)
			{
				if (value != beamon2)
				{
					beamon2 = value;
					byte flag = 0;
					if (beamon2 == true)
					{
						flag = 1;
					}
					if (bhw2 == true)
						flag = (byte)(flag + 2);
					DataListUpdate(BoxId, 2, 5, beam2, flag, 0);
					ValueChanged();
				}
				return beamon2;
			}
			/// <summary>
			/// Switching the split on sets splitpregain to -3 and switching it off restores 0. The
			/// state goes out as parameter 4 on channel 2, together with angle2.
			/// </summary>
			public bool BEAMSPLITON(bool value)
			{
				if (value != beamspliton)
				{
					beamspliton = value;
					byte flag = 0;
					if (beamspliton == true)
					{
						flag = 1;
						splitpregain = -3;
					}
					else
					{
						flag = 0;
						splitpregain = 0;
					}
					DataListUpdate(BoxId, 2, 4, angle2, flag, 0);
				}
				// This call sits outside the change check, so it fires on every call, even when
				// the value is unchanged.
				ValueChanged();
				return beamspliton;
			}
			/// <summary>
			/// Changes only channel 1's parameter-5 flag (bit 2); channel 2 has no upside-down bit.
			/// The Box mirrors speaker settings separately, through init_box.
			/// </summary>
			public bool USD(bool value)
			{
				if (value != upsidedown)
				{
					upsidedown = value;
					byte flag = 0;
					if (beamon1 == true)
						flag = 1;
					if (bhw1 == true)
					{
						flag = (byte)(flag + 2);
					}
					if (upsidedown == true)
						flag = (byte)(flag + 4);
					DataListUpdate(BoxId, 1, 5, beam1, flag, 0);
					ValueChanged();
				}
				return upsidedown;
			}
			/// <summary>
			/// Not clamped. setup_ValueChanged copies it into Box.no_of_speaker, and init_box then
			/// reads speaker[1..value], so the value must stay within the speakers the Box
			/// constructor creates (indices 0 to 64).
			/// </summary>
			public int SpkCount(int value)
			{
				if (value != spkcount)
				{
					spkcount = value;
					ValueChanged();
				}
				return spkcount;
			}
            /// <summary>
            /// Clamps to 0..100 and sends it as parameter 9 on channel 1; SetFocusBeam receives it
            /// for both beams.
            /// </summary>
            public double Delayoffset(double value)
            {
                if (value != delayoffset)
                {
                    delayoffset = value;
                    if (delayoffset >= 100.0f)
                        delayoffset = 100.0f;
                    if (delayoffset < .0f)
                        delayoffset = .0f;
					DataListUpdate(BoxId, 1, 9, delayoffset, 0, 0);
                    ValueChanged();
                }
                return delayoffset;
            }
            /// <summary>
            /// Lets callers raise ValueChanged without changing any value, forcing BoxArray to
            /// rebuild the Box and request a new render.
            /// </summary>
            public void SetValueChanged()
			{
				ValueChanged();
			}
		}

		/// <summary>
		/// Holds one speaker's data for the simulation. The per-channel arrays are indexed by
		/// channel 1 and 2; index 0 is not used by the code shown.
		/// </summary>
		public class Speaker
		{
			/// <summary>
			/// Filled at indices 1..no_of_points_per_speaker; init_box caps that count at 15, so 16
			/// entries suffice.
			/// </summary>
			public double[] sim_position = new double[16];
			public double position = 0;
			public double[] delay = new double[3];
			public double[] hipass = new double[3];
			public double[] lopass = new double[3];
			public double[] gain = new double[3];

			public double spksize = 0.105;
			public double frqrange = 20000.0;

			public bool mute;

			/// <summary>
			/// Set from local_adr in load_new_box.
			/// </summary>
			public int subid;
		}

		/// <summary>
		/// Models the speaker line as a list of weighted, delayed point sources. Those lists are
		/// 1-based and packed so that only the first no_of_simpos entries are valid.
		/// </summary>
		public class Box
		{
			public bool spk_loaded = false;

			public int no_of_speaker = 16;
			public int no_of_points_per_speaker = 5;
			public double speaker_size = 0.105;
			public double speaker_spacing = 0.101;

			/// <summary>
			/// The worst case is 2 channels × 64 speakers × 15 points = 1920 entries, which fits in
			/// 2000.
			/// </summary>
			public double[] sim_pos = new double[2000];
			public double[] sim_pos_gain = new double[2000];
			public double[] sim_pos_delay = new double[2000];

			/// <summary>
			/// The count of valid packed entries, rewritten by init_box; calc_spl loops from 1 up
			/// to this count.
			/// </summary>
			public int no_of_simpos = 24;

			/// <summary>
			/// Index 0 is the horizontal origin for distances in calc_spl, and index 1 is added to
			/// every sample position along the line.
			/// </summary>
			public double[] box_position = new double[3];
			public double BoxHeight = 1.8;

			/// <summary>
			/// The reference level that calc_spl adds to the relative dB result; load_new_box
			/// overwrites it.
			/// </summary>
			public double spl0 = 104;
			public Speaker[] speaker = new Speaker[66];

			public int samplerate = 96000;

			public LineData LineDaten = new LineData();

			public byte[] fwversion = new byte[] { 2, 4, 0 };

			/// <summary>
			/// Creates speakers 0..64 with neutral per-channel values, then runs init_box at 1000
			/// Hz so the sample arrays are usable before any setup arrives.
			/// </summary>
			public Box()
			{
				box_position[0] = 1.010;
				box_position[1] = 4.010;
				box_position[2] = 1.8;

				for (int j = 0; j < 65; j++)
				{
					speaker[j] = new Speaker();
					for (int i = 1; i <= 2; i++)
					{
						speaker[j].gain[i] = 1.010;
						speaker[j].delay[i] = 0;
						speaker[j].hipass[i] = 10;
						speaker[j].lopass[i] = 20000;
					}
					speaker[j].delay[1] = 0;
				}

				init_box(1000, false);
			}

			/// <summary>
			/// Copies the loaded geometry. Because speaker_size and spl0 are assigned inside the
			/// loop, the last speaker's values win. spk_loaded becomes true only if spkcount is at
			/// least 1, which stops init_box from replacing positions with the default spacing.
			/// </summary>
			public void load_new_box(LineDataSet lds)
			{
				BoxHeight = lds.graficbox.PosZ;
				speaker_spacing = lds.speakerspacing;
				speaker_size = lds.speakersize;
				for (int i = 1; i <= lds.spkcount; i++)
				{
					speaker[i].position = lds.spkarray[i].spkposrel;
					speaker[i].spksize = lds.spkarray[i].spksize;
					speaker_size = lds.spkarray[i].spksize;
					speaker[i].frqrange = lds.spkarray[i].frqrange;
					speaker[i].subid = lds.spkarray[i].local_adr;
					spl0 = lds.spkarray[i].spkSPL;
					spk_loaded = true;
				}
			}

			/// <summary>
			/// Derives the number of points per speaker from the speaker size over an eighth of the
			/// wavelength 340/freq, clamped to 1..15. At 1000 Hz with a size of 0.105, that is
			/// 0.105 / 0.0425 = 2.47, giving 2 points; at 100 Hz it gives 0, which becomes 1; at
			/// 10000 Hz it gives 24, which is capped at 15.
			/// </summary>
			public void init_box(double freq, bool upsidedown)
			{
				int counter = 0;
				double radius = 0;

				no_of_points_per_speaker = (int)(speaker_size / (340.0 / freq / 8));
				if (no_of_points_per_speaker < 2) no_of_points_per_speaker = 1;
				if (no_of_points_per_speaker > 15) no_of_points_per_speaker = 15;

				no_of_simpos = no_of_points_per_speaker * no_of_speaker;

				// wn is (f/fc)² with fc taken from speaker 1 only. The expression wn / (wn - (2 -
				// 1/q²) + 1/wn) equals the squared magnitude of a second-order highpass with q =
				// 0.71. The sqrt followed by squaring leaves that value unchanged. At f = fc it is
				// about 0.504 (-3 dB), and at f = 100·fc it is about 1.
				double wn1 = (freq * freq / speaker[1].hipass[1] / speaker[1].hipass[1]);
				double q1 = 0.71;
				double bandpass1 = Math.Sqrt(wn1 / (wn1 - (2 - 1.0 / q1 / q1) + 1.0 / wn1));
				bandpass1 = bandpass1 * bandpass1;

				double wn2 = (freq * freq / speaker[1].hipass[2] / speaker[1].hipass[2]);
				double bandpass2 = Math.Sqrt((wn2) / (wn2 - (2 - 1.0 / q1 / q1) + 1.0 / wn2));
				bandpass2 = bandpass2 * bandpass2;

				// When the line is upside down, the speaker at position spk takes its gain and
				// delay from speaker count+1-spk. With 16 speakers, position 1 uses speaker 16's
				// settings, while the geometry still comes from spk.
				int index = no_of_speaker + 1;
				for (int spk = 1; spk <= no_of_speaker; spk++)
				{
					if (upsidedown == true)
					{
						index = no_of_speaker + 1 - spk;
					}
					else
					{
						index = spk;
					}

					// Without a loaded box, positions fall back to an even spacing of speaker_size
					// × spk.
					if (spk_loaded == false)
						speaker[spk].position = spk * speaker_size;

					if (no_of_points_per_speaker > 0)
					{
						// A speaker contributes only below its frqrange and with a gain above
						// 1e-5. Skipped speakers do not advance counter, so the arrays stay packed
						// without gaps.
						if (freq < speaker[spk].frqrange && speaker[spk].gain[1] > .00001)
						{
							counter++;
							for (int i = 1; i <= no_of_points_per_speaker; i++)
							{
								// Spreads the points symmetrically around the speaker position
								// with a spacing of spksize/(n+1). For n = 2 and a size of 0.105,
								// the offsets are -0.0175 and +0.0175.
								speaker[spk].sim_position[i] = speaker[spk].position + (i - 0.5 - no_of_points_per_speaker / 2.0) *
								(speaker[spk].spksize / (no_of_points_per_speaker + 1));

								// The packed 1-based slot is (counter-1)·n + i; for the third
								// contributing speaker with n = 2, the slots are 5 and 6.
								int index2 = (counter - 1) * no_of_points_per_speaker + i;

								sim_pos[index2] = speaker[spk].sim_position[i] + box_position[1];

								// Tapers the outer points: for n = 2 the offsets ±0.25 give a
								// weight of 1 - 0.0625 = 0.9375.
								radius = 1 - Math.Pow((i - 0.5 - no_of_points_per_speaker / 2.0) / (double)no_of_points_per_speaker, 2);

								sim_pos_gain[index2] = speaker[index].gain[1] * (radius * bandpass1);
								sim_pos_delay[index2] = speaker[index].delay[1];
							}
						}
						// Rewritten after every speaker, so it always equals counter × n; this is
						// the count calc_spl relies on.
						no_of_simpos = counter * no_of_points_per_speaker;
					}
					else
					{
						speaker[spk].sim_position[1] = speaker[spk].position;
						sim_pos[spk] = speaker[spk].sim_position[1] + box_position[1];
						sim_pos_gain[spk] = speaker[index].gain[1] * bandpass1;
						sim_pos_delay[spk] = speaker[index].delay[1];
					}
				}

				// The second pass, for channel 2, keeps counting from where channel 1 ended, so
				// channel-2 points are appended after channel-1 points and calc_spl sums both. If
				// all channel-2 gains are at or below 1e-5, this pass adds nothing.
				for (int spk = 1; spk <= no_of_speaker; spk++)
				{
					if (upsidedown == true)
					{
						index = no_of_speaker + 1 - spk;
					}
					else
					{
						index = spk;
					}
					if (spk_loaded == false)
						speaker[spk].position = spk * speaker_size;

					if (no_of_points_per_speaker >= 1)
					{
						if (freq < speaker[spk].frqrange && speaker[spk].gain[2] > .00001)
						{
							counter++;
							for (int i = 1; i <= no_of_points_per_speaker; i++)
							{
								speaker[spk].sim_position[i] = speaker[spk].position + (i - 0.5 - no_of_points_per_speaker / 2.0) *
								(speaker[spk].spksize / (no_of_points_per_speaker + 1));

								int index2 = (counter - 1) * no_of_points_per_speaker + i;

								sim_pos[index2] = speaker[spk].sim_position[i] + box_position[1];

								radius = 1 - Math.Pow((i - 0.5 - no_of_points_per_speaker / 2.0) / (double)no_of_points_per_speaker, 2);

								sim_pos_gain[index2] = speaker[index].gain[2] * (radius * bandpass2);
								sim_pos_delay[index2] = speaker[index].delay[2];
							}
						}
						no_of_simpos = counter * no_of_points_per_speaker;
					}
					else
					{
						speaker[spk].sim_position[1] = speaker[spk].position;
						sim_pos[spk] = speaker[spk].sim_position[1] + box_position[1];
						sim_pos_gain[spk] = speaker[index].gain[2] * bandpass2;
						sim_pos_delay[spk] = speaker[index].delay[2];
					}
				}
			}

		}

		public partial class BoxArray
		{
			public int xmax = 100;
			public int ymax = 100;
			public int actx = 1;
			public int acty = 1;
			public int pixelsize = 24;
			/// <summary>
			/// The lower bound for progressive refinement: calc halves newpixelsize only while it
			/// is at least 2·minpix, so with 3 the sequence is 12 → 6 → 3.
			/// </summary>
			public int minpix = 3;
			public int newpixelsize = 24;
			public double metertopixel=1.01;
            
			/// <summary>
			/// These flags are shared between the UI handlers and the calc thread; startrequest is
			/// set by startupdate and by calc's scale handling, and it is consumed in calc.
			/// </summary>
			public bool startrequest = false;
			public bool bufferloaded = true;
			public bool startcalc = false;
			public bool active = false;
			public bool finished = false;
			public bool sizechanged = false;
			public bool firststart = false;
			public bool abortrequest = false;
			public bool aborted = false;
			public bool idle = false;

			public double progress = 0;

			public bool mouseover = false;
			public bool mouseout = false;

            public bool calc_enable = false;

			/// <summary>
			/// The defaults are replaced by the legend axis range at the start of each
			/// calculate_bitmap.
			/// </summary>
			public double spl_max = 100 + 1.01; // [db]
			public double spl_min = 70.01; // [db]

			public Box myline = new Box();
            public Line setup;
            public bool datarefreshlock = false;

            /// <summary>
            /// Copied from setup on every change and used for measurement points; the map itself
            /// reads setup.frequency.
            /// </summary>
            public double Frequenz = 1000 + 0.01;
			public double maxt = 0;

			public Label xtxt = new Label();
			public Button clearpoints = new Button();

			public XmlTextReader rxml = null;

			public event SimulationProgressEventHandler ProgressChanged;
			public event BmpReadyHandler BmpChanged;


			public Fgraph frqdraw = new Fgraph();
			public Fgraph bild = new Fgraph();
			public Fgraph legende = new Fgraph();

			public Bitmap graphics_buffer = null;
			public Bitmap bmp_buffer = null;

			NumberFormatInfo provider = new NumberFormatInfo();

            public Fgraph fgraph = new Fgraph();

            /// <summary>
            /// Constructor
            /// </summary>
            public BoxArray(List<IdMap> spkList)
			{
				// punkt statt komma als separator
				provider.NumberDecimalSeparator = ".";
				provider.PositiveSign = "+";
				provider.NegativeSign = "-";

                setup = new Line(spkList);

				bild.yaxis.yaxismode = 0;

				bild.yaxis.yaxismin = spl_min;
				bild.yaxis.yaxismax = spl_max;

				bild.xaxis.xaxismax = 50.0f;
				bild.xaxis.xaxismin = 0.0f;

				bild.Resize += bild_Resize;

				bild.draw.MouseClick += bild_MouseClick;

				// calc never returns; IsBackground lets the process exit without stopping this
				// thread.
				Thread mythread = new Thread(calc);
				mythread.Name = "FocusLine Calc";
				mythread.IsBackground = true;
				mythread.Start();

				ProgressChanged += MyBox_ProgressChanged;
				setup.ValueChanged += setup_ValueChanged;
			}

            /// <summary>
            /// Places xtxt on the right y axis at (15, 140) and enables the box picture, the
            /// progress display and the clear button.
            /// </summary>
            private void Bild()
			{
				xtxt.Parent = bild.yaxisright;
				xtxt.AutoSize = true;
				xtxt.Location = new Point(15, 140);
				bild.boxpic.Enabled = true;
				bild.progress_enabled = true;
				bild.clearbuttonvisible = true;
				clearpoints.BackColor = SystemColors.ButtonFace;
				clearpoints.ForeColor = Color.Black;
			}

            /// <summary>
            /// Hands the current box geometry to the chart and requests a recompute. Setting
            /// xscalechanged also makes a running calculate_bitmap abort at its next pixel; calc
            /// then clears the flag and sets startrequest again.
            /// </summary>
            public void startupdate()
			{
				bild.boxpic.xposition = myline.box_position[0] - 0.2;
				bild.boxpic.yposition = myline.box_position[1];
				bild.boxpic.height = myline.BoxHeight;
				pixelsize = bild.draw.newpixelsize;
				startrequest = true;
				bild.xscalechanged = true;
			}

            /// <summary>
            /// Raised from calculate_bitmap on the calc thread; the value is clamped to 0..100
            /// before it reaches bild.Update.
            /// </summary>
            private void MyBox_ProgressChanged(object sender, SimulationProgressEventArgs e)
			{
				int value = (int)e.Value;
				if (value > 100)
					value = 100;
				if (value < 0)
					value = 0;
				bild.Update(value);
			}

            /// <summary>
            /// Copies bmp_buffer only when one exists, then marks the buffer as consumed so a new
            /// frame can follow.
            /// </summary>
            private void MyBox_BmpChanged(object sender, BmpReadyArgs e)
			{
				if (bmp_buffer != null)
				{
					bild.bmp = new Bitmap(bmp_buffer);
				}
				bild.Invalidate();
				finished = false;
				bufferloaded = true;
			}

            /// <summary>
            /// The order matters: positions, frequency and count are copied first, then highpass,
            /// window and beam settings are applied per channel, with channel 2 only when the beam
            /// is split. init_box comes last so the sample points reflect every updated speaker
            /// value, and startupdate then queues the render.
            /// </summary>
            void setup_ValueChanged()
			{
				myline.box_position[0] = setup.positionx;
				myline.box_position[1] = setup.positiony;
				Frequenz = setup.frequency;
				myline.no_of_speaker = setup.spkcount;
				SetHighpass(setup.hipass1, setup.hpon1, 1);
				SetHighpass(setup.hipass2, setup.hpon2, 2);
				blackmanharris(setup.gain1, setup.center1, setup.bhw1);
                SetFocusBeam(1, setup.beam1, setup.angle1, setup.beamon1, setup.upsidedown, setup.delayoffset);
				if (setup.beamspliton)
				{
					blackmanharris2(setup.gain2, setup.center2, setup.bhw2);
					SetFocusBeam(2, setup.beam2, setup.angle2, setup.beamon2, setup.upsidedown, setup.delayoffset);
				}
				SetMuteGain2(setup.beamspliton);
				myline.init_box(Frequenz, setup.upsidedown);
				startupdate();
            }

            /// <summary>
            /// Aktualisiere calculierten Wert für jeden gesetzten Messpunkt (Pspl)
            /// </summary>
            private void refresh_pspl()
			{
				for (int j = 0; j < bild.plist.Count; j++)
				{
					Pspl myp = (Pspl)bild.plist[j];
					int intx = bild.utpx(myp.x, bild.draw.Width, 0, bild.draw.xmax_unit);
					int inty = bild.utpy(myp.y, bild.draw.Height, 0, bild.draw.Height / bild.draw.scalefactor);
					double spl = calc_spl(Frequenz, intx, ymax - inty, 1, bild.draw.scalefactor);
					myp.spl = spl;
				}
			}

            /// <summary>
            /// Setze Mess-Punkte
            /// </summary>
            void bild_MouseClick(object sender, MouseEventArgs e)
			{
				if (bild.draw.Focused == true)
				{
					if (e.Button.Equals(MouseButtons.Right))
					{
						double punktx = bild.ptux(e.Location.X, bild.draw.Width, 0, bild.draw.Width / bild.draw.scalefactor);
						double punkty = bild.ptuy(e.Location.Y, bild.draw.Height, 0, bild.draw.Height / bild.draw.scalefactor);
						double spl = calc_spl(Frequenz, e.Location.X, ymax - e.Location.Y, 1, bild.draw.scalefactor);
						Pspl mypspl = new Pspl();
						mypspl.spl = spl;
						mypspl.x = punktx;
						mypspl.y = punkty;
						bild.plist.Add(mypspl);
						bild.draw.Invalidate();
						bild.clearbuttonvisible = true;
						bild.clrpts.Visible = true;
					}
				}
			}

            /// <summary>
            /// Anpassung der Plot-Grenzen nach Änderung der Chart-Breite
            /// </summary>
            void bild_Resize(object sender, EventArgs e)
			{
				// Graph in x unterteilt in 50 Teile wenn box 50m breit
				if (bild.draw.Width >= 1)
				{
					// Pixels per unit: a width of 500 with an xmax_unit of 50 gives 10. A zero
					// width falls back to 1, so later divisions by scalefactor stay defined.
					bild.draw.scalefactor = bild.draw.Width / bild.draw.xmax_unit;
				}
				else
				{
					bild.draw.scalefactor = 1;
				}
                metertopixel = bild.draw.scalefactor;
                frqdraw.draw.scalefactor = bild.draw.scalefactor;
				xmax = bild.draw.Width;
				ymax = bild.draw.Height;
				frqdraw.draw.xmax_unit = bild.draw.xmax_unit ;

                startupdate();
			}

            /// <summary>
            /// Thread - berechne alle relevanten Daten und erzeuge Bitmap
            /// </summary>
            public void calc()
			{
				int lastpixelsize = 12;
				while (true)
				{
					if (firststart == false)
					{
						while (active)
						{
							// Consumes the request under the monitor and marks abortrequest,
							// because a pass may still be in progress.
							if (startrequest == true)
							{
								Monitor.Enter(this);
								newpixelsize = lastpixelsize;

								if (active == true)
									abortrequest = true;
								startrequest = false;
								idle = false;
								firststart = true;
								bufferloaded = false;
								aborted = false;
								startcalc = true;
								Monitor.Exit(this);
							}
						}
						if (active == false && firststart == false)
						{
							if (startrequest == true)
							{
								newpixelsize = lastpixelsize;

								if (active == true)
									abortrequest = true;
								startrequest = false;
								idle = false;
								firststart = true;
								bufferloaded = false;
								aborted = false;
								startcalc = true;
							}
							else if (newpixelsize >= 2 * minpix)
							{
								newpixelsize /= 2;
								bufferloaded = false;
								aborted = false;
								startcalc = true;
							}
						}
					}

					if (startcalc)
					{
						active = true;
						// With calc_enable false (its default), the pass is marked aborted, so no
						// bitmap is copied, but BmpChanged and the rest of the bookkeeping still
						// run.
						if (calc_enable)
						{
							Monitor.Enter(this);
							calculate_bitmap();
							Monitor.Exit(this);
						}
						else
						{
							aborted = true;
						}
						// An aborted pass leaves bild.bmp showing the previous image.
						if (!aborted)
						{
							Monitor.Enter(this);

							bild.bmp = new Bitmap(graphics_buffer);
							refresh_pspl();

							Monitor.Exit(this);

							bild.draw.Invalidate();
						}
						
						if (BmpChanged != null)
						{
							BmpReadyArgs d = new BmpReadyArgs(bmp_buffer);
							BmpChanged(this, d);
						}

						if (!bild.draw.mouseover) // kein mousecommand nach calc
						{
							Freqdraw(); // update xf/xb drawing
                        }


                        // Records the block size just rendered.
                        pixelsize = newpixelsize;

						firststart = false;
						startcalc = false;

						finished = true;
						bufferloaded = false;
					}

					active = false;

					if (bild.draw.mouseover == true)
					{
						PointFreqdraw(bild.draw.actx, bild.draw.acty);
					}
					if (bild.draw.mouseexit == true) // mouse ausserhalb main chart
					{
						bild.draw.mouseexit = false;
						frqdraw.xaxis.Invalidate();
						Freqdraw(); // update xf/xb drawing
                    }

					// Änderung: X-Scalingfaktor   
					if (bild.xscalechanged == true)
					{
						frqdraw.scalefactor = bild.draw.scalefactor;
                        metertopixel = bild.draw.scalefactor;

						bild.xaxis.scalefactor = bild.draw.scalefactor;
						frqdraw.draw.scalefactor = bild.draw.scalefactor;
						frqdraw.xaxis.xmax_unit = bild.xaxis.xmax_unit;

                        Freqdraw(); // update xf/xb drawing

                        bild.xscalechanged = false;
						startrequest = true;
						bild.xaxis.Invalidate();
					}

					// Änderung: Y-Scalingfaktor 
					if (frqdraw.yscalechanged == true)
					{
						frqdraw.yscalechanged = false;
						Freqdraw();
					}

					// Änderung in bild
					if (frqdraw.xscalechanged == true)
					{
						bild.draw.scalefactor = frqdraw.xaxis.scalefactor;
						bild.xaxis.scalefactor = frqdraw.xaxis.scalefactor;
						bild.xaxis.xmax_unit = frqdraw.xaxis.xmax_unit;
                        metertopixel = bild.draw.scalefactor;

                        frqdraw.xscalechanged = false;
						startrequest = true;
						Freqdraw();
						frqdraw.xaxis.Invalidate();
						bild.xaxis.Invalidate();
					}
					Thread.Sleep(10);
				}
			}

            /// <summary>
            /// Aktuelle Wertermittlung 
            /// </summary>
            public double calc_spl(double freq, int xpixel, int ypixel, int pixelsize, double scalefactor)
			{
				int simpos = myline.no_of_simpos;

				double sum = 0;

				double beam_x = xpixel * pixelsize / scalefactor;
				double beam_y = ypixel * pixelsize / scalefactor;

				double dist1 = beam_x - myline.box_position[0];
				double angle1 = 0;

				double real = 0;
				double imag = 0;
				double dist = 0;
				double delay = 0;

				double soundtime = 0.00294; // [s/m]
				double fmessung = freq;

				for (int fw = -2; fw <= 2; fw++)
				{
					double w = 2 * Math.PI * (1 + fw * 0.1) * fmessung;

					double Real = 0;
					double Imag = 0;
					for (int j = 1; j <= simpos; j++) // simpos = no_of_speaker * no_of_speaker_head
					{
						angle1 = beam_y - myline.sim_pos[j];
						dist = Math.Sqrt(dist1 * dist1 + angle1 * angle1);
						// Keeps the amplitude finite when a pixel lands on a sample point.
						if (dist < 0.000001)
							dist = 0.000001;
						delay = w * (soundtime * dist + myline.sim_pos_delay[j]);
						double gainv = Math.Sqrt(myline.sim_pos_gain[j]) / dist;
						real = gainv * Math.Cos(delay);
						imag = gainv * Math.Sin(delay);
						Real = Real + real;
						Imag = Imag + imag;
					}
					sum += Real * Real + Imag * Imag;
				}

				// With all gains at zero, the sum would be 0; the floor yields a very low level
				// instead of negative infinity from Log10.
				if (sum <= 0) sum = 1e-16;

				sum = sum / 5.0 / (myline.no_of_points_per_speaker * myline.no_of_points_per_speaker);
				sum = Math.Log10(sum);
				sum = 10 * sum;
				sum = myline.spl0 + sum;
				return (sum);
			}

            /// <summary>
            /// Erzeuge Chart-Graphik
            /// </summary>
            public void calculate_bitmap()
			{
				spl_min = legende.yaxis.yaxismin;
				spl_max = legende.yaxis.yaxismax;
				startrequest = false;
				active = true;
				myline.init_box(setup.frequency, setup.upsidedown);

				int xmax_local = xmax;
				int ymax_local = ymax;

				if (xmax_local < 1) xmax_local = 1;
				if (ymax_local < 1) ymax_local = 1;
				int pixelsize = newpixelsize;

				// Desc: Spl colors dependent on chart scaling [spl_xxx] from blue-white-yellow-white-red = 0-50-100-150-200
				double spl150 = spl_min + 3 / 4.0 * (spl_max - spl_min);  // 150
				double spl100 = spl_min + 2 / 4.0 * (spl_max - spl_min);  // 100
				double spl50 = spl_min + 1 / 4.0 * (spl_max - spl_min);  // 50
				// The bands split the range at 0.15, 0.25, 0.5 and 0.75 of its span. For 70..110
				// the boundaries are 76, 80, 90 and 100, and a level of 105 gives (255, 127, 0).
				double spl25 = spl_min + 0.6 * 1 / 4.0 * (spl_max - spl_min); 
				double spl0 = spl_min;
				double splm = spl_max;
				double splp = spl_min;
				double ggsteps150 = 255 / (spl_max - spl150);
				double ggsteps100 = 255 / (spl_max - spl100);
				double ggsteps25 = 255 / (spl100 - spl25);
				double ggsteps50 = 255 / (spl25 - spl0);
				
				progress = 0;

				int xsize = (int)(xmax_local / pixelsize);
				if (xsize < 1) xsize = 1;
				int ysize = (int)(ymax_local / pixelsize);
				if (ysize < 1) ysize = 1;

				graphics_buffer = new Bitmap(xsize, ysize);
				Graphics gbuffergraphics = Graphics.FromImage(graphics_buffer);

				double spl = 0;
				Color mycolor = Color.FromArgb(0, 0, 0);
				int count = 100;

				for (int x = 0; x * pixelsize <= xmax_local; x++)
				{
					if (bild.xscalechanged == true)
					{
						aborted = true;
						abortrequest = false;
						active = false;
						break;
					}
					for (int y = 0; y * pixelsize <= ymax_local; y++)
					{
						if (bild.xscalechanged == true)
						{
							aborted = true;
							active = false;
							break;
						}

						// Passes ysize - y so that the top bitmap row corresponds to the largest
						// vertical position.
						spl = calc_spl(setup.frequency, x, ysize - y, pixelsize, bild.draw.scalefactor);

						if (spl > splm)
						{
							mycolor = Color.FromArgb(255, 0, 0);
						}
						else if (spl > spl150)
						{
							mycolor = Color.FromArgb(255, (int)((255 - ggsteps150 * (spl - spl150))), 0);
						}
						else if (spl > spl100)
						{
							mycolor = Color.FromArgb((int)(ggsteps150 * (spl - spl100)), (int)(ggsteps100 * (spl - spl50)), 0);
						}
						else if (spl > spl50)
						{
							mycolor = Color.FromArgb(0, (int)(ggsteps100 * (spl - spl50)), (int)(255 - ggsteps25 * (spl - spl25)));
						}
						else if (spl > spl25)
						{
							mycolor = Color.FromArgb(0, 0, (int)(255 - ggsteps25 * (spl - spl25)));
						}
						else if (spl > splp)
						{
							mycolor = Color.FromArgb(0, 0, (int)(255 - ggsteps50 * (spl25 - spl)));
						}
						else
						{
							mycolor = Color.FromArgb(0, 0, 0);
						}
						gbuffergraphics.DrawRectangle(new Pen(mycolor, 1), x, y, x, y);

						// Progress is first reported after 100 pixels and then every 10, as a
						// percentage of the horizontal extent covered.
						count--;
						if (count <= 0)
						{
							count = 10;
							progress = 99.99 / xmax_local * (x * pixelsize);
							if (ProgressChanged != null)
							{
								SimulationProgressEventArgs e = new SimulationProgressEventArgs(progress);
								ProgressChanged(this, e);
							}
						}
					}
				}

				frqdraw.draw.Invalidate();
				frqdraw.xaxis.Invalidate();

				finished = true;
				active = false;
			}

            /// <summary>
            /// Erzeuge Y-Legende
            /// </summary>
            public void calculate_legende()
			{
				double spl_max = legende.yaxis.yaxismax;
				double spl_min = legende.yaxis.yaxismin;

				int xmax_local = legende.Width;
				int ymax_local = legende.Height;

				if (xmax_local < 1) xmax_local = 1;
				if (ymax_local < 1) ymax_local = 1;

				int pixelsize = 3;

				// Endstufen von 0,100 und 200dB
				double spl150 = spl_min + 3 / 4.0 * (spl_max - spl_min);
				double spl100 = spl_min + 2 / 4.0 * (spl_max - spl_min);
				double spl50 = spl_min + 1 / 4.0 * (spl_max - spl_min);
				double spl25 = spl_min + 0.6 * 1 / 4.0 * (spl_max - spl_min);
				double spl0 = spl_min;

				double colorsteps = 255 / (spl_max - spl150);
				double ggsteps150 = 255 / (spl_max - spl100);
				double ggsteps50 = 255 / (spl100 - spl25);
				double ggsteps100 = 255 / (spl25 - spl0);

				double actspl = spl_min;
				double maxspl = spl_max;

				int xsize2 = xmax_local / pixelsize;
				if (xsize2 < 1) xsize2 = 1;

				int ysize2 = ymax_local / pixelsize;
				if (ysize2 < 1) ysize2 = 1;

				Bitmap gl = new Bitmap(xsize2, ysize2);
				Graphics gbuffergraphics = Graphics.FromImage(gl);

				double spl = 0;
				Color mycolor = Color.FromArgb(0, 0, 0);

				// x counts rows of 3-pixel blocks down the legend height, and ptuy maps each row
				// to its SPL value.
				for (int x = 0; pixelsize * x <= ymax_local; x++)
				{
					spl = legende.ptuy(x, ysize2, legende.yaxis.yaxismin, legende.yaxis.yaxismax);

					if (spl > maxspl)
					{
						mycolor = Color.FromArgb(255, 0, 0);
					}
					else if (spl > spl150)
					{
						mycolor = Color.FromArgb(255, (int)((255 - colorsteps * (spl - spl150))), 0);
					}
					else if (spl > spl100)
					{
						mycolor = Color.FromArgb((int)(colorsteps * (spl - spl100)), (int)(ggsteps150 * (spl - spl50)), 0);
					}
					else if (spl > spl50)
					{
						mycolor = Color.FromArgb(0, (int)(ggsteps150 * (spl - spl50)), (int)(255 - ggsteps50 * (spl - spl25)));
					}
					else if (spl > spl25)
					{
						mycolor = Color.FromArgb(0, 0, (int)(255 - ggsteps50 * (spl - spl25)));
					}
					else if (spl > actspl)
					{
						mycolor = Color.FromArgb(0, 0, (int)(255 - ggsteps100 * (spl25 - spl)));
					}
					else
					{
						mycolor = Color.FromArgb(0, 0, 0);
					}
					gbuffergraphics.DrawRectangle(new Pen(mycolor, 1), 0, x, legende.Width, x);
				}
				if (gl != null)
				{
					// A copy of the drawn bitmap becomes the legend image.
					legende.bmp = new System.Drawing.Bitmap(gl);
				}
			}
		}
	}
}
