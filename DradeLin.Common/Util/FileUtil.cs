using System;
using System.Data;
using System.IO;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// File operations. A failure throws ListApplicationException E60003 naming the operation,
    /// the file's label (word) and its path.
    /// </summary>
    public static class FileUtil
    {
        private static readonly ILogger logger = LoggerFactory.GetLogger(typeof(FileUtil).FullName);

        #region Files

        /// <summary>Copies a file, creating the destination folder.</summary>
        /// <param name="id">ID shown in the error message, or empty</param>
        /// <param name="word">label of the file in the error message</param>
        public static void Copy(string src, string dest, string id, string word, bool overwrite = false)
        {
            Run(Word.Copy, word, id, src, () =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dest)));
                File.Copy(src, dest, overwrite);
            });
        }

        /// <summary>Moves a file.</summary>
        public static void Move(string src, string dest, string id, string word)
        {
            Run(Word.Move, word, id, src, () => File.Move(src, dest));
        }

        /// <summary>Deletes a file if it exists.</summary>
        public static void Delete(string path, string id = null, string word = null)
        {
            Run(Word.Delete, word, id, path, () =>
            {
                if (File.Exists(path)) File.Delete(path);
            });
        }

        /// <summary>
        /// Opens a text file and hands its reader to the action. Returns false, with a warning in
        /// the log, when the file cannot be read.
        /// </summary>
        public static bool FileRead(string path, string id, string word, System.Text.Encoding encoding, Action<StreamReader> action)
        {
            try
            {
                using (StreamReader reader = new StreamReader(path, encoding))
                {
                    action(reader);
                }
                return true;
            }
            catch (IOException e)
            {
                logger.Warn(MessageManager.GetMessage("E60003", word, Detail(id, path), Word.Read) + " " + e.Message);
                return false;
            }
        }

        #endregion

        #region Folders

        /// <summary>Creates a folder and its parents.</summary>
        public static void CreateDir(string path, string id, string word)
        {
            Run(Word.Make, word, id, path, () => Directory.CreateDirectory(path));
        }

        /// <summary>
        /// Copies a folder with its subfolders into the destination, creating it.
        /// </summary>
        /// <param name="operation">label of the operation in the error message</param>
        public static void CopyDirectory(string src, string dest, string id, string word, string operation, bool overwrite)
        {
            Run(operation, word, id, src, () => CopyTree(new DirectoryInfo(src), dest, overwrite));
        }

        /// <summary>
        /// Deletes the files in a folder, with recursive also its subfolders; the folder stays.
        /// </summary>
        public static void DeleteDir(string path, string id, string word, bool recursive)
        {
            Run(Word.Delete, word, id, path, () =>
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                foreach (FileInfo file in dir.GetFiles()) file.Delete();
                if (recursive)
                {
                    foreach (DirectoryInfo sub in dir.GetDirectories()) sub.Delete(true);
                }
            });
        }

        /// <summary>Clears the read-only attribute of every file under a folder.</summary>
        public static void ClearReadOnlyRecursive(string path, string id, string word)
        {
            Run(Word.Update, word, id, path, () =>
            {
                foreach (FileInfo file in new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories))
                {
                    file.IsReadOnly = false;
                }
            });
        }

        #endregion

        #region Repository XML

        /// <summary>
        /// Reads the DataSet XML of a repository file into the typed DataSet of its kind.
        /// </summary>
        public static DataSet ReadXml(RepoKind kind, string path, string id, string word)
        {
            DataSet dataSet = NewDataSet(kind);
            Run(Word.Read, word, id, path, () => dataSet.ReadXml(path, XmlReadMode.IgnoreSchema));
            return dataSet;
        }

        /// <summary>
        /// Writes a DataSet as XML without schema, creating the folder.
        /// </summary>
        public static void WriteXml(string path, string id, DataSet dataSet, string word)
        {
            Run(Word.Update, word, id, path, () =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                dataSet.WriteXml(path);
            });
        }

        private static DataSet NewDataSet(RepoKind kind)
        {
            switch (kind)
            {
                case RepoKind.Excel: return new ReportRepository();
                case RepoKind.Query: return new CommonQuery();
                case RepoKind.Csv: return new CommonCsv();
                case RepoKind.Object: return new CommonObject();
                default: return new CommonParameter();
            }
        }

        #endregion

        private static void CopyTree(DirectoryInfo src, string dest, bool overwrite)
        {
            Directory.CreateDirectory(dest);
            foreach (FileInfo file in src.GetFiles())
            {
                file.CopyTo(Path.Combine(dest, file.Name), overwrite);
            }
            foreach (DirectoryInfo sub in src.GetDirectories())
            {
                CopyTree(sub, Path.Combine(dest, sub.Name), overwrite);
            }
        }

        private static void Run(string operation, string word, string id, string path, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (!(e is BaseListException))
            {
                throw new ListApplicationException(e, "E60003", word, Detail(id, path), operation);
            }
        }

        private static string Detail(string id, string path)
        {
            return string.IsNullOrEmpty(id) ? path : id + ": " + path;
        }
    }
}
