// Stands in for Unity's engine type UnityEngine.Mathf.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds only a few of Unity's Mathf members; code that calls any other member will not build
    /// against this stub.
    /// </summary>
    public static class Mathf
    {
        public const float Rad2Deg = (float)(180.0 / Math.PI);
        public static float Asin(float f) { return (float)Math.Asin(f); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }
}
