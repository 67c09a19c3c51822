// Plain stand-in for the console's engine API: the save storage of the account, which is the data folder (Application.persistentDataPath).
using System.IO;

namespace UnityEngine.WiiU
{
    public static class Save
    {
        public enum FSStatus
        {
            FS_RESULT_SUCCESS,
            FS_RESULT_NOT_FOUND,
            FS_RESULT_ACCESS_ERROR
        }

        public static int accountNo;

        public static SaveCommand SaveCommand(int accountNo)
        {
            return new SaveCommand(Application.persistentDataPath);
        }
    }

    public class SaveCommand
    {
        private readonly string m_Folder;

        internal SaveCommand(string folder)
        {
            m_Folder = folder;
        }

        public Save.FSStatus GetFreeSpaceSize(ref long freeSpace)
        {
            if (!Directory.Exists(m_Folder))
            {
                return Save.FSStatus.FS_RESULT_NOT_FOUND;
            }
            freeSpace = new DriveInfo(Path.GetFullPath(m_Folder)).AvailableFreeSpace;
            return Save.FSStatus.FS_RESULT_SUCCESS;
        }

        public Save.FSStatus FlushQuota()
        {
            try
            {
                foreach (string file in Directory.GetFiles(m_Folder))
                {
                    using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        stream.Flush(true);
                    }
                }
                return Save.FSStatus.FS_RESULT_SUCCESS;
            }
            catch (DirectoryNotFoundException)
            {
                return Save.FSStatus.FS_RESULT_NOT_FOUND;
            }
            catch (IOException)
            {
                return Save.FSStatus.FS_RESULT_ACCESS_ERROR;
            }
            catch (System.UnauthorizedAccessException)
            {
                return Save.FSStatus.FS_RESULT_ACCESS_ERROR;
            }
        }
    }
}
