/*
 * Plays users one after another in a fixed-length loop. Each cycle loads user counter through
 * DataReader, attaches the doll to targetTran, runs the animation and fades in. After a wait it
 * fades out, restores the doll, increments counter and starts again. FadeIn and FadeOut start each
 * other, so the loop continues until the object is deactivated or destroyed.
 */
using UnityEngine;
using System.Collections;

public class MainController : MonoBehaviour
{
    public int counter;
    DataReader dataReader;

    public Transform doll;
    public Transform targetTran;
    public Animator animCtrl;
    public ScreenFader_2 sFader;

    public Vector3 orgDollRot;

    public float duration = 120;
    public float fadeInTime = 5;
    public float fadeOutTime = 4;
    public float delayStartTime = 1;

    void Awake()
    {
        dataReader = GetComponent<DataReader>();

        orgDollRot = doll.eulerAngles;
        Invoke("Init", delayStartTime);
    }
    
    void Update()
    {
    }

    void Init()
    {
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
		StartCoroutine(dataReader.ChangeUser(counter));

        doll.parent = targetTran;
        animCtrl.SetBool("Play", true);
        yield return new WaitForSeconds(0.01f);

        sFader.SendMessage("fadeIn", fadeInTime, SendMessageOptions.DontRequireReceiver);

        doll.localEulerAngles = Vector3.zero;

        // With the defaults each cycle lasts exactly duration: 0.01 + (120 - 4 - 0.02) + 4 + 0.01
        // = 120 seconds.
        yield return new WaitForSeconds(duration - fadeOutTime - 0.02f);
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        sFader.SendMessage("fadeOut", fadeOutTime, SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(fadeOutTime);

        // Restores the world rotation saved in Awake before unparenting, so every cycle starts the
        // doll from the same pose.
        doll.eulerAngles = orgDollRot;
        doll.parent = null;
     
        animCtrl.SetBool("Play", false);

        counter++;

        yield return new WaitForSeconds(0.01f);
        Resources.UnloadUnusedAssets();

        StartCoroutine(FadeIn());
    }
}
