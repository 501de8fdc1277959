// Stand-in for JsonFx.Json's JsonWriter: Serialize(object) writes JSON through Newtonsoft.Json with JsonFx's member rules.
namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, JsonSettings.Settings);
        }
    }
}
