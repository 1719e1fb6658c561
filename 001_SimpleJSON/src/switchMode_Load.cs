/*
 * Waits 0.01 s after startup, then places the camera transform at a fixed spot 0.15 below and 2.1
 * behind the origin with no rotation. It also scales galaxyTrn uniformly by scale2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class switchMode_Load : MonoBehaviour
{
    public Transform astronautTrn;
    public Transform myCamTrn;
    float myStartTime;
    Vector3 astronautOrgPos;
    Quaternion astronautOrgRot;
    Vector3 astronautTargetPos;
    Quaternion astronautTargetRot;
    public Transform astronautTrnRoot;
    public float duration = 2.0f;
    private float astronautRotY = 180;

    Vector3 myCamOrgPos;
    Quaternion myCamOrgRot;
    Vector3 myCamTargetPos;
    Quaternion myCamTargetRot;

    GameObject[] dragMeshGos;
    GameObject faceControlGo;

    SkinnedMesh SkinnedMeshScr;
    /// <summary>
    /// The default curve runs from (0,0) to (1,1) and is a linear ramp unless edited in the
    /// Inspector.
    /// </summary>
    public AnimationCurve smoothMoveCurv = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    int myMode;

    List<Transform> allJoints = new List<Transform>();
    List<Quaternion> allJointOrgRots = new List<Quaternion>();
    List<Quaternion> allJointAdjRots = new List<Quaternion>();

    public float scale1 = 24.5f;
    public float scale2 = 38.8f;

    GameObject[] ikGos;
    public Transform galaxyTrn;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.01f);
        myCamTargetPos = new Vector3(0, -0.15f, -2.1f);
        myCamTargetRot = Quaternion.Euler(new Vector3(0, 0, 0));

        myCamTrn.position = myCamTargetPos;
        myCamTrn.rotation = myCamTargetRot;

        // With the default scale2 of 38.8, this gives a local scale of (38.8, 38.8, 38.8).
        galaxyTrn.localScale = Vector3.one * scale2;
    }
}
