using System.Windows.Forms;

namespace ProFile.Controls
{
    /// <summary>
    /// The drop-down that pops the profile box up.
    /// </summary>
    public class ProfileToolStrip : ToolStripDropDown
    {
        public ProfileToolStrip(ProfileBox box)
        {
            Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(box);
            host.AutoSize = false;
            host.ControlAlign = System.Drawing.ContentAlignment.TopLeft;
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            host.Size = box.Size;
            box.SizeChanged += delegate { host.Size = box.Size; };
            Items.Add(host);
        }

        /// <summary>
        /// Leaves Enter to the box, whose search box takes it, instead of closing the drop-down.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return keyData != Keys.Enter && base.ProcessDialogKey(keyData);
        }
    }
}
