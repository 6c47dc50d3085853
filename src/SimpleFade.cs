/*
 * Draws a full-screen overlay that fades between colors, through one object found or created on
 * demand and kept across scene loads. StartAlphaFade records the overlay's current color as the
 * start, the target color and the timing; each OnGUI then draws the blended color until progress
 * reaches 1, after which the optional callback decides whether the object stays or is destroyed.
 */
using UnityEngine;

public class SimpleFade : MonoBehaviour 
{
    private static SimpleFade mInstance = null;
    public delegate bool FinnishedAction();

    public Texture2D m_FadeTexture;
    public GUIStyle m_BackgroundStyle = new GUIStyle();
    public Color m_CurrentScreenOverlayColor = new Color(0f,0f,0f,0f);
    public Color m_TargetScreenOverlayColor  = new Color(0f,0f,0f,0f);
    float m_CurrentTime = 0f;
    float m_InverseFadeTime = 0f;
    float m_StartTime = 0f;
    public int m_FadeGUIDepth = -1000;

    public FinnishedAction m_OnFadeFinish;


    private static SimpleFade instance
    {
        get
        {
            if (mInstance == null) 
            {
                // Reuses a SimpleFade already in the scene, else creates a GameObject carrying
                // one.
                mInstance = (SimpleFade)Object.FindObjectOfType(typeof(SimpleFade));
                if (mInstance == null) 
                {
                    mInstance = new GameObject("SimpleFade").AddComponent<SimpleFade>();
                }
            }

            return mInstance;
        }
    }

    void Awake()
    {
        if (mInstance == null) 
        {
            mInstance = this;
            instance.init();
        }
    }

    public void init()
    {

        // The overlay is a 1x1 texture whose single pixel holds the current color, stretched over
        // the screen as the style's background.
        instance.m_FadeTexture = new Texture2D(1, 1);
        instance.m_BackgroundStyle.normal.background = instance.m_FadeTexture;
        SetScreenOverlayColor(m_CurrentScreenOverlayColor);
        DontDestroyOnLoad(instance);
    }

    void OnGUI()
    {
        if(m_CurrentTime == 1f)
        {
            SetScreenOverlayColor(Color.Lerp(instance.m_CurrentScreenOverlayColor,instance.m_TargetScreenOverlayColor,instance.m_CurrentTime));
            // Once done, the callback runs on every OnGUI call; true keeps the overlay, while
            // false or no callback destroys it.
            if (instance.m_OnFadeFinish == null || !instance.m_OnFadeFinish() )
            {
                Die();
            }
            
        }
        else
        {
            // Progress is the time since the fade started, however many times OnGUI runs per frame.
            m_CurrentTime = System.Math.Min(1,(Time.time - m_StartTime) * m_InverseFadeTime);
            SetScreenOverlayColor(Color.Lerp(instance.m_CurrentScreenOverlayColor,instance.m_TargetScreenOverlayColor,instance.m_CurrentTime));
        }
    }

    static void SetScreenOverlayColor(Color newScreenOverlayColor)
    {
        instance.m_FadeTexture.SetPixel( 0, 0, newScreenOverlayColor ); 
        instance.m_FadeTexture.Apply(); 
        // The rect overhangs the screen edges so no border shows.
        GUI.depth = instance.m_FadeGUIDepth; 
        GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), instance.m_FadeTexture, instance.m_BackgroundStyle);
    }

    /**
     * Use this to start alpha fade.
     * The first parameter ist the color and alpha you want to fade to.
     * The second paramter is the fade duration in seconds. 
     */
    public static void StartAlphaFade(Color newScreenOverlayColor,float fadeDuration)
    {
        StartAlphaFade(newScreenOverlayColor,fadeDuration,null);
    }

    public static void StartAlphaFade(Color newScreenOverlayColor,float fadeDuration,FinnishedAction onFinnished)
    {
        instance.m_OnFadeFinish              = onFinnished;
        // Starting from the color shown now lets a new fade continue from a half-finished one.
        instance.m_CurrentScreenOverlayColor = instance.m_FadeTexture.GetPixel(0,0);
        instance.m_TargetScreenOverlayColor  = newScreenOverlayColor;
        // A 0.5 s fade stores 2, so 0.25 s after the start the progress is 0.5.
        instance.m_InverseFadeTime           = 1/fadeDuration;
        instance.m_CurrentTime               = 0f;
        instance.m_StartTime                 = Time.time;

    }

    private void Die()
    {
        // Clearing the static lets the next static call create a fresh instance.
        mInstance = null;
        Destroy(gameObject);
    }

    void OnApplicationQuit()
    {
        mInstance = null;
    }
}
