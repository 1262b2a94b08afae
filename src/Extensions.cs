using UnityEngine;


public static class Extensions
{
    // MeshItemBase.Show(bool): transform.SetActive(isShow) — Transform has no SetActive in Unity.
    public static void SetActive(this Transform t, bool active) { t.gameObject.SetActive(active); }
    // SGPC*PlayerView: path_str.IsNullOrEmpty()
    public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);
}
