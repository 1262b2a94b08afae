/// <summary>
/// Lets any string, null included, be checked as an instance call, s.IsNullOrEmpty().
/// </summary>
public static class Extensions
{
    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }
}
