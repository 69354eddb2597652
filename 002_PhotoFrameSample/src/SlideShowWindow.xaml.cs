/*
 * Hosts a PhotoFrame in a window that runs until the mouse moves. On Loaded a 10 ms timer starts.
 * Each tick sets the frame's Interval, keeps the window topmost, and compares the mouse position
 * with the previous tick's, closing the window when either axis moved more than 15 px.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;


namespace PhotoFrameSample
{
    public partial class SlideShowWindow : Window
    {
        private double Omx = -1d;
        private double Omy = -1d;

        private int DelayTel = 0;

        public SlideShowWindow()
        {
            InitializeComponent();
        }

        public SlideShowWindow(Window owner) : this()
        {
            this.Owner = owner;
        }
         
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StartTimers();
        }

        void StartTimers()
        {
            DispatcherTimer SlideShowTimer = new DispatcherTimer();
            SlideShowTimer.Tick += new EventHandler(SlideShowTimer_Tick);
            SlideShowTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            SlideShowTimer.Start();
            this.Closed += (s, e) => SlideShowTimer.Stop();

            SlideShowTimer_Tick(new object(), new EventArgs());
        }

        private void SlideShowTimer_Tick(object sender, EventArgs e)
        {
            // The first 50 ticks, about half a second, use 1 s, then the configured delay. The
            // frame resets only when the value actually changes, e.g. from 1 s to 5 s at tick 51.
            if (DelayTel < 50)
                c_photoFrame.Interval = TimeSpan.FromSeconds(1);
            else
                c_photoFrame.Interval = TimeSpan.FromSeconds(ObjectHelper.KenBurnsDelaySpeedInSeconds);

            DelayTel++;

            if (!Topmost)
            {
                Topmost = true;
                Activate();
            }

            // The -1 start values skip the check on the first tick, which only records the
            // position.
            if (Omx != -1 && Omy != -1)
            {
                if (Math.Abs(Mouse.GetPosition(this).X - Omx) > 15 ||
                Math.Abs(Mouse.GetPosition(this).Y - Omy) > 15)
                {
                    this.Close();
                }                
            }

            Omx = Mouse.GetPosition(this).X;
            Omy = Mouse.GetPosition(this).Y;
        }    
    }
}
