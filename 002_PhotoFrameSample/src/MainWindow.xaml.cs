using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace PhotoFrameSample
{
    /// <summary>
    /// The start of the slideshow program: shows the pictures of the folder given as the first
    /// argument, else of the user's Pictures folder, and ends when the show closes.
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string[] args = Environment.GetCommandLineArgs();
            string folder = args.Length > 1 ? args[1] : Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            ObjectHelper.Photos.Clear();
            ObjectHelper.DisplayIndices.Clear();
            if (Directory.Exists(folder))
                ObjectHelper.Photos.AddRange(Directory.GetFiles(folder)
                    .Where(f => PictureExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f));
            ObjectHelper.DisplayIndices.AddRange(Enumerable.Range(0, ObjectHelper.Photos.Count));
            ObjectHelper.CurrentDisplayIndex = 0;

            new SlideShowWindow(this).ShowDialog();
            this.Close();
        }
    }
}
