/*
 * Lets the user pick music files or photos from either the playlist handed in through
 * Folder.SearchPlayList or a case-insensitive search of a folder tree, and hands the selection
 * back through the same static Folder fields. Folder.SearchMusicFilesTruePhotosFalse decides which
 * of the two kinds is shown. Each list entry is a ListViewItem whose Tag holds the MusicFile or
 * Photo and whose Content reads "FolderName - Name". Mouse clicks bypass the ListView's own
 * selection: a plain click toggles one item, and a Shift-click spreads the anchor item's state
 * over a range. The closing buttons set Folder.SearchAction before building the result, because
 * that action decides whether entries already in the playlist are dropped; Add and Remove also
 * save the window position and set Folder.StayInSearchWindow, which the owner-taking constructor
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PlanReader {
    public partial class SearchWindow : Window {
        /// <summary>
        /// Flipped by each press of the All button; true means the last press selected everything.
        /// </summary>
        bool ToggleSelectAll = false;
        /// <summary>
        /// Index of the Shift-click anchor; -1 means no anchor, which a Shift-click treats as item
        /// 0.
        /// </summary>
        private int LastSelectedIndex = -1;
        /// <summary>
        /// Whether tooltips currently appear after 500 ms; flipped by the help button.
        /// </summary>
        private bool ShowToolTip = false;
        /// <summary>
        /// True while the list shows the sorted view, whose previous order is kept in
        /// UnsortedPlayList. Refills that replace the list reset it, so the next Sort press sorts
        /// instead of restoring an old snapshot.
        /// </summary>
        private bool ToggleSort = false;
        private PlayList UnsortedPlayList = new PlayList();

        public SearchWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// When Folder.StayInSearchWindow is set by the Add or Remove buttons, the window opens at
        /// the position saved then and gets no owner.
        /// </summary>
        public SearchWindow(Window owner) : this() {
            if (!Folder.StayInSearchWindow)
                this.Owner = owner;
            else {
                this.Left = Folder.SearchWindowLeft;
                this.Top = Folder.SearchWindowTop;
            }
        }

        /// <summary>
        /// Every load starts with SearchAction set to Cancel, so closing the window without Ok, Add
        /// or Remove reports a cancel. StayInSearchWindow is cleared only here, after the
        /// constructor has already read it. Tooltips start suppressed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Folder.SearchAction = Folder.SearchActions.Cancel;
            ToggleToolTips(false);
            txtWait.Visibility = Visibility.Hidden;
            Folder.StayInSearchWindow = false;
            txtSearch.Focus();
            FillLvFromMainWindowPlayList(Folder.SearchPlayList);
        }

        private void FillLvFromMainWindowPlayList(PlayList playList) {
            LV.Items.Clear();
            // The Shift anchor belongs to the items just cleared.
            LastSelectedIndex = -1;
            ListViewItem item;
            if (Folder.SearchMusicFilesTruePhotosFalse) {
                foreach (MusicFile mp3 in playList.MusicFiles) {
                    item = new ListViewItem();
                    item.Tag = mp3;
                    item.Content = mp3.FolderName + " - " + mp3.Name;
                    LV.Items.Add(item);
                }
            }
            else {
                foreach (Photo photo in playList.Photos) {
                    item = new ListViewItem();
                    item.Tag = photo;
                    item.Content = photo.FolderName + " - " + photo.Name;
                    LV.Items.Add(item);
                }
            }
            // When Folder.SearchListItemIndex is not -1, that item is reselected and scrolled into
            // view on every fill, including the sort and unsort refills.
            if (Folder.SearchListItemIndex != -1) {
                LV.SelectedIndex = Folder.SearchListItemIndex;
                LV.ScrollIntoView(LV.SelectedItem);
            }
        }

        /// <summary>
        /// Reloads the handed-in playlist; the sort toggle is reset because UnsortedPlayList no
        /// longer matches the items shown.
        /// </summary>
        private void btnGetPlayListFromMainWindow_Click(object sender, RoutedEventArgs e) {
            ToggleSort = false;
            FillLvFromMainWindowPlayList(Folder.SearchPlayList);
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e) {
            // Return runs the search and is marked handled, so the key press goes no further.
            if (e.Key == Key.Return) {
                StartSearch();
                e.Handled = true;
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e) {
            StartSearch();
        }

        private void StartSearch() {
            string searchTerm = txtSearch.Text;
            // The box is emptied before searching. Music searches start at Folder.CurrentPath and
            // photo searches at Folder.CurrentPhotoPath.
            txtSearch.Text = "";
            if (Folder.SearchMusicFilesTruePhotosFalse)
                Search(Folder.CurrentPath, searchTerm, Folder.SearchMusicFilesTruePhotosFalse);
            else
                Search(Folder.CurrentPhotoPath, searchTerm, Folder.SearchMusicFilesTruePhotosFalse);
        }

        /// <summary>
        /// Lists each file under dir whose extension is in the settings list and whose name
        /// (without extension) or directory path contains searchTerm, ignoring case. Any exception
        /// hides the wait text and shows its message; items added before the failure stay in the
        /// list.
        /// </summary>
        private void Search(string dir, string searchTerm, bool MusicTruePhotoFalse) {
            try {
                LV.Items.Clear();
                LastSelectedIndex = -1;
                ToggleSort = false;
                txtWait.Visibility = Visibility.Visible;
                string[] extensions;
                // The settings hold ';'-separated patterns with '*' removed, so "*.mp3;*.wav"
                // becomes ".mp3" and ".wav", which are matched as suffixes below.
                if (MusicTruePhotoFalse)
                    extensions = Properties.Settings.Default.MusicExtensions.Replace("*", "").Split(';');
                else
                    extensions = Properties.Settings.Default.ImageExtensions.Replace("*", "").Split(';');
                // FileHelper.Files is read after GetFiles fills it, so it is cleared first to keep
                // files from an earlier search out.
                FileHelper.Files.Clear();
                FileHelper.GetFiles(dir);
                if (FileHelper.Files.Count == 0) {
                    txtWait.Visibility = Visibility.Hidden;
                    return;
                }
                List<FileInfo> newlist = new List<FileInfo>();
                newlist.AddRange(FileHelper.Files);
                // Ordered by full directory path and then name, so files in one folder stay
                // together.
                newlist = newlist.OrderBy(o => o.DirectoryName + " - " + o.Name).ToList();
                foreach (FileInfo file in newlist) {
                    // Music or  Photo object
                    dynamic mp3_Or_Photo;
                    if (MusicTruePhotoFalse)
                        mp3_Or_Photo = new MusicFile();
                    else
                        mp3_Or_Photo = new Photo();
                    var filename = file.Name;
                    // Only the last extension is cut: "a.b.mp3" gives "a.b". A name without a dot
                    // stays whole.
                    if (filename.Contains(".")) filename = filename.Substring(0, filename.LastIndexOf("."));
                    mp3_Or_Photo.Name = filename;
                    mp3_Or_Photo.Path = file.DirectoryName;
                    mp3_Or_Photo.FullName = file.FullName;
                    // Keeps the last path segment: "C:\Music\Rock" gives "Rock".
                    mp3_Or_Photo.FolderName = file.DirectoryName.Substring(file.DirectoryName.LastIndexOf(@"\") + 1);
                    foreach (string extension in extensions) {
                        if (mp3_Or_Photo.FullName.ToUpper().EndsWith(extension.ToUpper())) {
                            // search name and path for *searchterm* case insensitive
                            if (mp3_Or_Photo.Name.ToUpper().Contains(searchTerm.ToUpper()) || mp3_Or_Photo.Path.ToUpper().Contains(searchTerm.ToUpper())) {

                                ListViewItem item = new ListViewItem();
                                item.Tag = mp3_Or_Photo;
                                item.Content = mp3_Or_Photo.FolderName + " - " + mp3_Or_Photo.Name;
                                LV.Items.Add(item);
                                // Stops at the first matching extension, so each file is added at
                                // most once.
                                break;
                            }
                        }
                    }
                }
                txtWait.Visibility = Visibility.Hidden;
            }
            catch (Exception ex) {
                txtWait.Visibility = Visibility.Hidden;
                MessageBox.Show(ex.Message, Title);
            }
        }

        private void btnAll_Click(object sender, RoutedEventArgs e) {
            // Ignored on an empty list, so the toggle does not flip when there is nothing to
            // select.
            if (LV.Items.Count == 0) return;
            ToggleSelectAll = !ToggleSelectAll;
            if (ToggleSelectAll)
                LV.SelectAll();
            else
                LV.UnselectAll();
        }

        /// <summary>
        /// Builds a new playlist from the selected items and stores it in Folder.SearchPlayList,
        /// replacing the playlist handed in. With AddToPlayList, items whose FullName already
        /// appears in the handed-in playlist are left out; with RemoveFromPlayList, every selected
        /// item is kept. The new playlist fills only MusicFiles or only Photos, matching the mode.
        /// </summary>
        private void AddMusicFilesOrPhotos() {
            if (Folder.SearchMusicFilesTruePhotosFalse) {
                List<MusicFile> musicFiles = new List<MusicFile>();
                foreach (var itemSelected in LV.SelectedItems) {
                    ListViewItem item = (ListViewItem)itemSelected;
                    MusicFile mp3 = (MusicFile)item.Tag;
                    // test is song already in playlist ??
                    if (!Folder.SearchPlayList.MusicFiles.Any(f => f.FullName == mp3.FullName) || Folder.SearchAction == Folder.SearchActions.RemoveFromPlayList)
                        musicFiles.Add(mp3);
                }
                PlayList playlist = new PlayList();
                playlist.MusicFiles = musicFiles;
                Folder.SearchPlayList = playlist;
            }
            else {
                List<Photo> photos = new List<Photo>();
                foreach (var itemSelected in LV.SelectedItems) {
                    ListViewItem item = (ListViewItem)itemSelected;
                    Photo photo = (Photo)item.Tag;
                    // test is photo already in playlist ??
                    if (!Folder.SearchPlayList.Photos.Any(f => f.FullName == photo.FullName) || Folder.SearchAction == Folder.SearchActions.RemoveFromPlayList)
                        photos.Add(photo);
                }
                PlayList playlist = new PlayList();
                playlist.Photos = photos;
                Folder.SearchPlayList = playlist;
            }
            Close();
        }

        // http://www.codeproject.com/Articles/528821/Handling-multi-selection-in-listbox-with-shift-key
        private void LV_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            // Marking the event handled stops the ListView's own click selection, so only
            // MultiSelectTrick changes the selection.
            e.Handled = true;
            MultiSelectTrick(LV, e);
        }

        /// <summary>
        /// A plain click toggles the clicked item and makes it the anchor. A click that hits no
        /// item leaves no anchor. A Shift-click copies the anchor item's selection state to each
        /// item between the anchor and the target, then moves the anchor to the target.
        /// </summary>
        private void MultiSelectTrick(ListView listView, MouseButtonEventArgs e) {
            ListViewItem item;
            if (KeyboardHelper.IsKeyPressed(KeyboardHelper.VirtualKeyStates.VK_LSHIFT) || KeyboardHelper.IsKeyPressed(KeyboardHelper.VirtualKeyStates.VK_SHIFT)) {
                if (listView.Items.Count == 0) return;
                item = ListviewHelper.GetListViewItem(listView, e.OriginalSource);
                if (item == null) return;
                // Items are added as ListViewItem objects, which serve as their own containers, so
                // the container index equals the item index.
                int targetitemindex = listView.ItemContainerGenerator.IndexFromContainer(item);
                if (LastSelectedIndex == -1)
                    LastSelectedIndex = 0;
                ListViewItem lastSelectedItem = (ListViewItem)listView.Items[LastSelectedIndex];
                bool selected = lastSelectedItem.IsSelected;
                // Example: with the anchor at 2 and selected, a Shift-click on 5 selects items 2
                // to 5 and moves the anchor to 5. A Shift-click on 1 then sets items 1 to 4 to the
                // state of item 5.
                if (LastSelectedIndex < targetitemindex) {
                    for (int i = LastSelectedIndex; i <= targetitemindex; i++) {
                        ListViewItem newitem = (ListViewItem)listView.Items[i];
                        newitem.IsSelected = selected;
                    }
                }
                else {
                    // Going upward, the loop stops before the anchor, which already holds the
                    // copied state.
                    for (int i = targetitemindex; i < LastSelectedIndex; i++) {
                        ListViewItem newitem = (ListViewItem)listView.Items[i];
                        newitem.IsSelected = selected;
                    }
                }
                LastSelectedIndex = listView.ItemContainerGenerator.IndexFromContainer(item);
            }
            else {
                LastSelectedIndex = -1;
                item = ListviewHelper.GetListViewItem(listView, e.OriginalSource);
                if (item == null) return;
                item.IsSelected = !item.IsSelected;
                LastSelectedIndex = listView.ItemContainerGenerator.IndexFromContainer(item);
            }
        }

        /// <summary>
        /// Records each item's selection state in its Tag, orders the items by their displayed
        /// text, then re-adds them and restores the recorded state.
        /// </summary>
        private void SortListViewItems(ListView listView) {
            List<ListViewItem> newlist = new List<ListViewItem>();
            ListViewItem listViewItem;
            foreach (var item in listView.Items) {
                listViewItem = (ListViewItem)item;
                if (listViewItem.IsSelected)
                    listViewItem.Tag = true;
                else
                    listViewItem.Tag = false;
                newlist.Add(listViewItem);
            }
            newlist = newlist.OrderBy(o => o.Content.ToString()).ToList();
            listView.Items.Clear();
            foreach (var item in newlist) {
                listViewItem = item;
                listView.Items.Add(listViewItem);
                listViewItem.IsSelected = (bool)listViewItem.Tag;
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e) {
            // SearchAction must be set before AddMusicFilesOrPhotos, because it decides whether
            // entries already in the playlist are filtered out.
            Folder.SearchAction = Folder.SearchActions.AddToPlayList;
            AddMusicFilesOrPhotos();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            Folder.SearchAction = Folder.SearchActions.Cancel;
            Close();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            // Saving the position and setting StayInSearchWindow makes the next SearchWindow built
            // with an owner open where this one was.
            Folder.StayInSearchWindow = true;
            Folder.SearchWindowLeft = Left;
            Folder.SearchWindowTop = Top;
            Folder.SearchAction = Folder.SearchActions.AddToPlayList;
            AddMusicFilesOrPhotos();
            Close();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e) {
            Folder.StayInSearchWindow = true;
            Folder.SearchWindowLeft = Left;
            Folder.SearchWindowTop = Top;
            // RemoveFromPlayList makes AddMusicFilesOrPhotos keep every selected item, including
            // those already in the playlist.
            Folder.SearchAction = Folder.SearchActions.RemoveFromPlayList;
            AddMusicFilesOrPhotos();
            Close();
        }

        private void ToggleToolTips(bool show) {
            // A delay of Int32.MaxValue milliseconds, about 24.8 days, keeps tooltips from
            // appearing; showing them uses a 500 ms delay. The help button is skipped, so its own
            // tooltip keeps its delay.
            int miliseconds = Int32.MaxValue;
            if (show)
                miliseconds = 500;
            foreach (Button button in ListviewHelper.FindVisualChildren<Button>(this)) {
                if (button.Name != "btnHelp")
                    ToolTipService.SetInitialShowDelay(button, miliseconds);
            }
            foreach (ListView listView in ListviewHelper.FindVisualChildren<ListView>(this)) {
                ToolTipService.SetInitialShowDelay(listView, miliseconds);
            }
            foreach (TextBox textBox in ListviewHelper.FindVisualChildren<TextBox>(this)) {
                ToolTipService.SetInitialShowDelay(textBox, miliseconds);
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e) {
            ShowToolTip = !ShowToolTip; // toggle tooltip
            ToggleToolTips(ShowToolTip);
        }

        /// <summary>
        /// The first press stores the shown items in UnsortedPlayList and refills the list ordered
        /// by "FolderName - Name"; the next press refills from that snapshot. This order can differ
        /// from the search order, which uses the full directory path: "C:\B\Jazz" comes before
        /// "C:\A\Rock" here but after it in a search. Each refill rebuilds the items, so the
        /// current selection is replaced by the one from Folder.SearchListItemIndex.
        /// </summary>
        private void SortItems() {
            // sorting Lv.Items does not change FolderPlayList
            // Folder.SearchMusicFilesTruePhotosFalse determines wether Lv.Items contain Music or Photo's
            ToggleSort = !ToggleSort;
            if (Folder.SearchMusicFilesTruePhotosFalse) {
                if (ToggleSort) {
                    // sort Lv.Items
                    List<MusicFile> musicFiles = new List<MusicFile>();
                    foreach (var item in LV.Items) {
                        ListViewItem listViewItem = (ListViewItem)item;
                        MusicFile mp3 = (MusicFile)listViewItem.Tag;
                        musicFiles.Add(mp3);
                    }
                    UnsortedPlayList.MusicFiles = musicFiles;
                    // sort listviewitems
                    musicFiles = musicFiles.OrderBy(o => o.FolderName + " - " + o.Name).ToList();
                    PlayList playList = new PlayList();
                    playList.MusicFiles = musicFiles;
                    FillLvFromMainWindowPlayList(playList);
                }
                else
                    FillLvFromMainWindowPlayList(UnsortedPlayList);
            }
            else {
                // sort photos
                if (ToggleSort) {
                    List<Photo> photos = new List<Photo>();
                    foreach (var item in LV.Items) {
                        ListViewItem listViewItem = (ListViewItem)item;
                        Photo photo = (Photo)listViewItem.Tag;
                        photos.Add(photo);
                    }
                    UnsortedPlayList.Photos = photos;
                    photos = photos.OrderBy(o => o.FolderName + " - " + o.Name).ToList();
                    PlayList playList = new PlayList();
                    playList.Photos = photos;
                    FillLvFromMainWindowPlayList(playList);
                }
                else
                    FillLvFromMainWindowPlayList(UnsortedPlayList);
            }
        }

        private void btnSort_Click(object sender, RoutedEventArgs e) {
            SortItems();
        }
    }
}
