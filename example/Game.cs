// The console host: it does the engine's part on the stand-in of stubs/. It builds the scenes that
// the scripts load, with the fields a scene would set in its inspector, runs frames and passes the
// player's typed input (taps, drags, button presses) to the scripts. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static state shared by the scene builders, Do and Report: the builders fill the fields when
/// Engine loads their scene, and Report reads only the fields of the active scene, so after a scene
/// change the other scene's fields still point at unloaded objects.
/// </summary>
public static class Game
{
    // The objects that the report reads, set when their scene is built.
    private static Slider loadBar;
    private static Text loadingText;
    private static AudioSource music;
    private static NavMeshAgent player;
    private static Transform handTarget;
    private static NavMeshAgent[] visitors;
    private static Camera mainCamera;
    private static GameObject drawPanel, newPicture, menuPanel;
    private static ProectionDraw draw;
    private static ColorPick[] swatches;

    /// <summary>The event system keeps one pointer and updates it for each event.</summary>
    private static PointerEventData pointer;

    /// <summary>
    /// Order matters: pointer must exist before any pointer command, and Launch builds scene 2 at
    /// once by calling BuildLoading, so its objects exist before the first frame, while their
    /// scripts' Start runs only when a frame is run.
    /// </summary>
    public static void Start()
    {
        pointer = new PointerEventData();
        Screen.SetResolution(800, 600, false);
        // Build index 2 maps to BuildLoading and 3 to BuildPark; any other index loads as an empty
        // scene, which Report prints as empty.
        Engine.Launch(new Dictionary<int, Action> { [2] = BuildLoading, [3] = BuildPark }, 2);
    }

