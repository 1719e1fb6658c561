/*
 * Moves an astronaut scene between face close-ups and a full body view on request through
 * ChangeCamState, animating astronaut pose, camera, root yaw, four IK targets and a galaxy scale.
 * myMode holds the state: 1 and -1 are timed moves toward the body and the face, driven by
 * myStartTime and duration, and 0 and 2 are their settled ends. -100 and 100 are fades driven by
 * fadeFaceTimer instead. Each ChangeCamState call records current values as starts and sets fixed
 * targets, and Update blends between them every frame through smoothMoveCurv. Start runs as a
 * coroutine that finds scene objects by name, records the IK targets' starting positions and shows
 * the drag meshes for half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class switchMode_2 : MonoBehaviour 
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
	GameObject bodyControlGo;
	SkinnedMesh SkinnedMeshScr;
	public int myMode;
	GameObject[] ikGos;
	/// <summary>
	/// Start-time positions of the four IK targets, indexed like ikGos.
	/// </summary>
	Vector3[] ikOrgPos;
	Vector3[] ikAdjPos;
	public Transform galaxyTrn;
	public GameObject[] BodyUI;
	/// <summary>
	/// Counts entries into mode -1 since the last -100; it gates the galaxy shrink.
	/// </summary>
	int stateCount;
	public float duration = 2;
	public AnimationCurve smoothMoveCurv = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	float astronautRotY = 180;
	// find all joints
	List<Transform> allJoints = new List<Transform>();
	List<Quaternion> allJointOrgRots = new List<Quaternion>();
	List<Quaternion> allJointAdjRots = new List<Quaternion>();
	public float scale1 = 24.5f;
	public float scale2 = 38.8f;
	
	// Face Fade
	float fadeFaceTimer = 1.0f; //	for delay Face's Plane appearance
	
	/// <summary>
	/// fadeFaceTimer starts at 1 so no fade runs until ChangeCamState resets it to 0.
	/// </summary>
	IEnumerator Start () 
	{
		myMode = 0;
		// Places the start time duration+5 seconds in the past, so the first Update sees percent
		// above 1 and animates nothing.
		myStartTime = Time.time-duration-5;
		dragMeshGos = new GameObject[4];
		dragMeshGos[0] = GameObject.Find("footL_mesh");
		dragMeshGos[1] = GameObject.Find("footR_mesh");
		dragMeshGos[2] = GameObject.Find("handL_mesh");
		dragMeshGos[3] = GameObject.Find("handR_mesh");
		for(int i=0; i<dragMeshGos.Length; i++)
		{
			dragMeshGos[i].SetActive(true);
		}
		faceControlGo = GameObject.Find("faceControl");
		bodyControlGo = GameObject.Find("bodyControl");
		SkinnedMeshScr = GameObject.Find("faceSkin").GetComponent<SkinnedMesh>();
		// find all ccdik
		ikGos = new GameObject[4];
		ikGos[0] = GameObject.Find("HandL");
		ikGos[1] = GameObject.Find("HandR");
		ikGos[2] = GameObject.Find("FootR");
		ikGos[3] = GameObject.Find("FootL");
		// 4 ik orgpos
		ikOrgPos = new Vector3[4];
		ikAdjPos = new Vector3[4];
		for(int i=0; i<4; i++)
		{
			ikOrgPos[i] = ikGos[i].transform.position;
			ikAdjPos[i] = ikGos[i].transform.position;
		}
		// The drag meshes stay visible for half a second, then are hidden; later code runs between
		// these steps.
		yield return new WaitForSeconds(0.5f);
		for(int i=0; i<dragMeshGos.Length; i++)
		{
			dragMeshGos[i].SetActive(false);
		}
	}

	/// <summary>
	/// Depth-first walk that adds every descendant of trn, but not trn itself, with its world
	/// rotation into all three lists.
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
		// Both fade modes return early and never reach the timed branch below, so they last until
		// ChangeCamState is called again.
		if(myMode==-100)
		{	//	dim in face
			//	Face's Plane dim
			if( fadeFaceTimer < 1.0f ){
				// The timer is added before evaluation, so it can pass 1 slightly, e.g. 0.99 plus
				// 0.02 gives 1.01.
				fadeFaceTimer += Time.deltaTime;
			}
			float t = smoothMoveCurv.Evaluate(fadeFaceTimer);
			
			// Astronaut's Position and Rotation			
			astronautTrn.position = Vector3.Lerp(astronautOrgPos, astronautTargetPos, t);
			astronautTrn.rotation = Quaternion.Slerp(astronautOrgRot, astronautTargetRot, t);
			
			// CameraPosition
			myCamTrn.position = Vector3.Lerp(myCamOrgPos, myCamTargetPos, t);
			myCamTrn.rotation = Quaternion.Slerp(myCamOrgRot, myCamTargetRot, t);
			
			// Astronaut's RotationY
			astronautTrnRoot.localEulerAngles = new Vector3(0, Mathf.Lerp(astronautRotY, 180, t), 0);

			// Forces the galaxy to a fixed small scale every frame while in this mode.
			galaxyTrn.localScale = Vector3.one*0.1f;

			return;
		}//==>	dim in face
		else if(myMode == 100)
		{	//	dim out body and arm
			//	Face's Plane dim
			if( fadeFaceTimer < 1.0f ){
				// Doubled speed: the fade to the body ends in about half a second instead of one.
				fadeFaceTimer += Time.deltaTime*2;
			}
			// Only the camera position moves here; the camera rotation and the astronaut keep
			// their current values.
			float t = smoothMoveCurv.Evaluate(fadeFaceTimer);

			// CameraPosition
			myCamTrn.position = Vector3.Lerp(myCamOrgPos, myCamTargetPos, t);

			return;
		}//==> dim out body

		// For example, 1 second into a 2-second move gives 0.5 before the curve is applied.
		float percent = (Time.time-myStartTime)/duration;
		float t2;
		if(percent<1)
		{
			t2 = smoothMoveCurv.Evaluate(percent);
			
			// Astronaut's Position and Rotation			
			astronautTrn.position = Vector3.Lerp(astronautOrgPos, astronautTargetPos, t2);
			astronautTrn.rotation = Quaternion.Slerp(astronautOrgRot, astronautTargetRot, t2);
			
			// CameraPosition
			myCamTrn.position = Vector3.Lerp(myCamOrgPos, myCamTargetPos, t2);
			myCamTrn.rotation = Quaternion.Slerp(myCamOrgRot, myCamTargetRot, t2);
			
			if(myMode == 1)
			{
				// Astronaut's RotationY
				astronautTrnRoot.localEulerAngles = new Vector3(0, Mathf.Lerp(180,astronautRotY,t2), 0);

				// Vector3.Slerp moves each IK target along an arc about the world origin, not in a
				// straight line.
				for(int i=0; i<4; i++)
				{
					// IKs	Go and Set
					ikGos[i].transform.position = Vector3.Slerp(ikOrgPos[i],ikAdjPos[i],t2);
				}
				
				// GalaxyGo's Scale
				galaxyTrn.localScale = Vector3.one*Mathf.Lerp(scale1, scale2, t2);
			}
			else if(myMode == -1)
			{
				// Astronaut's RotationY
				astronautTrnRoot.localEulerAngles = new Vector3(0, Mathf.Lerp(astronautRotY,180,t2), 0);
				
				// Returns each IK target from the positions recorded at the last ChangeCamState(2)
				// to its Start-time position.
				for(int i=0; i<4; i++)
				{
					// IK Go and Set
					ikGos[i].transform.position = Vector3.Slerp(ikAdjPos[i],ikOrgPos[i],t2);
				}
				
				// GalaxyGo's Scale
				if(stateCount>1)
					galaxyTrn.localScale = Vector3.one*Mathf.Lerp(scale2,scale1,t2);
			}
		}
		else
		{
			// Once the fraction reaches 1, the moving modes settle: -1 becomes 0 with the face
			// controls shown, and 1 becomes 2.
			if(myMode == -1)
			{
				myMode = 0;
				faceControlGo.SetActive(true);
			}
			else if(myMode == 1)
			{
				myMode = 2;
			}
		}
	}

	// func for raycastCtrl when called
	public void ChangeCamState(int num)
	{
		// Any num other than 0, 2, -100 or 100 leaves every field unchanged.
		if(num==0 || num ==2 )
		{	// body or close up mode
			if(num==2)
			{	// body closeUp
				myMode = -1;
				// The current yaw becomes the start of the blend back to 180.
				astronautRotY = astronautTrnRoot.localEulerAngles.y;
				astronautOrgPos = astronautTrn.position;
				astronautOrgRot = astronautTrn.rotation;
				astronautTargetPos = new Vector3(0, 0, 0.35f);
				astronautTargetRot = Quaternion.Euler(new Vector3(-7,180,0));
				myCamOrgPos = myCamTrn.position;
				myCamOrgRot = myCamTrn.rotation;
				myCamTargetPos = new Vector3(0, 0.556f, -0.202f);
				myCamTargetRot = Quaternion.Euler(new Vector3(0, 0, 0));
				// disableOffsetCCDIK
				for(int i=0; i<dragMeshGos.Length; i++)
				{
					dragMeshGos[i].SetActive(false);
				}
				// After a reset by -100, the first call here makes this 1, so the galaxy keeps its
				// scale; from the second call on it is above 1 and the galaxy shrinks.
				stateCount +=1;

				for(int i=0; i<ikGos.Length; i++)
				{
					// Records where the IK targets are now, so mode -1 starts from this spot.
					ikAdjPos[i] = ikGos[i].transform.position;
				}
				myStartTime = Time.time;
			}
			else if(num==0)
			{	// root mode
				// Unlike the face move, the root-mode branch does not save astronautRotY, so the
				// yaw blends from 180 toward the last value that was captured.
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
				
				faceControlGo.SetActive(false);
				
				myStartTime = Time.time;
			}

			// Face Fade
			fadeFaceTimer = 0f;
		}
		else if(num == -100)
		{	//	form body back to Face
			//	click face inside body
			
			myMode = -100;
			
			// The yaw, poses and camera captured here become the fade's start values; the targets
			// are fixed.
			astronautRotY = astronautTrnRoot.localEulerAngles.y;
			
			//	CameraOrg & CameraTarget
			astronautOrgPos = astronautTrn.position;
			astronautOrgRot = astronautTrn.rotation;
			
			//	closeUp Face
			astronautTargetPos = new Vector3(0, 0, 0.35f);
			astronautTargetRot = Quaternion.Euler(new Vector3(-7,180,0));
			//	CameraOrg & CameraTarget
			myCamOrgPos = myCamTrn.position;
			myCamOrgRot = myCamTrn.rotation;
			
			myCamTargetPos = new Vector3(0, 1.03f, -0.202f);
			myCamTargetRot = Quaternion.Euler(new Vector3(0, 0, 0));
			for(int i=0; i<dragMeshGos.Length; i++)
			{
				dragMeshGos[i].SetActive(false);
			}
			// can used to check state
			stateCount = 0;

			// myStartTime is reset, but the -100 mode times itself with fadeFaceTimer.
			myStartTime = Time.time;
			fadeFaceTimer = 0f;
		}
		else if(num == 100)
		{	//	face back to Body
			//	click body inside Face
			myMode = 100;
			
			// Camera Target Position
			myCamOrgPos = myCamTrn.position;
			// Only the camera's start and target positions are set; the rest of the scene keeps
			// its current state.
			myCamTargetPos = new Vector3(0f, -0.03f, -3.08f);
			for(int i=0; i<dragMeshGos.Length; i++)
			{
				dragMeshGos[i].SetActive(false);
			}
			// Every object in BodyUI is hidden; this loop needs BodyUI to be assigned.
			foreach (GameObject obj in BodyUI) {
				obj.SetActive (false);
			}
			fadeFaceTimer = 0f;
		}
	}
}
