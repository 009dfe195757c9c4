/*
 * Panel that, on each paint, draws a white-to-blue diagonal gradient over its display area on top
 * of what the base painted.
 */
using System.Windows.Forms;
using System.Drawing;
 using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace Microsoft.DDSolutions.UI
{
    public class GradientPanel : Panel
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);
            // The gradient's span comes from the panel's size, while the fill covers
            // DisplayRectangle; the brush is disposed after use.
            LinearGradientBrush brush = new LinearGradientBrush(rectangle, Color.White, Color.FromArgb(71, 94, 148), LinearGradientMode.ForwardDiagonal);
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.FillRectangle(brush, DisplayRectangle);
            brush.Dispose();
        }
    }
}
