// Stand-in for JsonFx.Json's JsonReader: Deserialize<T>(string) reads JSON through Newtonsoft.Json.
namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value, JsonSettings.Settings);
        }
    }
}
