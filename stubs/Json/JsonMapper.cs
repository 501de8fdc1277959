// Stand-in for LitJson's JsonMapper: ToObject(string) parses JSON (through Newtonsoft.Json) into a JsonData tree.
namespace LitJson
{
    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(json));
            reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
            return new JsonData(Newtonsoft.Json.Linq.JToken.ReadFrom(reader));
        }
    }
}
