namespace PlanReader
{
    /// <summary>
    /// Plain data holder for one track, written like Photo; a null FolderName marks a streaming
    /// entry whose FullName is the stream's Url.
    /// </summary>
    public class MusicFile
    {
        private string name;
        private string path;
        private string foldername;
        private string fullName;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        public string FolderName
        {
            get { return this.foldername; }
            set { this.foldername = value; }
        }

        public string FullName
        {
            get { return this.fullName; }
            set { this.fullName = value; }
        }
    }
}
