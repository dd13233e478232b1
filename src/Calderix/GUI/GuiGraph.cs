using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Frequency response of the connected equaliser filters (peaking) and crossovers (24 dB/oct
    /// Linkwitz-Riley) that are switched on, one curve per channel, over 20 Hz - 20 kHz and
    /// +-18 dB.
    /// </summary>
    public class GuiGraph : GuiElementBase
    {
        internal const double MinFreq = 20;
        internal const double MaxFreq = 20000;
        private const double Range = 18;
        internal static readonly Color[] CurveColors = { Color.FromArgb(90, 200, 255), Color.FromArgb(255, 170, 60), Color.FromArgb(120, 230, 120), Color.FromArgb(240, 100, 200), Color.FromArgb(255, 240, 90), Color.FromArgb(170, 140, 255), Color.FromArgb(255, 110, 100), Color.FromArgb(200, 200, 200) };

        public GuiGraph(int outputs)
        {
            width = 200;
            height = 100;
        }

        public void ConnectDataList(List<DataType> dataList)
        {
            ConnectData(dataList);
        }

        protected override bool Accepts(DataType data)
        {
            return data is Filter || data is Xover;
        }

        internal override bool TakesMouse
        {
            get { return false; }
        }

        /// <summary>
        /// Response in dB of the data of one channel at frequency f.
        /// </summary>
        internal static double Response(List<DataType> channelData, double f)
        {
            double db = 0;
            foreach (DataType d in channelData)
            {
                bool on;
                if (!DataValue.TryGetBool(d, "On", out on) || !on)
                {
                    continue;
                }
                Xover x = d as Xover;
                if (x != null)
                {
                    double r = Math.Pow(f / Math.Max(1, x.Frequency), 4);
                    bool highPass = x.Type == XoverType.HighPass;
                    db += 20 * Math.Log10((highPass ? r : 1) / (1 + r));
                    continue;
                }
                double f0;
                double gain;
                double q;
                if (DataValue.TryGet(d, "Freq", out f0) && DataValue.TryGet(d, "Gain", out gain) && DataValue.TryGet(d, "Q", out q) && f0 > 0 && q > 0)
                {
                    double a = Math.Pow(10, gain / 40);
                    double w = f / f0;
                    double dw = (1 - w * w) * (1 - w * w);
                    double num = dw + (w * a / q) * (w * a / q);
                    double den = dw + (w / (a * q)) * (w / (a * q));
                    db += 10 * Math.Log10(num / den);
                }
            }
            return db;
        }

        internal static float FreqX(double f, int w)
        {
            return (float)(Math.Log(f / MinFreq) / Math.Log(MaxFreq / MinFreq) * (w - 1));
        }

        /// <summary>
        /// The data of a graph, one list per device channel (one curve each).
        /// </summary>
        internal static List<List<DataType>> Curves(List<DataType> data)
        {
            Dictionary<string, List<DataType>> byChannel = new Dictionary<string, List<DataType>>();
            List<List<DataType>> curves = new List<List<DataType>>();
            foreach (DataType d in data)
            {
                string key = d.DeviceAddr + "/" + d.ChannelType + "/" + d.Channel;
                List<DataType> l;
                if (!byChannel.TryGetValue(key, out l))
                {
                    l = new List<DataType>();
                    byChannel.Add(key, l);
                    curves.Add(l);
                }
                l.Add(d);
            }
            return curves;
        }

        internal override void Paint(Graphics g)
        {
            int w = Width;
            int h = Height;
            if (w < 10 || h < 10)
            {
                return;
            }
            GuiDraw.Box(g, new Rectangle(0, 0, w, h), Color.FromArgb(22, 24, 26), GuiDraw.Frame);
            using (Pen grid = new Pen(Color.FromArgb(60, 64, 70)))
            {
                foreach (double f in new double[] { 50, 100, 200, 500, 1000, 2000, 5000, 10000 })
                {
                    float gx = FreqX(f, w);
                    g.DrawLine(grid, gx, 1, gx, h - 2);
                    string label = f >= 1000 ? (f / 1000).ToString(CultureInfo.InvariantCulture) + "k" : f.ToString(CultureInfo.InvariantCulture);
                    GuiDraw.Text(g, label, GuiDraw.TinyFont, GuiDraw.Frame, new Rectangle((int)gx + 1, h - 12, 30, 11), GuiDraw.Left);
                }
                for (double db = -Range + 6; db < Range; db += 6)
                {
                    float gy = dbY(db, h);
                    g.DrawLine(grid, 1, gy, w - 2, gy);
                }
            }

            SmoothingMode old = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // curves past the range end at the box (the panel restores the clip after Paint)
            g.IntersectClip(new Rectangle(1, 1, w - 2, h - 2));
            int n = 0;
            foreach (List<DataType> curve in Curves(Targets()))
            {
                PointF[] points = new PointF[Math.Max(2, w / 2)];
                for (int i = 0; i < points.Length; i++)
                {
                    double f = MinFreq * Math.Pow(MaxFreq / MinFreq, (double)i / (points.Length - 1));
                    points[i] = new PointF(FreqX(f, w), dbY(Response(curve, f), h));
                }
                using (Pen p = new Pen(CurveColors[n % CurveColors.Length], 1.5f))
                {
                    g.DrawLines(p, points);
                }
                n++;
            }
            g.SmoothingMode = old;
        }

        private static float dbY(double db, int h)
        {
            db = Math.Max(-Range - 6, Math.Min(Range + 6, db));
            return (float)((Range - db) / (2 * Range) * (h - 1));
        }
    }
}
