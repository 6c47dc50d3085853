/*
 * Stretches a GUITexture over the screen and fades it to white with FadeOut or to clear with
 * FadeIn, once the timer passes the given delay.
 */
using UnityEngine;

public class ScreenFaderFinalLevel : MonoBehaviour {
 	public Color32 white;
    public Color32 clear;
    public float fadeSpeed = 1.5f;
 
    private Color32 currentColor;
 
 	private bool fadingOut = false;
    private bool fadingIn = false;

 	private float delay;
 	private float timer;
 
	void Start()
	{
	}
	 	
    void Awake() {
    	guiTexture.pixelInset = new Rect( 0, 0, Screen.width, Screen.height );
    }
 
    void Update() {
    	
    	if(fadingOut == true && timer > delay)
    	{
        	// Lerping from the current color by fadeSpeed*deltaTime closes a fraction of the gap
        	// each frame, nearing the target without exactly reaching it.
        	guiTexture.color = Color.Lerp(guiTexture.color, white, fadeSpeed * Time.deltaTime);
        }
        
        if(fadingIn == true && timer > delay)
        {
        	guiTexture.color = Color.Lerp (guiTexture.color, clear, fadeSpeed * Time.deltaTime);
        }
        
        // timer is never reset, so delay is measured from the first Update, not from the FadeOut
        // or FadeIn call.
        timer += Time.deltaTime;
    }

	public void FadeOut(float newDelay)
	{
		delay = newDelay;
		fadingOut = true;
		fadingIn = false;
		guiTexture.color = clear;
	}

	public void FadeIn(float newDelay)
	{
		delay = newDelay;
		fadingIn = true;
		fadingOut = false;
		guiTexture.color = white;
	}
}
