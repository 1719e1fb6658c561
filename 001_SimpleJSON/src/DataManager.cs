using UnityEngine;
using System.IO;

/// <summary>
/// Builds JSON strings with the same keys that DataReader parses.
/// </summary>
public class DataManager : MonoBehaviour {
	string facePath;
	string bodyPath;
	public SkinnedMesh faceData;
	public dragEye eyeData;
	public dragNose noseData;
	public dragMouth mouthData;
	public Camera MainCamPoint;
	public faceControl2_model_2 faceCtrl;
	
	public Transform[] bodyCtrls;


	// Use this for initialization
	void Start () {
		// Paths are set in Start, so they are null before it runs.
		facePath=Application.dataPath+"/JsonData/FaceData.json";
		bodyPath=Application.dataPath+"/JsonData/BodyData.json";
	}
	public string GetFaceDate(){
		string jsonStr="{\"faceUV\":["+faceData.offsetV.x+","+faceData.offsetV.y+"],\"faceScale\":"+faceData.multV+",\"faceRotation\":"+faceData.ang+",\"eyeL\":["+faceCtrl.EyeTrnL.localPosition.x+","+faceCtrl.EyeTrnL.localPosition.y+","+faceCtrl.EyeTrnL.localPosition.z+"],\"eyeR\":["+faceCtrl.EyeTrnR.localPosition.x+","+faceCtrl.EyeTrnR.localPosition.y+","+faceCtrl.EyeTrnR.localPosition.z+"],\"nose\":["+faceCtrl.noseTrn.localPosition.x+","+faceCtrl.noseTrn.localPosition.y+","+faceCtrl.noseTrn.localPosition.z+"],\"mouthL\":["+faceCtrl.mouthTrnL.localPosition.x+","+faceCtrl.mouthTrnL.localPosition.y+","+faceCtrl.mouthTrnL.localPosition.z+"],\"mouthR\":["+faceCtrl.mouthTrnR.localPosition.x+","+faceCtrl.mouthTrnR.localPosition.y+","+faceCtrl.mouthTrnR.localPosition.z+"]}";
		return jsonStr;
	}
	public string GetBodyDate(){
		// "body" stores world Euler angles of bodyCtrls[0]; the rest store local positions.
		// bodyCtrls needs five entries in this order: body, handLeft, handRight, footLeft,
		// footRight.
		string jsonStr="{\"body\":["+bodyCtrls[0].eulerAngles.x+","+bodyCtrls[0].eulerAngles.y+","+bodyCtrls[0].eulerAngles.z+"],\"handLeft\":["+bodyCtrls[1].localPosition.x+","+bodyCtrls[1].localPosition.y+","+bodyCtrls[1].localPosition.z+"],\"handRight\":["+bodyCtrls[2].localPosition.x+","+bodyCtrls[2].localPosition.y+","+bodyCtrls[2].localPosition.z+"],\"footLeft\":["+bodyCtrls[3].localPosition.x+","+bodyCtrls[3].localPosition.y+","+bodyCtrls[3].localPosition.z+"],\"footRight\":["+bodyCtrls[4].localPosition.x+","+bodyCtrls[4].localPosition.y+","+bodyCtrls[4].localPosition.z+"]}";
		return jsonStr;
	}
	void SaveData(string path,string content){
		// WriteAllText replaces any existing file.
		File.WriteAllText(path,content);
	}
}
