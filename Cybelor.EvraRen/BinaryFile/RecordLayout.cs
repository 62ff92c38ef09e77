using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>
    /// The fixed-size layout of a DataClass: its [DataField] members in declaration order, each with a fixed width.
    /// </summary>
    internal sealed class RecordLayout
    {
        internal sealed class Field
        {
            public MemberInfo Member;
            public Type Type;
            public string Name;
            public int Size;
            public int Length;
            public Encoding Encoding;
            public bool IsMetaLink;

            public object GetValue(object target)
            {
                var p = Member as PropertyInfo;
                return p != null ? p.GetValue(target, null) : ((FieldInfo)Member).GetValue(target);
            }

            public void SetValue(object target, object value)
            {
                var p = Member as PropertyInfo;
                if (p != null)
                    p.SetValue(target, value, null);
                else
                    ((FieldInfo)Member).SetValue(target, value);
            }
        }

        private static readonly Dictionary<string, RecordLayout> _cache = new Dictionary<string, RecordLayout>();

        public readonly Type Type;
        public readonly List<Field> Fields = new List<Field>();
        public readonly int Size;

        public static RecordLayout Get(Type type, EncodingTypeAttribute.SupportedTypes fileEncoding)
        {
            string key = type.AssemblyQualifiedName + "|" + fileEncoding;
            lock (_cache)
            {
                RecordLayout layout;
                if (!_cache.TryGetValue(key, out layout))
                {
                    layout = new RecordLayout(type, fileEncoding);
                    _cache[key] = layout;
                }
                return layout;
            }
        }

        private RecordLayout(Type type, EncodingTypeAttribute.SupportedTypes fileEncoding)
        {
            Type = type;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(DataClass) && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);

            foreach (Type t in chain)
            {
                var members = t.GetProperties(flags).Cast<MemberInfo>().Concat(t.GetFields(flags))
                    .Select(m => new { Member = m, Attr = (DataFieldAttribute)Attribute.GetCustomAttribute(m, typeof(DataFieldAttribute)) })
                    .Where(x => x.Attr != null)
                    .OrderBy(x => x.Attr.Order).ThenBy(x => x.Member.MetadataToken);

                foreach (var m in members)
                {
                    var field = new Field
                    {
                        Member = m.Member,
                        Type = m.Member is PropertyInfo ? ((PropertyInfo)m.Member).PropertyType : ((FieldInfo)m.Member).FieldType,
                        Name = m.Attr.Name ?? m.Member.Name
                    };

                    if (field.Type == typeof(RecordMetaInfo))
                    {
                        // Not stored in the body: bound to the record's own RecordInfo.
                        field.IsMetaLink = true;
                    }
                    else if (field.Type == typeof(string))
                    {
                        var enc = (EncodingTypeAttribute)Attribute.GetCustomAttribute(m.Member, typeof(EncodingTypeAttribute));
                        var kind = enc == null || enc.Type == EncodingTypeAttribute.SupportedTypes.None ? fileEncoding : enc.Type;
                        field.Length = m.Attr.Length > 0 ? m.Attr.Length : 256;
                        field.Encoding = GetEncoding(kind);
                        field.Size = 2 + field.Length * BytesPerChar(kind);
                    }
                    else
                    {
                        field.Size = SizeOf(field.Type);
                    }

                    Fields.Add(field);
                    Size += field.Size;
                }
            }
        }

        private static Encoding GetEncoding(EncodingTypeAttribute.SupportedTypes kind)
        {
            switch (kind)
            {
                case EncodingTypeAttribute.SupportedTypes.UTF16:
                    return new UnicodeEncoding(false, false);
                case EncodingTypeAttribute.SupportedTypes.ASCII:
                    return Encoding.ASCII;
                case EncodingTypeAttribute.SupportedTypes.Bytes:
                case EncodingTypeAttribute.SupportedTypes.Raw:
                    return Encoding.GetEncoding(28591);
                default:
                    return new UTF8Encoding(false);
            }
        }

        private static int BytesPerChar(EncodingTypeAttribute.SupportedTypes kind)
        {
            switch (kind)
            {
                case EncodingTypeAttribute.SupportedTypes.UTF16:
                    return 2;
                case EncodingTypeAttribute.SupportedTypes.ASCII:
                case EncodingTypeAttribute.SupportedTypes.Bytes:
                case EncodingTypeAttribute.SupportedTypes.Raw:
                    return 1;
                default:
                    return 3;
            }
        }

        private static int SizeOf(Type t)
        {
            if (t == typeof(bool) || t == typeof(byte)) return 1;
            if (t == typeof(ushort)) return 2;
            if (t == typeof(int) || t == typeof(uint)) return 4;
            if (t == typeof(long) || t == typeof(DateTime)) return 8;
            if (t == typeof(Guid) || t == typeof(decimal)) return 16;
            throw new NotSupportedException("BinaryFile: unsupported field type " + t.FullName);
        }

        /// <summary>Writes the record's fields into <paramref name="buffer"/> at <paramref name="offset"/> (Size bytes).</summary>
        public void Write(DataClass record, byte[] buffer, int offset)
        {
            Array.Clear(buffer, offset, Size);
            var ms = new MemoryStream(buffer, offset, Size);
            var w = new BinaryWriter(ms);
            foreach (Field f in Fields)
            {
                if (f.IsMetaLink)
                    continue;

                long start = ms.Position;
                object v = f.GetValue(record);
                Type t = f.Type;
                if (t == typeof(string))
                {
                    var s = (string)v;
                    if (s == null)
                    {
                        w.Write(ushort.MaxValue);
                    }
                    else
                    {
                        if (s.Length > f.Length)
                            s = s.Substring(0, f.Length);
                        byte[] bytes = f.Encoding.GetBytes(s);
                        int n = Math.Min(bytes.Length, f.Size - 2);
                        w.Write((ushort)n);
                        w.Write(bytes, 0, n);
                    }
                }
                else if (t == typeof(bool)) w.Write((bool)v);
                else if (t == typeof(byte)) w.Write((byte)v);
                else if (t == typeof(ushort)) w.Write((ushort)v);
                else if (t == typeof(int)) w.Write((int)v);
                else if (t == typeof(uint)) w.Write((uint)v);
                else if (t == typeof(long)) w.Write((long)v);
                else if (t == typeof(DateTime)) w.Write(((DateTime)v).ToBinary());
                else if (t == typeof(Guid)) w.Write(((Guid)v).ToByteArray());
                else if (t == typeof(decimal)) w.Write((decimal)v);
                ms.Position = start + f.Size;
            }
        }

        /// <summary>Fills the record's fields from <paramref name="buffer"/> at <paramref name="offset"/>.</summary>
        public void Read(DataClass record, byte[] buffer, int offset)
        {
            var ms = new MemoryStream(buffer, offset, Size, false);
            var r = new BinaryReader(ms);
            foreach (Field f in Fields)
            {
                if (f.IsMetaLink)
                {
                    f.SetValue(record, record.RecordInfo);
                    continue;
                }

                long start = ms.Position;
                Type t = f.Type;
                object v;
                if (t == typeof(string))
                {
                    ushort n = r.ReadUInt16();
                    v = n == ushort.MaxValue ? null : f.Encoding.GetString(r.ReadBytes(n));
                }
                else if (t == typeof(bool)) v = r.ReadBoolean();
                else if (t == typeof(byte)) v = r.ReadByte();
                else if (t == typeof(ushort)) v = r.ReadUInt16();
                else if (t == typeof(int)) v = r.ReadInt32();
                else if (t == typeof(uint)) v = r.ReadUInt32();
                else if (t == typeof(long)) v = r.ReadInt64();
                else if (t == typeof(DateTime)) v = DateTime.FromBinary(r.ReadInt64());
                else if (t == typeof(Guid)) v = new Guid(r.ReadBytes(16));
                else v = r.ReadDecimal();
                f.SetValue(record, v);
                ms.Position = start + f.Size;
            }
        }

        /// <summary>Binds the record's RecordMetaInfo-typed [DataField] members to its RecordInfo.</summary>
        public void LinkMeta(DataClass record)
        {
            foreach (Field f in Fields)
            {
                if (f.IsMetaLink)
                    f.SetValue(record, record.RecordInfo);
            }
        }
    }
}
