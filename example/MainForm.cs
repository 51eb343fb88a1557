/*
 * Example host: a window whose button pops the profile picker up under it. The chosen profile
 * becomes the current one and gives its extension to a video item shown through data binding.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Downloader;
using ProFile.Controls;

namespace Example
{
    public class MainForm : Form
    {
        private readonly ProfileManager _profiles = new ProfileManager();
        private readonly VideoInfo _video = new VideoInfo();
        private readonly Button _choose = new Button();
        private readonly Label _status = new Label();
        private readonly Label _customize = new Label();
        /// <summary>
        /// The id of the current profile, which Show takes so that the picker opens on it.
        /// </summary>
        private int _currentId = 101;

        public MainForm()
        {
            Text = "Profile picker example";
            ClientSize = new Size(420, 160);
            _choose.SetBounds(12, 12, 160, 28);
            _choose.Text = "Output profile...";
            _status.SetBounds(12, 50, 400, 20);
            _customize.SetBounds(12, 130, 400, 20);
            Controls.AddRange(new Control[] { _choose, _status, _customize, BoundLabel("Title:", "VideoTitle", 80), BoundLabel("Extension:", "Extention", 105) });

            // Icons are loaded first because, as the tests show, InitGroup and InitInfo drop
            // groups and profiles whose icon was not loaded.
            string data = Path.Combine(Application.StartupPath, "profile");
            _profiles.InitImage(Path.Combine(data, "Icons.xml"));
            _profiles.InitGroup(Path.Combine(data, "Group.xml"));
            _profiles.InitInfo(Path.Combine(data, "Profiles"));
            _profiles.InitControl();
            _profiles.SetProfileBoxItems();
            _profiles.SetRecentItems(new[] { 101, 201 });
            _profiles.SelectedItemChanged += ProfileChosen;
            _profiles.CustomizeButtonClick += delegate { _customize.Text = "Customize was clicked."; };
            // The picker opens at the screen point under the button's lower-left corner.
            _choose.Click += delegate { _profiles.Show(_choose.PointToScreen(new Point(0, _choose.Height)), _currentId); };

            _video.VideoTitle = "Sample clip";
            // GetProfileInfo returns null for an id that was not loaded, so the starting id has to
            // name a loaded profile.
            _video.Extention = _profiles.GetProfileInfo(_currentId).ExtName;
        }

        private Label BoundLabel(string caption, string property, int top)
        {
            Label label = new Label();
            label.SetBounds(12, top, 300, 20);
            Binding binding = label.DataBindings.Add("Text", _video, property);
            // Format adds the caption only to the text shown, and the bound property keeps its raw
            // value.
            binding.Format += (sender, e) => e.Value = caption + " " + e.Value;
            // Mono's binding does not follow PropertyChanged by itself: read the value again.
            _video.PropertyChanged += (sender, e) => binding.ReadValue();
            return label;
        }

        private void ProfileChosen(object sender, ProfileEventArgs e)
        {
            // An event without profile info leaves the current id and the texts unchanged.
            if (e.Info == null)
            {
                return;
            }

            _currentId = e.Info.Id;
            _status.Text = string.Format("Profile: {0} (*.{1})", e.Info.DisplayName, e.Info.ExtName);
            // Setting Extention raises PropertyChanged, after which the bound label reads the new
            // value.
            _video.Extention = e.Info.ExtName;
        }

        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
