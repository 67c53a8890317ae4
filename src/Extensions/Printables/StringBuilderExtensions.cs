using System.Text;

namespace Extensions.Printables
{
  public static class StringBuilderExtensions
  {
    ///<summary>
    /// Removes the last <paramref name="count"/> characters.
    ///</summary>
    public static StringBuilder RemoveLast(this StringBuilder sb, int count)
    {
      return sb.Remove(sb.Length - count, count);
    }

    ///<summary>
    /// Removes the trailing white space.
    ///</summary>
    public static StringBuilder TrimEnd(this StringBuilder sb)
    {
      int end = sb.Length;
      while (end > 0 && char.IsWhiteSpace(sb[end - 1]))
      {
        end--;
      }
      return sb.Remove(end, sb.Length - end);
    }
  }
}
