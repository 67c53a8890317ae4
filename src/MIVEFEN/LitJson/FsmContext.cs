/*
 * Holds a Lexer alongside NextState, StateStack and Return state fields.
 */
namespace MIVEFEN.LitJson {
internal class FsmContext
{
    public Lexer Lexer;
    public int NextState;
    public int StateStack;
    public bool Return;
}
}
