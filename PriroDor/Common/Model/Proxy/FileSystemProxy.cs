/*
 * Resolves the on-disk folders the app uses and reads and writes data files beneath them. Root
 * folders come lazily from SystemConfigProxy sections, or fall back to folders under ProgramPath.
 * GetDataFilePath joins a sub-path to the data root and creates its parent directory, and the XML,
 * text and serializer helpers all go through it. A lazily created FileVersionManager stores
 * per-file version numbers under a lock, so the background location loader and other callers can
 * share it; it is closed when the proxy is removed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class FileSystemProxy : global::Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        public string ProgramPath { get; private set; }

        public static string NoticeReprintRelativePath
        {
            get
            {
                return Path.Combine("Notices", "PrintImgs");
            }
        }

        public FileSystemProxy(string programPath)
        {
            ProgramPath = programPath;
        }

        private string _dataRootPath;

        public string DataRootPath
        {
            get
            {
                // Only a non-empty value is cached, so an empty path attribute makes every read
                // query the config again. The config proxy must already be registered with the
                // facade.
                if(string.IsNullOrEmpty(_dataRootPath))
                {
                    var configProxy = Facade.RetrieveProxy<SystemConfigProxy>();
                    var dataFilesElement = configProxy.GetConfigSection("dataFiles");
                    if (dataFilesElement != null)
                        _dataRootPath = configProxy.GetConfigSection("dataFiles").GetAttribute("path");
                    else
                        _dataRootPath = Path.Combine(ProgramPath, "data");
                }
                return _dataRootPath;
            }
        }

        private string _backupPath;
        public string BackupPath
        {
            get
            {
                // Same lookup as DataRootPath, but using the backupFiles section and a Backup
                // folder.
                if (string.IsNullOrEmpty(_backupPath))
                {
                    var configProxy = Facade.RetrieveProxy<SystemConfigProxy>();
                    var dataFilesElement = configProxy.GetConfigSection("backupFiles");
                    if (dataFilesElement != null)
                        _backupPath = configProxy.GetConfigSection("backupFiles").GetAttribute("path");
                    else
                        _backupPath = Path.Combine(ProgramPath, "Backup");

                }
                return _backupPath;
            }
        }

        /// <summary>
        /// Creates the parent directory as a side effect, so even read-only callers such as
        /// GetDataFileDateStamp and GetFileVersion can leave empty folders behind. For example,
        /// "Locations/abc.xml" yields DataRootPath/Locations/abc.xml and makes sure
        /// DataRootPath/Locations exists.
        /// </summary>
        public string GetDataFilePath(string subPath)
        {
            var fullPath = Path.Combine(DataRootPath, subPath);
            var directory = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            return fullPath;
        }
        public string GetBackupFilePath(string subPath)
        {
            var fullPath = Path.Combine(BackupPath, subPath);
            var directory = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            return fullPath;
        }



        /// <summary>
        /// Removes every occurrence of the data root string, not only a leading one, and the match
        /// is case-sensitive.
        /// </summary>
        public string GetRelativePath(string path)
        {
            return path.Replace(DataRootPath, ""); 
        }

        #region FileVersion management

        private FileVersionManager _fileVersionManager;

        private FileVersionManager FileVersionManager
        {
            get
            {
                // The file name pattern is passed to FileVersionManager as is.
                if (_fileVersionManager == null)
                    _fileVersionManager = new FileVersionManager(GetDataFilePath("FileVersions-{0}.bin"));
                return _fileVersionManager;
            }
        }

        public long GetFileVersion(string filePath)
        {
            // Locking the manager instance serializes version reads and writes between the
            // thread-pool loader and other callers.
            lock (FileVersionManager)
            {
                // A file missing both under the data root and at the literal path counts as
                // version 0. The location service receives that number as the client's current
                // version.
                if (!File.Exists(GetDataFilePath(filePath)) && !File.Exists(filePath))
                    return 0;
                return FileVersionManager.GetVersion(filePath);
            }
        }

        public void SetFileVersion(string filePath, long version)
        {
            lock (FileVersionManager)
                FileVersionManager.SetVersion(filePath, version);
        }

        #endregion

        #region Device Info

        public long GetFreeSpace()
        {
            return MemoryUtils.GetDiskFreeSpace(DataRootPath).FreeBytesAvailable;
        }

        #endregion

        #region Data Access

        public System.DateTime? GetDataFileDateStamp(string subPath)
        {
            var fullPath = GetDataFilePath(subPath);
            if (!File.Exists(fullPath))
                return null;
            return File.GetLastWriteTime(fullPath);
        }

        public XmlDocument LoadXmlDataFile(string subPath)
        {
            var fullPath = GetDataFilePath(subPath);
            var doc = new XmlDocument();
            // Clearing the resolver stops external DTDs and entities from being fetched while the
            // file loads.
            doc.XmlResolver = null;
            doc.Load(fullPath);
            return doc;
        }

        public TextWriter OpenDataTextWriter(string subPath)
        {
            var fullPath = GetDataFilePath(subPath);
            // Overwrites any existing file, and the caller owns the writer and must dispose it.
            return new StreamWriter(fullPath, false, Encoding.UTF8);
        }

        public void SerializeObjectToFile(object obj, string subPath)
        {
            var fullPath = GetDataFilePath(subPath);
            // Serialization uses the runtime type of obj, so the T later passed to
            // DeserializeObjectFromFile must match that type.
            var ser = XmlSerializerHelper.GetSerializer(obj.GetType());
            using (var writer = new StreamWriter(fullPath, false, Encoding.UTF8))
                ser.Serialize(writer, obj);
        }

        public T DeserializeObjectFromFile<T>(string subPath)
        {
            var fullPath = GetDataFilePath(subPath);
            var ser = XmlSerializerHelper.GetSerializer(typeof (T));
            using (var fs = File.OpenRead(fullPath))
                return (T) ser.Deserialize(fs);
        }

        public string SysConfigPath
        {
            get
            {
                return Path.Combine(ProgramPath, "system.config");
            }
        }

        #endregion

        #region Debug Log

        public string GetLogFilePath()
        {
            var logDir = ProgramPath.EndsWith("bin") && ProgramPath.Contains("PriroDor") //emulator
                ? Path.Combine(new DirectoryInfo(ProgramPath).Parent.FullName, "Log")
                : Path.Combine(ProgramPath, "Log");
            if (!Directory.Exists(logDir))
                Directory.CreateDirectory(logDir);
            return Path.Combine(logDir, "debug.txt");
        }

        #endregion

        public void DeleteFile(string sPath)
        {
            // Unlike GetDataFilePath, this does not create directories.
            var fullpath = Path.Combine(DataRootPath, sPath);
            if(File.Exists(fullpath))
                File.Delete(fullpath);
        }

        /// <summary>
        /// Searches only the top level of the folder and returns bare names without extensions; a
        /// missing folder gives an empty list.
        /// </summary>
        public List<string> GetFilesByPattern(string sPath,string searchPattern)
        {
            var retList = new List<string>();
            var fullpath = Path.Combine(DataRootPath, sPath);
            if (Directory.Exists(fullpath))
            {
                var filesInDir = Directory.GetFiles(fullpath, searchPattern);
                foreach (var file in filesInDir)
                {
                    retList.Add(Path.GetFileNameWithoutExtension(file));
                }
            }

            return retList;
        }

        public void UpdateFileTimestamp(string subPath)
        {
        }

        #region IProxy implementation

        public override void OnRemove()
        {
            base.OnRemove();
            // Reading the property here creates the manager if it was never used, so Close always
            // has an instance to act on.
            FileVersionManager.Close();
        }

        public override void OnRegister()
        {
            base.OnRegister();
        }

        #endregion
    }
}
