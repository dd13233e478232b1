/*
 * Loads a two-channel box configuration from XML and provides the pixel-mapping and grid-step
 * helpers used when drawing. ReadData parses a file into the setup field, and ReadDataFromStream
 * parses an in-memory stream into a given Line through ReadXmlData; ReadXmlFocus reads one focus
 * block from a reader the caller already holds. Each reader walks the elements in order and scans
 * each element's attributes. A channel or axis attribute decides which of two (or three) fields
 * receive the attributes that follow it. ReadData and ReadDataFromStream call setup_ValueChanged
 * once parsing is complete, and utpxlog, utpy, getystep and getxsteplin turn values into pixel
 * positions and step sizes.
 */
using System;

using Calderix.Graph;

using Calderix.Graph;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;


namespace Calderix.Focus
{
    public partial class MasterPanel : Panel
    {
        
        public partial class BoxArray
        {
            /// <summary>
            /// Parses the named file into the setup field, then calls setup_ValueChanged once the
            /// whole document has been read. Elements outside the switch are skipped, and so are
            /// attributes it does not match. Fields the file does not mention therefore keep the
            /// values they had before the call.
            /// </summary>
            public void ReadData(string rdFileName)
            {
                // Fixes the decimal separator and signs so text such as "-12.5" parses the same
                // way under any machine culture. This local provider hides the class-level
                // provider member that the other readers use, but only inside ReadData.
                NumberFormatInfo provider = new NumberFormatInfo();
                provider.NumberDecimalSeparator = ".";
                provider.PositiveSign = "+";
                provider.NegativeSign = "-";

                // If creating the reader throws, a warning box is shown and the method returns
                // before setup_ValueChanged, so setup is not touched.
                try
                {
                    // The reader is stored in the rxml field, which ReadDataFromStream also
                    // assigns. Setting XmlResolver to null stops the reader from resolving
                    // external resources, such as a DTD, that the file refers to.
                    rxml = new XmlTextReader(rdFileName);
                    rxml.XmlResolver = null;
                }
                catch { MessageBox.Show("Open File", "Read Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

                // Each pass handles one node. Every case ends with continue, which jumps straight
                // back here, so the next Read moves on from whichever attribute the case left the
                // reader on to the node after that element's start tag.
                while (rxml.Read())
                {
                    // Only start tags carry the attributes read here; text, comments and end tags
                    // fall through untouched.
                    if (rxml.NodeType == XmlNodeType.Element)
                    {
                        switch (rxml.Name)
                        {
                            // From project only version is kept, and it is kept as a string; the
                            // empty name branch consumes that attribute without storing it.
                            case "project":
                                while (rxml.MoveToNextAttribute())
                                {
                                    if (rxml.Name == "name") { }
                                    if (rxml.Name == "version") { setup.Version = rxml.Value; }
                                }
                                continue;
                            // freq is parsed with the fixed provider, so "48000.5" yields 48000.5.
                            // A malformed number throws FormatException out of ReadData before
                            // setup_ValueChanged is reached.
                            case "parameters":
                                while (rxml.MoveToNextAttribute())
                                {
                                    if (rxml.Name == "id") { }
                                    if (rxml.Name == "freq") { setup.frequency = Convert.ToDouble(rxml.Value, provider); }
                                }
                                continue;
                            // Position comes as axis/value pairs, and value must be the attribute
                            // directly after axis. For axis="y" value="2.5", ax becomes 2 and
                            // positiony is set to 2.5. An axis letter other than x, y or z leaves
                            // ax at 0, so the value is read and then discarded.
                            case "position":
                                while (rxml.MoveToNextAttribute())
                                {
                                    // ax is reset for every attribute, so an axis applies only to
                                    // the value attribute that immediately follows it.
                                    int ax = 0;
                                    if (rxml.Name == "axis")
                                    {
                                        if (rxml.Value == "x") { ax = 1; }
                                        if (rxml.Value == "y") { ax = 2; }
                                        if (rxml.Value == "z") { ax = 3; }

                                        // This advance consumes the value attribute, and the outer
                                        // while then continues after the pair. Several axis/value
                                        // pairs can therefore sit on one position element.
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ax == 1) { setup.positionx = v; }
                                                if (ax == 2) { setup.positiony = v; }
                                                if (ax == 3) { setup.positionz = v; }
                                            }
                                    }
                                }
                                continue;
                            // Convert.ToBoolean accepts "true" or "false" in any letter case;
                            // other text, such as "1", throws FormatException.
                            case "userdata":
                                while (rxml.MoveToNextAttribute())
                                {
                                    if (rxml.Name == "split") { setup.beamspliton = Convert.ToBoolean(rxml.Value, provider); }
                                    if (rxml.Name == "upsidedown") { setup.upsidedown = Convert.ToBoolean(rxml.Value, provider); }
                                }
                                continue;

                            // channel picks which of the two angle fields the next attribute
                            // fills. The attribute must be named value and must directly follow
                            // channel. A value written before channel is passed over by the outer
                            // loop.
                            case "angle":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        // A channel that is not a whole number in Int16 range,
                                        // such as "1.5" or "a", is caught and treated as 0. The
                                        // value after it is still consumed but stored nowhere.
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        // Channel numbers other than 1 and 2 also fall through
                                        // both assignments below.
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { setup.angle1 = v; }
                                                if (ch == 2) { setup.angle2 = v; }
                                            }
                                    }
                                }
                                continue;

                            // Unlike angle, beam scans every attribute after channel, so value and
                            // flags may come in either order. That inner scan runs to the end of
                            // the element, so only the first channel attribute in a beam element
                            // takes effect.
                            case "beam":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { setup.beam1 = v; }
                                                if (ch == 2) { setup.beam2 = v; }
                                            }

