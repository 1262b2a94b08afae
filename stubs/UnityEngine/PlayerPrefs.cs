using System;
using System.Collections;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue) { return 0; }
        public static void SetInt(string key, int value) { }
        public static float GetFloat(string key) { return 0f; }
        public static void SetFloat(string key, float value) { }
        public static void Save() { }
    }

}
