// Stand-in for JsonFx.Json's reflection rules, handed on to Newtonsoft.Json: public fields and public get/set properties,
// [JsonIgnore] members left out, enums as numbers (names are read too), ObscuredInt/Long/String as their plain values.
using System;
using System.Reflection;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    internal static class JsonSettings
    {
        /// <summary>
        /// Replace builds fresh collections when reading, where Newtonsoft's default Auto adds
        /// items to lists a constructor already filled; DateParseHandling.None keeps date-like
        /// strings as strings.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new JsonFxContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
            Converters = { new ObscuredConverter() },
        };
    }

    internal class JsonFxContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            foreach (FieldInfo field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsDefined(typeof(JsonIgnoreAttribute), true))
                {
                    members.Add(field);
                }
            }
            foreach (PropertyInfo property in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0 && property.GetGetMethod() != null && property.GetSetMethod() != null
                    && !property.IsDefined(typeof(JsonIgnoreAttribute), true))
                {
                    members.Add(property);
                }
            }
            return members;
        }
    }

    internal class ObscuredConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ObscuredInt) || objectType == typeof(ObscuredLong) || objectType == typeof(ObscuredString);
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ObscuredInt) writer.WriteValue((int)(ObscuredInt)value);
            else if (value is ObscuredLong) writer.WriteValue((long)(ObscuredLong)value);
            else writer.WriteValue((string)(ObscuredString)value);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == typeof(ObscuredString))
            {
                return reader.TokenType == JsonToken.Null ? null : (ObscuredString)Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            // A null token reads as 0 here, where Newtonsoft throws when null meets a plain int or
            // long.
            long value = reader.TokenType == JsonToken.Null ? 0 : Convert.ToInt64(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
            if (objectType == typeof(ObscuredInt))
            {
                return (ObscuredInt)(int)value;
            }
            return (ObscuredLong)value;
        }
    }
}
