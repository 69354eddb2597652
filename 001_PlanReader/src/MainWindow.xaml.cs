namespace PlanReader
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using PlanReader.Properties;
    using PhotoFrameSample;

    /// <summary>
    /// Interaction logic for MainWindow.xaml: the player. Music folders, the track list, play
    /// lists and playback; the photo twin of the folder list is PhotoBrowserWindow.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Fields

        private PlayerHelper Player = new PlayerHelper();
        private DispatcherTimer playerTimer = new DispatcherTimer();

        private List<PlayList> PlayLists = new List<PlayList>();
        /// <summary>
        /// The track list while no play list is selected.
        /// </summary>
        private PlayList StandAlonePlayList = new PlayList();
        /// <summary>
        /// The timed play list that is playing now, or null.
        /// </summary>
        private PlayList ScheduledPlayList = null;

        private MiniModeWindow miniModeWindow = null;

        private bool FillingLvPlayList = false;
        private bool TimerSetsPosition = false;

        #endregion Fields

        #region Constructors

        public MainWindow()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Window

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSettings();

            // Also sets Folder.CurrentPath, the root that the music search walks.
            List<Folder> folders = FileHelper.GetFolders(Settings.Default.StartupPath, Settings.Default.SortFolders, false);
            FillLv(folders);

            sldVolume.Value = Player.GetVolume();
            StartTimers();
        }

        private void LoadSettings()
        {
            PlayLists = XmlHelper.DeserializeObjectList<PlayList>(Settings.Default.DummyPlayList, "PlayList");
            FillLvPlayList(null);

            Folder.CurrentPath = Settings.Default.StartupPath;
        }

        private void SaveSettings()
        {
            Settings.Default.DummyPlayList = XmlHelper.SerializeObjectList<List<PlayList>>(PlayLists);
            Settings.Default.StartupPath = Folder.CurrentPath;
            Settings.Default.Save();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (miniModeWindow != null)
            {
                miniModeWindow.IsVisibleChanged -= miniModeWindow_IsVisibleChanged;
                miniModeWindow.Closed -= miniModeWindow_Closed;
                miniModeWindow.Close();
            }

            SaveSettings();
        }

        private void StartTimers()
        {
            playerTimer.Tick += new EventHandler(playerTimer_Tick);
            playerTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            playerTimer.Start();
        }

        private void playerTimer_Tick(object sender, EventArgs e)
        {
            DoMiniModeRequests();
            RunSchedule();

            if (Folder.PlayMode == PlayerHelper.PlayMode.Stop)
                return;

            // While the compact window's position slider is dragged, this one is left alone.
            if (!Folder.MiniModePositionPreviewMouseMove)
            {
                TimerSetsPosition = true;
                sldPosition.Maximum = Player.TotalSeconds();
                sldPosition.Value = Player.GetPositionSeconds();
                TimerSetsPosition = false;
            }
            Folder.MiniModePositionPreviewMouseMove = false;

            txtPosition.Text = Player.Position();

            // A stream has no length, so it never ends.
            if (Player.TotalSeconds() != 0 && PlayerHelper.MediaEnded())
                PlayNext(1);
        }

        #endregion Window

        #region Folders

        private void FillLv(List<Folder> folders)
        {
            LV.Items.Clear();
            foreach (Folder folderInfo in folders)
            {
                ListViewItem li = new ListViewItem();
                li.Tag = folderInfo;
                li.Content = folderInfo.Name;
                LV.Items.Add(li);
            }
            MarkFolders();
        }

        /// <summary>
        /// Ticks the folders whose tracks are in the track list.
        /// </summary>
        private void MarkFolders()
        {
            List<MusicFile> trackList = TrackList();
            foreach (ListViewItem li in LV.Items)
            {
                Folder folder = (Folder)li.Tag;
                li.IsSelected = trackList.Any(m => m.Path == folder.Path);
            }
        }

        private void LV_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The click ticks or unticks the folder instead of the ListView's own selection.
            e.Handled = true;

            ListViewItem li = ListviewHelper.GetListViewItem(LV, e.OriginalSource);
            if (li == null)
                return;

            li.IsSelected = !li.IsSelected;
            DoMouseClickOnListViewFolders(li);
        }

        private void DoMouseClickOnListViewFolders(ListViewItem li)
        {
            Folder folderInfo = (Folder)li.Tag;

            List<Folder> folders = FileHelper.GetFolders(folderInfo.Path, Settings.Default.SortFolders, false);

            // If reading the folder's tracks fails, the click has no effect on either list.
            try
            {
                FileHelper.FillMusicFiles(folderInfo);

                // li.IsSelected was just toggled, so it tells whether tracks are added or removed.
                if (li.IsSelected)
                    TrackList().AddRange(folderInfo.MusicFiles);
                else
                    TrackList().RemoveAll(m => m.Path == folderInfo.Path);

                FillLvMusicFiles(CurrentMusicFile());

                //if sub folders are found, list them
                if (folders.Count > 0)
                    FillLv(folders);
            }
            catch
            {
            }
        }

        private void btnFolderUp_Click(object sender, RoutedEventArgs e)
        {
            string path = Folder.CurrentPath;

            // As in the photo browser: a root such as "C:", "C:\" or "" lists the drives.
            bool actorIsRoot = !(path.Contains("\\") && !path.EndsWith("\\"));
            if (!actorIsRoot)
                path = path.Substring(0, path.LastIndexOf("\\"));

            if (path.EndsWith(":"))
                path = path + "\\";

            List<Folder> folders = FileHelper.GetFolders(path, Settings.Default.SortFolders, actorIsRoot);
            FillLv(folders);
        }

        private void btnSortFolders_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.SortFolders = !Settings.Default.SortFolders;
            List<Folder> folders = FileHelper.GetFolders(Folder.CurrentPath, Settings.Default.SortFolders, false);
            FillLv(folders);
        }

        #endregion Folders

        #region Track list

        private PlayList SelectedPlayList()
        {
            ListViewItem li = (ListViewItem)LVPlayList.SelectedItem;
            if (li == null)
                return null;
            return (PlayList)li.Tag;
        }

        private MusicFile CurrentMusicFile()
        {
            ListViewItem li = (ListViewItem)LVMusicFiles.SelectedItem;
            if (li == null)
                return null;
            return (MusicFile)li.Tag;
        }

        /// <summary>
        /// The tracks of the selected play list, which the track list's edits change, or those of
        /// the stand-alone list. A streaming play list has one entry, its Url.
        /// </summary>
        private List<MusicFile> TrackList()
        {
            PlayList playList = SelectedPlayList() ?? StandAlonePlayList;

            if (!string.IsNullOrEmpty(playList.Url))
            {
                // A null FolderName marks the entry as streaming for ID3Helper.
                MusicFile stream = new MusicFile();
                stream.Name = playList.Name;
                stream.FullName = playList.Url;
                return new List<MusicFile> { stream };
            }
            return playList.MusicFiles;
        }

        /// <summary>
        /// Shows the track list and selects the given track, else the first one.
        /// </summary>
        private void FillLvMusicFiles(MusicFile select)
        {
            LVMusicFiles.Items.Clear();
            foreach (MusicFile musicFile in TrackList())
            {
                ListViewItem li = new ListViewItem();
                li.Tag = musicFile;
                li.Content = musicFile.FolderName + " - " + musicFile.Name;
                LVMusicFiles.Items.Add(li);

                if (select != null && musicFile.FullName == select.FullName)
                    li.IsSelected = true;
            }

            if (LVMusicFiles.SelectedItem == null && LVMusicFiles.Items.Count != 0)
                LVMusicFiles.SelectedIndex = 0;
            ListviewHelper.ScrollListView(LVMusicFiles, LVMusicFiles.SelectedIndex);

            txtMusicFileCount.Text = LVMusicFiles.Items.Count.ToString();
            txtMusicFileCounter.Text = (LVMusicFiles.SelectedIndex + 1).ToString();
            MarkFolders();
        }

        private void LVMusicFiles_Drop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
                return;

            //retrieve dragdrop filename(s)
            String[] fileNames = (String[])e.Data.GetData(DataFormats.FileDrop, true);

            List<FileInfo> files = new List<FileInfo>();
            foreach (string fileName in fileNames)
            {
                if (File.Exists(fileName)) //file is dropped
                    files.Add(new FileInfo(fileName));
                else if (Directory.Exists(fileName)) // directory is dropped
                {
                    // FileHelper.Files is shared and only appended to by GetFiles.
                    FileHelper.Files.Clear();
                    FileHelper.GetFiles(fileName);
                    files.AddRange(FileHelper.Files);
                }
            }

            // The settings hold patterns such as "*.mp3".
            string[] musicExtensions = Settings.Default.MusicExtensions.ToLower().Split(';');
            List<MusicFile> trackList = TrackList();
            foreach (FileInfo file in files)
            {
                if (!musicExtensions.Contains("*" + file.Extension.ToLower()))
                    continue;

                MusicFile musicFile = new MusicFile();
                musicFile.Name = Path.GetFileNameWithoutExtension(file.Name);
                musicFile.Path = file.DirectoryName;
                musicFile.FullName = file.FullName;
                musicFile.FolderName = file.Directory.Name;
                trackList.Add(musicFile);
            }

            FillLvMusicFiles(CurrentMusicFile());
        }

        private void RemoveMusicFile()
        {
            int index = LVMusicFiles.SelectedIndex;
            if (index == -1)
                return;

            bool wasPlaying = Folder.PlayMode == PlayerHelper.PlayMode.Play;

            // The list view holds the track list in its order.
            List<MusicFile> trackList = TrackList();
            trackList.RemoveAt(index);

            if (trackList.Count == 0)
            {
                ClearMusicFiles();
                return;
            }

            // The track after the removed one becomes the current one.
            FillLvMusicFiles(trackList[Math.Min(index, trackList.Count - 1)]);
            if (wasPlaying)
                PlayMusicFile(LVMusicFiles.SelectedIndex);
        }

        private void ClearMusicFiles()
        {
            TrackList().Clear();
            FillLvMusicFiles(null);
            StopPlaying();
        }

        private void ShuffleMusicFiles()
        {
            List<MusicFile> trackList = TrackList();
            RandomGenerator rg = new RandomGenerator(trackList.Count);

            List<MusicFile> shuffled = rg.RandomNumber.Select(i => trackList[i]).ToList();
            trackList.Clear();
            trackList.AddRange(shuffled);

            FillLvMusicFiles(CurrentMusicFile());
        }

        private void LVMusicFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListViewItem li = ListviewHelper.GetListViewItem(LVMusicFiles, e.OriginalSource);
            if (li == null)
                return;

            PlayMusicFile(LVMusicFiles.Items.IndexOf(li));
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            RemoveMusicFile();
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            ClearMusicFiles();
        }

        private void btnShuffle_Click(object sender, RoutedEventArgs e)
        {
            ShuffleMusicFiles();
        }

        #endregion Track list

        #region Playback

        private void SetPlayMode(PlayerHelper.PlayMode playMode)
        {
            // PlayerHelper.Position and the compact window read the mode.
            Folder.PlayMode = playMode;
            btnPlay.Content = playMode == PlayerHelper.PlayMode.Play ? "Pause" : "Play";
        }

        private void PlayMusicFile(int index)
        {
            if (index < 0 || index >= LVMusicFiles.Items.Count)
                return;

            LVMusicFiles.SelectedIndex = index;
            ListviewHelper.ScrollListView(LVMusicFiles, index);

            MusicFile musicFile = CurrentMusicFile();
            Player.File = musicFile.FullName;
            Player.Play();
            SetPlayMode(PlayerHelper.PlayMode.Play);

            ShowMusicFileInfo(musicFile);
        }

        private void ShowMusicFileInfo(MusicFile musicFile)
        {
            txtArtist.Text = ID3Helper.GetArtist(musicFile);
            txtTitle.Text = ID3Helper.GetTitle(musicFile);
            txtAlbum.Text = ID3Helper.GetAlbumAndYear(musicFile);

            List<BitmapImage> images = ID3Helper.GetImages(musicFile);
            imgMusicFile.ImageSource = images.Count != 0 ? images[0] : null;

            txtMusicFileCounter.Text = (LVMusicFiles.SelectedIndex + 1).ToString();

            // The slideshow shows the playing track over the photos.
            ObjectHelper.MusicInfoText = txtArtist.Text + " - " + txtTitle.Text + "\n" + txtAlbum.Text;
            ObjectHelper.MusicInfoImage = imgMusicFile.ImageSource;
        }

        private void StopPlaying()
        {
            Player.Stop();
            SetPlayMode(PlayerHelper.PlayMode.Stop);

            txtArtist.Text = "";
            txtTitle.Text = "";
            txtAlbum.Text = "";
            txtPosition.Text = "";
            imgMusicFile.ImageSource = null;
            ObjectHelper.MusicInfoText = "";
            ObjectHelper.MusicInfoImage = null;
        }

        private void PlayPauseResume()
        {
            if (Folder.PlayMode == PlayerHelper.PlayMode.Play)
            {
                Player.Pause();
                SetPlayMode(PlayerHelper.PlayMode.Pause);
            }
            else if (Folder.PlayMode == PlayerHelper.PlayMode.Pause)
            {
                Player.Resume();
                SetPlayMode(PlayerHelper.PlayMode.Play);
            }
            else
                PlayMusicFile(Math.Max(LVMusicFiles.SelectedIndex, 0));
        }

        /// <summary>
        /// Steps from the current track with wrap-around: with 5 tracks, 4 + 1 goes to 0 and
        /// 0 - 1 goes to 4.
        /// </summary>
        private void PlayNext(int prevNext)
        {
            int count = LVMusicFiles.Items.Count;
            if (count == 0)
                return;

            PlayMusicFile((LVMusicFiles.SelectedIndex + prevNext + count) % count);
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            PlayPauseResume();
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            PlayNext(-1);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            PlayNext(1);
        }

        private void sldPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only a move by the user seeks; the timer's own updates don't.
            if (!TimerSetsPosition && Folder.PlayMode != PlayerHelper.PlayMode.Stop)
                Player.SetPositionSeconds(sldPosition.Value);
        }

        private void sldVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Player.SetVolume((int)sldVolume.Value);
        }

        #endregion Playback

        #region Play lists

        /// <summary>
        /// Shows the play lists and selects the given one, or none.
        /// </summary>
        private void FillLvPlayList(PlayList select)
        {
            MusicFile currentMusicFile = CurrentMusicFile();

            FillingLvPlayList = true;
            LVPlayList.Items.Clear();
            foreach (PlayList playList in PlayLists)
            {
                ListViewItem li = new ListViewItem();
                li.Tag = playList;
                li.Content = playList.Name;
                LVPlayList.Items.Add(li);

                if (playList == select)
                    li.IsSelected = true;
            }
            FillingLvPlayList = false;

            FillLvMusicFiles(currentMusicFile);
        }

        private void LVPlayList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click selects a play list, or leaves it for the stand-alone track list.
            ListViewItem li = ListviewHelper.GetListViewItem(LVPlayList, e.OriginalSource);
            if (li == null)
                return;

            e.Handled = true;
            li.IsSelected = !li.IsSelected;
        }

        private void LVPlayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!FillingLvPlayList)
                FillLvMusicFiles(CurrentMusicFile());
        }

        private void btnNewPlayList_Click(object sender, RoutedEventArgs e)
        {
            PlayList.PlayListName = "";
            PlayList.PlayListUrl = "";
            PlayList.PlayListTimerPlayListWhen = "";
            PlayList.PlayListIsTimerPlayList = false;

            PlayListWindow playListWindow = new PlayListWindow(this);
            playListWindow.ShowDialog();

            // An empty name means the window was cancelled.
            if (PlayList.PlayListName == "")
                return;

            PlayList playList = new PlayList();
            playList.Name = PlayList.PlayListName;
            playList.Url = PlayList.PlayListUrl;
            playList.IsTimerPlayList = PlayList.PlayListIsTimerPlayList;
            playList.TimerPlayListStart = PlayList.PlayListTimerPlayListFrom;
            playList.TimerPlayListEnd = PlayList.PlayListTimerPlayListTo;
            playList.TimerPlayListWhen = PlayList.PlayListTimerPlayListWhen;
            playList.MusicFiles = new List<MusicFile>(TrackList());

            PlayLists.Add(playList);
            FillLvPlayList(playList);
        }

        private void btnFavourites_Click(object sender, RoutedEventArgs e)
        {
            MusicFile musicFile = CurrentMusicFile();
            if (musicFile == null)
                return;

            FavouritesWindow favouritesWindow = new FavouritesWindow(this, musicFile, LVPlayList.SelectedIndex, PlayLists);
            favouritesWindow.ShowDialog();

            // Null: nothing changed. Otherwise the name is "<index>$TEMPFAVPLAYLIST$<name>".
            if (Folder.FavPlayList == null)
                return;

            string[] indexAndName = Folder.FavPlayList.Name.Split(new string[] { "$TEMPFAVPLAYLIST$" }, 2, StringSplitOptions.None);
            int index = int.Parse(indexAndName[0]);

            if (index == -1)
            {
                // Remove with no play list: the track leaves the current track list.
                RemoveMusicFile();
                return;
            }

            // The window changed the play list at the index in place; it gets its name back.
            PlayLists[index].Name = indexAndName[1];
            if (index == LVPlayList.SelectedIndex)
                FillLvMusicFiles(musicFile);
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            Folder.StayInSearchWindow = false;

            // The search window is shown again as long as it sets StayInSearchWindow, applying each
            // add or remove between rounds.
            do
            {
                SearchWindow searchWindow = new SearchWindow(this);
                Folder.SearchMusicFilesTruePhotosFalse = true;

                // The current track list is handed to the search window through static Folder fields.
                PlayList playList = new PlayList();
                playList.MusicFiles = new List<MusicFile>(TrackList());
                Folder.SearchPlayList = playList;

                // -1 tells the search window that no track is selected.
                Folder.SearchListItemIndex = LVMusicFiles.SelectedIndex;

                searchWindow.ShowDialog();

                List<MusicFile> trackList = TrackList();
                if (Folder.SearchAction == Folder.SearchActions.AddToPlayList)
                    trackList.AddRange(Folder.SearchPlayList.MusicFiles.Where(m => File.Exists(m.FullName)));
                else if (Folder.SearchAction == Folder.SearchActions.RemoveFromPlayList)
                    trackList.RemoveAll(m => Folder.SearchPlayList.MusicFiles.Any(r => r.FullName == m.FullName));

                FillLvMusicFiles(CurrentMusicFile());
            } while (Folder.StayInSearchWindow);
        }

        private void btnSchedule_Click(object sender, RoutedEventArgs e)
        {
            PlayList selectedPlayList = SelectedPlayList();

            Folder.ScheduledPlayLists = PlayLists;
            Folder.ScheduledPlayListCurrentListViewIndex = LVPlayList.SelectedIndex;

            PlayListScheduleWindow playListScheduleWindow = new PlayListScheduleWindow(this);
            playListScheduleWindow.ShowDialog();

            // The window keeps its order and edits in Folder.ScheduledPlayLists.
            PlayLists = Folder.ScheduledPlayLists;
            FillLvPlayList(selectedPlayList);
            SaveSettings();
        }

        /// <summary>
        /// A timed play list plays on the days of TimerPlayListWhen, between the times of day of
        /// its start and end, or each hour between their minutes and seconds.
        /// </summary>
        private bool IsTimeOfPlayList(PlayList playList, DateTime now)
        {
            if (!playList.TimerPlayListIsToday())
                return false;

            TimeSpan start = playList.TimerPlayListStart.TimeOfDay;
            TimeSpan end = playList.TimerPlayListEnd.TimeOfDay;
            TimeSpan time = now.TimeOfDay;
            if (playList.TimerPlayListIsEachHour())
            {
                start = new TimeSpan(0, start.Minutes, start.Seconds);
                end = new TimeSpan(0, end.Minutes, end.Seconds);
                time = new TimeSpan(0, now.Minute, now.Second);
            }

            // An end before the start runs over midnight, or over the full hour.
            if (start <= end)
                return start <= time && time < end;
            return start <= time || time < end;
        }

        private void RunSchedule()
        {
            PlayList timedPlayList = PlayLists.Find(p => p.IsTimerPlayList && IsTimeOfPlayList(p, DateTime.Now));
            if (timedPlayList == ScheduledPlayList)
                return;

            if (timedPlayList != null)
            {
                // Its time begins: the play list before it keeps its track and position.
                if (ScheduledPlayList == null)
                {
                    PlayList current = SelectedPlayList() ?? StandAlonePlayList;
                    current.OriginalListViewIndexBeforeScheduling = true;
                    current.CurrentIndex = LVMusicFiles.SelectedIndex;
                    current.Position = Player.GetPositionSeconds();
                }

                ScheduledPlayList = timedPlayList;
                LVPlayList.SelectedIndex = PlayLists.IndexOf(timedPlayList);
                PlayMusicFile(0);
            }
            else
            {
                // Its time ends: the marked play list comes back, -1 selects the stand-alone one.
                ScheduledPlayList = null;

                PlayList marked = PlayLists.Find(p => p.OriginalListViewIndexBeforeScheduling) ?? StandAlonePlayList;
                marked.OriginalListViewIndexBeforeScheduling = false;
                LVPlayList.SelectedIndex = PlayLists.IndexOf(marked);

                if (marked.CurrentIndex < 0 || marked.CurrentIndex >= LVMusicFiles.Items.Count)
                {
                    StopPlaying();
                    return;
                }
                PlayMusicFile(marked.CurrentIndex);
                Player.SetPositionSeconds(marked.Position);
            }
        }

        #endregion Play lists

        #region Photos and compact mode

        private void btnPhotos_Click(object sender, RoutedEventArgs e)
        {
            PhotoBrowserWindow photoBrowserWindow = new PhotoBrowserWindow(this);
            photoBrowserWindow.ShowDialog();
        }

        /// <summary>
        /// Shows the photos that the photo browser keeps, with the playing track over them.
        /// </summary>
        private void ShowSlideShow()
        {
            List<PlayList> playLists = XmlHelper.DeserializeObjectList<PlayList>(Settings.Default.DummyPlayListPhoto, "PlayList");
            if (playLists.Count == 0)
                return;

            List<Photo> photos = playLists[0].Photos.FindAll(p => File.Exists(p.FullName));
            if (photos.Count == 0)
                return;

            ObjectHelper.Photos.Clear();
            ObjectHelper.DisplayIndices.Clear();
            ObjectHelper.Photos.AddRange(photos.Select(p => p.FullName));
            ObjectHelper.DisplayIndices.AddRange(Enumerable.Range(0, photos.Count));
            // The kept index counts the photos at saving; a file gone since may shorten the list.
            ObjectHelper.CurrentDisplayIndex = playLists[0].CurrentIndex < photos.Count ? playLists[0].CurrentIndex : 0;
            ObjectHelper.ShowMusicInfo = true;

            SlideShowWindow slideShowWindow = new SlideShowWindow(this);
            slideShowWindow.ShowDialog();
        }

        private void btnSlideShow_Click(object sender, RoutedEventArgs e)
        {
            ShowSlideShow();
        }

        private void btnMiniMode_Click(object sender, RoutedEventArgs e)
        {
            // The compact window's close box only hides it, so the same one is shown again.
            if (miniModeWindow == null)
            {
                miniModeWindow = new MiniModeWindow(this);
                miniModeWindow.IsVisibleChanged += miniModeWindow_IsVisibleChanged;
                miniModeWindow.Closed += miniModeWindow_Closed;
            }

            this.Hide();
            miniModeWindow.Show();
        }

        private void miniModeWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hidden by its close box: the main window comes back.
            if (!(bool)e.NewValue)
                this.Show();
        }

        private void miniModeWindow_Closed(object sender, EventArgs e)
        {
            // Closed by Maximize or return: the next compact mode opens a new one.
            miniModeWindow = null;
            this.Show();
        }

        /// <summary>
        /// Carries out the compact window's requests; each is cleared first, since a slideshow or
        /// a dialog lets the timer tick again before it returns.
        /// </summary>
        private void DoMiniModeRequests()
        {
            if (Folder.MiniModePrevious)
            {
                Folder.MiniModePrevious = false;
                PlayNext(-1);
            }
            if (Folder.MiniModePlay)
            {
                Folder.MiniModePlay = false;
                PlayPauseResume();
            }
            if (Folder.MiniModeNext)
            {
                Folder.MiniModeNext = false;
                PlayNext(1);
            }
            if (Folder.MiniModeShuffle)
            {
                Folder.MiniModeShuffle = false;
                ShuffleMusicFiles();
            }
            if (Folder.MiniModeMinus)
            {
                Folder.MiniModeMinus = false;
                RemoveMusicFile();
            }
            if (Folder.MiniModeClearPlayList)
            {
                Folder.MiniModeClearPlayList = false;
                ClearMusicFiles();
            }
            if (Folder.MiniModeVolume)
            {
                Folder.MiniModeVolume = false;
                // The slider's change sets the volume.
                sldVolume.Value = Folder.MiniModeVolumeLevel;
            }
            if (Folder.MiniModePosition)
            {
                Folder.MiniModePosition = false;
                Player.SetPositionSeconds(Folder.MiniModePositionValue);
            }
            if (Folder.MiniModeDrop)
            {
                Folder.MiniModeDrop = false;
                LVMusicFiles_Drop(LVMusicFiles, Folder.MiniModeDragEventArgs);
            }
            if (Folder.MiniModeSlideShow)
            {
                Folder.MiniModeSlideShow = false;
                ShowSlideShow();
            }
        }

        #endregion Photos and compact mode
    }
}