                                            // A flags value of 1 switches the channel's beam on
                                            // and any other number switches it off. For example,
                                            // channel="2" flags="0" sets beamon2 to false.
                                            if (rxml.Name == "flags")
                                            {
                                                int bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { setup.beamon1 = true; } else { setup.beamon1 = false; } }
                                                if (ch == 2) { if (bn == 1) { setup.beamon2 = true; } else { setup.beamon2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;
                            // Same layout as beam: the value goes to hipass1 or hipass2, and flags
                            // sets hpon1 or hpon2 to true only when it equals 1.
                            case "hipass":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { setup.hipass1 = v; }
                                                if (ch == 2) { setup.hipass2 = v; }
                                            }

                                            if (rxml.Name == "flags")
                                            {
                                                int bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { setup.hpon1 = true; } else { setup.hpon1 = false; } }
                                                if (ch == 2) { if (bn == 1) { setup.hpon2 = true; } else { setup.hpon2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;
                            // Window flags select a per-channel mode. A value of 1 sets bhw true
                            // and slf false, 2 sets slf true and bhw false, and any other number
                            // clears both. A value attribute on window is ignored.
                            case "window":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "flags")
                                            {
                                                // bn is a double holding a whole Int16 value, so the
                                                // comparisons with 1 and 2 are exact.
                                                double bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { setup.bhw1 = true; } else { setup.bhw1 = false; } if (bn == 2) { setup.slf1 = true; } else { setup.slf1 = false; } }
                                                if (ch == 2) { if (bn == 1) { setup.bhw2 = true; } else { setup.bhw2 = false; } if (bn == 2) { setup.slf2 = true; } else { setup.slf2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;

                            // center is parsed as a double and then cast to int, which truncates
                            // toward zero: "3.9" gives 3 and "-3.9" gives -3.
                            case "center":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { setup.center1 = (int)v; }
                                                if (ch == 2) { setup.center2 = (int)v; }
                                            }
                                    }
                                }
                                continue;

                            // gain uses the angle layout, where value must directly follow channel
                            // and only channels 1 and 2 are stored.
                            case "gain":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { setup.gain1 = v; }
                                                if (ch == 2) { setup.gain2 = v; }
                                            }
                                    }
                                }
                                continue;

