/*
 * Handles the home screen buttons. Play goes to the level scene, two buttons open web addresses
 * from the config, and the sound button toggles sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using dorteDex;

public class HomeManager : MonoBehaviour
{
    public Button btnSound;

    /// <summary>
    /// Brings the sound button in line with the current sound setting each time the screen is
    /// shown.
    /// </summary>
    private void OnEnable()
    {
        GameManager.Instance.GetSound(btnSound);
    }

    public void OnClickPlay(Button btn)
    {
        btn.Click(()=> {
            GameManager.Instance.ChangeScene(GameManager.Scene.Level);
        });
    }
    
    public void OnClickMore(Button btn)
    {
        btn.Click(() => {
            Application.OpenURL(GameManager.Instance.config.UrlMore);
        });
    }
    public void OnClickRate(Button btn)
    {
        btn.Click(() => {
            Application.OpenURL(GameManager.Instance.config.UrlRate);
        });
    }
    public void OnClickSound(Button btn)
    {
        btn.Click(() =>
        {
            GameManager.Instance.ChangeSound();
            // Refreshes the stored btnSound rather than the clicked button.
            GameManager.Instance.GetSound(btnSound);
        });
    }
}
