/*
 * Panel docked to the top of its parent that shows a caption label and paints itself dark blue
 * with a three-pixel gradient strip. IsTitle decides where the strip goes: along the bottom edge
 * for a title bar, otherwise along the top edge in different colors. Caption and CaptionFont read
 * and write the label directly.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Drawing.Design;

namespace Microsoft.DDSolutions.UI
{
    public class TitlePanel : Panel
    {
        public TitlePanel()
        {
            // The label created by the field initializer is replaced here before it is ever shown.
            this.InitializeComponent();
        }

        private bool m_isTitle = true;

        /// <summary>
        /// Defaults to true, so a new panel draws the strip along its bottom edge.
        /// </summary>
        [DescriptionAttribute("Is it a Title Bar")]
        [CategoryAttribute("Appearance")]
        public bool IsTitle
        {
            get 
            {
                return m_isTitle;
            }
            set 
            {
                m_isTitle = value;
            }
        }

        Label lblMessage = new Label();

        public string Caption
        {
            get
            {
                return lblMessage.Text;
            }
            set
            {
                this.lblMessage.Text = value;
            }
        }

        public Font CaptionFont
        {
            get
            {
                return this.lblMessage.Font;
            }
            set
            {
                this.lblMessage.Font = value;
            }
        }

        /// <summary>
        /// Creates the auto-sized label at (12, 5) in 8.25-point Tahoma, adds it to the panel and
        /// docks the panel to the top, with layout suspended while these are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblMessage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMessage.Location = new System.Drawing.Point(12, 5);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(0, 13);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TitlePanel
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.lblMessage);
            this.Dock = System.Windows.Forms.DockStyle.Top;
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            base.OnPaint(e);
            // BackColor is reassigned on every paint, so a BackColor set elsewhere is overwritten
            // at the next paint.
            BackColor = Color.FromArgb(0, 51, 153);

            Rectangle rectangle;
            LinearGradientBrush brush;

            if (this.IsTitle)
            {
                // The strip covers the bottom 3 pixels: on a 40-pixel-high panel it starts at y =
                // 37; the other branch uses the top 3.
                rectangle = new Rectangle(0, this.Height - 3, this.Width, 3);
                brush = new LinearGradientBrush(rectangle, Color.FromArgb(0, 51, 153), Color.FromArgb(140, 170, 230), LinearGradientMode.Horizontal);
            }
            else
            {
                rectangle = new Rectangle(0, 0, this.Width, 3);
                brush = new LinearGradientBrush(rectangle, Color.FromArgb(62, 53, 171), Color.FromArgb(255, 153, 51), LinearGradientMode.Horizontal);
            }

            e.Graphics.FillRectangle(brush, rectangle);
            brush.Dispose();
        }
    }
}
