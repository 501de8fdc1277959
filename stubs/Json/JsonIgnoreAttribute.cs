// Stand-in for JsonFx.Json's JsonIgnoreAttribute: marks a field or property that JsonWriter leaves out.
using System;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class JsonIgnoreAttribute : Attribute
    {
    }
}
