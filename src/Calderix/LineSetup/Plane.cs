/*
 * Builds a form where the user adds, renames, highlights and deletes panels, each holding four
 * X/Y/Z points as text boxes. The New Plane button creates a Planepanel, appends it to parray and
 * stacks it below the earlier ones. Each panel's delete button carries its parray position in Tag,
 * and the panel is named pp followed by that position. Deleting removes the entry from parray and
 * the matching named control, then Plane_Paint restacks the remaining panels and renumbers their
 * tags and names so position, Tag and name agree again. Double-clicking a title swaps in a text
 * box that commits on Return and cancels on Escape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Calderix.LineSetup
{
    public class Plane:Form
    {

        /// <summary>
        /// One plane entry: a title, a delete button and twelve coordinate boxes, exposed as public
        /// fields so the form can wire events and read the values.
        /// </summary>
        public class Planepanel : Panel
        {

            public Label title = new Label();
            public Button p1del = new Button();

            public TextBox x1 = new TextBox();
            public TextBox y1 = new TextBox();
            public TextBox z1 = new TextBox();
            public TextBox x2 = new TextBox();
            public TextBox y2 = new TextBox();
            public TextBox z2 = new TextBox();
            public TextBox x3 = new TextBox();
            public TextBox y3 = new TextBox();
            public TextBox z3 = new TextBox();
            public TextBox x4 = new TextBox();
            public TextBox y4 = new TextBox();
            public TextBox z4 = new TextBox();

            /// <summary>
            /// Lays controls on a grid of 80-pixel columns and 25-pixel rows starting at (10,10).
            /// Columns 0 to 3 hold points 1 to 4, rows 1 to 3 hold X, Y and Z, each label sits 3
            /// pixels lower and each box 22 pixels to the right. For X3 (column 2, row 1) the label
            /// lands at (170,38) and the box at (192,35).
            /// </summary>
            public Planepanel()
            {
                Point p1 = new Point();
                p1.X = 10;
                p1.Y = 10;
                int oSetY = 25;
                int oSetX = 80;
                //Plane
                title.Parent = this;
                title.AutoSize = true;
                title.Text = "Plane1";
                title.Location = new Point(p1.X + 0 + 0 * oSetX, p1.Y + 3 + 0 * oSetY);
                
                p1del.Parent = this;
                p1del.Text = "Delete Plane";
                // The delete button shares the title row, in column 3, at (250,10).
                p1del.Location = new Point(p1.X + 0 + 3 * oSetX, p1.Y + 0 + 0 * oSetY);

                Label lblx1 = new Label();
                lblx1.Parent = this;
                lblx1.Text = "X1:";
                lblx1.AutoSize = true;
                lblx1.Location = new Point(p1.X + 0 + 0 * oSetX, p1.Y + 3 + 1 * oSetY);
                x1.Parent = this;
                x1.Location = new Point(p1.X + 22 + 0 * oSetX, p1.Y + 0 + 1 * oSetY);
                x1.Width = 50;
                // Every coordinate box starts with the text 1.
                x1.Text = "1";

                Label lblx2 = new Label();
                lblx2.Parent = this;
                lblx2.Text = "X2:";
                lblx2.AutoSize = true;
                lblx2.Location = new Point(p1.X + 0 + 1 * oSetX, p1.Y + 3 + 1 * oSetY);
                x2.Parent = this;
                x2.Location = new Point(p1.X + 22 + 1 * oSetX, p1.Y + 0 + 1 * oSetY);
                x2.Width = 50;
                x2.Text = "1";

                Label lbly1 = new Label();
                lbly1.Parent = this;
                lbly1.Text = "Y1:";
                lbly1.AutoSize = true;
                lbly1.Location = new Point(p1.X + 0 + 0 * oSetX, p1.Y + 3 + 2 * oSetY);
                y1.Parent = this;
                y1.Location = new Point(p1.X + 22 + 0 * oSetX, p1.Y + 0 + 2 * oSetY);
                y1.Width = 50;
                y1.Text = "1";

                Label lbly2 = new Label();
                lbly2.Parent = this;
                lbly2.Text = "Y2:";
                lbly2.AutoSize = true;
                lbly2.Location = new Point(p1.X + 0 + 1 * oSetX, p1.Y + 3 + 2 * oSetY);
                y2.Parent = this;
                y2.Location = new Point(p1.X + 22 + 1 * oSetX, p1.Y + 0 + 2 * oSetY);
                y2.Width = 50;
                y2.Text = "1";

                Label lblz1 = new Label();
                lblz1.Parent = this;
                lblz1.Text = "Z1:";
                lblz1.AutoSize = true;
                lblz1.Location = new Point(p1.X + 0 + 0 * oSetX, p1.Y + 3 + 3 * oSetY);
                z1.Parent = this;
                z1.Location = new Point(p1.X + 22 + 0 * oSetX, p1.Y + 0 + 3 * oSetY);
                z1.Width = 50;
                z1.Text = "1";

                Label lblz2 = new Label();
                lblz2.Parent = this;
                lblz2.Text = "Z2:";
                lblz2.AutoSize = true;
                lblz2.Location = new Point(p1.X + 0 + 1 * oSetX, p1.Y + 3 + 3 * oSetY);
                z2.Parent = this;
                z2.Location = new Point(p1.X + 22 + 1 * oSetX, p1.Y + 0 + 3 * oSetY);
                z2.Width = 50;
                z2.Text = "1";

                Label lblx3 = new Label();
                lblx3.Parent = this;
                lblx3.Text = "X3:";
                lblx3.AutoSize = true;
                lblx3.Location = new Point(p1.X + 0 + 2 * oSetX, p1.Y + 3 + 1 * oSetY);
                x3.Parent = this;
                x3.Location = new Point(p1.X + 22 + 2 * oSetX, p1.Y + 0 + 1 * oSetY);
                x3.Width = 50;
                x3.Text = "1";

                Label lblx4 = new Label();
                lblx4.Parent = this;
                lblx4.Text = "X4:";
                lblx4.AutoSize = true;
                lblx4.Location = new Point(p1.X + 0 + 3 * oSetX, p1.Y + 3 + 1 * oSetY);
                x4.Parent = this;
                x4.Location = new Point(p1.X + 22 + 3 * oSetX, p1.Y + 0 + 1 * oSetY);
                x4.Width = 50;
                x4.Text = "1";

                Label lbly3 = new Label();
                lbly3.Parent = this;
                lbly3.Text = "Y3:";
                lbly3.AutoSize = true;
                lbly3.Location = new Point(p1.X + 0 + 2 * oSetX, p1.Y + 3 + 2 * oSetY);
                y3.Parent = this;
                y3.Location = new Point(p1.X + 22 + 2 * oSetX, p1.Y + 0 + 2 * oSetY);
                y3.Width = 50;
                y3.Text = "1";

                Label lbly4 = new Label();
                lbly4.Parent = this;
                lbly4.Text = "Y4:";
                lbly4.AutoSize = true;
                lbly4.Location = new Point(p1.X + 0 + 3 * oSetX, p1.Y + 3 + 2 * oSetY);
                y4.Parent = this;
                y4.Location = new Point(p1.X + 22 + 3 * oSetX, p1.Y + 0 + 2 * oSetY);
                y4.Width = 50;
                y4.Text = "1";

                Label lblz3 = new Label();
                lblz3.Parent = this;
                lblz3.Text = "Z3:";
                lblz3.AutoSize = true;
                lblz3.Location = new Point(p1.X + 0 + 2 * oSetX, p1.Y + 3 + 3 * oSetY);
                z3.Parent = this;
                z3.Location = new Point(p1.X + 22 + 2 * oSetX, p1.Y + 0 + 3 * oSetY);
                z3.Width = 50;
                z3.Text = "1";

                Label lblz4 = new Label();
                lblz4.Parent = this;
                lblz4.Text = "Z4:";
                lblz4.AutoSize = true;
                lblz4.Location = new Point(p1.X + 0 + 3 * oSetX, p1.Y + 3 + 3 * oSetY);
                z4.Parent = this;
                z4.Location = new Point(p1.X + 22 + 3 * oSetX, p1.Y + 0 + 3 * oSetY);
                z4.Width = 50;
                z4.Text = "1";


                // AutoSize lets the panel grow to fit the grid, and the resulting Height is the
                // step the form uses to stack panels.
                this.AutoSize = true;
                this.BorderStyle = BorderStyle.Fixed3D;


            }


        }
        public int deletepanel = 0;
        public Plane()
        {
            this.AutoSize = true;
            //Neue Planes Button
            newplane.Click += new EventHandler(newplane_Click);
            newplane.Parent = this;
            newplane.Text = "New Plane";
            newplane.Location = new Point(10, 10);
            this.Paint += new PaintEventHandler(Plane_Paint);
        }
        
        /// <summary>
        /// Runs on every repaint and rebuilds the layout from the order of parray: panel i moves to
        /// Top = Height * i, and its Tag and name become i and pp+i. The New Plane button goes
        /// below the last panel using that panel's height, and returns to (10,10) when there are no
        /// panels.
        /// </summary>
        void Plane_Paint(object sender, PaintEventArgs e)
        {
            int height = 0;
            for (int i = 0; i < this.parray.Count; i++)
            {

                Planepanel p = new Planepanel();
                p = (Planepanel)this.parray[i];
                p.Top = p.Height * i;
                height = p.Height;
                p.p1del.Tag = i;
                p.Name = "pp" + Convert.ToString(p.p1del.Tag);
            }
            //Button tiefer setzen
            newplane.Location = new Point(10, this.parray.Count * height + 10);
        }

        /// <summary>
        /// Planepanel instances in display order; after a repaint, an entry's position equals its
        /// delete button's Tag.
        /// </summary>
        public ArrayList parray = new ArrayList();
        public Button newplane = new Button();
        void newplane_Click(object sender, EventArgs e)
        {   //Erstelle Neue Planes
            Planepanel p = new Planepanel();
            p.Parent = this;
            //Panles untereinander setzen
            p.Top = p.Height * parray.Count;
            p.title.Text = "Panel" + Convert.ToString(parray.Count + 1);
            p.title.AutoSize = true;
            parray.Add(p);


            // This name is overwritten below by the pp form that p1del_Click searches for.
            p.Name = "p" + Convert.ToString(this.parray.Count);
            //Button tiefer setzen
            newplane.Location = new Point(10, this.parray.Count * p.Height + 10);

            //Namen und Tag des Löschen-Buttons zuweisen
            p.p1del.Tag = this.parray.Count - 1;
            p.Name = "pp" + Convert.ToString(p.p1del.Tag);
            p.p1del.Click += new EventHandler(p1del_Click);

            p.Click += new EventHandler(planepanel_Click);
            p.title.DoubleClick += new EventHandler(title_DoubleClick);
            
        }

        /// <summary>
        /// Turns the title into an editor: the label stops auto-sizing at width 200 and a text box
        /// is placed inside it, so tb_KeyDown can reach the label through the box's Parent.
        /// </summary>
        void title_DoubleClick(object sender, EventArgs e)
        {
            Label c = new Label();
            c = (Label)sender;
            c.AutoSize = false;
            c.Width = 200;
            TextBox tb = new TextBox
            {
                Parent=c,
                Width=200,
                Text = c.Text
            };
            tb.KeyDown += new KeyEventHandler(tb_KeyDown);
        }

        /// <summary>
        /// Return copies the typed text to the label and Escape leaves the label unchanged; both
        /// restore AutoSize and dispose the box, and any other key just edits the text.
        /// </summary>
        void tb_KeyDown(object sender,  KeyEventArgs e)
        {
            TextBox tb = new TextBox();
            tb = (TextBox)sender;
            if (e.KeyCode == Keys.Return)
            {
                Label l = new Label();
                l = (Label)tb.Parent;
                l.Text = tb.Text;
                l.AutoSize = true;
                tb.Hide();
                tb.Dispose();
            }
            if(e.KeyCode==Keys.Escape)
            {
                Label l = new Label();
                l = (Label)tb.Parent;
                l.AutoSize = true;
                tb.Hide();
                tb.Dispose();
            }
        }

        /// <summary>
        /// Focuses the clicked panel, then walks the form's controls, giving the focused Planepanel
        /// the highlight colour and resetting every other one.
        /// </summary>
        void planepanel_Click(object sender, EventArgs e)
        {//Plane Mausklick
            Planepanel p = new Planepanel();
            p = (Planepanel)sender;
            p.Focus();
            foreach (Control c in this.Controls)
            {
                if (c is Planepanel)
                {
                    if (c.Focused)
                    {
                        c.BackColor = SystemColors.ButtonHighlight;
                    }
                    else
                    {
                        c.BackColor = SystemColors.Control;
                    }
                }
            }
        }

        /// <summary>
        /// Tag holds the panel's parray position. The entry is removed from parray and the control
        /// named pp plus that position is removed from the form; the remaining panels keep their
        /// old Tag and name until Plane_Paint renumbers them. For example, deleting pp1 from pp0,
        /// pp1, pp2 leaves the former pp2 at parray index 1, which the next paint renames pp1 with
        /// Tag 1 and moves up one panel height.
        /// </summary>
        void p1del_Click(object sender, EventArgs e)
        {   //Plane löschen Button
            Button b = new Button();
            b = (Button)sender;
            int b1 = (int)b.Tag;
            if (b1 >= 0)
            {
                this.parray.RemoveRange(b1, 1);
            }
            foreach (Control c in Controls)
            {
                if (c.Name == "pp" + Convert.ToString(b1))
                {
                    Controls.Remove(c);
                }
            }
        }
    }
}
