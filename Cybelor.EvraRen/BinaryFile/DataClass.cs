using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>
    /// Base of a fixed-size record. Its [DataField] members are stored in declaration order.
    /// A new record has RecordNumber -1 and a clean, unused RecordInfo.
    /// </summary>
    public abstract class DataClass
    {
        protected DataClass()
        {
            RecordNumber = -1;
            RecordInfo = new RecordMetaInfo();
        }

        /// <summary>The slot the record is stored in, or -1 when it has not been stored.</summary>
        public int RecordNumber { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public RecordMetaInfo RecordInfo { get; internal set; }

        /// <summary>A copy of the record, with its own RecordInfo.</summary>
        public virtual object Clone()
        {
            var copy = (DataClass)MemberwiseClone();
            copy.RecordInfo = new RecordMetaInfo(RecordInfo.Flags);
            RecordLayout.Get(GetType(), EncodingTypeAttribute.SupportedTypes.UTF8).LinkMeta(copy);
            return copy;
        }

        /// <summary>The [DataField] members as a sequence of elements, one per field, in declaration order.</summary>
        public string ToXml()
        {
            var sb = new StringBuilder();
            var settings = new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment, OmitXmlDeclaration = true };
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                foreach (RecordLayout.Field f in RecordLayout.Get(GetType(), EncodingTypeAttribute.SupportedTypes.UTF8).Fields)
                {
                    if (f.IsMetaLink)
                        continue;

                    object v = f.GetValue(this);
                    string text;
                    if (v == null) text = string.Empty;
                    else if (v is DateTime) text = XmlConvert.ToString((DateTime)v, XmlDateTimeSerializationMode.RoundtripKind);
                    else if (v is bool) text = XmlConvert.ToString((bool)v);
                    else text = Convert.ToString(v, CultureInfo.InvariantCulture);
                    w.WriteElementString(f.Name, text);
                }
            }
            return sb.ToString();
        }
    }
}
