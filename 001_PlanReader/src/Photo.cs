/*
 * Holds the descriptive strings and two ordering numbers for one photo, each exposed as a plain
 * property over a private field, with no checks.
 */
namespace PlanReader
{
    public class Photo
    {
        private string name;
        private string path;
        private string foldername;
        private string fullName;
        /// <summary>
        /// Both indices default to 0 and accept any int.
        /// </summary>
        private int displayIndex;
        private int shuffleIndex;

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

        /// <summary>
        /// FullName is stored on its own and is not built from Path, Name or FolderName, so whoever
        /// sets them must keep them consistent.
        /// </summary>
        public string FullName
        {
            get { return this.fullName; }
            set { this.fullName = value; }
        }

        public int DisplayIndex
        {
            get { return this.displayIndex; }
            set { this.displayIndex = value; }
        }

        public int ShuffleIndex
        {
            get { return this.shuffleIndex; }
            set { this.shuffleIndex = value; }
        }

    }
}
