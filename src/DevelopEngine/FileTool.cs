/*
 * Static helpers over System.IO: two methods report whether a file or a directory exists, and a
 * writer replaces any file at a path with the given bytes.
 */
namespace DevelopEngine
{
    public class FileTool : MonoSingleton<FileTool>
    {
        public static bool CheckFilePath(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return false;
            }
            return true;
        }

        public static bool CheckDirectoryPath(string DirectoryPath)
        {
            if (!System.IO.Directory.Exists(DirectoryPath))
            {
                return false;
            }
            return true;
        }

        public static void CreatFile(string filePath, byte[] data)
        {
            // Deleting first is needed because FileMode.CreateNew throws an IOException when the
            // file already exists.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            using System.IO.FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.CreateNew);
            if (fileStream == null)
            {
                return;
            }
            // Writes the whole array in one call.
            fileStream.Write(data, 0, data.Length);
            fileStream.Close();
        }

    }
}
