/*
 * Checks that playlists survive XmlHelper's serialize and deserialize as a list, with their timer
 * fields, music files and photos. It also checks that an empty setting string reads back as no
 * playlists.
 */
using System;
using System.Collections.Generic;
using PlanReader;
using Xunit;

public class PlayListStorageTests
{
    [Fact]
    public void PlayListsRoundTripThroughXmlHelper()
    {
        PlayList playList = new PlayList();
        playList.Name = "Evening";
        playList.Url = "";
        playList.CurrentIndex = 1;
        playList.IsTimerPlayList = true;
        playList.TimerPlayListStart = new DateTime(2026, 1, 1, 18, 30, 0);
        playList.TimerPlayListEnd = new DateTime(2026, 1, 1, 19, 0, 0);
        playList.TimerPlayListWhen = "mon;fri";
        playList.MusicFiles.Add(new MusicFile { Name = "a", Path = "/m", FolderName = "m", FullName = "/m/a.mp3" });
        playList.MusicFiles.Add(new MusicFile { Name = "b", Path = "/m", FolderName = "m", FullName = "/m/b.mp3" });
        playList.Photos.Add(new Photo { Name = "p", Path = "/f", FolderName = "f", FullName = "/f/p.jpg", DisplayIndex = 3 });

        // The list is written as List<PlayList> and read back by naming its element PlayList. The
        // second playlist sets only Name, to show that its lists come back empty rather than null
        // or shared.
        string xml = XmlHelper.SerializeObjectList<List<PlayList>>(new List<PlayList> { playList, new PlayList { Name = "Plain" } });
        List<PlayList> read = XmlHelper.DeserializeObjectList<PlayList>(xml, "PlayList");

        Assert.Equal(2, read.Count);
        PlayList back = read[0];
        Assert.Equal("Evening", back.Name);
        Assert.Equal(1, back.CurrentIndex);
        Assert.True(back.IsTimerPlayList);
        // The DateTime values compare equal after the round trip.
        Assert.Equal(playList.TimerPlayListStart, back.TimerPlayListStart);
        Assert.Equal(playList.TimerPlayListEnd, back.TimerPlayListEnd);
        Assert.Equal("mon;fri", back.TimerPlayListWhen);
        // The music files keep their order, with a before b.
        Assert.Equal(new[] { "/m/a.mp3", "/m/b.mp3" }, back.MusicFiles.ConvertAll(m => m.FullName));
        Assert.Equal("m", back.MusicFiles[1].FolderName);
        Assert.Equal("/f/p.jpg", back.Photos[0].FullName);
        Assert.Equal(3, back.Photos[0].DisplayIndex);
        Assert.Equal("Plain", read[1].Name);
        Assert.Empty(read[1].MusicFiles);
    }

    [Fact]
    public void EmptySettingGivesNoPlayLists()
    {
        // An empty string gives an empty list instead of an exception.
        Assert.Empty(XmlHelper.DeserializeObjectList<PlayList>("", "PlayList"));
    }
}
