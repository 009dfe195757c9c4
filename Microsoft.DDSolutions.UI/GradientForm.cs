/*
 * Form whose background is painted over the whole form as a diagonal gradient, from light blue at
 * the top-left to dark blue at the bottom-right.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace Microsoft.DDSolutions.UI
{
    public class GradientForm : Form
    {
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            pevent.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            base.OnPaintBackground(pevent);
            Rectangle rectangle = new Rectangle(0, 0, Width, Height);
            // The brush spans the form's outer Width and Height, and it is disposed once the fill
            // is done.
            LinearGradientBrush brush = new LinearGradientBrush(rectangle, Color.FromArgb(131, 166, 244), Color.FromArgb(0, 60, 165), LinearGradientMode.ForwardDiagonal);

            pevent.Graphics.FillRectangle(brush, rectangle);
            brush.Dispose();
        }
    }
}
