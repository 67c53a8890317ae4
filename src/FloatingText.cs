/*
 * Rises at speed units per second for timeLife seconds, fading out over the second half, then
 * destroys itself; its renderers hide while the game is paused.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {

    public float speed, timeLife;
    public TextMesh textMesh;
	private float time;
	private Renderer[] renderers;
	private Color _Color = Color.white;

	// Use this for initialization
	void Start () {
        time = timeLife;

		renderers = GetComponentsInChildren<Renderer> ();
		foreach (var renderer in renderers) {
			renderer.material.color = _Color;
		}
	}

	/// <summary>
	/// Only takes effect if called before Start, which applies the colour once.
	/// </summary>
	public void SetColor(Color color) {
		_Color = color;
	}
	
	// Update is called once per frame
	void Update () {
        foreach (var renderer in renderers) {
            renderer.enabled = !GameController.instance.isPaused;
        }

        transform.position = new Vector3(transform.position.x, transform.position.y
            + speed * Time.deltaTime, transform.position.z);

        time -= Time.deltaTime;

        if (time <= 0) {
            Destroy(gameObject);
        }
        if (time <= timeLife / 2) {
			for (int i=0; i<renderers.Length; ++i) {
				Color color = renderers [i].material.color;
				// Alpha falls from 1 to 0; e.g. timeLife 2 at time 0.5 gives 0.5.
				color.a = (time / timeLife) * 2f;
				renderers [i].material.color = color;
			}
        }
	}
}
