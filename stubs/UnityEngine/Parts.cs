// Stand-in for the Unity engine: input, sprites, the simple rigidbody, scenes and the text label.
// Nothing is drawn; isVisible is set by the host, as there is no camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Return, Q, Keypad0, Joystick1Button6, Joystick1Button7 }

    /// <summary>A key or button is "down" for the one frame in which it was pressed.</summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), down = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        // The host's side: what the player does on the keyboard or controller.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void Hold(object keyOrButton, bool on)
        {
            if (!on) held.Remove(keyOrButton.ToString());
            else if (held.Add(keyOrButton.ToString())) pressed.Add(keyOrButton.ToString());
        }

        public static void Clear()
        {
            axes.Clear();
            held.Clear();
            pressed.Clear();
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<string>();
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
        public Color color = Color.white;
        public bool isVisible = true;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class Collider2D : Behaviour { }

    /// <summary>Each frame, with a mass of 1: v += F·dt; v *= 1/(1 + drag·dt); position += v·dt.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag, angularVelocity;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        internal void Step(float dt)
        {
            velocity = (velocity + force * dt) * (1 / (1 + drag * dt));
            angularVelocity += torque * dt;
            transform.position += (Vector3)(velocity * dt);
            force = Vector2.zero;
            torque = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static int active, pending = -1;
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
