/*
 * Runs one diggable brick's dig-and-refill cycle. Destroying it empties its tile cell and starts a
 * timed repair, which kills any runner or guard inside the cell and then restores the tile's look.
 */
using System.Collections;
using UnityEngine;

public class brick : MonoBehaviour {

    public SpriteRenderer spriteRender;
    public Tile tile;
    public Animator _animator;
    public int dx;
    public int dy;

    public const string STATE_DESTROY = "destroy";
    public const string STATE_REPAIR = "repair";
    public const string STATE_NORMAL = "normal";

    public void changeState(string state) {
        switch (state) {
            case STATE_DESTROY:
                tile.spriteRender.enabled = false;
                spriteRender.enabled = true;
                _animator.enabled = true;
                _animator.Play(state);
                // 0 matches Def.CMD_KOSDK and 1 matches Def.CMD_WALL, and the cell keeps 0 until
                // CheckComplete runs.
                tile._act = 0;
                StartCoroutine(Repair());
                break;
            case STATE_NORMAL:
                tile._act = 1;
                tile.spriteRender.enabled = true;
                _animator.enabled = false;
                spriteRender.enabled = false;
                break;
        }
    }

     IEnumerator Repair() {
        yield return new WaitForSeconds(6);
        _animator.Play(STATE_REPAIR);
        // The state that Play asks for starts on the next frame.
        yield return null;
        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);

        // The cell turns solid here, at the start of the repair clip, and whoever stands in it
        // dies. The look returns to normal only after the clip's length.
        CheckComplete();

        yield return new WaitForSeconds(info.length);
        changeState(STATE_NORMAL);
    }

    void CheckComplete() {
        var pos = loadmap.Instance.runner.pos;
        if (pos.x == dx && pos.y == dy)
            loadmap.Instance.runner.setDie();
        else {
            // Guards are checked only when the runner is not in the cell.
            foreach (var _guard in loadmap.Instance.lsGuard) {
                if (_guard.pos.x == dx && _guard.pos.y == dy)
                    _guard.setDie();
            }
        }
        tile._act = 1;
    }
}
