// Stand-in for JsonFx.Json's JsonReader: Deserialize<T>(string) reads JSON through Newtonsoft.Json; empty input gives default(T).
namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return default(T);
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value, JsonSettings.Settings);
        }
    }
}