    /// <summary>
    /// The parent is set before localPosition, and the parent setter keeps the local position, so
    /// position is relative to the parent: handTarget at (0, 1.2, 0.4) under Player at (20, 0, 50)
    /// lies at (20, 1.2, 50.4) while the player is unrotated.
    /// </summary>
    private static GameObject Make(string name, Vector3 position, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Passing typeof(RectTransform) gives the object a RectTransform, which rectTransform and
    /// Report's GetComponent&lt;RectTransform&gt; need; UI objects start at the origin.
    /// </summary>
    private static T UI<T>(string name, Transform parent = null) where T : Component, new() =>
        Make(name, default, parent, typeof(RectTransform)).AddComponent<T>();

    /// <summary>
    /// Any OnEnable of LoadGameScene runs inside AddComponent, before the fields below are set;
    /// Start runs on the next frame and sees them all.
    /// </summary>
    private static void BuildLoading()
    {
        loadingText = UI<Text>("LoadingText");
        loadBar = UI<Slider>("LoadBar");
        // Slider values are clamped to 0..maxValue, so this widens the bar's range from the
        // default 0..1 to 0..100.
        loadBar.maxValue = 100;
        music = Make("Music", default).AddComponent<AudioSource>();
        var loader = Make("Loader", default);
        var load = loader.AddComponent<LoadGameScene>();
        load.loadingText = loadingText;
        load.loadBar = loadBar;
        load.animSpeed = 0.005f;
        // Report prints the name of whatever clip the Music source plays, so this name shows there
        // if a script plays this clip on it.
        load.clip = new AudioClip { name = "music" };
        load.checkConnection = UI<Image>("CheckConnection");
        loader.AddComponent<UIResizer>();
        Make("AdsManager", default).AddComponent<AdsManager>();
    }

    private static void BuildPark()
    {
        // The box is 80 by 1 by 100 about (20, -0.5, 50): x from -20 to 60, y from -1 to 0, z from
        // 0 to 100, so its top face is the ground at y = 0 where Player stands.
        var terrain = Make("Terrain", new Vector3(20, -0.5f, 50));
        terrain.AddComponent<BoxCollider>().size = new Vector3(80, 1, 100);
        terrain.AddComponent<TerrainTouch>();

        var body = Make("Player", new Vector3(20, 0, 50));
        player = body.AddComponent<NavMeshAgent>();
        body.AddComponent<Animator>();
        var controller = body.AddComponent<PlayerController>();
        handTarget = Make("handTarget", new Vector3(0, 1.2f, 0.4f), body.transform).transform;

        // The easel comes before the panels, so MenuController hides them before their scripts start.
        var easel = Make("Easel", new Vector3(10, 0, 50));
        easel.AddComponent<MenuController>();
        // picPlane lies at (10, 1.5, 50) in the world, and its box spans x 9.9..10.1, y 0.9..2.1
        // and z 49.2..50.8.
        var picPlane = Make("picPlane", new Vector3(0, 1.5f, 0), easel.transform);
        picPlane.AddComponent<BoxCollider>().size = new Vector3(0.2f, 1.2f, 1.6f);
        picPlane.AddComponent<OnPic>();

        // Looks along -x at the player, so the player at the easel lies at yaw 270.
        var eye = Make("Main Camera", new Vector3(40, 8, 50));
        mainCamera = eye.AddComponent<Camera>();
        eye.AddComponent<CameraLook>().target = body.transform;

        // Engine.Frame starts behaviours in the order their objects were created, which is what
        // the easel's place ahead of these panels relies on.
        drawPanel = UI<Image>("DrawPanel").gameObject;
        var mask = UI<Image>("Mask", drawPanel.transform);
        mask.rectTransform.sizeDelta = new Vector2(400, 300);
        mask.rectTransform.anchoredPosition = new Vector2(450, 0);
        var picture = UI<Image>("DrawCanvas", mask.transform);
        // The texture matches the mask's 400 by 300 size and is filled white, because a new
        // texture holds (0, 0, 0, 0), which Report would count as painted; this way the count
        // starts at 0.
        var texture = new Texture2D(400, 300, TextureFormat.ARGB32, false);
        texture.SetPixels(Enumerable.Repeat(Color.white, 400 * 300).ToArray());
        picture.mainTexture = texture;
        // As with the loader, these fields are set after AddComponent and before the first frame
        // runs Start.
        draw = picture.gameObject.AddComponent<ProectionDraw>();
        draw._canvas = picture;
        draw.mask = mask;
        draw.r = 10;
        draw.brushColor = new Color(0, 0, 0, 1);
        draw._pController = controller;
        // Each swatch sits inside its frame.
        swatches = new[] { ("Black", new Color(0, 0, 0, 1)), ("Red", Color.red), ("Blue", new Color(0, 0, 1, 1)), ("White", Color.white) }.Select(s =>
        {
            // The inner UI call builds the frame first, so the Red swatch, for example, is a child
            // of RedFrame under DrawPanel; Report reads the frame's Image through
            // transform.parent, while "click Red" finds the swatch itself by name.
            var swatch = UI<Image>(s.Item1, UI<Image>(s.Item1 + "Frame", drawPanel.transform).transform).gameObject.AddComponent<ColorPick>();
            swatch.color = s.Item2;
            return swatch;
        }).ToArray();
        newPicture = UI<Image>("NewPicture").gameObject;
        menuPanel = UI<Image>("MenuPanel").gameObject;

        // Visitors are named from their index, Visitor1 at (8.5, 0, 40.5) and Visitor2 at (20.5,
        // 0, 70.5); only their agents are kept, for the positions Report prints.
        visitors = new[] { new Vector3(8.5f, 0, 40.5f), new Vector3(20.5f, 0, 70.5f) }.Select((at, i) =>
        {
            var visitor = Make("Visitor" + (i + 1), at);
            var agent = visitor.AddComponent<NavMeshAgent>();
            visitor.AddComponent<Animator>();
            visitor.AddComponent<AI_Controller>();
            return agent;
        }).ToArray();
    }

    /// <summary>Runs one typed command and reports what it changed.</summary>
    public static void Do(string line)
    {
        // Words are split on spaces with empties dropped, so extra spaces are harmless and a blank
        // line does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Numbers parse with the invariant culture, so 0.5 reads the same on any locale; a missing
        // word throws IndexOutOfRangeException and a bad number FormatException, both caught
        // below.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "frames":
                    // The count is truncated, so "frames 2.7" runs two frames, and zero or a
                    // negative count runs none, though Report still prints.
                    for (int i = (int)Number(1); i > 0; i--) Engine.Frame();
                    break;
                case "click": case "enter": case "drag": case "exit":
                    // exit reuses the last pointer position and needs only the object's name; the
                    // other three take x and y after the name.
                    Point(words[0], words[1], words[0] == "exit" ? pointer.position : new Vector2(Number(2), Number(3)));
                    break;
                case "press":
                    Press(words[1], words.Skip(2).ToArray());
                    break;
                case "load":
                    // This only sets the pending scene: the switch happens at the end of the next
                    // frame, so the report right after load still shows the old scene.
                    SceneManager.LoadScene((int)Number(1));
                    break;
                case "resize":
                    // Only the screen size changes here; UIResizer raises its event on its next
                    // Update, so nothing reacts before a frame is run.
                    Screen.SetResolution((int)Number(1), (int)Number(2), false);
                    break;
                // An unknown command, like an unreadable one, returns without a report.
                default:
                    Console.WriteLine($"unknown command: {words[0]}");
                    return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine($"cannot read: {line}");
            return;
        }
        Report();
    }

