/*
 * Drives the player character on a tile grid. Keyboard input in FixedUpdate, joystick input
 * through Move and dig requests through ClickDig all pass through moveRunner, which reads the
 * surrounding tiles to decide whether the runner is falling, blocked or free to move.
 * runnerMoveStep then advances the grid cell and sub-tile offsets, updates grid occupancy,
 * collects gold and checks guards, and finally sets deltaPos and isMove. FixedUpdate glides the
 * transform to deltaPos, pauses the animation, tests for a win and lets checkFail start the next
 * falling step. Grid state, guards and game flags are shared through loadmap.Instance and def.
 */
using Spine;
using Spine.Unity;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class runner : people {
  /// <summary>
  /// Set by runnerMoveStep and cleared by Init or when FixedUpdate reaches deltaPos with no fall to
  /// continue; while it is true, all new input is ignored.
  /// </summary>
  public bool isMove;
  /// <summary>
  /// World position that the current step is heading to, computed from the grid cell and its
  /// offsets.
  /// </summary>
  public Vector3 deltaPos;
  public bool isDie;
  public SkeletonAnimation skeAni;
  public bool isTouch;
  /// <summary>
  /// Working copies of the sub-tile offsets, overwritten on every runnerMoveStep; checkFail reads
  /// yOffset from here, so it reflects the last step.
  /// </summary>
  public int xOffset, yOffset;
  /// <summary>
  /// Local state codes used only by checkFail and moveRunner to choose between a free move and a
  /// forced fall.
  /// </summary>
  public int STATE_OK_TO_MOVE = 1;
  public int STATE_FALLING = 2;

  /// <summary>
  /// Units per second passed to Vector3.MoveTowards, so a longer step takes longer to play.
  /// </summary>
  public float speed = 2;
  public int Health = 5;

  int[] digHoleLeft  = { 0, 1, 2, 2, 3, 4, 4, 5, 6, 6, 7 };
  int[] digHoleRight = { 8, 9, 10, 10, 11, 12, 12, 13, 14, 14, 15 };

  void AnimationState_Complete(TrackEntry trackEntry)  {
    print(trackEntry.animation.name);
   }

  /// <summary>
  /// Keys are tested in a fixed order and each one checks isMove, so the first key that starts a
  /// step blocks the rest for this tick; holding Left and Right together moves left.
  /// </summary>
  void FixedUpdate() {
    if (isDie) return;

    if ( Input.GetKeyDown(KeyCode.Q) ) {
      int[] num = Def.PosToID(transform.position, 0, 0);
    }

    if (Input.GetKey(KeyCode.LeftArrow) && !isMove) {
      moveRunner(Def.KEY_LEFT);
    }
    if(Input.GetKey(KeyCode.RightArrow) && !isMove) {
      moveRunner(Def.KEY_RIGHT);
    }
    if( Input.GetKey(KeyCode.UpArrow) && !isMove ) {
      moveRunner(Def.KEY_UP);
    }
    if( Input.GetKey(KeyCode.DownArrow) && !isMove ) {
      moveRunner(Def.KEY_DOWN);
    }
    if(Input.GetKey(KeyCode.Z) && !isMove) {
      moveRunner(Def.DIG_LEFT);
    }
    if(Input.GetKey(KeyCode.X) && !isMove) {
      moveRunner(Def.DIG_RIGHT);
    }
    if (def.GameFinish) {
      return;
    }
    // A step started above is applied in the same tick, because isMove is already true.
    if (isMove) {
      transform.position = Vector3.MoveTowards(transform.position, deltaPos, Time.fixedDeltaTime * speed);
      // Exact equality holds because MoveTowards returns the target itself once it is within
      // reach.
      if (transform.position == deltaPos) {
        // Freezing the animation on arrival stops the character from animating while idle;
        // SetAnimation restores TimeScale 1 on the next step.
        skeAni.AnimationState.TimeScale = 0;
        if (checkWin()) {
          return;
        }
        if (def.GameFinish) {
          return;
        }
        // checkFail returns true when it has already begun a falling step, which keeps isMove set
        // so the fall continues without input.
        isMove = checkFail();
      }
    }
  }

  /// <summary>
  /// A win needs goldComplete and the runner resting exactly on the top row, at y 0 with no
  /// vertical offset. Returning true for a game that is already finished stops FixedUpdate from
  /// running further checks.
  /// </summary>
  public bool checkWin() {
    if (def.GameFinish) {
      return true;
    }
    if (def.goldComplete && this.pos.y == 0) {
      if (this.pos.yOffset == 0) {
        def.GameFinish = true;
        GamePlayManager.Instance.result.Show();
        loadmap.Instance.runner.Health += 1;
        loadmap.Instance.DisableMap();
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Used by the dig buttons; like the keyboard path, it is ignored while a step is in progress.
  /// </summary>
  public void ClickDig(bool left) {
    if (isMove) {
      return;
    }
    moveRunner(left ? Def.DIG_LEFT : Def.DIG_RIGHT);
  }

  /// <summary>
  /// Repeats the fall test from the start of moveRunner but acts only on falling: a negative
  /// yOffset, or an empty tile (CMD_KOSDK) below, starts another KEY_FALLING step. Base 3, or base
  /// 4 at yOffset 0, holds the runner in place.
  /// </summary>
  public bool checkFail() {
    int currBase = loadmap.Instance.Grid[pos.x, pos.y]._base;
    int newAction = STATE_OK_TO_MOVE;
    int nextBase = currBase;
    // dung - ngoi tren thang
    if (currBase == 3 || (currBase == 4 && yOffset == 0)) {
      return false;
    }

    if (yOffset < 0) {
      newAction = STATE_FALLING;
    } else if (pos.y < def.maxTileY) {
      // xet xem o gach duoi chan co rong khong
      nextBase = loadmap.Instance.Grid[pos.x, pos.y + 1]._act;
      if (nextBase == Def.CMD_KOSDK) {
        newAction = STATE_FALLING;
      }
    }
    if (newAction == STATE_FALLING) {
      // The fall is blocked on the bottom row or over a wall, dust or guard; pos.y is tested
      // first, so Grid is never read below maxTileY.
      bool isUp2Dn = (pos.y >= def.maxTileY) ||
        (((nextBase = loadmap.Instance.Grid[pos.x, pos.y + 1]._act) == Def.CMD_WALL) || (nextBase == Def.CMD_DUST) || (nextBase == Def.CMD_GUARD));
      runnerMoveStep(Def.KEY_FALLING, isUp2Dn);
      return true;
    }
    return false;
  }

  /// <summary>
  /// The first call after Init only arms the joystick and is otherwise ignored, and input under 0.1
  /// on both axes falls in a dead zone. The angle picks the direction: (0, 1) gives 90 degrees and
  /// moves up, while (-1, 0.5) gives about 153 degrees and moves left. Angles of exactly ±45 or
  /// ±130 match no branch, so nothing happens.
  /// </summary>
  public void Move(float _x, float _y) {
    if (!isTouch) {
      isTouch = true;
      GamePlayManager.Instance.joystick.IsStatic = false;
      return;
    }
    if (Mathf.Abs(_x) < 0.1f && Mathf.Abs(_y) < 0.1f) {
      return;
    }
    if (isMove || isDie) return;
    float angle = Mathf.Atan2(_y, _x) * Mathf.Rad2Deg;
    if (-45 < angle && angle < 45) {
      moveRunner(Def.KEY_RIGHT);
    } else if (130 < angle || angle < -130) {
      moveRunner(Def.KEY_LEFT);
    } else if (45 < angle && angle < 130) {
      moveRunner(Def.KEY_UP);
    } else if (-130 < angle && angle < -45) {
      moveRunner(Def.KEY_DOWN);
    }
  }

  /// <summary>
  /// Snaps the runner to the centre of its cell so that transform and deltaPos agree and no step is
  /// pending, then resets the touch, death and animation state and calls guard.Instance.SetMove.
  /// </summary>
  public void Init () {
    // di chuyen
    isTouch = false;
    GamePlayManager.Instance.SetDefaultJoystick();
    Vector3 pos = Def.IDToPos(this.pos.x, this.pos.y, 0, 0);
    transform.position = pos;
    deltaPos = pos;
    isMove = false;
    isDie = false;
    guard.Instance.SetMove();
    skeAni.AnimationName = "Normal";
  }

  /// <summary>
  /// Returns the index of the first guard on tile (x, y), or lsGuard.Count when none is there;
  /// checkCollision compares the result with Count before indexing.
  /// </summary>
  int getGuardId(int x, int y){
   int guardId = 0;
    for (guardId = 0; guardId < loadmap.Instance.lsGuard.Count; guardId++) {
      if (loadmap.Instance.lsGuard[guardId].pos.x == x && loadmap.Instance.lsGuard[guardId].pos.y == y) {
        break;
      }
    }
    return guardId;
  }

  // Move Runner To
  void moveRunner(int keyAction) {
    // Works in two phases. First the runner's state comes from its own tile and the tile below,
    // and a falling runner keeps falling whatever key was pressed. Otherwise the key is checked
    // against the neighbouring tile to choose between a real step and STAND_STILL.
    if (def.GameFinish) return;
    int currPosX = this.pos.x;
    int currXOff = this.pos.xOffset;
    int currPosY = this.pos.y;
    int currYOff = this.pos.yOffset;
    int newAction;

    // Tinh toan xem nhan vat dang o trang thai nao
    int currBase = loadmap.Instance.Grid[currPosX, currPosY]._base;
    // Base 3, or base 4 with no vertical offset, supports the runner; a negative yOffset means it
    // hangs above its cell and must drop. On the bottom row nothing below is read, so the runner
    // counts as supported there.
    if (currBase == 3 || (currBase == 4 && currYOff == 0))
      newAction = STATE_OK_TO_MOVE;
    else if (currYOff < 0)
      newAction = STATE_FALLING;
    else if (currPosY < def.maxTileY) {    // luon xet o duoi chan
      int nextBase = loadmap.Instance.Grid[currPosX, currPosY + 1]._act;
      // Below the runner, an empty tile makes it fall, and a wall, act 3, dust or guard holds it.
      // Any other act value also makes it fall.
      if (nextBase == Def.CMD_KOSDK)
        newAction = STATE_FALLING;
      else if (nextBase == Def.CMD_WALL || nextBase == 3 || nextBase == Def.CMD_DUST)
        newAction = STATE_OK_TO_MOVE;
      else if (nextBase == Def.CMD_GUARD)
        newAction = STATE_OK_TO_MOVE;
      else
        newAction = STATE_FALLING;
    }
    else
      newAction = STATE_OK_TO_MOVE;

    // tinh toan action o dau?
    int checkMoveNext = Def.STAND_STILL;
    bool stayCurrPos = true;
    if (newAction == STATE_FALLING) {
      // The fall counts as blocked when nothing lies below or a wall, dust or guard is there. This
      // lets runnerMoveStep end the drop at yOffset 0 instead of entering the next row.
      bool isUp2Dn = (currPosY >= def.maxTileY) ||
        (((loadmap.Instance.Grid[currPosX, currPosY + 1]._act == Def.CMD_WALL) ||
        (loadmap.Instance.Grid[currPosX, currPosY + 1]._act == Def.CMD_DUST)) || 
        (loadmap.Instance.Grid[currPosX, currPosY + 1]._act == Def.CMD_GUARD));
      stayCurrPos = isUp2Dn;
      runnerMoveStep(Def.KEY_FALLING, stayCurrPos);
      return;
    }
    switch (keyAction) {
      case Def.KEY_UP:
        // Up is blocked on the top row or by a wall, dust or act 5 in the tile above.
        stayCurrPos = (currPosY <= 0) ||
        ((loadmap.Instance.Grid[currPosX, currPosY - 1]._act == Def.CMD_WALL) ||
        (loadmap.Instance.Grid[currPosX, currPosY - 1]._act == Def.CMD_DUST) || 
        (loadmap.Instance.Grid[currPosX, currPosY - 1]._act == 5));
        // When the runner is just above a base-3 tile below it, with 0 < yOffset < H4, pressing up
        // becomes a blocked step that only pulls yOffset back to 0.
        if ((currPosY > 0) && (loadmap.Instance.Grid[currPosX, currPosY]._base != 3) &&
          (currYOff < def.H4) && (currYOff > 0) && (loadmap.Instance.Grid[currPosX, currPosY + 1]._base == 3)) {
          stayCurrPos = true;
          checkMoveNext = Def.KEY_UP;
        } else
        if ((loadmap.Instance.Grid[currPosX, currPosY]._base == 3) || (currYOff > 0 && loadmap.Instance.Grid[currPosX, currPosY + 1]._base == 3)) {
          if ((currYOff > 0) || (!stayCurrPos)) {
            checkMoveNext = Def.KEY_UP;
          }
        }
        break;
      case Def.KEY_DOWN:
        // Down is blocked only by the bottom row or a wall or dust below; a negative yOffset can
        // still close toward 0.
        stayCurrPos = (currPosY >= def.maxTileY) ||
        ((loadmap.Instance.Grid[currPosX, currPosY + 1]._act == Def.CMD_WALL) ||
        (loadmap.Instance.Grid[currPosX, currPosY + 1]._act == Def.CMD_DUST));
        if ((currYOff < 0) || (!stayCurrPos))
          checkMoveNext = Def.KEY_DOWN;
        break;
      case Def.KEY_LEFT:
        // Sideways moves are blocked at the edge column or by a wall, dust or act 5 beside the
        // runner, but a runner that is off-centre on the far side can still walk back to the
        // centre.
        stayCurrPos = ((currPosX <= 0) ||
        ((loadmap.Instance.Grid[currPosX - 1, currPosY]._act == Def.CMD_WALL) ||
        (loadmap.Instance.Grid[currPosX - 1, currPosY]._act == Def.CMD_DUST) ||
        (loadmap.Instance.Grid[currPosX - 1, currPosY]._act == 5)));
        if (currXOff > 0 || !stayCurrPos) {
          checkMoveNext = Def.KEY_LEFT;
        }
        break;
      case Def.KEY_RIGHT:
        stayCurrPos = ((currPosX >= def.maxTileX) ||
        ((loadmap.Instance.Grid[currPosX + 1, currPosY]._act == Def.CMD_WALL) ||
        (loadmap.Instance.Grid[currPosX + 1, currPosY]._act == Def.CMD_DUST) ||
        (loadmap.Instance.Grid[currPosX + 1, currPosY]._act == 5)));
        if (currXOff < 0 || !stayCurrPos) {
          checkMoveNext = Def.KEY_RIGHT;
        }
        break;
      case Def.DIG_LEFT:
      case Def.DIG_RIGHT: {
          // Digging always ends the call; a refused dig still runs a STAND_STILL step, so isMove
          // and deltaPos are refreshed.
          if (ok2Dig(keyAction)) {
            runnerMoveStep(keyAction, stayCurrPos);
            digHole(keyAction);
          } else
            runnerMoveStep(Def.STAND_STILL, stayCurrPos);
          keyAction = Def.STAND_STILL;
          return;
        }
    }
    runnerMoveStep(checkMoveNext, stayCurrPos);
  }

  /// <summary>
  /// Advances the runner by one xMove or yMove unit. Passing half a tile (W2 or H2) moves it into
  /// the neighbouring cell and wraps the offset by a tile size. A move on one axis also nudges the
  /// other offset back toward 0, which keeps the runner aligned to tile centres.
  /// </summary>
  void runnerMoveStep(int action, bool stayCurrPos) {
    if (def.GameFinish) return;
    int currPosX = loadmap.Instance.runner.pos.x;
    xOffset = loadmap.Instance.runner.pos.xOffset;
    int currPosY = loadmap.Instance.runner.pos.y;
    yOffset = loadmap.Instance.runner.pos.yOffset;
    int currLeftRight = 0, currUpDown = 0;

    // default animation
    string animation = loadmap.Instance.runner.shape;
    string prevAnimation = animation;
    // step trai phai
    switch (action) {
      case Def.DIG_LEFT:
        // A left dig keeps the offsets only when the runner stands half a tile to the right, which
        // matches the ok2Dig case that digs under its own column; any other position snaps to the
        // cell centre.
        if (this.pos.xOffset != def.W2) {
          xOffset = 0; yOffset = 0;
        }
        break;
      case Def.DIG_RIGHT:
        if (this.pos.xOffset != -def.W2) {
          xOffset = 0; yOffset = 0;
        }
        break;
      case Def.KEY_UP:
      case Def.KEY_DOWN:
      case Def.KEY_FALLING:
        // Vertical moves choose a sideways correction toward xOffset 0, which is applied further
        // down and clamped so it never overshoots.
        if (xOffset > 0)
          currLeftRight = Def.KEY_LEFT;
        else if (xOffset < 0)
          currLeftRight = Def.KEY_RIGHT;
        break;
      case Def.KEY_LEFT:
      case Def.KEY_RIGHT:
        if (yOffset > 0)
          currUpDown = Def.KEY_UP;
        else if (yOffset < 0)
          currUpDown = Def.KEY_DOWN;
        break;
    }
    // xu ly thang
    int currTile = loadmap.Instance.Grid[currPosX, currPosY]._base;
    if (action == Def.KEY_UP) {
      // Say tileH is 20 and H2 is 10: a yOffset of -8 minus a yMove of 4 gives -12, which is past
      // -H2, so y goes up one row and yOffset becomes 8.
      yOffset -= def.yMove;
      if (stayCurrPos && yOffset < 0) {
        yOffset = 0;
      } else if (yOffset < -def.H2) {
        // The cell being left gets its base back as _act, because the runner's CMD_HERE mark
        // replaced it; a wall or base-6 base is written back as empty instead.
        if (currTile == Def.CMD_WALL || currTile == 6) {
          currTile = Def.CMD_KOSDK;
        }
        loadmap.Instance.Grid[currPosX, currPosY]._act = currTile;
        currPosY--;
        yOffset = def.tileH + yOffset;
        // Entering a cell that holds a guard kills the runner, unless that guard is in a hole.
        if (loadmap.Instance.Grid[currPosX, currPosY]._act == Def.CMD_GUARD && guardAlive(currPosX, currPosY)) setDie();
      }
      animation = "runUpDn";
    }
    if (currUpDown == Def.KEY_UP) {
      yOffset -= def.yMove;
      if (yOffset < 0)
        yOffset = 0;
    }
    if (action == Def.KEY_DOWN || action == Def.KEY_FALLING) {
      int setState = 0;
      // On a base-4 tile, a runner still above it (negative yOffset) is caught: setState reuses
      // KEY_LEFT as a flag, and the step becomes KEY_CHANGE_LADDER once yOffset reaches 0.
      // Pressing down there with no act 3 or guard below turns the step into a fall.
      if (currTile == 4) {
        if (yOffset < 0) {
          setState = Def.KEY_LEFT;
        } else if (action == Def.KEY_DOWN && currPosY < def.maxTileY && loadmap.Instance.Grid[currPosX, currPosY + 1]._act != 3 && loadmap.Instance.Grid[currPosX, currPosY + 1]._act != Def.CMD_GUARD)
          action = Def.KEY_FALLING;
      }
      yOffset += def.yMove;

      if (setState == Def.KEY_LEFT && yOffset >= 0) {
        yOffset = 0;
        action = Def.KEY_CHANGE_LADDER;
      }

      // A blocked drop stops at yOffset 0; otherwise passing H2 moves the runner to the row below
      // and reduces yOffset by tileH.
      if (stayCurrPos && yOffset > 0) {
        yOffset = 0;
      } 
      else if (yOffset > def.H2) {
        if (currTile == Def.CMD_WALL || currTile == 6) {
          currTile = Def.CMD_KOSDK;
        }
        loadmap.Instance.Grid[currPosX, currPosY]._act = currTile;
        currPosY++;
        yOffset = yOffset - def.tileH;
        if (loadmap.Instance.Grid[currPosX, currPosY]._act == Def.CMD_GUARD && guardAlive(currPosX, currPosY)) setDie();
      }
      if (action == Def.KEY_DOWN) {
        animation = "runUpDn";
      } else {
        // A runner falling onto a guard cannot sink below that guard's own yOffset.
        if (currPosY < def.maxTileY && loadmap.Instance.Grid[currPosX, currPosY + 1]._act == Def.CMD_GUARD) {
          int guardId = getGuardId(currPosX, currPosY + 1);
          if (yOffset > loadmap.Instance.lsGuard[guardId].pos.yOffset) {
            yOffset = loadmap.Instance.lsGuard[guardId].pos.yOffset;
          }
        }
        if (action == Def.KEY_CHANGE_LADDER)  
          animation = loadmap.Instance.runner.lastLeftRight == Def.KEY_LEFT ? "barLeft" : "barRight";
        else animation = loadmap.Instance.runner.lastLeftRight == Def.KEY_LEFT ? "fallLeft" : "fallRight";
      }
    }
    if (currUpDown == Def.KEY_DOWN) {
      yOffset += def.yMove;
      if (yOffset > 0)
        yOffset = 0;
    }
    if (action == Def.KEY_LEFT) {
      xOffset -= def.xMove;
      if (stayCurrPos && xOffset < 0) {
        xOffset = 0;
      } else if (xOffset < -def.W2) {
        if (currTile == Def.CMD_WALL || currTile == 6) {
          currTile = Def.CMD_KOSDK;
        }
        loadmap.Instance.Grid[currPosX, currPosY]._act = currTile;
        currPosX--;
        xOffset = def.tileW + xOffset;
        if (loadmap.Instance.Grid[currPosX, currPosY]._act == Def.CMD_GUARD && guardAlive(currPosX, currPosY)) setDie();
      }
      // currTile belongs to the tile where the step began, so the bar animation follows the
      // starting tile even after the runner crosses into the next one.
      if (currTile == 4)
        animation = "barLeft";
      else animation = "runLeft";
    }
    if (currLeftRight == Def.KEY_LEFT) {
      xOffset -= def.xMove;
      if (xOffset < 0)
        xOffset = 0;
    }
    if (action == Def.KEY_RIGHT) {
      xOffset += def.xMove;
      if (stayCurrPos && xOffset > 0) {
        xOffset = 0;
      } else if (xOffset > def.W2) {
        if (currTile == Def.CMD_WALL || currTile == 6) {
          currTile = Def.CMD_KOSDK;
        }
        loadmap.Instance.Grid[currPosX, currPosY]._act = currTile;
        currPosX++;
        xOffset = xOffset - def.tileW;
        if (loadmap.Instance.Grid[currPosX, currPosY]._act == Def.CMD_GUARD && guardAlive(currPosX, currPosY)) setDie();
      }
      if (currTile == 4)
        animation = "barRight";
      else animation = "runRight";
    }
    if (currLeftRight == Def.KEY_RIGHT) {
      xOffset += def.xMove;
      if (xOffset > 0)
        xOffset = 0;
    }
    // Standing still leaves pos, shape, lastLeftRight and the animation untouched.
    if (action == Def.STAND_STILL) {
      if (loadmap.Instance.runner.action == Def.KEY_FALLING || loadmap.Instance.runner.action != Def.STAND_STILL) 
        loadmap.Instance.runner.action = Def.STAND_STILL;
    } else {
      loadmap.Instance.runner.pos = new pos() { x = currPosX, y = currPosY, xOffset = xOffset, yOffset = yOffset };
      if (prevAnimation != animation)
        loadmap.Instance.runner.shape = animation;
      if (action == Def.KEY_LEFT || action == Def.KEY_RIGHT)
        loadmap.Instance.runner.lastLeftRight = action;
      loadmap.Instance.runner.action = action;
    }
    // Check if come to gold
    loadmap.Instance.Grid[currPosX, currPosY]._act = Def.CMD_HERE;
    if (loadmap.Instance.Grid[currPosX, currPosY]._base == Def.CMD_VANG) {
      // Because && binds tighter than ||, gold is taken in three cases: centred horizontally with
      // 0 <= yOffset < H4, centred vertically with 0 <= xOffset < W4, or over a base-3 tile with
      // yOffset under H4.
      if (xOffset == 0 && yOffset >= 0 && yOffset < def.H4 || yOffset == 0 && xOffset >= 0 && xOffset < def.W4
        || (currPosY < def.maxTileY && loadmap.Instance.Grid[currPosX, currPosY + 1]._base == 3 && yOffset < def.H4)) {
        removeGold(currPosX, currPosY);
        decGold();
      }
    }

    checkCollision(currPosX, currPosY);
    // The world target is computed from this.pos after the update, and FixedUpdate glides there
    // before it accepts new input.
    deltaPos = Def.IDToPos(this.pos.x, this.pos.y, this.pos.xOffset, this.pos.yOffset);
    this.isMove = true;
    if (action != Def.STAND_STILL)
      SetAnimation(animation);
  }

  /// <summary>
  /// Maps an animation name to a Spine animation and a runner sound index, and only the dig
  /// animation plays once. Facing comes from whether the name contains Left, so runUpDn faces
  /// right; the skeleton is reinitialised only when the facing changes.
  /// </summary>
  void SetAnimation(string nameAni) {
    string state = string.Empty;
    bool isLeft = nameAni.Contains("Left");
    switch (nameAni) {
      case "barLeft":
      case "barRight":
        state = "Climb2";
        SoundManager.Instance.PlaySoundRunner(4);
        break;
      case "fallLeft":
      case "fallRight":
        state = "Drop1";
        SoundManager.Instance.PlaySoundRunner(3);
        break;
      case "digLeft":
      case "digRight":
        state = "Dig";
        SoundManager.Instance.PlaySoundRunner(1);
        break;
      case "runLeft":
      case "runRight":
        SoundManager.Instance.PlaySoundRunner(0);
        state = "Run";
        break;
      case "runUpDn":
        SoundManager.Instance.PlaySoundRunner(5);
        state = "Climb1";
        break;
      default:
        break;
    }
    if (state == "Dig")
      skeAni.loop = false;
    else skeAni.loop = true;
    skeAni.AnimationState.TimeScale = 1;
    skeAni.AnimationName = state;
    if (skeAni.initialFlipX != isLeft) {
      skeAni.initialFlipX = isLeft;
      skeAni.Initialize(true);
    }
  }

  /// <summary>
  /// Does nothing once goldComplete is set. When the count reaches 0 it is clamped, and
  /// showHideLaddr sets goldComplete, which stops further counting and lets checkWin succeed.
  /// </summary>
  void decGold() {
    if (def.goldComplete) return;
    def.goldCount -= 1;
    if (def.goldCount <= 0) {
      def.goldCount = 0;
      showHideLaddr();
    }
  }

  void removeGold(int x, int y) {
    SoundManager.Instance.PlaySoundRunner(2);
    // Setting the base to empty keeps the gold test in runnerMoveStep from firing again on this
    // tile.
    loadmap.Instance.Grid[x, y]._base = Def.CMD_KOSDK;
    loadmap.Instance.Grid[x, y].SetSprite(null);
  }

  void addGold(int x, int y) {
    loadmap.Instance.Grid[x, y]._base = Def.CMD_VANG;
  }

  /// <summary>
  /// Scans every grid cell and turns each base-6 tile into a visible base-3 tile, writing both base
  /// and act so the movement checks see it at once.
  /// </summary>
  void showHideLaddr() {
    SoundManager.Instance.PlaySoundGamePlay(2);
    def.goldComplete = true;
    for (int j = 0; j < Def.NO_OF_TILES_Y; j++) {
      for (int i = 0; i < Def.NO_OF_TILES_X; i++) {
        if (loadmap.Instance.Grid[i, j]._base == 6) {
          loadmap.Instance.Grid[i, j]._base = 3;
          loadmap.Instance.Grid[i, j]._act = 3;
          loadmap.Instance.Grid[i, j].spriteRender.enabled = true;
        }
      }
    }
  }

  /// <summary>
  /// Looks at the four neighbours in the order above, below, left, right and tests only the first
  /// one that holds a guard. With tileW 20 and W4 5, a runner at x 3 offset 0 (60) and a guard at x
  /// 4 offset -6 (74) are 14 apart, which is within 15, so the runner dies if the vertical gap is
  /// also within 3*H4.
  /// </summary>
  void checkCollision(int runnerX, int runnerY) {
    int guardX = -1, guardY = -1;
    if (runnerY > 0 && loadmap.Instance.Grid[runnerX, runnerY - 1]._act == Def.CMD_GUARD) {
      guardX = runnerX;
      guardY = runnerY - 1;
    } else if (runnerY < def.maxTileY && loadmap.Instance.Grid[runnerX, runnerY + 1]._act == Def.CMD_GUARD) {
      guardX = runnerX;
      guardY = runnerY + 1;
    } else if (runnerX > 0 && loadmap.Instance.Grid[runnerX - 1, runnerY]._act == Def.CMD_GUARD) {
      guardX = runnerX - 1;
      guardY = runnerY;
    } else if (runnerX < def.maxTileX && loadmap.Instance.Grid[runnerX + 1, runnerY]._act == Def.CMD_GUARD) {
      guardX = runnerX + 1;
      guardY = runnerY;
    }
    if (guardX >= 0) {
      int guardId = getGuardId(guardX, guardY);
      if (guardId < loadmap.Instance.lsGuard.Count && loadmap.Instance.lsGuard[guardId].action != Def.GUARD_ST_IN_HOLE) {
        int xR = loadmap.Instance.runner.pos.x * def.tileW + loadmap.Instance.runner.pos.xOffset;
        int yR = loadmap.Instance.runner.pos.y * def.tileH + loadmap.Instance.runner.pos.yOffset;
        int xG = loadmap.Instance.lsGuard[guardId].pos.x * def.tileW + loadmap.Instance.lsGuard[guardId].pos.xOffset;
        int yG = loadmap.Instance.lsGuard[guardId].pos.y * def.tileH + loadmap.Instance.lsGuard[guardId].pos.yOffset;
        int xCl = Mathf.Abs(xR - xG);
        int yCl = Mathf.Abs(yR - yG);
        if (xCl <= def.W4 * 3 && yCl <= def.H4 * 3) {
          setDie();
        }
      }
    }
  }

  /// <summary>
  /// A left dig is allowed when the tile down-left is a wall and the tile to the left is empty and
  /// not gold. It is also allowed when the runner stands at xOffset W2 over a wall in its own
  /// column. Right mirrors this with -W2, and both need a row below.
  /// </summary>
  bool ok2Dig(int nextMove) {
    int currX = loadmap.Instance.runner.pos.x;
    int currY = loadmap.Instance.runner.pos.y;
    bool ok = false;
    switch (nextMove) {
      case Def.DIG_LEFT:
        if ((currY < def.maxTileY) && (currX > 0))
          if (loadmap.Instance.Grid[currX - 1, currY + 1]._act == Def.CMD_WALL &&
          loadmap.Instance.Grid[currX - 1, currY]._act == Def.CMD_KOSDK &&
          loadmap.Instance.Grid[currX - 1, currY]._base != Def.CMD_VANG) {
            ok = true;
          }
        if ((currY < def.maxTileY) && (currX > 0))
          if (loadmap.Instance.Grid[currX, currY + 1]._act == Def.CMD_WALL &&
          this.pos.xOffset == def.W2) {
            ok = true;
          }
        break;
      case Def.DIG_RIGHT:
        if ((currY < def.maxTileY) && (currX < def.maxTileX))
          if (loadmap.Instance.Grid[currX + 1, currY + 1]._act == Def.CMD_WALL &&
          loadmap.Instance.Grid[currX + 1, currY]._act == Def.CMD_KOSDK &&
          loadmap.Instance.Grid[currX + 1, currY]._base != Def.CMD_VANG) {
            ok = true;
          }
        if ((currY < def.maxTileY) && (currX < def.maxTileX))
          if (loadmap.Instance.Grid[currX, currY + 1]._act == Def.CMD_WALL &&
          this.pos.xOffset == -def.W2) {
            ok = true;
          }
        break;
    }
    return ok;
  }

  /// <summary>
  /// The isDie check means several death checks in one step cost only one health point before the
  /// map is disabled and the intro panel is shown.
  /// </summary>
  public void setDie() {
    if (isDie) {
      return;
    }
    isDie = true;
    loadmap.Instance.DisableMap();
    loadmap.Instance.runner.Health--;
    GamePlayManager.Instance.intro.Show(true, false);
  }

  void digHole(int action) {
    int x, y;
    string doing;
    if (action == Def.DIG_LEFT) {
      // At xOffset W2 the hole is under the runner's own column, matching ok2Dig; otherwise it is
      // one column to the left.
      x = loadmap.Instance.runner.pos.x + (this.pos.xOffset == def.W2 ? 0 : -1);
      y = loadmap.Instance.runner.pos.y;
      shape = "digLeft";
      doing = "destroy";
    } else {
      x = loadmap.Instance.runner.pos.x + (this.pos.xOffset == -def.W2 ? 0 : 1);
      y = loadmap.Instance.runner.pos.y;
      shape = "digRight";
      doing = "destroy";
    }
    Tile tile = loadmap.Instance.Grid[x, y + 1];
    // Only a tile with a brick component changes state; the dig animation plays either way.
    if (tile.GetComponent<brick>()) {
      tile.GetComponent<brick>().changeState(doing);
    }
    SetAnimation(shape);
  }

  /// <summary>
  /// Only the first guard found on the tile is checked; a tile with no guard counts as no living
  /// guard.
  /// </summary>
  private bool guardAlive(int x, int y) {
    for (int guardId = 0; guardId < loadmap.Instance.lsGuard.Count; guardId++) {
      if (loadmap.Instance.lsGuard[guardId].pos.x == x && loadmap.Instance.lsGuard[guardId].pos.y == y) {
        return loadmap.Instance.lsGuard[guardId].action != Def.GUARD_ST_IN_HOLE;
      }
    }
    return false;
  }
}
