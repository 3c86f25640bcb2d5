// The start: the part that Unity's player does for the built game. It holds the build's scene
// list, builds each scene's objects as the scene would hold them (blank placeholders, no art),
// runs frames and takes a player's input as text commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Boot();
        string line;
        // The loop ends when a script calls Application.Quit, which sets quit, or when input runs
        // out and ReadLine gives null.
        while (!Application.quit && (line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Boot()
    {
        // Invariant culture makes float.Parse in commands and the number formats in look use a dot
        // as the decimal separator, whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Build indices follow this order: MainMenu is 0, LevelSelection 1 and Level n is n + 1,
        // so Level20 is 21. LoadLevel by index looks scenes up here.
        Engine.scenes = new[] { "MainMenu", "LevelSelection" }.Concat(Enumerable.Range(1, 20).Select(n => "Level" + n)).ToArray();
        // Engine.Load calls build after clearing the old scene's objects, so it must be set before
        // the first Load.
        Engine.build = Build;
        Engine.Load("MainMenu");
    }

    public static void Command(string line)
    {
        // RemoveEmptyEntries drops doubled spaces. A blank line gives no words, so FirstOrDefault
        // is null and the command does nothing, not even a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null: return;
                case "look": Look(); return;
                case "wait":
                    // The bound is parsed again on each pass. With the 1/64 s step, wait 1 runs 64
                    // frames and wait 0.1 runs 7 (t = 0 to 6/64). Wait returns before the closing
                    // frame below, so it adds no extra frame.
                    for (float t = 0; t < float.Parse(words[1]); t += Engine.step) Engine.Frame();
                    return;
                // The key stays in Input.down only for the frame run at the end of this command,
                // which clears it after Update has seen it.
                case "Escape": Input.down.Add(KeyCode.Escape); break;
                case "set":
                    // Find returns only active objects, so a slider on a hidden panel reports no
                    // slider.
                    Slider slider = GameObject.Find(words[1])?.GetComponent<Slider>();
                    if (slider == null) Console.WriteLine("no slider " + words[1]);
                    else slider.normalizedValue = float.Parse(words[2]);
                    break;
                case "enter": Enter(words[1]); break;
                default: Call(words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("usage: METHOD, Escape, set NAME VALUE, enter NAME, wait SECONDS or look");
        }
        // Every command except look, wait and a blank line ends with one frame, so Update, due
        // coroutines and any LoadLevel it asked for take effect before the next line is read.
        Engine.Frame();
    }

    // A button or event wired to the method; a button that can't be clicked calls nothing.
    static void Call(string name)
    {
        // The button is looked up as an object with the method's own name. When there is no such
        // object, or the button is clickable, the method is called anyway.
        Button button = GameObject.Find(name)?.GetComponent<Button>();
        if (button != null && !button.interactable) { Console.WriteLine(name + " can't be clicked"); return; }
        // Only public parameterless methods declared on the script's own class match, on active
        // and enabled scripts. Every match is called, so one word can reach more than one script.
        var scripts = Engine.Scripts().Where(s => s.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes) != null).ToList();
        if (scripts.Count == 0) Console.WriteLine("no " + name + " here");
        foreach (MonoBehaviour script in scripts) Engine.Send(script, name);
    }

    // Drives the player's car into the object's trigger.
    static void Enter(string name)
    {
        // PlayerCar is a static field set outside this method. The target must be active, since
        // Find skips inactive objects.
        GameObject target = GameObject.Find(name), car = ParkingTrigger.PlayerCar;
        // GamePlay exists only in level scenes, so this also refuses the command in the menus.
        if (target == null || GameObject.Find("GamePlay") == null) { Console.WriteLine("no car, or no active " + name); return; }
        // The car is moved onto the target, as a real trigger would find it; Parking1, for
        // example, puts it at (0, 0, 30).
        car.transform.position = target.transform.position;
        // Every MonoBehaviour on the target gets OnTriggerEnter with the car's collider.
        // ParkingTrigger ignores any collider that is not PlayerCar's.
        foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>())
            Engine.Send(script, "OnTriggerEnter", car.GetComponent<Collider>());
    }

    static void Look()
    {
        // timeLeft is static on timer, so it is shown only in a level, where GamePlay exists.
        Console.WriteLine("scene " + Application.loadedLevelName + (Time.timeScale == 0 ? ", paused" : "")
            + (GameObject.Find("GamePlay") != null ? ", time left " + timer.timeLeft.ToString("F1") : ""));
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
            Console.WriteLine("  " + o.name + string.Concat(o.components.Select(Describe)));
    }

    /// <summary>
    /// Arms are tried in order. A Transform shows its heading only on the object named Arrow, and
    /// each Rigidbody reports its own object's pose.
    /// </summary>
    static string Describe(Component c) => c switch
    {
        Text text => " \"" + text.text + "\"",
        Button button => button.interactable ? " clickable" : " locked",
        Slider slider => " value " + slider.normalizedValue,
        Image image => " " + image.color + (image.enabled ? " shown" : " hidden"),
        Camera camera => camera.enabled ? " camera on" : " camera off",
        Rigidbody body => " at " + c.transform.position + " heading " + Heading(c.transform) + (body.isKinematic ? ", held" : ", free"),
        Transform t when t.gameObject.name == "Arrow" => " heading " + Heading(t),
        _ => ""
    };

    /// <summary>
    /// Only the yaw is shown, with at most one decimal: 90 gives "90" and 12.34 gives "12.3".
    /// </summary>
    static string Heading(Transform t) => t.eulerAngles.y.ToString("0.#");

    /// <summary>
    /// The GameObject constructor already adds the Transform and registers the object in
    /// Engine.objects. Parts are added in the given order.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] parts)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.parent = parent.transform;
        foreach (Type part in parts) o.AddComponent(part);
        return o;
    }

    static void Build(string scene)
    {
        if (scene == "MainMenu")
        {
            // The sliders and buttons are separate top-level objects, so Find and the set command
            // reach them by name.
            var menu = Make("MainMenu", null, typeof(MainMenuBttn_Click)).GetComponent<MainMenuBttn_Click>();
            menu.temp = Make("MusicSlider", null, typeof(Slider));
            menu.temp1 = Make("SFXSlider", null, typeof(Slider));
            menu.warning_panel = Make("warning_panel", null);
            menu.Setting_bttn = Make("Setting_bttn", null, typeof(Button));
            menu.Instruction_bttn = Make("Instruction_bttn", null, typeof(Button));
        }
        else if (scene == "LevelSelection")
            Make("LevelSelection", null, typeof(LevelSelection)).GetComponent<LevelSelection>().Levels =
                Enumerable.Range(1, 20).Select(n => Make("Level" + n, null, typeof(Button))).ToArray();
        else
            BuildLevel();
    }

    // Every level scene holds the same objects; the car starts at (5, 0, 0) heading 90.
    static void BuildLevel()
    {
        // The GamePlay object also carries AD and timer. Its transform is set to the start pose.
        GameObject level = Make("GamePlay", null, typeof(GamePlay), typeof(AD), typeof(timer));
        level.transform.position = new Vector3(5, 0, 0);
        level.transform.eulerAngles = new Vector3(0, 90, 0);
        GamePlay play = level.GetComponent<GamePlay>();
        play.cam_ = new[] { Make("AutoCamera", null, typeof(Camera), typeof(AudioListener), typeof(PlayerCameraATM)),
                            Make("ManualCamera", null, typeof(Camera), typeof(AudioListener), typeof(PlayerCamera)) };
        // The panels get their indices from this order: 0 LevelComplete, 1 LevelFailed, 2
        // LastLevelComplete, 3 PausePanel, 4 TimeUp, 5 HUD, 6 Countdown, 7 Controls.
        string[] panels = { "LevelComplete", "LevelFailed", "LastLevelComplete", "PausePanel", "TimeUp", "HUD", "Countdown", "Controls" };
        play.UI = panels.Select(n => Make(n, null)).ToArray();
        // Four objects share the name score_txt. Since Find skips children of inactive panels, it
        // finds the first one under an end panel that is shown.
        foreach (int i in new[] { 0, 1, 2, 4 }) Make("score_txt", play.UI[i], typeof(Text));
        // The Health image sits under SP_Health_bttn inside the HUD, two levels down.
        Make("Health", Make("SP_Health_bttn", play.UI[5]), typeof(Image));
        Make("P_txt", play.UI[5], typeof(Text));
        Make("CAM", play.UI[5], typeof(Text));
        Make("Count", play.UI[6], typeof(Text));
        Make("CollisionSprite", null, typeof(Image));
        // All three zones start inactive, so none can be found or entered until a script activates
        // one.
        Vector3[] zones = { new Vector3(0, 0, 30), new Vector3(30, 0, 30), new Vector3(30, 0, 60) };
        play.parkingArea = new GameObject[zones.Length];
        for (int i = 0; i < zones.Length; i++)
        {
            play.parkingArea[i] = Make("Parking" + (i + 1), null, typeof(ParkingTrigger), typeof(Collider));
            play.parkingArea[i].transform.position = zones[i];
            play.parkingArea[i].SetActive(false);
        }
        // Two cars are built; which one is PlayerCar is left to the scripts.
        play.Players = new[] { Make("Car1", null, typeof(Rigidbody), typeof(Collider)), Make("Car2", null, typeof(Rigidbody), typeof(Collider)) };
        play.arrow = Make("Arrow", null);
        play.arrow.transform.position = new Vector3(5, 2, 0);
        play.shadow = Make("Shadow", null);
        play.D_obj = new[] { Make("D_obj1", null), Make("D_obj2", null) };
    }
}
