using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  /// <summary>
  /// File version tracking for binary files means no behavior needs to change based 
  /// on previous versions when introducing new files or when reading or writing to the files.
  ///
  /// Because this version tracking is in a binary file, it must encapsulate its own file
  /// and index file management.
  /// </summary>
  public class FileVersionManager
  {
    private readonly string _fileName;
    private FileVersionFile _fileVersionFile;
    private BinaryFileIndex _fileVersionIndex;

    public FileVersionManager(string fileNameFormat)
    {
      _fileName = fileNameFormat;
    }

    /// <summary>
    /// Creates the file and the Subpath index on the first call only; later calls reuse them.
    /// </summary>
    public bool Open() {
      if (_fileVersionFile == null) {
        _fileVersionFile = new FileVersionFile(_fileName, typeof (FileVersionDC));
        _fileVersionFile.Open();
        _fileVersionIndex = new BinaryFileIndex(_fileVersionFile, "Subpath");
      }

      return _fileVersionFile != null;
    }

    /// <summary>
    /// A subpath with no stored record reports version 0.
    /// </summary>
    public long GetVersion(string subPath) {
      if (Open()) {
        var versionDC = (FileVersionDC) _fileVersionIndex.LoadRecord(subPath);
        return versionDC != null ? versionDC.Version : 0L;
      }
      return 0L;
    }

    public void SetVersion(string subPath, long version) {
      if (Open()) {
        var record = new FileVersionDC() {Subpath = subPath, Version = version};
        _fileVersionIndex.WriteRecord(subPath, record, true);
        // Flushes on every SetVersion rather than waiting for Close.
        _fileVersionFile.SuperFlush(true);
      }
    }

    public void Close() {
      if (_fileVersionFile != null) {
        _fileVersionFile.Close();
      }
    }
  }

  [DataClass(IsManaged = true)]
  public class FileVersionDC : DataClass {
    /// <summary>
    /// Subpath is the index key used by GetVersion and SetVersion.
    /// </summary>
    [DataField(Length = 128)]
    public string Subpath { get; set; }

    [DataField]
    public long Version { get; set; }
  }

  [BinaryFile(1, IsDelimited = false)]
  [EncodingType(EncodingTypeAttribute.SupportedTypes.UTF16)]
  public class FileVersionFile : BinaryFile {
    public FileVersionFile(string fileName, Type dataClassType) 
      : base(fileName, dataClassType)
    {
    }
  }
}
