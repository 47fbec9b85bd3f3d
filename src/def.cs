using System.Collections.Generic;
using UnityEngine;

public class Def
{
    public string[] arrAnimationName = new string[] {"runRight", "runLeft", "runUpDn", "barRight", "barLeft", "reborn", "fallRight", "fallLeft", "shakeRight", "shakeLeft" };

    public const int NO_OF_TILES_X = 28;
    public const int NO_OF_TILES_Y = 16;
    public const int BASE_TILE_X = 40;
    public const int BASE_TILE_Y = 44;
    public static float H4 = 0.11f;
    public static float W4 = 0.1f;

    public  const int MAX_NEW_GUARD = 5;


    public static int maxGuard = 5;
    
    public static string[,] GetMap(char[] map) {
        string[,] maps = new string[NO_OF_TILES_X, NO_OF_TILES_Y];

        return maps;
    }

    public static Vector3 IDToPos (int dx, int dy, int xOffset = 0, int yOffset = 0) {
        var vector3 = new Vector3((dx * BASE_TILE_X + xOffset) / 100f, (-dy * BASE_TILE_Y - yOffset) / 100f);
        return vector3;
    }

    public static Vector3 IDToPos(pos pos)
    {
        return new Vector3((pos.x * BASE_TILE_X) / 100f + pos.xOffset / 100f, (-pos.y * BASE_TILE_Y) / 100f - pos.yOffset / 100f);
    }

    public static int[] PosToID(Vector2 param, float offsetX, float offsetY) {
        return new int[] {
            Mathf.RoundToInt((param.x - offsetX) * 100 / BASE_TILE_X),
            Mathf.RoundToInt((-param.y - offsetY) * 100 / BASE_TILE_Y)
        };
    }

    public static Dictionary<char, string> tileInfo = new Dictionary<char, string>()
    {
        { '_' , "eraser" },
        { '#' , "brick" },
        { '@' , "solid" },
        { 'H' , "ladder" },
        { '-' , "rope" },
        { 'X' , "trapBrick" },
        { 'S' , "hladder" },
        { '$' , "gold" },
        { '0' , "guard1" },
        { '&' , "runner1" },
};
}
