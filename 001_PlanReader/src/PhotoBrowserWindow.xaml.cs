/*
 * Lets the user browse photo folders in one list (LV) and build a photo playlist in another
 * (LVPhotos) by toggling folders, searching, dropping files or restoring the last session.
 * Selecting a folder pulls its photos into the playlist and deselecting removes them. Each path
 * that fills LVPhotos sets a photo's DisplayIndex to its row position, and NextPhoto, the slide
 * show and the saved CurrentIndex all rely on that. Static members on Folder, PlayList and
 * PhotoFrameSample.ObjectHelper carry the current path and playlists to and from the search and
 * slide show windows. A 250 ms DispatcherTimer moves keyboard focus to the search box, removes
 * search highlights after a pause and applies folder changes flagged by a FileSystemWatcher.
 * Settings are restored on Loaded and saved on Closing.
 */
namespace PlanReader
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using PlanReader.Properties;
using System.Windows.Shapes;
    using System.IO;
    using System.Xml.Serialization;

/// <summary>
/// Interaction logic for PhotoBrowserWindow.xaml
/// </summary>
public partial class PhotoBrowserWindow : Window
{
    #region Fields (14) 

    private object tItem = new object();
    /// <summary>
    /// The photo NextPhoto steps from and ScrollToMiddleOfPhotos measures against. It is set by
    /// clicks in LVPhotos, NextPhoto and the fill methods, so it can differ from
    /// LVPhotos.SelectedItem until one of those runs.
    /// </summary>
    private Photo CurrentPhoto = new Photo();

    /// <summary>
    /// The list under the mouse at the last timer tick, or null when the mouse is over neither
    /// list. HighlightFoundFolder searches this list and does nothing for typed text while it is
    /// null.
    /// </summary>
    private ListView ListViewMouseOver = new ListView();
    /// <summary>
    /// The list whose ▶ prefixes the timer removes. It starts as an empty ListView and is
    /// reassigned whenever a search or the Focus button marks an item.
    /// </summary>
    private ListView ListViewClearBackGround = new ListView();

    private DispatcherTimer folderSearchTimer = new DispatcherTimer();
    /// <summary>
    /// -1 means idle. Setting it to 0 starts a count that each tick raises, and at 7 ticks (about
    /// 1.75 s at 250 ms) the search box and highlights are cleared.
    /// </summary>
    private int FolderSearchTimerTel = -1;
    private bool LvPhotosAdded = false;
    /// <summary>
    /// Set by the Focus button so that the clearing tick also restores LV, not only
    /// ListViewClearBackGround.
    /// </summary>
    private bool FocusButtonPressed = false;

    /// <summary>
    /// Shift-click anchor in the list last clicked, as an item index; -1 means no anchor.
    /// </summary>
    private int LastSelectedIndex = -1;
    private bool ShowToolTip = false;
    /// <summary>
    /// Prefix written into Content to mark a found item. ClearLVItemsBackgroundColors recognises
    /// marked items only by this prefix, so both sides change together.
    /// </summary>
    private string FolderHighLighter = "▶  ";

    /// <summary>
    /// Watches the folder currently listed in LV. FillLv repoints it every time the list is
    /// rebuilt.
    /// </summary>
    private System.IO.FileSystemWatcher CurrentFolderWatcher = new System.IO.FileSystemWatcher();
    /// <summary>
    /// Set from watcher events and read and reset by the timer tick.
    /// </summary>
    private bool CurrentFolderChanged = false;

    #endregion Fields 

    #region Constructors (2) 

    public PhotoBrowserWindow()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Used to open the window over another one, so it gets the owner's stacking and minimising
    /// behaviour.
    /// </summary>
    public PhotoBrowserWindow(Window owner)
        : this()
    {
        this.Owner = owner;
    }

    #endregion Constructors 

    #region Methods (41) 

    /// <summary>
    /// Order matters here. LoadSettings restores the playlist first, so FillLv can mark the folders
    /// that hold restored photos. FillLv also sets the watcher's Path, which must be set before
    /// StartWatchers enables it.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        ToggleToolTips(false);
        LoadSettings();

        List<Folder> folders = FileHelper.GetPhotoFolders(Settings.Default.StartUpPhotoPath, Settings.Default.SortPhotoFolders, false);

