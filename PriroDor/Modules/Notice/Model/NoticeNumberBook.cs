using System.IO;
using System.Runtime.CompilerServices;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model
{
    public class NoticeNumberBook
    {
        public static string FilePath;

        private long _startNoticeNumber;
        private long _noticeNumber;
        private int _noticeNumberBookSize;
        private int _noticeNumberBookReorderPoint;
    	
    	private readonly string _absoluteFilePath;
    	
        private static NoticeNumberBook _instance;

        /// <summary>
        /// When false, the setters only change memory and the caller must call Save to persist.
        /// </summary>
        public bool WriteTrough = true;

        /// <summary>
        /// hides the constructor because Notice Number Book is a singleton
        /// </summary>
        private NoticeNumberBook()
        {
            // A relative path; the file system proxy resolves it to an absolute data path.
            FilePath = Path.Combine("Notices", "NoticeNumberBook.bin");
            
            var fs = Facade.Instance.RetrieveProxy<FileSystemProxy>();
            _absoluteFilePath = fs.GetDataFilePath(FilePath);
            
            
            // The first access to Instance reads the file, so FileSystemProxy must already be
            // registered with the Facade.
            this.Read();
        }
        
        /// <summary>
        /// the start of the current notice number book 
        /// </summary>
        public long StartNoticeNumber
        {
            get { return _startNoticeNumber; }
            set
            {
                _startNoticeNumber = value;
                if (WriteTrough)
                {
                    this.Save();
                }
            }
        }
        /// <summary>
        /// the current notice number
        /// </summary>
        public long NoticeNumber
        {
            get { return _noticeNumber; }
            set
            {
                _noticeNumber = value;
                if (WriteTrough)
                {
                    this.Save();
                }
            }
        }
        /// <summary>
        /// the size of the notice number book
        /// </summary>
        public int NoticeNumberBookSize
        {
            get { return _noticeNumberBookSize; }
            set
            {
                _noticeNumberBookSize = value;
                if (WriteTrough)
                {
                    this.Save();
                }
            }
        }

        /// <summary>
        /// a value which represents the point the reorder request should be made
        /// </summary>
        public int NoticeNumberBookReorderPoint
        {
            get { return _noticeNumberBookReorderPoint; }
            set
            {
                _noticeNumberBookReorderPoint = value;
                if (WriteTrough)
                {
                    Save();
                }
            }
        }
        /// <summary>
        /// determines if the notice number book has been exhausted
        /// </summary>
        /// <returns>true if notice number book has been exhausted</returns>
        public bool ReachedLast()
        {
            // For example, with start 1000 and size 50, the book is exhausted once NoticeNumber
            // reaches 1050.
            return StartNoticeNumber + NoticeNumberBookSize <= NoticeNumber;
        }

        /// <summary>
        /// determines if the notice number book must be reloaded from the database server
        /// </summary>
        /// <returns>true if notice number book needs to reloaded.</returns>
        public bool MustReload()
        {
            // The comparison is strict: with start 1000 and reorder point 40, a reload is due once
            // NoticeNumber passes 1040.
            return StartNoticeNumber + NoticeNumberBookReorderPoint < NoticeNumber;
        }


        /// <summary>
        /// loads the users notice number book from a VO 
        /// </summary>
        /// <param name="values">the VO to pull the 
        /// values out of</param>
        public void SetValues(OrgExtensionsVO values)
        {
            // This sets the fields directly so that exactly one Save runs whatever WriteTrough is.
            // Start and current both take the VO's number, so the new book begins unused.
            this._startNoticeNumber = values.NoticeNumber;
            this._noticeNumber = values.NoticeNumber;
            this._noticeNumberBookReorderPoint = values.NoticeNumberBookRorderPoint;
            this._noticeNumberBookSize = values.NoticeNumberBookSize;
            this.Save();
        }


        public static NoticeNumberBook Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NoticeNumberBook();
                }

                return _instance;
            }
            set { _instance = value; }
        }

        /// <summary>
        /// writes the type to a file
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Save()
        {	
        	
            // File.Create truncates the file. The record is two Int64 values then two Int32
            // values, 24 bytes, in the order Read expects.
            using (var file = System.IO.File.Create(this._absoluteFilePath))
            {
                BinaryWriter writer = new BinaryWriter(file);

                writer.Write(this.StartNoticeNumber);
                writer.Write(this.NoticeNumber);
                writer.Write(this.NoticeNumberBookSize);
                writer.Write(this.NoticeNumberBookReorderPoint);
            }
        	
        	
        	
        }

        /// <summary>
        /// reads the type from a file 
        /// overwrites the data that is 
        /// currently in memory.
        /// </summary>
        public void Read()
        {
        	// A missing file is written with the current in-memory values, so the read below finds
        	// a full record.
        	if(!System.IO.File.Exists(this._absoluteFilePath))
            {
                var file = System.IO.File.Create(this._absoluteFilePath);
                file.Close();
                Save();
            }

            // The read order must match Save; a file shorter than 24 bytes makes ReadInt64 or
            // ReadInt32 throw EndOfStreamException.
            using (var reader = new BinaryReader(System.IO.File.OpenRead(this._absoluteFilePath)))
            {
                this._startNoticeNumber = reader.ReadInt64();
                this._noticeNumber = reader.ReadInt64();
                this._noticeNumberBookSize = reader.ReadInt32();
                this._noticeNumberBookReorderPoint = reader.ReadInt32();
            }
        }
    }
}
