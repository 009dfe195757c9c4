/*
 * Tool strip whose background is a top-to-bottom gradient between two colors. The designer lists
 * both colors under Appearance, and they run from white to a medium blue unless changed.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Microsoft.DDSolutions.UI
{
    public class GradientToolStrip : ToolStrip
    {
        private Color startGradient = Color.White;
        private Color endGradient = Color.FromArgb(61, 128, 223);

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);
            // Drawn after the base background over the strip's full size; the brush is disposed
            // once the fill is done.
            LinearGradientBrush brush = new LinearGradientBrush(rectangle, startGradient, endGradient, LinearGradientMode.Vertical);

            pevent.Graphics.FillRectangle(brush, rectangle);
            brush.Dispose();
        }
        /// <summary>
        /// Setting either color triggers no repaint; the new color appears at the next background
        /// paint.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public Color StartGradientColor
        {
            get
            {
                return startGradient;
            }
            set
            {
                startGradient = value;
            }
        } 

        [System.ComponentModel.Category("Appearance")]
        public Color EndGradientColor
        {
            get
            {
                return endGradient;
            }
            set
            {
                endGradient = value;
            }
        }
        
    }
}
