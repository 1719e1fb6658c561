/*
 * Toggles an astronaut scene between a close face view and a full body view with one on-screen
 * button, animating astronaut pose, camera, root yaw, every joint rotation and a galaxy scale over
 * duration seconds. myMode is a small state machine: 0 is the face view, 1 is moving to the body,
 * 2 is the body view, and -1 is moving back to the face. OnGUI starts a transition by recording
 * start and target values and resetting myStartTime. Update then blends them through
 * smoothMoveCurv until the elapsed fraction reaches 1, and then settles the mode. Start must run
 * first, because it finds the scene objects by name and records each joint's original rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class switchMode : MonoBehaviour 
{
	public Transform astronautTrn;
	public Transform myCamTrn;
	float myStartTime;
	Vector3 astronautOrgPos;
	Quaternion astronautOrgRot;
	Vector3 astronautTargetPos;
	Quaternion astronautTargetRot;
	public Transform astronautTrnRoot;
	Vector3 myCamOrgPos;
	Quaternion myCamOrgRot;
	Vector3 myCamTargetPos;
	Quaternion myCamTargetRot;
	GameObject[] dragMeshGos;
	GameObject faceControlGo;
	SkinnedMesh SkinnedMeshScr;
	int myMode;
	GameObject[] ikGos;
	public Transform galaxyTrn;
	public float duration = 2;
	/// <summary>
	/// Maps the elapsed fraction of a transition to a blend weight; the default is linear from
	/// (0,0) to (1,1).
	/// </summary>
	public AnimationCurve smoothMoveCurv = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	/// <summary>
	/// Root yaw held in the body view; it is captured when leaving that view so the return animates
	/// from it back to 180.
	/// </summary>
	float astronautRotY = 180;
	// find all joints
	List<Transform> allJoints = new List<Transform>();
	/// <summary>
	/// Parallel to allJoints by index: it is filled once in Start and never refreshed.
	/// </summary>
	List<Quaternion> allJointOrgRots = new List<Quaternion>();
	/// <summary>
	/// Refreshed with the current pose when leaving the body view, so the return slerps from that
	/// pose back to the originals.
	/// </summary>
	List<Quaternion> allJointAdjRots = new List<Quaternion>();
	public float scale1 = 24.5f;
	public float scale2 = 38.8f;
	
	void Start () 
	{
		myMode = 0;
		// Places the start time duration+5 seconds in the past so the first Update sees percent
		// above 1 and runs no animation; e.g. duration 2 at time 0 gives -7, so percent is 3.5.
		myStartTime = Time.time-duration-5;
		dragMeshGos = new GameObject[4];
		dragMeshGos[0] = GameObject.Find("footL_mesh");
		dragMeshGos[1] = GameObject.Find("footR_mesh");
		dragMeshGos[2] = GameObject.Find("handL_mesh");
		dragMeshGos[3] = GameObject.Find("handR_mesh");
		for(int i=0; i<dragMeshGos.Length; i++)
		{
			dragMeshGos[i].SetActive(false);
		}
		faceControlGo = GameObject.Find("faceControl");
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh>();
		// find all joints
		findAllJoints(GameObject.Find("transform1").transform);
		// find all ccdik
		ikGos = new GameObject[4];
		ikGos[0] = GameObject.Find("HandL");
		ikGos[1] = GameObject.Find("HandR");
		ikGos[2] = GameObject.Find("FootR");
		ikGos[3] = GameObject.Find("FootL");
	}

	/// <summary>
	/// Depth-first walk that adds every descendant of trn, but not trn itself, together with its
	/// world rotation twice, which keeps all three lists the same length.
	/// </summary>
	void findAllJoints(Transform trn)
	{
		foreach(Transform Child in trn)
		{
			allJoints.Add(Child);
			allJointOrgRots.Add(Child.rotation);
			allJointAdjRots.Add(Child.rotation);
			if(Child.childCount>0)
			{
				findAllJoints(Child);
			}
		}
	}
	void Update () 
	{
		// For example, 1 second into a 2-second transition gives 0.5, which is then passed through
		// smoothMoveCurv.
		float percent = (Time.time-myStartTime)/duration;
		float t;
		if(percent<1)
		{
			t = smoothMoveCurv.Evaluate(percent);
			astronautTrn.position = Vector3.Lerp(astronautOrgPos, astronautTargetPos, t);
			astronautTrn.rotation = Quaternion.Slerp(astronautOrgRot, astronautTargetRot, t);
			myCamTrn.position = Vector3.Lerp(myCamOrgPos, myCamTargetPos, t);
			myCamTrn.rotation = Quaternion.Slerp(myCamOrgRot, myCamTargetRot, t);
			if(myMode == 1)
			{
				// On the first switch, astronautRotY is still 180, so the root yaw stays put;
				// later it returns to the yaw captured on the last exit.
				astronautTrnRoot.localEulerAngles = new Vector3(0, Mathf.Lerp(180,astronautRotY,t), 0);
				for(int i=0; i<allJoints.Count; i++)
				{
					allJoints[i].rotation = Quaternion.Slerp(allJointOrgRots[i], allJointAdjRots[i], t);
				}
				// Grows the galaxy from scale1 to scale2, for example 24.5 to 38.8 with the
				// defaults.
				galaxyTrn.localScale = Vector3.one*Mathf.Lerp(scale1,scale2,t);
			}
			else if(myMode == -1)
			{
				astronautTrnRoot.localEulerAngles = new Vector3(0, Mathf.Lerp(astronautRotY,180,t), 0);
				for(int i=0; i<allJoints.Count; i++)
				{
					allJoints[i].rotation = Quaternion.Slerp(allJointAdjRots[i], allJointOrgRots[i], t);
				}
				galaxyTrn.localScale = Vector3.one*Mathf.Lerp(scale2,scale1,t);
			}
		}
		else
		{
			// Runs every frame once the fraction reaches 1, but changes state only the first time,
			// at the end of a transition.
			if(myMode == -1)
			{
				myMode = 0;
				faceControlGo.SetActive(true);
			}
			else if(myMode == 1)
			{
				myMode = 2;
			
				for(int i=0; i<ikGos.Length; i++)
				{
					// The IK solvers are switched on only after the body view is reached.
					ikGos[i].GetComponent<RootMotion.FinalIK.CCDIK>().enabled = true;
				}
			}
		}
	}

	void OnGUI()
	{
		GUILayout.BeginVertical();
		// Four empty labels push the button down by four rows.
		GUILayout.Label(string.Empty);
		GUILayout.Label(string.Empty);
		GUILayout.Label(string.Empty);
		GUILayout.Label(string.Empty);
		// The button is offered only in the settled modes 0 and 2, so clicks during a transition
		// cannot restart it.
		if(myMode == 0 || myMode == 2)
		{
			if(GUILayout.Button("switch"))
			{
				if(myMode == 2)
				{
					myMode = -1;
					astronautRotY = astronautTrnRoot.localEulerAngles.y;
					astronautOrgPos = astronautTrn.position;
					astronautOrgRot = astronautTrn.rotation;
					astronautTargetPos = new Vector3(0, 0, 0.35f);
					astronautTargetRot = Quaternion.Euler(new Vector3(-7,180,0));
					myCamOrgPos = myCamTrn.position;
					myCamOrgRot = myCamTrn.rotation;
					myCamTargetPos = new Vector3(0, 0.534f, -0.202f);
					myCamTargetRot = Quaternion.Euler(new Vector3(0, 0, 0));
					// disableOffsetCCDIK
					for(int i=0; i<dragMeshGos.Length; i++)
					{
						dragMeshGos[i].SetActive(false);
					}
					for(int i=0; i<ikGos.Length; i++)
					{
						ikGos[i].GetComponent<RootMotion.FinalIK.CCDIK>().enabled = false;
					}
					// Snapshots the pose left behind by the IK, so mode -1 blends from it to the
					// rotations stored at Start.
					for(int i=0; i<allJoints.Count; i++)
					{
						allJointAdjRots[i] = allJoints[i].rotation;
					}
					SkinnedMeshScr.ifOn = true;
					myStartTime = Time.time;
				}
				else if(myMode == 0)
				{
					myMode = 1;
					
					astronautOrgPos = astronautTrn.position;
					astronautOrgRot = astronautTrn.rotation;
					astronautTargetPos = new Vector3(0, 0, 0.35f);
					astronautTargetRot = Quaternion.Euler(new Vector3(0,180,0));
					myCamOrgPos = myCamTrn.position;
					myCamOrgRot = myCamTrn.rotation;
					myCamTargetPos = new Vector3(0, -0.15f, -2.1f);
					myCamTargetRot = Quaternion.Euler(new Vector3(0, 0, 0));
					
					for(int i=0; i<dragMeshGos.Length; i++)
					{
						dragMeshGos[i].SetActive(true);
					}
					
					// The face skin flag is switched off and the face controls hidden when
					// entering the body view; mode -1 turns the flag on again at once, but
					// restores the controls only on arrival.
					SkinnedMeshScr.ifOn = false;
					faceControlGo.SetActive(false);
					
					myStartTime = Time.time;
				}
			}
		}
		GUILayout.EndVertical();
	}
}
