/*
 * Attribute for fields and properties that stores an alias name and an AcceptOriginal flag, which
 * defaults to false.
 */
using System;

namespace MIVEFEN.LitJson
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonAlias : Attribute
    {
        public string Alias { get; private set;}
        public bool AcceptOriginal { get; private set;}

        public JsonAlias(string aliasName, bool acceptOriginalName = false)
        {
            Alias = aliasName;
            AcceptOriginal = acceptOriginalName;
        }
    }
}
