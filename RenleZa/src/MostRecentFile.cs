using System.Drawing;

namespace RenleZa
{
    /// <summary>One entry of the most-recent-files list: the path and its menu thumbnail.</summary>
    public class MostRecentFile
    {
        public string FileName;
        public Image Thumb;

        public MostRecentFile(string fileName, Image thumb)
        {
            FileName = fileName;
            Thumb = thumb;
        }
    }
}
