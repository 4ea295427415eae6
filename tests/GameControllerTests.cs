using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// what a run shows on the console is caught in salida
public class GameControllerTests {

	/// <summary>
	/// Console output goes here from the constructor on; xUnit builds a new instance for each test,
	/// so each test has its own writer.
	/// </summary>
	StringWriter salida = new StringWriter();
	GameController juego;
	/// <summary>
	/// Android switches this to "touch " in Empezar, since taps there arrive as touches.
	/// </summary>
	string pulsar = "click ";

	public GameControllerTests() {
		Console.SetOut(salida);
	}

	void Empezar(RuntimePlatform plataforma) {
		if (plataforma == RuntimePlatform.Android) pulsar = "touch ";
		juego = Programa.Cargar(plataforma);
		// The first second ignores taps. The centre tap starts the countdown, and three seconds
		// later one red LED is lit.
		Programa.Ejecutar("wait 1");
		Programa.Ejecutar(pulsar + "240 400");
		Programa.Ejecutar("wait 3");
	}

	void Pulsar(Vector2 p) {
		// Cleared first, so assertions see only what this one tap printed.
		salida.GetStringBuilder().Clear();
		Programa.Ejecutar(pulsar + p.x + " " + p.y);
	}

	string Salida {
		get { return salida.ToString(); }
	}

	Vector2 Rojo() {
		return Programa.Rojos().Single();
	}

