// Stand-in for LitJson (the JSON library the app was written against), handing the work on to Newtonsoft.Json.
using System;
using System.IO;
using System.Numerics;

namespace LitJson
{
    internal enum JsonToken
    {
        None,
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }

    /// <summary>
    /// Reads JSON token by token for <see cref="JsonMapper.ToWrapper"/>. As LitJson does, a whole number that fits
    /// an int is an Int, a larger one a Long, any other number a Double; dates stay strings.
    /// </summary>
    public class JsonReader
    {
        private readonly Newtonsoft.Json.JsonTextReader _reader;

        public JsonReader(TextReader reader)
        {
            _reader = new Newtonsoft.Json.JsonTextReader(reader)
            {
                DateParseHandling = Newtonsoft.Json.DateParseHandling.None,
                FloatParseHandling = Newtonsoft.Json.FloatParseHandling.Double
            };
        }

        internal JsonToken Token { get; private set; }

        internal object Value { get; private set; }

        internal bool Read()
        {
            do
            {
                if (!_reader.Read())
                {
                    Token = JsonToken.None;
                    Value = null;
                    return false;
                }
            }
            while (_reader.TokenType == Newtonsoft.Json.JsonToken.Comment);

            Value = _reader.Value;
            switch (_reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartObject: Token = JsonToken.ObjectStart; break;
                case Newtonsoft.Json.JsonToken.EndObject: Token = JsonToken.ObjectEnd; break;
                case Newtonsoft.Json.JsonToken.StartArray: Token = JsonToken.ArrayStart; break;
                case Newtonsoft.Json.JsonToken.EndArray: Token = JsonToken.ArrayEnd; break;
                case Newtonsoft.Json.JsonToken.PropertyName: Token = JsonToken.PropertyName; break;
                case Newtonsoft.Json.JsonToken.String: Token = JsonToken.String; break;
                case Newtonsoft.Json.JsonToken.Boolean: Token = JsonToken.Boolean; break;
                case Newtonsoft.Json.JsonToken.Float: Token = JsonToken.Double; Value = Convert.ToDouble(Value); break;
                case Newtonsoft.Json.JsonToken.Integer:
                    if (Value is BigInteger)
                    {
                        Token = JsonToken.Double;
                        Value = (double)(BigInteger)Value;
                    }
                    else
                    {
                        long n = Convert.ToInt64(Value);
                        if (n >= int.MinValue && n <= int.MaxValue)
                        {
                            Token = JsonToken.Int;
                            Value = (int)n;
                        }
                        else
                        {
                            Token = JsonToken.Long;
                            Value = n;
                        }
                    }
                    break;
                default: Token = JsonToken.Null; Value = null; break;
            }
            return true;
        }
    }
}
