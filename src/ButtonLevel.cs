/*
 * A level-select button keeps its level index and shows that index plus one. When clicked, it
 * either starts the level or opens the video offer, depending on progress saved for the current
 * map type.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using dorteDex;

public class ButtonLevel : MonoBehaviour
{
    [SerializeField] public int idLevel;
    [SerializeField] private Text txtLevel;
    [SerializeField] public Button btn;

    private void Awake()
    {
        btn.onClick.AddListener(delegate 
        {
            // Progress is read at click time, so levels unlocked after Awake count. With maxlevel
            // 4, levels 0 to 4 start play, level 5 can only open the video offer once the counter
            // passes 5, and level 6 and above do nothing.
            int maxLevel = PlayerPrefs.GetInt("maxlevel"+LevelManager.Instance.typeMap);
            if(idLevel <= maxLevel + 1)
            {
                btn.Click(() =>
                {
                    if (idLevel <= maxLevel)
                    {
                        LevelManager.level_current = idLevel;
                        // Every start from this button resets the runner to 3 lives.
                        loadmap.Instance.runner.Health = 3;
                        GameManager.Instance.ChangeScene(GameManager.Scene.GamePlay);
                        GamePlayManager.Instance.intro.Show();
                    }
                    else if(PlayerPrefs.GetInt("showvideo" + LevelManager.Instance.typeMap)>5)
                    {
                        LevelManager.Instance.showVideo.gameObject.SetActive(true);
                    }
                });
            }
        });
    }

    internal void Init(int param, bool isShow)
    {
        txtLevel.text = (param + 1) + "";
        idLevel = param;
        gameObject.SetActive(isShow);
        LevelManager.Instance.EnableButton(param, btn);
    }
}
