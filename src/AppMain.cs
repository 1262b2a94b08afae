using System;
using UnityEngine;

/// <summary>The app's root object.</summary>
public class AppMain : MonoSingleton<AppMain>
{
    public void ClearOnBackStack() { }
    public void PushOnBack(Action onBack) { }
    public void PopOnBack() { }
}
