/*
 * Builds scenes in code, one static builder per scene, by adding GameObjects under the names the
 * scripts look up and filling component fields by hand. Obj, UI, Quad, Blank and Curve are small
 * factories. BuildRig builds the astronaut used by Visitor, Display, History and Tools and returns
 * its pieces in a Rig, so each builder can wire them into its own components. Visitor then adds
 * the face and body drag handles, the mode switch, the four-step canvas, the data manager, the
 * fader and a test panel. Objects whose scripts must not start yet are deactivated with Inactive.
 */
using System;
using System.IO;
using System.Linq;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene as its Unity scene file would: the objects the scripts look up by name and
/// every inspector field they read. Art is a blank placeholder.
/// </summary>
public static partial class Scenes
{
	/// <summary>In build order, the index LoadLevel takes.</summary>
	public static readonly Action[] Builders = { Intro, Display, Visitor, History, Tools };

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		// worldPositionStays is false, so the localPosition set next is relative to the parent.
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static GameObject UI(string name, Transform parent, float y = 0)
	{
		// The object is created with a RectTransform so UI components can be added and its
		// transform can be cast to RectTransform, as Visitor does for Loading.
		var g = new GameObject(name, typeof(RectTransform));
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(0, y, 0);
		return g;
	}

	/// <summary>
	/// When Inactive wraps an object before AddComponent, the added components do not run Awake or
	/// OnEnable until the object is activated.
	/// </summary>
	static GameObject Inactive(GameObject g) { g.SetActive(false); return g; }

