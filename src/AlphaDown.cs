using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// AlphaDown.cs
///
/// AlphaDown is a utility class handling Textmesh decaying on end of duration.
////////////////////////////////////////////////////////////////////////////////

public class AlphaDown : MonoBehaviour {

    // private //////////////////////////////////////
    private Material material;
  
    ////////////////////////////////////////////////////////////////////////
    /// Start()
    ///
    /// Initialization
    ////////////////////////////////////////////////////////////////////////
    void Start()
    {
        // .material gives this renderer its own material copy, so fading affects only this object.
        material = GetComponent<Renderer>().material;
    }

	////////////////////////////////////////////////////////////////////////
	/// Update()
	///
	/// Called every frame. Handles alpha and decay
	////////////////////////////////////////////////////////////////////////
	void Update () {
        Color color;
        color = material.color;
        // Fades at 2 alpha per second: full opacity reaches 0 in 0.5 s.
        color.a -= Time.deltaTime * 2;
        // Clamped so alpha stays at 0.
        if (color.a < 0) color.a = 0;
        material.color = color;
    }
}
