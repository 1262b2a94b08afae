using System;
using System.Collections;

namespace UnityEngine
{
    // ---------------------------------------------------------------- math / value types
    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return default(Vector2); } }
    }

    public struct Vector3
    {
        public static Vector3 zero { get { return default(Vector3); } }
        public static Vector3 one { get { return default(Vector3); } }
    }

    public struct Color
    {
        public Color(float r, float g, float b, float a) { }
        public static Color black { get { return default(Color); } }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
        public float x { get { return 0f; } }
        public float y { get { return 0f; } }
        public float width { get { return 0f; } }
        public float height { get { return 0f; } }
    }

    public struct Matrix4x4 { }

    public struct Mathf
    {
        public static float Max(float a, float b) { return 0f; }
        public static float Min(float a, float b) { return 0f; }
    }

}
