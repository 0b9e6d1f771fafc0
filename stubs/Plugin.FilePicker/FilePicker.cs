// Stand-in for the Plugin.FilePicker library: no file chooser here, so the host names the file
// that the next pick returns; none named is a cancel.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath)
        {
            FilePath = filePath;
            FileName = Path.GetFileName(filePath);
        }

        public string FilePath { get; }

        public string FileName { get; }

        public byte[] DataArray => File.ReadAllBytes(FilePath);

        public Stream GetStream() => File.OpenRead(FilePath);
    }

    public class FilePicker
    {
        /// <summary>The path that the next PickFile returns; null cancels.</summary>
        public string NextFile { get; set; }

        public Task<FileData> PickFile()
        {
            var path = NextFile;
            NextFile = null;
            return Task.FromResult(path == null ? null : new FileData(path));
        }
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static Abstractions.FilePicker Current { get; } = new Abstractions.FilePicker();
    }
}
