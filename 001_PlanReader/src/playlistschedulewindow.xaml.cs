/*
 * Shows Folder.ScheduledPlayLists in the DataGrid DG and lets the user edit and reorder the
 * entries. Cell text is not bound: FillDGPlayLists writes each formatted PlayList property
 * straight into cells that GetCell fetches through GetRow and GetVisualChild, so the grid's item
 * order must match the Folder list's order. Editing passes values to PlayListWindow and back
 * through static PlayList fields. On closing, the grid's order is written back to
 * Folder.ScheduledPlayLists.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PlanReader
{
    /// <summary>
    /// Interaction logic for PlayListScheduleWindow.xaml
    /// </summary>
    public partial class PlayListScheduleWindow : Window
    {
        /// <summary>
        /// Tracks whether tooltips are on. It starts false to match the ToggleToolTips(false) call
        /// in Window_Loaded, and each help click flips it.
        /// </summary>
        private bool ShowToolTip = false;
        #region public
        public PlayListScheduleWindow()
        {
            InitializeComponent();
        }
        public PlayListScheduleWindow(Window owner)
            : this()
        {
            this.Owner = owner;
        }
        #endregion

        #region Private
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ToggleToolTips(false);

            FillDGPlayLists();


            // An index of -1 means there is no saved selection. Any other value must be a valid
            // index into ScheduledPlayLists.
            if (Folder.ScheduledPlayListCurrentListViewIndex != -1)
                DG.SelectedItem = Folder.ScheduledPlayLists[Folder.ScheduledPlayListCurrentListViewIndex];
        }
        /// <summary>
        /// An index of -1 clears the grid, then re-adds and fills every playlist. Any other index
        /// only rewrites the cells of that one row, whose item is already in the grid. For example,
        /// index 3 runs the loop for i = 3 alone.
        /// </summary>
        private void FillDGPlayLists(int index = -1)
        {
            int start = 0;
            int end = Folder.ScheduledPlayLists.Count;

            if (index != -1)
            {
                start = index;
                end = index + 1;
            }
            else
                DG.Items.Clear();

            for (int i = start; i < end; i++)
            {
                DataGridCell c;
                PlayList p = Folder.ScheduledPlayLists[i];
                if (index == -1)
                    DG.Items.Add(p);

                // Cell indexes 0 to 12 must follow the order of DG's columns.
                c = GetCell(i, 0);
                c.Content = p.NameFormatted;

                c = GetCell(i, 1);
                c.Content = p.IsStreamingPlayListFormatted;

                c = GetCell(i, 2);
                c.Content = p.IsTimerPlayListFormatted;

                c = GetCell(i, 3);
                c.Content = p.TimerPlayListStartFormatted;

                c = GetCell(i, 4);
                c.Content = p.TimerPlayListEndFormatted;


                c = GetCell(i, 5);
                c.Content = p.PlayListHourFormatted;

                c = GetCell(i, 6);
                c.Content = p.PlayListMonFormatted;

                c = GetCell(i, 7);
                c.Content = p.PlayListTueFormatted;

                c = GetCell(i, 8);
                c.Content = p.PlayListWedFormatted;

                c = GetCell(i, 9);
                c.Content = p.PlayListThuFormatted;

                c = GetCell(i, 10);
                c.Content = p.PlayListFriFormatted;

                c = GetCell(i, 11);
                c.Content = p.PlayListSatFormatted;

                c = GetCell(i, 12);
                c.Content = p.PlayListSunFormatted;

            }
        }
        private void ToggleToolTips(bool show)
        {
            // An initial delay of Int32.MaxValue milliseconds means the tooltips practically never
            // open. Turning them on sets the delay to 500 ms.
            int aDelay = Int32.MaxValue;
            if (show)
                aDelay = 500;

            foreach (Button b in ListviewHelper.FindVisualChildren<Button>(this))
            {
                // btnHelp is skipped, so its tooltip keeps its own delay whatever the toggle
                // state.
                if (b.Name != "btnHelp")
                    ToolTipService.SetInitialShowDelay(b, aDelay);
            }

            foreach (DataGrid l in ListviewHelper.FindVisualChildren<DataGrid>(this))
            {
                ToolTipService.SetInitialShowDelay(l, aDelay);
            }
        }
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            ShowToolTip = !ShowToolTip;
            ToggleToolTips(ShowToolTip);
        }
        private void btnEditPlayList_Click(object sender, RoutedEventArgs e)
        {
            EditPlayListItem();
        }
        private void EditPlayListItem()
        {
            if (DG.Items.Count == 0)
                return;
            // Copies the selected playlist into the static PlayList fields that PlayListWindow
            // reads and writes. A null Url is passed as "".
            PlayList p = (PlayList)DG.SelectedItem;
            if (p == null)
                return;
            int current = DG.SelectedIndex;
            PlayList.PlayListName = p.Name;
            if (p.Url != null)
                PlayList.PlayListUrl = p.Url;
            else
                PlayList.PlayListUrl = "";
            PlayList.PlayListIsTimerPlayList = p.IsTimerPlayList;
            PlayList.PlayListTimerPlayListFrom = p.TimerPlayListStart;
            PlayList.PlayListTimerPlayListTo = p.TimerPlayListEnd;
            PlayList.PlayListTimerPlayListWhen = p.TimerPlayListWhen;

            PlayListWindow wpl = new PlayListWindow(this);
            wpl.ShowDialog();
            // An empty PlayListName after the dialog leaves the playlist unchanged. Otherwise
            // every field is copied back and only this row is refreshed.
            if (PlayList.PlayListName != "")
            {
                p.Name = PlayList.PlayListName;
                p.Url = PlayList.PlayListUrl;
                p.IsTimerPlayList = PlayList.PlayListIsTimerPlayList;
                p.TimerPlayListStart = PlayList.PlayListTimerPlayListFrom;
                p.TimerPlayListEnd = PlayList.PlayListTimerPlayListTo;
                p.TimerPlayListWhen = PlayList.PlayListTimerPlayListWhen;
                FillDGPlayLists(current);
            }
        }
        /// <summary>
        /// Returns null when the row container cannot be produced. A cell container that is still
        /// missing is retried once after its column is scrolled into view.
        /// </summary>
        public DataGridCell GetCell(int row, int column)
        {
            DataGridRow rowContainer = GetRow(row);

            if (rowContainer != null)
            {
                DataGridCellsPresenter cellPresenter = GetVisualChild<DataGridCellsPresenter>(rowContainer);

                // try to get the cell but it may possibly be virtualized
                DataGridCell cell = (DataGridCell)cellPresenter.ItemContainerGenerator.ContainerFromIndex(column);
                if (cell == null)
                {
                    // now try to bring into view and retreive the cell
                    DG.ScrollIntoView(rowContainer.Item, DG.Columns[column]);
                    cell = (DataGridCell)cellPresenter.ItemContainerGenerator.ContainerFromIndex(column);
                }
                return cell;
            }

            return null;
        }

        /// <summary>
        /// Gets the DataGridRow for the row index
        /// </summary>
        public DataGridRow GetRow(int index)
        {
            // Rows outside the view may have no container yet. The layout is updated and the item
            // is scrolled into view before the second lookup.
            DataGridRow row = (DataGridRow)DG.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // may be virtualized, bring into view and try again
                DG.UpdateLayout();
                DG.ScrollIntoView(DG.Items[index]);
                row = (DataGridRow)DG.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        /// <summary>
        /// Searches the visual tree depth first and returns the first descendant of type childItem.
        /// It returns null when there is none.
        /// </summary>
        public static childItem GetVisualChild<childItem>(Visual parent) where childItem : Visual
        {
            childItem child = default(childItem);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as childItem;
                if (child == null)
                {
                    child = GetVisualChild<childItem>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }


        private void DG_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EditPlayListItem();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void MovePlayListItemUpDown(int upDown)
        {
            if (DG.SelectedItem == null)
                return;
            PlayList p = (PlayList)DG.SelectedItem;
            int current = DG.SelectedIndex;

            DG.Items.RemoveAt(current);

            // After removal, positions run from 0 to Count, and both ends are valid insert points,
            // wrapping past either end. For example, with 3 items, moving index 0 up gives -1,
            // which becomes Count 2, so the item goes to the end. Moving index 2 down gives 3 > 2,
            // which becomes 0.
            current += upDown;
            if (current < 0)
                current = DG.Items.Count;
            else if (current > DG.Items.Count)
                current = 0;


            DG.Items.Insert(current, p);

            // Folder.ScheduledPlayLists is rebuilt in the grid's new order, because
            // FillDGPlayLists reads the playlist for row current from that list.
            Folder.ScheduledPlayLists.Clear();
            foreach (PlayList p2 in DG.Items)
                Folder.ScheduledPlayLists.Add(p2);


            // Only the cells of the row at the moved item's new position are filled again.
            FillDGPlayLists(current);

            DG.SelectedItem = p;
            DG.ScrollIntoView(p);
        }
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            MovePlayListItemUpDown(-1);
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            MovePlayListItemUpDown(1);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Replaces the Folder list with a new list in the grid's current order, so reordering
            // is kept however the window is closed.
            Folder.ScheduledPlayLists = DG.Items.Cast<PlayList>().ToList();
        }
        #endregion
    }
}
