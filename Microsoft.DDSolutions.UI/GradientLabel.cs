/*
 * A Windows Forms label whose background is painted as a vertical blend from a start color (white
 * by default) to an end color, both exposed as Appearance properties in the designer.
 */
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace Microsoft.DDSolutions.UI {
	public class GradientLabel : System.Windows.Forms.Label {
		private Color startGradient = Color.White;
		private Color endGradient = Color.FromArgb( 0, 0x33, 0x99 );

        protected override void OnPaintBackground( PaintEventArgs pevent ) {
			base.OnPaintBackground( pevent );
			Rectangle rc = new Rectangle( 0, 0, this.Width, this.Height );
			// Vertical mode puts the start color at the top edge and the end color at the bottom,
			// covering the whole control over the base background.
			using ( LinearGradientBrush brush = new LinearGradientBrush( rc, startGradient, endGradient, LinearGradientMode.Vertical ) ) {
				pevent.Graphics.FillRectangle( brush, rc);
			}
		}

		[Category("Appearance")]
		public Color StartGradientColor {
			get { return this.startGradient; }
			set { this.startGradient = value; }
		}

		[Category("Appearance")]
		public Color EndGradientColor {
			get { return this.endGradient; }
			set { this.endGradient = value; }
		}
	}
}
