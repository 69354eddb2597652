/*
 * Checks PlayerHelper against generated silent WAV files. The tests cover how a duration becomes
 * text, and the play, pause, resume and stop states together with the position in seconds.
 */
using System.IO;
using PlanReader;
using Xunit;

public class PlaybackTests
{
    [Fact]
    public void DurationOfAFileIsItsLength()
    {
        string folder = TestFiles.NewFolder();
        string file = TestFiles.Wav(folder, "track.wav", 65);
        // First confirms that TagLib reads the made file as 65 seconds, so a later failure points
        // at PlayerHelper.
        Assert.Equal(65, TagLib.File.Create(file).Properties.Duration.TotalSeconds);

        // 65 seconds is written as whole minutes and seconds, 01:05. A file that doesn't exist
        // gives "".
        Assert.Equal("01:05", PlayerHelper.GetDurationOfMediaFile(file));
        Assert.Equal("", PlayerHelper.GetDurationOfMediaFile(Path.Combine(folder, "gone.mp3")));
    }

    [Fact]
    public void PlayPauseResumeStopAndTheEnd()
    {
        PlayerHelper player = new PlayerHelper();
        player.File = TestFiles.Wav(TestFiles.NewFolder(), "track.wav", 3);

        player.Play();
        Assert.True(player.IsPlaying);
        Assert.Equal(3, player.TotalSeconds());

        player.Pause();
        Assert.True(player.IsPaused);
        Assert.False(player.IsPlaying);

        // Only the last second, and not its very end, is the end of the track.
        player.SetPositionSeconds(2.5);
        // With 3 seconds in total, 2.5 lies in the last second, 1 lies before it, and 3 is its
        // very end.
        Assert.True(PlayerHelper.MediaEnded());
        player.SetPositionSeconds(1);
        Assert.False(PlayerHelper.MediaEnded());
        player.SetPositionSeconds(3);
        Assert.False(PlayerHelper.MediaEnded());

        player.Resume();
        Assert.True(player.IsPlaying);
        Assert.False(player.IsPaused);

        player.Stop();
        Assert.False(player.IsPlaying);
        // After Stop the position is back at 0.
        Assert.Equal(0, player.GetPositionSeconds());
    }
}
