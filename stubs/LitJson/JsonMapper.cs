// Stand-in for LitJson (the JSON library the app was written against), handing the work on to Newtonsoft.Json.
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static JsonData ToObject(string json)
        {
            return new JsonData(JToken.Parse(json));
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Reads one JSON value into wrappers made by <paramref name="factory"/>, as LitJson does: a scalar through
        /// its Set method, an array by SetJsonType(Array) and IList.Add of each item, an object by
        /// SetJsonType(Object) and the IDictionary indexer for each member. A null value gives null.
        /// </summary>
        public static IJsonWrapper ToWrapper(WrapperFactory factory, JsonReader reader)
        {
            return ReadValue(factory, reader);
        }

        private static IJsonWrapper ReadValue(WrapperFactory factory, JsonReader reader)
        {
            reader.Read();
            if (reader.Token == JsonToken.ArrayEnd || reader.Token == JsonToken.Null || reader.Token == JsonToken.None)
                return null;

            IJsonWrapper instance = factory();
            switch (reader.Token)
            {
                case JsonToken.String: instance.SetString((string)reader.Value); return instance;
                case JsonToken.Double: instance.SetDouble((double)reader.Value); return instance;
                case JsonToken.Int: instance.SetInt((int)reader.Value); return instance;
                case JsonToken.Long: instance.SetLong((long)reader.Value); return instance;
                case JsonToken.Boolean: instance.SetBoolean((bool)reader.Value); return instance;
            }

            if (reader.Token == JsonToken.ArrayStart)
            {
                instance.SetJsonType(JsonType.Array);
                while (true)
                {
                    IJsonWrapper item = ReadValue(factory, reader);
                    if (item == null && (reader.Token == JsonToken.ArrayEnd || reader.Token == JsonToken.None))
                        break;
                    ((IList)instance).Add(item);
                }
            }
            else if (reader.Token == JsonToken.ObjectStart)
            {
                instance.SetJsonType(JsonType.Object);
                while (reader.Read() && reader.Token != JsonToken.ObjectEnd)
                {
                    string property = (string)reader.Value;
                    ((IDictionary)instance)[property] = ReadValue(factory, reader);
                }
            }
            return instance;
        }
    }
}
