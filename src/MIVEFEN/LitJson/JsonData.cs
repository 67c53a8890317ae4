namespace MIVEFEN.LitJson
{
    /// <summary>
    /// A JSON value of any kind, as the LitJson package holds it.
    /// </summary>
    public class JsonData : global::LitJson.JsonData
    {
    }
}
