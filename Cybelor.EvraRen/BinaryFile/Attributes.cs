using System;
using System.Runtime.CompilerServices;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>
    /// Marks a <see cref="BinaryFile"/> class with its format version. The version is substituted for <c>{0}</c>
    /// in the file name, so that a changed record layout goes to a new file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BinaryFileAttribute : Attribute
    {
        public BinaryFileAttribute(int version)
        {
            Version = version;
        }

        public int Version { get; private set; }

        /// <summary>Only fixed-size records (false) are supported.</summary>
        public bool IsDelimited { get; set; }

        public override string ToString()
        {
            return Version.ToString();
        }
    }

    /// <summary>
    /// Marks a DataClass field of a <see cref="BinaryFile"/> subclass as a header block kept in the file.
    /// It is loaded by Open() and written back on every change, Flush and Close.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BinaryFileMetaAttribute : Attribute
    {
        public BinaryFileMetaAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>Stored in the file (otherwise kept in memory only).</summary>
        public bool IsPersistent { get; set; }

        /// <summary>Flush() forces the file through to the disk.</summary>
        public bool IsSafe { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DataClassAttribute : Attribute
    {
        public bool IsManaged { get; set; }
    }

    /// <summary>
    /// Marks a persisted member of a DataClass. Members are laid out in declaration order (the compiler fills in
    /// the line number); strings take <see cref="Length"/> characters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DataFieldAttribute : Attribute
    {
        public DataFieldAttribute([CallerLineNumber] int order = 0)
        {
            Order = order;
        }

        public DataFieldAttribute(string name, [CallerLineNumber] int order = 0)
        {
            Name = name;
            Order = order;
        }

        public string Name { get; private set; }

        public int Length { get; set; }

        internal int Order { get; private set; }
    }

    /// <summary>
    /// Text encoding of a file (on the BinaryFile class) or of one string field (on the member).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class EncodingTypeAttribute : Attribute
    {
        public enum SupportedTypes
        {
            UTF8,
            UTF16,
            ASCII,
            Text,
            None,
            Bytes,
            Raw
        }

        public EncodingTypeAttribute(SupportedTypes type)
        {
            Type = type;
        }

        public SupportedTypes Type { get; private set; }
    }
}
