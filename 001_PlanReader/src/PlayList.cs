/*
 * Holds one playlist's name, stream URL, music and photo lists, playback position and optional
 * timer schedule. The schedule is kept in TimerPlayListWhen as a semicolon-separated string of
 * three-letter lowercase day codes or an "hour" entry. TimerPlayListIsToday and
 * TimerPlayListIsEachHour read that string for scheduling checks, and the Formatted properties
 * turn it into crossed display cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlanReader
{
    public class PlayList
    {
        /// <summary>
        /// These static fields belong to the class rather than to any instance, so all playlists
        /// share one set, and setting Name or IsTimerPlayList on an instance never changes them.
        /// </summary>
        public static string PlayListName;
        public static string PlayListUrl;
        public static bool PlayListIsTimerPlayList;
        public static DateTime PlayListTimerPlayListFrom;
        public static DateTime PlayListTimerPlayListTo;
        public static string PlayListTimerPlayListWhen;

        private string name;
        private string url;
        /// <summary>
        /// Both lists start empty, so a new playlist has no null collections; the setters store
        /// whatever reference they are given, including null.
        /// </summary>
        private List<MusicFile> musicFiles = new List<MusicFile>();
        private List<Photo> photos = new List<Photo>();
        private int currentIndex;
        private bool isTimerPlayList;
        private DateTime timerPlayListStart;
        private DateTime timerPlayListEnd;
        private string timerPlayListWhen;
        private double position;
        private bool originalListViewIndexBeforeScheduling;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Url
        {
            get { return this.url; }
            set { this.url = value; }
        }


        public List<MusicFile> MusicFiles
        {
            get { return this.musicFiles; }
            set { this.musicFiles = value; }
        }

        public List<Photo> Photos
        {
            get { return this.photos; }
            set { this.photos = value; }
        }

        public int CurrentIndex
        {
            get { return this.currentIndex; }
            set { this.currentIndex = value; }
        }

        public bool IsTimerPlayList
        {
            get { return this.isTimerPlayList; }
            set { this.isTimerPlayList = value; }
        }

        public string NameFormatted
        {
            get { return " " + Name; }
        }

        public DateTime TimerPlayListStart
        {
            get { return this.timerPlayListStart; }
            set { this.timerPlayListStart = value; }
        }

        public DateTime TimerPlayListEnd
        {
            get { return this.timerPlayListEnd; }
            set { this.timerPlayListEnd = value; }
        }


        public string TimerPlayListWhen
        {
            get { return this.timerPlayListWhen; }
            set { this.timerPlayListWhen = value; }
        }

        /// <summary>
        /// Splits the schedule on ';' and needs one entry to equal today's code exactly. With
        /// "mon;wed" on a Wednesday, GetMyDayOfWeek gives "wed" and the result is true, but "Wed"
        /// or " wed" would not match. Throws if TimerPlayListWhen is null.
        /// </summary>
        public  bool TimerPlayListIsToday()
        {
            bool returnValue = false;
            List<string> whenDayList = TimerPlayListWhen.Split(';').ToList();
            string result = whenDayList.FirstOrDefault(s => s == GetMyDayOfWeek());
            if (result != null) returnValue = true;
            return returnValue;
        }

        /// <summary>
        /// This check is case-sensitive and looks only at the start: "hour;mon" is true and
        /// "mon;hour" is false, although PlayListHourFormatted marks both.
        /// </summary>
        public bool TimerPlayListIsEachHour()
        {
            return TimerPlayListWhen.StartsWith("hour");
        }

        /// <summary>
        /// Uses local time and the English enum name, lowercased and cut to three letters, so
        /// Thursday becomes "thu".
        /// </summary>
        public string GetMyDayOfWeek()
        {
            string day = DateTime.Now.DayOfWeek.ToString().ToLower();
            day = day.Substring(0, 3);
            return day;
        }

        public double Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        public string TimerPlayListStartFormatted
        {
            // Uses 24-hour time with a leading space; playlists without a timer get an empty cell.
            get { if (IsTimerPlayList) return timerPlayListStart.ToString(" HH:mm:ss"); else return ""; }
        }

        public string TimerPlayListEndFormatted
        {
            get { if (IsTimerPlayList) return timerPlayListEnd.ToString(" HH:mm:ss"); else return ""; }
        }

        public string PlayListHourFormatted
        {
            // Unlike the two check methods, these columns lowercase the schedule and match
            // anywhere in it. The && skips the schedule for untimed playlists, so a null
            // TimerPlayListWhen throws only when the playlist is timed.
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("hour")) return "   ✕"; else return ""; }
        }

        public string PlayListMonFormatted
        {
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("mon")) return "  ✕"; else return ""; }
        }

        public string PlayListTueFormatted
        {
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("tue")) return "  ✕"; else return ""; }
        }

        public string PlayListWedFormatted
        {
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("wed")) return "  ✕"; else return ""; }
        }

        public string PlayListThuFormatted
        {
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("thu")) return "  ✕"; else return ""; }
        }

        public string PlayListFriFormatted
        {
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("fri")) return "  ✕"; else return ""; }
        }

        public string PlayListSatFormatted
        {
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("sat")) return "  ✕"; else return ""; }
        }

        public string PlayListSunFormatted
        {
            get { if (IsTimerPlayList && TimerPlayListWhen.ToLower().Contains("sun")) return "  ✕"; else return ""; }
        }

        public string IsStreamingPlayListFormatted
        {
            // Only an exact empty string counts as no stream; a null Url is not equal to "" and so
            // also shows the mark.
            get { if (Url == "") return ""; else return "  ✕"; }
        }

        public string IsTimerPlayListFormatted
        {
            get { if (IsTimerPlayList) return "  ✕"; else return ""; }
        }

        public bool OriginalListViewIndexBeforeScheduling
        {
            get { return this.originalListViewIndexBeforeScheduling; }
            set { this.originalListViewIndexBeforeScheduling = value; }
        }
    }
}
