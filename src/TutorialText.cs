using UnityEngine;

/// <summary>
/// Blinks the renderer every 0.5 s and destroys its object after 4 s, which gives about 8 toggles.
/// </summary>
public class TutorialText : MonoBehaviour {
    private float time;
    private float totalTime;

	// Use this for initialization
	void Start () 
    {
	}

	// Update is called once per frame
	void Update () 
    {
        time += Time.deltaTime;

        totalTime += Time.deltaTime;

        if (time >= 0.5f)
        {
            GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
            time = 0;
        }


        if (totalTime > 4)
        {
            Destroy(gameObject);
        }
	}
}
