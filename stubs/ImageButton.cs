/*
 * Stand-in for the maker's DRM.Controls image button, which is not to be had: paints the image
 * of its state (normal, mouse on, mouse down, disabled), and is a plain button with its text
 * where that image is not set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRM.Controls
{
    public class ImageButton : Button
    {
        private bool _mouseOn;
        private bool _mouseDown;

        public Image MouNormal { get; set; }
        public Image MouMouseOn { get; set; }
        public Image MouMouseDown { get; set; }
        public Image MouDisabled { get; set; }

        private Image StateImage
        {
            get
            {
                if (!Enabled) return MouDisabled;
                if (_mouseDown) return MouMouseDown;
                return _mouseOn ? MouMouseOn : MouNormal;
            }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            _mouseOn = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            _mouseOn = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _mouseDown = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _mouseDown = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image image = StateImage;
            if (image == null)
            {
                base.OnPaint(e);
                return;
            }

            e.Graphics.DrawImage(image, ClientRectangle);
        }
    }
}