        FillLv(folders);
        StartTimers();
        StartWatchers();
    }

    /// <summary>
    /// Subscribes to Tick on each call, so it is meant to run once; Window_Loaded is its only
    /// caller.
    /// </summary>
    private void StartTimers()
    {
        //folderSearchTimer
        folderSearchTimer.Tick += new EventHandler(folderSearchTimer_Tick);
        folderSearchTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
        folderSearchTimer.Start();
        // Runs one tick right away so focus and folder state are applied without waiting for the
        // first 250 ms interval.
        folderSearchTimer_Tick(new object(), new EventArgs());
    }

    private void StartWatchers()
    {
        // Only Created, Deleted and Renamed get handlers. LastWrite and LastAccess raise Changed,
        // which has no handler here.
        CurrentFolderWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
        CurrentFolderWatcher.Filter = "*.*";

        CurrentFolderWatcher.Created += new System.IO.FileSystemEventHandler(FolderContentsChanged);
        CurrentFolderWatcher.Deleted += new System.IO.FileSystemEventHandler(FolderContentsChanged);
        CurrentFolderWatcher.Renamed += new System.IO.RenamedEventHandler(FolderContentsChanged);
        CurrentFolderWatcher.EnableRaisingEvents = true;

    }

    /// <summary>
    /// FileSystemWatcher raises its events on thread-pool threads, so this only sets a flag. The
    /// refresh of LV happens in the timer tick on the UI thread.
    /// </summary>
    private void FolderContentsChanged(object sender, System.IO.FileSystemEventArgs e)
    {
        CurrentFolderChanged = true;      
    }

    /// <summary>
    /// Replaces LV with the given folders and selects each folder that holds at least one photo in
    /// LVPhotos, matching on Photo.Path. This keeps folder selection in step with the playlist
    /// after every rebuild.
    /// </summary>
    private void FillLv(List<Folder> folders)
    {
        LV.Items.Clear();
        foreach (Folder folderInfo in folders)
        {
            ListViewItem li = new ListViewItem();
            li.Tag = folderInfo;
            li.Content = folderInfo.Name;
            LV.Items.Add(li);

            //mark folders actual in Photo.xml
            foreach (ListViewItem li2 in LVPhotos.Items)
            {
                Photo photo = (Photo) li2.Tag;
                if (photo.Path == folderInfo.Path)
                {
                    li.IsSelected = true;
                    break;
                }
            }
        }

        // Setting Path to a directory that does not exist throws, for example after the listed
        // folder was deleted. In that case, and when the path is null or empty, the watcher falls
        // back to the default drive root.
        try
        {
            if(Folder.CurrentPhotoPath == null)
                CurrentFolderWatcher.Path = FileHelper.GetDefaultDriveRoot();
            else if (Folder.CurrentPhotoPath != "")
                CurrentFolderWatcher.Path = Folder.CurrentPhotoPath;
            else
                CurrentFolderWatcher.Path = FileHelper.GetDefaultDriveRoot();
        }
        catch
        {
            CurrentFolderWatcher.Path = FileHelper.GetDefaultDriveRoot();
        }
    }

    /// <summary>
    /// The playlist is stored as an XML string in the DummyPlayListPhoto setting, and only the
    /// first playlist in it is used. With no saved playlists, the hint text keeps the visibility
    /// set in XAML.
    /// </summary>
    private void LoadSettings()
    {
        List<PlayList> playLists = XmlHelper.DeserializeObjectList<PlayList>(Settings.Default.DummyPlayListPhoto, "PlayList");

        if (playLists.Count != 0)
        {
            if (playLists[0].Photos.Count != 0)
            {
                FillLvPhotosFromPlayList(playLists[0]);
                txtPhotos.Visibility = Visibility.Hidden;
            }
            else
                txtPhotos.Visibility = Visibility.Visible;
        }

        // Assigned after the restore, so the next rebuild of LV lists the saved start folder.
        Folder.CurrentPhotoPath = Settings.Default.StartUpPhotoPath;
    }

    /// <summary>
    /// Writes LVPhotos back as a single playlist, the counterpart of LoadSettings. The selected
    /// photo's DisplayIndex becomes CurrentIndex, or 0 when nothing is selected.
    /// Settings.Default.Save persists this together with SortPhotoFolders and ShufflePhotos, which
    /// other handlers change only in memory.
    /// </summary>
    private void SaveSettings()
    {
        List<Photo> photos = new List<Photo>();

        foreach (ListViewItem li in LVPhotos.Items)
        {
            Photo photo = (Photo)li.Tag;
            photos.Add(photo);
        }

        PlayList playList = new PlayList();
        playList.Photos = photos;

        ListViewItem selectedPhoto = (ListViewItem)LVPhotos.SelectedItem;
        if (selectedPhoto != null)
        {
            Photo photo = (Photo)selectedPhoto.Tag;
            playList.CurrentIndex = photo.DisplayIndex;
        }
        else
            playList.CurrentIndex = 0;

        List<PlayList> playLists = new List<PlayList>();
        playLists.Add(playList);

        string playListsSeri = XmlHelper.SerializeObjectList<List<PlayList>>(playLists);
        Settings.Default.DummyPlayListPhoto = playListsSeri;

        Settings.Default.StartUpPhotoPath = Folder.CurrentPhotoPath;

        Settings.Default.Save();
    }

    /// <summary>
    /// Rebuilds the playlist from saved data and keeps only photos whose file still exists. It
    /// selects the saved CurrentIndex, scrolls to that row and makes it CurrentPhoto.
    /// </summary>
    private void FillLvPhotosFromPlayList(PlayList playList)
    {
        int index = 0;
        if (playList.Photos.Count == 0)
        {
            ClearLvPhotos();
            return;
        }

        List<Folder> folders = new List<Folder>();

        foreach (ListViewItem li in LV.Items)
        {
            Folder folder = (Folder)li.Tag;
            folders.Add(folder);  //backup lvItems
        }

        // ClearLvPhotos also rebuilds LV from Folder.CurrentPhotoPath, so the folder marking below
        // runs on a fresh folder list.
        ClearLvPhotos(); //clears LV and LVPhotos

        foreach (Photo photo in playList.Photos) //find folders of restored photo playlist and highlight them
        {
            // Missing files are skipped and index counts only kept photos. Example: three saved
            // photos with the second one missing get DisplayIndex 0 and 1.
            if (System.IO.File.Exists(photo.FullName))
            {
                ListViewItem li = new ListViewItem();
                photo.ShuffleIndex = index;
                photo.DisplayIndex = index;
                li.Tag = photo;
                li.Content = photo.FolderName + " " + photo.Name;
                LVPhotos.Items.Add(li);

                //mark folders
                foreach (ListViewItem li2 in LV.Items)
                {
                    Folder folder = (Folder)li2.Tag;
                    if (folder.Path == photo.Path)
                    {
                        if(!li2.IsSelected)
                            li2.IsSelected = true;
                        break;
                    }
                }

                index++;
            }
        }

        // CurrentIndex is the saved DisplayIndex, which is also a row position because of the
        // renumbering above.
        if(playList.CurrentIndex != 0)
            LVPhotos.SelectedIndex = playList.CurrentIndex;
        else
            LVPhotos.SelectedIndex = 0;

        ListViewItem selectedPhoto = (ListViewItem)LVPhotos.SelectedItem;
        if (selectedPhoto != null)
        {
            ScrollToMiddleOfPhotos(selectedPhoto);
            CurrentPhoto = (Photo)selectedPhoto.Tag;
        }

        if (LVPhotos.Items.Count != 0)
            txtPhotos.Visibility = Visibility.Hidden;

    }

    /// <summary>
    /// Empties the playlist, deselects every folder, lists the current folder again and shows the
    /// hint text txtPhotos.
    /// </summary>
    private void ClearLvPhotos()
    {
        foreach (ListViewItem li in LV.Items)
            li.IsSelected = false;

        LVPhotos.Items.Clear();

        List<Folder> folders = FileHelper.GetPhotoFolders(Folder.CurrentPhotoPath, Settings.Default.SortPhotoFolders, false);
        FillLv(folders);
        txtPhotos.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Scrolls LVPhotos so that li comes into view with some rows below it. The distance is
    /// measured from CurrentPhoto, not from li. NextPhoto and SetNewDisplayIndexAfterSlideShow
    /// assign CurrentPhoto before calling, so in those callers the two agree. When li has no
    /// VirtualizingStackPanel parent, it just scrolls li into view.
    /// </summary>
    private void ScrollToMiddleOfPhotos(ListViewItem li)
    {
        if(li == null)
            return;
        VirtualizingStackPanel panel = (VirtualizingStackPanel)VisualTreeHelper.GetParent(li);
        if (panel != null)
        {
            // VerticalOffset is treated as the index of the top visible row, which holds when the
            // panel scrolls by item.
            int firstVisibleItemIndex = (int)panel.VerticalOffset;
            ListViewItem topVisibleListViewItem = (ListViewItem)LVPhotos.Items[firstVisibleItemIndex];
            Photo topVisiblePhoto = (Photo)topVisibleListViewItem.Tag;
            int topItemDisplayIndex = topVisiblePhoto.DisplayIndex;

            int currentPhotoDisplayIndex = CurrentPhoto.DisplayIndex;
            // When the current photo is above the top visible row, ScrollIntoView brings it to the
            // top edge.
            if (currentPhotoDisplayIndex < topItemDisplayIndex)
            {
                LVPhotos.ScrollIntoView(li);
            }
            else
            {
                // Scrolls rows below the current one into view one by one. Example: top row 10,
                // current 14. Rows 14 to 17 are brought into view, so the view moves down until
                // row 17 is visible. If the end of the list is reached first, li itself is
                // scrolled into view.
                for (int i = 0; i < (currentPhotoDisplayIndex - topItemDisplayIndex); i++)  //jump next; (downwards)
                {
                    if ((currentPhotoDisplayIndex + i) < LVPhotos.Items.Count)
                    {
                        ListViewItem shiftedListViewItem = (ListViewItem)LVPhotos.Items[currentPhotoDisplayIndex + i];
                        LVPhotos.ScrollIntoView(shiftedListViewItem);
                    }
                    else
                    {
                        LVPhotos.ScrollIntoView(li);
                        break;
                    }
                }
            }
        }
        else
            LVPhotos.ScrollIntoView(li);
    }

    /// <summary>
    /// Lists the parent of Folder.CurrentPhotoPath and marks the folder that was left. Example:
    /// "C:\Users\Photos" lists "C:\" plus "Users" and marks "Photos". "C:\Users" lists "C:\" and
    /// marks "Users". A root such as "C:" has no parent, so it is listed with isRoot true and its
    /// highlight text becomes "C:".
    /// </summary>
    private void btnFolderUp_Click(object sender, RoutedEventArgs e)
    {
        string folderPath = Folder.CurrentPhotoPath;
        string highlightPath = Folder.CurrentPhotoPath;

        bool isRoot = false;
        if (folderPath.Contains("\\") && !folderPath.EndsWith("\\")) // not on dir path root, f.e. "C:" or "C:\Users\"
        {
            folderPath = Folder.CurrentPhotoPath.Substring(0, Folder.CurrentPhotoPath.LastIndexOf("\\"));
        }
        else
        {
            isRoot = true;
            highlightPath = highlightPath + "\\";
        }

        string path = folderPath;
        // A bare drive such as "C:" gets its backslash back, so "C:" becomes "C:\".
        if (path.EndsWith(":"))
            path = path + "\\";

        List<Folder> folders = FileHelper.GetPhotoFolders(path, Settings.Default.SortPhotoFolders, isRoot);

        FillLv(folders);

        // If the last segment is empty ("C:\"), the part before the first backslash ("C:") is
        // used; otherwise the last segment is. The call passes false, so LV is searched even when
        // the mouse is elsewhere.
        if (highlightPath.Contains("\\"))
        {
            if (highlightPath.Substring(highlightPath.LastIndexOf('\\') + 1) == "")
                highlightPath = highlightPath.Substring(0, highlightPath.IndexOf('\\'));
            else
                highlightPath = highlightPath.Substring(highlightPath.LastIndexOf('\\') + 1);
            
            HighlightFoundFolder(highlightPath, false);
        }
    }
          
    /// <summary>
    /// Flips the sort option and relists the current folder with it. The option is persisted by
    /// SaveSettings on close.
    /// </summary>
    private void btnSortFolders_Click(object sender, RoutedEventArgs e)
    {
        Settings.Default.SortPhotoFolders = !Properties.Settings.Default.SortPhotoFolders;
        List<Folder> folders = FileHelper.GetPhotoFolders(Folder.CurrentPhotoPath, Settings.Default.SortPhotoFolders, false);

        FillLv(folders);
    }

    /// <summary>
    /// Marking the event handled keeps the ListView's own selection logic out, because
    /// MultiSelectTrick sets IsSelected itself.
    /// </summary>
    private void LV_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;

        MultiSelectTrick(LV, e);
    }

    /// <summary>
    /// The caller has already toggled li. Its new IsSelected decides whether the folder's photos
    /// are added to LVPhotos or removed from it.
    /// </summary>
    private void DoMouseClickOnListViewFolders(ListViewItem li)
    {

        if (li == null)
            return;

        Folder folderInfo = (Folder)li.Tag;

        //highlight and traverse sub folders
        List<Folder> folders = FileHelper.GetPhotoFolders(folderInfo.Path, Settings.Default.SortPhotoFolders, false);

        // If reading the folder's photos fails, the click has no effect on either list, and the
        // folder's toggle is undone.
        try
        {
            // The sub folders above are read first. When the folder has photos and also sub
            // folders, LV is replaced by those sub folders, so a click descends into the tree.
            FileHelper.FillPhotos(folderInfo);
            if (folderInfo.Photos != null)
            {
                if (folderInfo.Photos.Count != 0)
                {
                    FillLvPhotos(folderInfo, li.IsSelected);

                    //if sub folders are found highlight and build treee as long as in the folder structure
                    if (folders.Count > 0)
                        FillLv(folders);
                }
                else
                {
                    // A folder without photos changes nothing in LVPhotos. LV is relisted from the
                    // current path, so the toggled item is replaced and its marking comes from
                    // FillLv only. When Photos is null, neither list changes.
                    LV.Items.Clear();
                    folders = FileHelper.GetPhotoFolders(Folder.CurrentPhotoPath, Settings.Default.SortPhotoFolders, false);
                    FillLv(folders);
                }
            }

            if (LVPhotos.Items.Count == 0)
                txtPhotos.Visibility = Visibility.Visible;
            else
                txtPhotos.Visibility = Visibility.Hidden;
        }
        catch
        {
            li.IsSelected = !li.IsSelected;
        }
    }
        
    /// <summary>
    /// Handles a click in a folder list. A plain click toggles one item. A Shift-click (left Shift
    /// or either Shift) sets every item between the anchor and the clicked item to the anchor's
    /// state. Each changed item goes through DoMouseClickOnListViewFolders, so its photos follow.
    /// </summary>
    private void MultiSelectTrick(ListView listView, MouseButtonEventArgs e)
    {
        ListViewItem listViewItemControl;

        //multi select items like Windows Explorer with Shift key 
        if (KeyboardHelper.IsKeyPressed(KeyboardHelper.VirtualKeyStates.VK_LSHIFT) || KeyboardHelper.IsKeyPressed(KeyboardHelper.VirtualKeyStates.VK_SHIFT))
        {
            if (listView.Items.Count == 0)
                return;

            listViewItemControl = ListviewHelper.GetListViewItem(listView, e.OriginalSource);
            if (listViewItemControl == null)
                return;

            int currentSelectedIndex = listView.ItemContainerGenerator.IndexFromContainer(listViewItemControl);

            // Shift-click with no earlier click, or an anchor left from a longer list, anchors the
            // range at the first item.
            if (LastSelectedIndex == -1 || LastSelectedIndex >= listView.Items.Count)
                LastSelectedIndex = 0;

            // The whole range takes the state of the anchor item, as in Windows Explorer. Items
            // already in that state are skipped, so their photos are not added twice.
            ListViewItem lastSelectedItem = (ListViewItem)listView.Items[LastSelectedIndex];
            bool selected = lastSelectedItem.IsSelected;

            if (LastSelectedIndex < currentSelectedIndex)
            {
                // Forward range includes both ends. Example: anchor 2 is selected and the user
                // clicks 5, so items 3, 4 and 5 are selected and item 2 is skipped.
                for (int i = LastSelectedIndex; i <= currentSelectedIndex; i++)
                {
                    ListViewItem li = (ListViewItem)listView.Items[i];
                    if (li.IsSelected == selected)
                        continue;
                    li.IsSelected = selected;
                    DoMouseClickOnListViewFolders(li);
                }
            }
            else
            {
                // Backward range runs from the clicked item up to the anchor, without the anchor.
                // Example: anchor 5, click 2, so items 2, 3 and 4 change.
                for (int i = currentSelectedIndex; i < LastSelectedIndex; i++)
                {
                    ListViewItem li = (ListViewItem)listView.Items[i];
                    if (li.IsSelected == selected)
                        continue;
                    li.IsSelected = selected;
                    DoMouseClickOnListViewFolders(li);
                }
            }

            // If a click rebuilt LV, the old container is no longer in the list and
            // IndexFromContainer returns -1. The next Shift-click then treats this as no anchor.
            LastSelectedIndex = listView.ItemContainerGenerator.IndexFromContainer(listViewItemControl);
        }
        //single select item
        else
        {
            LastSelectedIndex = -1;

            listViewItemControl = ListviewHelper.GetListViewItem(listView, e.OriginalSource);
            if (listViewItemControl == null)
                return;

            // Toggled here rather than by the ListView, since PreviewMouseDown was handled.
            listViewItemControl.IsSelected = !listViewItemControl.IsSelected;

            DoMouseClickOnListViewFolders(listViewItemControl);

            LastSelectedIndex = listView.ItemContainerGenerator.IndexFromContainer(listViewItemControl);
        }
    }

    /// <summary>
    /// Removes ▶ prefixes. ListViewClearBackGround takes precedence over the argument; the argument
    /// is used only when that field is null, and nothing happens when both are null.
    /// </summary>
    private void ClearLVItemsBackgroundColors(ListView optionalListView)
    {
        if (ListViewClearBackGround == null)
        {
            if (optionalListView == null)
                return;
        }
        else
            optionalListView = ListViewClearBackGround;

        foreach (ListViewItem li in optionalListView.Items)
        {
            // Highlighting is stored only as the prefix on Content; restoring sets Content back to
            // the form the list shows: the folder's name, or a photo's folder name and name.
            if (li.Content.ToString().StartsWith(FolderHighLighter))
            {
                if(optionalListView == LV)
                {
                    Folder folderInfo = (Folder)li.Tag;
                    li.Content = folderInfo.Name;
                }
                else
                {
                    Photo photoInfo = (Photo)li.Tag;
                    li.Content = photoInfo.FolderName + " " + photoInfo.Name;
                }
           }
        }
    }

    /// <summary>
    /// Adds a folder's photos (select true) or removes all photos whose Path equals the folder's
    /// (select false). It keeps the previous selection when it survives and falls back to the first
    /// row when it does not. Both branches renumber so DisplayIndex matches the row.
    /// </summary>
    private void FillLvPhotos(Folder folder, bool select)
    {
        bool currentPhotoMatch = false;

        Photo currentPhoto = new Photo();
        ListViewItem selectedPhotoItem = (ListViewItem)LVPhotos.SelectedItem;
        if (selectedPhotoItem != null)
            currentPhoto = (Photo)selectedPhotoItem.Tag;

        if (select)// items added
        {
            // Appended photos continue the numbering. Example: with 4 rows, a folder of 3 photos
            // gets indices 4, 5 and 6. ShuffleIndex is set too, so unshuffling keeps them at the
            // end.
            int itemIndex = LVPhotos.Items.Count;  //new rnd index in shuffle length range

            foreach (Photo photo in folder.Photos)
            {
                ListViewItem li = new ListViewItem();
                photo.ShuffleIndex = itemIndex;
                photo.DisplayIndex = itemIndex;
                li.Tag = photo;
                li.Content = photo.FolderName + " " + photo.Name;
                LVPhotos.Items.Add(li);

                itemIndex++;
            }
        }
        else //items removed
        {
            // Removal copies the rows, clears the list and re-adds the survivors. Survivors get
            // ShuffleIndex equal to their new row, so the order shown at that point becomes the
            // unshuffled order.
            List<ListViewItem> listviewItems = new List<ListViewItem>();

            foreach (ListViewItem li in LVPhotos.Items)
            {
                listviewItems.Add(li);
            }

            LVPhotos.Items.Clear();

            int displayIndex = 0;
            foreach (ListViewItem li in listviewItems)
            {
                Photo mp = (Photo)li.Tag;
                if (mp.Path != folder.Path)
                {
                    mp.ShuffleIndex = displayIndex;
                    mp.DisplayIndex = displayIndex;
                    li.Tag = mp;
                    li.Content = mp.FolderName + " " + mp.Name;
                    LVPhotos.Items.Add(li);

                    // The previously selected photo is found again by FullName and reselected.
                    if(mp.FullName == currentPhoto.FullName)
                    {
                        ScrollToMiddleOfPhotos(li);
                        li.IsSelected = true;
                    }


                    displayIndex++;
                }
                else
                {
                    if (mp.FullName == currentPhoto.FullName)
                        currentPhotoMatch = true;
                }
            }
        }

        if (LVPhotos.Items.Count == 0)
            return;

        // Items.Count is never 0 here because of the return above, so this reduces to "nothing was
        // selected, or the selected photo was removed". Example: a photo was selected and its
        // folder was removed, so selectedPhotoItem != null and currentPhotoMatch == true, and the
        // first photo becomes current.
        if (!((LVPhotos.Items.Count == 0 || (selectedPhotoItem != null)) && (LVPhotos.Items.Count == 0 || currentPhotoMatch == false)))
        {
            // NextPhoto(0) selects the row at the old CurrentPhoto's DisplayIndex (row 0 when that
            // index is now past the end). The next line then puts the selection on the first row
            // in either case.
            NextPhoto(0);
            LVPhotos.SelectedItem = LVPhotos.Items[0];
            ListviewHelper.ScrollListView(LVPhotos, 0);
            selectedPhotoItem = (ListViewItem)LVPhotos.SelectedItem;
            currentPhoto = (Photo)selectedPhotoItem.Tag;
        }

        // Either the photo that stayed selected or the first row.
        CurrentPhoto = currentPhoto;
    }

    /// <summary>
    /// Moves the selection prevNext rows from CurrentPhoto's DisplayIndex, wrapping at both ends.
    /// Example: 5 rows, index 4 plus 1 gives 0, and index 0 minus 1 gives 4. This relies on
    /// DisplayIndex being the row position.
    /// </summary>
    private void NextPhoto(int prevNext)
    {
        if (LVPhotos.Items.Count == 0)
            return;

        if (this.CurrentPhoto == null)
            return;

        int selectItem = this.CurrentPhoto.DisplayIndex;

        selectItem += prevNext;
        if (selectItem < 0)
            selectItem = LVPhotos.Items.Count - 1;

        if (selectItem > LVPhotos.Items.Count - 1)
            selectItem = 0;

        LVPhotos.SelectedItem = LVPhotos.Items[selectItem];
        ListViewItem li = (ListViewItem)LVPhotos.SelectedItem;

        if (li == null)
            return;

        CurrentPhoto = (Photo)li.Tag;
        ScrollToMiddleOfPhotos(li);
    }

    /// <summary>
    /// The event is not marked handled, so the ListView still selects the row; this only records it
    /// as CurrentPhoto.
    /// </summary>
    private void LVPhotos_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        ListViewItem li = ListviewHelper.GetListViewItem(LVPhotos, e.OriginalSource);
        if (li == null)
            return;

        CurrentPhoto = (Photo)li.Tag;
    }

    /// <summary>
    /// The playlist is saved before the timer stops and the watcher is disposed, so the saved state
    /// matches the window as last shown.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        SaveSettings();
        folderSearchTimer.Stop();
        CurrentFolderWatcher.Dispose();
    }

    /// <summary>
    /// Passes the current ShufflePhotos setting. ShuffleLVPhotos flips the setting afterwards, so
    /// the button alternates between shuffling and restoring.
    /// </summary>
    private void btnShuffle_Click(object sender, RoutedEventArgs e)
    {
        ShuffleLVPhotos(Settings.Default.ShufflePhotos);
    }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// With shuffle true, the rows are reordered through RandomGenerator's index sequence. With
    /// shuffle false, they are sorted back by ShuffleIndex. Only DisplayIndex is rewritten, so
    /// ShuffleIndex keeps the unshuffled order. Example: A, B, C with ShuffleIndex 0, 1, 2 shuffled
    /// to C, A, B get DisplayIndex 0, 1, 2, and restoring sorts them back to A, B, C.
    /// </summary>
    private void ShuffleLVPhotos(bool shuffle)
    {
        RandomGenerator rg = new RandomGenerator(LVPhotos.Items.Count);

        List<Photo> listPhotos = new List<Photo>();  //backup lvItems
        foreach (ListViewItem li in LVPhotos.Items)
        {
            listPhotos.Add((Photo)li.Tag);
        }

        if (!shuffle)
            listPhotos = listPhotos.OrderBy(o => o.ShuffleIndex).ToList();

        Photo currentPhoto = new Photo();
        ListViewItem selectedPhotoItem = (ListViewItem)LVPhotos.SelectedItem;
        if (selectedPhotoItem != null)
            currentPhoto = (Photo)selectedPhotoItem.Tag;

        LVPhotos.Items.Clear();

        for (int i = 0; i < listPhotos.Count; i++)   //restore lvItems
        {
            // The first Count elements of RandomNumber are used as indices into listPhotos, which
            // is in the current row order.
            Photo photo;
            if (shuffle)
                photo = listPhotos[rg.RandomNumber.ElementAt(i)];
            else
                photo = listPhotos[i];
            photo.DisplayIndex = i;

            ListViewItem li = new ListViewItem();
            li.Tag = photo;
            li.Content = photo.FolderName + " " + photo.Name;
            LVPhotos.Items.Add(li);

            // The selected photo is matched by FullName. Rows are new ListViewItems, so selection
            // is not carried over otherwise.
            if (photo.FullName == currentPhoto.FullName)
                li.IsSelected = true;
        }

        ListViewItem selectedListViewItem = (ListViewItem)LVPhotos.SelectedItem;
        ScrollToMiddleOfPhotos(selectedListViewItem);

        Settings.Default.ShufflePhotos = !Settings.Default.ShufflePhotos;
    }

    /// <summary>
    /// Publishes the playlist to the slide show through static ObjectHelper lists: file names and
    /// display indices in row order, plus the start index. It then shows the slide show modally
    /// and, once it closes, selects the photo it ended on. Nothing happens for an empty list.
    /// </summary>
    private void ShowSlideShow()
    {
        List<Photo> listPhotos = new List<Photo>();

        foreach (ListViewItem li in LVPhotos.Items)
        {
            Photo photo = (Photo)li.Tag;
            listPhotos.Add(photo);
        }

        if (listPhotos.Count != 0)
        {
            List<string> photoFilenames = listPhotos.Select(c => c.FullName).ToList<string>();
            List<int> displayIndices = listPhotos.Select(c => c.DisplayIndex).ToList<int>();

            PhotoFrameSample.ObjectHelper.Photos.Clear();
            PhotoFrameSample.ObjectHelper.DisplayIndices.Clear();
            PhotoFrameSample.ObjectHelper.Photos.AddRange(photoFilenames);
            PhotoFrameSample.ObjectHelper.DisplayIndices.AddRange(displayIndices);

            ListViewItem selectedPhotoLi = (ListViewItem)LVPhotos.SelectedItem;
            Photo selectedPhoto;
            if (selectedPhotoLi != null)
            {
                selectedPhoto = (Photo)selectedPhotoLi.Tag;
                PhotoFrameSample.ObjectHelper.CurrentDisplayIndex = selectedPhoto.DisplayIndex;
            }
            else
                PhotoFrameSample.ObjectHelper.CurrentDisplayIndex = 0;

            PhotoFrameSample.ObjectHelper.ShowMusicInfo = false;

            PhotoFrameSample.SlideShowWindow slideShowWindow = new PhotoFrameSample.SlideShowWindow(this);
            // ShowDialog blocks until the slide show closes, so CurrentDisplayIndex read
            // afterwards is the index the slide show left.
            slideShowWindow.ShowDialog();

            SetNewDisplayIndexAfterSlideShow();                
        }
    }

    private void SetNewDisplayIndexAfterSlideShow()  //scroll matching foundPhoto to middle
    {
        // CurrentDisplayIndex is used directly as a row position, which holds because DisplayIndex
        // matches the row.
        LVPhotos.SelectedItem = LVPhotos.Items[PhotoFrameSample.ObjectHelper.CurrentDisplayIndex];
        ListViewItem li = (ListViewItem)LVPhotos.SelectedItem;
        if (li == null)
            return;

        CurrentPhoto = (Photo)li.Tag;
        ScrollToMiddleOfPhotos(li);
    }

    private void btnSlideShow_Click(object sender, RoutedEventArgs e)
    {
        ShowSlideShow();
    }

    /// <summary>
    /// Scrolls to the selected photo and lists its folder's parent in LV, with the folder marked by
    /// the ▶ prefix. Example: for "C:\Users\Pics\2020", the Up handler lists "C:\Users\Pics" and
    /// marks "2020". Starting the counter and FocusButtonPressed make the timer remove the mark
    /// later.
    /// </summary>
    private void btnFocus_Click(object sender, RoutedEventArgs e)
    {
        if (LVPhotos.SelectedItem != null)
        {
            ListViewItem li = (ListViewItem)LVPhotos.SelectedItem;
            ScrollToMiddleOfPhotos(li);

            Photo photo = (Photo)li.Tag;
            Folder.CurrentPhotoPath = photo.Path;

            // Counts backslashes. "C:\Users" has one, so the parent is the drive root "C:\" and its
            // list is built here. Deeper paths go through the Up handler instead.
            if (Folder.CurrentPhotoPath.Length - Folder.CurrentPhotoPath.Replace("\\", "").Length == 1)  //traverse up 1 folder if the path holds a single backslash e.g. "C:\Users"
            {
                Folder.CurrentPhotoPath = Folder.CurrentPhotoPath.Substring(0, Folder.CurrentPhotoPath.LastIndexOf("\\") + 1);
                List<Folder> folders2 = FileHelper.GetPhotoFolders(Folder.CurrentPhotoPath, Settings.Default.SortPhotoFolders, false);
                FillLv(folders2);
            }
            else //build whole tree
                btnFolderUp_Click(new object(), MouseHelper.MouseClickEvent());

            // The folder row is found by its plain name in Content, then given the ▶ prefix.
            foreach (ListViewItem liFolder in LV.Items)
            {
                if (liFolder.Content.ToString() == photo.FolderName)
                {
                    Folder folderInfo = (Folder)liFolder.Tag;
                    liFolder.Content = FolderHighLighter + folderInfo.Name;

                    LV.ScrollIntoView(liFolder);

                    ListViewClearBackGround = LV;
                    FolderSearchTimerTel = 0;

                    FocusButtonPressed = true;

                    break;
                }
            }
        }
    }

    private void btnClearList_Click(object sender, RoutedEventArgs e)
    {
        ClearLvPhotos();
    }

    /// <summary>
    /// Runs every 250 ms on the UI thread. It sends focus to the search box while the mouse is over
    /// either list, so typing searches that list. It counts down highlight removal and relists LV
    /// after watcher events.
    /// </summary>
    protected void folderSearchTimer_Tick(object sender, EventArgs e)
    {
        if (LV.IsMouseOver)
        {
            ListViewMouseOver = LV;
            txtSearch.Focus();    //not optimal, could be in the way
        }
        else if (LVPhotos.IsMouseOver)
        {
            ListViewMouseOver = LVPhotos;
            txtSearch.Focus();
        }
        else
        {
            // Focus is cleared only on the tick the mouse leaves a list, not on every tick.
            if (ListViewMouseOver != null)
                Keyboard.ClearFocus();

            ListViewMouseOver = null;
        }

        //If folder not or nearly found, start search timer to clear txtSearch
        if (FolderSearchTimerTel != -1)
        {
            FolderSearchTimerTel++;
        }

        // Reached 7 ticks after the last search or Focus press. The text, border and caret are
        // reset, and marks in ListViewClearBackGround are removed.
        if (FolderSearchTimerTel == 7)
        {
            FolderSearchTimerTel = -1;

            if (LvPhotosAdded)
            {
                if (ListViewClearBackGround != null)
                    ClearLVItemsBackgroundColors(ListViewClearBackGround);
                    LvPhotosAdded = false;
            }
            else if (ListViewClearBackGround != null)
                ClearLVItemsBackgroundColors(ListViewClearBackGround);

            txtSearch.Text = "";
            txtSearch.BorderThickness = new Thickness(0.0);
            txtSearch.CaretBrush = Brushes.Transparent;

            // After the Focus button, LV is also cleaned, but only while the mouse is not over it,
            // so a mark the user is looking at stays.
            if (FocusButtonPressed)
            {
                if(ListViewMouseOver != LV)
                    ClearLVItemsBackgroundColors(LV);

                FocusButtonPressed = false;
            }
        }

        // update folder if CurrentFolderChanged. The flag is reset before the refresh, so a burst
        // of watcher events within 250 ms causes a single refresh and a later event is kept.
        if(CurrentFolderChanged)
        {
            CurrentFolderChanged = false;
            List<Folder> folders = FileHelper.GetPhotoFolders(Folder.CurrentPhotoPath, Settings.Default.SortPhotoFolders, false);
            FillLv(folders);
        }
    }

    private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
    {
        HighlightFoundFolder(txtSearch.Text);
    }

    /// <summary>
    /// Marks the first item in the searched list whose Content starts with the trimmed text (case
    /// ignored), or else the first that contains it, and scrolls to it. Example: with "Holiday
    /// Beach", "hol" matches by prefix and "bea" by substring. Calls with triggeredByUser false
    /// always search LV.
    /// </summary>
    private void HighlightFoundFolder(string text, bool triggeredByUser = true)
    {
        // Reset on every call, including empty text, so the clear-down restarts after each
        // keystroke.
        FolderSearchTimerTel = 0;
        if (text == "")
            return;

        // Typed text shows the search box border and caret. Text passed from code skips that and
        // searches LV.
        if (triggeredByUser)
        {
            if (ListViewMouseOver == null)
                return;

            txtSearch.BorderThickness = new Thickness(1);
            txtSearch.CaretBrush = Brushes.White;
        }
        else
            ListViewMouseOver = LV;

        // Resets background and border on every row before marking.
        foreach (ListViewItem li in ListViewMouseOver.Items)
        {
            if (li.Background != Brushes.Transparent)
                li.Background = Brushes.Transparent;

            if (li.BorderThickness.Left.ToString() != "0.0")
            {
                li.BorderBrush = Brushes.Transparent; 
                li.BorderThickness = new Thickness(0);
            }
        }

        bool found = false;
        foreach (ListViewItem li in ListViewMouseOver.Items)
        {
            // Photo rows show "FolderName Name", so matching includes the folder name, while the
            // mark shows only the photo's name.
            if (li.Content.ToString().ToUpper().StartsWith(text.Trim().ToUpper()) && text.Trim() != "")
            {
                if (ListViewMouseOver == LV)
                {
                    Folder folderInfo = (Folder)li.Tag;
                    li.Content = FolderHighLighter + folderInfo.Name;
                }
                else
                {
                    Photo photoInfo = (Photo)li.Tag;
                    li.Content = FolderHighLighter + photoInfo.Name;
                }

                ListViewMouseOver.ScrollIntoView(li);

                ListViewClearBackGround = ListViewMouseOver;

                found = true;
                break;
            }
        }

        if (!found)  //match substrings
        {
            // Removes earlier marks before the substring pass, so at most one item carries the
            // prefix afterwards.
            ClearLVItemsBackgroundColors(ListViewMouseOver);

            foreach (ListViewItem li in ListViewMouseOver.Items) 
            {
                if (li.Content.ToString().ToUpper().Contains(text.Trim().ToUpper()) && text.Trim() != "")
                {
                    if (ListViewMouseOver == LV)
                    {
                        Folder folderInfo = (Folder)li.Tag;
                        li.Content = FolderHighLighter + folderInfo.Name;
                    }
                    else
                    {
                        Photo photoInfo = (Photo)li.Tag;
                        li.Content = FolderHighLighter + photoInfo.Name;
                    }

                    ListViewMouseOver.ScrollIntoView(li);

                    ListViewClearBackGround = ListViewMouseOver;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Opens SearchWindow modally, passing the playlist and the selected row through static Folder
    /// members. The result is applied as an add or a remove. The window reopens as long as the
    /// search window sets Folder.StayInSearchWindow.
    /// </summary>
    private void btnSearch_Click(object sender, RoutedEventArgs e)
    {
        Folder.StayInSearchWindow = false;

        do
        {
            SearchWindow searchWindow = new SearchWindow(this);
            Folder.SearchMusicFilesTruePhotosFalse = false;

            PlayList playList = new PlayList();
            List<Photo> photos = new List<Photo>();
            foreach (ListViewItem li in LVPhotos.Items)
            {
                Photo photo = (Photo)li.Tag;
                photos.Add(photo);
            }

            // PlayListName is static, so it is set on the type, not on the playlist instance.
            PlayList.PlayListName = "Folder.SearchPlayList";
            playList.Photos = photos;
            Folder.SearchPlayList = playList;

            if (LVPhotos.SelectedItem != null)
                Folder.SearchListItemIndex = LVPhotos.SelectedIndex;
            else
                Folder.SearchListItemIndex = -1;

            // The timer is off while the dialog is open, so ticks do not move focus or relist LV
            // underneath it.
            folderSearchTimer.IsEnabled = false;  //stop initiating screen height change by mediaelement if searchwindow opens
            searchWindow.ShowDialog();
            folderSearchTimer.IsEnabled = true;

            if (Folder.SearchAction == Folder.SearchActions.AddToPlayList)
                FillLvPhotosFromSearchResults(Folder.SearchPlayList);
            else if (Folder.SearchAction == Folder.SearchActions.RemoveFromPlayList)
                RemoveLvPhotosFromSearchResults(Folder.SearchPlayList);
        } while (Folder.StayInSearchWindow);
    }

    /// <summary>
    /// Removes every row whose FullName occurs in Folder.SearchPlayList, renumbers the survivors
    /// and reselects the previous photo if it survives. LV is then relisted, so FillLv re-marks
    /// folders from the remaining photos.
    /// </summary>
    private void RemoveLvPhotosFromSearchResults(PlayList playList)
    {
         #region picture playlist

        bool currentPhotoMatch = false;

        Photo currentPhoto = new Photo();
        ListViewItem selectedPhotoItem = (ListViewItem)LVPhotos.SelectedItem;
        if (selectedPhotoItem != null)
            currentPhoto = (Photo)selectedPhotoItem.Tag;

        List<ListViewItem> listviewItems = new List<ListViewItem>();

        foreach (ListViewItem li in LVPhotos.Items)
        {
            listviewItems.Add(li);
        }

        LVPhotos.Items.Clear();

        int displayIndex = 0;
        foreach (ListViewItem li in listviewItems)
        {
            Photo photo = (Photo)li.Tag;

            // Matching is by FullName, so all rows of a photo listed twice are removed.
            Photo unwantedPhoto = Folder.SearchPlayList.Photos.Find(r => r.FullName == photo.FullName);
            if (unwantedPhoto == null)
            {
                photo.ShuffleIndex = displayIndex;
                photo.DisplayIndex = displayIndex;
                li.Tag = photo;
                li.Content = photo.FolderName + " " + photo.Name;
                LVPhotos.Items.Add(li);

                if (photo.FullName == currentPhoto.FullName)
                {
                    LVPhotos.ScrollIntoView(li);
                    li.IsSelected = true;
                }


                displayIndex++;
            }
            else
            {
                if (photo.FullName == currentPhoto.FullName)
                    currentPhotoMatch = true;
            }
        }

        // When nothing remains, only LV is relisted and the method returns; the hint text is not
        // changed here.
        if (LVPhotos.Items.Count == 0)
        {
            List<Folder> folders = FileHelper.GetPhotoFolders(Folder.CurrentPhotoPath, Settings.Default.SortPhotoFolders, false);
            FillLv(folders);
            return;
        }

        // Same condition as in FillLvPhotos. The first row is selected when nothing was selected
        // or the selected photo was removed.
        if (!((LVPhotos.Items.Count == 0 || (selectedPhotoItem != null)) && (LVPhotos.Items.Count == 0 || currentPhotoMatch == false)))
        {
            if (LVPhotos.Items.Count != 0)
                LVPhotos.SelectedIndex = 0;
         }
        #endregion

        List<Folder> foldersR = FileHelper.GetPhotoFolders(Folder.CurrentPhotoPath, Settings.Default.SortPhotoFolders, false);
        FillLv(foldersR);
    }

    /// <summary>
    /// Appends photos whose files exist to the end of LVPhotos, continuing the numbering, and marks
    /// their folders in LV. It selects the first row if none is selected and updates the hint text.
    /// Photos already in the list are added again.
    /// </summary>
    private void FillLvPhotosFromSearchResults(PlayList playList)
    {
        if (playList == null)
            return;

        int index = LVPhotos.Items.Count;
        // Reads Folder.SearchPlayList. Both callers set it before the call and pass the same
        // object as playList.
        foreach (Photo photo in Folder.SearchPlayList.Photos)
        {
            if (System.IO.File.Exists(photo.FullName))
            {
                ListViewItem li = new ListViewItem();
                photo.ShuffleIndex = index;
                photo.DisplayIndex = index;
                li.Tag = photo;
                li.Content = photo.FolderName + " " + photo.Name;
                LVPhotos.Items.Add(li);

                //mark folders
                foreach (ListViewItem li2 in LV.Items)
                {
                    Folder folder = (Folder)li2.Tag;
                    if (folder.Path == photo.Path)
                    {
                        if (!li2.IsSelected)
                            li2.IsSelected = true;
                        break;
                    }
                }

                index++;
            }
        }

        ListViewItem selectedPhoto = (ListViewItem)LVPhotos.SelectedItem;
        if (selectedPhoto == null)
        {
            if (LVPhotos.Items.Count != 0)
            {
                LVPhotos.SelectedIndex = 0;
                selectedPhoto = (ListViewItem)LVPhotos.SelectedItem;
            }
        }

        if (LVPhotos.Items.Count != 0)
            txtPhotos.Visibility = Visibility.Hidden;
        else
            txtPhotos.Visibility = Visibility.Visible;

    }

    /// <summary>
    /// Int32.MaxValue as the initial show delay keeps tooltips from appearing. The button named
    /// "btnHelp" is skipped, so its own tooltip keeps the delay it already has.
    /// </summary>
    private void ToggleToolTips(bool show)
    {
        int showDelay = Int32.MaxValue; //i.e never

        if (show)
            showDelay = 500; //half a sec

        foreach (Button button in ListviewHelper.FindVisualChildren<Button>(this))
        {
            if(button.Name != "btnHelp")
                ToolTipService.SetInitialShowDelay(button, showDelay);
        }

        foreach (ListView listView in ListviewHelper.FindVisualChildren<ListView>(this))
        {
            ToolTipService.SetInitialShowDelay(listView, showDelay);
        }
    }

    private void btnHelp_Click_1(object sender, RoutedEventArgs e)
    {
        // Each press flips tooltips on or off; they start off from Window_Loaded.
        ShowToolTip = !ShowToolTip;
        ToggleToolTips(ShowToolTip);
    }

    private void btnAll_Click(object sender, RoutedEventArgs e)
    {
        SelectAllFolders();
    }

    private void btnAll_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        SelectAllFolders(true);
        e.Handled = true;
    }   

    /// <summary>
    /// Selects every leaf folder with photos when at most half of LV is selected, and deselects
    /// them otherwise; forceDeselectAll always deselects. Example: 10 folders with 5 selected
    /// selects all, while 6 selected deselects all. Photos are added or removed through
    /// FillLvPhotos.
    /// </summary>
    private void SelectAllFolders(bool forceDeselectAll = false)
    {
        bool selectAll = false;
        if (!(LV.SelectedItems.Count * 2 > LV.Items.Count))
            selectAll = true;

        if (forceDeselectAll)
            selectAll = false;
      
        ListViewItem currentlySelectedListViewItem = (ListViewItem)LVPhotos.SelectedItem;

        List<Folder> folders = new List<Folder>();
        List<Folder> selectedFolders = new List<Folder>();

        foreach (ListViewItem li in LV.Items)
        {
            Folder folder = (Folder)li.Tag;
            folders.Add(folder);  //backup lvItems
            if (li.IsSelected)
                selectedFolders.Add(folder);
        }

        // LV is rebuilt with new items, so folders with sub folders, and leaf folders without
        // photos, end up unselected.
        LV.Items.Clear();

        //restore lvItems
        foreach (Folder folder in folders)
        {
            ListViewItem li = new ListViewItem();
            li.Tag = folder;
            li.Content = folder.Name;
            LV.Items.Add(li);
            
            // Only folders without sub folders are read and toggled.
            if (FileHelper.CountFoldersInFolder(folder.Path) == 0)
            {
                FileHelper.FillPhotos(folder);
                if (folder.Photos != null)
                {
                    if (folder.Photos.Count != 0)
                    {
                        li.IsSelected = selectAll;
                        // The photos of a folder that was already selected are listed already.
                        if (!(selectAll && selectedFolders.Contains(folder)))
                            FillLvPhotos(folder, selectAll);
                    }
                }
            }
        }

        // Keeps the previously selected photo selected when there was one, or else the first row,
        // and scrolls it into view.
        if (LVPhotos.Items.Count != 0)
        {
            ListViewItem photoListViewItem;
            if (currentlySelectedListViewItem == null)
                photoListViewItem = (ListViewItem)LVPhotos.Items[0];
            else
                photoListViewItem = currentlySelectedListViewItem;

            photoListViewItem.IsSelected = true;
            LVPhotos.ScrollIntoView(photoListViewItem);
        }
    }

    /// <summary>
    /// With the path "\", the Up handler sees a root: it lists "\" with isRoot true and searches
    /// for empty text, so nothing is marked.
    /// </summary>
    private void btnHome_Click(object sender, RoutedEventArgs e)
    {
        Folder.CurrentPhotoPath = "\\";
        btnFolderUp_Click(new object(), MouseHelper.MouseClickEvent());
    }

    /// <summary>
    /// Any other drag keeps the effect WPF set.
    /// </summary>
    private void LVPhotos_DragEnter(object sender, DragEventArgs e)
    {
        // For drags that carry no files, and for drags that start from the list itself, the effect
        // is set to None.
        if ((!e.Data.GetDataPresent(DataFormats.FileDrop)) || (sender == e.Source))
            e.Effects = DragDropEffects.None;
    }

    /// <summary>
    /// Builds a playlist from dropped image files and from the files found in dropped folders. It
    /// keeps only names whose extension is in the ImageExtensions setting, then appends them
    /// through FillLvPhotosFromSearchResults.
    /// </summary>
    private void LVPhotos_Drop(object sender, DragEventArgs e)
    {
        //retrieve dragdrop filename(s)
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            String[] fileNames = (String[])e.Data.GetData(DataFormats.FileDrop, true);  //(dir+) filenames as strings

            PlayList playList = new PlayList();
            PlayList.PlayListName = "Folder.WindowsExplorerPlayList";
            List<Photo> photos = new List<Photo>();

            foreach (string fileName in fileNames) // Loop through the array of strings.
            {
                if (System.IO.File.Exists(fileName)) //file is dropped
                {
                    if (fileName.Contains("."))
                    {
                        // Example: "C:\a\b.JPG" gives "*.JPG", which matches a "*.jpg" entry
                        // because both sides are lowercased. Names without a dot are skipped.
                        string extensionSearch = "*" + fileName.Substring(fileName.LastIndexOf("."));

                        string[] imageExtensions = PlanReader.Properties.Settings.Default.ImageExtensions.Split(';');

                        foreach (string extension in imageExtensions)
                        {
                            if (extension.ToLower() == extensionSearch.ToLower())
                            {
                                System.IO.FileInfo foundExtraFile = new System.IO.FileInfo(fileName);

                                Photo photo = new Photo();
                                photo.Name = foundExtraFile.Name;
                                // Name drops the extension. FolderName is the parent folder's own
                                // name, used in the row text.
                                photo.Name = photo.Name.Substring(0, photo.Name.LastIndexOf("."));
                                photo.Path = foundExtraFile.DirectoryName;
                                photo.FullName = foundExtraFile.FullName;
                                photo.FolderName = foundExtraFile.Directory.Name;
                                photos.Add(photo);
                                break;
                            }
                        }
                    }
                }
                else if (System.IO.Directory.Exists(fileName)) // directory is dropped
                {
                    // FileHelper.Files is a shared list filled by GetFiles. Clearing it first
                    // keeps results from earlier folders out of this one.
                    FileHelper.Files.Clear(); //string Files cleared!
                    FileHelper.GetFiles(fileName);

                    foreach (System.IO.FileInfo foundExtraFile in FileHelper.Files)
                    {
                        if (!foundExtraFile.Name.Contains("."))
                            continue;

                        string extensionSearch = "*" + foundExtraFile.Name.Substring(foundExtraFile.Name.LastIndexOf("."));

                        string[] imageExtensions = PlanReader.Properties.Settings.Default.ImageExtensions.Split(';');

                        foreach (string extension in imageExtensions)
                        {
                            if (extension.ToLower() == extensionSearch.ToLower())
                            {
                                Photo photo = new Photo();
                                photo.Name = foundExtraFile.Name;
                                photo.Name = photo.Name.Substring(0, photo.Name.LastIndexOf("."));
                                photo.Path = foundExtraFile.DirectoryName;
                                photo.FullName = foundExtraFile.FullName;
                                photo.FolderName = foundExtraFile.Directory.Name;
                                photos.Add(photo);
                                break;
                            }
                        }
                    }
                }
            }

            // Handed over through Folder.SearchPlayList, which FillLvPhotosFromSearchResults
            // reads.
            playList.Photos = photos;
            Folder.SearchPlayList = playList;

            FillLvPhotosFromSearchResults(Folder.SearchPlayList);

        }
    }
    #endregion Methods 
}
}
