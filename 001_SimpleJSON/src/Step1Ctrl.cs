/*
 * Drives the first step, which gets a face photo either from the webcam or from a chosen image.
 * Start binds the last listed camera to rendMesh, or disables the camera button and shows
 * errorInfo when no camera exists. StepClick shows one sub-step and runs the camera only on
 * sub-step 2. CaptureImage copies rendTex into the 1024-square FaceTex. A chosen photo goes
 * through NextStep, which sizes the preview meshes, renders selectCam into a square texture and
 * sends the result to faceCtrl and to the upload.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


/// <summary>
/// 第一步驟，如何取得資訊
/// </summary>

public class Step1Ctrl : MonoBehaviour
{

    public GameObject[] subSteps;
    WebCamTexture webCamTex;
    public Renderer selectMesh;
    public Renderer selectMeshImage;
    public Renderer rendMesh;
    public Renderer rendFinishMesh;

    public RenderTexture rendTex;
    public RenderTexture rendSelectTex;

    public Texture2D FaceTex;
    public Texture2D FaceSelectTex;

    public Button camUI;
    public GameObject errorInfo;

    public GameObject FaceAlert;


    Rect myRect;
    Vector3 orgScale;

    public GameObject selectNextButton;

    public faceControl2_model_2 faceCtrl;
    
    public Texture2D tex;

    public Camera selectCam;
    void Start()
    {
        WebCamDevice[] devices = WebCamTexture.devices;

        if (devices.Length == 0)
        {
            camUI.interactable = false;
            errorInfo.SetActive(true);
        }
        else
        {
            // Uses the last entry of WebCamTexture.devices; with a single camera that is the only
            // one.
            webCamTex = new WebCamTexture(devices[devices.Length - 1].name);
            rendMesh.material.mainTexture = webCamTex;
        }

        myRect = new Rect(0, 0, 1024, 1024);
        FaceTex = new Texture2D(1024, 1024, TextureFormat.RGB24, false);

        RenderTexture.active = rendTex;
        RenderTexture.active = null;

    }

    public void Update()
    {

    }

    public void UploadCamPhoto()
    {
        // Uploads whatever CaptureImage last wrote into FaceTex.
        userPlayFlow_2.Instance.UploadTexture(FaceTex);
    }

    public void ChangeFacePhoto()
    {
        // The camera capture is passed with 0 here, and a chosen photo is passed with 1 in
        // ChangeSelectFacePhoto.
        faceCtrl.ChangePhoto(FaceTex, 0);
    }

    public void ChangeSelectFacePhoto(Texture2D newTex)
    {
        faceCtrl.ChangePhoto(newTex, 1);
        userPlayFlow_2.Instance.UploadTexture(newTex);
    }

    public void CaptureImage()
    {
        RenderTexture.active = rendTex;
        // ReadPixels copies from the active render target, so rendTex is made active first. The
        // 1024-square rectangle matches FaceTex's size.
        FaceTex.ReadPixels(myRect, 0, 0);
        FaceTex.Apply();
        if (!rendFinishMesh.gameObject.activeInHierarchy)
        {
            rendFinishMesh.gameObject.SetActive(true);
        }
        rendFinishMesh.material.mainTexture = FaceTex;
    }

    public void StepClick(int num)
    {
        foreach (GameObject go in subSteps)
        {
            go.SetActive(false);
        }
        // Sub-step 2 is the only one with the camera running; any other index stops it.
        subSteps[num].SetActive(true);
        if (num == 2)
        {
            webCamTex.Play();
        }
        else
        {
            if (webCamTex != null)
            {
                webCamTex.Stop();
            }

        }

    }

    public void ResetStep()
    {
        foreach (GameObject go in subSteps)
        {
            go.SetActive(false);
        }
        subSteps[0].SetActive(true);
        if (webCamTex != null)
        {
            webCamTex.Stop();
        }
    }

    public void NextStep(Texture2D photo)
    {
        selectMesh.material.mainTexture = photo;
        Vector3 tempScale = selectMesh.transform.localScale;

        // Keeps the mesh height and sets the width to height times the photo's aspect ratio. A
        // height of 2 and a 1200 by 800 photo give a width of 3.
        selectMesh.transform.localScale = new Vector3(tempScale.y * photo.width / photo.height, tempScale.y, 1);
        selectMesh.gameObject.SetActive(true);
        selectNextButton.SetActive(true);
        FaceAlert.SetActive(false);
        StartCoroutine(ChangePhoto(photo));
    }

    IEnumerator ChangePhoto(Texture2D tex2D)
    {
        selectMeshImage.material.mainTexture = tex2D;
       
        // Every photo is fitted into the box the image had before the first one.
        if (orgScale == Vector3.zero)
            orgScale = selectMeshImage.transform.localScale;
        selectMeshImage.transform.localScale = orgScale;

        // Fits the longer side. A square photo keeps the box's scale.
        if (tex2D.height > tex2D.width)
        {
            // A 600 by 900 photo with orgScale (4, 4, 1) gives (2.667, 4, 1).
            selectMeshImage.transform.localScale = new Vector3(orgScale.y * tex2D.width / tex2D.height, orgScale.y, 1);

        }
        else if (tex2D.height < tex2D.width)
        {
            selectMeshImage.transform.localScale = new Vector3(orgScale.x, orgScale.x * tex2D.height / tex2D.width, 1);
        }

        int RendHeight = 512;

        // If either side is over 512 pixels, the capture becomes 1024 square; if both are at most
        // 512, it stays 512.
        if (tex2D.width > 512 || tex2D.height > 512)
            RendHeight = 1024;


        RenderTexture tempRenderTex = new RenderTexture(RendHeight, RendHeight, 24);

        Rect tempRect = new Rect(0, 0, RendHeight, RendHeight);
        selectCam.targetTexture = tempRenderTex;
        FaceSelectTex = new Texture2D(RendHeight, RendHeight, TextureFormat.RGB24, false);

        // Waits half a second so that selectCam has rendered the new image into tempRenderTex
        // before the texture is read.
        yield return new WaitForSeconds(0.5f);
        RenderTexture.active = tempRenderTex;
        FaceSelectTex.ReadPixels(tempRect, 0, 0);
        FaceSelectTex.Apply();

        ChangeSelectFacePhoto(FaceSelectTex);
    }
}
