/*
 * Computes a hybrid multifractal value at a 2D point by summing octaves of gradient noise. The
 * constructor precomputes one weight per octave, frequency^-H with the frequency multiplied by
 * lacunarity at each step, and builds a shuffled lookup table from a fixed seed, so every instance
 * gives the same field. HybridMultifractal samples Noise at coordinates scaled by lacunarity for
 * each octave. Each octave's contribution is scaled by the running product of the earlier signals,
 * capped at 1. Noise hashes the four lattice corners through the doubled table and blends their
 * gradients with a quintic fade.
 */
using System;

/// <summary>
/// Fractal noise built from octaves of 2D gradient noise: H is the fractal increment, lacunarity the gap
/// between octave frequencies, octaves their count (the fraction adds a part of one more octave).
/// </summary>
public class FractalNoise
{
    private readonly float[] exponents;
    private readonly float lacunarity;
    private readonly float octaves;
    private readonly int[] permutation = new int[512];

    public FractalNoise(float inH, float inLacunarity, float inOctaves)
    {
        lacunarity = inLacunarity;
        octaves = inOctaves;

        // One more weight than whole octaves, for the fractional octave: octaves 3.5 gives 4
        // weights, indices 1 and 2 in the loop and 3 for the remainder.
        exponents = new float[(int)inOctaves + 1];
        float frequency = 1f;
        for (int i = 0; i < exponents.Length; i++)
        {
            exponents[i] = (float)Math.Pow(frequency, -inH);
            frequency *= inLacunarity;
        }

        // Shuffle from seed 0, so every instance gets the same table.
        Random random = new Random(0);
        for (int i = 0; i < 256; i++)
            permutation[i] = i;
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int swap = permutation[i];
            permutation[i] = permutation[j];
            permutation[j] = swap;
        }
        // The duplicated half keeps permutation[xi + 1] + yi + 1 in range, up to index 511.
        for (int i = 0; i < 256; i++)
            permutation[256 + i] = permutation[i];
    }

    /// <summary>
    /// Each octave is weighted by the ones before it, so rough areas get rougher and smooth ones stay smooth.
    /// </summary>
    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (Noise(x, y) + offset) * exponents[0];
        float weight = result;
        x *= lacunarity;
        y *= lacunarity;

        int i;
        for (i = 1; i < (int)octaves; i++)
        {
            // The cap stops the running product from growing across octaves.
            if (weight > 1f)
                weight = 1f;

            float signal = (Noise(x, y) + offset) * exponents[i];
            result += weight * signal;
            weight *= signal;
            x *= lacunarity;
            y *= lacunarity;
        }

        float remainder = octaves - (int)octaves;
        // The partial octave adds its noise without the offset; 3.5 octaves adds half of octave 3.
        if (remainder != 0f)
            result += remainder * Noise(x, y) * exponents[i];

        return result;
    }

    /// <summary>
    /// Gradient noise in about -1..1.
    /// </summary>
    private float Noise(float x, float y)
    {
        int xi = (int)Math.Floor(x);
        int yi = (int)Math.Floor(y);
        float xf = x - xi;
        float yf = y - yi;
        // Wrap after taking the fraction, so the pattern repeats every 256 units.
        xi &= 255;
        yi &= 255;

        float u = Fade(xf);
        float v = Fade(yf);

        int aa = permutation[permutation[xi] + yi];
        int ab = permutation[permutation[xi] + yi + 1];
        int ba = permutation[permutation[xi + 1] + yi];
        int bb = permutation[permutation[xi + 1] + yi + 1];

        float x1 = Lerp(Gradient(aa, xf, yf), Gradient(ba, xf - 1f, yf), u);
        float x2 = Lerp(Gradient(ab, xf, yf - 1f), Gradient(bb, xf - 1f, yf - 1f), u);
        return Lerp(x1, x2, v);
    }

    private static float Fade(float t)
    {
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }

    private static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

    private static float Gradient(int hash, float x, float y)
    {
        // The low three bits pick one of eight gradient directions.
        switch (hash & 7)
        {
            case 0: return x + y;
            case 1: return -x + y;
            case 2: return x - y;
            case 3: return -x - y;
            case 4: return x;
            case 5: return -x;
            case 6: return y;
            default: return -y;
        }
    }
}
