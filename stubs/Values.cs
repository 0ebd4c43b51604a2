// Stand-in for the Unity engine (not the real thing): the value types, time, layers and attributes
// that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public record struct Vector2(float x, float y)
	{
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 left => new Vector2(-1, 0);
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 down => new Vector2(0, -1);
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	// Rotations in the plane only: about z. A zero quaternion turns nothing.
	public record struct Quaternion(float x, float y, float z, float w)
	{
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		float angle => 2 * MathF.Atan2(z, w);
		public static Quaternion Euler(float x, float y, float z) => new Quaternion(0, 0, MathF.Sin(z * Mathf.Deg2Rad / 2), MathF.Cos(z * Mathf.Deg2Rad / 2));
		public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(v.x * MathF.Cos(q.angle) - v.y * MathF.Sin(q.angle), v.x * MathF.Sin(q.angle) + v.y * MathF.Cos(q.angle), v.z);
	}

	public record struct Color(float r, float g, float b, float a = 1f)
	{
		public static Color red => new Color(1, 0, 0);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);
		public static Color Lerp(Color p, Color q, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			return new Color(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180;
		public static float Abs(float f) => MathF.Abs(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Clamp(float v, float min, float max) => MathF.Min(MathF.Max(v, min), max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		/// <summary>
		/// For a negative t this differs from Unity, which wraps with a floor: PingPong(-0.5, 1)
		/// gives -0.5 here and 0.5 in Unity.
		/// </summary>
		public static float PingPong(float t, float length) => length - MathF.Abs(t % (2 * length) - length);
	}

	public static class Random
	{
		static readonly System.Random r = new System.Random();
		/// <summary>
		/// The result never reaches max here, while Unity's float Range can return max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime => 0.02f;
		public static float timeScale { get; set; } = 1f;
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default" };
		public int value;
		public static int NameToLayer(string name)
		{
			// An unknown name is added as the next layer here, while Unity returns -1; GetMask
			// therefore also sets a bit for any new name.
			if (!names.Contains(name))
			{
				names.Add(name);
			}
			return names.IndexOf(name);
		}
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				mask |= 1 << NameToLayer(n);
			}
			return mask;
		}
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public enum KeyCode { Return = 13, Escape = 27 }

	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
