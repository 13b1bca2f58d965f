/*
 * Builds a fixed-size white panel with a bold caption, a description line and a marquee progress
 * bar, then adds it to the owner's controls. The panel stays hidden until Visible is set to true.
 * When it is shown, and each time the owner resizes, Place recomputes its position inside the
 * owner's client area.
 */
using DevExpress.Utils;
using System.Drawing;
using System.Windows.Forms;

namespace LORVAVEX.PROCNASA.Controls
{
    /// <summary>
    /// "Please wait" panel laid over its owner while a background job runs: a caption, a description and a
    /// moving progress bar. It starts hidden; Visible shows it in front of the owner's controls.
    /// </summary>
    public class CTRL_LoadingSplash : UserControl
    {
        public enum eLoadingType { Progress, Bar, Marquee, Cube, FromImage }

        private readonly Control Owner;
        private readonly HorzAlignment Alignment;
        private readonly Label CaptionLabel;
        private readonly Label DescriptionLabel;

        public CTRL_LoadingSplash(Control owner, eLoadingType loadingType, HorzAlignment alignment)
        {
            Owner = owner;
            Alignment = alignment;
            Size = new Size(260, 90);
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = Color.White;
            Visible = false;

            CaptionLabel = new Label { Location = new Point(10, 8), Size = new Size(238, 20), Font = new Font(Font, FontStyle.Bold) };
            DescriptionLabel = new Label { Location = new Point(10, 30), Size = new Size(238, 20) };
            ProgressBar progress = new ProgressBar { Location = new Point(10, 56), Size = new Size(238, 18), Style = ProgressBarStyle.Marquee };
            Controls.AddRange(new Control[] { CaptionLabel, DescriptionLabel, progress });

            // The panel becomes a child of the owner here, so callers only need to toggle Visible.
            Owner.Controls.Add(this);
            Owner.Resize += (s, e) => Place();
        }

        public void SetCaption(string caption)
        {
            CaptionLabel.Text = caption;
        }

        public void SetDescription(string description)
        {
            DescriptionLabel.Text = description;
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Placing and raising only on show keeps controls added later from covering the panel.
            if (Visible)
            {
                Place();
                BringToFront();
            }
        }

        private void Place()
        {
            // Example: a client area of 800x600 and a 260x90 panel give left (800-260)/2=270 and
            // top (600-90)/2=255. Other alignments pin left to 0.
            int left = Alignment == HorzAlignment.Center ? (Owner.ClientSize.Width - Width) / 2 : 0;
            Location = new Point(left, (Owner.ClientSize.Height - Height) / 2);
        }
    }
}
