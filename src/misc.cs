/*
 * Returns a random integer via Unity's generator, minimum inclusive, maximum exclusive.
 */
using UnityEngine;

public class misc
{
    public static int rangeRandom(int minValue, int maxValue, int seedValue)
    {
        return UnityEngine.Random.Range(minValue, maxValue);
    }

    public static void getDemoData(int playData)
    {
    }
}
