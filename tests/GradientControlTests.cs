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
                Bitmap bitmap = Draw(form);

                AssertNear(Color.FromArgb(131, 166, 244), bitmap.GetPixel(1, 1));
                AssertNear(Color.FromArgb(0, 60, 165), bitmap.GetPixel(bitmap.Width - 2, bitmap.Height - 2));
            }
        }

        [Fact]
        public void GradientPanel_PaintsDiagonallyFromWhiteToBlue()
        {
            using (GradientPanel panel = new GradientPanel())
            {
                panel.Size = new Size(200, 200);
                Bitmap bitmap = Draw(panel);

                AssertNear(Color.White, bitmap.GetPixel(1, 1));
                AssertNear(Color.FromArgb(71, 94, 148), bitmap.GetPixel(198, 198));
            }
        }

        [Fact]
        public void GradientLabel_PaintsTopToBottomInItsGradientColors()
        {
            using (GradientLabel label = new GradientLabel())
            {
                label.Size = new Size(100, 100);
                Bitmap bitmap = Draw(label);
                AssertNear(Color.White, bitmap.GetPixel(50, 0));
                AssertNear(Color.FromArgb(0, 51, 153), bitmap.GetPixel(50, 99));

                label.StartGradientColor = Color.Red;
                label.EndGradientColor = Color.Lime;
                bitmap = Draw(label);
                AssertNear(Color.Red, bitmap.GetPixel(50, 0));
                AssertNear(Color.Lime, bitmap.GetPixel(50, 99));
            }
        }

        [Fact]
        public void GradientToolStrip_PaintsTopToBottomInItsGradientColors()
        {
            using (GradientToolStrip toolStrip = new GradientToolStrip())
            {
                toolStrip.Size = new Size(200, 100);
                Bitmap bitmap = Draw(toolStrip);
                // The renderer draws the strip's border over the last row.
                AssertNear(Color.White, bitmap.GetPixel(100, 0));
                AssertNear(Color.FromArgb(61, 128, 223), bitmap.GetPixel(100, 98));

                toolStrip.StartGradientColor = Color.Red;
                toolStrip.EndGradientColor = Color.Lime;
                bitmap = Draw(toolStrip);
                AssertNear(Color.Red, bitmap.GetPixel(100, 0));
                AssertNear(Color.Lime, bitmap.GetPixel(100, 98));
            }
        }

        [Fact]
        public void TitlePanel_DrawsItsStripeAtTheBottomOfATitleAndAtTheTopOtherwise()
        {
            using (TitlePanel title = new TitlePanel())
            {
                title.Size = new Size(200, 30);
                Bitmap bitmap = Draw(title);

                Assert.Equal(DockStyle.Top, title.Dock);
                AssertNear(Color.FromArgb(0, 51, 153), bitmap.GetPixel(100, 15));
                AssertNear(Color.FromArgb(140, 170, 230), bitmap.GetPixel(199, 28));
                AssertNear(Color.FromArgb(0, 51, 153), bitmap.GetPixel(199, 1));

                title.IsTitle = false;
                bitmap = Draw(title);
                AssertNear(Color.FromArgb(255, 153, 51), bitmap.GetPixel(199, 1));
                AssertNear(Color.FromArgb(0, 51, 153), bitmap.GetPixel(199, 28));
            }
        }

        static Bitmap Draw(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            // TitlePanel takes its dark blue BackColor in its first paint; on screen that repaints it.
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        static void AssertNear(Color expected, Color actual)
        {
            Assert.True(System.Math.Abs(expected.R - actual.R) <= 12
                && System.Math.Abs(expected.G - actual.G) <= 12
                && System.Math.Abs(expected.B - actual.B) <= 12,
                "expected about " + expected + ", was " + actual);
        }
    }
}
