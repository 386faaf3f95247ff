/*
 * Button that opens an attached ContextMenuStrip on left mouse down and draws a small down arrow
 * while a menu is set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrasaTec.Common.UI
{
    public class MenuButton : Button
    {
        [DefaultValue(null)]
        public ContextMenuStrip Menu { get; set; }

        [DefaultValue(false)]
        public bool ShowMenuUnderCursor { get; set; }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);

            if ((Menu != null) && (mevent.Button == MouseButtons.Left))
            {
                // The menu opens at the click point, or at (0, Height), the button's bottom-left
                // corner.
                Menu.Show(this, ShowMenuUnderCursor ? mevent.Location : new Point(0, this.Height));
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            if (Menu == null) return;

            // The arrow is a 7 by 4 pixel triangle 14 pixels from the right edge, near the
            // vertical middle; e.g. a 75 by 23 client area gives points (61,10), (68,10) and
            // (64,14).
            int x = ClientRectangle.Width - 14;
            int y = (ClientRectangle.Height / 2) - 1;

            Brush brush = Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow;

            Point[] arrows = new Point[] { new Point(x, y),
                new Point(x + 7, y), new Point(x + 3, y + 4) };

            pevent.Graphics.FillPolygon(brush, arrows);
        }
    }
}
