/*
 * Draws the focus graphs into a bitmap, calculates per-speaker steering delays, window gains and
 * highpass settings, and writes the setup to XML. The two draw methods render into
 * graphics_buffer, copy it into frqdraw.bmp and invalidate the control; the SPL for each point
 * comes from calc_spl. SetFocusBeam, bh_win through blackmanharris2, SetMuteGain2 and SetHighpass
 * write into myline.speaker and the matching myline.LineDaten entries. Each of them raises a
 * changed flag when a value differs or setup.allchanged is set. Device stack setters are called
 * only while datarefreshlock is true.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Calderix;
using Calderix.Graph;


namespace Calderix.Focus
{
	/// <summary>
	/// Class to calculate and display the principle lobe
	/// </summary>
	public partial class MasterPanel : System.Windows.Forms.Panel
	{
		/// <summary>
		/// All the functions that change the graph are called and calculated here
		/// </summary>
		public partial class BoxArray
		{
			/// <summary>
			/// Plots SPL against horizontal pixel position at the fixed frequency Frequenz, on a
			/// linear x-axis, as one yellow polyline with one point per bitmap column.
			/// </summary>
			public void Freqdraw()
			{

				frqdraw.progress_enabled = false;
				frqdraw.progressbar.Visible = false;
				frqdraw.boxpic.Enabled = false;
				frqdraw.boxpic.visible = false;
				frqdraw.boxpic.Width = 0;
				frqdraw.xaxis.log = false;
				frqdraw.yaxis.yaxismode = 1;
				// Bitmap needs width and height of at least 1, so zero or negative sizes are
				// raised to 1 before allocation.
				if (frqdraw.draw.xmaxbmp < 1)
				{
					frqdraw.draw.xmaxbmp = 1;
				}
				if (frqdraw.draw.ymaxbmp < 1)
				{
					frqdraw.draw.ymaxbmp = 1;
				}
				graphics_buffer = new Bitmap(frqdraw.draw.xmaxbmp, frqdraw.draw.ymaxbmp);
				Graphics g = Graphics.FromImage(graphics_buffer);
				g.Clear(Color.Black);
				frqdraw.clearbuttonvisible = false;
				double spl = 0;
				Color p_color = Color.Yellow;
				if (pixelsize <= 0)
				{
					pixelsize = 3;
				}
				int ymax_p = ymax / pixelsize;
				int Ypoint = 0;
				int Xpoint = 0;
				// Passed to calc_spl as the fixed second coordinate, 1.8 times metertopixel.
				int maxx = (int) (1.8 * metertopixel);
				Pen tpen;
				
				g.SmoothingMode = SmoothingMode.AntiAlias;
				Color gridcolors = System.Drawing.Color.DarkGray;
				//Grid x-axis
				for (int x = 0; (x) * ((int)getxsteplin(frqdraw.scalefactor)) < (1.01 * frqdraw.xaxis.xmax_unit); x = x + 1)
				{
					// Vertical grid line for step x, scaled by scalefactor. The loop stops once x
					// steps pass 1.01 times xmax_unit, so the last line at the axis end is still
					// drawn.
					float xline = (float)(frqdraw.scalefactor * (frqdraw.xaxis.Left +((int)getxsteplin(frqdraw.scalefactor))*x) * 0.995 - 3);
					tpen = new Pen(gridcolors, 1);
					g.DrawLine(tpen, xline, frqdraw.Top, xline, frqdraw.Bottom + 10);
				}
				//Grid Y-axis
				double ystep = getystep(frqdraw.yaxis.yaxismin, frqdraw.yaxis.yaxismax);
				// Snaps the first horizontal grid line to a multiple of ystep near yaxismin; for
				// min 62 and step 10 it starts at 60.
				double y = System.Math.Round(frqdraw.yaxis.yaxismin / ystep) * ystep;
				while (y <= frqdraw.yaxis.yaxismax)
				{
					int ypoint = utpy(y, frqdraw.draw.Height - 4, frqdraw.yaxis.yaxismin, frqdraw.yaxis.yaxismax);
					tpen = new Pen(gridcolors, 1);
					g.DrawLine(tpen, 0, ypoint, frqdraw.draw.Right, ypoint);
					y = y + ystep;
				}
				//drawing graph
				for (int i = 1; i<= frqdraw.draw.xmaxbmp; i++)
				{
					spl = calc_spl(Frequenz, i, maxx, 1, metertopixel); //in SPL
					// An empty y range would divide by zero below, so it falls back to
					// spl_min..spl_max. The grid above was already drawn with the old range.
					if (frqdraw.yaxis.yaxismax - frqdraw.yaxis.yaxismin == 0)
					{
						frqdraw.yaxis.yaxismin = spl_min;
						frqdraw.yaxis.yaxismax = spl_max;
					}
					// Maps SPL into the bitmap with the top row at yaxismax. With range 60..120,
					// spl 90 and a height of 200, the point lands at row 100.
					int ypoint = (int)(frqdraw.draw.ymaxbmp * (1 - (spl - frqdraw.yaxis.yaxismin) / (frqdraw.yaxis.yaxismax - frqdraw.yaxis.yaxismin)));
					// The first segment starts from column 0 at the first point's height, so the
					// curve does not begin with a jump from row 0.
					if (i == 1)
					{
						Ypoint = ypoint;
					}
					Pen mypen = new Pen(p_color, 1);
					g.DrawLine(mypen, Xpoint, Ypoint, i, ypoint);
					Ypoint = ypoint;
					Xpoint = i;
				}
				if (graphics_buffer != null)
				{
					// Copies the buffer so frqdraw keeps its own bitmap when graphics_buffer is
					// replaced on the next draw.
					frqdraw.bmp = new Bitmap(graphics_buffer);
				}

				frqdraw.draw.Invalidate();
			}		


			/// <summary>
			/// Plots the frequency response at one chosen point from 80 Hz to 10 kHz on a log
			/// x-axis, as a red polyline with one point every Xinc pixels.
			/// </summary>
			public void PointFreqdraw(int pointx, int pointy)
			{
				// These axis settings are fixed on every call, so any earlier x range on frqdraw
				// is overwritten.
				frqdraw.xaxis.log = true;
				frqdraw.yaxis.yaxismode = 1;
				frqdraw.xaxis.xmax_unit = 10000;
				frqdraw.xaxis.xmin_unit = 80;

				if (frqdraw.draw.xmaxbmp < 1)
				{
					frqdraw.draw.xmaxbmp = 1;
				}
				if (frqdraw.draw.ymaxbmp < 1)
				{
					frqdraw.draw.ymaxbmp = 1;
				}

				graphics_buffer = new Bitmap(frqdraw.draw.xmaxbmp, frqdraw.draw.ymaxbmp);
				Graphics g = Graphics.FromImage(graphics_buffer);
				g.Clear(Color.Black);
				double spl = 0;
				Color p_color = Color.Red;
				if (pixelsize == 0)
				{
					pixelsize = 1;
				}
				int ymax_p = ymax / pixelsize;
				int Ypoint = 0;
				int Xpoint = 1;
				double distanceMeter = metertopixel;

				//Datapoints
				double frqpt = 10;
				// Frequency sample spacing in pixels; 400 columns give 200 points.
				int Xinc = 2;
				// deltax is the log10 span per pixel, from xmin_unit up to xmax_unit. For 400 pixels,
				// 80 Hz and 10 kHz, deltax = (4 - log10 80) / 400 ≈ 0.00524.
				double deltax = (System.Math.Log10(frqdraw.xaxis.xmax_unit) -  System.Math.Log10(frqdraw.xaxis.xmin_unit))/frqdraw.draw.xmaxbmp ;

				Pen tpen;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				Color gridcolors = System.Drawing.Color.DarkGray;
				//Grid x-axis
				for (int i = 10; i <= 10000; i = 10 * i)
				{
					// Draws lines at i*j for each decade i = 10, 100, 1000 and 10000 and j =
					// 0..10, giving the decade and sub-decade marks. The full sweep runs past 80
					// Hz and 10 kHz on both sides, and utpxlog places those values.
					for (int j = 0; j <= 10; j++)
					{
						int xline = utpxlog(i * j, frqdraw.draw.xmaxbmp, frqdraw.xaxis.xmin_unit, frqdraw.xaxis.xmax_unit);
						int yline1 = utpy(frqdraw.yaxis.yaxismin, frqdraw.draw.ymaxbmp, frqdraw.yaxis.yaxismin, frqdraw.yaxis.yaxismax);
						int yline2 = utpy(frqdraw.yaxis.yaxismax, frqdraw.draw.ymaxbmp, frqdraw.yaxis.yaxismin, frqdraw.yaxis.yaxismax);
						tpen = new Pen(gridcolors, 2);
						g.DrawLine(tpen, xline - 1, yline1, xline - 2, yline2);
					}
				}
				//Grid Y-axis
				double ystep = getystep(frqdraw.yaxis.yaxismin, frqdraw.yaxis.yaxismax);
				double y = System.Math.Round(frqdraw.yaxis.yaxismin / ystep) * ystep;
				while (y <= frqdraw.yaxis.yaxismax)
				{
					
					int xline1 = utpxlog(frqdraw.xaxis.xmin_unit, frqdraw.draw.xmaxbmp, frqdraw.xaxis.xmin_unit, frqdraw.xaxis.xmax_unit);
					int xline2 = utpxlog(frqdraw.xaxis.xmax_unit, frqdraw.draw.xmaxbmp, frqdraw.xaxis.xmin_unit, frqdraw.xaxis.xmax_unit);
					int yline = utpy(y, frqdraw.draw.ymaxbmp, frqdraw.yaxis.yaxismin, frqdraw.yaxis.yaxismax);
					tpen = new Pen(gridcolors, 1);
					g.DrawLine(tpen, xline1, yline, xline2, yline);
					y = y + ystep;
				}

				//drawing graph
				for (int i = 1;  Xinc*i<= frqdraw.draw.xmaxbmp; i++)
				{
					// The frequency at pixel x is xmin_unit * 10^(x * deltax). Pixel 0 gives
					// xmin_unit and the last pixel gives xmax_unit.
					frqpt = frqdraw.xaxis.xmin_unit * System.Math.Pow(10,Xinc*i*deltax); //Datapoints
					// The y passed is ymax minus pointy, so the second coordinate is counted from
					// ymax rather than from the top of the view. With 400 columns, i = 1 is pixel
					// 2 and about 81.9 Hz.
					spl = calc_spl(frqpt , pointx,  ymax - pointy, 1, distanceMeter); //in SPL
					if (frqdraw.yaxis.yaxismax - frqdraw.yaxis.yaxismin == 0)
					{
						frqdraw.yaxis.yaxismin = spl_min;
						frqdraw.yaxis.yaxismax = spl_max;
					}

					// Same SPL-to-row mapping as in Freqdraw, applied after the empty-range
					// fallback above.
					int ypoint = (int)(frqdraw.draw.ymaxbmp * (1 -(spl - frqdraw.yaxis.yaxismin)/(frqdraw.yaxis.yaxismax- frqdraw.yaxis.yaxismin)));
					if (i == 1) {
						Ypoint = ypoint;
					}

					Pen mypen = new Pen(p_color, 2);
					g.DrawLine(mypen, Xpoint,Ypoint,Xinc*i,ypoint);
					Ypoint=ypoint;
					Xpoint=Xinc*i;
				}
				if (graphics_buffer != null) 
				{ 
					frqdraw.bmp = new Bitmap(graphics_buffer);
				}
            
				frqdraw.draw.Invalidate();
				frqdraw.xaxis.Invalidate();
				// Redrawing here ends the current hover state.
				mouseover = false;
			}		



			/// <summary>
			/// Computes one delay per speaker for the channel: a linear steering delay for angle,
			/// plus a half-sine curvature scaled by beam when beamon is set. Delays are shifted so
			/// the smallest is 10 µs, then sent either through SetLFdelay or written into LineDaten
			/// and the stack delays.
			/// </summary>
			public void SetFocusBeam(int channel, double beam, double angle, bool beamon, bool upsidedown, double delay)
			{
				upsidedown = false;
				double mintime = 1000;
				double distance = 0;
				double spacing = 0.101;
				double sumabstand =0;
				double acurve =(System.Math.PI)/myline.no_of_speaker;
				double delayfactor;
				double anz = angle;
				if (upsidedown == true) {anz = anz * -1;}
				// Speaker 1 is the reference for the cumulative steering delays.
				myline.speaker[1].delay[channel] = 0;
				for (int i=1; i <= myline.no_of_speaker; i++)
				{
					if (i > 1)
					{
						distance = myline.speaker[i].position - myline.speaker[i-1].position;
						// Adds each gap's travel time at 340 m/s, in seconds. Gaps of 0.1 m at 30°
						// add about 0.000147 s per speaker.
						sumabstand = sumabstand + distance * System.Math.Sin((System.Math.PI / 180) * anz)/340;
						myline.speaker[i].delay[channel] = sumabstand;
					}
				}

					for (int i=1; i <= myline.no_of_speaker; i++)
					{
						if (beamon == true)
						{
							if (i == 1)
							{
								// Spacing comes from the first two speakers, so this branch reads
								// speaker[2].
								spacing = System.Math.Abs(myline.speaker[i].position - myline.speaker[i + 1].position);
							}
							if (i > 1)
							{
								distance = System.Math.Abs(myline.speaker[i].position - myline.speaker[i-1].position);
							}
							else if (i < myline.no_of_speaker)
							{
								distance = System.Math.Abs(myline.speaker[i].position - myline.speaker[i+1].position);
							}
							else
							{
								distance = myline.speaker_spacing;
							}
							// Half-sine across the array, largest near the middle speaker. For 16
							// speakers, i = 8 gives sin(7.5π/16) ≈ 0.995.
							delayfactor =	System.Math.Sin(acurve * (i -0.5))/100000;
							// The negative sign makes the middle speakers earliest. With beam 10,
							// 16 speakers and a 0.1 m spacing, speaker 8 is shifted by about
							// −7.96e-5 s.
							myline.speaker[i].delay[channel] += -(beam/2) * myline.no_of_speaker * spacing * delayfactor;
						}
					    // mintime starts at 1000 s, so the first speaker's delay always replaces
					    // it.
					    if (mintime > myline.speaker[i].delay[channel])
						{
							mintime = myline.speaker[i].delay[channel];
						}
					}

					maxt = 0;
					for (int i = 1; i <= myline.no_of_speaker; i++)
					{
						// Shifts all delays so the smallest becomes 0.00001 s, which keeps every
						// delay positive whatever the angle's sign.
						myline.speaker[i].delay[channel] = myline.speaker[i].delay[channel]-mintime+0.00001;
					}

                    if (this.setup.BoxId != 0) 
				    {
                        // Firmware up to 2.2 on the four named device types takes the SetLFdelay
                        // path. Only the other path updates maxt, so after SetLFdelay it stays 0.
                        if ((this.setup.firmwareversion[0] < 2 | (this.setup.firmwareversion[0] == 2 & this.setup.firmwareversion[1] <= 2)) & (this.setup.DeviceName == "LF-120" | this.setup.DeviceName == "LFI-120" | this.setup.DeviceName == "LF-220" | this.setup.DeviceName == "LFI-220"))
                        {
                            SetLFdelay(channel, myline.no_of_speaker, this.setup.BoxId);

                        }
                        else
                        {
                            for (int i = 1; i <= myline.no_of_speaker; i++)
                            {
                                // LineDaten holds at most 64 speakers; later speakers only feed
                                // maxt.
                                if (i <= 64)
                                {
                                    // A write is queued when the delay differs or when allchanged
                                    // forces a full resend.
                                    if (myline.LineDaten.focusdelay[channel, i].delay != myline.speaker[i].delay[channel] | this.setup.allchanged == true)
                                    {
                                        myline.LineDaten.focusdelay[channel, i].delay = myline.speaker[i].delay[channel];
                                        myline.LineDaten.focusdelay[channel, i].changed = true;
                                        myline.LineDaten.focusdelay[channel, i].id = myline.speaker[i].subid;
                                        myline.LineDaten.changed = true;
                                    }

                                    if ((this.setup.BoxId >= 2000) && (myline.LineDaten.Delay[i] != null))
                                    {
                                        // Stack delays are in milliseconds plus the delay
                                        // argument. Speaker delay 0.0002 s with delay 5 gives 5.2.
                                        if ((myline.LineDaten.Delay[i].Delay != 1000 * myline.speaker[i].delay[channel] + delay) | (this.setup.allchanged == true))
                                        {
                                            myline.LineDaten.focusdelay[channel, i].changed = false;
                                            myline.LineDaten.changed = false;
                                            myline.LineDaten.Delay[i].Changed = false;
                                            // The lock is held around SetStackDelay. The changed
                                            // flags are cleared just before it, so this speaker is
                                            // not queued again through the LineDaten flags.
                                            datarefreshlock = true;
                                            myline.LineDaten.Delay[i].SetStackDelay(1000 * myline.speaker[i].delay[channel] + delay);
                                            myline.LineDaten.Delay[i].On = true;
                                            datarefreshlock = false;
                                        }
                                    }
                                }

                                // maxt ends as the largest normalized delay over all speakers,
                                // including those past 64.
                                if (maxt < myline.speaker[i].delay[channel])
                                {
                                    maxt = myline.speaker[i].delay[channel];
                                }
                            }
                        }
                    }
				}


			/// <summary>
			/// With on false, zeroes channel 2 gain on every speaker and queues -140 for each
			/// LineDaten gain2 entry that differs; with on true it does nothing.
			/// </summary>
			public void SetMuteGain2(bool on)
			{
				double acurve = (System.Math.PI)/myline.no_of_speaker;
				for (int i=1; i <= myline.no_of_speaker; i++)
				{
					if (on == false)
					{
						myline.speaker[i].gain[2] = 0;
						if(i <= 64)
						{
							if( (myline.LineDaten.gain2[i].gain != -140 ) | (this.setup.allchanged == true))
							{
								myline.LineDaten.gain2[i].gain = -140;	
								myline.LineDaten.gain2[i].changed = true;	
								myline.LineDaten.gain2[i].id = myline.speaker[i].subid;
								myline.LineDaten.changed = true;
							}
						}
					}
				}
			}


			/// <summary>
			/// Sets the channel highpass given by index, 1 or 2. It updates xover1 or xover2 in
			/// LineDaten and every speaker's hipass entry; other index values change nothing.
			/// </summary>
			public void SetHighpass(double freq, bool on, int index)
			{
				if (index == 1)
				{
					// & binds tighter than |, so a frequency change counts only while the filter
					// is on. Toggling on or off, or allchanged, always counts.
					if ((this.setup.allchanged == true) | (myline.LineDaten.xover1.on != on) | (myline.LineDaten.xover1.freq != freq)&(on==true))
					{
						// The stored frequency is truncated to whole units, and flags mirrors on
						// as 1 or 0.
						myline.LineDaten.xover1.freq = (int)freq;
						myline.LineDaten.xover1.on = on;
						int f1;
						if (on == true) { f1=1;} else {f1=0;}
						myline.LineDaten.xover1.flags = f1;
						myline.LineDaten.xover1.id = this.setup.BoxId;
						myline.LineDaten.xover1.changed = true;
						myline.LineDaten.changed = true;
					}

					for (int i = 1; i <= myline.no_of_speaker; i++)
					{
						if (on == true)
						{
							myline.speaker[i].hipass[1] = freq;
						}
						else 
						{
							// A disabled filter is held as 1 rather than left at the last
							// frequency.
							myline.speaker[i].hipass[1] =1; 
						}
					}
				}

				if (index == 2)
				{
						if ((this.setup.allchanged == true) | (myline.LineDaten.xover2.on != on) | (myline.LineDaten.xover2.freq != freq)&(on==true))
						{
							myline.LineDaten.xover2.freq = (int)freq;
							myline.LineDaten.xover2.on = on;
							int f2;
							if (on == true) { f2=1;} else {f2=0;}
							myline.LineDaten.xover2.flags = f2;
							myline.LineDaten.xover2.id = this.setup.BoxId;
							myline.LineDaten.xover2.changed = true;
							myline.LineDaten.changed = true;
						}
						for (int i = 1; i <= myline.no_of_speaker; i++)
						{
							if (on == true)
							{
								myline.speaker[i].hipass[2] = freq;
							}
							else 
							{
								myline.speaker[i].hipass[2] =1; 
							}
						}
				}
			}


			/// <summary>
			/// Sets one speaker's linear gain as 10^(gain/10) times a three-term Blackman-Harris
			/// weight. The window peak is placed by center, given as a percentage.
			/// </summary>
			public void bh_win(double gain, bool on, int ch, double center,int index)
			{
			
				if (this.setup.beamspliton)
				{
					// Beam split lowers each channel by 3 dB before conversion.
					gain += -3;
				}
				double centervalue = center;
				// center gives the share of speakers left of the peak. For 16 speakers and center
				// 25, center_speaker is 12 and anz1 is 4.
				int center_speaker = (int)(myline.no_of_speaker - System.Math.Round(myline.no_of_speaker*centervalue/100));
				if (center_speaker == 0) {center_speaker = 1;}
				int anz1 = myline.no_of_speaker - center_speaker;
				int indices2 = 0;
				double a_r = (System.Math.PI) / myline.no_of_speaker;
			
			
			
					// Left side: speakers 1..anz1 use k = index, and t = π(2k−1)/(2·anz1) climbs
					// toward π at the peak. For anz1 = 4, k = 1 gives weight 0.0196 and k = 4
					// gives 0.939.
					if (index <= myline.no_of_speaker*centervalue/100)
					{
						indices2 = index;
						if (anz1 == 0) anz1 = 1;
						a_r = System.Math.PI/(anz1)/2;
				
					   	indices2 = index;
				
					}
					else
					{
						indices2 = center_speaker;
						a_r = (System.Math.PI)/(center_speaker)/2;
					    // Right side: k counts back from the last speaker, so the far end gets the
					    // lowest weight and the speaker next to the peak the highest.
					    // center_speaker speakers share this half.
					    indices2 = myline.no_of_speaker - index +1;
				
					}
				    if (on == true)
				    {
					// The cosine terms reduce to a0 − a1·cos(t) + a2·cos(2t), which is about 0.005
					// at t = 0 and 1.0 at t = π. The weight is therefore always positive, which
					// the later log10 needs.
					myline.speaker[index].gain[ch] =1 * ( (System.Math.Pow(10,gain/10))* 1 * (0.42323 - 0.49755 * System.Math.Cos(2 * a_r * (2 * indices2 - 1) / 2) + 0.07922 *(System.Math.Cos(4 * a_r * ( 2 * indices2 -1) / 2) ) ) );
				}
				else 
				{ 
					// Without the window every speaker gets the same gain, 1 for 0 dB.
					myline.speaker[index].gain[ch] = (System.Math.Pow(10,gain/10));
				}
		}



			/// <summary>
			/// Applies the channel 1 window to every speaker through bh_win and queues each changed
			/// gain in dB. For BoxId 2000 and above, it also pushes the gain to the device stack.
			/// </summary>
			public void blackmanharris(double gain, double center, bool on)
			{
				double acurve = (System.Math.PI)/myline.no_of_speaker; 
				for (int i=1; i <= myline.no_of_speaker; i++)
				{
					int anz = myline.no_of_speaker;
					bh_win(gain, on, 1, center, i);
					if (i <= 64)
					{
						// Converts back to dB, which equals gain plus 10·log10(weight). A weight
						// of 0.0196 stores about −17.1 dB.
						if( (this.setup.allchanged == true) | (myline.LineDaten.gain1[i].gain != 10*System.Math.Log10(myline.speaker[i].gain[1])) )
						{
							myline.LineDaten.gain1[i].gain = 10*System.Math.Log10(myline.speaker[i].gain[1]);	
							myline.LineDaten.gain1[i].changed = true;	
							myline.LineDaten.gain1[i].id = myline.speaker[i].subid;
							myline.LineDaten.changed = true;
							// Stack gains are pushed only for BoxId 2000 and above, under
							// datarefreshlock. LineDaten.changed is cleared so the same values are
							// not queued again.
							if ((myline.LineDaten.Gain[i] != null)&(this.setup.BoxId >= 2000))
							{
								datarefreshlock = true;
								myline.LineDaten.changed = false;
								myline.LineDaten.Gain[i].SetStackGain(10*System.Math.Log10(myline.speaker[i].gain[1]));	
								myline.LineDaten.changed = false;
								datarefreshlock = false;
							}
						}
					}
				}
			}


			/// <summary>
			/// Channel 2 version of blackmanharris, which only queues the LineDaten gain2 entries
			/// and never pushes stack gains.
			/// </summary>
			public void blackmanharris2(double gain, double center, bool on)
			{
				double acurve = (System.Math.PI)/myline.no_of_speaker;
				for (int i=1; i <= myline.no_of_speaker; i++)
				{
					bh_win(gain, on, 2, center,i);
					if (i <= 64)
					{
						if( (this.setup.allchanged == true) | (myline.LineDaten.gain2[i].gain != 10*System.Math.Log10(myline.speaker[i].gain[2]) ) )
						{
							myline.LineDaten.gain2[i].gain = 10*System.Math.Log10(myline.speaker[i].gain[2]);	
							myline.LineDaten.gain2[i].changed = true;	
							myline.LineDaten.gain2[i].id = myline.speaker[i].subid;
							myline.LineDaten.changed = true;
						}
					}
				}
			}


			/// <summary>
			/// Serialises setup as indented ASCII XML into a MemoryStream. The stream is left
			/// positioned at its end.
			/// </summary>
			public MemoryStream StoreDataToStream()
			{
				int flag;
				NumberFormatInfo info = new NumberFormatInfo();
				info.NumberDecimalSeparator = ".";
				info.PositiveSign = "+";
				info.NegativeSign = "-";
				MemoryStream oStream = new MemoryStream();
				// open xml writer
				XmlTextWriter oWriter = new XmlTextWriter(oStream, System.Text.Encoding.ASCII);
				// Each WriteStartAttribute is closed implicitly by the next attribute or element,
				// so no WriteEndAttribute calls are needed.
				oWriter.Formatting = Formatting.Indented;

				// write header
				oWriter.WriteStartDocument();
				oWriter.WriteStartElement("project");
				oWriter.WriteStartAttribute("type");
				oWriter.WriteValue("focus");
				oWriter.WriteStartAttribute("version");
				oWriter.WriteValue("1.0");
				

				oWriter.WriteStartElement("parameters");
				oWriter.WriteStartAttribute("id");
				oWriter.WriteValue(setup.BoxId);
				oWriter.WriteStartAttribute("freq");
				oWriter.WriteValue(setup.frequency);
				oWriter.WriteStartAttribute("distance");
				oWriter.WriteValue(setup.arraydistance);
				// positions closes at its own WriteEndElement, so the later userdata element is
				// still a child of parameters.
				oWriter.WriteStartElement("positions");
				oWriter.WriteStartElement("position");
				oWriter.WriteStartAttribute("axis");
				oWriter.WriteValue("x");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.positionx);
				oWriter.WriteEndElement();
				oWriter.WriteStartElement("position");
				oWriter.WriteStartAttribute("axis");
				oWriter.WriteValue("y");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.positiony);
				oWriter.WriteEndElement();
				oWriter.WriteStartElement("position");
				oWriter.WriteStartAttribute("axis");
				oWriter.WriteValue("z");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.positionz);
				oWriter.WriteEndElement();
				oWriter.WriteEndElement();
				
				oWriter.WriteStartElement("userdata");
				oWriter.WriteStartAttribute("split");
				oWriter.WriteValue(setup.beamspliton);
				oWriter.WriteStartAttribute("upsidedown");
				oWriter.WriteValue(setup.upsidedown);
				oWriter.WriteStartElement("angle");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("1");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.angle1);
				oWriter.WriteEndElement();
				oWriter.WriteStartElement("angle");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("2");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.angle2);
				oWriter.WriteEndElement();
				oWriter.WriteStartElement("beam");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("1");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.beam1);
				oWriter.WriteStartAttribute("flags");
				// Booleans such as beamon, hpon and bhw are written as flags 1 or 0. split and
				// upsidedown are written as booleans.
				if (setup.beamon1 == true) flag=1; else flag=0;
				oWriter.WriteValue(flag);
				oWriter.WriteEndElement();
				oWriter.WriteStartElement("beam");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("2");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.beam2);
				oWriter.WriteStartAttribute("flags");
				if (setup.beamon2 == true) flag=1; else flag=0;
				oWriter.WriteValue(flag);
				oWriter.WriteEndElement();
				oWriter.WriteStartElement("hipass");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("1");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.hipass1);
				oWriter.WriteStartAttribute("flags");
				if (setup.hpon1 == true) flag=1; else flag=0;
				oWriter.WriteValue(flag);
				oWriter.WriteEndElement();
				oWriter.WriteStartElement("hipass");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("2");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.hipass2);
				oWriter.WriteStartAttribute("flags");
				if (setup.hpon2 == true) flag=1; else flag=0;
				oWriter.WriteValue(flag);
				oWriter.WriteEndElement();

				oWriter.WriteStartElement("window");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("1");
				oWriter.WriteStartAttribute("flags");
				if (setup.bhw1 == true) {flag = 1;} else {flag = 0;}
				oWriter.WriteValue(flag);
				oWriter.WriteEndElement();
				
				oWriter.WriteStartElement("window");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("2");
				oWriter.WriteStartAttribute("flags");
				if (setup.bhw2 == true) {flag = 1;} else {flag = 0;}
				oWriter.WriteValue(flag);
				oWriter.WriteEndElement();

				oWriter.WriteStartElement("center");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("1");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.center1);
				oWriter.WriteEndElement();

				oWriter.WriteStartElement("center");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("2");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.center2);
				oWriter.WriteEndElement();

				oWriter.WriteStartElement("gain");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("1");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.gain1);
				oWriter.WriteEndElement();
				
				oWriter.WriteStartElement("gain");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("2");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.gain2);
				oWriter.WriteEndElement();

				// Only one delayoffset, tagged channel 1, is written.
				oWriter.WriteStartElement("delayoffset");
				oWriter.WriteStartAttribute("channel");
				oWriter.WriteValue("1");
				oWriter.WriteStartAttribute("value");
				oWriter.WriteValue(setup.delayoffset);
				oWriter.WriteEndElement();

				oWriter.WriteEndElement();// userdata
				oWriter.WriteEndElement();// parameters
				oWriter.WriteEndElement();// project
				

				// Flushes buffered text into the stream before it is returned.
				oWriter.Flush();

				return oStream;
			}


			/// <summary>
			/// store data to file
			/// </summary>
			public void StoreData(string strFileName)
			{
				MemoryStream oStream = new MemoryStream();
				oStream = this.StoreDataToStream();
				FileStream oStore;
				try
				{
					// open output file name
					oStore = new FileStream(strFileName, FileMode.Create);
					// WriteTo copies the whole buffer regardless of its position, so the stream
					// does not need rewinding.
					oStream.WriteTo(oStore);
					oStore.Close();
				}
				catch
				{
					// Every exception from opening or writing ends here with the same message.
					MessageBox.Show("Save File", "File is used by another application!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

		
		}
	}
}
