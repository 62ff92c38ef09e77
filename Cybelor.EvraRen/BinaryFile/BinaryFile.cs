using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>
    /// A file of fixed-size records of one DataClass type.
    /// <para>Layout: a header (magic, version, record size, file flags, then the [BinaryFileMeta] blocks of the
    /// subclass), then one slot per record: a flags byte (used, dirty) and the record's fields.</para>
    /// <para>Records keep their slot (RecordNumber) for as long as the file is open; deleted slots at the end are
    /// cut off. A transaction keeps the before-image of each slot it changes in a journal beside the file;
    /// rollback (or the next Open after a crash) puts them back.</para>
    /// All members lock on the file object itself, as the callers do.
    /// </summary>
    public class BinaryFile : IEnumerable
    {
        private const int HeaderSize = 20;
        private static readonly byte[] Magic = { (byte)'E', (byte)'V', (byte)'B', (byte)'F' };

        private sealed class MetaBlock
        {
            public FieldInfo Field;
            public PropertyInfo Property;
            public Type Type;
            public RecordLayout Layout;

            public DataClass Get(object owner)
            {
                return (DataClass)(Field != null ? Field.GetValue(owner) : Property.GetValue(owner, null));
            }

            public void Set(object owner, DataClass value)
            {
                if (Field != null)
                    Field.SetValue(owner, value);
                else
                    Property.SetValue(owner, value, null);
            }
        }

        private readonly Type _dataClassType;
        private readonly int _version;
        private readonly RecordLayout _layout;
        private readonly int _slotSize;
        private readonly List<MetaBlock> _metas = new List<MetaBlock>();
        private readonly bool _safe;
        private readonly int _metaSize;
        private readonly long _dataStart;
        private readonly BinaryFileHeader _header = new BinaryFileHeader();
        private readonly List<byte> _flags = new List<byte>();
        private readonly List<BinaryFileIndex> _indexes = new List<BinaryFileIndex>();
        private FileStream _stream;
        private int _usedCount;

        private Thread _txOwner;
        private Dictionary<int, byte[]> _txImages;
        private FileStream _journal;

        public BinaryFile(string fileName, Type dataClassType)
        {
            var fileAttr = (BinaryFileAttribute)Attribute.GetCustomAttribute(GetType(), typeof(BinaryFileAttribute));
            if (fileAttr != null && fileAttr.IsDelimited)
                throw new NotSupportedException("BinaryFile: only fixed-size records are supported");
            _version = fileAttr != null ? fileAttr.Version : 1;

            var encAttr = (EncodingTypeAttribute)Attribute.GetCustomAttribute(GetType(), typeof(EncodingTypeAttribute));
            var encoding = encAttr == null || encAttr.Type == EncodingTypeAttribute.SupportedTypes.None
                ? EncodingTypeAttribute.SupportedTypes.UTF8
                : encAttr.Type;

            PathName = string.Format(CultureInfo.InvariantCulture, fileName, _version);
            _dataClassType = dataClassType;
            _layout = RecordLayout.Get(dataClassType, encoding);
            _slotSize = 1 + _layout.Size;

            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var metaMembers = GetType().GetFields(flags).Cast<MemberInfo>().Concat(GetType().GetProperties(flags))
                .Where(m => Attribute.IsDefined(m, typeof(BinaryFileMetaAttribute)))
                .OrderBy(m => m.MetadataToken);
            foreach (MemberInfo m in metaMembers)
            {
                var attr = (BinaryFileMetaAttribute)Attribute.GetCustomAttribute(m, typeof(BinaryFileMetaAttribute));
                if (!attr.IsPersistent)
                    continue;

                var block = new MetaBlock { Field = m as FieldInfo, Property = m as PropertyInfo };
                block.Type = block.Field != null ? block.Field.FieldType : block.Property.PropertyType;
                block.Layout = RecordLayout.Get(block.Type, encoding);
                _metas.Add(block);
                _metaSize += 1 + block.Layout.Size;
                _safe |= attr.IsSafe;
            }
            _dataStart = HeaderSize + _metaSize;
        }

        /// <summary>The file's path, with the format version in place of <c>{0}</c>.</summary>
        public string PathName { get; private set; }

        public BinaryFileHeader FileHeader
        {
            get { return _header; }
        }

        /// <summary>Set whenever a dirty record is stored.</summary>
        public EventWaitHandle EventFileDirty { get; set; }

        /// <summary>Raised whenever a dirty record is stored.</summary>
        public event EventHandler<BinaryFileEventArgs> EventHandlerFileDirty;

        /// <summary>The number of records in use.</summary>
        public int RecordCount
        {
            get
            {
                lock (this)
                {
                    return _usedCount;
                }
            }
        }

        private string JournalPath
        {
            get { return PathName + ".journal"; }
        }

        #region open / close / flush

        public void Open()
        {
            lock (this)
            {
                if (_stream != null)
                    return;

                string dir = Path.GetDirectoryName(Path.GetFullPath(PathName));
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);

                _stream = new FileStream(PathName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                _flags.Clear();
                _usedCount = 0;

                if (!ReadHeader())
                {
                    if (_stream.Length > 0)
                    {
                        // Another layout: keep the old file aside and start afresh.
                        _stream.Dispose();
                        File.Copy(PathName, PathName + ".old", true);
                        _stream = new FileStream(PathName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    }

                    _header.Dirty = false;
                    foreach (MetaBlock meta in _metas)
                    {
                        if (meta.Get(this) == null)
                            meta.Set(this, (DataClass)Activator.CreateInstance(meta.Type, true));
                    }
                    WriteHeader();
                }
                else
                {
                    ReadFlags();
                }

                foreach (BinaryFileIndex index in _indexes)
                    index.Invalidate();

                ReplayJournal();
                TrimTail();
                _stream.Flush();
            }
        }

        public bool IsOpen()
        {
            lock (this)
            {
                return _stream != null;
            }
        }

        public void Close()
        {
            lock (this)
            {
                if (_stream == null)
                    return;

                if (_txOwner != null)
                    RollbackLocked();

                WriteHeader();
                _stream.Flush(true);
                _stream.Dispose();
                _stream = null;
                _flags.Clear();
                _usedCount = 0;
                foreach (BinaryFileIndex index in _indexes)
                    index.Invalidate();
                Monitor.PulseAll(this);
            }
        }

        /// <summary>Writes the header and passes everything on to the system (through to the disk for a file with a safe header).</summary>
        public void Flush()
        {
            lock (this)
            {
                if (_stream == null)
                    return;
                WriteHeader();
                _stream.Flush(_safe);
            }
        }

        /// <summary>Writes the header and flushes; with <paramref name="flushToDisk"/> through to the disk.</summary>
        public void SuperFlush(bool flushToDisk)
        {
            lock (this)
            {
                if (_stream == null)
                    return;
                WriteHeader();
                _stream.Flush(flushToDisk);
            }
        }

        #endregion

        #region records

        /// <summary>Appends the record, marked dirty. Returns its record number (also set on the record).</summary>
        public int AppendRecord(DataClass record)
        {
            return AppendRecord(record, true);
        }

        /// <summary>
        /// Appends the record. With <paramref name="markDirty"/> false the record keeps its own dirty mark and no
        /// dirty event is raised (records downloaded from the server).
        /// </summary>
        public int AppendRecord(DataClass record, bool markDirty)
        {
            int slot;
            bool raise;
            lock (this)
            {
                EnsureOpen();
                if (markDirty)
                    record.RecordInfo.MarkAsDirty();

                slot = _flags.Count;
                PutRecord(slot, record);
                raise = markDirty;
                AfterChange(record.RecordInfo.IsDirty());
            }

            if (raise)
                RaiseDirty();
            return slot;
        }

        /// <summary>Stores the record in the given slot, with the record's own dirty mark.</summary>
        public void WriteRecord(long recordNumber, DataClass record)
        {
            bool raise;
            lock (this)
            {
                EnsureOpen();
                if (recordNumber < 0 || recordNumber > int.MaxValue)
                    throw new ArgumentOutOfRangeException("recordNumber");

                PutRecord((int)recordNumber, record);
                raise = record.RecordInfo.IsDirty();
                AfterChange(raise);
            }

            if (raise)
                RaiseDirty();
        }

        /// <summary>Frees the record's slot. Safe inside a foreach over the file.</summary>
        public void DeleteRecord(long recordNumber)
        {
            lock (this)
            {
                EnsureOpen();
                if (!IsUsedSlot(recordNumber))
                    return;

                StoreSlot((int)recordNumber, new byte[_slotSize], true);
                if (_txOwner == null)
                    TrimTail();
                AfterChange(false);
            }
        }

        public void MarkRecordAsClean(long recordNumber)
        {
            lock (this)
            {
                EnsureOpen();
                if (!IsUsedSlot(recordNumber))
                    return;

                int slot = (int)recordNumber;
                byte[] image = ReadSlotImage(slot);
                image[0] = (byte)(image[0] & ~RecordMetaInfo.DirtyFlag);
                StoreSlot(slot, image, false);
                AfterChange(false);
            }
        }

        /// <summary>Clears the file's dirty mark; it stays set while some record is still dirty.</summary>
        public void MarkAsClean()
        {
            lock (this)
            {
                EnsureOpen();
                SetFileDirty(_flags.Any(f => (f & RecordMetaInfo.UsedFlag) != 0 && (f & RecordMetaInfo.DirtyFlag) != 0));
                WriteHeader();
                _stream.Flush();
            }
        }

        public bool IsFileDirty()
        {
            lock (this)
            {
                return _header.Dirty;
            }
        }

        /// <summary>The record in the slot, or null when the slot is free.</summary>
        internal DataClass ReadRecord(int slot)
        {
            lock (this)
            {
                if (_stream == null || !IsUsedSlot(slot))
                    return null;
                return Decode(slot, ReadSlotImage(slot));
            }
        }

        internal RecordLayout Layout
        {
            get { return _layout; }
        }

        internal int SlotCount
        {
            get { return _flags.Count; }
        }

        internal void AddIndex(BinaryFileIndex index)
        {
            lock (this)
            {
                _indexes.Add(index);
            }
        }

        #endregion

        #region transactions

        /// <summary>
        /// Starts keeping the before-image of every slot this thread changes. Another thread's transaction on the
        /// same file is waited for. Changes made meanwhile by other threads are theirs and are not rolled back.
        /// </summary>
        public void TransactionBegin()
        {
            lock (this)
            {
                EnsureOpen();
                while (_txOwner != null && _txOwner != Thread.CurrentThread)
                    Monitor.Wait(this);
                EnsureOpen();

                if (_txOwner != null)
                    return;

                _txOwner = Thread.CurrentThread;
                _txImages = new Dictionary<int, byte[]>();
                _journal = new FileStream(JournalPath, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
        }

        public void TransactionCommit()
        {
            lock (this)
            {
                if (_txOwner == null)
                    return;

                EndTransaction();
                TrimTail();
                WriteHeader();
                _stream.Flush();
            }
        }

        /// <summary>Puts back every slot the transaction changed (deletes, clean marks, writes, appends).</summary>
        public void TransactionRollback()
        {
            lock (this)
            {
                if (_txOwner == null)
                    return;

                RollbackLocked();
                WriteHeader();
                _stream.Flush();
            }
        }

        private void RollbackLocked()
        {
            Dictionary<int, byte[]> images = _txImages;
            _txImages = null;
            RestoreImages(images);
            EndTransaction();
            TrimTail();
        }

        private void EndTransaction()
        {
            if (_journal != null)
            {
                _journal.Dispose();
                _journal = null;
            }
            File.Delete(JournalPath);
            _txOwner = null;
            _txImages = null;
            Monitor.PulseAll(this);
        }

        private void RestoreImages(Dictionary<int, byte[]> images)
        {
            bool dirty = false;
            foreach (KeyValuePair<int, byte[]> entry in images.OrderBy(e => e.Key))
            {
                byte[] image = entry.Value ?? new byte[_slotSize];
                if (entry.Value == null && entry.Key >= _flags.Count)
                    continue;

                StoreSlot(entry.Key, image, true);
                dirty |= (image[0] & RecordMetaInfo.UsedFlag) != 0 && (image[0] & RecordMetaInfo.DirtyFlag) != 0;
            }

            if (dirty)
                SetFileDirty(true);
        }

        private void JournalBefore(int slot, byte[] image)
        {
            var w = new BinaryWriter(_journal);
            w.Write(slot);
            w.Write(image != null);
            if (image != null)
                w.Write(image);
            w.Flush();
            _journal.Flush(true);
        }

        private void JournalCancel(int slot)
        {
            var w = new BinaryWriter(_journal);
            w.Write(-slot - 1);
            w.Flush();
            _journal.Flush(true);
        }

        /// <summary>A journal left by a crash inside a transaction is rolled back.</summary>
        private void ReplayJournal()
        {
            if (!File.Exists(JournalPath))
                return;

            var images = new Dictionary<int, byte[]>();
            using (var r = new BinaryReader(File.OpenRead(JournalPath)))
            {
                try
                {
                    while (r.BaseStream.Position < r.BaseStream.Length)
                    {
                        int slot = r.ReadInt32();
                        if (slot < 0)
                        {
                            images.Remove(-slot - 1);
                            continue;
                        }

                        bool exists = r.ReadBoolean();
                        byte[] image = exists ? r.ReadBytes(_slotSize) : null;
                        if (image != null && image.Length != _slotSize)
                            break;
                        if (!images.ContainsKey(slot))
                            images[slot] = image;
                    }
                }
                catch (EndOfStreamException)
                {
                    // a torn last entry: its slot was not yet written
                }
            }

            RestoreImages(images);
            File.Delete(JournalPath);
            WriteHeader();
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// The records in use, in slot order, each read fresh. Records deleted or written during the foreach are
        /// seen as they are when the enumerator reaches them.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        private sealed class Enumerator : IEnumerator
        {
            private readonly BinaryFile _file;
            private int _position = -1;
            private DataClass _current;

            public Enumerator(BinaryFile file)
            {
                _file = file;
            }

            public object Current
            {
                get { return _current; }
            }

            public bool MoveNext()
            {
                lock (_file)
                {
                    while (++_position < _file.SlotCount)
                    {
                        DataClass record = _file.ReadRecord(_position);
                        if (record != null)
                        {
                            _current = record;
                            return true;
                        }
                    }
                }

                _current = null;
                return false;
            }

            public void Reset()
            {
                _position = -1;
                _current = null;
            }
        }

        #endregion

        #region storage

        private void EnsureOpen()
        {
            if (_stream == null)
                throw new InvalidOperationException("BinaryFile is not open: " + PathName);
        }

        private bool IsUsedSlot(long slot)
        {
            return slot >= 0 && slot < _flags.Count && (_flags[(int)slot] & RecordMetaInfo.UsedFlag) != 0;
        }

        private void PutRecord(int slot, DataClass record)
        {
            record.RecordInfo.Flags |= RecordMetaInfo.UsedFlag;
            record.RecordNumber = slot;
            _layout.LinkMeta(record);

            var image = new byte[_slotSize];
            image[0] = record.RecordInfo.Flags;
            _layout.Write(record, image, 1);
            StoreSlot(slot, image, true);
        }

        private DataClass Decode(int slot, byte[] image)
        {
            var record = (DataClass)Activator.CreateInstance(_dataClassType, true);
            record.RecordInfo = new RecordMetaInfo(image[0]);
            _layout.Read(record, image, 1);
            record.RecordNumber = slot;
            return record;
        }

        private byte[] ReadSlotImage(int slot)
        {
            if (slot >= _flags.Count)
                return null;

            var image = new byte[_slotSize];
            _stream.Position = _dataStart + (long)slot * _slotSize;
            int read = 0;
            while (read < _slotSize)
            {
                int n = _stream.Read(image, read, _slotSize - read);
                if (n <= 0)
                    break;
                read += n;
            }
            return image;
        }

        /// <summary>Writes a slot image, journalling it first inside this thread's transaction, and tells the indexes.</summary>
        private void StoreSlot(int slot, byte[] image, bool contentChanged)
        {
            if (_txImages != null)
            {
                if (_txOwner == Thread.CurrentThread)
                {
                    if (!_txImages.ContainsKey(slot))
                    {
                        byte[] before = ReadSlotImage(slot);
                        _txImages[slot] = before;
                        JournalBefore(slot, before);
                    }
                }
                else if (_txImages.Remove(slot))
                {
                    JournalCancel(slot);
                }
            }

            if (slot >= _flags.Count)
            {
                _stream.SetLength(_dataStart + (long)(slot + 1) * _slotSize);
                while (_flags.Count <= slot)
                    _flags.Add(0);
            }

            _stream.Position = _dataStart + (long)slot * _slotSize;
            _stream.Write(image, 0, _slotSize);

            bool wasUsed = (_flags[slot] & RecordMetaInfo.UsedFlag) != 0;
            bool isUsed = (image[0] & RecordMetaInfo.UsedFlag) != 0;
            _flags[slot] = image[0];
            _usedCount += (isUsed ? 1 : 0) - (wasUsed ? 1 : 0);

            if (contentChanged && _indexes.Count > 0)
            {
                DataClass record = isUsed ? Decode(slot, image) : null;
                foreach (BinaryFileIndex index in _indexes)
                    index.OnSlotChanged(slot, record);
            }
        }

        private void AfterChange(bool recordDirty)
        {
            if (recordDirty)
                SetFileDirty(true);
            WriteHeader();
            _stream.Flush();
        }

        private void SetFileDirty(bool dirty)
        {
            _header.Dirty = dirty;
            foreach (MetaBlock meta in _metas)
            {
                DataClass value = meta.Get(this);
                if (value == null)
                    continue;
                if (dirty)
                    value.RecordInfo.MarkAsDirty();
                else
                    value.RecordInfo.MarkAsClean();
            }
        }

        private void RaiseDirty()
        {
            EventWaitHandle handle = EventFileDirty;
            if (handle != null)
                handle.Set();

            EventHandler<BinaryFileEventArgs> handler = EventHandlerFileDirty;
            if (handler != null)
                handler(this, new BinaryFileEventArgs());
        }

        /// <summary>Cuts free slots off the end of the file.</summary>
        private void TrimTail()
        {
            int count = _flags.Count;
            while (count > 0 && (_flags[count - 1] & RecordMetaInfo.UsedFlag) == 0)
                count--;

            if (count == _flags.Count)
                return;

            _flags.RemoveRange(count, _flags.Count - count);
            _stream.SetLength(_dataStart + (long)count * _slotSize);
        }

        private void WriteHeader()
        {
            var buffer = new byte[HeaderSize + _metaSize];
            Array.Copy(Magic, buffer, 4);
            BitConverter.GetBytes(_version).CopyTo(buffer, 4);
            BitConverter.GetBytes(_layout.Size).CopyTo(buffer, 8);
            buffer[12] = (byte)(_header.Dirty ? 1 : 0);
            BitConverter.GetBytes(_metaSize).CopyTo(buffer, 16);

            int offset = HeaderSize;
            foreach (MetaBlock meta in _metas)
            {
                DataClass value = meta.Get(this);
                if (value != null)
                {
                    buffer[offset] = (byte)(value.RecordInfo.Flags | RecordMetaInfo.UsedFlag);
                    meta.Layout.Write(value, buffer, offset + 1);
                }
                offset += 1 + meta.Layout.Size;
            }

            _stream.Position = 0;
            _stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>Reads the header and the meta blocks; false when the file is empty or of another layout.</summary>
        private bool ReadHeader()
        {
            if (_stream.Length < _dataStart)
                return false;

            var buffer = new byte[HeaderSize + _metaSize];
            _stream.Position = 0;
            if (_stream.Read(buffer, 0, buffer.Length) != buffer.Length)
                return false;

            for (int i = 0; i < 4; i++)
            {
                if (buffer[i] != Magic[i])
                    return false;
            }
            if (BitConverter.ToInt32(buffer, 4) != _version || BitConverter.ToInt32(buffer, 8) != _layout.Size
                || BitConverter.ToInt32(buffer, 16) != _metaSize)
                return false;

            _header.Dirty = buffer[12] != 0;

            int offset = HeaderSize;
            foreach (MetaBlock meta in _metas)
            {
                DataClass value = meta.Get(this) ?? (DataClass)Activator.CreateInstance(meta.Type, true);
                value.RecordInfo = new RecordMetaInfo(buffer[offset]);
                meta.Layout.Read(value, buffer, offset + 1);
                meta.Set(this, value);
                offset += 1 + meta.Layout.Size;
            }
            return true;
        }

        private void ReadFlags()
        {
            long slots = (_stream.Length - _dataStart) / _slotSize;
            if (_dataStart + slots * _slotSize != _stream.Length)
                _stream.SetLength(_dataStart + slots * _slotSize);

            _stream.Position = _dataStart;
            var buffer = new byte[_slotSize * Math.Max(1, 65536 / _slotSize)];
            long remaining = slots * _slotSize;
            while (remaining > 0)
            {
                int want = (int)Math.Min(buffer.Length, remaining);
                int read = 0;
                while (read < want)
                {
                    int n = _stream.Read(buffer, read, want - read);
                    if (n <= 0)
                        throw new EndOfStreamException(PathName);
                    read += n;
                }

                for (int i = 0; i < want; i += _slotSize)
                {
                    _flags.Add(buffer[i]);
                    if ((buffer[i] & RecordMetaInfo.UsedFlag) != 0)
                        _usedCount++;
                }
                remaining -= want;
            }
        }

        #endregion
    }
}
