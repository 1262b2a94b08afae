using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;

public class LocalizationConfig : Singleton<LocalizationConfig>
{
    public string GetStringByName(string key) => default;
}

public class AppInfoConfig : Singleton<AppInfoConfig>
{
    public string GetValueByKey(string key) => default;
}
