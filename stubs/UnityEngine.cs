// Stand-in for the Unity engine (UnityEngine). Not the engine: a plain replacement that lets the
// game's scripts run in a console host, with only the members that the scripts and the host call.
// Objects have no parents; the scene is a flat list. Beside the engine's API, Engine runs frames of a
// fixed time step, makes prefabs and clears the scene, and Input takes the mouse, touches and keys
// that the host feeds for the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
	internal bool destroyed;
	public virtual string name { get; set; }

	internal virtual bool alive { get { return !destroyed; } }
	internal virtual void Kill() { destroyed = true; }

	// As in the engine, a destroyed object equals null and is false.
	public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.alive; }
	public static bool operator ==(Object a, Object b) { return (!a || !b) ? !a && !b : ReferenceEquals(a, b); }
	public static bool operator !=(Object a, Object b) { return !(a == b); }
	public override bool Equals(object o) { return base.Equals(o); }
	public override int GetHashCode() { return base.GetHashCode(); }

	public static Object Instantiate(Object original) {
		Transform t = original is GameObject ? ((GameObject)original).transform : ((Component)original).transform;
		return Instantiate(original, t.position, t.rotation);
	}

	// Clones the object with copies of its components into the scene; a component gives back the
	// clone's component of the same place.
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		Component c = original as Component;
		GameObject from = c ? c.gameObject : (GameObject)original;
		GameObject go = new GameObject(from.name + "(Clone)");
		go.tag = from.tag;
		go.transform.position = position;
		go.transform.rotation = rotation;
		foreach (Component part in from.components.Skip(1))
			go.Attach(part.Copy(go));
		go.active = from.active;
		return c ? go.components[from.components.IndexOf(c)] : go;
	}

	// Destruction waits for the end of the frame.
	public static void Destroy(Object obj) { Engine.doomed.Add(obj); }
	public static void DestroyObject(Object obj) { Destroy(obj); }
}

public sealed class GameObject : Object {
	internal List<Component> components = new List<Component>();
	internal bool inScene = true;
	private bool isActive = true;
	public string tag = "Untagged";
	public Transform transform;

	public GameObject(string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.scene.Add(this);
	}

	public GameObject gameObject { get { return this; } }

	public bool active {
		get { return isActive; }
		set {
			if (value == isActive) return;
			isActive = value;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				if (inScene) Engine.Message(b, value ? "OnEnable" : "OnDisable");
		}
	}

	public void SetActiveRecursively(bool state) { active = state; }

	public T AddComponent<T>() where T : Component, new() {
		T c = new T();
		c.gameObject = this;
		Attach(c);
		return c;
	}

	internal void Attach(Component c) {
		components.Add(c);
		MonoBehaviour b = c as MonoBehaviour;
		if (b == null) return;
		b.started = false;
		// No Awake is ever sent, at this point or anywhere in this stub, unlike Unity, which calls
		// Awake when a component is added.
		if (inScene && isActive) Engine.Message(b, "OnEnable");
	}

	public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

	internal override void Kill() {
		if (!destroyed) active = false;
		base.Kill();
		Engine.scene.Remove(this);
	}

	public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(o => o.name == name); }
	public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(o => o.tag == tag).ToArray(); }
	public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

	// Calls the method of that name on every script of the object; with no receiver it only logs.
	public void SendMessage(string methodName, object value = null) {
		bool received = false;
		foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
			received |= b.Call(methodName, value);
		if (!received) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
	}

	// With no children here, the object itself is all there is to broadcast to.
	public void BroadcastMessage(string methodName, object value = null) { SendMessage(methodName, value); }
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform { get { return gameObject.transform; } }
	public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	internal override bool alive { get { return !destroyed && gameObject; } }

	internal Component Copy(GameObject to) {
		Component c = (Component)MemberwiseClone();
		c.gameObject = to;
		return c;
	}
}

public class MonoBehaviour : Component {
	internal bool started;

