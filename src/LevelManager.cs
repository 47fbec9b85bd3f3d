/*
 * Builds pages of level buttons once and lets the player pick one of five map types. It then shows
 * only as many buttons and pages as that type has maps, and scrolls to the page holding the saved
 * progress. Progress is stored in PlayerPrefs under "maxlevel" plus the type. A counter under
 * "showvideo" plus the type counts level starts. Once that counter passes 5, a rewarded video is
 * offered, and its callback ShowVideo unlocks the next level. Instance and level_current are
 * static and are shared with the gameplay, intro and result screens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using dorteDex;

public class LevelManager : MonoBehaviour
{
    public Sprite[] spritesLevel;
    public Transform trnPage;
    /// <summary>
    /// Static and shared with Intro, Result and ButtonLevel. It also serves as the index into the
    /// map arrays.
    /// </summary>
    public static int level_current = 0;
    public int maxLevel;
    [SerializeField] private int total_level = 150;
    public int button_in_page = 15;
    public int count_page;
    public int currentPage;
    public Page page;
    public Button btnNext, btnPrev;
    public TypeMap typeMap;
    public ButtonLevel[] lsButton;
    public static LevelManager Instance;
    public Transform trnSelectLevel, trnSelectStage;
    public string nameStage;
    public Button btnSound;

    /// <summary>
    /// Returns the map string at level_current from the array that matches typeMap, or an empty
    /// string for a type not listed. Amauter reads classic, Beginer reads professional, REVENGE
    /// reads revenge, TopPlayer reads fanBookMod, and SuperStar reads championship.
    /// </summary>
    public string dataMap
    {
        get
        {
            switch (typeMap)
            {
                case TypeMap.Amauter:
                    return classic.maps[level_current];
                case TypeMap.Beginer:
                    return professional.maps[level_current];
                case TypeMap.REVENGE:
                    return revenge.maps[level_current];
                case TypeMap.TopPlayer:
                    return fanBookMod.maps[level_current];
                case TypeMap.SuperStar:
                    return championship.maps[level_current];
            }
            return string.Empty;
        }
    }
    void Awake()
    {
        // Instance must be set before Init, because Page.Init and ButtonLevel.Init reach back
        // through LevelManager.Instance.
        Instance = this;
        Init();
        InitSelectStage();
        btnNext.onClick.AddListener(delegate 
        {
            btnNext.Click(()=>ChangePage(1));
        });
        btnPrev.onClick.AddListener(delegate 
        {
            btnPrev.Click(() => ChangePage(-1));
        });
        // Sets ShowVideo as the callback for a rewarded video.
        ManagerAds.callbackVideo = ShowVideo;
    }

    public void ClickSound(Button btn)
    {
        btn.Click(() =>
        {
            GameManager.Instance.ChangeSound();
            GameManager.Instance.GetSound(btnSound);
        });
    }

    /// <summary>
    /// Advances level_current. If that passes the last map, it clamps the value, returns to level
    /// select and returns true. Otherwise it saves the new level as progress, refreshes that
    /// button's sprite and returns false. With maxLevel 20, finishing level 19 returns true, while
    /// finishing level 5 saves 6.
    /// </summary>
    public bool GameComplete()
    {
        level_current++;
        if(level_current >= maxLevel)
        {
            level_current = maxLevel;
            GameManager.Instance.ChangeScene(GameManager.Scene.Level);
            LevelWithStage();
            return true;
        }
        else
        {
            PlayerPrefs.SetInt("maxlevel" + typeMap, level_current);
            EnableButton(level_current, lsButton[level_current].btn);
            return false;
        }
        
    }

    public GameObject goShowVideo;
    public int levela;

    public void ShowVideo()
    {
        // Starts from saved progress, so GameComplete unlocks the level after it. The offer
        // counter is also cleared.
        level_current = PlayerPrefs.GetInt("maxlevel" + typeMap);
        PlayerPrefs.SetInt("showvideo" + typeMap, 0);
        GameComplete();
        goShowVideo.SetActive(false);
    }

    public void CountShowVideo()
    {
        PlayerPrefs.SetInt("showvideo" + typeMap, PlayerPrefs.GetInt("showvideo" + typeMap) + 1);
    }

    public void ResetCountShowVideo()
    {
        PlayerPrefs.SetInt("showvideo" + typeMap, 0);
    }

    public void EnableButton(int level, Button btn)
    {
        // Uses sprite 0 for unlocked levels, meaning at or below saved progress, and sprite 1 for
        // locked ones.
        bool isShow = (level <= PlayerPrefs.GetInt("maxlevel"+typeMap));
        btn.GetComponent<Image>().sprite = spritesLevel[isShow? 0 : 1];
        btn.GetComponent<Image>().SetNativeSize();
    }

    private void Init()
    {
        lsButton = new ButtonLevel[total_level];
        // With 150 levels and 15 per page, 151 / 15 = 10 pages, and the last page gets 150 - 9*15
        // = 15 buttons.
        count_page = (total_level + 1) / button_in_page;
        for (int i = 0; i < count_page; i++)
        {
            // Pages are laid out 1280 units apart along x, and ChangePage scrolls trnPage by the
            // negative of a page's x.
            Vector3 pos = new Vector3(i * 1280, 0);
            // The first page reuses the scene object, and the other pages are clones parented
            // under trnPage.
            Page p = i == 0 ? page : Instantiate(page, trnPage);
            p.name = "Page " + i;
            p.transform.localPosition = pos;
            p.gameObject.SetActive(true);
            int count = (i == count_page - 1)? total_level - i * button_in_page : button_in_page;
            p.Init(i * button_in_page, count);
        }
    }
    public ShowVideo showVideo;
    void PageWithStage()
    {
        // Rounds up, so 31 maps at 15 per page gives 2 + 1 = 3 pages.
        count_page = (maxLevel / button_in_page) + ((maxLevel % button_in_page == 0) ? 0 : 1);
        for(int i = 0; i < trnPage.childCount; i++)
        {
            Transform page = trnPage.GetChild(i);
            page.gameObject.SetActive(i < count_page);
        }
        for (int i = 0; i < lsButton.Length; i++)
        {
            // Hides buttons past the type's map count and refreshes every sprite against this
            // type's progress.
            lsButton[i].gameObject.SetActive(i < maxLevel);
            EnableButton(lsButton[i].idLevel, lsButton[i].btn);
        }
    }

    private void OnEnable()
    {
        trnSelectLevel.gameObject.SetActive(false);
        trnSelectStage.gameObject.SetActive(true);
        GameManager.Instance.GetSound(btnSound);
    }

    public void LevelWithStage()
    {
        nameStage = typeMap.ToString();
        trnSelectStage.gameObject.SetActive(false);
        trnSelectLevel.gameObject.SetActive(true);
        switch (typeMap)
        {
            case TypeMap.Amauter:
                maxLevel = classic.maps.Length;
                break;
            case TypeMap.Beginer:
                maxLevel = professional.maps.Length;
                break;
            case TypeMap.REVENGE:
                maxLevel = revenge.maps.Length;
                break;
            case TypeMap.TopPlayer:
                maxLevel = fanBookMod.maps.Length;
                break;
            case TypeMap.SuperStar:
                maxLevel = championship.maps.Length;
                break;
        }
        // Opens on the highest unlocked level.
        level_current = PlayerPrefs.GetInt("maxlevel"+typeMap);
        PageWithStage();
        // After more than 5 starts without a win, the video marker is placed over the next locked
        // button, if there is one.
        if (PlayerPrefs.GetInt("showvideo"+typeMap) > 5)
        {
            if (level_current + 1 < maxLevel)
            {
                goShowVideo.transform.position = lsButton[level_current + 1].transform.position;
                goShowVideo.SetActive(true);
            }
        }
        else
            goShowVideo.SetActive(false);
        // For example, progress 17 with 15 per page opens page 1.
        currentPage = level_current / button_in_page;
        ChangePage(0);
    }

    /// <summary>
    /// Clamps currentPage to the range 0 to count_page-1, shows each arrow only when there is a
    /// page beyond it, and shifts trnPage so the chosen page sits at x 0. Passing 0 just applies
    /// the clamp and the position.
    /// </summary>
    private void ChangePage(int id)
    {
        currentPage += id;
        if (currentPage <= 0)
        {
            currentPage = 0;
        }
        else if (currentPage >= count_page - 1)
        {
            currentPage = count_page - 1;
        }
        btnPrev.gameObject.SetActive((currentPage > 0));
        btnNext.gameObject.SetActive((currentPage < count_page - 1));

        float x = trnPage.GetChild(currentPage).localPosition.x;
        trnPage.localPosition = new Vector3(-x, 0);
    }

    #region//select stage
    public Button btnClassic, btnProfessional, btnRevenge, btnFanbookMob, btnChampionship;
    #region//button
    public void OnClickBack(Button btn)
    {
        btn.Click(()=> { 
            // From stage select, Back goes home. From level select, it returns to stage select.
            if(trnSelectStage.gameObject.activeSelf)
                GameManager.Instance.ChangeScene(GameManager.Scene.Home);
            else
            {
                trnSelectLevel.gameObject.SetActive(false);
                trnSelectStage.gameObject.SetActive(true);
            }
        });
    }
    public void OnClickNext(Button btn)
    {
        ChangePage(1);
    }
    public void OnClickPrev(Button btn)
    {
        ChangePage(-1);
    }
    #endregion

    private void InitSelectStage()
    {
        // Each stage button sets its map type and then opens the level list for that type.
        btnClassic.onClick.AddListener(delegate 
        {
            btnClassic.Click(() =>
            {
                typeMap = TypeMap.Amauter;
                LevelWithStage();
            });
        });
        btnProfessional.onClick.AddListener(delegate
        {
            btnProfessional.Click(()=>
            {
                typeMap = TypeMap.Beginer;
                LevelWithStage();
            });
        });
        btnRevenge.onClick.AddListener(delegate
        {
            btnRevenge.Click(() =>
            {
                typeMap = TypeMap.REVENGE;
                LevelWithStage();
            });
        });
        btnFanbookMob.onClick.AddListener(delegate
        {
            btnFanbookMob.Click(() =>
            {
                typeMap = TypeMap.TopPlayer;
                LevelWithStage();
            });
        });
        btnChampionship.onClick.AddListener(delegate
        {
            btnChampionship.Click(() =>
            {
                typeMap = TypeMap.SuperStar;
                LevelWithStage();
            });
        });
    }
    #endregion
}
