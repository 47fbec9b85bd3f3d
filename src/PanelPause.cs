/*
 * Enabling the pause panel freezes time. Resume and Back both hide it and set time back to normal,
 * and Back also disables the map and returns to level select.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using dorteDex;

public class PanelPause : MonoBehaviour
{
    public Button btnSound;
    private void OnEnable()
    {
        // A timeScale of 0 halts time-scaled updates until Default sets it back to 1.
        Time.timeScale = 0;
        GameManager.Instance.GetSound(btnSound);
    }
    public void ClickSound(Button btn)
    {
        btn.Click(() =>
        {
            GameManager.Instance.ChangeSound();
            GameManager.Instance.GetSound(btnSound);
        });
    }
    public void ClickBack()
    {
        loadmap.Instance.DisableMap();
        GameManager.Instance.ChangeScene(GameManager.Scene.Level);
        Default();
    }
    public void ClickResume()
    {
        Default();
    }

    void Default()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
    }
}
