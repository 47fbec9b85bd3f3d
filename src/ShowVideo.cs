/*
 * In the video offer dialog, No just closes it. Yes requests a rewarded video, whose callback
 * LevelManager registers as ShowVideo, and then closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using dorteDex;

public class ShowVideo : MonoBehaviour
{
    public void ClickNo(Button btn)
    {
        btn.Click(() => {
            gameObject.SetActive(false);
        });
    }
    public void ClickYes(Button btn)
    {
        btn.Click(() =>
        {
            ManagerAds.Instance.ShowRewardBasedVideo();
            gameObject.SetActive(false);
        });
    }
}
