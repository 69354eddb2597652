/*
 * Static helpers for browsing the disk in the UI: they list subfolders or fall back to special
 * folders and drives, fill Folder objects with music and image files matched by
 * semicolon-separated extension patterns from Settings, and send files to the Recycle Bin through
 * the Windows shell. GetFolders and GetPhotoFolders rely on GetDirectories returning null for a
 * missing path as the cue to show GetDrives instead, and record the browsed path in Folder's
 * static CurrentPath or CurrentPhotoPath. GetFiles walks a tree recursively into the shared static
 * Files list, pumping the WPF dispatcher between folders so the window stays responsive and Escape
 * can stop the scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Configuration;
using System.Reflection;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using TagLib;
using System.Windows;
using System.Windows.Threading;
using System.Threading;

namespace PlanReader
{
    public class FileHelper
    {
        /// <summary>
        /// Folder holding the running assembly, not the process working directory.
        /// </summary>
        public static string ApplicationPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        public static List<string> Photos = new List<string>();

        /// <summary>
        /// SHFileOperation takes the struct by reference, so its field layout must match the native
        /// SHFILEOPSTRUCT exactly.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        static extern int SHFileOperation(ref SHFILEOPSTRUCT FileOp);

        /// <summary>
        /// Shell operation code for delete; with FOF_ALLOWUNDO the shell moves the item to the
        /// Recycle Bin instead of erasing it.
        /// </summary>
        const int FO_DELETE = 3;
        const int FOF_ALLOWUNDO = 0x40;
        /// <summary>
        /// Suppresses the shell's "are you sure" prompt.
        /// </summary>
        const int FOF_NOCONFIRMATION = 0x0010;
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            /// <summary>
            /// The native field is a 32-bit UINT.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int wFunc;
            public string pFrom;
            public string pTo;
            public short fFlags;
            /// <summary>
            /// Marshalled as a 4-byte Win32 BOOL rather than a 1-byte bool.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        /// <summary>
        /// Returns null, not an empty list, when the path does not exist; callers treat null as the
        /// signal to show drives instead.
        /// </summary>
        private static List<Folder> GetDirectories(string startPath)
        {
            List<Folder> _Folders = new List<Folder>();
            string fullStartPath = "";
            if (Directory.Exists(startPath))
                fullStartPath = startPath;
            else
            {
                return null;
            }

            DirectoryInfo di = new DirectoryInfo(fullStartPath);
            // Newest-created subfolders come first; GetFolders may re-sort them by name
            // afterwards.
            DirectoryInfo[] rgDirectories = di.GetDirectories().OrderByDescending(p => p.CreationTime).ToArray();

            for (int i = 0; i < rgDirectories.Length; i++)
            {

                Folder f = new Folder();
                f.Path = rgDirectories[i].FullName;
                f.Name = rgDirectories[i].Name;
                _Folders.Add(f);
            }
            return _Folders;
        }
        /// <summary>
        /// Builds the root list: four special folders first, then one entry per drive reported by
        /// DriveInfo.
        /// </summary>
        private static List<Folder> GetDrives()
        {
            List<Folder> _Folders = new List<Folder>();

            //special folders
            Folder desktop = new Folder();
            desktop.Name = "⌂  Desktop";
            desktop.Path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            _Folders.Add(desktop);

            Folder mymusic = new Folder();
            mymusic.Name = "⌂  My Music";
            mymusic.Path = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            _Folders.Add(mymusic);

            Folder myphotos = new Folder();
            myphotos.Name = "⌂  My Pictures";
            myphotos.Path = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            _Folders.Add(myphotos);

            Folder mydocuments = new Folder();
            mydocuments.Name = "⌂  My Documents";
            mydocuments.Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            _Folders.Add(mydocuments);


            DriveInfo[] rgDrives = DriveInfo.GetDrives();

            foreach (DriveInfo drive in rgDrives)
            {
                Folder f = new Folder();
                string name = "";
                try
                {
                    // Turns a root such as "C:\" into "C:".
                    name += drive.Name.Replace("\\", "");
                    // VolumeLabel throws for drives that are not ready, such as an empty optical
                    // drive, so the catch falls back to the bare letter.
                    name += "  " + drive.VolumeLabel.ToString();

                }
                catch
                {
                    name = drive.Name.Replace("\\", "");
                }
                f.Name = name;
                f.Path = drive.RootDirectory.ToString();
                _Folders.Add(f);
            }
            return _Folders;
        }
        /// <summary>
        /// An empty path means the StartupPath setting; any failure, or a missing folder, yields
        /// the drive list instead of an exception.
        /// </summary>
        public static List<Folder> GetFolders(string path,bool sortFolders,bool EnumDrivesInsteadOfFolders)
        {
            List<Folder> _Folders;
            try
            {
                _Folders = new List<Folder>();
                if (!EnumDrivesInsteadOfFolders)
                {
                    if (path == "")
                        path = Properties.Settings.Default.StartupPath;
                    try
                    {
                        _Folders = GetDirectories(path);
                        if (_Folders == null)
                            _Folders = GetDrives();
                    }
                    catch
                    {
                        _Folders = GetDrives();
                    }
                }
                else {
                    _Folders = GetDrives();
                }
                // Runs even when the list came from GetDrives, so CurrentPath then holds the
                // requested path rather than the drive view.
                if (_Folders.Count != 0){
                    Folder.CurrentPath = path;
                }
                if (sortFolders )
                    _Folders = _Folders.OrderBy(o => o.Name).ToList();
            }
            catch
            {
                _Folders = GetDrives();
            }
            return _Folders;
        }
        public static string GetDefaultDriveRoot() {
            
            // Root of the drive holding the Windows System folder, for example "C:\".
            return Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
            
        }

        public static string GetUserConfigPathAndFile(){
            try
            {
                // Per-user local config file path; an empty string means it does not exist yet or
                // could not be resolved.
                var path = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;

                if (System.IO.File.Exists(path))
                    return path;
                return "";
            }
            catch {
                return "";
            }
        }
        /// <summary>
        /// Same flow as GetFolders but starts from StartUpPhotoPath and sets CurrentPhotoPath; it
        /// has no outer catch, so a failure while sorting reaches the caller.
        /// </summary>
        public static List<Folder> GetPhotoFolders(string path, bool sortFolders, bool EnumDrivesInsteadOfFolders)
        {
            List<Folder> _Folders = new List<Folder>();
            if (!EnumDrivesInsteadOfFolders)
            {
                if (path == "")
                    path = Properties.Settings.Default.StartUpPhotoPath;
                try
                {
                    _Folders = GetDirectories(path);
                    if (_Folders == null)
                        _Folders = GetDrives();
                }
                catch
                {
                    _Folders = GetDrives();
                }
            }
            else
            {
                _Folders = GetDrives();
            }
            if (_Folders.Count != 0)
                Folder.CurrentPhotoPath = path;
            if (sortFolders)
                _Folders = _Folders.OrderBy(o => o.Name).ToList();
            return _Folders;
        }
        public static void FillMusicFiles(Folder folder)
        {
            List<MusicFile> iFiles = new List<MusicFile>();
            try
            {
                // Each entry is used as a GetFiles search pattern, so a file matching two entries
                // is added twice.
                string[] extArray = Properties.Settings.Default.MusicExtensions.Split(';');

                DirectoryInfo di = new DirectoryInfo(folder.Path);
                foreach (string extStr in extArray)
                {

                    FileInfo[] files = di.GetFiles(extStr);

                    foreach (FileInfo file in files)
                    {

                        MusicFile iFile = new MusicFile();
                        string name = file.Name;
                        // Only the last extension is cut: "a.b.mp3" becomes "a.b".
                        if (name.Contains("."))
                            name = name.Substring(0, name.LastIndexOf("."));
                        iFile.Name = name;
                        iFile.Path = file.DirectoryName;
                        iFile.FullName = file.FullName;
                        iFile.FolderName = folder.Name;

                        iFiles.Add(iFile);
                    }
                }
            }
            catch{
                // Any failure, including a missing folder, reaches the caller as this single
                // generic message, and folder.MusicFiles is left unchanged.
                throw new Exception("access denied");
            }
            folder.MusicFiles = iFiles;
        }
        /// <summary>
        /// Returns only images strictly larger than both minimums, measured in WPF
        /// device-independent units; with 100 by 100, an image 100 wide is skipped.
        /// </summary>
        public static List<BitmapImage> GetImagesFromDirectory(string directory, int minimumWidth, int minimumHeight)
        {
            string[] extArray = Properties.Settings.Default.ImageExtensions.Split(';');
            DirectoryInfo di = new DirectoryInfo(directory);
            List<BitmapImage> result = new List<BitmapImage>();
            // The DirectoryInfo constructor does not touch the disk, so checking existence after
            // creating it is still in time.
            if (!Directory.Exists(directory)) return result;
            foreach (string extStr in extArray)
            {
                //Getting all the image files in the selected directory
                 
                FileInfo[] files = di.GetFiles(extStr);

                foreach (FileInfo file in files)
                {
                    Image image = new Image();
                    // The first bitmap is only used to read the size; a fresh BitmapImage for the
                    // same file is what gets returned.
                    image.Source = new BitmapImage(new Uri(file.FullName));
                    if(image.Source.Width >minimumWidth && image.Source.Height >  minimumHeight)
                    result.Add(new BitmapImage(new Uri(file.FullName)));
                }
            }

            return result;
        }
        /// <summary>
        /// Moves the file into the temp folder first and then asks the shell to delete it with undo
        /// allowed, which sends it to the Recycle Bin from there.
        /// </summary>
        public static void DeleteFileRecyleBin(string filePath)
        {
            string file = new DirectoryInfo(filePath).Name;
            string tempFile = System.IO.Path.GetTempPath() + file;
            // A name already taken in the temp folder gets a unique folder of its own.
            if (System.IO.File.Exists(tempFile) || Directory.Exists(tempFile))
                tempFile = System.IO.Path.Combine(Directory.CreateDirectory(System.IO.Path.GetTempPath() + Guid.NewGuid().ToString("N")).FullName, file);
            System.IO.File.Move(filePath, tempFile);
             // the from file path should be null terminated.
            SHFILEOPSTRUCT shf = new SHFILEOPSTRUCT();
            shf.wFunc = FO_DELETE;
            // pFrom is a list of paths ended by an empty entry, which is why two null characters
            // follow the single path.
            shf.pFrom =String.Concat( tempFile,'\0','\0');
            shf.fFlags = FOF_NOCONFIRMATION | FOF_ALLOWUNDO;
              SHFileOperation(ref shf);
        }
        /// <summary>
        /// Returns full paths only; unlike GetImagesFromDirectory it does not check that the folder
        /// exists, so GetFiles throws for a missing one.
        /// </summary>
        public static List<string> GetPhotos(string path)
        {
            string[] extArray = Properties.Settings.Default.ImageExtensions.Split(';');
            DirectoryInfo di = new DirectoryInfo(path);
            List<string> _Photos = new List<string>();
            //Getting all the image files in the selected directory
            foreach (string extStr in extArray)
            {
                FileInfo[] files = di.GetFiles(extStr);

                foreach (FileInfo file in files)
                {


                    _Photos.Add(file.FullName);
                }
            }
            return _Photos;
        }
        /// <summary>
        /// Mirror of FillMusicFiles for image extensions, storing Photo objects in folder.Photos.
        /// </summary>
        public static void FillPhotos(Folder folder)
        {
            List<Photo> iFiles = new List<Photo>();
            try
            {
                //all images
                string[] extArray = Properties.Settings.Default.ImageExtensions.Split(';');

                DirectoryInfo di = new DirectoryInfo(folder.Path);
                //Getting all the image files in the selected directory
                foreach (string extStr in extArray)
                {
                    
                    FileInfo[] files = di.GetFiles(extStr);

                    foreach (FileInfo file in files)
                    {
                        
                        Photo iFile = new Photo();
                        string name = file.Name;
                        if (name.Contains("."))
                            name = name.Substring(0, name.LastIndexOf("."));
                        iFile.Name = name;
                        iFile.Path = file.DirectoryName;
                        iFile.FullName = file.FullName;
                        iFile.FolderName = folder.Name;

                        iFiles.Add(iFile);
                    }
                }
            }
            catch
            {
                throw new Exception("access denied");
            }
            folder.Photos = iFiles;
        }
        /// <summary>
        /// Returns 0 for a null path and -1 when the folder cannot be read, so callers can tell
        /// "empty" from "unreadable".
        /// </summary>
        public static int CountFoldersInFolder(string path)
        {
            int subFolders = 0;
            if (path == null) return subFolders;
            try
            {
                subFolders = Directory.GetDirectories(path).Length;
            }
            catch
            {
                subFolders = -1;
            }
            return subFolders;
        }
        /// <summary>
        /// Accumulates results of GetFiles across calls; within this class it is cleared only when
        /// Escape stops a scan.
        /// </summary>
        public static List<FileInfo> Files = new List<FileInfo>();

      
        /// <summary>
        /// Depth-first scan that appends every file under dir; exceptions are swallowed per folder,
        /// so unreadable subtrees are skipped while the rest is kept.
        /// </summary>
        public static void GetFiles(string dir)
        {

            try
            {
                DirectoryInfo di = new DirectoryInfo(dir);
               
                // Checked on every folder visit, so Escape empties the collected list and each
                // pending recursion level then adds only its own folder's files.
                if (KeyboardHelper.IsKeyPressed(KeyboardHelper.VirtualKeyStates.VK_ESCAPE))
                {
                    Files.Clear();
                    return;
                }
                FileHelper.DoEvents();
                Files.AddRange(di.GetFiles());

                foreach (string directory in Directory.GetDirectories(dir))
                    GetFiles(directory);
            }
            catch { }
        }
        /// <summary>
        /// Blocks until the dispatcher has run everything queued above Background priority, letting
        /// the UI repaint and handle input during long scans.
        /// </summary>
        public static void DoEvents()
        {
            Application.Current.Dispatcher.Invoke
                (DispatcherPriority.Background, new ThreadStart(delegate { }));
        }

        public static string AppVersion()
        {
            // Major.minor only, for example "2.3" from version 2.3.1.0.
            string appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
            return appVersion;
        }
    }
}
