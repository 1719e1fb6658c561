/*
 * Bakes the current pose of a SkinnedMeshRenderer into a separate Mesh with planar UVs. Awake
 * groups each vertex's nonzero bone influences by bone, calls calMesh0 to measure the pose's x and
 * y extents, then calls UpdateCollisionMesh to fill the mesh. Update rebuilds it each frame while
 * forceUpdate and ifOn are both set. UpdateCollisionMesh relies on nodeWeights, mesh and the
 * bounds, which only Awake sets up, and only when a SkinnedMeshRenderer is present.
 */
using System.Collections;
using UnityEngine;

public class SkinnedMesh : MonoBehaviour
{
	public bool forceUpdate = false;
	/// <summary>
	/// Holds one entry per bone in renderer.bones order, so the boneIndex values from BoneWeight
	/// index it directly.
	/// </summary>
	private SkinnedMesh.CWeightList[] nodeWeights;
	private SkinnedMeshRenderer skinnedMeshRenderer;
	public float ang=0;
	public bool updateOncePerFrame=true;
	
	public Mesh mesh;

	public Mesh myMesh
	{
		get{return mesh;}
		set{mesh = value;}
	}
	
	public float textureRatio;
	public Vector2 offsetV = new Vector2 (0, 0);
	
	public float multV = 0.34f;
	
	/// <summary>
	/// x holds the minimum and y the maximum of vertex x (uBound) or vertex y (vBound), in this
	/// object's local space, as measured by calMesh0.
	/// </summary>
	private Vector2 uBound;
	private Vector2 vBound;
	
	private void Awake()
	{
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		if (skinnedMeshRenderer != null)
		{
				Vector3[] vertices = skinnedMeshRenderer.sharedMesh.vertices;
				Matrix4x4[] bindPoses = skinnedMeshRenderer.sharedMesh.bindposes;
				BoneWeight[] boneWeights = skinnedMeshRenderer.sharedMesh.boneWeights;

				nodeWeights = new SkinnedMesh.CWeightList[skinnedMeshRenderer.bones.Length];

				for (int i = 0; i < skinnedMeshRenderer.bones.Length; i++)
				{
					nodeWeights[i] = new SkinnedMesh.CWeightList();
					nodeWeights[i].transform = skinnedMeshRenderer.bones[i];
				} // end for

				for (int i = 0; i < vertices.Length; i++)
				{
					BoneWeight boneWeight = boneWeights[i];

					if (boneWeight.weight0 != 0.0f)
					{
						// The bindpose takes the mesh-space vertex into the bone's space, so
						// multiplying later by the bone's current localToWorld gives its posed
						// world position.
						Vector3 vSkin = bindPoses[boneWeight.boneIndex0].MultiplyPoint3x4(vertices[i]);
						nodeWeights[boneWeight.boneIndex0].weights.Add(new SkinnedMesh.CVertexWeight(i, vSkin, boneWeight.weight0));
					}

					if (boneWeight.weight1 != 0.0f)
					{
						Vector3 vSkin = bindPoses[boneWeight.boneIndex1].MultiplyPoint3x4(vertices[i]);
						nodeWeights[boneWeight.boneIndex1].weights.Add(new SkinnedMesh.CVertexWeight(i, vSkin, boneWeight.weight1));
					}

					if (boneWeight.weight2 != 0.0f)
					{
						Vector3 vSkin = bindPoses[boneWeight.boneIndex2].MultiplyPoint3x4(vertices[i]);
						nodeWeights[boneWeight.boneIndex2].weights.Add(new SkinnedMesh.CVertexWeight(i, vSkin, boneWeight.weight2));
					}

					if (boneWeight.weight3 != 0.0f)
					{
						Vector3 vSkin = bindPoses[boneWeight.boneIndex3].MultiplyPoint3x4(vertices[i]);
						nodeWeights[boneWeight.boneIndex3].weights.Add(new SkinnedMesh.CVertexWeight(i, vSkin, boneWeight.weight3));
					}
				} // end for
			calMesh0();  
			UpdateCollisionMesh();
		}
		else
		{
			Debug.LogError("[SkinnedCollisionHelper] " + gameObject.name + " is missing SkinnedMeshRenderer or MeshCollider!");
		}
	}
	
	private class CVertexWeight
	{
		public int index;
		public Vector3 localPosition;
		public float weight;

		public CVertexWeight(int i, Vector3 p, float w)
		{
			index = i;
			localPosition = p;
			weight = w;
		} // end constructor
	} // end class
	
	
	private class CWeightList
	{
		public Transform transform;
		public System.Collections.ArrayList weights;

