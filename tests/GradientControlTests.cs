/*
 * Renders each gradient control off-screen and checks a few pixels against expected colors, within
 * a small tolerance. Each control is checked with its default colors and, where they can be set,
 * after changing them. TitlePanel is also checked for where its stripe lies when it is a title and
 * when it is not.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DDSolutions.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Microsoft.DDSolutions.Tests
{
    public class GradientControlTests
    {
        [Fact]
        public void GradientForm_PaintsDiagonallyFromLightToDarkBlue()
        {
            using (GradientForm form = new GradientForm())
            {
                form.ClientSize = new Size(200, 200);
                // The bitmap covers the whole form, not only its 200 by 200 client area. The end
                // point is therefore taken from Width and Height, one pixel in from the far
                // corner.
                AssertGradient(form, new Point(1, 1), Color.FromArgb(131, 166, 244), new Point(form.Width - 2, form.Height - 2), Color.FromArgb(0, 60, 165));
            }
        }

        [Fact]
        public void GradientPanel_PaintsDiagonallyFromWhiteToBlue()
        {
            using (GradientPanel panel = new GradientPanel())
            {
                panel.Size = new Size(200, 200);
                // Points one pixel inside opposite corners test the diagonal, top-left light to
                // bottom-right dark.
                AssertGradient(panel, new Point(1, 1), Color.White, new Point(198, 198), Color.FromArgb(71, 94, 148));
            }
        }

        [Fact]
        public void GradientLabel_PaintsTopToBottomInItsGradientColors()
        {
            using (GradientLabel label = new GradientLabel())
            {
                label.Size = new Size(100, 100);
                // Sampling the top and bottom rows of the same column tests a vertical gradient.
                AssertGradient(label, new Point(50, 0), Color.White, new Point(50, 99), Color.FromArgb(0, 51, 153));

                label.StartGradientColor = Color.Red;
                label.EndGradientColor = Color.Lime;
                // Setting new colors must take effect on the next draw without further calls.
                AssertGradient(label, new Point(50, 0), Color.Red, new Point(50, 99), Color.Lime);
            }
        }

        [Fact]
        public void GradientToolStrip_PaintsTopToBottomInItsGradientColors()
        {
            using (GradientToolStrip toolStrip = new GradientToolStrip())
            {
                toolStrip.Size = new Size(200, 100);
                // The renderer draws the strip's border over the last row.
                AssertGradient(toolStrip, new Point(100, 0), Color.White, new Point(100, 98), Color.FromArgb(61, 128, 223));

                toolStrip.StartGradientColor = Color.Red;
                toolStrip.EndGradientColor = Color.Lime;
                AssertGradient(toolStrip, new Point(100, 0), Color.Red, new Point(100, 98), Color.Lime);
            }
        }

        [Fact]
        public void TitlePanel_DrawsItsStripeAtTheBottomOfATitleAndAtTheTopOtherwise()
        {
            using (TitlePanel title = new TitlePanel())
            {
                title.Size = new Size(200, 30);
                // The first paint sets the dark blue BackColor; on screen that repaints the panel.
                Draw(title);
                Bitmap bitmap = Draw(title);

                // A new TitlePanel docks to the top unless told otherwise.
                Assert.Equal(DockStyle.Top, title.Dock);
                // Row 15 is mid-height, well away from either stripe, so it shows the background
                // color.
                AssertNear(Color.FromArgb(0, 51, 153), bitmap.GetPixel(100, 15));
                AssertNear(Color.FromArgb(140, 170, 230), bitmap.GetPixel(199, 28));
                AssertNear(Color.FromArgb(0, 51, 153), bitmap.GetPixel(199, 1));

                title.IsTitle = false;
                bitmap = Draw(title);
                // With IsTitle false the stripe moves to the top rows and the bottom turns back to
                // the background color.
                AssertNear(Color.FromArgb(255, 153, 51), bitmap.GetPixel(199, 1));
                AssertNear(Color.FromArgb(0, 51, 153), bitmap.GetPixel(199, 28));
            }
        }

        /// <summary>
        /// DrawToBitmap paints the control at its own size without it being shown on screen.
        /// </summary>
        static Bitmap Draw(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        static void AssertGradient(Control control, Point start, Color startColor, Point end, Color endColor)
        {
            Bitmap bitmap = Draw(control);
            AssertNear(startColor, bitmap.GetPixel(start.X, start.Y));
            AssertNear(endColor, bitmap.GetPixel(end.X, end.Y));
        }

        /// <summary>
        /// Each of R, G and B may differ by up to 12, and alpha is ignored. For example, expected
        /// (0, 51, 153) accepts (5, 60, 150) but not (0, 64, 153), where green is 13 off.
        /// </summary>
        static void AssertNear(Color expected, Color actual)
        {
            Assert.True(System.Math.Abs(expected.R - actual.R) <= 12
                && System.Math.Abs(expected.G - actual.G) <= 12
                && System.Math.Abs(expected.B - actual.B) <= 12,
                "expected about " + expected + ", was " + actual);
        }
    }
}
