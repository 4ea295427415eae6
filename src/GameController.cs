/*
 * Runs a timed tap game on a grid of LEDs: the player taps lit red LEDs to score before the clock
 * reaches zero, and the score and achievements then go to Google Play Games. Start builds the grid
 * positions from the orthographic camera bounds and enables input one second later. The first tap
 * hides the instructions and starts CountdownInicio, which draws the unlit grid at 1 and calls
 * IniciarJuego at 0. IniciarJuego lights one red LED and starts the per-second Countdown. Update
 * turns each hit on a red LED into a point and a new light, and Countdown ends the round.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameController : MonoBehaviour {

	private const string achievement10SpeedMode="ACHIEVEMENT_10_SPEED_MODE_ID";
	private const string achievement30SpeedMode="ACHIEVEMENT_30_SPEED_MODE_ID";
	private const string achievement50SpeedMode="ACHIEVEMENT_50_SPEED_MODE_ID";
	private const string achievement70SpeedMode="ACHIEVEMENT_70_SPEED_MODE_ID";

	/// <summary>
	/// IluminarUno shows one red LED at a time. IluminarTodos lights every cell at once, and once
	/// it is set, Update stops spawning new LEDs.
	/// </summary>
	private enum eModoJuego { IluminarUno=1,IluminarTodos=2 };
	public enum eTipoJuego { Velocidad=1,Memoria=2 };
	
	public eTipoJuego tipoJuego;
	public GameObject ledApagado;
	public GameObject ledRojo;
	public GUIText tituloReloj;
	public GUIText reloj;
	
	/// <summary>
	/// World-space width and height of one cell, used as the x and y scale of every LED.
	/// </summary>
	private Vector2 tamanoLed;
	
	/// <summary>
	/// Gates all input in Update. It is turned off while the instructions close and when the round
	/// ends, and turned back on by HabilitarTouch or IniciarJuego.
	/// </summary>
	private bool touchHabilitado;
	
	public GUIText tituloScore;
	public GUIText score;
	public GUIText cuentaAtras;
	public GUIText textoTipoJuego;
	
	public AudioSource reproductor;
	public AudioClip OK;
	public AudioClip KO;
		
	private eModoJuego modoJuego=eModoJuego.IluminarUno;
	
	private int puntos;
	
	private RuntimePlatform platform;
	
	public GameObject fondoNegro;
	
	
	public GUIText textoPuntuacionFinal;
	public GUIText puntuacionFinal;
	
	public float columnas=6f;
	public float filas=7f;
		
	public float offsetX=0.2f;
	public float offsetY=0.8f;
	
	/// <summary>
	/// Round length in seconds. Countdown decrements it, and Update reads it to decide when to
	/// switch to IluminarTodos.
	/// </summary>
	public int tiempoInicial=15;
	
	/// <summary>
	/// Pre-round countdown value, counted down from 3 to 0 by CountdownInicio.
	/// </summary>
	private int contadorInicio=3;
	
	public GameObject instrucciones;
	
	public GUIText tituloInstrucciones;
	public GUIText instrucciones1;
	public GUIText instrucciones2;
	public GUIText instrucciones3;
	
	public GUIText avisoGoogle;
	
	/// <summary>
	/// Cell centres stored as boxed Vector3, filled row by row from the top-left, so index = row *
	/// columnas + column; a 7 by 6 grid gives 42 entries.
	/// </summary>
	private System.Collections.ArrayList posiciones=new System.Collections.ArrayList();
	
	/// <summary>
	/// Index of the last red LED placed by IluminarLedRojo, or -1 before the first one.
	/// </summary>
	private int ultimaPosicion=-1;
	
	private int cuentaInstrucciones=3;
	
	private bool instruccionesVisibles=true;
	
	private bool juegoYaCargado;

	void Start(){
		
		
		juegoYaCargado=false;
		
		// Keeps the screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		avisoGoogle.text="";
		
		fondoNegro.SetActive(false);
		
		//limpiamos GUITexts
		PlayGamesPlatform.Activate();
		textoPuntuacionFinal.text="";
		puntuacionFinal.text="";
		reloj.text="";
		score.text="";
		cuentaAtras.text="";
		tituloReloj.text="";
		tituloScore.text="";
		textoTipoJuego.text="";
		
		//comprobamos platform
		platform=Application.platform;
		
		//iluminar uno por defecto
		modoJuego=eModoJuego.IluminarUno;
		
		//toque desahabilitado hasta que todo se haya cargado
		touchHabilitado=false;
		
		//reseteamos puntos
		puntos=0;
		
		AdColony.OnVideoFinished=OnVideoFinished;
		
        AdColony.Configure(
            "version:1.0,store:google", 
            "ADCOLONY_APP_ID",  
            new string[]{"ADCOLONY_ZONE_ID"}  
        );
		
		//calculo del tamaño de la grid
		
        
		Vector2 boundsMin=BoundsMin(Camera.main);
		Vector2 boundsMax=BoundsMax(Camera.main);
		
		// Example with orthographicSize 5 at 1280x720: the bounds run x -8.89 to 8.89, trimmed
		// here to -8.69 to 8.69.
		boundsMin.x=boundsMin.x+offsetX;
		boundsMax.x=boundsMax.x-offsetX;
		
				
        // offsetX is taken off both sides again, so width = 17.38 - 0.4 = 16.98 and anchoCelda =
        // 16.98 / 6 = 2.83; height = 10 - 1.6 = 8.4 and altoCelda = 8.4 / 7 = 1.2.
        float anchoBounds=((boundsMax.x)-boundsMin.x)-(offsetX*2);
		float altoBounds=((boundsMax.y)-boundsMin.y)-(offsetY*2);
		
		
		float anchoCelda=(anchoBounds)/columnas;
		float altoCelda=(altoBounds)/filas;
		
		// Centre of the top-left cell: in the example, x = 0.2 + 1.415 - 8.69 = -7.075 and y = 5 -
		// (0.8 + 0.6) = 3.6.
		float x=offsetX+ anchoCelda/2+boundsMin.x;
		float y=(boundsMax.y-(offsetY+altoCelda/2));
				
		
		//Almacenamos las posiciones en un Vector
		int i=0;
		int u=0;
		
		float auxX=0f;
		float auxY=y;
		
		// The outer loop walks rows downward and the inner loop walks columns rightward, resetting
		// x at the start of each row.
		for(i=0;i<filas;i++){
			
			auxX=x;
						
			for(u=0;u<columnas;u++){
							
				posiciones.Add(new Vector3(auxX, auxY, 0));
				
				auxX=auxX+anchoCelda;
				
			}
		
			auxY=auxY-altoCelda;
			
		}
		
		//Guardamos el tamaño los leds
		tamanoLed=new Vector2(anchoCelda, altoCelda);
		
		//Habilitamos el toque con un delay de 1 segundo
		Invoke("HabilitarTouch",1f);
		
		Invoke("JuegoYaCargado",1f);
				
	}

	
	/// <summary>
	/// Shows an AdColony video for the zone only if one is available; otherwise it just logs.
	/// </summary>
	public void PlayAVideo(string zoneID) {
        if (AdColony.IsVideoAvailable(zoneID)) {
            Debug.Log("Play AdColony Video");
            AdColony.ShowVideoAd(zoneID);
        }
        else {
            Debug.Log("Video Not Available");
        }
    }
	
	void OnVideoFinished(bool ad_was_shown) {
	
	}
	void JuegoYaCargado(){
		
		juegoYaCargado=true;
		
	}
	void OnApplicationPause(bool pauseStatus) {
		
	}
	
	void Update () {
		
		// Back/Escape loads the Menu scene and then requests a video ad in the same frame.
		if (Input.GetKeyDown(KeyCode.Escape)){
		
			
			Application.LoadLevel("Menu");
			
			PlayAVideo("ADCOLONY_ZONE_ID");
			
		}
	
		if(touchHabilitado){
		
			// Touch is read on Android and iOS, and the mouse only in the Windows editor; other
			// platforms get no input.
			if(platform==RuntimePlatform.Android || platform==RuntimePlatform.IPhonePlayer){
			
				if(Input.touchCount >0) {
				
					if( Input.GetTouch(0).phase == TouchPhase.Began) {
										
						// The first tap only dismisses the instructions. Input stays off until
						// CountdownInicio reaches 0 and IniciarJuego turns it back on.
						if(instruccionesVisibles){
							
							touchHabilitado=false;
							QuitarInstrucciones();
							
						} else {
						
							Vector2 touchPosition=Input.GetTouch(0).position;
							// Converts the touch point to world space and takes the 2D collider
							// under it.
							Vector3 valoresConvertidos=Camera.main.ScreenToWorldPoint(touchPosition);
							Vector2 valoresRay= new Vector2(valoresConvertidos.x,valoresConvertidos.y);
							Collider2D hit=Physics2D.OverlapPoint (valoresRay);
							
														
							if(hit){
						
								// Red LEDs are recognised by the name set in IluminarLedRojo and
								// IluminarTodos. Any other collider counts as a miss and plays KO.
								if(hit.transform.gameObject.name=="LedRojo"){
									
									reproductor.PlayOneShot(OK);
								
									puntos+=1;
									score.text=puntos.ToString();
									
									// The hit LED is removed before a new one is lit, so in
									// IluminarUno mode there is one red LED at a time.
									Destroy(hit.transform.gameObject);
									if(modoJuego!=eModoJuego.IluminarTodos){
									
										// On a device, the first hit with under 4 seconds left
										// sets IluminarTodos and fills the grid; for example, a
										// hit at tiempoInicial 3 does this. After that, hits only
										// add points.
										if(tiempoInicial<4){
											
											modoJuego=eModoJuego.IluminarTodos;
										
										} else {
										
											modoJuego=eModoJuego.IluminarUno;
									
										}
									
										if(modoJuego==eModoJuego.IluminarUno){
											IluminarLedRojo();
										} else if(modoJuego==eModoJuego.IluminarTodos) {
											IluminarTodos();
										}
									
									}
									
								} else {
							
																										
									reproductor.PlayOneShot(KO);
								
								}
								
							}
							
						}
						
					}
				
				}
			
			} else if(platform==RuntimePlatform.WindowsEditor){
				
				if (Input.GetMouseButtonDown(0)){
								
					if(instruccionesVisibles){
						
						touchHabilitado=false;
						QuitarInstrucciones();
						
					} else {
					
						Vector2 mousePosScreen=Input.mousePosition;
						Vector3 mousePosWorld=Camera.main.ScreenToWorldPoint(mousePosScreen);
						Vector2 mousePosWorld2D= new Vector2(mousePosWorld.x,mousePosWorld.y);
						
						Collider2D hit=Physics2D.OverlapPoint (mousePosWorld2D);
														
						if(hit){
						
							if(hit.transform.gameObject.name=="LedRojo"){
							
								reproductor.PlayOneShot(OK);
								
								puntos+=1;
								score.text=puntos.ToString();
								
								Debug.Log(hit.transform.gameObject.name);
								
								Destroy(hit.transform.gameObject);
								if(modoJuego!=eModoJuego.IluminarTodos){
								
									// In the editor the threshold is 14, so with the default
									// 15-second round, the first hit once the clock shows 13 or
									// less lights every cell.
									if(tiempoInicial<14){
										
										modoJuego=eModoJuego.IluminarTodos;
									
									} else {
									
										modoJuego=eModoJuego.IluminarUno;
								
									}
								
									if(modoJuego==eModoJuego.IluminarUno){
										IluminarLedRojo();
									} else if(modoJuego==eModoJuego.IluminarTodos) {
										IluminarTodos();
									}
								
								}
								
								
							} else {
							
								Debug.Log(hit.transform.gameObject.name);
							
								
														
								reproductor.PlayOneShot(KO);
								
							}
						
						}
						
					}
						
				}
			}
		
		}
				
	}
	
	/// <summary>
	/// Places one unlit LED at every grid position, scaled to the cell size and named LedApagado-
	/// plus a two-digit index; for example, index 7 becomes LedApagado-07.
	/// </summary>
	void PintarLedApagados(Vector2 tamano){
		
		int i=0;
			
		for(i=0;i<posiciones.Count;i++){
			
			Vector3 posicion=(Vector3)posiciones[i];
			
			GameObject gameObject;
			
			gameObject=(GameObject) Instantiate(ledApagado, posicion, Quaternion.identity);
			
			string numero=i.ToString();
			numero=numero.PadLeft(2,'0');
			
			gameObject.name="LedApagado-"+numero;
			
			SetTamano(gameObject.transform,new Vector3(tamano.x, tamano.y, 0f));
		
		}
	
	}
	
	/// <summary>
	/// Only the x and y scale are replaced; the existing z scale is kept.
	/// </summary>
	void SetTamano(Transform tr, Vector3 tamano){
	
		Vector3 temp=tr.localScale;
		temp.x=tamano.x;
		temp.y=tamano.y;
		tr.localScale=temp;
	
	}
	
	private Vector2 BoundsMin(Camera camera) { 
        return (Vector2)camera.transform.position - Extents(camera); 
    }
 
    private Vector2 BoundsMax(Camera camera) { 
        return (Vector2)camera.transform.position + Extents(camera); 
    }
 
    /// <summary>
    /// Half-size of the orthographic view: the height is orthographicSize and the width is that
    /// times the aspect ratio, e.g. 5 * 1280 / 720 = 8.89. A perspective camera logs an error and
    /// yields zero extents.
    /// </summary>
    private Vector2 Extents(Camera camera) { 
        if(camera.orthographic) {
            return new Vector2(camera.orthographicSize * Screen.width / Screen.height, camera.orthographicSize);
        }
 
        Debug.LogError("Camera is not orthographic!", camera);
        return new Vector2();
    }
	
	
	/// <summary>
	/// Called by CountdownInicio at 0. It re-enables input, lights the first LED and starts the
	/// one-second game clock.
	/// </summary>
	void IniciarJuego(){
		
		touchHabilitado=true;
		IluminarLedRojo();
		InvokeRepeating("Countdown",1f,1f);

	}
	
	/// <summary>
	/// Removes only objects tagged Led and named LedRojo, which leaves the unlit grid in place.
	/// </summary>
	void ApagarLedsRojos(){
	
		GameObject[] gameObjects=GameObject.FindGameObjectsWithTag("Led");
		
		foreach (GameObject gameObject in gameObjects){
			
			if(gameObject.name.Equals("LedRojo")){
			
				Destroy(gameObject);
			
			}	
		}
	
	}
	
	void Countdown(){
		
		tiempoInicial-=1;
		reloj.text=tiempoInicial.ToString();
			
		// At 0, input is cut, the clock is stopped and the remaining red LEDs are cleared before
		// the final score is shown.
		if(tiempoInicial<=0){
		
			touchHabilitado=false;
			CancelInvoke("Countdown");
			ApagarLedsRojos();
			fondoNegro.SetActive(true);
			
			score.text="";
			tituloScore.text="";
			textoPuntuacionFinal.text="You score is:";
			puntuacionFinal.text=puntos.ToString();
			
			//enviamos puntuacion
			Social.ReportScore(puntos,"LEADERBOARD_SPEED_MODE_ID",success => {
			
				
				// Only a failed report changes the UI, by asking the player to sign in.
				if(!success) {
					avisoGoogle.text="You must log in to post your score google";
				} 
				
			});
			
			//sacamos logros
		    if(puntos>=10){
				
				// Each threshold is checked separately, so a score of 55 reports the 10, 30 and 50
				// achievements, each as 100 percent complete.
				Social.ReportProgress(achievement10SpeedMode,100f,(suc)=>{
					
					return;


				});
									
			}
			
			if(puntos>=30){
				
				Social.ReportProgress(achievement30SpeedMode,100f,(suc)=>{
					
					return;

					
				});
				
						
			}
			
			if(puntos>=50){
			
				Social.ReportProgress(achievement50SpeedMode,100f,(suc)=>{
					
					return;

					
				});
				
						
			}
			
			if(puntos>=70){
			
				Social.ReportProgress(achievement70SpeedMode,100f,(suc)=>{
					
					return;

					
				});
				
						
			}
			
			 			
			
		}
		
	}
	
	/// <summary>
	/// Runs each second from QuitarInstrucciones. The value goes from 3 to 2; at 1 the unlit grid
	/// is drawn, and at 0 the countdown text is cleared and the round starts.
	/// </summary>
	void CountdownInicio(){
		
		contadorInicio-=1;
		cuentaAtras.text=contadorInicio.ToString();
		
		if(contadorInicio<=0){
			
			cuentaAtras.text="";
			textoTipoJuego.text="";
			CancelInvoke("CountdownInicio");
			IniciarJuego();
		} else if(contadorInicio==1) {
		
			PintarLedApagados(tamanoLed);
		
		}
			
	}
	
	void IluminarLedRojo(){
		
		// Random.Range with int bounds excludes the maximum, so index falls between 0 and Count -
		// 1.
		int index=UnityEngine.Random.Range(0, posiciones.Count);
		
		if(ultimaPosicion!=-1){
			
			// Redraws until the cell differs from the previous one, so the same LED does not light
			// twice in a row.
			while(index==ultimaPosicion){
			
				index=UnityEngine.Random.Range(0, posiciones.Count);
							
			}
			
		}
		
		ultimaPosicion=index;
		
		Vector3 posicion=(Vector3)posiciones[index];
		
		GameObject gameObject;
		
		// A z of -0.01 puts the red LED in front of the unlit one in the same cell.
		gameObject=(GameObject) Instantiate(ledRojo, new Vector3(posicion.x,posicion.y,-0.01f), Quaternion.identity);
		gameObject.name="LedRojo";
		gameObject.tag="Led";
		
		SetTamano(gameObject.transform,new Vector3(tamanoLed.x, tamanoLed.y, 0f));
		
	}
	
	/// <summary>
	/// Lights a red LED on every cell, using the same name and tag as IluminarLedRojo so that hit
	/// checks and ApagarLedsRojos treat all of them alike.
	/// </summary>
	void IluminarTodos(){
		
		int i=0;
		
		for(i=0;i<posiciones.Count;i++){
			
			Vector3 posicion=(Vector3)posiciones[i];
			
			GameObject gameObject;
			
			gameObject=(GameObject) Instantiate(ledRojo, new Vector3(posicion.x,posicion.y,-0.01f), Quaternion.identity);
			gameObject.name="LedRojo";
			gameObject.tag="Led";
			
			SetTamano(gameObject.transform,new Vector3(tamanoLed.x, tamanoLed.y, 0f));
					
		}
		
	}
	
	/// <summary>
	/// Scales fontSize by 0.001 before ScreenDim, so 30 becomes 0.03 of the view width.
	/// </summary>
	protected int ScreenFontSize(float fontSize) {
        return (ScreenDim(fontSize * 0.001f));
    }
   
   	/// <summary>
   	/// Converts a fraction of the visible world width to an int, where width = 2 * orthographicSize
   	/// * Screen.width / Screen.height; for example, 0.5 of 17.78 gives 8.
   	/// </summary>
   	protected int ScreenDim(float dim) {
		float screenOrthsize = Camera.main.orthographicSize * 2.0f;
       	float screenWidth = (screenOrthsize / Screen.height) * Screen.width;
	    return ((int) (dim * screenWidth));
   }
    
	/// <summary>
	/// Hides the instruction panel, shows the HUD titles and starting values, and starts the
	/// pre-round countdown once per second.
	/// </summary>
	private void QuitarInstrucciones(){
	
		instruccionesVisibles=false;
		
		instrucciones.SetActive(false);
		
		tituloInstrucciones.text="";
		instrucciones1.text="";
		instrucciones2.text="";
		instrucciones3.text="";
		
		tituloReloj.text="TIME: ";
		tituloScore.text="SCORE: ";
		
		reloj.text=tiempoInicial.ToString();
		score.text=puntos.ToString();
		cuentaAtras.text=contadorInicio.ToString();
		textoTipoJuego.text="MODE SPEED";
				
		InvokeRepeating("CountdownInicio",1f,1f);

	}
	
	/// <summary>
	/// Runs one second after Start through Invoke.
	/// </summary>
	private void HabilitarTouch(){
		
		touchHabilitado=true;
	
	}
	
}
