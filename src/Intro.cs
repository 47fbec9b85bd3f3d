/*
 * This panel sits between levels and shows the stage number, lives, score and best score, or a
 * game-over view when the runner has no health left. It is shown when a level starts or is won. On
 * a start it requests the map load and then hides itself. On a win it leaves the next button up so
 * that ClickNext loads the map. Ads are requested before game over and when the next button is
 * pressed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using dorteDex;

public class Intro : MonoBehaviour
{
    public Text txtStage;
    public Text txtLeft;
    public Text txtScore;
    public Text txtHiScore;
    public Text txtTitle;

    public Transform trnBegin;
    public Transform trnGameOver;
    public Button btnNext;
    public void ClickHome(Button btn)
    {
        btn.Click(() =>
        {
            GameManager.Instance.ChangeScene(GameManager.Scene.Level);
        });
    }
    public void ClickLevel(Button btn)
    {
        btn.Click(() =>
        {
            GameManager.Instance.ChangeScene(GameManager.Scene.Level);
            LevelManager.Instance.LevelWithStage();
        });
    }

    public void ClickNext(Button btn)
    {
        // The button is hidden until the delayed Hide shows it again, so it comes back for the
        // next time the panel is shown.
        btn.gameObject.SetActive(false);
        ManagerAds.Instance.ShowFull();
        btn.Click(() =>
        {
            loadmap.Instance.Load();
            GameManager.Instance.RunCoroutine(() =>
            {
                Hide();
                btn.gameObject.SetActive(true);
            }, 3f);

        });
    }

    public void Show(bool isDie = false, bool isWin = false)
    {
        gameObject.SetActive(true);
        // The next button only appears after a win.
        btnNext.gameObject.SetActive(isWin);
        txtTitle.text = LevelManager.Instance.nameStage;
        // With no health left, the game-over view replaces the start view, with a short delay of
        // 0.2.
        if (loadmap.Instance.runner.Health <= 0 )
        {
            ManagerAds.Instance.ShowFull();
            GameManager.Instance.RunCoroutine(() =>{
                trnBegin.gameObject.SetActive(false);
                trnGameOver.gameObject.SetActive(true);
            }, 0.2f);

        }
        else
        {
            // Each level start raises the counter that LevelManager uses to decide whether to
            // offer a video.
            LevelManager.Instance.CountShowVideo();
            SoundManager.Instance.PlaySoundGamePlay(0);
            SoundManager.Instance.PlaySoundBg(2);
            trnBegin.gameObject.SetActive(true);
            trnGameOver.gameObject.SetActive(false);

            txtStage.text = (LevelManager.level_current + 1) + "";
            txtLeft.text = loadmap.Instance.runner.Health + "";
            // The best score for the level is raised to the last saved score before both are
            // shown, so hi_ values only grow.
            string name = "hi_" + LevelManager.level_current;
            int score = PlayerPrefs.GetInt("score_" + LevelManager.level_current);
            if (PlayerPrefs.GetInt(name) < score)
                PlayerPrefs.SetInt(name, score);

            // The format "00000000" pads to eight digits, so 2100 shows as 00002100.
            txtScore.text = score.ToString("00000000");
            txtHiScore.text = PlayerPrefs.GetInt(name).ToString("00000000");
            if (isWin == false)
            {
                // The load gets a delay of 1 and hiding gets a delay of 3, so the map load is
                // requested while the panel is still visible.
                GameManager.Instance.RunCoroutine(loadmap.Instance.Load, 1f);
                GameManager.Instance.RunCoroutine(Hide, 3f);
            }
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
