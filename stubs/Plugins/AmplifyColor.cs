// A stand-in for the Amplify Color image-effect plugin: the base classes and types the project's
// AmplifyColorEffect/AmplifyColorVolume* scripts build on. It renders nothing; it keeps the settings
// (LUT texture, blend amount, quality, volume use); entering or leaving a volume changes nothing.
using UnityEngine;

namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}

	[System.Serializable]
	public class VolumeEffectField
	{
		public string fieldName;
		public string fieldType;
	}
}

public class AmplifyColorBase : MonoBehaviour
{
	public Texture LutTexture;

	public float BlendAmount;

	public AmplifyColor.Quality QualityLevel = AmplifyColor.Quality.Standard;

	public bool UseVolumes;

	public int VolumeCollisionMask = ~0;

	public void EnterVolume(AmplifyColorVolumeBase volume)
	{
	}

	public void ExitVolume(AmplifyColorVolumeBase volume)
	{
	}
}

public class AmplifyColorVolumeBase : MonoBehaviour
{
}