	[Fact]
	public void StartClearsTextsLaysOutTheGridAndIgnoresTapsForOneSecond() {
		juego = Programa.Cargar(RuntimePlatform.WindowsEditor);
		Assert.Contains("Play Games activated", Salida);
		Assert.Contains("AdColony configured", Salida);
		Assert.All(new[] { juego.reloj, juego.score, juego.cuentaAtras, juego.avisoGoogle, juego.puntuacionFinal }, t => Assert.Equal("", t.text));
		ArrayList celdas = (ArrayList)typeof(GameController).GetField("posiciones", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(juego);
		Vector3 primera = (Vector3)celdas[0], ultima = (Vector3)celdas[celdas.Count - 1];
		// 42 cells run from (-2.167, 3.6) to (2.167, -3.6). At 80 pixels per unit the first cell
		// sits at screen (67, 688).
		Assert.Equal(new[] { 42, -2.167, 3.6, 2.167, -3.6 }, new[] { celdas.Count, primera.x, primera.y, ultima.x, ultima.y }.Select(v => Math.Round(v, 3)));
		// A click after 0.9 s leaves the instructions up; one after a further 0.1 s hides them.
		Programa.Ejecutar("wait 0.9");
		Programa.Ejecutar("click 240 400");
		Assert.True(juego.instrucciones.activeSelf);
		Programa.Ejecutar("wait 0.1");
		Programa.Ejecutar("click 240 400");
		Assert.False(juego.instrucciones.activeSelf);
	}

	[Fact]
	public void FirstClickShowsTheCountdownThenTheGameStarts() {
		juego = Programa.Cargar(RuntimePlatform.WindowsEditor);
		Programa.Ejecutar("wait 1");
		Programa.Ejecutar("click 240 400");
		Assert.Equal(new[] { "TIME: ", "SCORE: ", "15", "0", "3", "MODE SPEED" }, new[] { juego.tituloReloj, juego.tituloScore, juego.reloj, juego.score, juego.cuentaAtras, juego.textoTipoJuego }.Select(t => t.text));
		Programa.Ejecutar("wait 1");
		Assert.Equal("2", juego.cuentaAtras.text);
		// The off LEDs appear between countdown 2 (none yet) and countdown 1 (all 42).
		Assert.Empty(Programa.Leds("LedApagado-"));
		Programa.Ejecutar("wait 1");
		Assert.Equal("1", juego.cuentaAtras.text);
		Assert.Equal(42, Programa.Leds("LedApagado-").Length);
		Programa.Ejecutar("wait 1");
		Assert.Equal("", juego.cuentaAtras.text);
		Assert.Single(Programa.Rojos());
		Programa.Ejecutar("wait 1");
		Assert.Equal("14", juego.reloj.text);
	}

	[Fact]
	public void TappingTheRedLedScoresAndLightsAnother() {
		Empezar(RuntimePlatform.WindowsEditor);
		Vector2 rojo = Rojo();
		Pulsar(rojo);
		Assert.Contains("sound: OK", Salida);
		Assert.Equal("1", juego.score.text);
		Assert.NotEqual(rojo, Rojo());
	}

	[Fact]
	public void TappingAnOffLedSoundsKoAndEmptySpaceNothing() {
		Empezar(RuntimePlatform.WindowsEditor);
		Vector2 rojo = Rojo();
		// 67 and 136 are the x of the first two columns. Taking whichever the red LED is not in,
		// on its row, hits an off LED. Pixel (5, 5) lies outside the grid.
		Pulsar(new Vector2(rojo.x == 67 ? 136 : 67, rojo.y));
		Assert.Contains("sound: KO", Salida);
		Pulsar(new Vector2(5, 5));
		Assert.DoesNotContain("sound", Salida);
		Assert.Equal("0", juego.score.text);
	}

	[Fact]
	public void ClockAtZeroEndsTheGameAndPostsTheScore() {
		Empezar(RuntimePlatform.WindowsEditor);
		Pulsar(Rojo());
		Programa.Ejecutar("wait 15");
		Assert.Equal("0", juego.reloj.text);
		Assert.True(juego.fondoNegro.activeSelf);
		Assert.Empty(Programa.Rojos());
		Assert.Equal(new[] { "", "You score is:", "1", "You must log in to post your score google" }, new[] { juego.score, juego.textoPuntuacionFinal, juego.puntuacionFinal, juego.avisoGoogle }.Select(t => t.text));
		Assert.Contains("leaderboard LEADERBOARD_SPEED_MODE_ID: 1 -> refused", Salida);
		Assert.DoesNotContain("achievement", Salida);
		// Taps after the end make no sound, not even on a cell of the grid.
		Pulsar(new Vector2(67, 112));
		Assert.DoesNotContain("sound", Salida);
	}

	[Fact]
	public void BackLoadsTheMenuAndPlaysTheVideo() {
		juego = Programa.Cargar(RuntimePlatform.WindowsEditor);
		Programa.Ejecutar("key Escape");
		Assert.Equal("Menu", Application.nivelCargado);
		Assert.Contains("Play AdColony Video", Salida);
		Assert.Contains("AdColony video ad shown for zone ADCOLONY_ZONE_ID", Salida);
	}

	[Fact]
	public void PlaysByTouchOnAndroid() {
		Empezar(RuntimePlatform.Android);
		Assert.False(juego.instrucciones.activeSelf);
		Pulsar(Rojo());
		Assert.Contains("sound: OK", Salida);
		Assert.Equal("1", juego.score.text);
	}

	[Fact]
	public void ANewRedLedIsNeverInTheCellJustLit() {
		Empezar(RuntimePlatform.WindowsEditor);
		// The red LED is destroyed directly and the private IluminarLedRojo is called again, 300
		// times, because the choice is random.
		MethodInfo iluminar = typeof(GameController).GetMethod("IluminarLedRojo", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < 300; i++) {
			GameObject anterior = Programa.Leds("LedRojo").Single();
			UnityEngine.Object.Destroy(anterior);
			iluminar.Invoke(juego, null);
			Assert.NotEqual(anterior.transform.position, Programa.Leds("LedRojo").Single().transform.position);
		}
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsEditor, 14)]
	[InlineData(RuntimePlatform.Android, 4)]
	public void AllLedsLightOnceTimeIsBelowThePlatformsLimit(RuntimePlatform plataforma, int limite) {
		Empezar(plataforma);
		Programa.Ejecutar("wait " + (15 - limite));
		Assert.Equal(limite.ToString(), juego.reloj.text);
		Pulsar(Rojo());
		Assert.Single(Programa.Rojos());
		Programa.Ejecutar("wait 1");
		Pulsar(Rojo());
		Assert.Equal(42, Programa.Rojos().Length);
	}

	[Fact]
	public void AchievementsAreReportedForEachThresholdReached() {
		Empezar(RuntimePlatform.Android);
		// Thirty hits on Android reach the 10 and 30 thresholds only, each reported at 100.
		for (int i = 0; i < 30; i++) {
			Pulsar(Rojo());
		}
		Programa.Ejecutar("wait 15");
		Assert.Contains("ACHIEVEMENT_10_SPEED_MODE_ID: 100", Salida);
		Assert.Contains("ACHIEVEMENT_30_SPEED_MODE_ID: 100", Salida);
		Assert.DoesNotContain("ACHIEVEMENT_50", Salida);
		Assert.DoesNotContain("ACHIEVEMENT_70", Salida);
	}

	[Fact]
	public void AZoneNotConfiguredHasNoVideo() {
		juego = Programa.Cargar(RuntimePlatform.WindowsEditor);
		juego.PlayAVideo("OTRA_ZONA");
		Assert.Contains("Video Not Available", Salida);
		Assert.DoesNotContain("video ad shown", Salida);
	}
}
