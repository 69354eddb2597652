/*
 * Edits the timer playlist settings that live in static PlayList fields. Window_Loaded copies the
 * fields into the controls, and btnOk_Click reads them back and sets Accepted before it calls
 * Close. Close raises Closing, so Window_Closing sees Accepted already true. The days are kept as
 * a semicolon-joined list of check box tags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PlanReader
{
    /// <summary>
    /// Edits the static PlayList fields. OK writes them back; Cancel or the close box sets
    /// PlayListName to "", which the caller takes as cancel.
    /// </summary>
    public partial class PlayListWindow : Window
    {
        private bool Accepted = false;

        public PlayListWindow()
        {
            InitializeComponent();
        }

        public PlayListWindow(Window owner)
            : this()
        {
            this.Owner = owner;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtName.Text = PlayList.PlayListName;
            txtUrl.Text = PlayList.PlayListUrl;
            chkIsTimerPlayList.IsChecked = PlayList.PlayListIsTimerPlayList;
            txtFrom.Text = PlayList.PlayListTimerPlayListFrom.ToString("HH:mm:ss");
            txtTo.Text = PlayList.PlayListTimerPlayListTo.ToString("HH:mm:ss");

            // A null string counts as empty. Splitting "" gives one empty entry, which checks only
            // a box whose Tag is "". For example, "hour;mon" checks the boxes tagged hour and mon.
            List<string> when = (PlayList.PlayListTimerPlayListWhen ?? "").Split(';').ToList();
            // The foreach casts each child of pnlWhen to CheckBox, so the panel must hold nothing
            // else or the loop throws.
            foreach (CheckBox checkBox in pnlWhen.Children)
                checkBox.IsChecked = when.Contains((string)checkBox.Tag);

            txtName.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            PlayList.PlayListName = txtName.Text;
            PlayList.PlayListUrl = txtUrl.Text;
            PlayList.PlayListIsTimerPlayList = chkIsTimerPlayList.IsChecked == true;
            // A time that doesn't parse keeps the field's previous value instead of failing the
            // dialog.
            PlayList.PlayListTimerPlayListFrom = ReadTime(txtFrom.Text, PlayList.PlayListTimerPlayListFrom);
            PlayList.PlayListTimerPlayListTo = ReadTime(txtTo.Text, PlayList.PlayListTimerPlayListTo);

            // "hour" is the first check box, so it comes first, as TimerPlayListIsEachHour reads it.
            List<string> when = new List<string>();
            foreach (CheckBox checkBox in pnlWhen.Children)
                if (checkBox.IsChecked == true)
                    when.Add((string)checkBox.Tag);
            // The tags are joined in panel order, and no checked box gives an empty string.
            PlayList.PlayListTimerPlayListWhen = string.Join(";", when);

            Accepted = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!Accepted)
                PlayList.PlayListName = "";
        }

        /// <summary>
        /// Only an exact 24-hour HH:mm:ss is accepted after trimming. For example, " 08:30:05 "
        /// parses, but "8:30" returns oldValue. Because only a time is given, the parsed value
        /// takes the current date.
        /// </summary>
        private static DateTime ReadTime(string text, DateTime oldValue)
        {
            DateTime time;
            if (DateTime.TryParseExact(text.Trim(), "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                return time;
            return oldValue;
        }
    }
}
