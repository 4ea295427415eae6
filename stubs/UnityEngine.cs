// Stand-in for the Unity 4 engine (UnityEngine.dll): only the members that the scripts call, doing that work so
// that they run on .NET. Motor is the host's side: it runs frames of 1/32 s and presses input for the next one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

	public static class Motor {

		public const int cuadrosPorSegundo = 32;

		internal static List<GameObject> escena = new List<GameObject>();
		internal static List<MonoBehaviour> comportamientos = new List<MonoBehaviour>();
		internal static List<Llamada> llamadas = new List<Llamada>();
		internal static List<Corrutina> corrutinas = new List<Corrutina>();
		static int cuadro;

		public static void Reiniciar() {
			escena.Clear();
			comportamientos.Clear();
			llamadas.Clear();
			corrutinas.Clear();
			cuadro = 0;
			Application.nivelCargado = null;
		}

		// a prefab stands for an asset outside the scene: never hit, never found; its clones are
		public static void Prefab(GameObject original) {
			escena.Remove(original);
		}

		public static void Pulsar(bool toque, float x, float y) {
			Input.toque = toque;
			Input.raton = !toque;
			Input.posicion = new Vector3(x, y, 0);
		}

		public static void PulsarTecla(KeyCode tecla) {
			Input.tecla = tecla;
		}

		public static void Correr(float segundos) {
			for (int n = (int)Math.Round(segundos * cuadrosPorSegundo); n > 0; n--) {
				Cuadro();
			}
		}

		static void Cuadro() {
			cuadro++;
			foreach (MonoBehaviour mb in comportamientos.Where(m => !m.iniciado).ToArray()) {
				mb.iniciado = true;
				Llamar(mb, "Start");
			}
			foreach (MonoBehaviour mb in comportamientos.Where(m => m.gameObject.activeSelf).ToArray()) {
				Llamar(mb, "Update");
			}
			foreach (Llamada l in llamadas.Where(l => l.cuadro <= cuadro).ToArray()) {
				if (!llamadas.Contains(l)) continue;
				if (l.repetir > 0) l.cuadro += l.repetir; else llamadas.Remove(l);
				Llamar(l.mb, l.metodo);
			}
			foreach (bool fin in new[] { false, true }) {
				foreach (Corrutina c in corrutinas.Where(c => c.finDeCuadro == fin && c.cuadro <= cuadro).ToArray()) {
					Paso(c, fin);
				}
			}
			Input.Soltar();
		}

		internal static object Llamar(MonoBehaviour mb, string metodo) {
			MethodInfo m = mb.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Exceptions thrown in Start, Update or an invoked method reach the host unwrapped and
			// stop the run. Unity instead logs them and goes on with the next frame.
			return m == null ? null : m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void Programar(MonoBehaviour mb, string metodo, float tiempo, float repetir) {
			llamadas.Add(new Llamada { mb = mb, metodo = metodo, cuadro = cuadro + Cuadros(tiempo), repetir = Cuadros(repetir) });
		}

		// a coroutine that waits for the end of the frame during the end of a frame goes on at the end of the next
		internal static void Paso(Corrutina c, bool enFinDeCuadro) {
			if (!c.rutina.MoveNext()) {
				corrutinas.Remove(c);
				return;
			}
			WaitForSeconds espera = c.rutina.Current as WaitForSeconds;
			c.finDeCuadro = c.rutina.Current is WaitForEndOfFrame;
			c.cuadro = espera != null ? cuadro + Cuadros(espera.segundos) : (c.finDeCuadro && !enFinDeCuadro ? cuadro : cuadro + 1);
		}

		static int Cuadros(float segundos) {
			return (int)Math.Ceiling(segundos * cuadrosPorSegundo - 0.001);
		}
	}

	internal class Llamada {
		public MonoBehaviour mb; public string metodo; public int cuadro, repetir;
	}

	internal class Corrutina {
		public IEnumerator rutina; public int cuadro; public bool finDeCuadro;
	}

	public class Object {

		public string name;

		internal bool destruido;

		public static implicit operator bool(Object o) {
			return (object)o != null && !o.destruido;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// The copy keeps the original's name exactly and gets shallow copies of its components
			// only, not its children. Unity appends "(Clone)" to the name and clones the whole
			// hierarchy.
			GameObject go = (GameObject)original;
			GameObject copia = new GameObject(go.name) { tag = go.tag };
			copia.transform.position = position;
			copia.transform.localScale = go.transform.localScale;
			foreach (Component c in go.componentes.Where(c => !(c is Transform))) {
				copia.Agregar(c.Copiar());
			}
			return copia;
		}

		public static void Destroy(Object obj) {
			// Destruction takes effect at once in this stub; Unity delays it until after the
			// current Update loop.
			obj.destruido = true;
			Motor.escena.Remove(obj as GameObject);
		}
	}

	public class GameObject : Object {

		public string tag = "Untagged";

		internal List<Component> componentes = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = Agregar(new Transform());
			Motor.escena.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; }

		public GUIText guiText {
			get { return GetComponent<GUIText>(); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			return Agregar(new T());
		}

		internal T Agregar<T>(T c) where T : Component {
			c.gameObject = this;
			componentes.Add(c);
			if (c is MonoBehaviour) Motor.comportamientos.Add(c as MonoBehaviour);
			return c;
		}

		internal T GetComponent<T>() where T : Component {
			return componentes.OfType<T>().FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Motor.escena.Where(g => g.activeSelf && g.tag == tag).ToArray();
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		internal Component Copiar() {
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component {

		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;

		public Transform FindChild(string name) {
			GameObject hijo = Motor.escena.FirstOrDefault(g => g.transform.parent == this && g.name == name);
			return hijo == null ? null : hijo.transform;
		}
	}

	public class MonoBehaviour : Component {

		internal bool iniciado;

		public void Invoke(string methodName, float time) {
			Motor.Programar(this, methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Motor.Programar(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName) {
			Motor.llamadas.RemoveAll(l => l.mb == this && l.metodo == methodName);
		}

		public void StartCoroutine(string methodName) {
			Corrutina c = new Corrutina { rutina = (IEnumerator)Motor.Llamar(this, methodName) };
			Motor.corrutinas.Add(c);
			Motor.Paso(c, false);
		}
	}

	public class WaitForSeconds {

		internal float segundos;

		public WaitForSeconds(float seconds) {
			segundos = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	public struct Vector2 {

		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3 {

		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public static class Random {

		static System.Random generador = new System.Random();

		public static int Range(int min, int max) {
			return generador.Next(min, max);
		}
	}

	public static class Debug {

		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message, Object context) {
			Console.WriteLine("error: " + message);
		}
	}

	public class Camera : Component {

		public bool orthographic;
		public float orthographicSize;

		public static Camera main {
			get {
				GameObject g = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault();
				return g == null ? null : g.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float alto = orthographicSize * 2, ancho = alto * Screen.width / Screen.height;
			Vector3 centro = transform.position;
			return new Vector3(centro.x + (position.x / Screen.width - 0.5f) * ancho, centro.y + (position.y / Screen.height - 0.5f) * alto, centro.z + position.z);
		}
	}

	public static class Screen {
		public static int width, height, sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {

		internal static bool raton, toque;
		internal static KeyCode? tecla;
		internal static Vector3 posicion;

		internal static void Soltar() {
			raton = toque = false;
			tecla = null;
		}

		public static bool GetKeyDown(KeyCode key) {
			return tecla == key;
		}

		public static bool GetMouseButtonDown(int button) {
			return raton && button == 0;
		}

		public static Vector3 mousePosition {
			get { return posicion; }
		}

		public static int touchCount {
			get { return toque ? 1 : 0; }
		}

		/// <summary>
		/// The index is ignored and the phase is always Began. Unity returns the touch at that
		/// index with its real phase.
		/// </summary>
		public static Touch GetTouch(int index) {
			return new Touch { phase = TouchPhase.Began, position = posicion };
		}
	}

	public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

	public static class Application {

		public static RuntimePlatform platform;
		public static string nivelCargado;

		/// <summary>
		/// This stub only records the name and prints it. Unity actually replaces the scene with
		/// the named level.
		/// </summary>
		public static void LoadLevel(string name) {
			nivelCargado = name;
			Console.WriteLine("level loaded: " + name);
		}
	}

	public class Collider2D : Component {
	}

	public static class Physics2D {

		public static Collider2D OverlapPoint(Vector2 point) {
			return Motor.escena.Where(g => g.activeSelf).Select(g => g.GetComponent<Collider2D>())
				.Where(c => c != null && Contiene(c.transform, point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
		}

		// the collider is the unit box, scaled by localScale around the position
		static bool Contiene(Transform t, Vector2 p) {
			return Math.Abs(p.x - t.position.x) <= t.localScale.x / 2 && Math.Abs(p.y - t.position.y) <= t.localScale.y / 2;
		}
	}

	public class GUIText : Component {
		public string text = "";
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {

		public void PlayOneShot(AudioClip clip) {
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public static class Social {

		public static ISocialPlatform Active;

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress(achievementID, progress, callback);
		}
	}
}

namespace UnityEngine.SocialPlatforms {

	public interface ISocialPlatform {
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}
}
