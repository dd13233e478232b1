/*
 * Implements a plotting panel: a plot surface, an x axis strip along the bottom, a y axis strip on
 * the left, and a right-hand strip that holds a clear button and a progress bar on the x axis. The
 * constructor builds the nested docked layout and wires the mouse and paint handlers. Wheel and
 * drag handlers change the shared range fields (xmax_unit, xmin_unit, yaxismin, yaxismax,
 * scalefactor), set the xscalechanged or yscalechanged flag and invalidate, so the paint handlers
 * redraw ticks, labels and points from those fields. The ptu* and utp* helpers convert between
 * pixels and units on linear or log10 scales.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace Calderix.Graph
{
	public class Fgraph : System.Windows.Forms.Panel
	{
        #region Klassen

        /// <summary>
        /// Only its Top and Left are read, as the first two arguments of the rectangle the bitmap
        /// is stretched into.
        /// </summary>
        public Panel dpanel = new Panel();
        public ProgressBar progressbar = new ProgressBar();
        /// <summary>
        /// Points labelled on the plot by draw_Paint; every entry is cast to Pspl there, so
        /// anything else added here throws on the next paint. The clear button empties it.
        /// </summary>
        public ArrayList plist = new ArrayList();

        /// <summary>
        /// Lets Update re-invoke itself on the progress bar's own thread.
        /// </summary>
        private delegate void UpdateProgressBar(int val);

		public Draw draw = new Draw();
	
		public XPanel xaxis = new XPanel();
		public YPanel yaxis = new YPanel();

        public PictureBox xaxistop = new PictureBox();

		public YRPanel yaxisright = new YRPanel();
		public System.Windows.Forms.Button clrpts = new System.Windows.Forms.Button();
		public Boxpic boxpic = new Boxpic();

		/// <summary>
		/// Holds range and scale state for a plot surface; XPanel and YPanel inherit it, so the
		/// plot and each axis keep separate copies of these fields.
		/// </summary>
		public class Draw: PictureBox
		{
			public double xaxismin=0;
			public double xaxismax=0;
		
			public int xmaxbmp=0;
			public int ymaxbmp=0;

            /// <summary>
            /// Visible x range in units. The plot and the linear axis use only xmax_unit and start
            /// at 0; the log axis uses both ends.
            /// </summary>
            public double xmin_unit = 0;
			public double xmax_unit = 0;

			/// <summary>
			/// Visible y range, used only when yaxismode is 1.
			/// </summary>
			public double yaxismin = 60;
			public double yaxismax = 100;

            /// <summary>
            /// At 0 the y ticks follow draw.scalefactor and start at 0; at 1 they follow
            /// yaxismin..yaxismax, which drag and wheel on the y axis can change.
            /// </summary>
            public int yaxismode = 0;

			public bool log = false;

			/// <summary>
			/// Pixels per unit.
			/// </summary>
			public double scalefactor = 1;
			public int newpixelsize = 3;
	
			public bool redraw = true;

			public int actx = 1;
			public int acty = 1;
            /// <summary>
            /// Previous mouse coordinate; the drag handlers compare it with the current one to get
            /// direction and distance.
            /// </summary>
            public int lastx = 0;
            public int lasty = 0;

            public bool mouseover = false;
            public bool mouseexit = false;

		}

		public class XPanel:Draw
		{
		}

		public class YPanel:Draw
		{
		}

		public class YRPanel: PictureBox
		{
		}

		/// <summary>
		/// Child rectangle on the plot whose size and position are in units; draw_Paint multiplies
		/// them by draw.scalefactor to get pixels.
		/// </summary>
		public class Boxpic: PictureBox
		{
			public double laenge=1;
			public double breite=0.2;
			public double xposition=1;
			public double yposition=1;
			public double height=100;

			/// <summary>
			/// Separate from Control.Visible; setting it does not show or hide the control.
			/// </summary>
			public bool visible=true;
		}

		#endregion

		/// <summary>
		/// Image stretched over the whole plot area by draw_Paint before the point labels are
		/// drawn.
		/// </summary>
		public Bitmap bmp;
        public Bitmap graphics_buffer;

        /// <summary>
        /// Set to true by the handlers whenever they change the x or y range.
        /// </summary>
        public bool xscalechanged;
		public bool yscalechanged;
        public bool scalechanged;

        public bool progress_enabled;
        public bool clearbuttonvisible;

        public double scalefactor=1;

		public Fgraph()
		{
            Panel panel = new Panel();
            panel.Parent = this;
            panel.Dock = DockStyle.Fill;

			draw.Parent = panel;
			draw.Dock = DockStyle.Fill;
            draw.BorderStyle=System.Windows.Forms.BorderStyle.Fixed3D;
            draw.xmax_unit = 50.1;

			

			draw.Paint +=new PaintEventHandler(draw_Paint);
			draw.MouseWheel+=new MouseEventHandler(draw_MouseWheel );

			draw.MouseClick   +=new MouseEventHandler(draw_MouseClick);

			draw.MouseEnter +=new EventHandler(draw_MouseEnter);
			draw.MouseLeave +=new EventHandler(draw_MouseLeave);

			draw.MouseMove +=new MouseEventHandler(draw_MouseMove);

			boxpic.Parent = draw;
			boxpic.BackColor = Color.White;
			boxpic.Height = 50;
			boxpic.Width=10;
			boxpic.visible = false;

            Panel panel2 = new Panel();
            panel2.Parent = panel;
            panel2.Dock = DockStyle.Bottom;
            panel2.Height = 33;

			xaxis.Parent = panel2;
			xaxis.Dock = DockStyle.Fill;
			xaxis.Height = 33;
            xaxis.xmax_unit = 50;
			// Computed from whatever width xaxis has at this point; draw_MouseWheel later
			// overwrites it with draw.scalefactor.
			xaxis.scalefactor = xaxis.Width/xaxis.xmax_unit;

			xaxis.Paint +=new PaintEventHandler(xaxis_Paint);

			xaxis.MouseClick   +=new MouseEventHandler(draw_MouseClick);

			xaxis.MouseWheel+=new MouseEventHandler(draw_MouseWheel);

			xaxis.MouseMove +=new MouseEventHandler(xaxis_MouseMove);

            yaxis.Parent = panel;
            yaxis.Dock = DockStyle.Left;
            yaxis.Width = 33;

			yaxis.MouseClick   +=new MouseEventHandler(draw_MouseClick);
			yaxis.MouseWheel+=new MouseEventHandler(draw_MouseWheel);
			yaxis.Paint +=new PaintEventHandler(yaxis_Paint);

            yaxis.MouseMove +=new MouseEventHandler(yaxis_MouseMove);

            Panel panel3 = new Panel();
            panel3.Parent = panel;
            panel3.Dock = DockStyle.Top;
            panel3.Height = 10;

			
			yaxisright.Parent = panel;
			yaxisright.Dock = DockStyle.Right;
			yaxisright.Width = 100;


			clrpts.Parent = yaxisright;
            clrpts.Location = new Point(12, 205);
			clrpts.Text = "&Clear";
			clrpts.ForeColor = System.Drawing.Color.Black;
			clrpts.BackColor = System.Drawing.SystemColors.ButtonFace;
			clrpts.AutoSize=true;

            // Applied only here, from the value the field has during construction; a click on the
            // button hides it again.
            if (this.clearbuttonvisible)
            {
                clrpts.Visible = true;
            }
            else
            {
                clrpts.Visible = false;
            }                


            clrpts.Click +=new EventHandler(clrpts_Click);
            // A 6 px strip at the bottom of the x axis; Update resets its width on each call
            // because the axis width can change.
            progressbar.Parent = xaxis;
            progressbar.Location = new Point(0, xaxis.Height - 6);
            progressbar.Width = xaxis.Width;
            progressbar.Style = ProgressBarStyle.Continuous;
            progressbar.ForeColor = Color.Gray;
            progressbar.Height = 6;
            progressbar.Minimum = 0;
            progressbar.Maximum = 100;
            progressbar.Value = 0;
		}

		/// <summary>
		/// Log axis only, left-button drag. Moving right shrinks both ends by 1% (xmin_unit only
		/// while above 10, xmax_unit only while above 100); moving left grows them by 1% up to
		/// 10000 and 20000. For example, 20..20000 dragged right becomes 19.8..19800.
		/// </summary>
		private void xaxis_MouseMove(object sender, MouseEventArgs e)
		{

			if ((xaxis.log==true))
				if(e.Button.Equals(System.Windows.Forms.MouseButtons.Left))
				{
					if ((xaxis.lastx - e.X)<0)
					{
                        if (xaxis.xmin_unit > 10)
                        {
                            xaxis.xmin_unit = xaxis.xmin_unit * 0.99;
                        }
                        if (xaxis.xmax_unit > 100)
                        {
                            xaxis.xmax_unit = xaxis.xmax_unit * 0.99;
                        }
                    }
					else
					{
                        if (xaxis.xmin_unit < 1000*10)
                        {
                            xaxis.xmin_unit = xaxis.xmin_unit * 1.01;
                        }
                        if (xaxis.xmax_unit < 1000*20)
                        {
                            xaxis.xmax_unit = xaxis.xmax_unit * 1.01;
                        }
                    }

					// Updated only during a left drag, so the first move of a new drag compares
					// against the point where the previous drag ended.
					xaxis.lastx = e.X;

					this.xaxis.Invalidate();
					xscalechanged = true;

				}
		}

		/// <summary>
		/// Empties the point list, repaints the plot so the labels disappear, and hides the button.
		/// </summary>
		private void clrpts_Click(object sender, System.EventArgs e)
		{
			this.plist.Clear();
			this.draw.Invalidate();
            this.clrpts.Visible = false;
		}

		/// <summary>
		/// When called from another thread, it wraps itself in the delegate and runs again on the
		/// bar's thread, where the else branch applies. Any exception from Invoke is discarded. On
		/// the bar's thread, a value outside 0..100 makes ProgressBar.Value throw; 95 or above
		/// hides the bar.
		/// </summary>
		public void Update(int val)
		{

            if (this.progressbar.InvokeRequired == true)
            {

                UpdateProgressBar up = new UpdateProgressBar(Update);

                try
                {

                    this.progressbar.Invoke(up, new object[] { val });

                }
                catch(Exception)
                {

                }
            }
            else
            {
                this.progressbar.Value = val;

                if (val >= 95) { this.progressbar.Visible = false; } else { this.progressbar.Visible = true; };
                this.progressbar.Width = this.xaxis.Width;
            }

		}

		/// <summary>
		/// Giving the clicked control focus lets it receive the MouseWheel events that the wheel
		/// handler reacts to.
		/// </summary>
		private void draw_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{

                if (sender.Equals(this.draw)) { draw.Focus(); };
                if (sender.Equals(this.xaxis)) { xaxis.Focus(); };
                if (sender.Equals(this.yaxis)) { yaxis.Focus(); };
		}


		private void draw_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			draw.actx = e.X;
			draw.acty = e.Y;
		}


		private void draw_MouseLeave(object sender, System.EventArgs e)
		{


			draw.mouseover = false;
			// mouseexit is set here and not cleared by draw_MouseEnter.
			draw.mouseexit = true;

		}


		private void draw_MouseEnter(object sender, System.EventArgs e)
		{
			draw.mouseover=true;
		}


		/// <summary>
		/// Active only in y mode 1 with the left button down. Steps of 20 px or more between events
		/// are ignored. Example: height 200 and range 60..100 give 5 px per unit; moving 10 px down
		/// (lasty - e.Y = -10) shifts the range by 2 units to 62..102.
		/// </summary>
		private void yaxis_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if ((yaxis.yaxismode==1))
			if (sender.Equals(yaxis))
			{


					if(e.Button.Equals(System.Windows.Forms.MouseButtons.Left))
					{
					
						if(Math.Abs(yaxis.lasty-e.Y)<20)
						{
							//Skalierung
							if (yaxis.yaxismax-yaxis.yaxismin != 0)
                                yaxis.scalefactor = yaxis.Height/(yaxis.yaxismax-yaxis.yaxismin);
							else
                                yaxis.scalefactor = 1;

                            yaxis.yaxismin = yaxis.yaxismin - (yaxis.lasty - e.Y) / yaxis.scalefactor / 1;
                            yaxis.yaxismax = yaxis.yaxismax - (yaxis.lasty - e.Y) / yaxis.scalefactor / 1;
							yscalechanged = true;

                            yaxis.Focus();
                            yaxis.Invalidate();

							
						}

					}



			}

			// Updated on every move, pressed or not, so each delta covers one event.
			yaxis.lasty = e.Y;
		}

		/// <summary>
		/// On the x axis or the plot, wheel down multiplies xmax_unit by 1.1 (only while below
		/// 20000) and wheel up multiplies it by 0.9 with no lower limit. Example: width 500 and
		/// xmax 50, wheel up, gives 45 and a scale of about 11.1 px per unit. At or below 3 units
		/// the pixel scale keeps its previous value.
		/// </summary>
		private void draw_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{


			if((sender.Equals(xaxis))|(sender.Equals(draw)))
			{
					if(e.Delta<0)
					{
						if(draw.xmax_unit<1000*20)
							draw.xmax_unit = 1.1*draw.xmax_unit;
					}
					else
					{
						draw.xmax_unit = 0.9*draw.xmax_unit;
					}
					//Skalierung
					if (draw.Width != 0)
				{
					if (draw.xmax_unit > 3)
						draw.scalefactor = draw.Width / draw.xmax_unit;
				}
				else
					draw.scalefactor = 1 / draw.xmax_unit;

				// Copies the plot's scale to the x axis so its ticks line up with the plotted
				// points.
				xaxis.scalefactor = draw.scalefactor;
				xaxis.xmax_unit = draw.xmax_unit;

				xscalechanged = true;

				draw.Invalidate();
				xaxis.Invalidate();

			}

			// In y mode 1, dy is 1/50 of the range. Wheel up moves both ends inward by dy while
			// the range exceeds 1; wheel down moves them outward while the range is below 200.
			// Example: 60..100 gives dy 0.8 and, on wheel up, 60.8..99.2.
			if ((sender.Equals(yaxis))&(yaxis.yaxismode==1))
			{

				double dy = (yaxis.yaxismax-yaxis.yaxismin)/50;
				if (e.Delta>0)
				{
					if((yaxis.yaxismax-yaxis.yaxismin)>1)
					{
						yaxis.yaxismin = yaxis.yaxismin+dy;
						yaxis.yaxismax = yaxis.yaxismax-dy;
					}
				}
				else
				{
					if((yaxis.yaxismax-yaxis.yaxismin)<200)
					{
						yaxis.yaxismin = yaxis.yaxismin-dy;
						yaxis.yaxismax = yaxis.yaxismax+dy;
					}
				}
				//Skalierung
				if(yaxis.yaxismax-yaxis.yaxismin!=0)
					yaxis.scalefactor = yaxis.Height/(yaxis.yaxismax-yaxis.yaxismin);
				else
					yaxis.scalefactor = 1;

				yscalechanged = true;

				yaxis.Invalidate();

                // Calls Control.Update on this panel, not the progress overload Update(int).
                base.Update();

			}
		}

		private void xaxis_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			
			int space=1;
			int w;

			System.Drawing.Brush bb= System.Drawing.Brushes.White;
			Pen pb = System.Drawing.Pens.White;
			Graphics g = e.Graphics;

			g.DrawLine(pb,xaxis.Left,xaxis.Top,xaxis.Width,xaxis.Top);
			
			// Chooses the tick spacing in units from the pixel scale; the checks run in order and
			// the last matching one wins. Example: a scale of 8 px per unit gives space 10, so
			// ticks fall at 0, 10, 20, ...
			if(xaxis.log==false)
			{
				space=2;

				if (draw.scalefactor<20)
					space=5;
				if (draw.scalefactor<10)
					space=10;
				if (draw.scalefactor<5)
					space=20;
				if (draw.scalefactor<2)
					space=50;

				// The 1% margin keeps a tick that falls exactly on xmax_unit: with xmax 50 and
				// space 10, i runs to 5 because 50 < 50.5.
				for (int i = 0;(space*i)<1.01*xaxis.xmax_unit;i=i+1)
				{

                    // Tick pixel = scalefactor * (Left + units), so it matches the plot only when
                    // the axis Left is 0.
                    w = (int)(draw.scalefactor*(xaxis.Left+space*i));
					g.DrawLine(pb,w-1,xaxis.Top,w-1,xaxis.Top+10);

					string text="";
					if (i!=0)
					g.DrawString(text+System.Convert.ToString((i*space)),                        
                        new Font("Microsoft Sans Serif", 8), bb, new Point(w - 12, xaxis.Top + 10));
					else
						g.DrawString(text+System.Convert.ToString((i*space)),                        
                            new Font("Microsoft Sans Serif", 8), bb, new Point(w - 0, xaxis.Top + 10));
				}
			}

			if(xaxis.log==true)
			{
				
				// Short ticks at 1..9 times 10, 100, 1000 and 10000, mapped onto the log range by
				// utpxlog.
				for (int i = 1;i<10;i=i+1)
				{

					w = utpxlog(10*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
					g.DrawLine(pb,w-1,xaxis.Top,w-1,xaxis.Top+5);

					w = utpxlog(100*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
					g.DrawLine(pb,w-1,xaxis.Top,w-1,xaxis.Top+5);

					w = utpxlog(1000*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
					g.DrawLine(pb,w-1,xaxis.Top,w-1,xaxis.Top+5);

					w = utpxlog(10000*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
					g.DrawLine(pb,w-1,xaxis.Top,w-1,xaxis.Top+5);

					string text="";
					// Labels go only at multipliers 1, 2 and 5. Thousands carry a "k" suffix, so i
					// = 2 labels 20, 200, 2k and 20k.
					if (i==1)
					{
						text="";	
						w = utpxlog(10*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text+System.Convert.ToString((10*i)),                            
                            new Font("Microsoft Sans Serif", 8), bb, new Point(w, xaxis.Top + 10));

						text="";	
						w = utpxlog(100*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text+System.Convert.ToString((100*i)),                            
						new Font("Microsoft Sans Serif",8),bb,new Point(w-12,xaxis.Top + 10));

						text="";
						text+=System.Convert.ToString(i)+System.Convert.ToString("k");
						w = utpxlog(1000*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text,                            
						new Font("Microsoft Sans Serif",8),bb,new Point(w-12,xaxis.Top + 10));

						text="";
						text+=System.Convert.ToString(10*i)+System.Convert.ToString("k");
						w = utpxlog(10000*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text,                            
						new Font("Microsoft Sans Serif",8),bb,new Point(w-22,xaxis.Top + 10));

					}
					if ((i==2) || (i==5)) 
					{
						text="";
						text+=System.Convert.ToString((10*i));
						w = utpxlog(10*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text,                            
						new Font("Microsoft Sans Serif",8),bb,new Point(w-12,xaxis.Top + 10));

						text="";
						text+=System.Convert.ToString((100*i));
						w = utpxlog(100*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text,                            
						new Font("Microsoft Sans Serif",8),bb, new Point(w-12, xaxis.Top + 10));

						text="";
						text+=System.Convert.ToString(i)+System.Convert.ToString("k");
						w = utpxlog(1000*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text,                            
						new Font("Microsoft Sans Serif",8),bb, new Point(w-12, xaxis.Top + 10));

						text="";
						text+=System.Convert.ToString(10*i)+System.Convert.ToString("k");
						w = utpxlog(10000*i,xaxis.Width,xaxis.xmin_unit,xaxis.xmax_unit);
						g.DrawString(text,                            
						new Font("Microsoft Sans Serif",8),bb, new Point(w-22, xaxis.Top + 10));

					}

				}
				
			}

			// Each x axis repaint also queues a y axis repaint.
			yaxis.Invalidate();
		}

		private void yaxis_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

			
			
			double space=1;
			System.Drawing.Brush bb= System.Drawing.Brushes.White;
			Pen pb = System.Drawing.Pens.White;
			Graphics g = e.Graphics;

			g.DrawLine(pb,this.yaxis.Width-1,this.yaxis.Height-this.yaxis.Width+10,
				    this.yaxis.Width-1,0);
            
            yaxis.ymaxbmp = yaxis.Height;

			if(yaxis.yaxismode == 0)
			{
				space = draw.scalefactor;

				double line=50;
				if(space<0.1) space=0.1;
				if(space>1)  line=20;
				if(space>3)  line=10;
				if(space>=6)  line=5;
				if(space>20) line=2;

                for (int i = 0; (line * i) < (yaxis.Height / space); i = i + 1)
                {
                    g.DrawLine(pb, yaxis.Width - 10, (int)(yaxis.Height - space * line * i - yaxis.Width + 0),
                    yaxis.Width, (int)(yaxis.Height - space * line * i - yaxis.Width + 0));

                    string text = "";
                    if (i != 0)
                        g.DrawString(text + System.Convert.ToString((i * line)),
                        new Font("Microsoft Sans Serif", 8), bb, new Point(yaxis.Width - 30,
                        (int)(yaxis.Height - space * line * i - xaxis.Height - 0)));
                    else
                        g.DrawString(text + System.Convert.ToString((i * 10)),
                          new Font("Microsoft Sans Serif", 8), bb, new Point(yaxis.Width - 30,
                          (int)(yaxis.Height - 0 - 10 * line * i - xaxis.Height - 0)));

                }
			}

			// Mode 1: space is the pixels per unit over the height above the x axis strip. If it
			// is below 0.1 it is replaced by 50. The later checks again override the earlier ones.
			if(yaxis.yaxismode==1)
			{

				double line = 50;
                int p = 2;
                int buttom = xaxis.Height;

				if(yaxis.yaxismax>yaxis.yaxismin)
				{
					space = ((yaxis.Height)-buttom)/(yaxis.yaxismax-yaxis.yaxismin);
				}
				else space = 1;

				if(space<0.1)  space=50;
				if(space>0.8)  line=20;
				if(space>2.5) line=10;
				if(space>5)  line=5;
				if(space>12) line=2;
				if(space>30)  line=1;
				if(space>60)  line=0.5;
				if(space>150) line=0.2;
				if(space>300) line=0.1;

				for (int i = 0; (line * i)<=(yaxis.Height/space ); i = i + 1)
				{

					double n1 = (Math.Round(yaxis.yaxismin/line+0.5)*line);
					double n  = (Math.Round(yaxis.yaxismin/line+0.5)*line-yaxis.yaxismin)*space;
					

					int pp1 = (int)(yaxis.ymaxbmp - space * line * i - n + p - buttom);

					g.DrawLine(pb, (int)(yaxis.Width - 10),pp1,
						yaxis.Width,(int)(pp1));

					string text="";

					// Steps of 1 or more are labelled as whole numbers; smaller steps are labelled
					// to one decimal.
					if(line>=1) {text=System.Convert.ToString((Math.Round(n1+line*i)));}
					else {text=System.Convert.ToString((Math.Round(10*(n1+line*i))/10));};

					g.DrawString(text , 
                        new Font("Microsoft Sans Serif", 8), bb, new Point(yaxis.Width - 30,
						(int)(pp1)));
				}
			}
			
		}

		/// <summary>
		/// Stretches bmp to the control's size and records that size minus 4 px. If boxpic is
		/// enabled, it is sized from its unit fields times draw.scalefactor (at least 2 px wide),
		/// and its bottom edge is placed yposition units above the plot's bottom. Each plist entry
		/// is then drawn as a degree sign followed by its spl value.
		/// </summary>
		private void draw_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
			Graphics graph = e.Graphics;
			draw.redraw = true;

            Rectangle plrc = new Rectangle(dpanel.Top, dpanel.Left, draw.Width, draw.Height);

			if(bmp!=null)
			{
                graph.DrawImage(bmp, plrc);
				draw.ymaxbmp = draw.Height-4;
				draw.xmaxbmp = draw.Width-4;

				draw.redraw = true;
				if(boxpic.Enabled == true)
				{
					double scalefactorall = draw.scalefactor*1;

					boxpic.Height =(int)(1*boxpic.height*scalefactorall);
					boxpic.Width  =(int)(boxpic.breite*scalefactorall);

					if (boxpic.Width<2) boxpic.Width = 2;

					boxpic.Left = (int)(boxpic.xposition*scalefactorall);
					boxpic.Top  = (int)(draw.Height - boxpic.yposition*scalefactorall-boxpic.Height);

					// With min 0 and max Height/scalefactor, utpy returns Height -
					// value*scalefactor. For example, height 300 and scale 10 draw this line at y
					// = 282.
					int k =utpy(1.8,draw.Height,0,draw.Height/draw.scalefactor);
					graph.DrawLine(System.Drawing.Pens.White,0,k,draw.Width,k);
				}
				else
				{

					boxpic.visible = false;
				}
			}

			for (int i=0; i<plist.Count;i=i+1)
			{
				Pspl pspl = new Pspl();
				pspl = (Pspl)plist[i];
				int px;
                int py;

				px = utpx(pspl.x,draw.Width,0,draw.xmax_unit);
				// px = Width*x/xmax_unit. py counts value*draw.scalefactor pixels up from the
				// bottom, so the y position uses the x zoom.
				py = utpy(pspl.y,draw.Height,0,draw.Height/draw.scalefactor);			

				Font f = new Font("Microsoft Sans Serif",8);

                string text = "°";
				// Integer division truncates to a whole number: spl 23.7 gives 237/10 = 23, shown
				// as "°23".
				text = text + System.Convert.ToString((int)(10*pspl.spl)/10);

                graph.DrawString(text, f,System.Drawing.Brushes.White,													 new Point(px,py));


			}
		}



		/// <summary>
		/// Linear pixel to unit: min + value/maxpix*(max-min). Example: pixel 250 of 500 on 0..50
		/// gives 25. Returns 0 when maxpix is 0.
		/// </summary>
		public double ptux(int value,int maxpix,double min,double max)
		{
			if(maxpix==0)
				return 0;

			return (double)(min+(double)value/(double)maxpix*(max-min));
		}

		/// <summary>
		/// Scales by maxpix/(max-min) without subtracting min, so it inverts ptux only when min is
		/// 0. Returns 0 for an empty span.
		/// </summary>
		public int utpx(double value,int maxpix,double min,double max)
		{
			if(min-max!=0)
				return (int)(maxpix*value/(max-min));
			else
				return 0;
		}
 
		/// <summary>
		/// Pixel y grows downward, so pixel maxpix maps to min and pixel 0 maps to max.
		/// </summary>
		public double ptuy(int value,int maxpix,double min,double max)
		{
			if(maxpix==0)
				return (double)(0);
        
			return (double)(min+(double)(maxpix-value)/(double)maxpix*(max-min));
		}
 
		/// <summary>
		/// Returns maxpix - maxpix*value/(max-min), measuring value up from the bottom. Like utpx,
		/// it ignores min.
		/// </summary>
		public int utpy(double value,int maxpix,double min,double max)
		{
            if (min-max!=0)
                return (int)(maxpix - maxpix * value / (max - min));
            else
                return 0;
		}

		
		
		/// <summary>
		/// Log pixel to unit: min*10^(value*decades/maxpix). Example: min 10, max 10000 (3 decades)
		/// over 300 px; pixel 100 gives 10*10 = 100. Returns 0 for a zero width or a non-positive
		/// bound.
		/// </summary>
		public double ptuxlog(int value,int maxpix,double min,double max)
		{
			if((maxpix==0) || (min<=0) || (max<=0))
				return 0;

			double lpx = (Math.Log10(max)-Math.Log10(min))/(maxpix);
			
			lpx = (min*(Math.Pow(10,value*lpx)));

			return lpx;
		}

		/// <summary>
		/// Inverse of ptuxlog: maxpix*(log value - log min)/(log max - log min). With 10..10000
		/// over 300 px, 1000 maps to 200. Non-positive inputs return 0, which puts such ticks at
		/// the left edge.
		/// </summary>
		public int utpxlog(double value,int maxpix,double min,double max)
		{
			if((maxpix==0) || (min<=0) || (max<=0)|| (value<=0))
				return 0;

			double lpx = Math.Log10(value)-Math.Log10(min);
			double lpxfull = Math.Log10(max)-Math.Log10(min);

			lpx = (double)maxpix*lpx/lpxfull;
			return  (int)lpx;
		}
	}
}