    /// <summary>A pointer event whose raycast object is the active object of that name, handed to its behaviours' handlers.</summary>
    private static void Point(string kind, string name, Vector2 at)
    {
        var target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine($"no active object {name}");
            return;
        }
        pointer.position = at;
        pointer.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = at };
        foreach (var handler in target.GetComponents<object>())
        {
            try
            {
                if (kind == "click" && handler is IPointerClickHandler click) click.OnPointerClick(pointer);
                if (kind == "enter" && handler is IPointerEnterHandler enter) enter.OnPointerEnter(pointer);
                if (kind == "drag" && handler is IDragHandler drag) drag.OnDrag(pointer);
                if (kind == "exit" && handler is IPointerExitHandler exit) exit.OnPointerExit(pointer);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A button or slider of the UI: the public method of that name on the active behaviour that has it.</summary>
    private static void Press(string method, string[] values)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            var m = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (m == null) continue;
            var args = m.GetParameters().Zip(values, (p, v) => Convert.ChangeType(v, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try
            {
                m.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                // The method's own exception is unwrapped and logged, and the search still ends at
                // this behaviour.
                Debug.LogException(e.InnerException);
            }
            return;
        }
        Console.WriteLine($"no active behaviour has {method}");
    }

    private static void Report()
    {
        // The index is that of the scene last loaded, so a pending load does not show until a
        // frame has run.
        int scene = SceneManager.GetActiveScene().buildIndex;
        if (scene == 2)
        {
            var bar = loadBar.GetComponent<RectTransform>();
            Console.WriteLine($"scene 2: bar {loadBar.value} size {bar.sizeDelta} at {bar.anchoredPosition}; text scale {loadingText.rectTransform.localScale.x:F3}; "
                + (music.isPlaying ? $"playing {music.clip.name}" : "silent"));
        }
        else if (scene == 3)
        {
            var animator = player.GetComponent<Animator>();
            string shown = string.Join(" ", new[] { drawPanel, newPicture, menuPanel }.Where(p => p.activeSelf).Select(p => p.name));
            // GetPixels returns a copy; any pixel that is not exactly white counts as painted, so
            // the white fill made in BuildPark counts 0.
            int painted = ((Texture2D)draw._canvas.mainTexture).GetPixels().Count(c => !c.Equals(Color.white));
            // destination reads as the current position when the agent has no target, and an
            // animator float that was never set reads 0.
            Console.WriteLine($"scene 3: player {player.transform.position} -> {player.destination} speed {animator.GetFloat("speed"):F2}");
            Console.WriteLine($"  visitors {string.Join(" ", visitors.Select(v => v.transform.position))}");
            Console.WriteLine($"  camera yaw {mainCamera.transform.eulerAngles.y:F1} fov {mainCamera.fieldOfView:F2}; shown: {(shown == "" ? "none" : shown)}");
            Console.WriteLine($"  goToDraw {PlayerController.goToDraw} drawProcess {PlayerController.drawProcess}; brush {draw.brushColor} r {draw.r}; canvas {painted} pixels painted");
            // Only exact red, grey and white are told apart; any other frame colour prints as
            // white.
            string Frame(Color c) => c.Equals(Color.red) ? "red" : c.Equals(Color.grey) ? "grey" : "white";
            Console.WriteLine($"  frames {string.Join(" ", swatches.Select(s => s.gameObject.name + " " + Frame(s.transform.parent.GetComponent<Image>().color)))}");
            // Weight and position are whatever a script last set on the Animator, zero until then.
            Console.WriteLine($"  hand target {handTarget.position}; IK weight {animator.GetIKPositionWeight(AvatarIKGoal.RightHand)} at {animator.GetIKPosition(AvatarIKGoal.RightHand)}");
        }
        else
        {
            // Any index other than 2 or 3, as after "load 5", builds no objects.
            Console.WriteLine($"scene {scene}: empty");
        }
    }
}
