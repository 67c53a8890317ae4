/*
 * Swaps a garage car's four wheels for another tire model. ChangeTire replaces each object in
 * tears with a prefab loaded from Resources. It copies the old wheel's parent and local transform,
 * then rescales the new wheel so its rendered width matches the old one. Slots 0 to 3 pair with
 * the L, R, BL and BR prefab suffixes.
 */
using UnityEngine;

public class GarageCar : MonoBehaviour
{
	public Renderer renderer;
	public GameObject[] tears;
	public bool special = false;
	
	public void ChangeTire (int tireIndex)
	{
		// Transform, layer and size are read before Destroy; Unity defers destruction to the end
		// of the frame, so tireToChange stays readable afterwards.
		Transform tireToChange = tears[0].transform;
		// The front-left wheel's layer is reused for all four new wheels.
		int tireLayer = tears[0].layer;
		Vector3 prevSize = tears[0].GetComponent<Renderer>().bounds.size;
		
		Destroy (tears[0]);
		
		string path = "Garage/Wheel_";
		// Example: tireIndex 0 gives the path Garage/Wheel_1_L.
		path += (tireIndex + 1).ToString();
		path += "_L";
		// Requires a GameObject prefab at that path; Resources.Load returns null otherwise and
		// Instantiate then throws.
		tears[0] = Instantiate((GameObject)Resources.Load (path));
		tears[0].transform.parent = tireToChange.parent;
		tears[0].transform.localPosition = tireToChange.localPosition;
		tears[0].transform.localEulerAngles = tireToChange.localEulerAngles;		
		tears[0].transform.localScale = tireToChange.localScale;
		tears[0].layer = tireLayer;
		
		Vector3 newScale = tears[0].transform.localScale;
		// Bounds are measured after the copied scale is applied, so the ratio compares both models
		// at the same scale. Example: old width 0.5 and new width 0.4 give 1.25, which scales y
		// and z up by that factor; x keeps the copied scale.
		float newScaleCoefficient = prevSize.x / tears[0].GetComponent<Renderer>().bounds.size.x;
		newScale.z *= newScaleCoefficient;
		newScale.y *= newScaleCoefficient;
		tears[0].transform.localScale = newScale;
		
		// The same replace-and-rescale steps repeat for the remaining three slots.
		tireToChange = tears[1].transform;
		prevSize = tears[1].GetComponent<Renderer>().bounds.size;
		Destroy (tears[1]);
		path = "Garage/Wheel_";
		path += (tireIndex + 1).ToString();
		path += "_R";
		tears[1] = Instantiate((GameObject)Resources.Load (path));
		tears[1].transform.parent = tireToChange.parent;
		tears[1].transform.localPosition = tireToChange.localPosition;
		tears[1].transform.localEulerAngles = tireToChange.localEulerAngles;		
		tears[1].transform.localScale = tireToChange.localScale;
		tears[1].layer = tireLayer;
		
		newScale = tears[1].transform.localScale;
		newScaleCoefficient = prevSize.x / tears[1].GetComponent<Renderer>().bounds.size.x;
		newScale.z *= newScaleCoefficient;
		newScale.y *= newScaleCoefficient;
		tears[1].transform.localScale = newScale;
		
		tireToChange = tears[2].transform;
		prevSize = tears[2].GetComponent<Renderer>().bounds.size;
		Destroy (tears[2]);
		path = "Garage/Wheel_";
		path += (tireIndex + 1).ToString();
		path += "_BL";
		tears[2] = Instantiate((GameObject)Resources.Load (path));
		tears[2].transform.parent = tireToChange.parent;
		tears[2].transform.localPosition = tireToChange.localPosition;
		tears[2].transform.localEulerAngles = tireToChange.localEulerAngles;		
		tears[2].transform.localScale = tireToChange.localScale;
		tears[2].layer = tireLayer;
		
		newScale = tears[2].transform.localScale;
		newScaleCoefficient = prevSize.x / tears[2].GetComponent<Renderer>().bounds.size.x;
		newScale.z *= newScaleCoefficient;
		newScale.y *= newScaleCoefficient;
		tears[2].transform.localScale = newScale;
		
		tireToChange = tears[3].transform;
		prevSize = tears[3].GetComponent<Renderer>().bounds.size;
		Destroy (tears[3]);
		path = "Garage/Wheel_";
		path += (tireIndex + 1).ToString();
		path += "_BR";
		tears[3] = Instantiate((GameObject)Resources.Load (path));
		tears[3].transform.parent = tireToChange.parent;
		tears[3].transform.localPosition = tireToChange.localPosition;
		tears[3].transform.localEulerAngles = tireToChange.localEulerAngles;		
		tears[3].transform.localScale = tireToChange.localScale;
		tears[3].layer = tireLayer;
		
		newScale = tears[3].transform.localScale;
		newScaleCoefficient = prevSize.x / tears[3].GetComponent<Renderer>().bounds.size.x;
		newScale.z *= newScaleCoefficient;
		newScale.y *= newScaleCoefficient;
		tears[3].transform.localScale = newScale;
	}
}
