/*
 * Serializes the current face fit and body pose into JSON strings and can write text to a file.
 * GetFaceDate reads the texture offset, scale and rotation from faceData, plus the local positions
 * of the eye, nose and mouth transforms on faceCtrl. GetBodyDate reads the first five entries of
 * bodyCtrls. The key names match the ones DataReader parses back, so renaming a key on one side
 * breaks loading.
 */
using UnityEngine;
using System.IO;
using System.Globalization;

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
		facePath=Application.dataPath+"/JsonData/FaceData.json";
		bodyPath=Application.dataPath+"/JsonData/BodyData.json";
	}
	public string GetFaceDate(){
		// Numbers use the invariant culture, so the decimal separator is always a dot. Under a
		// locale that uses a comma, 0.5 would print as 0,5 and split into two JSON array items.
		// The output has the shape {"faceUV":[x,y],"faceScale":s,...}, with each feature stored as
		// an [x,y,z] local position.
		string jsonStr="{\"faceUV\":["+faceData.offsetV.x.ToString(CultureInfo.InvariantCulture)+","+faceData.offsetV.y.ToString(CultureInfo.InvariantCulture)+"],\"faceScale\":"+faceData.multV.ToString(CultureInfo.InvariantCulture)+",\"faceRotation\":"+faceData.ang.ToString(CultureInfo.InvariantCulture)+",\"eyeL\":["+faceCtrl.EyeTrnL.localPosition.x.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.EyeTrnL.localPosition.y.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.EyeTrnL.localPosition.z.ToString(CultureInfo.InvariantCulture)+"],\"eyeR\":["+faceCtrl.EyeTrnR.localPosition.x.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.EyeTrnR.localPosition.y.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.EyeTrnR.localPosition.z.ToString(CultureInfo.InvariantCulture)+"],\"nose\":["+faceCtrl.noseTrn.localPosition.x.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.noseTrn.localPosition.y.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.noseTrn.localPosition.z.ToString(CultureInfo.InvariantCulture)+"],\"mouthL\":["+faceCtrl.mouthTrnL.localPosition.x.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.mouthTrnL.localPosition.y.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.mouthTrnL.localPosition.z.ToString(CultureInfo.InvariantCulture)+"],\"mouthR\":["+faceCtrl.mouthTrnR.localPosition.x.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.mouthTrnR.localPosition.y.ToString(CultureInfo.InvariantCulture)+","+faceCtrl.mouthTrnR.localPosition.z.ToString(CultureInfo.InvariantCulture)+"]}";
		return jsonStr;
	}
	public string GetBodyDate(){
		// bodyCtrls must hold at least five transforms. Index 0 is saved as its world Euler angles
		// and indices 1 to 4 (hands, then feet) as local positions; DataReader restores them in
		// the same form.
		string jsonStr="{\"body\":["+bodyCtrls[0].eulerAngles.x.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[0].eulerAngles.y.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[0].eulerAngles.z.ToString(CultureInfo.InvariantCulture)+"],\"handLeft\":["+bodyCtrls[1].localPosition.x.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[1].localPosition.y.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[1].localPosition.z.ToString(CultureInfo.InvariantCulture)+"],\"handRight\":["+bodyCtrls[2].localPosition.x.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[2].localPosition.y.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[2].localPosition.z.ToString(CultureInfo.InvariantCulture)+"],\"footLeft\":["+bodyCtrls[3].localPosition.x.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[3].localPosition.y.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[3].localPosition.z.ToString(CultureInfo.InvariantCulture)+"],\"footRight\":["+bodyCtrls[4].localPosition.x.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[4].localPosition.y.ToString(CultureInfo.InvariantCulture)+","+bodyCtrls[4].localPosition.z.ToString(CultureInfo.InvariantCulture)+"]}";
		return jsonStr;
	}
	void SaveData(string path,string content){
		// Overwrites any existing file, and throws if the folder in path does not exist.
		File.WriteAllText(path,content);
	}
}
