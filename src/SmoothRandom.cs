/// <summary>
/// Samples one lazily created, shared FractalNoise at the current game time scaled by speed.
/// GetVector3 reads three values with differing second arguments for x, y and z, and Get(float)
/// scales time down a further 100 times.
/// </summary>
public class SmoothRandom
{

    private static FractalNoise s_Noise;

    public static UnityEngine.Vector3 GetVector3(float speed)
    {
        float x = UnityEngine.Time.time * 0.01f * speed;
        return new UnityEngine.Vector3(Get().HybridMultifractal(x, 15.73f, 0), Get().HybridMultifractal(x, 63.94f, 0), Get().HybridMultifractal(x, 0.2f, 0));
    }

    public static float Get(float speed)
    {
        float x = UnityEngine.Time.time * 0.01f * speed;
        return Get().HybridMultifractal(x * 0.01f, 15.7f, 0.65f);
    }
    private static FractalNoise Get()
    {
        return s_Noise ?? (s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f));
    }
}
