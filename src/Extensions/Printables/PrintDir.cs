/*
 * Names the two print directions, horizontal and vertical, for printables.
 */
namespace Extensions.Printables
{
  public enum PrintDir
  {
    Horizontal,
    Vertical
  }
}
