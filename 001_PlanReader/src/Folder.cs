/*
 * Holds the program's shared state as static members, plus the data for one folder in each
 * instance. The static members cover the current music and photo folders, which fall back to saved
 * settings, and the favourite, search and scheduled playlists. They also cover the search window's
 * position and chosen action, the play mode, and a set of mini-mode flags and values. Every part
 * of the program that reads or writes these statics shares the same values, and nothing here locks
 * them or raises change events, so a reader sees whatever was assigned last.
 */
using System.Windows;

namespace PlanReader
{
    /// <summary>
    /// Instance members describe a single folder by name, path, music files and photos; static
    /// members are shared across all instances.
    /// </summary>
    public class Folder
    {
        private static string currentPath;

        public static string CurrentPath
        {
            // Falls back to the saved StartupPath setting only when the field holds an empty
            // string, and caches it so later reads skip the settings lookup. A null field is
            // returned unchanged, and null is the default until the setter runs.
            get
            {
                if (currentPath == "") currentPath = Properties.Settings.Default.StartupPath;
                return currentPath;
            }
            set
            {
                currentPath = value;
            }
        }

        private static string currentPhotoPath;

        public static string CurrentPhotoPath
        {
            get
            {
                // Same rule as CurrentPath but reading StartUpPhotoPath: only an empty string is
                // replaced, and null passes through.
                if (currentPhotoPath == "") currentPhotoPath = Properties.Settings.Default.StartUpPhotoPath;
                return currentPhotoPath;
            }
            set
            {
                currentPhotoPath = value;
            }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string path;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// The setter keeps the reference it is given without creating or copying a list, so this
        /// stays null until assigned and changes made through that list are seen by every holder.
        /// </summary>
        private System.Collections.Generic.List<MusicFile> musicFiles;

        public System.Collections.Generic.List<MusicFile> MusicFiles
        {
            get { return musicFiles; }
            set { musicFiles = value; }
        }

        private System.Collections.Generic.List<Photo> photos;

        public System.Collections.Generic.List<Photo> Photos
        {
            get { return photos; }
            set { photos = value; }
        }

        private static PlayList favPlayList;

        public static PlayList FavPlayList
        {
            get { return favPlayList; }
            set { favPlayList = value; }
        }

        private static PlayList searchPlayList;
        /// <summary>
        /// Starts true; by its name, true selects music files and false selects photos.
        /// </summary>
        public static bool SearchMusicFilesTruePhotosFalse = true;

        public static PlayList SearchPlayList
        {
            get { return searchPlayList; }
            set { searchPlayList = value; }
        }

        private static System.Collections.Generic.List<PlayList> scheduledPlayLists;

        public static System.Collections.Generic.List<PlayList> ScheduledPlayLists
        {
            get { return scheduledPlayLists; }
            set { scheduledPlayLists = value; }
        }

        /// <summary>
        /// Holds a list-view position only; nothing here checks it against the number of
        /// ScheduledPlayLists.
        /// </summary>
        private static int scheduledPlayListCurrentListViewIndex;

        public static int ScheduledPlayListCurrentListViewIndex
        {
            get { return scheduledPlayListCurrentListViewIndex; }
            set { scheduledPlayListCurrentListViewIndex = value; }
        }

        /// <summary>
        /// Both window coordinates start at 0 until a position is stored.
        /// </summary>
        private static double searchWindowLeft = 0;

        public static double SearchWindowLeft
        {
            get { return searchWindowLeft; }
            set { searchWindowLeft = value; }
        }

        private static double searchWindowTop = 0;

        public static double SearchWindowTop
        {
            get { return searchWindowTop; }
            set { searchWindowTop = value; }
        }

        public enum SearchActions { AddToPlayList, RemoveFromPlayList, Cancel }
        /// <summary>
        /// Defaults to AddToPlayList, the enum's first member, until something assigns it.
        /// </summary>
        public static SearchActions SearchAction;

        public static bool StayInSearchWindow = false;


        /// <summary>
        /// Starts at -1, which is not a valid list index, until an item index is stored.
        /// </summary>
        public static int SearchListItemIndex = -1;

        private static string infoText;

        public static string InfoText
        {
            get { return infoText; }
            set { infoText = value; }
        }

        /// <summary>
        /// Starts at Stop until a play mode is assigned.
        /// </summary>
        private static PlayerHelper.PlayMode playMode = PlayerHelper.PlayMode.Stop;

        public static PlayerHelper.PlayMode PlayMode
        {
            get { return playMode; }
            set { playMode = value; }
        }

        /// <summary>
        /// Each mini-mode flag starts false and is only stored and returned here, so whatever sets
        /// one must also clear it, since nothing in this class resets it.
        /// </summary>
        private static bool miniModePrevious = false;

        public static bool MiniModePrevious
        {
            get { return miniModePrevious; }
            set { miniModePrevious = value; }
        }

        private static bool miniModePlay = false;

        public static bool MiniModePlay
        {
            get { return miniModePlay; }
            set { miniModePlay = value; }
        }

        private static bool miniModeNext = false;

        public static bool MiniModeNext
        {
            get { return miniModeNext; }
            set { miniModeNext = value; }
        }

        private static bool miniModeSlideShow = false;

        public static bool MiniModeSlideShow
        {
            get { return miniModeSlideShow; }
            set { miniModeSlideShow = value; }
        }

        private static bool miniModeShuffle = false;

        public static bool MiniModeShuffle
        {
            get { return miniModeShuffle; }
            set { miniModeShuffle = value; }
        }

        private static bool miniModeMinus = false;

        public static bool MiniModeMinus
        {
            get { return miniModeMinus; }
            set { miniModeMinus = value; }
        }

        private static bool miniModeVolume = false;

        public static bool MiniModeVolume
        {
            get { return miniModeVolume; }
            set { miniModeVolume = value; }
        }

        /// <summary>
        /// Starts at 0; no range is enforced on the stored level.
        /// </summary>
        private static int miniModeVolumeLevel = 0;

        public static int MiniModeVolumeLevel
        {
            get { return miniModeVolumeLevel; }
            set { miniModeVolumeLevel = value; }
        }

        private static bool miniModePosition = false;

        public static bool MiniModePosition
        {
            get { return miniModePosition; }
            set { miniModePosition = value; }
        }

        /// <summary>
        /// Starts at 0 and, like the volume level, is stored with no bounds check.
        /// </summary>
        private static int miniModePositionValue = 0;

        public static int MiniModePositionValue
        {
            get { return miniModePositionValue; }
            set { miniModePositionValue = value; }
        }

        private static bool miniModePositionPreviewMouseMove = false;

        public static bool MiniModePositionPreviewMouseMove
        {
            get { return miniModePositionPreviewMouseMove; }
            set { miniModePositionPreviewMouseMove = value; }
        }

        private static bool miniModeDrop = false;

        public static bool MiniModeDrop
        {
            get { return miniModeDrop; }
            set { miniModeDrop = value; }
        }

        private static bool miniModeClearPlayList = false;

        public static bool MiniModeClearPlayList
        {
            get { return miniModeClearPlayList; }
            set { miniModeClearPlayList = value; }
        }

        /// <summary>
        /// Keeps the drag event arguments exactly as given and is null until set; MiniModeDrop is a
        /// separate flag, so setting one does not change the other.
        /// </summary>
        private static DragEventArgs miniModeDragEventArgs = null;

        public static DragEventArgs MiniModeDragEventArgs
        {
            get { return miniModeDragEventArgs; }
            set { miniModeDragEventArgs = value; }
        }
    }
}
