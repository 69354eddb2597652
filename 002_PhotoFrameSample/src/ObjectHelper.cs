/*
 * Static state shared by the slideshow: photo paths with a DisplayIndices list read at the same
 * positions, the current display index, the slide delay (default 5 seconds) and the music text and
 * image that PhotoFrame shows.
 */
using System;
using System.Collections.Generic;

using System.Windows.Media;
using System.Windows;

using TagLib.IFD.Entries;
using TagLib.IFD.Tags;

namespace PhotoFrameSample
{
    public class ObjectHelper
    {
        public static int CurrentDisplayIndex = 0;
        public static ImageSource MusicInfoImage = null;

        public static double KenBurnsDelaySpeedInSeconds
        {
            get { return delay; }
            set { delay = value; }
        }

        public static List<String> Photos = new List<string>();
        public static List<int> DisplayIndices = new List<int>();

        public static bool ShowMusicInfo = false;
        public static String MusicInfoText = "";
    
        static double delay = 5;

    }
}
