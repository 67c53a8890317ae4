/*
 * Formats any sequence as a brace-delimited string, either on one line or with one element per
 * indented line. The shorter overloads fill in defaults: a horizontal layout, and each element's
 * ToString with "null" for null items. They all pass through to the four-argument overload, which
 * picks one of the two static Options delimiter sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Extensions.Printables
{
  public static class PrintableExtensions
  {
    private static readonly Options horizontalOptions = new Options("{ ", ", ", " }");
    private static readonly Options verticalOptions = new Options("{\n  ", ",\n  ", "\n}");

    public struct Options
    {
      public string opening;
      public string separator;
      public string ending;

      public Options(string opening, string separator, string ending)
      {
        this.opening = opening;
        this.separator = separator;
        this.ending = ending;
      }
    }

    #region ToString

    ///<summary>
    /// Returns a string message depending on whether the passed object <paramref name="item"/> is null.
    ///</summary>
    private static string ToString<T>(T item)
    {
      return item == null ? "null" : item.ToString();
    }

    #endregion

    #region Collections

    public static string ToPrintableString<T>(this IEnumerable<T> collection)
    {
      return collection.ToPrintableString(PrintDir.Horizontal);
    }

    public static string ToPrintableString<T>(this IEnumerable<T> collection, PrintDir dir)
    {
      return collection.ToPrintableString<T, string>(ToString<T>, dir);
    }

    public static string ToPrintableString<T, TOut>(this IEnumerable<T> collection, Func<T, TOut> func)
    {
      return collection.ToPrintableString(func, PrintDir.Horizontal);
    }

    public static string ToPrintableString<T, TOut>(this IEnumerable<T> collection, Func<T, TOut> func, PrintDir dir)
    {
      if (collection == null)
      {
        return "<nullCollection>";
      }

      // An empty sequence returns "{}" straight away, without the padded delimiters, so it never
      // reaches the separator removal below.
      if (collection.Count() == 0)
      {
        return "{}";
      }

      // Any PrintDir value other than Horizontal gets the vertical layout.
      Options options = dir == PrintDir.Horizontal
                          ? horizontalOptions
                          : verticalOptions;

      StringBuilder sb = new StringBuilder();

      sb.Append(options.opening);

      foreach (var item in collection)
      {
        // The result of func is appended through StringBuilder, so TOut can be any type, not only
        // string.
        sb.Append(func(item))
          .Append(options.separator);
      }

      // Drops the separator that follows the last item before the ending is added. For example,
      // items 1 and 2 printed horizontally give "{ 1, 2 }".
      sb.RemoveLast(options.separator.Length)
        .TrimEnd();
      sb.Append(options.ending);

      return sb.ToString();
    }

    #endregion
  }
}
