// The host: does Unity's part. It builds the speed-mode scene (or the progress bar's), runs the engine stand-in
// on typed lines and after each prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Programa {

	public static GameController juego;
	public static AnimProgressBar barra;

	/// <summary>
	/// Every GameController field typed GUIText, public and found once by reflection. Cargar gives
	/// each field a fresh GUIText on its own GameObject named after the field. Pantalla prints the
	/// ones whose text is not empty.
	/// </summary>
	static FieldInfo[] textos = typeof(GameController).GetFields().Where(f => f.FieldType == typeof(GUIText)).ToArray();

	public static void Main(string[] args) {
		// The invariant culture makes float.TryParse read "0.1" with a dot. It also makes Pantalla
		// print coordinates with a dot, whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// "ProgressBar" as the first argument loads the bar scene, with the other arguments joined
		// as its label. Otherwise the first argument must name a RuntimePlatform, since Enum.Parse
		// throws on anything else; with no argument it is WindowsEditor.
		if (args.Length > 0 && args[0] == "ProgressBar") {
			CargarBarra(string.Join(" ", args.Skip(1)));
		} else {
			Cargar(args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.WindowsEditor);
		}
		Console.Write(Pantalla());
		string linea;
		// Reading stops at the end of input, or once a script has called Application.LoadLevel,
		// which sets nivelCargado.
		while (Application.nivelCargado == null && (linea = Console.ReadLine()) != null) {
			if (!Ejecutar(linea)) Console.WriteLine("unknown: " + linea);
			Console.Write(Pantalla());
		}
	}

	// the speed-mode scene, up to its first frame (Start)
	public static GameController Cargar(RuntimePlatform plataforma) {
		// Clearing the engine's lists first lets the tests load a scene again and again from an
		// empty start.
		Motor.Reiniciar();
		Application.platform = plataforma;
		// 800 pixels high over an orthographic height of 2 * 5 units gives 80 pixels per world
		// unit, which Rojos relies on.
		Screen.width = 480;
		Screen.height = 800;
		GameObject objetoCamara = new GameObject("Main Camera") { tag = "MainCamera" };
		objetoCamara.transform.position = new Vector3(0, 0, -10);
		Camera camara = objetoCamara.AddComponent<Camera>();
		camara.orthographic = true;
		camara.orthographicSize = 5;
		// The fields below are set before any frame runs, so GameController's Start, called in the
		// first frame at the end, already sees them.
		juego = new GameObject("GameController").AddComponent<GameController>();
		foreach (FieldInfo campo in textos) {
			campo.SetValue(juego, new GameObject(campo.Name).AddComponent<GUIText>());
		}
		// Both LED templates are made prefabs, out of the scene, so Leds and clicks only ever meet
		// their clones.
		juego.ledApagado = Led("LedApagado");
		juego.ledRojo = Led("LedRojo");
		juego.fondoNegro = new GameObject("fondoNegro");
		juego.instrucciones = new GameObject("instrucciones");
		juego.reproductor = juego.gameObject.AddComponent<AudioSource>();
		juego.OK = new AudioClip { name = "OK" };
		juego.KO = new AudioClip { name = "KO" };
		barra = null;
		// One frame (1/32 s) runs Start for every new behaviour and then the first Update.
		Motor.Correr(1f / Motor.cuadrosPorSegundo);
		return juego;
	}

	static GameObject Led(string nombre) {
		GameObject led = new GameObject(nombre) { tag = "Led" };
		led.AddComponent<Collider2D>();
		Motor.Prefab(led);
		return led;
	}

	// the progress bar's scene: its first frame (Start), then setText as a caller script would
	public static AnimProgressBar CargarBarra(string texto) {
		Motor.Reiniciar();
		GameObject objeto = new GameObject("ProgressBar");
		// Child 0 is the label with the GUIText; children 1 to 4 are ProgressBar1 to ProgressBar4.
		for (int i = 0; i <= 4; i++) {
			GameObject hijo = new GameObject(i == 0 ? "textoProgressBar" : "ProgressBar" + i);
			hijo.transform.parent = objeto.transform;
			if (i == 0) hijo.AddComponent<GUIText>();
		}
		barra = objeto.AddComponent<AnimProgressBar>();
		barra.animate = true;
		juego = null;
		Motor.Correr(1f / Motor.cuadrosPorSegundo);
		barra.setText(texto);
		return barra;
	}

	/// <summary>
	/// "wait s" runs round(s * 32) frames. "click x y", "touch x y" and "key Name" set the input
	/// and run one frame, because the input is dropped at the end of every frame. Anything else
	/// returns false, including a wrong word count or a number that does not parse.
	/// </summary>
	public static bool Ejecutar(string linea) {
		string[] p = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x = 0, y = 0;
		KeyCode tecla;
		if (p.Length == 2 && p[0] == "wait" && float.TryParse(p[1], out x)) {
			Motor.Correr(x);
			return true;
		}
		if (p.Length == 3 && (p[0] == "click" || p[0] == "touch") && float.TryParse(p[1], out x) && float.TryParse(p[2], out y)) {
			Motor.Pulsar(p[0] == "touch", x, y);
		} else if (p.Length == 2 && p[0] == "key" && Enum.TryParse(p[1], out tecla)) {
			Motor.PulsarTecla(tecla);
		} else {
			return false;
		}
		Motor.Correr(1f / Motor.cuadrosPorSegundo);
		return true;
	}

	// where each red LED is, in screen pixels
	public static Vector2[] Rojos() {
		// Example: 800 / (5 * 2) = 80, and a LED at world x -2.167 lands at -2.167 * 80 + 240 =
		// 66.64, rounded to 67. The origin is the bottom-left corner, as in
		// Camera.ScreenToWorldPoint.
		float escala = Screen.height / (Camera.main.orthographicSize * 2);
		Vector2 centro = Camera.main.transform.position;
		return Leds("LedRojo").Select(g => new Vector2((float)Math.Round((g.transform.position.x - centro.x) * escala + Screen.width / 2),
			(float)Math.Round((g.transform.position.y - centro.y) * escala + Screen.height / 2))).ToArray();
	}

	public static GameObject[] Leds(string nombre) {
		// Only active, scene-held objects tagged Led whose name starts with the given text.
		return GameObject.FindGameObjectsWithTag("Led").Where(g => g.name.StartsWith(nombre)).ToArray();
	}

	public static string Pantalla() {
		StringBuilder s = new StringBuilder();
		if (barra != null) {
			// In the bar scene there is one line for the label's text, then the names of the bars
			// currently active.
			s.Append("textoProgressBar: " + barra.transform.FindChild("textoProgressBar").gameObject.guiText.text + "\nbars shown:");
			for (int i = 1; i <= 4; i++) {
				if (barra.transform.FindChild("ProgressBar" + i).gameObject.activeSelf) s.Append(" ProgressBar" + i);
			}
			return s.AppendLine().ToString();
		}
		foreach (FieldInfo campo in textos) {
			GUIText texto = (GUIText)campo.GetValue(juego);
			if (texto.text != "") s.AppendLine(campo.Name + ": " + texto.text);
		}
		foreach (Vector2 p in Rojos()) {
			s.AppendLine("red LED at " + p.x + " " + p.y);
		}
		s.AppendLine("off LEDs: " + Leds("LedApagado-").Length);
		foreach (GameObject g in new[] { juego.fondoNegro, juego.instrucciones }) {
			s.AppendLine(g.name + (g.activeSelf ? ": shown" : ": hidden"));
		}
		return s.ToString();
	}
}