	/// <summary>A w by h quad facing -z, with a MeshFilter and a MeshRenderer.</summary>
	static GameObject Quad(string name, Transform parent, float x, float y, float z, float w, float h = 0)
	{
		var g = Obj(name, parent, x, y, z);
		// An h of 0 makes a square; for example, Quad(..., 0.012f) is 0.012 by 0.012.
		h = h == 0 ? w : h;
		// Seen from -z, vertex 0 is bottom-left and the rest go round to top-left. The triangles
		// 0,2,1 and 0,3,2 then run clockwise from that side, which Unity treats as the front, so a
		// camera at negative z sees the quad.
		g.AddComponent<MeshFilter>().mesh = new Mesh
		{
			vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0), new Vector3(-w / 2, h / 2, 0) },
			triangles = new[] { 0, 2, 1, 0, 3, 2 },
			uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) },
		};
		g.AddComponent<MeshRenderer>();
		return g;
	}

	static Texture2D Blank(int w = 64, int h = 64) { return new Texture2D(w, h); }
	static AnimationCurve Curve(params float[] timeValue)
	{
		// Arguments are time/value pairs, so Curve(0, 0, 3, 1) gives keys (0, 0) and (3, 1). An
		// odd trailing number is dropped by the integer division.
		return new AnimationCurve(Enumerable.Range(0, timeValue.Length / 2).Select(i => new Keyframe(timeValue[2 * i], timeValue[2 * i + 1])).ToArray());
	}

	static Camera MainCamera(float x, float y, float z)
	{
		var g = Obj("MainCamera", null, x, y, z);
		// Camera.main finds the camera by this tag, and Player.Drag projects through it.
		g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}

	/// <summary>
	/// The astronaut: transform1 holds the turned root, the body, the IK targets and the head
	/// (transform2) with the face mesh faceSkin, skinned to the face bones under faceControl/root.
	/// </summary>
	public class Rig
	{
		public GameObject astronaut, root, body, head, faceControl, galaxy, handL, handR, footL, footR;
		/// <summary>The drag surfaces of the hands and feet, in that order.</summary>
		public GameObject[] surfaces;
		public Transform eyeL, eyeR, nose, mouthL, mouthR;
		public SkinnedMesh skin;
		public Camera camera;
		/// <summary>
		/// Each read builds a new array, ordered body, left hand, right hand, left foot, right
		/// foot. DataManager and the data readers receive it in that order.
		/// </summary>
		public Transform[] BodyCtrls { get { return new[] { body.transform, handL.transform, handR.transform, footL.transform, footR.transform }; } }
	}

	static Rig BuildRig(Vector3 cameraPosition)
	{
		var r = new Rig();
		r.camera = MainCamera(cameraPosition.x, cameraPosition.y, cameraPosition.z);
		r.galaxy = Quad("galaxy", null, 0, 0, 6, 1);
		r.galaxy.transform.localScale = Vector3.one * 24.5f;
		r.astronaut = Obj("transform1", null, 0, 0, 0.35f);
		r.astronaut.transform.localEulerAngles = new Vector3(0, 180, 0);
		// The root turns the model round again, so the face looks down -z, toward the camera.
		r.root = Obj("astronautRoot", r.astronaut.transform);
		r.root.transform.localEulerAngles = new Vector3(0, 180, 0);
		r.body = Obj("body", r.root.transform, 0, 0.5f, 0);
		r.handL = Obj("HandL", r.root.transform, 0.4f, 0.6f, 0);
		r.handR = Obj("HandR", r.root.transform, -0.4f, 0.6f, 0);
		r.footL = Obj("FootL", r.root.transform, 0.15f, -0.8f, 0);
		r.footR = Obj("FootR", r.root.transform, -0.15f, -0.8f, 0);
		// The IK solvers are added disabled, so the hands and feet keep their placed positions
		// until something enables them.
		foreach (var ik in new[] { r.handL, r.handR, r.footL, r.footR }) ik.AddComponent<CCDIK>().enabled = false;
		r.head = Obj("transform2", r.root.transform, 0, 1.03f, 0);
		// faceSkin and faceControl share one local position, so the face bones under faceControl
		// start exactly on the skinned grid.
		var faceSkin = Obj("faceSkin", r.head.transform, 0, 0, -0.1f);
		r.faceControl = Obj("faceControl", r.head.transform, 0, 0, -0.1f);
		var root = Obj("root", r.faceControl.transform);
		var left = Obj("face_Left", root.transform);
		var right = Obj("face_Right", root.transform);
		r.eyeL = Obj("eye_L", left.transform, 0.03f, 0.02f).transform;
		r.mouthL = Obj("m_L", left.transform, 0.02f, -0.05f).transform;
		r.eyeR = Obj("eye_R", right.transform, -0.03f, 0.02f).transform;
		r.mouthR = Obj("m_R", right.transform, -0.02f, -0.05f).transform;
		r.nose = Obj("nose", root.transform, 0, -0.015f).transform;
		Obj("bodyControl");
		r.surfaces = new[] { r.handL, r.handR, r.footL, r.footR }.Select(ik =>
		{
			Vector3 p = ik.transform.position;
			// Each drag surface is a root quad 0.1 farther from the camera than its hand or foot.
			// It is named after the IK object with a lower-case first letter, so HandL gives
			// handL_mesh.
			return Quad(char.ToLower(ik.name[0]) + ik.name.Substring(1) + "_mesh", null, p.x, p.y, p.z + 0.1f, 0.8f);
		}).ToArray();

		// A 7 x 7 grid over the face; each vertex follows the nearest feature bone, else the root.
		var bones = new[] { root.transform, r.eyeL, r.eyeR, r.nose, r.mouthL, r.mouthR };
		var vertices = new Vector3[49];
		var weights = new BoneWeight[49];
		var triangles = new System.Collections.Generic.List<int>();
		for (int i = 0; i < 49; i++)
		{
			// i % 7 is the column and i / 7 the row, each shifted by 3 to centre the grid. i = 0
			// is (-0.075, -0.075), i = 24 is (0, 0) and i = 48 is (0.075, 0.075).
			vertices[i] = new Vector3((i % 7 - 3) * 0.025f, (i / 7 - 3) * 0.025f, 0);
			Vector3 world = faceSkin.transform.TransformPoint(vertices[i]);
			// Only bones 1 to 5, the facial features, are candidates; index 0, the root, is the
			// fallback.
			int bone = Enumerable.Range(1, 5).OrderBy(b => (bones[b].position - world).magnitude).First();
			// A vertex follows its nearest feature only within 0.02. The vertex at (0.025, 0.025)
			// is about 0.007 from eye_L at (0.03, 0.02) and binds to it, while the grid corners
			// fall back to the root. Every vertex has one bone at full weight.
			weights[i] = new BoneWeight { boneIndex0 = (bones[bone].position - world).magnitude < 0.02f ? bone : 0, weight0 = 1 };
			// Each cell except those on the last row and column adds two triangles, giving 6 x 6 x
			// 2 = 72 triangles.
			if (i % 7 < 6 && i / 7 < 6) triangles.AddRange(new[] { i, i + 7, i + 1, i + 1, i + 7, i + 8 });
		}
		var smr = faceSkin.AddComponent<SkinnedMeshRenderer>();
		smr.bones = bones;
		// Each bindpose maps faceSkin's local space into its bone's space as placed now, so the
		// mesh draws undeformed until a bone moves.
		smr.sharedMesh = new Mesh
		{
			vertices = vertices, boneWeights = weights, triangles = triangles.ToArray(),
			bindposes = bones.Select(b => b.worldToLocalMatrix * faceSkin.transform.localToWorldMatrix).ToArray(),
		};
		r.skin = faceSkin.AddComponent<SkinnedMesh>();

		// The photo card and its outline.
		var card = Quad("facePlane", null, 0.3f, 1.03f, 0.2f, 0.2f);
		card.GetComponent<Renderer>().material.mainTexture = Blank();
		Quad("line_face", card.transform, 0, 0, -0.01f, 1.1f);
		return r;
	}

	static void Visitor()
	{
		// The camera is level with the head and about 0.45 in front of the face. The two 180°
		// turns cancel, so the face sits at world z 0.25.
		var rig = BuildRig(new Vector3(0, 1.03f, -0.202f));
		rig.skin.forceUpdate = true;
		var faceCtrl = rig.faceControl.AddComponent<faceControl2_model_2>();
		faceCtrl.EyeTrnL = rig.eyeL; faceCtrl.EyeTrnR = rig.eyeR; faceCtrl.noseTrn = rig.nose;
		faceCtrl.mouthTrnL = rig.mouthL; faceCtrl.mouthTrnR = rig.mouthR;

		// The face handles, in front of the face bones.
		var handles = Obj("handles", rig.faceControl.transform, 0, 0, -0.02f).transform;
		// Each handle repeats its bone's offset, so eyeHandle_L at (0.03, 0.02) lies over eye_L
		// and noseHandle over nose.
		var eyeHandleL = Quad("eyeHandle_L", handles, 0.03f, 0.02f, 0, 0.012f).AddComponent<dragEye>();
		var eyeHandleR = Quad("eyeHandle_R", handles, -0.03f, 0.02f, 0, 0.012f).AddComponent<dragEye>();
		// Each eye handle points at the other as its mirror; only the right one changes
		// myLeftOrRight from its default.
		eyeHandleL.mirrorTrn = eyeHandleR.transform;
		eyeHandleR.mirrorTrn = eyeHandleL.transform;
		eyeHandleR.myLeftOrRight = dragEye.leftOrRight.right;
		eyeHandleL.xLimit = eyeHandleR.xLimit = new Vector2(-0.02f, 0.02f);
		eyeHandleL.yLimit = eyeHandleR.yLimit = new Vector2(-0.02f, 0.02f);
		var noseHandle = Quad("noseHandle", handles, 0, -0.015f, 0, 0.012f).AddComponent<dragNose>();
		noseHandle.yLimit = new Vector2(-0.02f, 0.02f);
		var mouthHandle = Quad("mouthHandle", handles, 0, -0.05f, 0, 0.04f, 0.01f).AddComponent<dragMouth>();
		mouthHandle.yLimit = new Vector2(-0.02f, 0.02f);
		mouthHandle.screenRatio = 0.005f;
		// scaleFace_2.Start finds faceSkin and faceControl by name, so it depends on the names
		// BuildRig gives. faceHandle receives it as scaleFace.
		var scaleHandle = Quad("scaleHandle", handles, 0.08f, 0, 0, 0.012f).AddComponent<scaleFace_2>();
		var faceHandle = Quad("faceHandle", handles, 0, 0.08f, 0, 0.012f).AddComponent<dragPix>();
		faceHandle.xLimit = new Vector2(-0.05f, 0.05f);
		faceHandle.yLimit = new Vector2(-0.05f, 0.05f);
		faceHandle.scaleFace = scaleHandle;

		// The body handles over their drag surfaces.
		var bodyUI = Obj("BodyUI");
		var iks = new[] { rig.handL, rig.handR, rig.footL, rig.footR };
		for (int i = 0; i < 4; i++)
		{
			Vector3 p = iks[i].transform.position;
			// Each dragger sits 0.1 in front of its IK target and 0.2 in front of its surface
			// quad. Its name comes from the surface, so handL_mesh gives handL_drag.
			var dragger = Quad(rig.surfaces[i].name.Replace("_mesh", "_drag"), bodyUI.transform, p.x, p.y, p.z - 0.1f, 0.05f).AddComponent<moveDragger>();
			dragger.dragMeshTrn = rig.surfaces[i].transform;
			dragger.ikGo = iks[i];
		}

		var switchFace = Obj("switchMode_2").AddComponent<switchMode_2>();
		switchFace.astronautTrn = rig.astronaut.transform;
		switchFace.astronautTrnRoot = rig.root.transform;
		switchFace.myCamTrn = rig.camera.transform;
		switchFace.galaxyTrn = rig.galaxy.transform;
		switchFace.BodyUI = new[] { bodyUI };

		var api = Obj("WebAPI").AddComponent<WebAPI>();
		var canvas = UI("Canvas", null).transform;
		var flowGo = Obj("UserPlayFlow");
		var flow = flowGo.AddComponent<userPlayFlow_2>();
		var steps = flowGo.AddComponent<StepController>();
		flow.api = api;
		// The cast holds because UI gives every object a RectTransform.
		flow.loading = (RectTransform)Inactive(UI("Loading", canvas)).transform;
		var errorLog = Inactive(Obj("ErrorLog"));
		errorLog.AddComponent<SpriteRenderer>();
		errorLog.AddComponent<Error>().animCurve = Curve(0, 0, 3, 1);
		flow.errorLog = errorLog;

		// Register: the name and e-mail fields, Tab moves between them.
		var register = UI("Register", canvas);
		var form = UI("Register_Form", register.transform);
		var step3 = register.AddComponent<Step3Ctrl>();
		step3.subSteps = new[] { form };
		// The fields stack downwards 40 units apart: NameField at 0, EmailField at -40, and Next
		// at -80 below them.
		var fields = new[] { "NameField", "EmailField" }.Select((n, i) =>
		{
			var field = UI(n, form.transform, -40 * i);
			var text = UI(n.Replace("Field", "Text"), field.transform).AddComponent<Text>();
			field.AddComponent<InputField>().textComponent = text;
			field.AddComponent<InputNavigator>();
			return field;
		}).ToArray();
		// Step3Ctrl is given the child Text components, not the InputFields, in field order.
		step3.userData = fields.Select(f => f.GetComponent<InputField>().textComponent).ToArray();
		step3.next = UI("Next", form.transform, -80);
		step3.next.AddComponent<Button>();
		// The array is empty but not null, so the field is set without holding any layout
		// elements.
		step3.a = new LayoutElement[0];
		Obj("EventSystem").AddComponent<EventSystem>().firstSelectedGameObject = fields[0];

		// Photo: from a file, the web page or the webcam.
		var photo = UI("Photo", canvas);
		var step1 = photo.AddComponent<Step1Ctrl>();
		// The substeps are, in order: choose, select and camera. The buttons and meshes below go
		// into the matching child.
		step1.subSteps = new[] { UI("Photo_Choose", photo.transform), UI("Photo_Select", photo.transform), UI("Photo_Cam", photo.transform) };
		UI("PhotoButton", step1.subSteps[0].transform).AddComponent<SendSelectPhoto>();
		step1.camUI = UI("CamButton", step1.subSteps[0].transform).AddComponent<Button>();
		step1.errorInfo = Inactive(UI("NoCamera", step1.subSteps[0].transform));
		step1.FaceAlert = UI("FaceAlert", step1.subSteps[1].transform);
		step1.selectNextButton = Inactive(UI("SelectNext", step1.subSteps[1].transform));
		step1.selectMesh = Inactive(Quad("selectMesh", step1.subSteps[1].transform, 0, 0, 0, 1)).GetComponent<Renderer>();
		step1.selectMeshImage = Quad("selectMeshImage", step1.subSteps[1].transform, 0, 0, 0, 1).GetComponent<Renderer>();
		step1.rendMesh = Quad("camMesh", step1.subSteps[2].transform, 0, 0, 0, 1).GetComponent<Renderer>();
		step1.rendFinishMesh = Inactive(Quad("camFinishMesh", step1.subSteps[2].transform, 0, 0, 0, 1)).GetComponent<Renderer>();
		step1.rendTex = new RenderTexture(1024, 1024, 24);
		step1.rendSelectTex = new RenderTexture(1024, 1024, 24);
		step1.selectCam = Obj("SelectCamera").AddComponent<Camera>();
		step1.faceCtrl = faceCtrl;

		// Calibrate: save the face, then the pose.
		var calibrate = UI("Calibrate", canvas);
		var step2 = calibrate.AddComponent<Step2Ctrl>();
		step2.subSteps = new[] { UI("Calibrate_Face", calibrate.transform), UI("Calibrate_Body", calibrate.transform) };
		step2.rendTex = new RenderTexture(256, 256, 24);
		var data = Obj("DataManager").AddComponent<DataManager>();
		data.faceData = rig.skin; data.eyeData = eyeHandleL; data.noseData = noseHandle; data.mouthData = mouthHandle;
		data.MainCamPoint = rig.camera; data.faceCtrl = faceCtrl; data.bodyCtrls = rig.BodyCtrls;
		step2.dataManager = data;

		var share = UI("Share", canvas);
		var fb = Inactive(UI("FBShare", share.transform));
		fb.AddComponent<FBShareBtn>().fbCapture = steps;

		// Steps and stepBtns both hold four entries in the same order: register, photo, calibrate,
		// share.
		steps.Steps = new[] { register, photo, calibrate, share };
		steps.stepBtns = Enumerable.Range(1, 4).Select(i => UI("StepButton" + i, canvas).AddComponent<Button>()).ToArray();
		steps.switchFace = switchFace;
		// These sprites hold no image; they only carry the names subtitle1 to subtitle4.
		steps.subTittleSpr = Enumerable.Range(1, 4).Select(i => new Sprite { name = "subtitle" + i }).ToArray();
		steps.subTittle = UI("SubTitle", canvas).AddComponent<Image>();
		steps.rendTex = new RenderTexture(1024, 1024, 24);
		// Only the face camera control starts active.
		steps.CameraCtrl = new[] { UI("CameraCtrl_Face", canvas), Inactive(UI("CameraCtrl_Body", canvas)), Inactive(UI("CameraCtrl_Photo", canvas)) };
		steps.FB_Btn = fb;
		steps.testPhoto = Blank();

		var fader = Obj("ScreenFader").AddComponent<ScreenFader>();
		fader.FadeImg = UI("FadeImg", canvas).AddComponent<Image>();

		// The test panel, with a WebAPI of its own.
		var panel = Inactive(Obj("TestPanel"));
		// The inactive test panel carries its own WebAPI, separate from the WebAPI object that
		// userPlayFlow_2 uses.
		panel.AddComponent<WebAPI>();
		var panelFlow = panel.AddComponent<userPlayFlow>();
		panelFlow.api = panel.GetComponent<WebAPI>();
		panelFlow.testTexture = Blank();
	}
}
