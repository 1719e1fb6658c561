/*
 * Spawns copies of starGo at random points on this object's mesh surface. Start caches the mesh
 * arrays, Update spawns batches until starCnt reaches starNo, and then the component disables
 * itself.
 */
using UnityEngine;

[System.Serializable]
public class createStars : MonoBehaviour {
	private Mesh mesh;
	private Vector3[] vertices;
	private Vector3[] normals;
	private int[] triangles;
	public int starNo = 10;
	public GameObject starGo;
	private int starCnt = 0;
	public int frameStarNo = 4;
	public float appearOpp = 0.994f;
	public float sizeScale1 = 0.1f;
	public float sizeScale2 = 0.34f;
	
	public virtual void Start () {
		mesh = GetComponent<MeshFilter>().mesh;
		vertices = mesh.vertices;
		normals = mesh.normals;
		triangles = mesh.triangles;
	}
	
	public virtual void Update () {
		if(starCnt < starNo){
			// Each frame has an appearOpp chance of spawning a full batch, so the count can
			// overshoot starNo; with starNo 10 and frameStarNo 4 it goes 0, 4, 8, 12.
			if(Random.value <= appearOpp){
				int i = 0;
				for( ; i < frameStarNo; i++){
					GameObject go = (GameObject)Instantiate(starGo, getRandomPt(), Quaternion.identity);
					// Stars become siblings of the emitter rather than its children.
					go.transform.parent = transform.parent;
					go.transform.localScale = new Vector3(1, 1, 1)*Random.Range(sizeScale1, sizeScale2);
				}
				starCnt += i;
			}
		} else {
			enabled = false;
		}
	}
	
	public virtual Vector3 getRandomPt () {
		int arrLen = triangles.Length;
		int whichTri = Random.Range(0, arrLen/3);
		Vector3 pt1 = vertices[triangles[whichTri*3+0]];
		Vector3 pt2 = vertices[triangles[whichTri*3+1]];
		Vector3 pt3 = vertices[triangles[whichTri*3+2]];
		// The weights are non-negative and sum to 1, so the point lies inside the chosen triangle;
		// a stays below 0.9.
		float a = Random.Range(0f, 0.9f);
		float b = Random.Range(0f, 1-a);
		float c = 1-a-b;
		
		// Mesh vertices are in local space, so TransformPoint converts the point to world space.
		return transform.TransformPoint(pt1*a + pt2*b + pt3*c);
	}
}
