/*
 * Checks the text that ID3Helper gives for a track. A tagged file gives its tags, and an untagged
 * file falls back to FolderName and Name. A missing file gives empty strings. A streaming entry
 * with no FolderName gives its Name, its URL and a fixed album text.
 */
using System.IO;
using PlanReader;
using Xunit;

public class TagsTests
{
    /// <summary>
    /// Name and FolderName differ, so each fallback shows which of the two it took.
    /// </summary>
    private static MusicFile Track(string fullName)
    {
        MusicFile musicFile = new MusicFile();
        musicFile.Name = "track";
        musicFile.FolderName = "Folder";
        musicFile.FullName = fullName;
        return musicFile;
    }

    [Fact]
    public void TaggedFileGivesItsTags()
    {
        // The default three-second silent WAV has its tags written by TagLib before ID3Helper
        // reads them.
        string file = TestFiles.Wav(TestFiles.NewFolder(), "track.wav");
        TagLib.File tagFile = TagLib.File.Create(file);
        tagFile.Tag.Performers = new[] { "Artist" };
        tagFile.Tag.Title = "Title";
        tagFile.Tag.Album = "Album";
        tagFile.Tag.Year = 1999;
        tagFile.Tag.Copyright = "Copyright";
        tagFile.Save();

        MusicFile musicFile = Track(file);
        Assert.Equal("Artist", ID3Helper.GetArtist(musicFile));
        Assert.Equal("Title", ID3Helper.GetTitle(musicFile));
        // Album and year are joined as "Album (1999)".
        Assert.Equal("Album (1999)", ID3Helper.GetAlbumAndYear(musicFile));
        Assert.Equal("Copyright", ID3Helper.GetCopyRight(musicFile));
    }

    [Fact]
    public void UntaggedFileFallsBackToFolderAndName()
    {
        MusicFile musicFile = Track(TestFiles.Wav(TestFiles.NewFolder(), "track.wav"));
        Assert.Equal("Folder", ID3Helper.GetArtist(musicFile));
        Assert.Equal("track", ID3Helper.GetTitle(musicFile));
        // With no tags, the folder name stands alone in the album field, without a year.
        Assert.Equal("Folder", ID3Helper.GetAlbumAndYear(musicFile));
        Assert.Equal("", ID3Helper.GetCopyRight(musicFile));
    }

    [Fact]
    public void MissingFileGivesEmptyTags()
    {
        // gone.mp3 is never created, so every tag is empty even though Name and FolderName are
        // set.
        MusicFile musicFile = Track(Path.Combine(TestFiles.NewFolder(), "gone.mp3"));
        Assert.Equal("", ID3Helper.GetArtist(musicFile));
        Assert.Equal("", ID3Helper.GetTitle(musicFile));
        Assert.Equal("", ID3Helper.GetAlbumAndYear(musicFile));
    }

    [Fact]
    public void StreamingEntryShowsItsNameAndUrl()
    {
        MusicFile musicFile = Track("http://localhost/stream.mp3");
        // With FolderName null and an http FullName, Name moves to the artist field and the URL to
        // the title.
        musicFile.FolderName = null;
        Assert.Equal("track", ID3Helper.GetArtist(musicFile));
        Assert.Equal("http://localhost/stream.mp3", ID3Helper.GetTitle(musicFile));
        Assert.Equal("Streaming MP3 playlist", ID3Helper.GetAlbumAndYear(musicFile));
        Assert.Equal("", ID3Helper.GetCopyRight(musicFile));
    }
}
