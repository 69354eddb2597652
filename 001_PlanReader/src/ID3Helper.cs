using System.Collections.Generic;
using System.Windows.Media.Imaging;
using WMPLib;
using System.IO;

namespace PlanReader
{
    class ID3Helper
    {
        internal static string GetArtist(MusicFile musicFile)
        {

            // A null FolderName sends back the entry's own Name in place of tag data, and no file
            // access is tried.
            if (musicFile.FolderName == null)
            {
                return musicFile.Name;
            }

            try
            {
                if (!System.IO.File.Exists(musicFile.FullName))
                    return "";
                TagLib.File tagFile = TagLib.File.Create(musicFile.FullName);
                // When no performer is tagged, the containing folder name is used as the artist.
                if (tagFile.Tag.FirstPerformer == null)
                    return musicFile.FolderName;
                return tagFile.Tag.FirstPerformer;
            }
            catch
            {
                return musicFile.Name;
            }
        }

        internal static string GetTitle(MusicFile musicFile)
        {
            if (musicFile.FolderName == null)
            {
                // When there is no folder, the full name is used as the title. The same value is
                // returned after an exception, while a file with no title tag gives the short
                // Name.
                return musicFile.FullName;
            }

            try
            {
                if (!System.IO.File.Exists(musicFile.FullName))
                    return "";
                TagLib.File tagFile = TagLib.File.Create(musicFile.FullName);
                if (tagFile.Tag.Title == null)
                    return musicFile.Name;
                return tagFile.Tag.Title;
            }
            catch
            {
                return musicFile.FullName;
            }
        }

        internal static string GetCopyRight(MusicFile musicFile)
        {
            if (musicFile.FolderName == null)
            {
                return "";
            }

            // There is no existence check and no try block here, so a missing or unreadable file
            // is not turned into "" as it is in the other methods.
            TagLib.File tagFile = TagLib.File.Create(musicFile.FullName);
            if (tagFile.Tag.Copyright == null)
                return "";
            return tagFile.Tag.Copyright;
        }
        internal static string GetAlbumAndYear(MusicFile musicFile)
        {
            if (musicFile.FolderName == null)
            {
                return "Streaming MP3 playlist";
            }

            try
            {
                if (!System.IO.File.Exists(musicFile.FullName))
                    return "";
                TagLib.File tagFile = TagLib.File.Create(musicFile.FullName);
                string albumAndYear = "";
                if (tagFile.Tag.Album == null)
                    albumAndYear = musicFile.FolderName;
                else
                    albumAndYear=tagFile.Tag.Album;
                // A Year of 0 means no year is tagged, so no suffix is added. For example, album
                // "Live" with Year 1999 gives "Live (1999)", and the same album with Year 0 gives
                // "Live".
                if (tagFile.Tag.Year != 0)
                    albumAndYear = albumAndYear + " (" + tagFile.Tag.Year.ToString() + ")";
                return albumAndYear;
            }
            catch
            {
                return "";
            }

        }

        internal static List<BitmapImage> GetImages(MusicFile musicFile)
        {
            if (musicFile.FolderName == null)
            {
                return new List<BitmapImage>();
            }

            try
            {
                if (!System.IO.File.Exists(musicFile.FullName))
                    return new List<BitmapImage>();

                TagLib.File tagFile = TagLib.File.Create(musicFile.FullName);
                if (tagFile.Tag.Pictures.Length == 0)
                    return new List<BitmapImage>();

                var lbi = new List<BitmapImage>();
                // Each embedded picture's bytes are wrapped in their own MemoryStream and decoded
                // into a BitmapImage. If any picture fails, the catch drops the images already
                // decoded and returns an empty list.
                foreach (TagLib.IPicture pic in tagFile.Tag.Pictures)
                {
                    MemoryStream ms = new MemoryStream(pic.Data.Data);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);

                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = ms;
                    bi.EndInit();

                    lbi.Add(bi);
                }
                return lbi;
            }
            catch
            {
                return new List<BitmapImage>();
            }
        }
    }
}
