using UnityEngine;

public static class Extensions
{
    public static void SetActive(this Transform t, bool active)
    {
        t.gameObject.SetActive(active);
    }

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }
}
