/*
 * Plots traces in a PictureBox: the constructor draws a dotted grid into a bitmap set as the box
 * image, and each repaint draws the latest points over it in yellow. drawData turns a reported
 * Trace into points and repaints; setOscilloscopeSpec supplies the vertical range and orientation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SASEBO_waveform_acquisition
{
    class WaveDraw
    {
        PictureBox pb;
        Bitmap bmp;
        int ymin, ymax;
        int inverse, origin;

        Point[] dataPoints = null;

        public WaveDraw(PictureBox pb)
        {
            this.pb = pb;
            bmp = new Bitmap(pb.Width, pb.Height);
            this.pb.Image = bmp;
            this.pb.Paint += new PaintEventHandler(draw);
            init();
        }

        public void setOscilloscopeSpec(Oscilloscope.Oscilloscope scope)
        {
            this.ymin = scope.YMin;
            this.ymax = scope.YMax;
            // Without inverse, origin -ymax and sign -1 map y to (ymax - y)*height/(ymax - ymin),
            // so ymax is the top and ymin the bottom; with inverse, y maps to y*height/(ymax -
            // ymin).
            this.origin = scope.Inverse ? 0 : -ymax;
            this.inverse = scope.Inverse ? 1 : -1;
        }

        public void drawData(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            Trace acquiredData = (Trace)e.UserState;
            if (acquiredData.waveform != null)
            {
                dataPoints = new Point[acquiredData.waveform.Length];
                for (int i = 0; i < dataPoints.Length; i++)
                {
                    int y = (int)acquiredData.waveform[i];
                    dataPoints[i].X = i;
                    // X is the sample index; a sample of 0 is plotted as 2.
                    dataPoints[i].Y = (y == 0) ? (2) : y;
                }
                Refresh();
            }
        }

        public void Refresh()
        {
            this.pb.Refresh();
        }

        private void init()
        {
            Pen dashPen = new Pen(Color.Gray, 1);
            dashPen.DashStyle = DashStyle.Dot;

            Graphics g = Graphics.FromImage(bmp);

            g.Clear(Color.Black);
            // Ten columns and eight rows: a 500-pixel width gives lines every 50 pixels, nine
            // vertical and seven horizontal.
            int hSpacing = bmp.Width / 10, vSpacing = bmp.Height / 8;

            for (int i = 1; i < 10; i++)
            {
                g.DrawLine(dashPen, i * hSpacing, 0, i * hSpacing, bmp.Height);
            }
            for (int i = 1; i < 8; i++)
            {
                g.DrawLine(dashPen, 0, i * vSpacing, bmp.Width, i * vSpacing);
            }

            g.Dispose();
            Refresh();
        }

        private void draw(object sender, PaintEventArgs e)
        {
            if (dataPoints != null)
            {
                e.Graphics.TranslateTransform(0, origin);
                // Append applies the scale after the translation; x is scaled so all samples span
                // the width.
                e.Graphics.ScaleTransform((float)pb.Width / dataPoints.Length, (float)(inverse * pb.Height) / (ymax - ymin), MatrixOrder.Append);
                e.Graphics.DrawLines(Pens.Yellow, dataPoints);
            }
        }
    }
}
