// Stand-in for the Windows Media Player COM object, which can't be had on this machine (no COM,
// no interop package served). It keeps the player's state and clock, and reads a file's length
// with TagLibSharp, but plays nothing aloud. Only the members that PlayerHelper calls are here.
using System;

namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        private string url = "";

        public WindowsMediaPlayer()
        {
            controls = new Controls();
            settings = new Settings();
        }

        public Controls controls { get; private set; }

        public Settings settings { get; private set; }

        /// <summary>
        /// Opens the media: it becomes the current item, stopped at its start.
        /// </summary>
        public string URL
        {
            get { return url; }
            set
            {
                url = value;
                controls.stop();
                controls.currentItem = newMedia(value);
            }
        }

        public IWMPMedia newMedia(string bstrURL)
        {
            return new Media(bstrURL);
        }

        public void close()
        {
            controls.stop();
            controls.currentItem = null;
        }

        public class Controls
        {
            private double startPosition;
            private DateTime startTime;
            private bool playing;

            public IWMPMedia currentItem { get; set; }

            /// <summary>
            /// Seconds from the start: moves on with the clock while playing, holds while paused.
            /// </summary>
            public double currentPosition
            {
                get
                {
                    if (playing)
                        return startPosition + (DateTime.Now - startTime).TotalSeconds;
                    return startPosition;
                }
                set
                {
                    startPosition = value;
                    startTime = DateTime.Now;
                }
            }

            public void play()
            {
                if (playing)
                    return;
                startTime = DateTime.Now;
                playing = true;
            }

            public void pause()
            {
                startPosition = currentPosition;
                playing = false;
            }

            public void stop()
            {
                playing = false;
                startPosition = 0;
            }
        }

        public class Settings
        {
            public int volume { get; set; } = 50;
        }

        /// <summary>
        /// A media item; its length is read from the file's tags, 0 and "" where it can't be (a Url).
        /// </summary>
        private class Media : IWMPMedia
        {
            private double length;

            public Media(string file)
            {
                try
                {
                    length = TagLib.File.Create(file).Properties.Duration.TotalSeconds;
                }
                catch
                {
                    length = 0;
                }
            }

            // The interface's slot gap; the runtime gives it no slot, so only an implicit one fits.
            public void _VtblGap1_9()
            {
            }

            public double duration
            {
                get { return length; }
            }

            public string durationString
            {
                get
                {
                    if (length == 0)
                        return "";
                    TimeSpan time = TimeSpan.FromSeconds(length);
                    return ((int)time.TotalMinutes).ToString("00") + ":" + time.Seconds.ToString("00");
                }
            }
        }
    }
}
