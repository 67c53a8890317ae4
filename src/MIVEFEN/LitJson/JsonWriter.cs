using System.Text;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Writes JSON text into a StringBuilder (PrettyPrint for indented output).
    /// </summary>
    public class JsonWriter : global::LitJson.JsonWriter
    {
        public JsonWriter(StringBuilder sb) : base(sb)
        {
        }
    }
}
