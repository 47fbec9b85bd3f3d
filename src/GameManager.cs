/*
 * Holds the single game-wide instance that switches between three scene roots, keeps the sound
 * setting in PlayerPrefs and runs delayed callbacks for other objects. Awake publishes the
 * instances that other scripts reach through static fields, Start shows the scene chosen in the
 * inspector, and Update packs four cell coordinates into one key each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour
{
    public enum Scene {Home, Level, GamePlay}

    internal static GameManager Instance;
    public Sprite[] spritesSound;

    [Header("Home=0 Level=1 GamePlay=2")]
    public GameObject[] scenes;

    public Scene scene;
    public loadmap loadmap;
    public GameConfig config;
    private bool state;

    public int dx;
    public int dy;
    public int x;
    public int y;
    public int rs;
    public int rs2;

    /// <summary>
    /// A stored sound value of 0 picks sprite 0 and full volume, and 1 picks sprite 1 and mutes.
    /// ChangeSound only flips the stored value, so call this afterwards to apply it.
    /// </summary>
    public void GetSound(UnityEngine.UI.Button btn)
    {
        btn.GetComponent<UnityEngine.UI.Image>().sprite =
            spritesSound[PlayerPrefs.GetInt("sound")];
        AudioListener.volume = PlayerPrefs.GetInt("sound") == 0 ? 1 : 0;
    }

    public void ChangeSound()
    {
        PlayerPrefs.SetInt("sound", PlayerPrefs.GetInt("sound") == 0 ? 1 : 0);
    }

    private void Awake()
    {
        Instance = this;

        GamePlayManager.Instance = scenes[2].GetComponent<GamePlayManager>();
        loadmap.Instance = this.loadmap;
   }

    private void Start()
    {
        ChangeScene(scene);
    }

    /// <summary>
    /// Because the wait runs here, callers can deactivate their own GameObject first, since a
    /// coroutine cannot start on an inactive object.
    /// </summary>
    public void RunCoroutine(UnityAction callback, float time = 1)
    {
        StartCoroutine(RunFunct(callback, time));
    }

    private IEnumerator RunFunct(UnityAction callback, float time)
    {
        yield return new WaitForSeconds(time);
        callback.Invoke();
    }

    internal void ChangeScene(Scene param)
    {
        // Only the root whose index equals the enum value stays active, so the array must follow
        // the Home, Level, GamePlay order.
        for (var i = 0; i < scenes.Length; i++)
            scenes[i].SetActive((int) param == i);

        if (Application.platform == RuntimePlatform.Android)
        {
            if (param == Scene.Home)
                ManagerAds.Instance.bannerView.Show();
            else
                ManagerAds.Instance.bannerView.Hide();
        }
    }

    int chaseDirectionKey(int playerx, int playery, int chaserx, int chasery)
    {
        // Each value fills 8 bits, so (2, 3, 4, 5) gives 0x02030405, which is 33752069.
        return (playerx << 24) | (playery << 16) | (chaserx << 8) | chasery;
    }

    void Update()
    {
        rs = chaseDirectionKey(dx, dy, x, y);
    }
}
