/*
 * Checks the progress bar scene. While animate is set, one bar lights after each 0.1 s wait, in
 * order 1 to 4 and wrapping back to 1; once it is cleared, the bars stop changing. setText puts
 * its message on the label.
 */
using System.Linq;
using Xunit;

public class AnimProgressBarTests {

	static string Barras() {
		return Programa.Pantalla().Split(':').Last().Trim();
	}

	[Fact]
	public void BarsLightOneAtATimeInOrderWhileAnimateIsSet() {
		Programa.CargarBarra("Loading");
		string[] vistas = Enumerable.Range(0, 5).Select(i => { Programa.Ejecutar("wait 0.1"); return Barras(); }).ToArray();
		Assert.Equal(new[] { 1, 2, 3, 4, 1 }.Select(i => "ProgressBar" + i), vistas);
		Programa.barra.animate = false;
		Programa.Ejecutar("wait 0.1");
		string quieta = Barras();
		Programa.Ejecutar("wait 1");
		Assert.Equal(quieta, Barras());
	}

	[Fact]
	public void SetTextShowsTheMessageOnTheLabel() {
		Programa.CargarBarra("Loading");
		Assert.StartsWith("textoProgressBar: Loading\n", Programa.Pantalla());
	}
}
