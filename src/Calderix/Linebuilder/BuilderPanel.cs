/*
 * Lets the user edit the parameters of a speaker line and store them as an XML file or load them
 * back. Store copies the text boxes into the shared newline object through collectdata.
 * LineSaveFile then writes the XML into the stream field through the xml writer, and SaveToFile
 * closes the root element and copies that stream to disk, so the two must be called in that order.
 * Load reads the whole file into memory, lets unpackgz inflate it when it starts with a gzip
 * header, parses it with decodexml into a fresh ArrayData and writes its values back into the text
 * boxes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Globalization;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;

namespace Calderix.Linebuilder
{
	/// <summary>
	///Builderpanel provides a tool for building speaker lines
	/// </summary>
	public class BuilderPanel : Panel
		{
		public 	OpenFileDialog opendiag = new OpenFileDialog(); 
		/// <summary>
		/// Created by LineSaveFile, then finished and closed by SaveToFile; it writes into stream,
		/// so this pair belongs to one save.
		/// </summary>
		public 	XmlTextWriter xml;
		public 	XmlTextReader rxml;
		public 	MemoryStream stream;

		/// <summary>
		/// Shared by Store and Load: Store overwrites its fields in place, while Load replaces it
		/// with the object that decodexml returns.
		/// </summary>
		public 	ArrayData newline = new ArrayData();

		private TextBox tname = new TextBox();
		private TextBox tcount = new TextBox();
		private TextBox tsize = new TextBox();
		private TextBox tspace = new TextBox();
		private TextBox tspl = new TextBox();
		private TextBox twidth = new TextBox();
		private TextBox theight = new TextBox();
		private TextBox tdepth = new TextBox();
		private TextBox toffset = new TextBox();
		/// <summary>
		/// initProvider gives this a period decimal separator, so numbers read from files parse the
		/// same under any current culture.
		/// </summary>
		public	NumberFormatInfo provider = new NumberFormatInfo();

		public BuilderPanel()
			{
			Init_Controls();
			}

		private void Init_Controls()
			{
			Color text = Color.White;
			this.Text = "Line Builder";
			this.ClientSize = new System.Drawing.Size(550, 500);
		
			// Left column: labels sit at x and text boxes at d, one row every yspace pixels, and y
			// grows before each row is placed, so the first row is at 30 rather than 0.
			int x = 10;
			int d = 120;
			int y = 0;
			int yspace = 30;
			
			Label lname = new Label();
				lname.Parent = this;
				lname.Text = "Line Name:    ";
				lname.ForeColor = text;
				lname.AutoSize = true;
				y += yspace;
				lname.Location = new Point(x,y);

				tname.Parent = this;
				tname.Text = "LF-120";
				tname.Location = new Point(d,y);

			System.Windows.Forms.Label lcount = new System.Windows.Forms.Label();
				lcount.Parent = this;
				lcount.Text = "Speaker Count:";
				lcount.ForeColor = text;
				lcount.AutoSize = true;
				y += yspace;
				lcount.Location = new System.Drawing.Point(x,y);

				tcount.Parent = this;
				tcount.Text = "8";
				tcount.Location = new System.Drawing.Point(d,y);


			System.Windows.Forms.Label lsize = new System.Windows.Forms.Label();
				lsize.Parent = this;
				lsize.Text = "Speaker Size:";
				lsize.ForeColor = text;
				lsize.AutoSize = true;
				y += yspace;
				lsize.Location = new System.Drawing.Point(x,y);

				tsize.Parent = this;
				// Defaults are written with the current culture's decimal separator, so they
				// parse back the same way.
				tsize.Text = (0.100).ToString("0.000");
				tsize.Location = new System.Drawing.Point(d,y);


			System.Windows.Forms.Label lspace = new System.Windows.Forms.Label();
				lspace.Parent = this;
				lspace.Text = "Spacing:";
				lspace.ForeColor = text;
				lspace.AutoSize = true;
				y += yspace;
				lspace.Location = new System.Drawing.Point(x,y);

				tspace.Parent = this;
				tspace.Text = (0.105).ToString("0.000");
				tspace.Location = new System.Drawing.Point(d,y);

			System.Windows.Forms.Label lspl = new System.Windows.Forms.Label();
				lspl.Parent = this;
				lspl.Text = "Speaker SPL:";
				lspl.ForeColor = text;
				lspl.AutoSize = true;
				y += yspace;
				lspl.Location = new System.Drawing.Point(x,y);

				tspl.Parent  = this;
				tspl.Text = "104";
				tspl.Location = new System.Drawing.Point(d,y);
			
			// The right column starts just past the name box and y is reset, so the Grafic heading
			// shares the Line Name row and each later field lines up with a row of the left
			// column.
			x += tname.Right;
			y = 0;
			
			System.Windows.Forms.Label lgraph = new System.Windows.Forms.Label();
				lgraph.Parent = this;
				lgraph.Text = "Grafic:";
				lgraph.ForeColor = text;
				lgraph.AutoSize = true;
				y += yspace;
				lgraph.Location = new System.Drawing.Point(x,y);

				// Text boxes in this column line up 10 pixels past the end of the auto-sized
				// heading.
				d = lgraph.Right + 10;

			System.Windows.Forms.Label lwidth = new System.Windows.Forms.Label();
				lwidth.Parent = this;
				lwidth.Text = "Width:";
				lwidth.ForeColor = text;
				lwidth.AutoSize = true;
				y += yspace;
				lwidth.Location = new System.Drawing.Point(x,y);

				twidth.Parent = this;
				twidth.Text = (0.12).ToString("0.00");
				twidth.Location = new System.Drawing.Point(d,y);

			System.Windows.Forms.Label lheight = new System.Windows.Forms.Label();
				lheight.Parent = this;
				lheight.Text = "Height:";
				lheight.ForeColor = text;
				lheight.AutoSize = true;
				y += yspace;
				lheight.Location = new System.Drawing.Point(x,y);

				theight.Parent = this;
				theight.Text = (1.20).ToString("0.00");
				theight.Location = new System.Drawing.Point(d,y);

			System.Windows.Forms.Label ldepth = new System.Windows.Forms.Label();
				ldepth.Parent = this;
				ldepth.Text = "Depth:";
				ldepth.ForeColor = text;
				ldepth.AutoSize = true;
				y += yspace;
				ldepth.Location = new System.Drawing.Point(x,y);

				tdepth.Parent = this;
				tdepth.Text = (0.15).ToString("0.00");
				tdepth.Location = new System.Drawing.Point(d,y);

			System.Windows.Forms.Label loffset = new System.Windows.Forms.Label();
				loffset.Parent = this;
				loffset.Text = "Offset:";
				loffset.ForeColor = text;
				loffset.AutoSize = true;
				y += yspace;
				loffset.Location = new System.Drawing.Point(x,y);

				toffset.Parent = this;
				toffset.Text = (0.20).ToString("0.00");
				toffset.Location = new System.Drawing.Point(d,y);

			// Both columns have five rows, so y already holds the lowest row and the buttons go 50
			// pixels below it.
			x = 20;
			//buttonline
			y += 50;

			System.Windows.Forms.Button bstore = new Button();
				bstore.Parent = this;
				bstore.Text = "Store";
				bstore.ForeColor = text;
				bstore.Location = new Point(x,y);
				bstore.Click += new EventHandler(bstore_Click);
				x = bstore.Right+20;
				
			System.Windows.Forms.Button bload = new Button();
				bload.Parent = this;
				bload.Text = "Load";
				bload.ForeColor = text;
				bload.Location = new Point(x,y);
				bload.Click += new EventHandler(bload_Click);
				// Exit is set 100 pixels past Load, apart from the 20-pixel gap between Store and
				// Load.
				x = bload.Right+100;

			System.Windows.Forms.Button bexit = new Button();
				bexit.Parent = this;
				bexit.Text = "Exit";
				bexit.ForeColor = text;
				bexit.Location = new Point(x,y);
				bexit.Click += new EventHandler(bexit_Click);
				x = bexit.Right+20;
			
			
				// The panel is sized around the buttons, which replaces the ClientSize set at the
				// start.
				this.Width = bexit.Right+100;
				this.Height = bexit.Bottom + 50;
			
			}

		//-----------------------------------------------
		// LOAD a Line
		// The selected line data file is read out to the Line
		//-----------------------------------------------
  
		private void bload_Click(object sender, System.EventArgs e)
    {
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			// Either file type may be chosen; gzip content is detected from its first bytes, not
			// from the extension.
			openFileDialog1.Filter = "Focus Line Data|*.fln|gz files (*.gz)|*.gz";
			DialogResult res = openFileDialog1.ShowDialog(); 

			if (res == DialogResult.OK)
				{
				// The loaded file is decoded through xmlreadstream, which inflates gzip data
				// first.
				newline = xmlreadstream(new MemoryStream(File.ReadAllBytes(openFileDialog1.FileName)));
				// If decoding stopped partway, the boxes show whatever was read before the error,
				// and every other field keeps the value a new ArrayData starts with.
				filldata(newline);
				
				}
			else if (res != DialogResult.Cancel)
				MessageBox.Show ("File not found!", "Open File" , MessageBoxButtons.OK, MessageBoxIcon.Warning );
     
		}

//-----------------------------------------------
// STORE a Line
//-----------------------------------------------
		private void bstore_Click(object sender, System.EventArgs e)
			{
			try
				{
				// collectdata writes into newline field by field, so when one box fails to parse,
				// the fields before it already hold the new values, and the save is abandoned
				// before any dialog opens.
				collectdata(newline);
				}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException)
				{
				MessageBox.Show (ex.Message, "Save File" , MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return;
				}
			SaveFileDialog savefile = new SaveFileDialog();
			
			savefile.Filter = "Focus Line Data|*.fln";
			savefile.AddExtension = true;
			savefile.FileName = tname.Text + ".fln";
			DialogResult res = savefile.ShowDialog(); 

			if (res == DialogResult.OK)
				{
				    LineSaveFile(newline,"0");
					// SaveToFile shows its own warning on failure, so its result is not checked
					// here.
					SaveToFile(savefile.FileName);
				}
			else if (res != DialogResult.Cancel)
				MessageBox.Show ("File is used by another application!", "Save File" , MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}

		private void bexit_Click(object sender, System.EventArgs e)
			{
				
			// dispose the new window
			this.DestroyHandle();


			}

		//----------------------
		// dataretrieving
		//----------------------
		
		private void collectdata (ArrayData xline)
			{
			xline.name =  tname.Text;
			// The count goes through Convert.ToInt16, so a value above 32767 raises
			// OverflowException and text such as 8.5 raises FormatException; bstore_Click catches
			// both.
			xline.spkcount = Convert.ToInt16(tcount.Text);
			xline.spksize = Convert.ToDouble(tsize.Text);
			xline.spkspacing = Convert.ToDouble(tspace.Text);
			xline.spkspl = Convert.ToDouble(tspl.Text);
			xline.graficwidth = Convert.ToDouble(twidth.Text);
			xline.graficheight = Convert.ToDouble(theight.Text);
			xline.graficdepth = Convert.ToDouble(tdepth.Text);
			xline.graficoffset = Convert.ToDouble(toffset.Text);
			
			}
		private void filldata (ArrayData xline)
			{
			tname.Text = xline.name;
			// Values are shown with Convert.ToString under the current culture, matching how
			// collectdata parses them, but in general format rather than the fixed decimals of the
			// startup defaults.
			tcount.Text = Convert.ToString(xline.spkcount);
			tsize.Text = Convert.ToString(xline.spksize);
			tspace.Text = Convert.ToString(xline.spkspacing);
			tspl.Text = Convert.ToString(xline.spkspl);
			twidth.Text = Convert.ToString(xline.graficwidth);
			theight.Text = Convert.ToString(xline.graficheight);
			tdepth.Text = Convert.ToString(xline.graficdepth);
			toffset.Text = Convert.ToString(xline.graficoffset);
		
			}

/// <summary>
/// Initialize Provider-Informations
/// </summary>
		public void initProvider ()
			{
			// Only the separator and the signs are set; a new NumberFormatInfo keeps invariant
			// settings for everything else.
			provider.NumberDecimalSeparator = ".";
			provider.PositiveSign = "+";
			provider.NegativeSign = "-";
			}


/// <summary>
/// create a line data set for focus line data saving
/// </summary>
/// <param name="xline">the line data</param>
/// <param name="required_version">the requested version (not evaluated)</param>
		public void LineSaveFile (ArrayData xline, string required_version)
			{
			// Each call replaces any earlier stream and writer; the document is left with
			// LineDataSet still open, for SaveToFile to close.
			stream = new MemoryStream();
			xml = new XmlTextWriter(stream,System.Text.Encoding.ASCII);
			xml.Formatting = Formatting.Indented;
			xml.WriteStartDocument();
			xml.WriteStartElement("LineDataSet");
			// WriteValue formats numbers through XmlConvert, so they are written in invariant form
			// with a period, which decodexml reads back through provider.
			xml.WriteStartAttribute("name");
			xml.WriteValue(xline.name);
			xml.WriteStartAttribute("speakercount");
			xml.WriteValue(xline.spkcount);
			xml.WriteStartAttribute("version");
			xml.WriteValue(xline.Version);
			
			// The offset is not written on this element but on array, where decodexml also looks
			// for it.
			xml.WriteStartElement ("grafic");
				xml.WriteStartAttribute ("width");
				xml.WriteValue (xline.graficwidth);
				xml.WriteStartAttribute("height");
				xml.WriteValue(xline.graficheight);
				xml.WriteStartAttribute("depth");
				xml.WriteValue(xline.graficdepth);
				xml.WriteEndElement();
			

			xml.WriteStartElement("array");
				xml.WriteStartAttribute("type");
				xml.WriteValue("single");
				xml.WriteStartAttribute("spk_size");
				xml.WriteValue(xline.spksize);
				xml.WriteStartAttribute("spacing");
				xml.WriteValue(xline.spkspacing);
				xml.WriteStartAttribute("spl");
				xml.WriteValue(xline.spkspl);
				xml.WriteStartAttribute("freq");
				// A fixed freq value is written; decodexml does not read it back.
				xml.WriteValue("20000");
				xml.WriteStartAttribute("offset");
				xml.WriteValue(xline.graficoffset);
		
				double nextpos=0;
				double posround=0;
				// Indexes start at 1 because decodexml drops any speaker whose index is not
				// positive.
				for (int i=1;i<=xline.spkcount;i++) 
					{
					xml.WriteStartElement("speaker");
					xml.WriteStartAttribute("index");
					xml.WriteValue(i);
					xml.WriteStartAttribute("pos");
						// Positions step by the spacing from the offset: with the defaults 0.105
						// and 0.20, speaker 3 gets 2 * 0.105 + 0.20 = 0.41.
						nextpos = (i-1)*xline.spkspacing + (double)xline.graficoffset;
						// Rounds to three decimals; Convert.ToInt32 rounds halves to even, so a
						// scaled value of 12.5 becomes 12 and the position 0.012.
						posround =  0.001 * Convert.ToInt32(1000.0 * nextpos);
					xml.WriteValue(posround);
					xml.WriteEndElement();
					}

				// This closes array only; the LineDataSet root stays open.
				xml.WriteEndElement();
			}

		public Boolean SaveToFile (string filename)
			{
				try
				{
				// Closes the root left open by LineSaveFile; without a prior LineSaveFile, or on a
				// second call, this throws and ends in the catch below.
				xml.WriteEndElement();
				// Flush pushes buffered output into the memory stream before it is copied.
				xml.Flush();
				FileStream sout = new FileStream (filename, FileMode.Create);
				stream.WriteTo(sout); 
				sout.Close();
				// Closing the writer also closes stream, so a new LineSaveFile is needed before
				// the next save.
				xml.Close();
				return true;
				}
			catch
				{
				MessageBox.Show ("File is used by another application!", "Save File" , MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return false;
				}
			}

/// <summary>
/// read datastream (plain or gz packed) into Focus Array-format
/// </summary>
/// <param name="stream">the input datastream</param>
/// <returns>the decoded Array</returns>
		public ArrayData xmlreadstream (MemoryStream stream)
			{
			ArrayData rline = new ArrayData();

			// unpackgz may return a different stream, so the parameter is replaced with its
			// result, which is positioned at 0.
			stream = unpackgz(stream);
			try {
			rxml = new XmlTextReader(stream);
			}
			catch 
				{
				MessageBox.Show ("Read Error!", "Readback" , MessageBoxButtons.OK, MessageBoxIcon.Warning );
				// On failure the caller gets an ArrayData that holds only its initial values.
				return rline;
				}
		
			rline = decodexml(rxml,rline);
			return (rline);
			}

		
/// <summary>
/// Read a Focus Line Data file and convert it to internal format
/// </summary>
/// <param name="filename">the file to read</param>
/// <returns>the decoded line data</returns>
		public ArrayData xmlreadfile (string filename)
			{
			ArrayData rline = new ArrayData();
			try {
			// Reads the path directly, without the gzip check that xmlreadstream applies.
			rxml = new XmlTextReader(filename);
			}
			catch 
				{
				MessageBox.Show ("Read Error!", "Open File" , MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return rline;
				}
		
			rline = decodexml(rxml,rline);
			return (rline);
			}
		
/// <summary>
/// decode a XML data stream to internal format
/// </summary>
/// <param name="rxml">the input xml stream</param>
/// <param name="rline">the output line data</param>
/// <returns>decoded line data</returns>

		public ArrayData decodexml(XmlTextReader rxml, ArrayData rline)
			{
			Speaker tspeaker = new Speaker();

			// The provider is set up on every call, before any number is parsed.
			initProvider();

			// With no resolver and DTDs prohibited, a document that contains a DTD makes Read
			// throw, which ends in the catch below.
			rxml.XmlResolver = null;
			rxml.DtdProcessing = DtdProcessing.Prohibit;

			try {
			// Only element start tags are handled; their attributes may come in any order, and
			// unknown names are ignored, so a missing attribute leaves its field unchanged.
			while(rxml.Read())
				{
				if ( rxml.NodeType == XmlNodeType.Element )
					{
					switch (rxml.Name)
						{
						case "LineDataSet":
							while (rxml.MoveToNextAttribute()) // Read the attributes.
								{
								if (rxml.Name == "name")
									rline.name = rxml.Value;
								if (rxml.Name == "speakercount")
									rline.spkcount = Convert.ToInt16(rxml.Value);
								if (rxml.Name == "version")
									rline.Version = rxml.Value;
								}
								break;
						case "grafic":
							while (rxml.MoveToNextAttribute()) // Read the attributes.
								{
								if (rxml.Name == "width")
									rline.graficwidth = Convert.ToDouble(rxml.Value, provider);
								if (rxml.Name == "height")
									rline.graficheight = Convert.ToDouble(rxml.Value, provider);
								if (rxml.Name == "depth")
									rline.graficdepth = Convert.ToDouble(rxml.Value, provider);
								}
							break;
						

						case "array":
							while (rxml.MoveToNextAttribute()) // Read the attributes.
								{
								if (rxml.Name == "spk_size")
									rline.spksize = Convert.ToDouble(rxml.Value, provider);
								if (rxml.Name == "spacing")
									rline.spkspacing = Convert.ToDouble(rxml.Value, provider);
								if (rxml.Name == "spl")
									rline.spkspl = Convert.ToDouble(rxml.Value, provider);
								if (rxml.Name == "offset")
									rline.graficoffset = Convert.ToDouble(rxml.Value, provider);
						
								}
							break;

						case "speaker":
							//indicates that a new parameter list will be entered from this tag
							tspeaker = new Speaker();
							//initialize this speaker
							tspeaker.index =  0;
							// id stays -1 and index stays 0 unless the element has those
							// attributes.
							tspeaker.id = -1;
							tspeaker.position = 0;
							tspeaker.channel = 0;

							//reading of the speaker entries
							while (rxml.MoveToNextAttribute()) // Read the attributes.
									{
									if (rxml.Name == "index")
										{
										// Convert.ToInt16 limits indexes to 32767; a larger value
										// throws and ends the whole read.
										int index = Convert.ToInt16(rxml.Value);
										tspeaker.index = index;
										}
									if (rxml.Name == "pos")
										tspeaker.position = Convert.ToDouble(rxml.Value, provider);
									if (rxml.Name == "segment")
										tspeaker.segment = Convert.ToInt16(rxml.Value);
									if (rxml.Name == "id") 
										tspeaker.id = Convert.ToInt16(rxml.Value);
									if (rxml.Name == "channel") 
										tspeaker.channel = Convert.ToInt16(rxml.Value);
									}
							// A speaker with index 0 or with no index attribute is not added to
							// speakerlist.
							if (tspeaker.index > 0) rline.speakerlist.Add(tspeaker);
							break;

						}
					}
				}
				}
			catch (Exception e)
				{
				// Any conversion or XML error stops the read at that point; fields filled before
				// it stay in rline, which is still returned.
				MessageBox.Show (e.Message.ToString(), "XML Readback Error", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				}

			// The reader is closed whether parsing finished or failed.
			rxml.Close();
			return(rline);
			}


		public MemoryStream unpackgz(MemoryStream instream)
			{
			int[] gz = new int[4];
			// ReadByte returns -1 past the end, so a stream shorter than three bytes falls through
			// to the plain case.
			instream.Position = 0;
			int i;
			for (i=0; i<4; i++)
				gz[i] = instream.ReadByte();

			int ziped = 0;
			// 1f 8b is the gzip magic number and 08 the deflate method; the fourth byte is not
			// checked.
			if (gz[0] == 0x1f && gz[1] == 0x8b && gz[2] == 0x08) // standard.gz-signature
				ziped = 1;

			instream.Position = 0;
			if (ziped == 1)
        {
				instream.Seek(0, SeekOrigin.Begin);
				// Closing gzipStream below also closes instream, so only the returned outstream
				// stays usable.
				GZipStream	gzipStream = new GZipStream(instream,CompressionMode.Decompress);
				MemoryStream	outstream = new MemoryStream();


				BinaryWriter bw = new BinaryWriter(outstream);
				// Inflates in 256-byte chunks until Read returns 0.
				byte[] bytes = new byte[256];
				while(true)
					{
					int i1;
					try
						{
						i1 = gzipStream.Read(bytes,0,256);
						if (i1 == 0) 
							break;
						else
							bw.Write(bytes,0,i1);
						}
					catch
						{
							// On a decompression error the bytes inflated so far are kept and
							// returned.
							MessageBox.Show ("GZ Error!", "Readback" , MessageBoxButtons.OK, MessageBoxIcon.Warning );
							break;
						}
					}
				gzipStream.Close();
				// Rewound so that the XML reader starts at the first decompressed byte.
				outstream.Position=0;

				return outstream;
				}
			else
				{
				// Input that is not gzip is returned as it is, rewound to the start.
				instream.Position = 0;
				return (instream);
				}
			}


		} // EO BuilderPanel
	} // EO Namespace
