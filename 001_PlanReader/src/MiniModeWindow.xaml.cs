/*
 * Shows a small control window that mirrors the main window's playing state and sends user actions
 * back through static flags in Folder. A 20 ms timer, started once the window loads, copies the
 * caption, track text, counters, artwork, play-button mask and slider values from named controls
 * of Application.Current.MainWindow. The same tick saves the window position and applies the
 * always-on-top setting. Buttons, sliders and drops only set Folder fields; nothing here acts on
 * them. Closing by the user only hides the window, and the typed Close method is the way to really
 * close it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PlanReader
{
    public partial class MiniModeWindow : Window
    {
        /// <summary>
        /// Drives MiniModeTimer_Tick; it is stopped only in Close, and hiding the window leaves it
        /// running.
        /// </summary>
        DispatcherTimer miniModeTimer = new DispatcherTimer();

        public MiniModeWindow()
        {
            InitializeComponent();
            // Keeps the window off screen until Window_Loaded sets its real position.
            this.Left = -9999;
        }

        public MiniModeWindow(Window owner)
            : this()
	    {
            this.Owner = owner;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = "PlumPlayer " + FileHelper.AppVersion();
            this.txtCaption.Text = this.Title;

            this.Width = 305;
            this.Height = 95;

            // A saved value below -9990, such as the -9999 start position, or one that leaves
            // fewer than 50 pixels on screen is replaced by docking against the right edge: with a
            // 1920-wide work area, Left becomes 1920 - 305 = 1615.
            if (Properties.Settings.Default.MiniModeWindowLeft < -9990 || Properties.Settings.Default.MiniModeWindowLeft > SystemParameters.WorkArea.Width - 50)
                this.Left = SystemParameters.WorkArea.Width - this.Width;
            else
                this.Left = Properties.Settings.Default.MiniModeWindowLeft;

            // Same rule for the vertical position, docking against the bottom of the work area.
            if (Properties.Settings.Default.MiniModeWindowTop < -9990 || Properties.Settings.Default.MiniModeWindowTop > SystemParameters.WorkArea.Height - 50)
                this.Top = SystemParameters.WorkArea.Height - this.Height;
            else
                this.Top = Properties.Settings.Default.MiniModeWindowTop;

            // Sets the pin button's look; Topmost itself is applied by the first tick.
            DoAlwaysOnTopStuff();
            StartTimers();
        }

        private void Grid_DragEnter(object sender, DragEventArgs e)
        {
            // Drags that carry no files and drags from this same element show no drop effect; the
            // drop itself is still passed on in Grid_Drop.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop) || sender == e.Source)
                e.Effects = DragDropEffects.None;
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // The drop is stored with MiniModeDrop raised, and this window does nothing else with
            // it.
            Folder.MiniModeDragEventArgs = e;
            Folder.MiniModeDrop = true;
        }

        private void StartTimers()
        {
            miniModeTimer.Tick += new EventHandler(MiniModeTimer_Tick);
            miniModeTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
            miniModeTimer.Start();

            // Runs one tick at once so the mirrored fields are filled before the first 20 ms
            // interval ends.
            MiniModeTimer_Tick(new object(), new EventArgs());
        }

        private void MiniModeTimer_Tick(object sender, EventArgs e)
        {
            // Saving on every tick keeps the settings at the latest position, including after a
            // DragMove.
            Properties.Settings.Default.MiniModeWindowLeft = this.Left;
            Properties.Settings.Default.MiniModeWindowTop = this.Top;

            if (Properties.Settings.Default.MiniModeAlWaysOnTop)
                this.Topmost = true;
            else
                this.Topmost = false;

            TextBlock txtBlock;

            // The main window must hold controls with these names and types: a cast throws if a
            // found element is of another type, and a missing name yields null.
            ListView listView = (ListView)Application.Current.MainWindow.FindName("LVPlayList");
            if (listView.SelectedItems.Count == 0)
                this.txtCaption.Text = "PlumPlayer " + FileHelper.AppVersion();
            else
            {
                ListViewItem li = (ListViewItem)listView.SelectedItem;
                // Shows the text after the last tab, so "3\tJazz" gives "Jazz"; without a tab
                // LastIndexOf returns -1 and the whole text is shown.
                this.txtCaption.Text = li.Content.ToString().Substring(li.Content.ToString().LastIndexOf("\t") + 1);
            }

            listView = (ListView)Application.Current.MainWindow.FindName("LVMusicFiles");
            if (listView.Items.Count == 0)
            {
                // An empty file list shows usage hints instead of copying track details.
                this.txtArtist.Text = "Drop music files or music folders\nhere. Click Maximize to return\nto full screen mode.";
                this.txtTitle.Text = "";
                this.txtAlbum.Text = "";
            }
            else
            {
                txtBlock = (TextBlock)Application.Current.MainWindow.FindName("txtArtist");
                this.txtArtist.Text = txtBlock.Text;

                txtBlock = (TextBlock)Application.Current.MainWindow.FindName("txtTitle");
                this.txtTitle.Text = txtBlock.Text;

                txtBlock = (TextBlock)Application.Current.MainWindow.FindName("txtAlbum");
                this.txtAlbum.Text = txtBlock.Text;
            }

            txtBlock = (TextBlock)Application.Current.MainWindow.FindName("txtMusicFileCount");
            this.txtMusicFileCount.Text = txtBlock.Text;

            txtBlock = (TextBlock)Application.Current.MainWindow.FindName("txtMusicFileCounter");
            this.txtMusicFileCounter.Text = txtBlock.Text;

            ImageBrush img = (ImageBrush)Application.Current.MainWindow.FindName("imgMusicFile");
            this.imgMusicFile.ImageSource = img.ImageSource;
            this.imgMusicFile.Opacity = img.Opacity;

            Button btn = (Button)Application.Current.MainWindow.FindName("btnPlay");
            this.btnPlay.OpacityMask = btn.OpacityMask;

            // Sliders are hidden while stopped and are only shown and synced in any other play
            // mode, the position maximum following the main window's slider.
            if (Folder.PlayMode == PlayerHelper.PlayMode.Stop)
            {
                if (this.sldVolume.Visibility == Visibility.Visible)
                    this.sldVolume.Visibility = Visibility.Hidden;

                if (this.sldPosition.Visibility == Visibility.Visible)
                    this.sldPosition.Visibility = Visibility.Hidden;
            }
            else
            {
                if (this.sldVolume.Visibility == Visibility.Hidden)
                    this.sldVolume.Visibility = Visibility.Visible;

                if (this.sldPosition.Visibility == Visibility.Hidden)
                    this.sldPosition.Visibility = Visibility.Visible;

                Slider sldr = (Slider)Application.Current.MainWindow.FindName("sldVolume");
                this.sldVolume.Value = sldr.Value;

                sldr = (Slider)Application.Current.MainWindow.FindName("sldPosition");

                this.sldPosition.Value = sldr.Value;

                this.sldPosition.Maximum = sldr.Maximum;
            }
        }

        /// <summary>
        /// Hides instead of closing so the window and its timer can be shown again; only the Close
        /// below, which unhooks this handler first, really closes it.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        /// <summary>
        /// Declared with new, not override, so it runs only when called through a MiniModeWindow
        /// reference; a call through a Window reference goes to base Close, and Window_Closing then
        /// hides the window instead. Unhooking lets base.Close go through, and disabling the timer
        /// stops the ticks.
        /// </summary>
        public new void Close()
        {
            this.Closing -= new System.ComponentModel.CancelEventHandler(Window_Closing);
            this.miniModeTimer.IsEnabled = false;
            base.Close();
        }

        /// <summary>
        /// Each of these button handlers only raises a flag in Folder; the matching action is not
        /// carried out in this window.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            Folder.MiniModePrevious = true;
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            Folder.MiniModePlay = true;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            Folder.MiniModeNext = true;
        }

        private void btnSlideShow_Click(object sender, RoutedEventArgs e)
        {
            Folder.MiniModeSlideShow = true;
        }

        private void btnShuffle_Click(object sender, RoutedEventArgs e)
        {
            Folder.MiniModeShuffle = true;
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            Folder.MiniModeMinus = true;
        }

        private void sldVolume_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Volume and position are only requested through Folder flags; the main window applies
            // them and the next tick copies the result back. A click on the track moves the slider
            // after this preview, so the level is read once the click is handled, before that tick.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate
            {
                Folder.MiniModeVolume = true;
                Folder.MiniModeVolumeLevel = (int)this.sldVolume.Value;
            }));
        }

        /// <summary>
        /// Fires on every move while a button is held, so dragging the thumb keeps updating the
        /// requested level, truncated to an int.
        /// </summary>
        private void sldVolume_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed || e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                Folder.MiniModeVolume = true;
                Folder.MiniModeVolumeLevel = (int)this.sldVolume.Value;
            }
        }

        private void sldPosition_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed || e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                Folder.MiniModePosition = true;
                Folder.MiniModePositionValue = (int)this.sldPosition.Value;
            }
        }

        /// <summary>
        /// Raised in the preview phase, before the slider's own MouseMove, to mark that a position
        /// drag is under way.
        /// </summary>
        private void sldPosition_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed || e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                Folder.MiniModePositionPreviewMouseMove = true;
            }
        }

        private void btnClearList_Click(object sender, RoutedEventArgs e)
        {
            Folder.MiniModeClearPlayList = true;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            // Closes this window for good through the typed Close, unlike the title-bar close,
            // which only hides it.
            this.Close();
        }

        private void btnMiniMize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void stkTop_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, and this handler fires for any
            // button; the new position is saved by the next tick.
            this.DragMove();
        }

        private void btnMiniModeReturn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnAlwaysOnTop_Click(object sender, RoutedEventArgs e)
        {
            // Only the setting and the icon change here; Topmost follows on the next tick.
            Properties.Settings.Default.MiniModeAlWaysOnTop = !Properties.Settings.Default.MiniModeAlWaysOnTop;

            DoAlwaysOnTopStuff();
        }

        private void DoAlwaysOnTopStuff()
        {
            // Each call loads a fresh image from the application's resources and sets it as the
            // button's opacity mask, so the button shows the icon's shape in its own background
            // colour.
            if (Properties.Settings.Default.MiniModeAlWaysOnTop)
            {
                Uri u = new Uri("Images/alwaysontop.gif", UriKind.Relative);
                System.Windows.Resources.StreamResourceInfo si = Application.GetResourceStream(u);
                BitmapFrame bmp = BitmapFrame.Create(si.Stream);
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = bmp;
                this.btnAlwaysOnTop.OpacityMask = brush;
                this.ttAlwaysOnTop.Text = "Always on top";
            }
            else
            {
                Uri u = new Uri("Images/alwaysontopnot.gif", UriKind.Relative);
                System.Windows.Resources.StreamResourceInfo si = Application.GetResourceStream(u);
                BitmapFrame bmp = BitmapFrame.Create(si.Stream);
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = bmp;
                this.btnAlwaysOnTop.OpacityMask = brush;
                this.ttAlwaysOnTop.Text = "Not always on top";
            }
        }
    }
}
