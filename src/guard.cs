using System;
using UnityEngine;

/// <summary>
/// The guards' moves on loadmap's grid, in the runner's pos and offset scheme: bestMove picks the
/// Def action that takes a guard toward the runner, guardMoveStep takes one step of it. A guard's id
/// is its index in loadmap.lsGuard.
/// </summary>
public class guard
{
    public static guard Instance = new guard();

    /// <summary>
    /// runner.Init calls this in the middle of loadmap.Load, before the later guards exist, so the
    /// guards of the loaded map set off 2 seconds later, as the intro panel hides.
    /// </summary>
    public void SetMove()
    {
        GameManager.Instance.RunCoroutine(() =>
        {
            foreach (var _guard in loadmap.Instance.lsGuard)
                _guard.SetMove();
        }, 2f);
    }

    // A cell of the grid that a guard may enter
    static bool open(int x, int y)
    {
        if (x < 0 || x > def.maxTileX || y < 0 || y > def.maxTileY)
            return false;
        int act = loadmap.Instance.Grid[x, y]._act;
        return act != Def.CMD_WALL && act != Def.CMD_DUST && act != 5 && act != Def.CMD_GUARD;
    }

    /// <summary>
    /// In its hole, or standing in the cell above it while it climbs out.
    /// </summary>
    static bool inHole(enemy g)
    {
        return (g.action == Def.GUARD_ST_IN_HOLE || g.action == ACT.ACT_CLIMB_OUT) &&
            g.pos.x == g.holePos.x && (g.pos.y == g.holePos.y || g.pos.y == g.holePos.y - 1);
    }

    /// <summary>
    /// Pixels from the guard to the runner along x; negative when the runner is to the left.
    /// </summary>
    static int runnerDx(enemy g)
    {
        pos r = loadmap.Instance.runner.pos;
        return r.x * def.tileW + r.xOffset - (g.pos.x * def.tileW + g.pos.xOffset);
    }

    /// <summary>
    /// Which way the nearest cell of row y that fits lies, walking from x through open cells only.
    /// </summary>
    static int scan(int x, int y, Func<int, int, bool> fits)
    {
        bool left = true, right = true;
        for (int d = 1; d <= def.maxTileX && (left || right); d++)
        {
            left = left && open(x - d, y);
            if (left && fits(x - d, y))
                return Def.KEY_LEFT;
            right = right && open(x + d, y);
            if (right && fits(x + d, y))
                return Def.KEY_RIGHT;
        }
        return Def.STAND_STILL;
    }

    // A ladder that goes up
    static bool upAt(int x, int y)
    {
        return loadmap.Instance.Grid[x, y]._base == 3 && open(x, y - 1);
    }

    // A ladder, a rope or an open cell that lets the guard down
    static bool downAt(int x, int y)
    {
        Tile[,] grid = loadmap.Instance.Grid;
        if (!open(x, y + 1))
            return false;
        return grid[x, y + 1]._base == 3 || grid[x, y + 1]._act == Def.CMD_KOSDK || grid[x, y]._base == 3 || grid[x, y]._base == 4;
    }

    /// <summary>
    /// Moves the offset by step pixels (negative: left or up). A blocked way stops at the centre;
    /// past half a tile the guard crosses into the next cell, its offset rebased there. Returns the
    /// cells crossed: -1, 0 or 1.
    /// </summary>
    static int move(ref int offset, int step, int half, int tile, bool blocked)
    {
        offset += step;
        if (blocked && offset * step > 0)
        {
            offset = 0;
            return 0;
        }
        if (Math.Abs(offset) <= half)
            return 0;
        offset -= Math.Sign(step) * tile;
        return Math.Sign(step);
    }

    public int bestMove(int id)
    {
        enemy g = loadmap.Instance.lsGuard[id];
        Tile[,] grid = loadmap.Instance.Grid;
        pos r = loadmap.Instance.runner.pos;
        int x = g.pos.x, y = g.pos.y;
        if (g.action == Def.GUARD_ST_IN_HOLE && inHole(g))
            return Def.KEY_UP;

        int dx = runnerDx(g);
        int side = dx < 0 ? Def.KEY_LEFT : dx > 0 ? Def.KEY_RIGHT : Def.STAND_STILL;
        if (r.y == y && (r.x == x || scan(x, y, (c, row) => c == r.x) == side))
            return side;
        int move = Def.STAND_STILL;
        if (r.y < y)
        {
            if (upAt(x, y) || (g.pos.yOffset > 0 && y < def.maxTileY && grid[x, y + 1]._base == 3))
                return Def.KEY_UP;
            move = scan(x, y, upAt);
        }
        else if (r.y > y)
        {
            if (downAt(x, y))
                return Def.KEY_DOWN;
            move = scan(x, y, downAt);
        }
        if (move != Def.STAND_STILL)
            return move;
        int next = side == Def.KEY_LEFT ? x - 1 : x + 1;
        if (side == Def.STAND_STILL || !open(next, y))
            return Def.STAND_STILL;
        return side;
    }

