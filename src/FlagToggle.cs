/*
 * Shows at most one of three flag objects, chosen by the enum value; NONE, being 3, matches none
 * and hides all.
 */
using UnityEngine;

public class FlagToggle : MonoBehaviour {

	public enum FlagType {
		DOUBLE,
		BEST_OFFER,
		MOST_POPULAR,
		NONE
	}

	[SerializeField]
	GameObject[] _Flags;
	[SerializeField]
	FlagType _Flag;

	void Awake() {

		if (_Flags.Length != 3)
			return;
	}

	public void SetFlag(FlagType flag)
	{
		for (int i=0; i<3; ++i) {
			_Flags [i].SetActive ((int)flag == i);
		}
	}
}
