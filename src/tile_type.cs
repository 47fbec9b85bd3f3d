using UnityEngine;

public struct ACT {
    /// <summary>
    /// Minus one lies outside the 0–12 real actions, so it never clashes with one.
    /// </summary>
    public const int ACT_UNKNOWN = -1; // Động tác chạy không xác định
    public const int ACT_STOP = 0;     // Dừng lại
    public const int ACT_LEFT = 1;     // Sang trái
    public const int ACT_RIGHT = 2;    // Sang phải
    public const int ACT_UP = 3;       // Leo lên
    public const int ACT_DOWN = 4;     // Leo xuống
    public const int ACT_FALL = 5;     // Rơi xuống
    public const int ACT_FALL_BAR = 6; // Rơi xuống
    public const int ACT_DIG_LEFT = 7; // Đào hố bên trái
    public const int ACT_DIG_RIGHT = 8;// Đào hố bên phải
    public const int ACT_DIGGING = 9;  // Đang đào hố
    public const int ACT_IN_HOLE = 10;    // Ở hố
    public const int ACT_CLIMB_OUT = 11;    // Leo lên từ trong hố
    public const int ACT_REBORN = 12;    // Sinh ra
}

/// <summary>
/// Unity serializes these fields by name; renaming one drops values saved in scenes or prefabs.
/// </summary>
[System.Serializable]
public struct pos {
    public int x;
    public int xOffset;
    public int y;
    public int yOffset;
}

public enum EventID{
    None,
    TileInit,
    EnemyInit,
}

public enum TypeTile
{
    EMPTY_T = 0,
    BLOCK_T = 1,
    SOLID_T = 2,
    LADDR_T = 3,
    BAR_T = 4,
    TRAP_T = 5,
    HLADR_T = 6,
    GOLD_T = 7,
    GUARD_T = 8,
    RUNNER_T = 9,
}


public struct tileInfo
{
    public string key;
    public char value;
}
public struct holePos
{
    public int x;
    public int y;
}
/// <summary>
/// Unity stores enum fields as numbers, so keep these values fixed when adding tiers.
/// </summary>
public enum TypeMap
{
    Amauter = 0,
    Beginer = 1,
    REVENGE = 2,
    TopPlayer = 3,
    SuperStar = 4,
}