		public CWeightList()
		{
			weights = new System.Collections.ArrayList();
		} // end constructor
	} // end class
	
	public bool isFix=false;
	
	
	public void calMesh0(){
		
		mesh = new Mesh ();
		
		// Loop through the nodes.
		Vector3[] vertices = new Vector3[skinnedMeshRenderer.sharedMesh.vertices.Length];
		// Linear blend skinning: each vertex starts at zero and accumulates each bone's posed
		// position times that bone's weight; a vertex whose four weights are all zero stays at the
		// world origin.
		foreach (SkinnedMesh.CWeightList nodeWeights in nodeWeights)
		{
			foreach (SkinnedMesh.CVertexWeight weight in nodeWeights.weights)
			{
				vertices[weight.index] += nodeWeights.transform.localToWorldMatrix.MultiplyPoint3x4(weight.localPosition) * weight.weight;
			} // end for
		} // end for
		
		for (int c = 0; c < vertices.Length; c++)
		{
			vertices[c] = transform.InverseTransformPoint(vertices[c]);
		} // end for
		
		Vector2[] myUVs = new Vector2[vertices.Length];
		
		// These are sentinels, so the first vertex replaces them; with no vertices they remain as
		// they are.
		uBound.x = 10000f;
		uBound.y = -10000f;
		vBound.x = 10000f;
		vBound.y = -10000f;
		
		for(int c=0;c<myUVs.Length;c++){
			float tx = vertices[c].x;
			float ty = vertices[c].y;
			if(tx<uBound.x){
				uBound.x = tx;
			}
			if(tx>uBound.y){
				uBound.y = tx;
			}
			
			if(ty<vBound.x){
				vBound.x = ty;
			}
			if(ty>vBound.y){
				vBound.y = ty;
			}
			
			
		}
		

	}
	
	public void UpdateCollisionMesh()
	{
		// Loop through the nodes.
		Vector3[] vertices = new Vector3[skinnedMeshRenderer.sharedMesh.vertices.Length];
		foreach (SkinnedMesh.CWeightList nodeWeights in nodeWeights)
		{
			foreach (SkinnedMesh.CVertexWeight weight in nodeWeights.weights)
			{
				vertices[weight.index] += nodeWeights.transform.localToWorldMatrix.MultiplyPoint3x4(weight.localPosition) * weight.weight;
			} // end for
		} // end for
		
		for (int c = 0; c < vertices.Length; c++)
		{
			vertices[c] = transform.InverseTransformPoint(vertices[c]);
		} // end for
		// Assign it.
		
		
		mesh.vertices = vertices;
		mesh.triangles = skinnedMeshRenderer.sharedMesh.triangles;
		
		
	
		Vector2[] myUVs = new Vector2[vertices.Length];
		
		// Both axes are divided by vL, the y extent, so the projection keeps the mesh's aspect
		// ratio.
		float uL = uBound.y-uBound.x;
		float uCenter = (uBound.x+uBound.y)/2.0f;
		float vL = vBound.y-vBound.x;
		float vCenter = (vBound.x+vBound.y)/2.0f;
		
		for(int c=0;c<myUVs.Length;c++){
			float tx = (vertices[c].x-uCenter)/vL;
			float ty = (vertices[c].y-vCenter)/vL;
			
			float cang = Mathf.Cos(ang);
			float sang = Mathf.Sin(ang);
			float mxx = 1.0f;
			if(isFix){
				mxx=1.0f;
			}

			// Rotates the centered point by ang radians, divides by multV, scales v by
			// textureRatio and adds offsetV. With ang 0, the bounds center maps to offsetV, and a
			// top-edge vertex (ty 0.5) gets v = offsetV.y + 1.47 × textureRatio.
			myUVs[c] = new Vector2(offsetV.x+((tx*cang - ty*sang)/multV)*mxx, offsetV.y+((tx*sang + ty*cang)/multV)*textureRatio);
				
		}
		mesh.uv = myUVs;
		
		
		
		// Normals and bounds are recomputed because the vertices moved; MarkDynamic marks the mesh
		// as frequently updated.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.MarkDynamic();
		
		myMesh = mesh;

	} // end function
	
	/// <summary>
	/// The drag scripts set this true while dragging and false on mouse-up.
	/// </summary>
	public bool ifOn = true;
	
	private void Update()
	{
		if(forceUpdate && ifOn)	UpdateCollisionMesh();
	}
}
