// Stand-in for LitJson (the JSON library the app was written against), handing the work on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Specialized;

namespace LitJson
{
    /// <summary>A JSON value that <see cref="JsonMapper.ToWrapper"/> fills: a list, an ordered map or a scalar.</summary>
    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean();
        double GetDouble();
        int GetInt();
        JsonType GetJsonType();
        long GetLong();
        string GetString();

        void SetBoolean(bool val);
        void SetDouble(double val);
        void SetInt(int val);
        void SetJsonType(JsonType type);
        void SetLong(long val);
        void SetString(string val);

        string ToJson();
        void ToJson(JsonWriter writer);
    }

    public delegate IJsonWrapper WrapperFactory();
}
