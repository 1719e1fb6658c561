/*
 * Switches among step panels when a step button is clicked, showing only the chosen panel and its
 * subtitle sprite. Steps are numbered from 1, so step num uses element num-1 of Steps and
 * subTittleSpr. Entering step 2 or 4, or step 3 from step 2, also changes the camera state on
 * switchFace, and some of these moves swap camera objects after short delays. Entering step 4
 * later shows a button and copies the render texture into FullBodyTex, which is then passed to an
 * upload call. Unused assets are also unloaded every 20 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StepController : MonoBehaviour
{
    public Button[] stepBtns;
    Text[] stepTexts;
    public Color stepTextColor;
    public GameObject[] Steps;
    public switchMode_2 switchFace;
    public Sprite[] subTittleSpr;
    public Image subTittle;
    public RenderTexture rendTex;
    public Texture2D FullBodyTex;
    Rect myRect;
    public GameObject[] CameraCtrl;
    public GameObject FB_Btn;
    public Texture2D testPhoto;

    int currentState = 1;

    // Use this for initialization
    void Start()
    {
        foreach (GameObject go in Steps)
        {
            go.SetActive(false);
        }
        Steps[0].SetActive(true);
        stepTexts = new Text[stepBtns.Length];

        InvokeRepeating("Unload", 20, 20);

        myRect = new Rect(0, 0, 800, 419);

        FullBodyTex = new Texture2D(800, 419, TextureFormat.RGB24, false);
        RenderTexture.active = rendTex;
        RenderTexture.active = null;

    }

    void Unload()
    {
        Resources.UnloadUnusedAssets();
    }

    public void BtnsClick(int num)
    {
        // Clicking the current step again does nothing, so no unload, panel reset or camera change
        // happens.
        if (num == currentState) return;

        Resources.UnloadUnusedAssets();
        subTittle.sprite = subTittleSpr[num - 1];

        foreach (GameObject go in Steps)
        {
            go.SetActive(false);
        }
        Steps[num - 1].SetActive(true);

        if (num == 2)
        {
            //全身模式
            switchFace.ChangeCamState(-100);
        }
        else if (num == 3)
        {
            //半身模式
            if (currentState == 2)
            {
                switchFace.ChangeCamState(2);
                StartCoroutine(ChangeCam(CameraCtrl[0], CameraCtrl[1]));
            }
        }
        else if (num == 4)
        {
            //相片模式
            switchFace.ChangeCamState(100);
            StartCoroutine(ChangeCam(CameraCtrl[1], CameraCtrl[2]));

            Invoke("OpenFBBtn", 0.8f);
        }


        currentState = num;
    }

    void OpenFBBtn()
    {
        FB_Btn.SetActive(true);

        StartCoroutine(FullBodyCapture());

    }

    public IEnumerator FullBodyCapture()
    {
        // ReadPixels copies from whichever render texture is active, so rendTex must be set first;
        // the 800x419 rect matches the texture created in Start.
        RenderTexture.active = rendTex;
        FullBodyTex.ReadPixels(myRect, 0, 0);
        FullBodyTex.Apply();

        yield return new WaitForSeconds(0.1f);
        userPlayFlow_2.Instance.UploadSpacemanFullPic(FullBodyTex);
    }

    IEnumerator ChangeCam(GameObject GO1, GameObject GO2)
    {
        // The first camera object goes off after 0.3 s and the second comes on 0.2 s later, 0.5 s
        // after the call.
        yield return new WaitForSeconds(0.3f);
        GO1.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        GO2.SetActive(true);
    }

}
