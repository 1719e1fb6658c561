// Stand-ins of two asset-store components the scripts use (no registry serves them): the IK solver and the bloom effect.
namespace RootMotion.FinalIK
{
	/// <summary>Only its enabled state is used; no solving happens here.</summary>
	public class CCDIK : UnityEngine.Behaviour { }
}

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Nothing is drawn, so the intensity is only kept.</summary>
	public class Bloom : UnityEngine.MonoBehaviour { public float bloomIntensity = 0.5f; }
}
