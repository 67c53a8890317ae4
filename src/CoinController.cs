/*
 * Plays a coin animation from a sprite sheet by moving the texture offset along x, one frame every
 * framePeriod updates. It then hides itself and can start a chained coin.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    public Renderer renderer;
    public CoinController coin;
    public float frameCount = 16;
    public int count = 1;
    public float framePeriod = 4;
    private int counter = 0;
    private bool animate = false;
    private float delta;

    void Start()
    {
        if (!animate)
        {
            StartAnimation();
        }
        delta = 1.0f / frameCount;
    }

    public void StartAnimation()
    {
        renderer.material.mainTextureOffset = new Vector2(0, 0);
        gameObject.SetActive(true);
        animate = true;
    }

    public void StopAnimation()
    {
        gameObject.SetActive(false);
        animate = false;
    }


    private float framePeriodCurrent = 0;

    void Update()
    {
        // With framePeriod 4, a new frame shows on updates 0, 4, 8 and so on.
        if (framePeriodCurrent++ % framePeriod == 0)
        {
            float offset = (delta * counter % frameCount);
            // After frameCount times count frames, 16 with the defaults, the object is
            // deactivated.
            if (counter >= frameCount * count)
            {
                gameObject.SetActive(false);
            }
            renderer.material.mainTextureOffset = new Vector2(offset, 0);
            // The chained coin starts on this coin's fifth frame.
            if (counter == 4 && coin != null)
            {
                coin.StartAnimation();
            }
            counter++;
        }
    }
}
