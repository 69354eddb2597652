using System;
using System.IO;

/// <summary>
/// Makes the files that the tests read in a temp folder of their own.
/// </summary>
static class TestFiles
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "PlanReaderTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// A silent 8 kHz mono WAV of the given length.
    /// </summary>
    public static string Wav(string folder, string name, int seconds = 3)
    {
        string file = Path.Combine(folder, name);
        int size = 8000 * seconds;
        using (BinaryWriter w = new BinaryWriter(File.Create(file)))
        {
            w.Write("RIFF"u8.ToArray()); w.Write(36 + size); w.Write("WAVE"u8.ToArray());
            w.Write("fmt "u8.ToArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write("data"u8.ToArray()); w.Write(size); w.Write(new byte[size]);
        }
        return file;
    }

    /// <summary>
    /// The markers of a 1x1 JPEG, enough for TagLib to read and write its EXIF.
    /// </summary>
    public static string Jpeg(string folder, string name)
    {
        string file = Path.Combine(folder, name);
        File.WriteAllBytes(file, new byte[] {
            0xFF, 0xD8,
            0xFF, 0xC0, 0, 11, 8, 0, 1, 0, 1, 1, 1, 0x11, 0,
            0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0, 0x00,
            0xFF, 0xD9 });
        return file;
    }
}
