/*
 * Shows ObjectHelper.Photos as a slideshow by cross-fading two Image controls and panning, zooming
 * and slightly rotating the incoming one. A DispatcherTimer calls LoadNextImage every Interval.
 * Each call displays the bitmap a thread-pool worker preloaded through LoadImage and SetImage,
 * advances PhotoTel and queues the next load, so loading runs one picture ahead of display. When
 * ObjectHelper.ShowMusicInfo is set, a music panel is added on a switch and faded by a 20 ms timer
 * that watches ObjectHelper.MusicInfoText.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using System.ComponentModel; // for DesignerProperties

using System.Windows.Media;

namespace PhotoFrameSample
{
    public partial class PhotoFrame : UserControl
    {
        // Dependency property for Interval
        public TimeSpan Interval
        {
            get { return (TimeSpan)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// Defaults to 5 seconds; WPF calls HandleIntervalChanged only when a newly set value
        /// differs from the old one.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(TimeSpan), typeof(PhotoFrame),
            new UIPropertyMetadata(TimeSpan.FromSeconds(5),
            new PropertyChangedCallback(HandleIntervalChanged)));

        /// <summary>
        /// The order matters: the storyboard gets its new duration before LoadNextImage starts the
        /// Ken Burns effect, so the switch made here already uses Interval plus one second.
        /// </summary>
        private static void HandleIntervalChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PhotoFrame frame = (PhotoFrame)sender;
            frame.InitializeStoryboards();
            frame.m_switchImageTimer.Interval = frame.Interval;
            frame.LoadNextImage();
        }

        // Dependency property for where to find the images
        public string ImageFolder
        {
            get { return (string)GetValue(ImageFolderProperty); }
            set { SetValue(ImageFolderProperty, value); }
        }

        public static readonly DependencyProperty ImageFolderProperty =
            DependencyProperty.Register("ImageFolder", typeof(string), typeof(PhotoFrame),
            new UIPropertyMetadata(null,
            new PropertyChangedCallback(HandleImageFolderChanged)));

        /// <summary>
        /// Changing the folder switches to the preloaded picture at once, through the same path as
        /// a timer tick.
        /// </summary>
        private static void HandleImageFolderChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PhotoFrame frame = (PhotoFrame)sender;
            frame.LoadNextImage();
        }

        /// <summary>
        /// Cleared by DrawMusicRectangleOnce, so the music panel and its timer are built once per
        /// control.
        /// </summary>
        private bool DrawMusicRectangleOnlyOnce = true;
        Border MusicRectangle = new Border();
        TextBlock MusicText = new TextBlock();

        Image MusicImage = new Image();
        /// <summary>
        /// Counts 20 ms music timer ticks since the last change of ObjectHelper.MusicInfoText; the
        /// fade phases are read from it.
        /// </summary>
        int MusicInfoTimerTel = 0;
        string OldMusicText = "";


        // keep track of what image are loaded in case 
        // the number of images is less than the number of image controls
        private int m_currentSourceIndex = 0;
        
        // we need an array of image controls for our 
        // switching and fading code
        private int m_currentCtrlIndex = 0;
        /// <summary>
        /// Holds c_image1 and c_image2; m_currentCtrlIndex alternates 0 and 1 over it, so one
        /// control fades out while the other fades in.
        /// </summary>
        private Image[] m_imageControls;

        // Ken Burns pan and zoom setup
        private Storyboard m_moveStoryboard;

        private DispatcherTimer m_switchImageTimer;

        // aysnc image loading
        private ImageSource AsyncSource = null;
        /// <summary>
        /// Set on the UI thread together with AsyncSource, so it describes the picture that the
        /// next switch shows.
        /// </summary>
        private int ExifOrientation = 0;

        private List<string> PhotoPaths = new List<string>();
    
        // constructor
        public PhotoFrame()
        {
            // InitializeComponent must come first, because InitializeStoryboards looks up a XAML
            // resource and InitializeComponent sets the image fields.
            InitializeComponent();
            InitializeStoryboards();

            // setup the array
            m_imageControls = new Image[] { c_image1, c_image2 };

            // setup the dispatcher timer
            m_switchImageTimer = new DispatcherTimer();
            m_switchImageTimer.Interval = Interval;
            m_switchImageTimer.Tick += (s, e) => LoadNextImage();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.Loaded += (s, e) => m_switchImageTimer.Start();
                this.Unloaded += (s, e) => m_switchImageTimer.Stop();
            }

            // Starts the first background load at ObjectHelper.CurrentDisplayIndex. When that
            // index is out of range, for example with an empty list, nothing is queued,
            // AsyncSource stays null and no switch ever shows a picture.
            if (PhotoTel >= 0 && PhotoTel < ObjectHelper.Photos.Count)
                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadImage), ObjectHelper.Photos[PhotoTel]);
        }

        // loads the image on a worker thread and hands it to the UI thread
        public void LoadImage(object uri)
        {
            // Runs on a thread-pool thread. Any failure is swallowed and SetImage is not called,
            // so the next switch shows the previously delivered picture again while still queuing
            // the following one.
            try
            {
                int orientation = ExifHelper.GetExifOrientation(uri.ToString());
                BitmapImage source = new BitmapImage();
                source.BeginInit();
                source.UriSource = new Uri(uri.ToString(), UriKind.Absolute);
                // OnLoad decodes the whole file during EndInit, and Freeze lets the bitmap made on
                // this worker be used on the UI thread.
                source.CacheOption = BitmapCacheOption.OnLoad;
                source.EndInit();
                source.Freeze();

                // Hands the bitmap and its orientation to the UI thread at the highest priority and
                // blocks this worker until they are stored.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action<ImageSource, int>(SetImage), source, orientation);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on the UI thread, as LoadNextImage does, so the bitmap and its orientation are
        /// replaced together and a switch never pairs one photo with another's orientation.
        /// </summary>
        public void SetImage(ImageSource source, int orientation)
        {
            AsyncSource = source;
            ExifOrientation = orientation;
        }

        // wire up the Storyboard from XAML
        private void InitializeStoryboards()
        {
            // FindResource throws when MoveStoryboard is missing. Every child gets a duration of
            // Interval plus one second, e.g. 5 s gives 6 s, so the motion is still running when
            // the next switch starts.
            m_moveStoryboard = (Storyboard)this.FindResource("MoveStoryboard");
            // Simplify storyboard to use just one duration timing
            m_moveStoryboard.Duration = new Duration(
               this.Interval.Add(TimeSpan.FromSeconds(1)));

             foreach (Timeline timeline in m_moveStoryboard.Children)
             {
                 timeline.Duration = m_moveStoryboard.Duration;
                 // Clears each child's target name, leaving the element to the SetTarget call made
                 // on every switch.
                 Storyboard.SetTargetName(timeline, "");
             }
        }
        /// <summary>
        /// Position in ObjectHelper.Photos of the picture loaded next; as a field initializer it
        /// reads CurrentDisplayIndex when the control is created, before the constructor body runs.
        /// </summary>
        int PhotoTel = ObjectHelper.CurrentDisplayIndex;
        
        // handles the setup and switching of the
        // two image elements
        private void LoadNextImage()
        {
            // Also keeps the modulo below from dividing by zero.
            if (ObjectHelper.Photos.Count == 0)
                return;

            // make sure the next source is valid to avoid crash on empty folder
            try
            {
                // get the current image control to switch from and the control to switch to
                int oldIndex = m_currentCtrlIndex;
                m_currentCtrlIndex = (m_currentCtrlIndex + 1) % 2;
                m_currentSourceIndex = (m_currentSourceIndex + 1) % ObjectHelper.Photos.Count;

                Image oldControl = m_imageControls[oldIndex];
                Image newControl = m_imageControls[m_currentCtrlIndex];

                // Until the first background load delivers, a tick changes nothing visible.
                if (AsyncSource != null)
                {
                    if (ObjectHelper.ShowMusicInfo)
                    {
                        DrawMusicRectangleOnce();
                    }

                    // Shows whatever LoadImage delivered last; if the next load has not finished,
                    // the same picture is shown again.
                    newControl.Source = AsyncSource;
               
               
                    // DisplayIndices needs at least as many entries as Photos; otherwise the
                    // exception ends the switch here, without fades or a next load.
                    ObjectHelper.CurrentDisplayIndex = ObjectHelper.DisplayIndices[PhotoTel];
                    
                    // async get next photo
                    PhotoTel++;
                    // Wraps around, e.g. with three photos: 0, 1, 2, 0.
                    if (PhotoTel == ObjectHelper.Photos.Count)
                        PhotoTel = 0;

                    ThreadPool.QueueUserWorkItem(new WaitCallback(LoadImage), ObjectHelper.Photos[PhotoTel]);

                    if (!DesignerProperties.GetIsInDesignMode(this))
                    {
                        // Both fades last 2.25 s and run together, so the pictures cross-fade
                        // while the new one starts moving.
                        BeginFadeInImage(newControl);
                        BeginFadeOutImage(oldControl);
                        CreateAndStartKenBurnsEffect(newControl);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a black-backed Border holding the text, plus a 60 by 60 image, both bottom-left
        /// in cell 0,0 and starting at opacity 0. The image spans 47 to 107 px from the bottom,
        /// centred in the border's 32 to 122. The text begins 32 + 90 = 122 px from the left, just
        /// right of the image at 47 to 107.
        /// </summary>
        private void DrawMusicRectangleOnce()
        {
            if (DrawMusicRectangleOnlyOnce)
            {
                MusicText.FontSize = 22;
                MusicText.Foreground = Brushes.White;

                MusicText.Opacity = 0;
                MusicText.Margin = new Thickness(90, 14, 8, 8);
                MusicText.Effect = new DropShadowEffect { Color = Colors.Black, Direction = 320, ShadowDepth = 2, Opacity = 1 };
                MusicText.Text = "";

                MusicRectangle.Margin = new Thickness(32, 00, 40, 32);
                MusicRectangle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                MusicRectangle.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                MusicRectangle.Height = 90;
                // Two thirds of the screen width less 64, e.g. 1920 px gives 1856 / 1.5 ≈ 1237 px.
                MusicRectangle.Width = (SystemParameters.PrimaryScreenWidth-64) / 1.5;

                MusicRectangle.Background = new SolidColorBrush(Colors.Black);
                // The brush's opacity is faded, not the Border's, so the background fade leaves
                // the text's own opacity alone.
                MusicRectangle.Background.Opacity = 0;


                MusicRectangle.SetValue(Grid.RowProperty, 0);
                MusicRectangle.SetValue(Grid.ColumnProperty, 0);

                MusicRectangle.Child = MusicText;
                mainGrid.Children.Add(MusicRectangle);

                MusicImage.Margin= new Thickness(47, 00, 40, 47);
                MusicImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                MusicImage.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                MusicImage.Width=60;
                MusicImage.Height=60;
                MusicImage.Opacity = 0;

                MusicImage.SetValue(Grid.RowProperty, 0);
                MusicImage.SetValue(Grid.ColumnProperty, 0);

                mainGrid.Children.Add(MusicImage);


                DrawMusicRectangleOnlyOnce = false;
                DispatcherTimer MusicInfoTimer = new DispatcherTimer();
                MusicInfoTimer.Tick += new EventHandler(MusicInfoTimer_Tick);
                MusicInfoTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
                MusicInfoTimer.Start();
                this.Unloaded += (s, e) => MusicInfoTimer.Stop();
                this.Loaded += (s, e) => MusicInfoTimer.Start();

                // Runs a tick at once, so the current text is picked up without waiting 20 ms.
                MusicInfoTimer_Tick(new object(), new EventArgs());
            }
        }

        /// <summary>
        /// Ticks 16 to 64 fade in, starting about 0.3 s after a text change. Their 49 steps bring
        /// the text to 0.98, the image to 0.735 and the background to 0.49. Ticks 216 to 265 fade
        /// out in 50 steps of the same sizes. After that, nothing changes until the text changes.
        /// </summary>
        private void MusicInfoTimer_Tick(object sender, EventArgs e)
        { 
            MusicInfoTimerTel++;

            int start = 15;

            if (MusicInfoTimerTel > start && MusicInfoTimerTel < start + 50)
            {
                MusicText.Opacity += 0.02;
                MusicImage.Opacity += 0.015;
                MusicRectangle.Background.Opacity += 0.01;

            }
            else if (MusicInfoTimerTel > (start + 200) && MusicInfoTimerTel <= (start + 250))
            {
                MusicText.Opacity -= 0.02;
                MusicImage.Opacity -= 0.015;
                MusicRectangle.Background.Opacity -= 0.01;
            }

            if (OldMusicText != ObjectHelper.MusicInfoText)
            {
                // Restarts the cycle for the new text; the counter was just set to 0, so the check
                // below holds and all three opacities restart from 0.
                MusicInfoTimerTel = 0;
                MusicText.Text = ObjectHelper.MusicInfoText;
                MusicImage.Source = ObjectHelper.MusicInfoImage;

                if (MusicInfoTimerTel < 5)
                {
                    MusicText.Opacity = 0;
                    MusicImage.Opacity = 0;
                    MusicRectangle.Background.Opacity = 0;
                }
            }

            OldMusicText = ObjectHelper.MusicInfoText;
        }
    
        // simple fade in and out behavior
       private void BeginFadeInImage(Image img)
        {
            // From is given explicitly, so the fade restarts at 0 whatever the control's current
            // opacity; BeginAnimation replaces any opacity animation running on it.
            DoubleAnimation da =
            new DoubleAnimation(0, 1,
            new Duration(TimeSpan.FromSeconds(2.25)));
            da.Freeze();
            img.BeginAnimation(Image.OpacityProperty, da);
        }

        private void BeginFadeOutImage(Image img)
        {
            DoubleAnimation da =
            new DoubleAnimation(1, 0,
            new Duration(TimeSpan.FromSeconds(2.25)));
            da.Freeze();
            img.BeginAnimation(Image.OpacityProperty, da);
        }

        // Ken Burns adjustments are created to transform the image
        private void CreateAndStartKenBurnsEffect(Image img)
        {
            // Randomises the MoveStoryboard children for this control, then starts the storyboard
            // with img as the containing element so it can be controlled.
            Random rand = new Random();
            double scaleXY1, scaleXY2;
            int rotate = 0;

            // different scales, will create pan and zoom 
            do
            {
                // Start and end zoom fall in 1.100 to 1.499 and differ by at least 0.010, e.g.
                // 1234 and 1380 give a zoom-in from 1.234 to 1.380.
                scaleXY1 = rand.Next(1100, 1500);
                scaleXY2 = rand.Next(1100, 1500);
            } while (Math.Abs(scaleXY1 - scaleXY2) < 10);

            scaleXY1 = scaleXY1 / 1000;
            scaleXY2 = scaleXY2 / 1000;

            switch (ExifOrientation)
            {
                case 8:
                    rotate = 270;
                    // Quarter turns (orientation 8 or 6) shrink both zoom values to 60 %, e.g.
                    // 1.234 becomes 0.7404.
                    scaleXY1 = 60 * scaleXY1 / 100;
                    scaleXY2 = 60 * scaleXY2 / 100;

                    break;
                case 3:
                    rotate = 180;                   
                    break;
                case 6:
                    rotate = 90;
                    scaleXY1 = 60 * scaleXY1 / 100;
                    scaleXY2 = 60 * scaleXY2 / 100;
                    break;
                default:
                    rotate = 0;
                    break;
                }

            // animate the Ken Burns transforms
            foreach (Timeline timeline in m_moveStoryboard.Children)
            {
               
                DoubleAnimation da = timeline as DoubleAnimation;
                if (da != null)
                {
                   
                    // Children are matched by the Name set in the MoveStoryboard resource; other
                    // DoubleAnimation children only get the duration below.
                    if (da.Name == "rotateAngle")
                    {
                        // Next(-2, 2) returns -2 to 1, so the angle drifts a little around the
                        // EXIF turn, e.g. 90 with -2 and 1 goes from 88 to 91 degrees.
                        double r1 = rand.Next(-2,2);
                        double r2 = rand.Next(-2, 2);

                        da.From = rotate+r1;
                        da.To = rotate + r2;

                    }

                    // just random
                    if (da.Name == "moveX" || da.Name == "moveY")
                    {
                        // try to avoid too small move
                        do
                        {
                            // Next(-50, 50) returns -50 to 49, and values under 5 in size are
                            // redrawn. With no From set, the move starts from the property's
                            // current value.
                            da.To = rand.Next(-50, 50);
                        }
                        while (Math.Abs(da.To.Value) < 5);
                    }
                    else if (da.Name == "scaleX" || da.Name == "scaleY")
                    {
                        da.From = scaleXY1;
                        da.To = scaleXY2;
                    }
                    da.Duration = m_moveStoryboard.Duration;
                }

                // Every child, animation or not, is aimed at the control being shown.
                Storyboard.SetTarget(timeline, img);
            }

            // call begin with the IsControllable property value as True, which
            // will allow us to call the Seek, Pause, Begin methods 
            m_moveStoryboard.Begin(img, true);
        }

        
        // creates a BitmapImage from a file
        private ImageSource CreateImageSource(string file, bool forcePreLoad)
        {
            // Preloading decodes the file fully in EndInit; a failure is swallowed and the
            // BitmapImage is returned as it stands.
            if (forcePreLoad)
            {
                BitmapImage source = new BitmapImage();

                try
                {
                    source.BeginInit();
                    source.UriSource = new Uri(file, UriKind.Absolute);
                    source.CacheOption = BitmapCacheOption.OnLoad;
                    source.EndInit();
                    source.Freeze();
                }
                catch
                {
                }
                return source;
            }
            else
            {
                BitmapImage source = new BitmapImage(new Uri(file, UriKind.Absolute));
                source.Freeze();
                return source;
            }
        }
      
    }
}
