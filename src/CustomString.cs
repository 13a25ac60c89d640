/*
 * Static helpers that each copy the input into a fresh StringBuilder, apply one Format, Replace,
 * Insert or Remove, and return the result as a new string, leaving the source untouched.
 */
using System.Text;
public class CustomString
{
    public static string Format(string format, params object[] arg)
    {
        StringBuilder _buffer = new StringBuilder();

        _buffer = _buffer.AppendFormat(format, arg);

        return _buffer.ToString();
    }

    public static string Replace(string source, string compare, string arg)
    {
        StringBuilder _buffer = new StringBuilder(source);
        _buffer = _buffer.Replace(compare, arg);
        return _buffer.ToString();
    }

    /// <summary>
    /// Index and length are passed straight through, so out-of-range values throw
    /// ArgumentOutOfRangeException from StringBuilder.
    /// </summary>
    public static string Insert(string source, int index, string arg)
    {
        StringBuilder _buffer = new StringBuilder(source);
        _buffer = _buffer.Insert(index, arg);
        return _buffer.ToString();
    }

    public static string Remove(string source, int index, int length)
    {
        StringBuilder _buffer = new StringBuilder(source);
        _buffer = _buffer.Remove(index, length);
        return _buffer.ToString();
    }
}
