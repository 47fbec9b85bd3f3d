// The scene, built in code as the Unity scene would hold it: objects, the fields the inspector
// fills, the buttons it wires. Art and sound are named blank placeholders.
using System;
using System.Reflection;
using Spine.Unity;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Assembles the object tree the game scripts expect, fills their inspector fields directly and
/// hooks each button click to its handler, then returns the result to the host. Build resets the
/// engine, then creates the sound object, inactive prefab templates, the GameManager with its three
/// top panels, and the contents of each panel. It calls Engine.Begin only after every reference and
/// listener is in place. The public fields give Commands direct handles to the panels, the level
/// manager, the map and the runner. Make, Add, Label and Button set each object's parent and active
/// state at creation.
/// </summary>
public class Scene
{
    public GameManager game;
    public GameObject home, level, gamePlay;
    public LevelManager levelManager;
    public GamePlayManager play;
    public loadmap map;
    public runner runner;

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before the active flag, and a null parent makes the object a root.
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        // Each component gets its own new GameObject, and that object's name is what show prints.
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent)
    {
        return Add<Text>(name, parent);
    }

    // A button whose click calls the handler with the button itself, as the inspector wires it.
    static Button Button(string name, Transform parent, Action<Button> onClick = null, Vector3 at = default)
    {
        var go = Make(name, parent);
        go.transform.localPosition = at;
        // The Image carries the sprite that show prints after the button's name, as [Name:sprite].
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        // The lambda captures this button, so handlers that take a Button receive the one clicked.
        // A null handler adds no listener.
        if (onClick != null) button.onClick.AddListener(() => onClick(button));
        return button;
    }

    static void Set(object target, string field, object value)
    {
        // Private fields are reached as well. A wrong field name makes GetField return null, and
        // SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        // Each clip is named by its prefix and index: a count of 3 under "bg" gives bg0, bg1 and
        // bg2.
        for (int i = 0; i < count; i++) clips[i] = new AudioClip(name + i);
        return clips;
    }

    public static Scene Build()
    {
        // Reset runs before any object exists, and Begin runs at the very end.
        Engine.Reset();
        var s = new Scene();
        Add<Camera>("Main Camera", null);

        var sound = Add<SoundManager>("Sound", null);
        sound.sourceBg = sound.gameObject.AddComponent<AudioSource>();
        sound.sourceEffect = sound.gameObject.AddComponent<AudioSource>();
        // The counts fix the valid indexes for the Play methods, for example runner clips 0 to 5.
        sound.clipsBg = Clips("bg", 3);
        sound.clipsGamePlay = Clips("gameplay", 3);
        sound.clipsRunner = Clips("runner", 6);

        // Prefabs stay out of the world's frames under an inactive holder.
        var prefabs = Make("Prefabs", null, false).transform;
        var tile = Add<Tile>("Tile", prefabs);
        tile.spriteRender = tile.gameObject.AddComponent<SpriteRenderer>();
        var guard = Add<enemy>("Guard", prefabs);
        guard.skeAni = guard.gameObject.AddComponent<SkeletonAnimation>();
        // The guard prefab carries both an enemy and its own Tile with a SpriteRenderer.
        guard.gameObject.AddComponent<Tile>().spriteRender = guard.gameObject.AddComponent<SpriteRenderer>();
        var brick = Add<brick>("Brick", prefabs);
        brick.tile = brick.gameObject.AddComponent<Tile>();
        brick.tile.spriteRender = brick.gameObject.AddComponent<SpriteRenderer>();
        // The brick prefab starts with the sprite named brick, a name arrSprite also lists, and
        // gets a Dig child renderer.
        brick.tile.spriteRender.sprite = new Sprite("brick");
        brick._animator = brick.gameObject.AddComponent<Animator>();
        brick.spriteRender = Add<SpriteRenderer>("Dig", brick.transform);

        var gameObject = Make("GameManager", null);
        // The three panels start inactive under GameManager, and scenes lists them in Home, Level,
        // GamePlay order, the order Screen prints them in.
        s.home = Make("Home", gameObject.transform, false);
        s.level = Make("Level", gameObject.transform, false);
        s.gamePlay = Make("GamePlay", gameObject.transform, false);
        s.game = gameObject.AddComponent<GameManager>();
        s.game.spritesSound = new[] { new Sprite("sound_on"), new Sprite("sound_off") };
        s.game.scenes = new[] { s.home, s.level, s.gamePlay };
        s.game.scene = GameManager.Scene.Home;
        s.game.config = new GameConfig { UrlMore = "https://more.example/", UrlRate = "https://rate.example/" };

        // Home
        var homeManager = s.home.AddComponent<HomeManager>();
        var input = s.home.AddComponent<InputHome>();
        // InputHome holds the same four buttons. Sound is also kept as btnSound, whose sprite
        // shows on screen.
        input.arrBtnInScene = new[]
        {
            Button("Play", s.home.transform, homeManager.OnClickPlay),
            Button("More", s.home.transform, homeManager.OnClickMore),
            Button("Rate", s.home.transform, homeManager.OnClickRate),
            homeManager.btnSound = Button("Sound", s.home.transform, homeManager.OnClickSound),
        };

        // Level: the stage list, the level list with its page template, the video offer
        var lm = s.levelManager = s.level.AddComponent<LevelManager>();
        lm.spritesLevel = new[] { new Sprite("unlocked"), new Sprite("locked") };
        lm.trnSelectStage = Make("SelectStage", s.level.transform).transform;
        // The stage buttons get no listener here.
        lm.btnClassic = Button("Classic", lm.trnSelectStage);
        lm.btnProfessional = Button("Professional", lm.trnSelectStage);
        lm.btnRevenge = Button("Revenge", lm.trnSelectStage);
        lm.btnFanbookMob = Button("FanBookMod", lm.trnSelectStage);
        lm.btnChampionship = Button("Championship", lm.trnSelectStage);
        lm.trnSelectLevel = Make("SelectLevel", s.level.transform).transform;
        lm.trnPage = Make("Pages", lm.trnSelectLevel).transform;
        lm.page = Add<Page>("Page", lm.trnPage);
        lm.page.lsBtnLevel = new System.Collections.Generic.List<ButtonLevel>();
        for (int i = 0; i < lm.button_in_page; i++)
        {
            // The page template holds button_in_page level buttons, five to a row and 150 units
            // apart: i = 7 sits at (300, -150), column 2 of row 1. All are named Level, so
            // Commands names them by the Label set as txtLevel.
            var button = Button("Level", lm.page.transform, null, new Vector3(i % 5 * 150, -(i / 5) * 150));
            var buttonLevel = button.gameObject.AddComponent<ButtonLevel>();
            buttonLevel.btn = button;
            Set(buttonLevel, "txtLevel", Label("Label", button.transform));
            lm.page.lsBtnLevel.Add(buttonLevel);
        }
        lm.btnNext = Button("Next", lm.trnSelectLevel);
        lm.btnPrev = Button("Prev", lm.trnSelectLevel);
        // The marker starts inactive beside the pages, and Commands.Walk pairs it with the level
        // button at its position.
        lm.goShowVideo = Add<Image>("VideoMarker", lm.trnSelectLevel, false).gameObject;
        // The offer panel starts inactive. Its Yes and No pass the clicked button to ShowVideo.
        lm.showVideo = Add<ShowVideo>("VideoOffer", s.level.transform, false);
        Label("Question", lm.showVideo.transform).text = "Watch a video to unlock this level?";
        Button("Yes", lm.showVideo.transform, lm.showVideo.ClickYes);
        Button("No", lm.showVideo.transform, lm.showVideo.ClickNo);
        Button("Back", s.level.transform, lm.OnClickBack);
        lm.btnSound = Button("Sound", s.level.transform, lm.ClickSound);

        // GamePlay: the map, the runner, the controls and the three panels
        s.play = s.gamePlay.AddComponent<GamePlayManager>();
        // One loadmap is reached as both s.map and game.loadmap, and one runner as both s.runner
        // and map.runner.
        s.map = s.game.loadmap = Add<loadmap>("Map", s.gamePlay.transform);
        s.map.prefab = tile;
        s.map.prefabGuard = guard;
        s.map.prefabBrick = brick;
        s.map.lsGuard = new System.Collections.Generic.List<enemy>();
        // Commands.Map reads tiles back through their sprite names, so these names decide what the
        // map text shows.
        s.map.arrSprite = new[] { new Sprite("solid"), new Sprite("ladder"), new Sprite("rope"), new Sprite("brick"), new Sprite("gold") };
        s.runner = s.map.runner = Add<runner>("Runner", s.gamePlay.transform);
        s.runner.skeAni = s.runner.gameObject.AddComponent<SkeletonAnimation>();
        s.play.joystick = Add<TCKJoystick>("Joystick", s.gamePlay.transform);
        s.play.joystick.joystickBackgroundImage = Add<Image>("Background", s.play.joystick.transform);
        Button("Pause", s.gamePlay.transform, s.play.ClickPause);
        // Both dig buttons ignore the clicked button and pass the side: true for left, false for
        // right.
        Button("DigLeft", s.gamePlay.transform, b => s.runner.ClickDig(true));
        Button("DigRight", s.gamePlay.transform, b => s.runner.ClickDig(false));

        // Intro, Result and PausePanel start inactive. Inside Intro, Begin is active while
        // GameOver starts inactive.
        var intro = s.play.intro = Add<Intro>("Intro", s.gamePlay.transform, false);
        intro.txtTitle = Label("Title", intro.transform);
        intro.trnBegin = Make("Begin", intro.transform).transform;
        intro.txtStage = Label("Stage", intro.trnBegin);
        intro.txtLeft = Label("Lives", intro.trnBegin);
        intro.txtScore = Label("Score", intro.trnBegin);
        intro.txtHiScore = Label("HiScore", intro.trnBegin);
        intro.trnGameOver = Make("GameOver", intro.transform, false).transform;
        Label("Message", intro.trnGameOver).text = "Game over";
        Button("Home", intro.trnGameOver, intro.ClickHome);
        Button("Level", intro.trnGameOver, intro.ClickLevel);
        intro.btnNext = Button("Next", intro.transform, intro.ClickNext);

        var result = s.play.result = Add<Result>("Result", s.gamePlay.transform, false);
        result.txtGold = Label("Gold", result.transform);
        result.txtEnemies = Label("Enemies", result.transform);
        result.txtItem = Label("Items", result.transform);
        result.txtTotal = Label("Total", result.transform);
        result.skeAni = Add<SkeletonGraphic>("Climber", result.transform);
        result.posStart = Make("Start", result.transform).transform;
        result.posEnd = Make("End", result.transform).transform;
        // End sits 4 units above Start, which stays at the origin.
        result.posEnd.localPosition = new Vector3(0, 4);

        var pause = s.play.pause = Add<PanelPause>("PausePanel", s.gamePlay.transform, false);
        pause.btnSound = Button("Sound", pause.transform, pause.ClickSound);
        // Back and Resume wrap handlers that take no button.
        Button("Back", pause.transform, b => pause.ClickBack());
        Button("Resume", pause.transform, b => pause.ClickResume());

        Engine.Begin();
        return s;
    }
}
