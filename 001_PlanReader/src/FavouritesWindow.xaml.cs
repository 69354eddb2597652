/*
 * Lets the user pick one of the given playlists for a single music file. Clicking a playlist adds
 * the file to it, and the remove button takes the file out. Either way the chosen playlist is left
 * in Folder.FavPlayList before the window closes. Loading clears that field first, so closing
 * through Cancel leaves it null. The chosen playlist's name gets its list position and the
 * $TEMPFAVPLAYLIST$ marker put in front of it, so the position travels with the playlist.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PlanReader
{
    public partial class FavouritesWindow : Window
    {
        private int SelectedIndex;
        List<PlayList> PlayLists = new List<PlayList>();
        MusicFile FavMusicFile = new MusicFile();

        public FavouritesWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list is the caller's own, not a copy, and a selectedIndex of -1 means no playlist is
        /// preselected.
        /// </summary>
        public FavouritesWindow(Window owner, MusicFile musicFile, int selectedIndex, List<PlayList> playLists)
            : this()
        {
            this.Owner = owner;
            FavMusicFile = musicFile;
            PlayLists = playLists;
            SelectedIndex = selectedIndex;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Folder.FavPlayList = null;
            FillLvPlayLists();
        }

        private void FillLvPlayLists()
        {
            LVPlayList.Items.Clear();

            ListViewItem li;

            foreach (PlayList plyLst in PlayLists)
            {
                li = new ListViewItem();
                li.Tag = plyLst;
                li.Content = plyLst.Name;
                LVPlayList.Items.Add(li);
            }

            if (SelectedIndex != -1)
                LVPlayList.SelectedIndex = SelectedIndex;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AddSong(ListViewItem li)
        {
            LVPlayList.SelectedItem = li;

            PlayList plyLst = (PlayList)li.Tag;

            // Because li was just selected, SelectedItems[0] is that item, so the prefix is its
            // position: the third playlist, "Rock", becomes "2$TEMPFAVPLAYLIST$Rock".
            plyLst.Name = LVPlayList.Items.IndexOf(LVPlayList.SelectedItems[0]).ToString() + "$TEMPFAVPLAYLIST$" + plyLst.Name;

            bool songAlreadyExists = false;

            // Matching on FullName keeps a second pick of the same playlist from adding the file
            // twice.
            foreach (MusicFile musicFile in plyLst.MusicFiles)
            {
                if (musicFile.FullName == this.FavMusicFile.FullName)
                {
                    songAlreadyExists = true;
                    break;
                }
            }

            if (!songAlreadyExists)
                plyLst.MusicFiles.Add(this.FavMusicFile);

            Folder.FavPlayList = plyLst;

            this.Close();
        }

        private void btnRemovePlayList_Click(object sender, RoutedEventArgs e)
        {
            RemoveSong();
        }

        /// <summary>
        /// With nothing selected and no preselection, a new one-file playlist at position -1 is
        /// handed back instead; with nothing selected but a preselected index, Folder.FavPlayList
        /// stays null; the window closes in every case.
        /// </summary>
        private void RemoveSong()
        {
            if (LVPlayList.SelectedItem != null)
            {
                ListViewItem li = (ListViewItem)LVPlayList.SelectedItem;
                PlayList plyLst = (PlayList)li.Tag;

                plyLst.Name = LVPlayList.Items.IndexOf(LVPlayList.SelectedItems[0]).ToString() + "$TEMPFAVPLAYLIST$" + plyLst.Name;

                // Only the first entry with a matching FullName is removed, and the break ends the
                // loop right after the list is changed.
                foreach (MusicFile musicFile in plyLst.MusicFiles)
                {
                    if (musicFile.FullName == this.FavMusicFile.FullName)
                    {
                        plyLst.MusicFiles.Remove(musicFile);
                        break;
                    }
                }

                Folder.FavPlayList = plyLst;
            }
            else if (SelectedIndex == -1)
            {
                PlayList plyLst = new PlayList();
                plyLst.Name = "-1$TEMPFAVPLAYLIST$Unselected Playlist";
                plyLst.MusicFiles.Add(this.FavMusicFile);
                Folder.FavPlayList = plyLst;
            }

            this.Close();
        }

        private void LVPlayList_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DependencyObject d = (DependencyObject)e.OriginalSource;

            // Climbs from the clicked element up to the list view, so a click on an item's text or
            // border still reaches its ListViewItem; a click on empty list space finds none and
            // does nothing.
            while (d != null && d != LVPlayList)
            {
                if (d.GetType() == typeof(ListViewItem))
                {
                    ListViewItem li = (ListViewItem)d;
                    AddSong(li);
                }
                d = VisualTreeHelper.GetParent(d);
            }
        }
    }
}
