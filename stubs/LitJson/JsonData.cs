// Stand-in for LitJson (the JSON library the app was written against), handing the work on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace LitJson
{
    /// <summary>A parsed JSON value (from <see cref="JsonMapper.ToObject(string)"/>): members by name, text by cast.</summary>
    public class JsonData
    {
        private readonly JToken _token;

        internal JsonData(JToken token)
        {
            _token = token;
        }

        /// <summary>The member of an object, or null when it has none of that name.</summary>
        public JsonData this[string propName]
        {
            get
            {
                JToken member = _token[propName];
                return member == null ? null : new JsonData(member);
            }
        }

        public static explicit operator string(JsonData data)
        {
            return data == null || data._token.Type == JTokenType.Null ? null : (string)data._token;
        }

        public override string ToString()
        {
            return _token.Type == JTokenType.String ? (string)_token : _token.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