                            // Only channel 1 is stored; a delayoffset for any other channel is
                            // read and dropped.
                            case "delayoffset":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) setup.delayoffset = v;
                                            }
                                    }
                                }
                                continue;
                        }
                    }
                }
                // Close is reached only after Read has run to the end of the document without an
                // exception.
                rxml.Close();

                // Called once, after every field has been assigned, so whatever it does sees the
                // complete loaded state rather than a partly read one.
                setup_ValueChanged();

            }

            /// <summary>
            /// Reads one focus block into ldsetup from a reader the caller has already opened and
            /// positioned. It stops at the focus end tag, so the caller can go on reading the rest
            /// of the document with the same reader. Unlike ReadData, it also reads a distance
            /// attribute and has no project case. It neither closes the reader nor calls
            /// setup_ValueChanged.
            /// </summary>
            public void ReadXmlFocus(XmlReader rxml, Line ldsetup)
            {
                // Number parsing here uses the class-level provider member, because ReadData's
                // local provider is not in scope.
                while (rxml.Read())
                {
                    if (rxml.NodeType == XmlNodeType.Element)
                    {
                        switch (rxml.Name)
                        {
                            // id is converted with Convert.ToInt16, so a value with a fraction or
                            // outside -32768 to 32767 throws out of the method.
                            case "parameters":
                                while (rxml.MoveToNextAttribute())
                                {
                                    if (rxml.Name == "id")
                                    {
                                        ldsetup.BoxId = Convert.ToInt16(rxml.Value, provider);
                                    }
                                    if (rxml.Name == "freq")
                                    {
                                        ldsetup.frequency = Convert.ToDouble(rxml.Value, provider);
                                    }
                                    // distance is stored in arraydistance; ReadData and
                                    // ReadXmlData do not read this attribute.
                                    if (rxml.Name == "distance")
                                    {
                                        ldsetup.arraydistance = Convert.ToDouble(rxml.Value, provider);
                                    }
                                }
                                continue;
                            // Same axis/value pairing as in ReadData, written to ldsetup: value
                            // must directly follow axis.
                            case "position":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ax = 0;
                                    if (rxml.Name == "axis")
                                    {
                                        if (rxml.Value == "x") { ax = 1; }
                                        if (rxml.Value == "y") { ax = 2; }
                                        if (rxml.Value == "z") { ax = 3; }

                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ax == 1) { ldsetup.positionx = v; }
                                                if (ax == 2) { ldsetup.positiony = v; }
                                                if (ax == 3) { ldsetup.positionz = v; }
                                            }
                                    }
                                }
                                continue;
                            // Each boolean must be spelled true or false; other text throws
                            // FormatException.
                            case "userdata":
                                while (rxml.MoveToNextAttribute())
                                {
                                    if (rxml.Name == "split") { ldsetup.beamspliton = Convert.ToBoolean(rxml.Value, provider); }
                                    if (rxml.Name == "upsidedown") { ldsetup.upsidedown = Convert.ToBoolean(rxml.Value, provider); }
                                }
                                continue;

                            // The per-channel cases from here to delayoffset mirror ReadData's,
                            // but target ldsetup. A channel that fails to parse becomes 0, and its
                            // value is consumed without being stored.
                            case "angle":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.angle1 = v; }
                                                if (ch == 2) { ldsetup.angle2 = v; }
                                            }
                                    }
                                }
                                continue;

                            // As in ReadData, value and flags may appear in either order after
                            // channel, and a flags value of 1 is the only one that turns the beam
                            // on.
                            case "beam":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.beam1 = v; }
                                                if (ch == 2) { ldsetup.beam2 = v; }
                                            }

                                            if (rxml.Name == "flags")
                                            {
                                                int bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { ldsetup.beamon1 = true; } else { ldsetup.beamon1 = false; } }
                                                if (ch == 2) { if (bn == 1) { ldsetup.beamon2 = true; } else { ldsetup.beamon2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;
                            // hpon1 and hpon2 become true only for flags equal to 1, and any other
                            // number clears them.
                            case "hipass":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.hipass1 = v; }
                                                if (ch == 2) { ldsetup.hipass2 = v; }
                                            }

                                            if (rxml.Name == "flags")
                                            {
                                                int bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { ldsetup.hpon1 = true; } else { ldsetup.hpon1 = false; } }
                                                if (ch == 2) { if (bn == 1) { ldsetup.hpon2 = true; } else { ldsetup.hpon2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;
                            // flags 1 sets bhw and clears slf, 2 does the reverse, and any other
                            // value clears both for the chosen channel.
                            case "window":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "flags")
                                            {
                                                double bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { ldsetup.bhw1 = true; } else { ldsetup.bhw1 = false; } if (bn == 2) { ldsetup.slf1 = true; } else { ldsetup.slf1 = false; } }
                                                if (ch == 2) { if (bn == 1) { ldsetup.bhw2 = true; } else { ldsetup.bhw2 = false; } if (bn == 2) { ldsetup.slf2 = true; } else { ldsetup.slf2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;

                            // The parsed double is truncated toward zero into the integer center
                            // field.
                            case "center":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.center1 = (int)v; }
                                                if (ch == 2) { ldsetup.center2 = (int)v; }
                                            }
                                    }
                                }
                                continue;

                            case "gain":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.gain1 = v; }
                                                if (ch == 2) { ldsetup.gain2 = v; }
                                            }
                                    }
                                }
                                continue;

                            // Only channel 1 has a delayoffset field; other channels are read and
                            // discarded.
                            case "delayoffset":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) ldsetup.delayoffset = v;
                                            }
                                    }
                                }
                                continue;
                        }
                    }
                    else if (rxml.NodeType == XmlNodeType.EndElement)
                    {
                        // break leaves the loop with the reader just past the focus end tag. If
                        // that tag never appears, the method reads to the end of the input. Other
                        // end tags are ignored.
                        if (rxml.Name == "focus") break;
                    }
                }
            }

            /// <summary>
            /// Reads every element up to the end of the reader into ldsetup, with no stop at any
            /// end tag. Attributes on focus are consumed and dropped. delayoffset and distance have
            /// no case here, so ldsetup.delayoffset and arraydistance keep their previous values.
            /// </summary>
            public void ReadXmlData(XmlReader rxml, Line ldsetup)
            {
                while (rxml.Read())
                {
                    if (rxml.NodeType == XmlNodeType.Element)
                    {
                        switch (rxml.Name)
                        {
                            // name and version are read past without being stored anywhere.
                            case "focus":
                                while (rxml.MoveToNextAttribute())
                                {
                                    if (rxml.Name == "name") { }
                                    if (rxml.Name == "version") { }
                                }
                                continue;
                            case "parameters":
                                while (rxml.MoveToNextAttribute())
                                {
                                    // BoxId is written here, but ReadDataFromStream puts its saved
                                    // value back afterwards.
                                    if (rxml.Name == "id")
                                    {
                                        ldsetup.BoxId = Convert.ToInt16(rxml.Value, provider);
                                    }
                                    if (rxml.Name == "freq")
                                    {
                                        ldsetup.frequency = Convert.ToDouble(rxml.Value, provider);
                                    }
                                }
                                continue;
                            // axis must come directly before value, as in the other readers.
                            case "position":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ax = 0;
                                    if (rxml.Name == "axis")
                                    {
                                        if (rxml.Value == "x") { ax = 1; }
                                        if (rxml.Value == "y") { ax = 2; }
                                        if (rxml.Value == "z") { ax = 3; }

                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ax == 1) { ldsetup.positionx = v; }
                                                if (ax == 2) { ldsetup.positiony = v; }
                                                if (ax == 3) { ldsetup.positionz = v; }
                                            }
                                    }
                                }
                                continue;
                            case "userdata":
                                while (rxml.MoveToNextAttribute())
                                {
                                    if (rxml.Name == "split") { ldsetup.beamspliton = Convert.ToBoolean(rxml.Value, provider); }
                                    if (rxml.Name == "upsidedown") { ldsetup.upsidedown = Convert.ToBoolean(rxml.Value, provider); }
                                }
                                continue;
                            #region
                            // The per-channel cases in this region match ReadXmlFocus: channel
                            // selects field 1 or 2, and an unparsable channel becomes 0, which
                            // stores nothing.
                            case "angle":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.angle1 = v; }
                                                if (ch == 2) { ldsetup.angle2 = v; }
                                            }
                                    }
                                }
                                continue;

                            // value and flags may follow channel in either order; only flags equal
                            // to 1 sets beamon to true.
                            case "beam":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.beam1 = v; }
                                                if (ch == 2) { ldsetup.beam2 = v; }
                                            }

                                            if (rxml.Name == "flags")
                                            {
                                                int bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { ldsetup.beamon1 = true; } else { ldsetup.beamon1 = false; } }
                                                if (ch == 2) { if (bn == 1) { ldsetup.beamon2 = true; } else { ldsetup.beamon2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;
                            case "hipass":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.hipass1 = v; }
                                                if (ch == 2) { ldsetup.hipass2 = v; }
                                            }

                                            if (rxml.Name == "flags")
                                            {
                                                int bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { ldsetup.hpon1 = true; } else { ldsetup.hpon1 = false; } }
                                                if (ch == 2) { if (bn == 1) { ldsetup.hpon2 = true; } else { ldsetup.hpon2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;
                            // The same bhw/slf mode selection as the other readers: 1 means bhw, 2
                            // means slf, and anything else clears both.
                            case "window":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        while (rxml.MoveToNextAttribute())
                                        {
                                            if (rxml.Name == "flags")
                                            {
                                                double bn = Convert.ToInt16(rxml.Value, provider);
                                                if (ch == 1) { if (bn == 1) { ldsetup.bhw1 = true; } else { ldsetup.bhw1 = false; } if (bn == 2) { ldsetup.slf1 = true; } else { ldsetup.slf1 = false; } }
                                                if (ch == 2) { if (bn == 1) { ldsetup.bhw2 = true; } else { ldsetup.bhw2 = false; } if (bn == 2) { ldsetup.slf2 = true; } else { ldsetup.slf2 = false; } }
                                            }
                                        }
                                    }
                                }
                                continue;

                            // The center value is truncated toward zero, so "7.8" becomes 7.
                            case "center":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.center1 = (int)v; }
                                                if (ch == 2) { ldsetup.center2 = (int)v; }
                                            }
                                    }
                                }
                                continue;

                            case "gain":
                                while (rxml.MoveToNextAttribute())
                                {
                                    int ch = 0;
                                    if (rxml.Name == "channel")
                                    {
                                        try
                                        {
                                            ch = Convert.ToInt16(rxml.Value, provider);
                                        }
                                        catch
                                        {
                                            ch = 0;
                                        }
                                        if (rxml.MoveToNextAttribute())
                                            if (rxml.Name == "value")
                                            {
                                                double v = Convert.ToDouble(rxml.Value, provider);
                                                if (ch == 1) { ldsetup.gain1 = v; }
                                                if (ch == 2) { ldsetup.gain2 = v; }
                                            }
                                    }
                                }
                                continue;
                            #endregion

                        }
                    }
                }
            }

            /// <summary>
            /// Parses an XML snapshot held in mstream into ldsetup through ReadXmlData, keeps
            /// ldsetup's existing BoxId, and then calls setup_ValueChanged.
            /// </summary>
            public void ReadDataFromStream(MemoryStream mstream, Line ldsetup)
            {
                // Saved because ReadXmlData overwrites BoxId from any id attribute. For example, a
                // box with BoxId 3 that loads a stream saved with id="1" still ends up with BoxId
                // 3.
                int tmp = ldsetup.BoxId;
                try
                {
                    // Rewinds the stream so parsing starts at the first byte even if the stream
                    // was just written or already read.
                    mstream.Position = 0;
                    // Assigned to the shared rxml field, which replaces any reader an earlier
                    // ReadData call left there.
                    rxml = new XmlTextReader(mstream);
                    rxml.XmlResolver = null;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "Read Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // ReadXmlData runs to the end of the stream, so every recognised element in the
                // snapshot is applied.
                ReadXmlData(rxml, ldsetup);
                ldsetup.BoxId = tmp;

                setup_ValueChanged();
            }

            /// <summary>
            /// Maps value onto a log10 scale with min at pixel 0 and max at pixel maxpix, then
            /// shifts the result left by 2 pixels. For min=10, max=10000, maxpix=300 and value=100:
            /// xmin=1, xrange=3, result=300*(2-1)/3-2=98.
            /// </summary>
            public int utpxlog(double value, int maxpix, double min, double max)
            {
                // Log10 has no real result for zero or negative input, so a non-positive bound or
                // value returns pixel 0. A zero maxpix also returns 0.
                if (maxpix == 0 || min <= 0 || max <= 0 || value <= 0)
                {
                    return 0;
                }
                else
                {
                    double xmin = Math.Log10(min);
                    double xrange = Math.Log10(max) - xmin;
                    double result = maxpix * (Math.Log10(value) - xmin) / xrange - 2;
                    // The cast truncates toward zero, so 97.9 becomes 97. A value equal to min
                    // gives -2 because of the shift.
                    return (int)result;
                }
            }

            /// <summary>
            /// Maps value linearly onto a vertical range with min at the bottom (pixel maxpix) and
            /// max at the top (pixel 0), since screen y grows downward. For maxpix=200, min=-40,
            /// max=10 and value=0: 200-200*40/50=40.
            /// </summary>
            public int utpy(double value, int maxpix, double min, double max)
            {
                // Equal bounds would make the division below divide by zero, so pixel 0 is
                // returned instead.
                if ((min - max) == 0) { return 0; }
                // Values outside min..max give pixels outside 0..maxpix, and the int cast
                // truncates toward zero.
                return (int)(maxpix - (maxpix * (value - min) / (max - min)));
            }

            /// <summary>
            /// Picks the dB spacing for horizontal grid lines from the number of pixels one y unit
            /// spans on frqdraw's axes.
            /// </summary>
            public double getystep(double min, double max)
            {
                double range = 1;
                // The x-axis strip height is subtracted from the y-axis height, leaving the pixels
                // actually available for the y span.
                double xscale = frqdraw.xaxis.Height;

                // Used only when the y span is positive; otherwise range stays 1, which avoids
                // dividing by zero and ends at a 20 dB step.
                if (frqdraw.yaxis.yaxismax > frqdraw.yaxis.yaxismin)
                    range = (frqdraw.yaxis.Height - xscale) / (frqdraw.yaxis.yaxismax - frqdraw.yaxis.yaxismin);
                else
                    range = 1;

                // 50 dB applies to the sparsest scales, up to 0.8 pixels per unit. The thresholds
                // below rise, so the last one passed wins. For example, a height of 400, an x
                // strip of 40 and a 60 dB span give range 6, which passes 0.8, 2.5 and 5 but not
                // 12, so the step is 5.
                double dB = 50;

                if (range < 0.1) { range = 50; }
                if (range > 0.8) { dB = 20; }
                if (range > 2.5) { dB = 10; }
                if (range > 5) { dB = 5; }
                if (range > 12) { dB = 2; }
                if (range > 30) { dB = 1; }
                if (range > 60) { dB = 0.5; }
                if (range > 150) { dB = 0.2; }
                if (range > 300) { dB = 0.1; }

                return dB;
            }

            /// <summary>
            /// Chooses a step for a linear axis, where a smaller scalefactor gives a coarser step.
            /// The tests run from loosest to tightest, so the last true one wins. scalefactor 7
            /// passes &lt;20 and &lt;10 but not &lt;5, returning 10. Any value of 20 or more keeps
            /// 2.
            /// </summary>
            public double getxsteplin(double scalefactor)
            {
                int muldB = 2;
                if (scalefactor < 20) { muldB = 5; }
                if (scalefactor < 10) { muldB = 10; }
                if (scalefactor < 5) { muldB = 20; }
                if (scalefactor < 2) { muldB = 50; }

                return muldB;

            }
        }
    }
}
