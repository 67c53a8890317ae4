using System;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// The field or property is neither written to nor read from JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreAttribute : Attribute
    {
    }
}
