/*
 * Animates a loading indicator each frame. It spins loadingObject at 200 degrees per second and,
 * every DOT_DELAY seconds, rewrites loadingText as the translated message followed by a cycling
 * row of dots.
 */
using UnityEngine;
using MIVEFEN.Ads;
using UnityEngine.SceneManagement;

public class LoaderController : MonoBehaviour
{
    public static readonly float DOT_DELAY = 0.5f;
    [SerializeField]
    private string LOADING = "Updating leaderboard";

    public GameObject loadingObject;
    public TextMesh loadingText;
    private float speed = 200;
    private float delay = DOT_DELAY;
    private string dots = string.Empty;
    private int counter = 0;

    private void Awake()
    {
        // The serialized value is replaced by its translation as soon as the component wakes.
        LOADING = Translations.Get("updating_leadeboard");
    }

    void Update()
    {
        Vector3 angles = loadingObject.transform.localEulerAngles;
        angles.z = angles.z - speed * Time.deltaTime;
        loadingObject.transform.localEulerAngles = angles;
        // Without a text mesh only the spinner runs.
        if (loadingText == null) return;
        
        delay -= Time.deltaTime;
        if (delay < Mathf.Epsilon)
        {
            counter = counter + 1;
            // The counter cycles 1, 2, 3, 0, so the text shows one, two, three dots, then none.
            if (counter > 3) counter = 0;
            dots = string.Empty;
            for (int i = 0; i < counter; ++i)
            {
                dots += ".";
            }
            loadingText.text = Translations.Get("updating_leadeboard") + dots;
            delay = DOT_DELAY;
        }
    }
}