	internal bool Call(string methodName, object value) {
		MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m == null) return false;
		m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { value }, null);
		return true;
	}

	public void Invoke(string methodName, float time) { Engine.invokes.Add(Tuple.Create(this, methodName, Time.time + time)); }

	public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.Item1 == this && i.Item2 == methodName); }

	// Runs to the first yield now, then one step a frame after the Updates.
	public void StartCoroutine(IEnumerator routine) {
		// Whatever a step yields is ignored, and the next step always comes one frame later. In
		// Unity, a yielded WaitForSeconds waits that long. The call returns nothing here, where
		// Unity returns a Coroutine.
		if (routine.MoveNext()) Engine.coroutines.Add(Tuple.Create(this, routine));
	}
}

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation = Quaternion.identity;

	public Vector3 eulerAngles {
		get { return rotation.eulerAngles; }
		set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
	}

	public void Translate(Vector3 translation) { position = position + rotation * translation; }

	// About the object's own axes.
	public void Rotate(float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
}

public class Camera : Component {
	public float fov = 60;
	private Matrix4x4? customProjection;

	public static Camera mainCamera {
		get { GameObject o = GameObject.FindGameObjectWithTag("MainCamera"); return o ? o.GetComponent<Camera>() : null; }
	}

	// Until a matrix is set, the projection follows fov on the 800 x 480 screen.
	public Matrix4x4 projectionMatrix {
		get { return customProjection ?? Matrix4x4.Perspective(fov, (float)Screen.width / Screen.height, 0.3f, 1000f); }
		set { customProjection = value; }
	}

	public void ResetProjectionMatrix() { customProjection = null; }
}

public class GUITexture : Component {
	public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public Rect pixelInset;

	/// <summary>
	/// Only pixelInset counts, taken as screen pixels with inclusive edges. In Unity, the object's
	/// transform position in viewport units is added to the inset.
	/// </summary>
	public bool HitTest(Vector3 screenPosition) {
		return screenPosition.x >= pixelInset.x && screenPosition.x <= pixelInset.x + pixelInset.width
			&& screenPosition.y >= pixelInset.y && screenPosition.y <= pixelInset.y + pixelInset.height;
	}
}

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	// Degrees, applied about z, then x, then y, as the engine does.
	public static Quaternion Euler(float x, float y, float z) {
		return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
	}

	static Quaternion Axis(float ax, float ay, float az, float degrees) {
		double h = degrees * Math.PI / 360;
		float s = (float)Math.Sin(h);
		return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
	}

	public Vector3 eulerAngles {
		get {
			double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
			double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
			double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
			return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
		}
	}

	static float Degrees(double radians) {
		double d = Math.Round(radians * 180 / Math.PI, 4) % 360;
		return (float)(d < 0 ? d + 360 : d);
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
		return new Vector3(r.x, r.y, r.z);
	}
}

public struct Matrix4x4 {
	public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

	public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar) {
		float f = 1 / (float)Math.Tan(fov * Math.PI / 360);
		Matrix4x4 m = new Matrix4x4();
		m.m00 = f / aspect;
		m.m11 = f;
		m.m22 = (zFar + zNear) / (zNear - zFar);
		m.m23 = 2 * zFar * zNear / (zNear - zFar);
		m.m32 = -1;
		return m;
	}
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color red { get { return new Color(1, 0, 0, 1); } }
	public static Color green { get { return new Color(0, 1, 0, 1); } }
	public static Color white { get { return new Color(1, 1, 1, 1); } }
	public static bool operator ==(Color c, Color d) { return c.r == d.r && c.g == d.g && c.b == d.b && c.a == d.a; }
	public static bool operator !=(Color c, Color d) { return !(c == d); }
	public override bool Equals(object o) { return o is Color && this == (Color)o; }
	public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Time {
	public static float time { get; internal set; }
	/// <summary>
	/// Always the fixed step of 0.02 s, where Unity gives the real time the last frame took.
	/// </summary>
	public static float deltaTime { get { return Engine.step; } }
}

public static class Screen {
	public static int width { get { return 800; } }
	public static int height { get { return 480; } }
}

