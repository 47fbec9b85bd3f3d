/*
 * The win screen plays a climb animation moving from posStart to posEnd over 4 seconds, then asks
 * GamePlayManager for the next level. Meanwhile it shows the score and saves it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using dorteDex;

public class Result : MonoBehaviour
{
    public Text txtGold;
    public Text txtEnemies;
    public Text txtItem;
    public Text txtTotal;

    public SkeletonGraphic skeAni;
    public Transform posStart, posEnd;

    public void Show()
    {
        SoundManager.Instance.PlaySoundGamePlay(1);
        gameObject.SetActive(true);
        skeAni.startingLoop = true;
        skeAni.startingAnimation = "Climb1";
        skeAni.Initialize(true);
        skeAni.transform.position = posStart.position;
        // A linear ease keeps the climb at a constant speed. The walk animation and NextLevel run
        // only once the move completes.
        skeAni.transform.DOMove(posEnd.position, 4f).SetEase(Ease.Linear).OnComplete(() =>
        {
            skeAni.startingAnimation = "walk";
            skeAni.Initialize(true);
            GamePlayManager.Instance.NextLevel();
        });
        
        txtGold.ShowResult(def.gold*100);
        txtEnemies.ShowResult(def.guard_die * 100);
        txtItem.ShowResult(def.item * 1600);
        // Gold and defeated guards are worth 100 each and items 1600 each, so 3 gold, 2 guards and
        // 1 item give 300 + 200 + 1600 = 2100.
        int total = def.gold * 100 + def.guard_die * 100 + def.item*1600;
        txtTotal.ShowResult(total);
        string name = "score_" + LevelManager.level_current;
        // Stored under score_ plus the level, where Intro reads it to update the best score.
        PlayerPrefs.SetInt(name, total);
        loadmap.Instance.DisableMap();
        // A win clears the start counter that triggers the video offer.
        LevelManager.Instance.ResetCountShowVideo();
    }
    public void Hide()
    {
        gameObject.SetActive(false);
        // If levels remain, the intro is shown in its win form, with the next button.
        if (!LevelManager.Instance.GameComplete())
        {
            GamePlayManager.Instance.intro.Show(isWin: true);
        }
    }
}
