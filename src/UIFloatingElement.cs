using UnityEngine;

public class UIFloatingElement : MonoBehaviour
{
	public Camera cam;
	public UIFloatSide side;
	/// <summary>
	/// Relative - the margin between the screen and the floating object is always the same and depend on it`s y position
	/// Proportional - The position relative just to an ortho camera and the object will hop on screen boundaries while resizing
	/// </summary>
	public UIFloatType type;
	/// <summary>
	/// Same default as UIScalerX.designLimit, so change both together if the design value changes.
	/// </summary>
	public float designLimit = 1.7777f;
	
	public enum UIFloatSide
	{
		Left,
		Right
	}

	public enum UIFloatType
	{
		Relative,
		Proportional
	}
	
	void Awake ()
	{
	}
	
	public void AdjustPosition ()
	{
	}
}
