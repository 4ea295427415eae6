/*
 * Cycles four child bars so that only one is visible at a time, which gives a looping progress
 * animation, and lets callers set a text label. Start looks up the children by name and launches
 * the Animate coroutine, which checks the public animate flag every frame. While the flag is
 * false, the bars stay as they were last set.
 */
using UnityEngine;
using System.Collections;

public class AnimProgressBar : MonoBehaviour {

	public bool animate;

	private int f;
	private GUIText texto;

	private GameObject child1,child2,child3,child4;
	
	/// <summary>
	/// Current frame, 1 to 4. It starts at 0, so the first step shows bar 1.
	/// </summary>
	int frames;
	float delay = 0.07f;
	
	void Start() {
		
		frames = 0;
		
		texto = transform.FindChild("textoProgressBar").gameObject.guiText;
		
		child1 = transform.FindChild("ProgressBar1").gameObject;
		child2 = transform.FindChild("ProgressBar2").gameObject;
		child3 = transform.FindChild("ProgressBar3").gameObject;
		child4 = transform.FindChild("ProgressBar4").gameObject;
		
		StartCoroutine("Animate");
		
	}
	
	IEnumerator Animate() {
        while(true) {
            if(animate) {
                yield return new WaitForSeconds(delay);

                frames++;
				
				Debug.Log(frames.ToString());
				
                // Wraps after 4: frame 4 becomes 5 and is reset to 1, so at 0.07 s per bar one
                // full cycle takes about 0.28 s.
                if(frames > 4) {
                    frames = 1;
                }

                if (frames == 1) {
					child1.SetActive(true);
					child2.SetActive(false);
					child3.SetActive(false);
					child4.SetActive(false);
				}
				
				if (frames == 2) {
					child1.SetActive(false);
					child2.SetActive(true);
					child3.SetActive(false);
					child4.SetActive(false);						
				}
				
				if (frames == 3) {
					child1.SetActive(false);
					child2.SetActive(false);
					child3.SetActive(true);
					child4.SetActive(false);
				}
				
				if(frames == 4) {
					child1.SetActive(false);
					child2.SetActive(false);
					child3.SetActive(false);
					child4.SetActive(true);					
				}
               		
            }
			
            yield return new WaitForEndOfFrame();
        }
    }
	
	public void setText(string mensaje) {
		texto.text=mensaje;
	}

}
