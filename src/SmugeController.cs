/*
 * Plays a one-shot flipbook by stepping the material's texture offset in 0.25 steps, starting at
 * (0.5, 0.75). It moves right along each row, then down to the next, and destroys the object after
 * the (0, 0) cell.
 */
using UnityEngine;
using System.Collections;

public class SmugeController : MonoBehaviour {
    int i = 0;
    float time = 0.1f;

	// Use this for initialization
    float x = 0.5f, y = 0.75f;
	void Start () {
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, y);
	}
	
	// Update is called once per frame
    void Update()
    {
        // After the first 0.1 s delay, the tiny reset value makes this step about once per frame.
        // With y at 0, the next step pushes x past 0 and destroys the object.
        if (time <= 0)
        {


            x += 0.25f;
            if (y != 0)
            {
                if (x > 0.75f) { x = 0.0f; y -= 0.25f; }
            }
            else
                if (x > 0.0f)
                {
                    Destroy(gameObject);
                }
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, y);
            time = 0.00005f;
        }
        time -= Time.deltaTime;
    }

    IEnumerator ToggleSmuge()
    {

        float y = 0.75f;
        while(y >= 0.0f)
        {
            float startX = 0.0f;
            // Exact float comparisons hold here because multiples of 0.25 are exact in binary.
            if (y == 0.75f)
                startX = 0.5f;
			float endX = 0.75f;
			if (y == 0f)
				endX = 0;

			for(float x = startX; x <= endX; x += 0.25f)
            {
                i++;
                GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, y);
                yield return new WaitForSeconds(0.001f);
            }
            y -= 0.25f;
            
        }
    }
}
