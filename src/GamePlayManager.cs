using DG.Tweening;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.UI;
using dorteDex;

public class GamePlayManager : MonoBehaviour
{
public static GamePlayManager Instance;
    public Intro intro;
    public Result result;
    public PanelPause pause;
    public TCKJoystick joystick;
    #region level handle
    public void NextLevel()
    {
        // The result panel hides 3 seconds after this call.
        GameManager.Instance.RunCoroutine(result.Hide, 3f);
    }
    #endregion

    public void SetDefaultJoystick()
    {
        joystick.IsStatic = true;
        joystick.joystickBackgroundImage.enabled = true;
        // The background is placed at (-450, -200) in its parent's local space.
        joystick.joystickBackgroundImage.transform.localPosition = new Vector3(-450, -200);
    }
    public void ClickPause(Button btn)
    {
        btn.gameObject.SetActive(false);
        btn.interactable = false;
        btn.Click(() =>
        {
            ManagerAds.Instance.ShowFull();
            // The pause panel and the button come back 0.2 seconds after the full-screen ad is
            // requested, so the button stays hidden until then and then takes clicks again.
            GameManager.Instance.RunCoroutine(() =>
            {
                pause.gameObject.SetActive(true);
                btn.gameObject.SetActive(true);
                btn.interactable = true;
            }, 0.2f);
        });
    }
}
