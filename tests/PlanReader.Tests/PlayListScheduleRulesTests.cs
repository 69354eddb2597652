/*
 * Checks PlayList's schedule rules and grid columns. TimerPlayListWhen is a semicolon list of
 * "hour" and day tags, and it decides whether the list plays today and whether it plays each hour.
 * The Formatted properties show timer values only while IsTimerPlayList is true.
 */
using System;
using System.Linq;
using PlanReader;
using Xunit;

public class PlayListScheduleRulesTests
{
    private static readonly string[] Days = { "mon", "tue", "wed", "thu", "fri", "sat", "sun" };

    [Fact]
    public void TodayIsFoundOnlyAmongTheWhenDays()
    {
        PlayList playList = new PlayList();
        // Today comes from GetMyDayOfWeek, so the test builds its lists around whatever day it
        // runs on.
        string today = playList.GetMyDayOfWeek();
        Assert.Contains(today, Days);

        playList.TimerPlayListWhen = "hour;" + today;
        Assert.True(playList.TimerPlayListIsToday());

        // All six other days are set, yet there is still no match for today.
        playList.TimerPlayListWhen = string.Join(";", Days.Where(d => d != today));
        Assert.False(playList.TimerPlayListIsToday());
    }

    [Fact]
    public void EachHourOnlyWhenWhenStartsWithHour()
    {
        PlayList playList = new PlayList();
        playList.TimerPlayListWhen = "hour;mon";
        Assert.True(playList.TimerPlayListIsEachHour());

        // "hour" counts only as the first tag. Here it comes second, so it is ignored.
        playList.TimerPlayListWhen = "mon;hour";
        Assert.False(playList.TimerPlayListIsEachHour());
    }

    [Fact]
    public void ColumnsShowTheTimerOfATimerPlayListOnly()
    {
        PlayList playList = new PlayList();
        playList.IsTimerPlayList = true;
        playList.TimerPlayListWhen = "hour;mon;sun";
        playList.TimerPlayListStart = new DateTime(2026, 1, 1, 8, 30, 5);
        playList.TimerPlayListEnd = new DateTime(2026, 1, 1, 17, 0, 0);

        // The marks are padded text: two spaces before the mark in most columns, and three in the
        // hour column. Start and end get one leading space and the HH:mm:ss time.
        Assert.Equal("  ✕", playList.IsTimerPlayListFormatted);
        Assert.Equal(" 08:30:05", playList.TimerPlayListStartFormatted);
        Assert.Equal(" 17:00:00", playList.TimerPlayListEndFormatted);
        Assert.Equal("   ✕", playList.PlayListHourFormatted);
        Assert.Equal("  ✕", playList.PlayListMonFormatted);
        Assert.Equal("", playList.PlayListTueFormatted);
        Assert.Equal("  ✕", playList.PlayListSunFormatted);

        // Turning the timer off blanks every timer column, even though the times and days are
        // still set.
        playList.IsTimerPlayList = false;
        Assert.Equal("", playList.IsTimerPlayListFormatted);
        Assert.Equal("", playList.TimerPlayListStartFormatted);
        Assert.Equal("", playList.TimerPlayListEndFormatted);
        Assert.Equal("", playList.PlayListHourFormatted);
        Assert.Equal("", playList.PlayListMonFormatted);
        Assert.Equal("", playList.PlayListSunFormatted);
    }

    [Fact]
    public void StreamingColumnMarksAUrl()
    {
        PlayList playList = new PlayList();
        playList.Url = "";
        Assert.Equal("", playList.IsStreamingPlayListFormatted);

        // A non-empty Url is enough to mark the streaming column.
        playList.Url = "http://localhost/stream.mp3";
        Assert.Equal("  ✕", playList.IsStreamingPlayListFormatted);
    }
}
