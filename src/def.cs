/*
 * Gathers the level's shared constants and state: grid size, tile size in pixels, action and cell
 * codes, the character-to-tile table, and conversions between grid cells and world positions at
 * 100 pixels a world unit. Def.IDToPos and Def.PosToID undo each other when offsets are zero. The
 * def class keeps gold and guard counters as static fields that the game updates, such as
 * guard_die on each guard death.
 */
using System.Collections.Generic;
using UnityEngine;

public class Def
{
    public string[] arrAnimationName = new string[] {"runRight", "runLeft", "runUpDn", "barRight", "barLeft", "reborn", "fallRight", "fallLeft", "shakeRight", "shakeLeft" };

    public const int NO_OF_TILES_X = 28;
    public const int NO_OF_TILES_Y = 16;
    public const int BASE_TILE_X = 40;
    public const int BASE_TILE_Y = 44;
    /// <summary>
    /// These are quarter tiles in world units: 44/4 = 11 pixels and 40/4 = 10 pixels, each divided
    /// by 100.
    /// </summary>
    public static float H4 = 0.11f;
    public static float W4 = 0.1f;

    public  const int MAX_NEW_GUARD = 5;

    // Actions, with ACT's values
    public const int STAND_STILL = 0;
    public const int KEY_LEFT = 1;
    public const int KEY_RIGHT = 2;
    public const int KEY_UP = 3;
    public const int KEY_DOWN = 4;
    public const int KEY_FALLING = 5;
    public const int KEY_CHANGE_LADDER = 6;
    public const int DIG_LEFT = 7;
    public const int DIG_RIGHT = 8;
    public const int GUARD_ST_IN_HOLE = 10;

    // Cell codes in _base and _act, with TypeTile's values
    public const int CMD_KOSDK = 0;
    public const int CMD_WALL = 1;
    public const int CMD_DUST = 2;
    public const int CMD_VANG = 7;
    public const int CMD_GUARD = 8;
    public const int CMD_HERE = 9;


    public static int maxGuard = 5;
    
    public static string[,] GetMap(char[] map) {
        string[,] maps = new string[NO_OF_TILES_X, NO_OF_TILES_Y];

        return maps;
    }

    /// <summary>
    /// Y is negated so that row 0 sits at the top and rows grow downward, so cell (3, 2) gives
    /// (1.2, -0.88).
    /// </summary>
    public static Vector3 IDToPos (int dx, int dy, int xOffset = 0, int yOffset = 0) {
        var vector3 = new Vector3((dx * BASE_TILE_X + xOffset) / 100f, (-dy * BASE_TILE_Y - yOffset) / 100f);
        return vector3;
    }

    public static Vector3 IDToPos(pos pos)
    {
        return new Vector3((pos.x * BASE_TILE_X) / 100f + pos.xOffset / 100f, (-pos.y * BASE_TILE_Y) / 100f - pos.yOffset / 100f);
    }

    /// <summary>
    /// Rounds to the nearest cell, so (1.2, -0.88) with zero offsets gives {3, 2}, and positions up
    /// to half a tile away still map to that cell.
    /// </summary>
    public static int[] PosToID(Vector2 param, float offsetX, float offsetY) {
        return new int[] {
            Mathf.RoundToInt((param.x - offsetX) * 100 / BASE_TILE_X),
            Mathf.RoundToInt((-param.y - offsetY) * 100 / BASE_TILE_Y)
        };
    }

    /// <summary>
    /// Keys are level-map characters and values are the tile names they stand for.
    /// </summary>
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

/// <summary>
/// The level's state, and the pixel metrics of pos.xOffset and pos.yOffset: pixels of a 40 by 44
/// tile, as Def.IDToPos adds them to dx*BASE_TILE_X and dy*BASE_TILE_Y.
/// </summary>
public class def
{
    public static int goldCount;
    public static int gold;
    public static int guard_die;
    public static int item;
    public static bool goldComplete;
    public static bool GameFinish;

    public const int tileW = Def.BASE_TILE_X;
    public const int tileH = Def.BASE_TILE_Y;
    /// <summary>
    /// These are half and quarter tiles: 20 and 22, then 10 and 11 pixels.
    /// </summary>
    public const int W2 = tileW / 2;
    public const int H2 = tileH / 2;
    public const int W4 = tileW / 4;
    public const int H4 = tileH / 4;
    // One step a FixedUpdate at runner.speed 2
    public const int xMove = 4;
    public const int yMove = 4;
    /// <summary>
    /// These are the highest cell indices, 27 and 15.
    /// </summary>
    public const int maxTileX = Def.NO_OF_TILES_X - 1;
    public const int maxTileY = Def.NO_OF_TILES_Y - 1;
    // World units a second, half the runner's speed
    public static float GUARD_SPEED = 1f;
}
