using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>
    /// Looks records up by the values of one or more fields (compared as text, ignoring case). Built on first use
    /// and kept up to date by the file on every append, write, delete and rollback.
    /// Where several records share a key, the one in the highest slot (the latest appended) comes first.
    /// </summary>
    public class BinaryFileIndex
    {
        private readonly BinaryFile _file;
        private readonly RecordLayout.Field[] _fields;
        private Dictionary<string, List<int>> _map;
        private readonly Dictionary<int, string> _slotKeys = new Dictionary<int, string>();

        public BinaryFileIndex(BinaryFile file, params string[] fields)
        {
            _file = file;
            _fields = fields.Select(name =>
            {
                RecordLayout.Field field = file.Layout.Fields.FirstOrDefault(f => f.Member.Name == name)
                                           ?? file.Layout.Fields.FirstOrDefault(f => f.Name == name);
                if (field == null || field.IsMetaLink)
                    throw new ArgumentException("No data field " + name + " in " + file.Layout.Type.Name, "fields");
                return field;
            }).ToArray();
            file.AddIndex(this);
        }

        /// <summary>The latest record whose fields equal <paramref name="keys"/>, or null.</summary>
        public DataClass LoadRecord(params object[] keys)
        {
            lock (_file)
            {
                List<int> slots = Find(keys);
                return slots == null || slots.Count == 0 ? null : _file.ReadRecord(slots[slots.Count - 1]);
            }
        }

        /// <summary>All records whose fields equal <paramref name="keys"/>, in slot order.</summary>
        public DataClass[] LoadRecords(params object[] keys)
        {
            lock (_file)
            {
                List<int> slots = Find(keys);
                return slots == null ? new DataClass[0] : slots.Select(s => _file.ReadRecord(s)).Where(r => r != null).ToArray();
            }
        }

        /// <summary>
        /// Stores the record over the latest record with this key, or appends it when there is none.
        /// With <paramref name="markDirty"/> the record is marked dirty first.
        /// </summary>
        public void WriteRecord(object key, DataClass record, bool markDirty)
        {
            lock (_file)
            {
                List<int> slots = Find(key as object[] ?? new[] { key });
                if (slots != null && slots.Count > 0)
                {
                    if (markDirty)
                        record.RecordInfo.MarkAsDirty();
                    _file.WriteRecord(slots[slots.Count - 1], record);
                }
                else
                {
                    _file.AppendRecord(record, markDirty);
                }
            }
        }

        internal void Invalidate()
        {
            _map = null;
            _slotKeys.Clear();
        }

        internal void OnSlotChanged(int slot, DataClass record)
        {
            if (_map == null)
                return;

            string oldKey;
            if (_slotKeys.TryGetValue(slot, out oldKey))
            {
                _map[oldKey].Remove(slot);
                _slotKeys.Remove(slot);
            }

            if (record != null)
                Add(slot, KeyOf(record));
        }

        private List<int> Find(object[] keys)
        {
            if (!_file.IsOpen())
                return null;

            if (_map == null)
            {
                _map = new Dictionary<string, List<int>>(StringComparer.OrdinalIgnoreCase);
                for (int slot = 0; slot < _file.SlotCount; slot++)
                {
                    DataClass record = _file.ReadRecord(slot);
                    if (record != null)
                        Add(slot, KeyOf(record));
                }
            }

            List<int> slots;
            return _map.TryGetValue(MakeKey(keys), out slots) ? slots : null;
        }

        private void Add(int slot, string key)
        {
            List<int> slots;
            if (!_map.TryGetValue(key, out slots))
            {
                slots = new List<int>();
                _map[key] = slots;
            }

            int at = slots.BinarySearch(slot);
            if (at < 0)
                slots.Insert(~at, slot);
            _slotKeys[slot] = key;
        }

        private string KeyOf(DataClass record)
        {
            return MakeKey(_fields.Select(f => f.GetValue(record)).ToArray());
        }

        private static string MakeKey(object[] values)
        {
            return string.Join("\u0001", values.Select(v =>
            {
                if (v == null) return string.Empty;
                if (v is Guid) return ((Guid)v).ToString("D");
                var formattable = v as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : v.ToString();
            }).ToArray());
        }
    }
}
