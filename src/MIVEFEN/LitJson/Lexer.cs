namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Tokenizer state of a reader; the text itself is read by the LitJson package.
    /// </summary>
    internal class Lexer
    {
    }
}
