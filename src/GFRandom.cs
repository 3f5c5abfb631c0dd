/// <summary>
/// Random numbers for battle presentation only (skill voices, effect jitter). A battle seeds
/// UnityEngine.Random so that a record replays the same; these draws come from a generator of
/// their own, so that display settings (skill performance on or off) never shift that sequence.
/// Same ranges as UnityEngine.Random.Range: the int max is excluded, the float max included.
/// </summary>
public static class GFRandom
{
    private static readonly System.Random random = new System.Random();

    public static int Range(int min, int max)
    {
        return max <= min ? min : random.Next(min, max);
    }

    public static float Range(float min, float max)
    {
        return min + (float)random.NextDouble() * (max - min);
    }
}
