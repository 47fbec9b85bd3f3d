/*
 * Drives one guard's movement, death and animation. Update glides the guard toward target at
 * def.GUARD_SPEED and, on arrival, asks guard.Instance for further steps. setDie hides the guard
 * and respawns it after one second through GameManager, and SetHole pauses stepping for three
 * seconds.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class enemy: people
{
    public bool isMove;
    public int id;
    public bool isInit;
    public UnityEngine.Vector3 target;
    public bool isHole;
    public SkeletonAnimation skeAni;
    public void setDie()
    {
        // Writes 1 into the cell the guard held, the same code brick writes when a cell turns
        // solid.
        loadmap.Instance.Grid[this.pos.x, this.pos.y]._act = 1;
        isInit = false;
        gameObject.SetActive(false);
        def.guard_die++;
        GameManager.Instance.RunCoroutine(() => {
            Vector2Int pos = loadmap.Instance.getTileBornEnemy();
            this.pos = new pos() { x = pos.x, y = pos.y, xOffset = 0, yOffset = 0 };
            // Position and target are set together so that Update does not glide from the death
            // spot.
            this.target = this.transform.position =  Def.IDToPos(this.pos);
            gameObject.SetActive(true);
            isInit = true;
            isMove = true;
        }, 1);
    }
    public void SetMove(bool param = true)
    {
        // Resetting target keeps a later resume from heading toward an old target.
        this.target = transform.position;
        this.isMove = param;
        this.isInit = param;
    }
    private void Update()
    {
        if (!isMove ||
            !isInit)
            return;
        transform.position = Vector3.MoveTowards(transform.position, target,
            Time.deltaTime * def.GUARD_SPEED);
        if (transform.position == target)
        {
            isMove = false;
            // The loop ends only when isMove turns true or isInit false, or on game finish or a
            // hole, so it keeps calling guardMoveStep until one of these changes.
            while (!isMove &&
                    isInit)
            {
                if (def.GameFinish ||
                    isHole)
                    break;
                guard.Instance.guardMoveStep(id, guard.Instance.bestMove(id));
            }
        }
    }

    public void SetHole() {
        this.isHole = true;
        GameManager.Instance.RunCoroutine(() => {
            this.isHole = false;
            guard.Instance.guardMoveStep(id, guard.Instance.bestMove(id));
        }, 3);
    }

    public void changeState(string state) {
        shape = state;
        SetAnimation(shape);
    }

    void SetAnimation(string nameAni) {
        string anim = string.Empty;
        // Any name containing Left flips the skeleton, and names without a case, such as reborn,
        // leave anim empty.
        bool isFlip = nameAni.Contains("Left");
        switch (nameAni) {
            case "barLeft":
            case "barRight":
                anim = "Climb2";
                break;
            case "fallLeft":
            case "fallRight":
                anim = "Drop1";
                break;
            case "digLeft":
            case "digRight":
                anim = "Dig";
                break;
            case "runLeft":
            case "runRight":
                anim = "Run";
                break;
            case "runUpDn":
                anim = "Climb1";
                break;
        }

        if (anim == "Dig")
        {
            // Clearing the name first makes the next assignment count as a change, so a repeated
            // Dig restarts.
            skeAni.AnimationName = string.Empty;
            skeAni.loop = false;
        }
        else
            skeAni.loop = true;

        skeAni.AnimationName = anim;
        // The skeleton is rebuilt only when the facing changes.
        if (skeAni.initialFlipX != isFlip) {
            skeAni.initialFlipX = isFlip;
            skeAni.Initialize(true);
        }
    }
}
