using System;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// The field or property is written to and read from JSON even when it is not public.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIncludeAttribute : Attribute
    {
    }
}
