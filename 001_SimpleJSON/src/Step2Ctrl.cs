/*
 * Runs the second step's sub-step panels and saves its results. SaveFace captures rendTex into a
 * 256-square thumbnail and sends it together with the face data from dataManager. SaveData sends
 * the pose data and then calls AddQueue.
 */
using UnityEngine;

/// <summary>
/// 第二步驟，骨架校正
/// </summary>
public class Step2Ctrl : MonoBehaviour
{

    public GameObject[] subSteps;

	public DataManager dataManager;

	public RenderTexture rendTex;
    public Texture2D FaceTex;
    Rect myRect;
    void Start()
    {
        myRect = new Rect(0, 0, 256, 256);
        FaceTex = new Texture2D(256, 256, TextureFormat.ARGB32, false);

        RenderTexture.active = rendTex;
        RenderTexture.active = null;
    }

    public void StepClick(int num)
    {
        foreach (GameObject go in subSteps)
        {
            go.SetActive(false);
        }
        subSteps[num].SetActive(true);
    }

    public void ResetStep()
    {
        foreach (GameObject go in subSteps)
        {
            go.SetActive(false);
        }
        subSteps[0].SetActive(true);

    }


    public void CaptureImage()
    {
        RenderTexture.active = rendTex;
        FaceTex.ReadPixels(myRect, 0, 0);
        FaceTex.Apply();
    }

	public void SaveFace()
	{
		// Captures first so that the uploaded thumbnail is the current content of rendTex.
		CaptureImage();
		userPlayFlow_2.Instance.UploadUserThumbnail(FaceTex);
        userPlayFlow_2.Instance.SetFaceData(dataManager.GetFaceDate());
	}

	public void SaveData()
	{
		// The pose data is handed over before AddQueue is called.
		userPlayFlow_2.Instance.SetPoseData(dataManager.GetBodyDate());
		userPlayFlow_2.Instance.AddQueue();
	}
}
