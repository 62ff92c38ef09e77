// Stand-in for LitJson (the JSON library the app was written against), handing the work on to Newtonsoft.Json.
namespace LitJson
{
    /// <summary>Named by IJsonWrapper.ToJson(JsonWriter); the app writes JSON only through JsonMapper.ToJson.</summary>
    public class JsonWriter
    {
    }
}
