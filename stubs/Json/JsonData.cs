// Stand-in for LitJson's JsonData: a parsed JSON value; Count, indexing by key, ToString giving a value's plain text.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        private JToken token;

        public JsonData(JToken token)
        {
            this.token = token;
        }

        public int Count
        {
            get
            {
                if (token is JObject) return ((JObject)token).Count;
                if (token is JArray) return ((JArray)token).Count;
                // Returns 0 for a non-collection in this stub, where LitJson throws.
                return 0;
            }
        }

        public JsonData this[string key]
        {
            get
            {
                JToken value = ((JObject)token)[key];
                // A missing key gives null in this stub, where LitJson throws.
                return value == null ? null : new JsonData(value);
            }
        }

        public override string ToString()
        {
            JValue value = token as JValue;
            if (value != null)
            {
                return value.Value == null ? string.Empty : System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            }
            return token.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
