// Stand-in for the Unity engine's 2D math: vectors, rotation about z, colours.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 ClampMagnitude(Vector2 v, float max) => v.magnitude > max ? v * (max / v.magnitude) : v;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 ClampMagnitude(Vector3 v, float max) => v.magnitude > max ? v * (max / v.magnitude) : v;
}

public struct Quaternion
{
    public float angle;

    public static Quaternion identity => default;
    /// <summary>
    /// Only the z angle is kept and x and y are ignored, unlike Unity's full 3D rotation.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float a = q.angle * MathF.PI / 180, c = MathF.Cos(a), s = MathF.Sin(a);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}

public static class Mathf
{
    public static float Abs(float f) => MathF.Abs(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public struct Color
{
    public float r, g, b;

    /// <summary>
    /// Yellow is exactly 1,1,0 here with no alpha, unlike Unity's yellow of 1, 0.92, 0.016.
    /// </summary>
    public static Color yellow => new Color { r = 1, g = 1 };
    public static Color red => new Color { r = 1 };
}
