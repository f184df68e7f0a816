// A plain stand-in for the Unity engine's value types, written from the game's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public float this[int index] => index == 0 ? x : index == 1 ? y : index == 2 ? z : throw new IndexOutOfRangeException();

        public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);

        // multiplies component by component
        public void Scale(Vector3 scale)
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        // equal when closer than 1e-5, as in Unity
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 vector && this == vector;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    // keeps the Euler angles it was made from; nothing here rotates
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public enum KeyCode
    {
        Escape, Space, N, R, UpArrow, DownArrow, RightArrow, LeftArrow
    }

    // a contact with another object: a host hands it to OnCollisionEnter, OnCollisionStay or
    // OnCollisionExit through GameObject.SendMessage
    public class Collision
    {
        public Collision(GameObject gameObject, Vector3 normal)
        {
            this.gameObject = gameObject;
            contacts = new[] { new ContactPoint { normal = normal } };
        }

        public GameObject gameObject { get; }
        public Collider collider => gameObject.GetComponent<Collider>();
        public ContactPoint[] contacts { get; }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }
}
