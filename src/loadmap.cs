/*
 * Builds a level from LevelManager's map string. Load resets shared counters, walks the string row
 * by row and hands each character to CreateTile, which instantiates a tile, brick, guard or runner
 * and records its codes in Grid. DisableMap destroys what Load created.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class loadmap : MonoBehaviour
{
    public Tile prefab;
    public enemy prefabGuard;
    public brick prefabBrick;
    public Sprite[] arrSprite;
    public int id;
    public static int guardCount;
    public static int goldComplete;
    public List<enemy> lsGuard;
    /// <summary>
    /// Empty cells in rows 0 to 3; getTileBornEnemy picks guard spawn points from these.
    /// </summary>
    public List<Vector2Int> lsBornEnemies;
    public runner runner;
    /// <summary>
    /// Guard characters not yet placed: Load adds one per '0', and each guard cell in CreateTile
    /// subtracts one.
    /// </summary>
    int mapGuardCount;
    public Tile[,] Grid;
    public static loadmap Instance;

    public void Load()
    {
        guardCount = def.goldCount = def.guard_die = 0;
        def.goldComplete = false;
        lsGuard = new List<enemy>();
        lsBornEnemies = new List<Vector2Int>();
        Grid = new Tile[Def.NO_OF_TILES_X, Def.NO_OF_TILES_Y];
        String data = LevelManager.Instance.dataMap;
        // Spaces become '_', which matches no case in CreateTile and so lands in its default
        // empty-cell branch.
        char[] maps = data.Replace(' ', '_').ToCharArray();

        for (int i = 0; i < maps.Length; i++)
        {
            if (maps[i] == '0')
                mapGuardCount += 1;
        }
        int id = 0;
        // Cell (x, y) takes character y * NO_OF_TILES_X + x, so with 28 columns cell (2, 1) reads
        // character 30. The string must hold at least NO_OF_TILES_X * NO_OF_TILES_Y characters.
        for (int y = 0; y < Def.NO_OF_TILES_Y; y++)
        {
            for (int x = 0; x < Def.NO_OF_TILES_X; x++)
            {
                char tileId = maps[id++];
                CreateTile(x, y, tileId);
            }
        }
        //  find map center position
        Vector3 pos = Camera.main.transform.position;
        float width = Grid[def.maxTileX, 0].transform.position.x - Grid[0, 0].transform.position.x;
        float height = (Grid[0, def.maxTileY].transform.position.y - Grid[0, 0].transform.position.y);
        // Camera x and y become half the span between the first and last tile centres; z is kept.
        pos.x = width / 2;
        pos.y = height / 2;
        Camera.main.transform.position = pos;
        def.gold = def.goldCount;
        def.GameFinish = false;
    }

    public void DisableMap()
    {
        foreach (var gua in lsGuard)
        {
            Destroy(gua.gameObject);
        }
        lsGuard.Clear();
        // Unity's Destroy takes effect at the end of the frame, so children stay in place and
        // indexing by childCount skips none.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void addGold(int x, int y)
    {
        // Acts on Instance's grid rather than this object's; 7 is the gold code CreateTile gives
        // '$'.
        Instance.Grid[x, y]._base = 7;
        Instance.Grid[x, y].SetSprite(getSprite("gold"), true);
    }

    public void CreateTile(int _dx, int _dy, char id)
    {
        Vector3 pos = Def.IDToPos(_dx, _dy);
        // create a tile
        Tile tile = Instantiate(prefab, pos, Quaternion.identity, transform);
        Grid[_dx, _dy] = tile;
        // Check map's tile appeared
        switch (id)
        {
            // _base and _act codes follow edit.tileIdMapping indices: 0 empty, 1 brick, 2 solid, 3
            // ladder, 4 rope, 5 trap brick, 6 hidden ladder, 7 gold, 8 guard, 9 runner.
            default:
                tile._base = 0;
                tile._act = 0;
                tile.SetSprite(null, true);
                if (_dy <= 3)
                {
                    lsBornEnemies.Add(new Vector2Int(_dx, _dy));
                }
                break;
            case '#':
                brick gach = Instantiate(prefabBrick, pos, Quaternion.identity, transform);
                gach.dx = _dx;
                gach.dy = _dy;
                gach.tile._base = 1;
                gach.tile._act = 1;
                // The brick prefab carries its own Tile, so the plain one is destroyed and Grid
                // points at the brick's.
                Destroy(tile.gameObject);
                Grid[_dx, _dy] = gach.tile;
                gach.changeState("normal");
                break;
            case '@':
                tile._base = 2;
                tile._act = 2;
                tile.SetSprite(getSprite("solid"), true);
                break;
            case 'H':
                tile._base = 3;
                tile._act = 3;
                tile.SetSprite(getSprite("ladder"), true);
                break;
            case '-':
                tile._base = 4;
                tile._act = 4;
                tile.SetSprite(getSprite("rope"), true);
                break;
            case 'X':
                tile._base = 5;
                tile._act = 5;
                tile.SetSprite(getSprite("brick"), true);
                break;
            case 'S':
                tile._base = 6;
                tile._act = 0;
                tile.SetSprite(getSprite("ladder"), false);
                break;
            case '$':
                tile._base = 7;
                tile._act = 0;
                tile.SetSprite(getSprite("gold"), true);
                def.goldCount += 1;
                break;
            case '0':
                tile._base = 0;
                tile._act = 8;
                mapGuardCount -= 1;
                // After the decrement the count is the guards still ahead in scan order, so only
                // the last maxGuard guards spawn. With 7 guards and maxGuard 5 the counts run 6,
                // 5, 4, 3, 2, 1, 0: the first two stay empty cells, the other five spawn.
                if (mapGuardCount >= Def.maxGuard)
                    tile._act = 0;
                else
                {
                    enemy eneme = Instantiate(prefabGuard, transform);
                    eneme.transform.position = pos;
                    eneme.isInit = eneme.isMove = false; // de no xuat hien khi o vt (0,0) trang thai normnal
                    eneme.GetComponent<Tile>().spriteRender.enabled = false;
                    eneme.pos = new pos() { x = _dx, y = _dy, xOffset = 0, yOffset = 0 };
                    eneme.action = 0;
                    eneme.lastLeftRight = 1;
                    eneme.hasGold = 0;
                    eneme.changeState("runLeft");
                    lsGuard.Add(eneme);
                    eneme.id = guardCount;
                    guardCount += 1;
                }
                break;
            case '&':
                tile._base = 0;
                tile._act = 0;
                tile.SetSprite(null, true);
                runner._base = 0;
                runner._act = 9;
                runner.action = -1;
                runner.shape = "runRight";
                runner.lastLeftRight = 2;
                runner.pos = new pos() { x = _dx, y = _dy, xOffset = 0, yOffset = 0 };
                runner.Init();
                break;

        }
    }

    public Sprite getSprite(string param)
    {
        // Returns the first sprite whose name matches exactly, or null if none does.
        for (int i = 0; i < arrSprite.Length; i++)
        {
            if (arrSprite[i].name == param)
                return arrSprite[i];
        }
        return null;
    }

    public Vector2Int getTileBornEnemy()
    {
        // The int overload of Range excludes the maximum, so every index is valid; an empty list
        // makes this throw.
        return lsBornEnemies[UnityEngine.Random.Range(0, lsBornEnemies.Count)];
    }
}
