/*
 * Lets an operator tune the alpha of two screen overlays and one light's intensity from a hidden
 * on-screen panel, keeping the values in PlayerPrefs. Start loads each saved value, or stores the
 * current default when none exists, and then applies the values. The G key shows or hides the
 * panel. Moving a slider applies its value at once, but only the Save button writes the values
 * back.
 */
using UnityEngine;

public class FixCtrl : MonoBehaviour
{
	public Renderer screen1;
	public Renderer screen2;
	public Light light1;
	public Light light2;

	private float light1Value = 1f;
	private float light2Value = 0.31f;
	private float screen1Value;
	private float screen2Value;

    public Texture2D texBG;

    bool isShowUI;

    void Start()
    {
        

        // On first run screen1Value is still 0, so an alpha of 0 is what gets stored.
        if (!PlayerPrefs.HasKey("screen1Value")){
            PlayerPrefs.SetFloat("screen1Value", screen1Value);
        }
        else{
            screen1Value = PlayerPrefs.GetFloat("screen1Value");
        }

        if (!PlayerPrefs.HasKey("screen2Value")){
            PlayerPrefs.SetFloat("screen2Value", screen2Value);
        }
        else{
            screen2Value = PlayerPrefs.GetFloat("screen2Value");
        }
        if (!PlayerPrefs.HasKey("light2Value")){
            PlayerPrefs.SetFloat("light2Value", light2Value);
        }
        else{
            light2Value = PlayerPrefs.GetFloat("light2Value");
        }
        // Each screen gets pure black with the saved value as its alpha, so only the alpha
        // changes, within 0 to 1.
        screen1.material.color = new Color(0,0,0,screen1Value);
        screen2.material.color = new Color(0,0,0,screen2Value);
        light2.intensity =light2Value;
     
    }
    void Update()
    {
        //switch text
        if (Input.GetKeyDown(KeyCode.G))
            isShowUI = !isShowUI;
    }

    void OnGUI()
    {
        if (!isShowUI)
            return;

        GUIStyle textBG = new GUIStyle();
        textBG.normal.background = texBG;
        textBG.normal.textColor = Color.black;

        // The panel starts at the horizontal centre and two fifths of the way down, and its size
        // follows the screen height. On a 1920 by 1080 screen it sits at (960, 432) and measures
        // 720 by 540.
        GUILayout.BeginArea(new Rect(Screen.width * 1f / 2,Screen.height * 2f / 5,Screen.height * 2f / 3,Screen.height/2f),textBG);
        GUILayout.BeginHorizontal(GUILayout.Height(Screen.height/40f));
        GUILayout.Label("Screen1",textBG,GUILayout.MaxWidth(Screen.height/4f));
        screen1Value = GUILayout.HorizontalSlider(screen1Value,0,1f);
        screen1.material.color = new Color(0,0,0,screen1Value);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal(GUILayout.Height(Screen.height/40f));
        GUILayout.Label("Screen2",textBG,GUILayout.MaxWidth(Screen.height/4f));
        screen2Value = GUILayout.HorizontalSlider(screen2Value,0,1f);
        screen2.material.color = new Color(0,0,0,screen2Value);
        GUILayout.EndHorizontal();


        GUILayout.BeginHorizontal(GUILayout.Height(Screen.height/40f));
        GUILayout.Label("Light",textBG,GUILayout.MaxWidth(Screen.height/4f));
        // The light slider runs from 0 to 2, while the two screen sliders run from 0 to 1.
        light2Value = GUILayout.HorizontalSlider(light2Value,0,2f);
        light2.intensity =light2Value;
        GUILayout.EndHorizontal();
        // Until Save is pressed, changes last only for this session; the next Start reloads the
        // stored values.
        if (GUILayout.Button("Save")){
            PlayerPrefs.SetFloat("screen1Value",screen1Value);
            PlayerPrefs.SetFloat("screen2Value",screen2Value);
            PlayerPrefs.SetFloat("light2Value",light2Value);
        }

        GUILayout.EndArea();
    }

}
