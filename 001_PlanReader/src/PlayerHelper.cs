/*
 * Wraps one shared Windows Media Player so callers can play, pause, resume and stop a file, read
 * and set position and volume, and show the time remaining as text. The player, the file and the
 * paused and playing flags are static, so every PlayerHelper instance drives the same player and
 * sees the same state. Only OldPos belongs to each instance. Play loads whatever File holds, and
 * the position and duration methods read the item it loaded.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using WMPLib;
using System.Runtime.Remoting;
using System.IO;
using System.Windows;
using System.Windows.Automation;

namespace PlanReader
{
    public class PlayerHelper
    {
        public static WMPLib.WindowsMediaPlayer Player = new WMPLib.WindowsMediaPlayer();
        private static string file;
        private static bool paused = false;
        private static bool playing = false;

        public static int OldVolume = 0;
        public static int DelayKeyPressBehaviour = 0;
        /// <summary>
        /// Remaining seconds seen on the previous Position call. The starting value of -1 never
        /// matches a real reading.
        /// </summary>
        private double OldPos = -1;

        public void Play()
        {
            // Any failure while setting the URL or starting playback is swallowed, and IsPlaying
            // is then left as it was.
            try
            {
                Player.URL = File;
                Player.controls.play();
                IsPlaying = true;
            }
            catch { }
        }

        public void Stop()
        {
            Player.controls.stop();
            IsPlaying = false;
        }

        public void Pause()
        {
            Player.controls.pause();
            IsPaused = true;
            IsPlaying = false;
        }

        public void Resume()
        {
            Player.controls.play();
            IsPaused = false;
            IsPlaying = true;
        }

        /// <summary>
        /// These properties read and write static fields, so setting File on one instance changes
        /// it for all instances.
        /// </summary>
        public string File { get => file; set => file = value; }
        public bool IsPaused { get => paused; set => paused = value; }
        public bool IsPlaying { get => playing; set => playing = value; }

        public string Position()
        {
            // This is the time remaining: a duration of 200 and a position of 75.5 give 124.5.
            var pos = Player.controls.currentItem.duration - Player.controls.currentPosition;
            // If the remaining time has not moved since the last call while Folder.PlayMode is
            // Play, playback is resumed.
            if (OldPos == pos && Folder.PlayMode==PlayMode.Play)
                    Resume();
            OldPos = pos;
            // With 124.5 this gives 0 hours, 2 minutes and 4 seconds, so the result is "02:04".
            // Math.Abs keeps the parts positive once the position passes the duration.
            double hours = Math.Abs(TimeSpan.FromSeconds(pos).Hours);
            double minutes = Math.Abs(TimeSpan.FromSeconds(pos).Minutes);
            double seconds = Math.Abs(TimeSpan.FromSeconds(pos).Seconds);
            string ret = "";
            if (hours != 0)
                ret = hours.ToString().PadLeft(2, '0') + ":";
            ret = ret + minutes.ToString().PadLeft(2, '0') + ":";
            ret += seconds.ToString().PadLeft(2, '0');
            // When no time remains, the method returns an empty string instead of zeros.
            if (ret == "00:00" || ret == "00:00:00" || ret=="0")
                return "";
            else
                return ret;
        }

        public double GetPositionSeconds()
        {
            return Player.controls.currentPosition;
        }

        public void SetPositionSeconds(double seconds)
        {
            Player.controls.currentPosition = seconds;
        }

        public double TotalSeconds()
        {
            return Player.controls.currentItem.duration;
        }

        public static bool MediaEnded()
        {
            bool ret = false;
            var pos = Player.controls.currentItem.duration - Player.controls.currentPosition;
            // This is true only within the last second, and not at exactly zero: 0.4 seconds left
            // gives true, while 0 gives false.
            if (pos <= 1 && pos!=0)
                ret = true;
            else
                ret = false;
            return ret;
        }

        public void SetVolume(int volume)
        {
            Player.settings.volume = volume;
        }

        public int GetVolume()
        {
            return Player.settings.volume;
        }

        public static string GetDurationOfMediaFile(string file)
        {
            string ret = "";
            try
            {
                // A separate player reads the duration so that the shared Player is not disturbed.
                // Any error or a zero duration returns an empty string.
                WMPLib.WindowsMediaPlayer ply = new WindowsMediaPlayer();
                WMPLib.IWMPMedia mediaInformation;
                mediaInformation = ply.newMedia(file);
                if (mediaInformation != null)
                    if (mediaInformation.duration != 0)
                        ret = mediaInformation.durationString;
                ply.close();

            }
            catch { }
            return ret;
        }

        public enum PlayMode
        {
            Pause,
            Play,
            Resume,
            Stop,
        }
    }
}
