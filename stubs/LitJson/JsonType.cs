// Stand-in for LitJson (the JSON library the app was written against), handing the work on to Newtonsoft.Json.
namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