    /// <summary>
    /// One step of def.xMove or def.yMove pixels. Gravity comes first, off ladders and ropes; a
    /// guard that falls into a dug hole stays at its centre until SetHole's 3 seconds are up, then
    /// climbs into the cell above and steps sideways toward the runner.
    /// </summary>
    public void guardMoveStep(int id, int action)
    {
        if (def.GameFinish) return;
        enemy g = loadmap.Instance.lsGuard[id];
        runner runner = loadmap.Instance.runner;
        Tile[,] grid = loadmap.Instance.Grid;
        int x = g.pos.x, y = g.pos.y;
        int xOffset = g.pos.xOffset, yOffset = g.pos.yOffset;
        int currTile = grid[x, y]._base;
        int newAction;
        string animation = g.shape;

        if (inHole(g))
        {
            // Rise to the centre of the cell above, then step aside, never falling back.
            if (y == g.holePos.y || yOffset > 0)
                action = Def.KEY_UP;
            else
            {
                action = runnerDx(g) < 0 ? Def.KEY_LEFT : Def.KEY_RIGHT;
                if (!open(action == Def.KEY_LEFT ? x - 1 : x + 1, y))
                    action = Def.KEY_LEFT + Def.KEY_RIGHT - action;
            }
            newAction = ACT.ACT_CLIMB_OUT;
        }
        else
        {
            if (currTile != 3 && !(currTile == 4 && yOffset == 0) &&
                (yOffset < 0 || (y < def.maxTileY && grid[x, y + 1]._act == Def.CMD_KOSDK)))
                action = Def.KEY_FALLING;
            newAction = action;
        }

        // Moving along one axis brings the other axis's offset a step back toward the centre.
        if (action == Def.KEY_LEFT || action == Def.KEY_RIGHT)
            yOffset = yOffset > 0 ? Math.Max(0, yOffset - def.yMove) : Math.Min(0, yOffset + def.yMove);
        else if (action != Def.STAND_STILL)
            xOffset = xOffset > 0 ? Math.Max(0, xOffset - def.xMove) : Math.Min(0, xOffset + def.xMove);

        int nextX = x, nextY = y;
        switch (action)
        {
            case Def.KEY_UP:
                nextY += move(ref yOffset, -def.yMove, def.H2, def.tileH, !open(x, y - 1));
                animation = "runUpDn";
                break;
            case Def.KEY_DOWN:
            case Def.KEY_FALLING:
                nextY += move(ref yOffset, def.yMove, def.H2, def.tileH, !open(x, y + 1));
                if (action == Def.KEY_DOWN)
                    animation = "runUpDn";
                else animation = g.lastLeftRight == Def.KEY_LEFT ? "fallLeft" : "fallRight";
                break;
            case Def.KEY_LEFT:
                nextX += move(ref xOffset, -def.xMove, def.W2, def.tileW, !open(x - 1, y));
                animation = currTile == 4 ? "barLeft" : "runLeft";
                break;
            case Def.KEY_RIGHT:
                nextX += move(ref xOffset, def.xMove, def.W2, def.tileW, !open(x + 1, y));
                animation = currTile == 4 ? "barRight" : "runRight";
                break;
        }
        bool kill = false;
        if (nextX != x || nextY != y)
        {
            // The cell left behind gets its _act back from its _base, as the runner's steps do.
            if (currTile == Def.CMD_WALL || currTile == 6)
                currTile = Def.CMD_KOSDK;
            grid[x, y]._act = currTile;
            x = nextX;
            y = nextY;
            kill = grid[x, y]._act == Def.CMD_HERE;
            if (newAction == ACT.ACT_CLIMB_OUT && x != g.holePos.x)
                newAction = action;
        }
        grid[x, y]._act = Def.CMD_GUARD;

        if (action == Def.KEY_FALLING && grid[x, y]._base == Def.CMD_WALL && yOffset == 0)
        {
            // In a dug hole: the gold it carries goes onto the cell above when that is empty.
            newAction = Def.GUARD_ST_IN_HOLE;
            g.holePos = new holePos() { x = x, y = y };
            if (g.hasGold > 0 && y > 0 && grid[x, y - 1]._base == Def.CMD_KOSDK)
            {
                loadmap.Instance.addGold(x, y - 1);
                g.hasGold = 0;
            }
            g.SetHole();
        }
        else if (grid[x, y]._base == Def.CMD_VANG && g.hasGold == 0 && newAction != ACT.ACT_CLIMB_OUT)
        {
            // Walking onto gold, not climbing out past the gold it dropped. The gold stays counted
            // in def.goldCount: the runner still has to collect it.
            grid[x, y]._base = Def.CMD_KOSDK;
            grid[x, y].SetSprite(null);
            g.hasGold = 1;
        }

        g.pos = new pos() { x = x, y = y, xOffset = xOffset, yOffset = yOffset };
        g.target = Def.IDToPos(g.pos);
        g.isMove = true;
        g.action = newAction;
        if (action == Def.KEY_LEFT || action == Def.KEY_RIGHT)
            g.lastLeftRight = action;
        if (g.shape != animation)
            g.changeState(animation);

        // As runner.checkCollision measures it
        if (newAction != Def.GUARD_ST_IN_HOLE)
        {
            int xCl = Mathf.Abs(runnerDx(g));
            int yCl = Mathf.Abs(runner.pos.y * def.tileH + runner.pos.yOffset - (y * def.tileH + yOffset));
            if (kill || (xCl <= def.W4 * 3 && yCl <= def.H4 * 3))
                runner.setDie();
        }
    }
}
