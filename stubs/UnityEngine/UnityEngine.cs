// Stand-in for the Unity engine, which is not on these machines and is not rebuilt: only the members
// that src/ calls, and what the host's side (example/) needs to set up a scene and hold a key.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }
        public float magnitude
        {
            get { return System.MathF.Sqrt(x * x + y * y); }
        }
        // A zero vector normalizes to zero, never NaN.
        public Vector2 normalized
        {
            get { return magnitude > 0 ? this / magnitude : zero; }
        }
        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }
        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }
        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }
        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }
        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)System.MathF.Floor(f);
        }
        public static float Pow(float f, float p)
        {
            return System.MathF.Pow(f, p);
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        // The int form never returns max.
        public static int Range(int min, int max)
        {
            return min < max ? generator.Next(min, max) : min;
        }
        // The float form can return max.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));
        }
    }

    public enum KeyCode
    {
        R
    }

    public static class Input
    {
        // The keys the host's side holds down this frame.
        public static HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key)
        {
            return HeldKeys.Contains(key);
        }
    }

    // The objects alive in the scene, that is, what is on screen.
    public static class Scene
    {
        public static List<GameObject> Objects = new List<GameObject>();
    }

    public class Transform
    {
        public Vector2 position;
        public Vector2 localScale = new Vector2(1, 1);
    }

    public class Component
    {
        public Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class GameObject
    {
        public Transform transform = new Transform();
        public List<Component> components = new List<Component>();
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class MonoBehaviour
    {
        // A new object copied from the original, with its components, put in the scene.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject();
            copy.transform.position = original.transform.position;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                copy.components.Add(component.Copy());
            }
            Scene.Objects.Add(copy);
            return copy;
        }
        public static void Destroy(GameObject obj)
        {
            Scene.Objects.Remove(obj);
        }
    }
}