public enum KeyCode { Escape }
public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
	public int fingerId;
	public Vector2 position;
	public TouchPhase phase;
}

public static class Input {
	public static Vector3 mousePosition;
	// Touches the host feeds for the next frame.
	public static List<Touch> touches = new List<Touch>();
	private static bool mouseDown, mouseUp, mouseHeld;
	private static List<KeyCode> keysDown = new List<KeyCode>();

	public static int touchCount { get { return touches.Count; } }
	public static Touch GetTouch(int index) { return touches[index]; }
	/// <summary>
	/// Buttons other than 0 always read false, unlike Unity, which also reports the right and
	/// middle buttons.
	/// </summary>
	public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
	public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

	public static void PressMouse(Vector2 position) { mousePosition = position; mouseDown = mouseHeld = true; }
	public static void MoveMouse(Vector2 position) { mousePosition = position; }
	public static void ReleaseMouse(Vector2 position) { mousePosition = position; mouseUp = true; mouseHeld = false; }
	public static void PressKey(KeyCode key) { keysDown.Add(key); }

	internal static void EndFrame() {
		mouseDown = mouseUp = false;
		keysDown.Clear();
		touches.Clear();
	}
}

public static class Random {
	private static System.Random generator = new System.Random();
	public static int Range(int min, int max) { return generator.Next(min, max); }
}

public static class Mathf {
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Abs(float f) { return Math.Abs(f); }
}

public static class Debug {
	public static void Log(object message) { Console.Error.WriteLine(message); }
}

public static class Application {
	public static string persistentDataPath = ".";
	// Set by Quit; the host ends when it sees it.
	public static bool quitRequested;
	public static void Quit() { quitRequested = true; }
}

// What the engine does around the scripts: the scene, the frame loop, Invoke and coroutines.
public static class Engine {
	public const float step = 0.02f;
	public static readonly List<GameObject> scene = new List<GameObject>();
	internal static readonly List<Object> doomed = new List<Object>();
	internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
	internal static readonly List<Tuple<MonoBehaviour, IEnumerator>> coroutines = new List<Tuple<MonoBehaviour, IEnumerator>>();

	internal static IEnumerable<GameObject> Live() { return scene.Where(o => o.active && o).ToArray(); }

	// An object kept out of the scene until it is instantiated.
	public static GameObject Prefab(string name) {
		GameObject o = new GameObject(name);
		scene.Remove(o);
		o.inScene = false;
		return o;
	}

	// A script's error is logged and the frame goes on, as in the engine.
	internal static void Message(MonoBehaviour b, string method) {
		try { b.Call(method, null); } catch (Exception e) { Debug.Log(e); }
	}

	/// <summary>
	/// Besides Start and Update, only coroutine steps and due Invoke calls run in a frame.
	/// FixedUpdate, LateUpdate and OnGUI are never sent, as they are in Unity.
	/// </summary>
	public static void Frame() {
		Time.time += step;
		MonoBehaviour[] running = Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
		foreach (MonoBehaviour b in running.Where(b => !b.started)) {
			b.started = true;
			Message(b, "Start");
		}
		foreach (MonoBehaviour b in running)
			if (b && b.gameObject.active) Message(b, "Update");
		foreach (var c in coroutines.ToArray())
			if (!c.Item1 || !c.Item2.MoveNext()) coroutines.Remove(c);
		foreach (var i in invokes.Where(i => i.Item3 <= Time.time).ToArray()) {
			invokes.Remove(i);
			if (i.Item1) Message(i.Item1, i.Item2);
		}
		Input.EndFrame();
		foreach (Object o in doomed.ToArray()) o.Kill();
		doomed.Clear();
	}

	public static void Run(float seconds) {
		for (int n = (int)Math.Round(seconds / step); n > 0; n--) Frame();
	}

	public static void Clear() {
		foreach (GameObject o in scene.ToArray()) o.Kill();
		doomed.Clear();
		invokes.Clear();
		coroutines.Clear();
		Input.EndFrame();
		Time.time = 0;
		Application.quitRequested = false;
	}
}

}
