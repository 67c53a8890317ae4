// A stand-in for the Amplify Color image-effect plugin: the base classes and types the project's
// AmplifyColorEffect/AmplifyColorVolume* scripts build on. It renders nothing; it keeps the settings
// (LUT texture, blend amount, quality, volume use) and the volume the camera is currently in.
using System.Collections.Generic;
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

	private readonly List<AmplifyColorVolumeBase> enteredVolumes = new List<AmplifyColorVolumeBase>();

	/// <summary>
	/// The volume entered last and not yet left, or null.
	/// </summary>
	public AmplifyColorVolumeBase CurrentVolume
	{
		get { return enteredVolumes.Count > 0 ? enteredVolumes[enteredVolumes.Count - 1] : null; }
	}

	public void EnterVolume(AmplifyColorVolumeBase volume)
	{
		if (!enteredVolumes.Contains(volume))
		{
			enteredVolumes.Add(volume);
		}
	}

	public void ExitVolume(AmplifyColorVolumeBase volume)
	{
		enteredVolumes.Remove(volume);
	}
}

public class AmplifyColorVolumeBase : MonoBehaviour
{
}
