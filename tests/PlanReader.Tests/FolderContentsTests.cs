/*
 * Checks FileHelper's folder scanning against real files made in a fresh temp folder. The tests
 * cover which extensions count as music or photos, what names and paths the entries carry, and how
 * a missing folder fails. They also cover how subfolders are counted and how the recycle bin
 * operation struct is laid out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PlanReader;
using Xunit;

public class FolderContentsTests
{
    private static Folder MixedFolder()
    {
        string path = TestFiles.NewFolder();
        // Each file holds one byte, which is enough for it to exist. The names mix three music,
        // three image and one text extension. "three.part.wav" checks that only the last extension
        // is cut from the name.
        foreach (string name in new[] { "one.mp3", "two.wma", "three.part.wav", "notes.txt", "a.jpg", "b.png", "c.gif" })
            File.WriteAllBytes(Path.Combine(path, name), new byte[1]);
        Folder folder = new Folder();
        folder.Name = "Mixed";
        folder.Path = path;
        return folder;
    }

    [Fact]
    public void FillMusicFilesTakesTheMusicExtensions()
    {
        Folder folder = MixedFolder();
        FileHelper.FillMusicFiles(folder);

        // The names are sorted before comparing, so the order that FillMusicFiles produces is not
        // tested.
        Assert.Equal(new[] { "one", "three.part", "two" }, folder.MusicFiles.Select(m => m.Name).OrderBy(n => n));
        MusicFile wav = folder.MusicFiles.Single(m => m.Name == "three.part");
        Assert.Equal(folder.Path, wav.Path);
        // FullName is the folder path joined with the whole file name. FolderName comes from
        // folder.Name, not from the path.
        Assert.Equal(Path.Combine(folder.Path, "three.part.wav"), wav.FullName);
        Assert.Equal("Mixed", wav.FolderName);
    }

    [Fact]
    public void FillPhotosAndGetPhotosTakeTheImageExtensions()
    {
        Folder folder = MixedFolder();
        FileHelper.FillPhotos(folder);

        Assert.Equal(new[] { "a", "b", "c" }, folder.Photos.Select(p => p.Name).OrderBy(n => n));
        Photo photo = folder.Photos.Single(p => p.Name == "b");
        Assert.Equal(Path.Combine(folder.Path, "b.png"), photo.FullName);
        Assert.Equal(folder.Path, photo.Path);
        Assert.Equal("Mixed", photo.FolderName);

        // GetPhotos returns full paths, and the test compares them by file name only.
        Assert.Equal(new[] { "a.jpg", "b.png", "c.gif" }, FileHelper.GetPhotos(folder.Path).Select(Path.GetFileName).OrderBy(n => n));
    }

    [Fact]
    public void MissingFolderIsAccessDeniedAndKeepsTheLists()
    {
        Folder folder = new Folder();
        folder.Path = Path.Combine(TestFiles.NewFolder(), "gone");
        List<MusicFile> musicFiles = new List<MusicFile> { new MusicFile() };
        List<Photo> photos = new List<Photo> { new Photo() };
        folder.MusicFiles = musicFiles;
        folder.Photos = photos;

        // For a missing folder, both fill methods throw a plain Exception with this message. The
        // lists assigned before the call are still the very same objects afterwards.
        Assert.Equal("access denied", Assert.Throws<Exception>(() => FileHelper.FillMusicFiles(folder)).Message);
        Assert.Equal("access denied", Assert.Throws<Exception>(() => FileHelper.FillPhotos(folder)).Message);
        Assert.Same(musicFiles, folder.MusicFiles);
        Assert.Same(photos, folder.Photos);
    }

    [Fact]
    public void CountFoldersInFolder()
    {
        string path = TestFiles.NewFolder();
        Directory.CreateDirectory(Path.Combine(path, "x"));
        Directory.CreateDirectory(Path.Combine(path, "y"));

        // Two subfolders count as 2, a null path gives 0, and a path that doesn't exist gives -1.
        Assert.Equal(2, FileHelper.CountFoldersInFolder(path));
        Assert.Equal(0, FileHelper.CountFoldersInFolder(null));
        Assert.Equal(-1, FileHelper.CountFoldersInFolder(Path.Combine(path, "gone")));
    }

    [Fact]
    public void RecycleBinOperationHasTheShellsLayout()
    {
        // The shell's own layout in a 64-bit process: natural alignment, no packing.
        Assert.Equal(32, (int)Marshal.OffsetOf<FileHelper.SHFILEOPSTRUCT>("fFlags"));
        Assert.Equal(40, (int)Marshal.OffsetOf<FileHelper.SHFILEOPSTRUCT>("hNameMappings"));
        // Checking two offsets and the total size catches padding that shifts fields in the middle
        // or at the end.
        Assert.Equal(56, Marshal.SizeOf<FileHelper.SHFILEOPSTRUCT>());
    }
}
