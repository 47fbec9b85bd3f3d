// The host's typed commands: clicks, keys, the joystick and waiting move the game; show prints
// the screen as text. Game time passes only through them, 50 frames a second.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line into an action on the built Scene and then advances the engine by whole
/// frames, so the game changes only between commands. Execute picks a case by the first word. A
/// click looks up a visible button by the same naming rule that show prints, so any name in show's
/// output can be typed back. OnScreen alone decides visibility for clicks, for the screen text and
/// for the video marker lookup. Screen walks each active top panel depth first and then draws the
/// tile grid with the runner and the guards.
/// </summary>
public class Commands
{
    readonly Scene scene;
    readonly TextWriter output;

    /// <summary>
    /// Only these six names are accepted by key. The lookup is case-sensitive, so "left" gets the
    /// usage message.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        { "Left", KeyCode.LeftArrow }, { "Right", KeyCode.RightArrow }, { "Up", KeyCode.UpArrow },
        { "Down", KeyCode.DownArrow }, { "Z", KeyCode.Z }, { "X", KeyCode.X },
    };

    public Commands(Scene scene, TextWriter output)
    {
        this.scene = scene;
        this.output = output;
    }

    public void Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // RemoveEmptyEntries makes repeated spaces harmless, and a blank line yields no words and
        // no output.
        if (words.Length == 0) return;
        // Every word after the command is parsed once with the invariant culture. A word that is
        // not a number becomes NaN, and NaN fails every >= 0 test below. For "key Left 10" this
        // array is [NaN, 10], which is why only numbers[1] is checked there.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        switch (words[0])
        {
            // A case whose when clause fails does not match, so control leaves the switch and
            // reaches the usage message. Wrong arity or a bad number is therefore reported like an
            // unknown word.
            case "click" when words.Length == 2:
                Click(words[1]);
                return;
            case "key" when words.Length == 3 && keys.ContainsKey(words[1]) && numbers[1] >= 0:
                // The key is held for the whole count of frames and released after them. The count
                // truncates, so 2.9 holds it for 2 frames, and 0 presses and releases it with no
                // frame in between.
                Input.Press(keys[words[1]]);
                Frames((int)numbers[1]);
                Input.Release(keys[words[1]]);
                return;
            case "stick" when words.Length == 4 && numbers.All(n => !float.IsNaN(n)):
                // The direction is applied again before every frame, not just once. The count
                // truncates, and a negative count runs no frames.
                for (int i = 0; i < (int)numbers[2]; i++)
                {
                    // Move is skipped while GamePlay or one of its ancestors is inactive, but the
                    // frame still advances.
                    if (scene.gamePlay.activeInHierarchy) Engine.Run(() => scene.runner.Move(numbers[0], numbers[1]));
                    Engine.Step();
                }
                return;
            case "wait" when words.Length == 2 && numbers[0] >= 0:
                // Seconds become the nearest whole frame count: at 50 frames a second, wait 0.5
                // runs 25 frames.
                Frames((int)Math.Round(numbers[0] / Engine.FrameTime));
                return;
            case "show" when words.Length == 1:
                output.Write(Screen());
                return;
        }
        output.WriteLine("unknown command: " + line.Trim() + " (click NAME, key Left|Right|Up|Down|Z|X FRAMES, stick X Y FRAMES, wait SECONDS, show)");
    }

    static void Frames(int count)
    {
        // The steps run back to back with no input change between them, and a count of 0 or less
        // runs none.
        for (int i = 0; i < count; i++) Engine.Step();
    }

    // A level page out of view is scrolled off the screen.
    bool OnScreen(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        // This climbs through every ancestor, so a button nested anywhere under a Page is hidden
        // when that page's x differs from SelectLevel's by more than 1 unit.
        for (var t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<Page>() && Math.Abs(t.position.x - scene.levelManager.trnSelectLevel.position.x) > 1) return false;
        return true;
    }

    static IEnumerable<Transform> Tree(Transform t)
    {
        // Yields the transform itself first, then each child's subtree in child order, inactive
        // objects included. A FirstOrDefault over it therefore picks the earliest match in this
        // depth-first order.
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (var c in Tree(t.GetChild(i))) yield return c;
    }

    // A level button is named by its number, every other button by its name.
    static string Name(Button button)
    {
        // For a ButtonLevel, the name is the first Text found depth first under it, the button
        // included. When there is none, the object's name is used.
        var label = button.GetComponent<ButtonLevel>() ? Tree(button.transform).Select(t => t.GetComponent<Text>()).FirstOrDefault(t => t) : null;
        return label ? label.text : button.name;
    }

    void Click(string name)
    {
        // Names repeat across panels, as Sound and Back do. Filtering by OnScreen keeps the one on
        // a visible panel, and when two are visible the first in tree order wins.
        var button = Tree(scene.game.transform).Select(t => t.GetComponent<Button>())
            .FirstOrDefault(b => b && OnScreen(b.gameObject) && Name(b) == name);
        // A button that is found but is not interactable or is disabled does nothing and prints no
        // message.
        if (!button)
            output.WriteLine("no button " + name + " on the screen");
        else if (button.interactable && button.enabled)
            Engine.Run(() => button.onClick.Invoke());
    }

    // The active panels' texts, the visible buttons (with the sprite that shows their state), and
    // the loaded map with the runner '&' and the guards '0'.
    public string Screen()
    {
        var text = new StringBuilder();
        foreach (var root in scene.game.scenes.Where(s => s.activeSelf))
        {
            text.AppendLine("== " + root.name + " ==");
            Walk(root.transform, text);
        }
        // The map is drawn only after loadmap has a Grid and has spawned child tiles.
        if (scene.gamePlay.activeSelf && scene.map.Grid != null && scene.map.transform.childCount > 0)
            text.Append(Map());
        return text.ToString();
    }

    void Walk(Transform parent, StringBuilder text)
    {
        // Adjacent visible buttons collect on one line, which is flushed when a non-button child
        // appears, so buttons and texts keep their relative order.
        var buttons = new List<string>();
        for (int i = 0; i < parent.childCount; i++)
        {
            var go = parent.GetChild(i).gameObject;
            if (!OnScreen(go)) continue;
            var button = go.GetComponent<Button>();
            if (button)
            {
                var image = go.GetComponent<Image>();
                buttons.Add("[" + Name(button) + (image && image.sprite ? ":" + image.sprite.name : "") + "]");
                // A button's own children, such as a level number label, are not walked.
                continue;
            }
            if (buttons.Count > 0) text.AppendLine(string.Join(" ", buttons));
            buttons.Clear();
            var label = go.GetComponent<Text>();
            if (label && label.text != "") text.AppendLine(go.name + ": " + label.text);
            // Marks where one of these panels begins, so the texts nested under it can be told
            // apart.
            if (go.GetComponent<Intro>() || go.GetComponent<Result>() || go.GetComponent<PanelPause>() || go.GetComponent<ShowVideo>())
                text.AppendLine("-- " + go.name + " --");
            if (go == scene.levelManager.goShowVideo)
            {
                var on = Tree(scene.levelManager.trnPage).Select(t => t.GetComponent<ButtonLevel>())
                    .FirstOrDefault(b => b && OnScreen(b.gameObject) && b.transform.position == go.transform.position);
                text.AppendLine("VideoMarker" + (on ? " on " + Name(on.btn) : ""));
            }
            Walk(go.transform, text);
        }
        if (buttons.Count > 0) text.AppendLine(string.Join(" ", buttons));
    }

    string Map()
    {
        // Indexed [row, column] so rows print top to bottom, while loadmap's Grid is indexed [x,
        // y].
        var cells = new char[Def.NO_OF_TILES_Y, Def.NO_OF_TILES_X];
        for (int y = 0; y < Def.NO_OF_TILES_Y; y++)
            for (int x = 0; x < Def.NO_OF_TILES_X; x++)
            {
                var tile = scene.map.Grid[x, y];
                var sprite = tile && tile.spriteRender && tile.spriteRender.enabled ? tile.spriteRender.sprite : null;
                // The character comes from edit.tileInfo by the shown sprite's name. A missing
                // tile, a disabled renderer or a null sprite leaves a blank.
                cells[y, x] = sprite ? edit.tileInfo.FirstOrDefault(i => i.key == sprite.name).value : ' ';
            }
        void Put(GameObject who, char c)
        {
            int[] id = Def.PosToID(who.transform.position, 0, 0);
            // PosToID gives the cell as {x, y}. Inactive actors and positions outside the grid are
            // left off.
            if (who.activeInHierarchy && id[0] >= 0 && id[0] < Def.NO_OF_TILES_X && id[1] >= 0 && id[1] < Def.NO_OF_TILES_Y) cells[id[1], id[0]] = c;
        }
        foreach (var guard in scene.map.lsGuard) Put(guard.gameObject, '0');
        // The runner is placed after the guards, so in a shared cell '&' overwrites '0'.
        Put(scene.runner.gameObject, '&');
        // The frame is one character per column plus two corners: 28 columns give '+', 28 dashes,
        // '+'.
        var text = new StringBuilder("+" + new string('-', Def.NO_OF_TILES_X) + "+\n");
        for (int y = 0; y < Def.NO_OF_TILES_Y; y++)
        {
            text.Append('|');
            for (int x = 0; x < Def.NO_OF_TILES_X; x++) text.Append(cells[y, x]);
            text.Append("|\n");
        }
        return text.Append("+" + new string('-', Def.NO_OF_TILES_X) + "+\n").ToString();
    }
}
