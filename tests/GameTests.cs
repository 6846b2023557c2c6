/*
 * Drives the game end to end through xunit facts. Each test relaunches the program with Launch,
 * which blanks every static field of every MonoBehaviour type in the scripts' assembly and then
 * calls Game.Start. The game is then advanced with text commands passed to Game.Do, such as
 * frames, click, press, enter, drag, exit, resize and load. The helpers build on one another:
 * ToPark launches and runs until build index 3 is active, and StartPainting goes on from there to
 * the easel. Assertions read script fields directly, such as MenuController._player or
 * PlayerController.drawProcess, so every read has to follow a Launch.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every fact calls Launch, directly or through ToPark or StartPainting, so no test relies on the
/// scene another one left behind.
/// </summary>
public class GameTests
{
    /// <summary>A new launch of the program: the scripts' static fields start afresh, as in a new process.</summary>
    private static void Launch(bool firstLaunch = true)
    {
        // Only types assignable to MonoBehaviour are reset, so static fields of other types in the
        // assembly keep their values. SetValue with null gives value-type fields their default.
        foreach (var type in typeof(MenuController).Assembly.GetTypes().Where(typeof(MonoBehaviour).IsAssignableFrom))
        {
            // Private and internal statics are included, such as the _player and panel fields that
            // the tests read.
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                field.SetValue(null, null);
        }
        // The one static field whose initializer is not a default value; a type initializer does not run twice.
        ColorPick.colors = new System.Collections.Generic.List<Image>();
        // A later launch keeps saved preferences, so a StartsCount preset before Launch(false)
        // survives it.
        if (firstLaunch) PlayerPrefs.DeleteAll();
        // Started after the reset, so the scripts begin from the blanked fields.
        Game.Start();
    }

    /// <summary>
    /// 3 is the park and 1 is the main menu, as the tests assert.
    /// </summary>
    private static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Frames(60) sends the command "frames 60".
    /// </summary>
    private static void Frames(int count) => Game.Do($"frames {count}");

    private static void RunUntilScene(int index)
    {
        // At most 200 batches of 60 frames, which is 12000 frames, stopping early once the scene
        // matches. The assert then fails instead of looping forever.
        for (int i = 0; i < 200 && Scene != index; i++) Frames(60);
        Assert.Equal(index, Scene);
    }

    /// <summary>
    /// Read afresh on each use, so after a scene reload it returns whatever the menu controller
    /// holds at that moment.
    /// </summary>
    private static PlayerController Player => MenuController._player;

    private static void ToPark()
    {
        Launch();
        RunUntilScene(3);
        Frames(1);
    }

    /// <summary>Walks next to the easel, then starts a painting and waits until the camera has zoomed in.</summary>
    private static void StartPainting()
    {
        ToPark();
        // Screen point (400, 354) walks the player to the easel spot, about (11, 0, 50). The 200
        // frames cover the walk, and the 420 frames after NewPic cover the turn and the zoom to a
        // field of view of 30.
        Game.Do("click Terrain 400 354");
        Frames(200);
        Game.Do("press NewPic");
        Frames(420);
    }

    /// <summary>
    /// Fetched on each use, so pixel reads see the painting as it stands now.
    /// </summary>
    private static Texture2D Canvas => (Texture2D)GameObject.Find("DrawCanvas").GetComponent<Image>().mainTexture;

    private static Color Brush => GameObject.Find("DrawCanvas").GetComponent<ProectionDraw>().brushColor;

    [Fact]
    public void LoadingScreenPlaysMusicFillsTheBarAndLoadsThePark()
    {
        Launch();
        Frames(1);
        var music = GameObject.Find("Music").GetComponent<AudioSource>();
        var bar = GameObject.Find("LoadBar").GetComponent<Slider>();
        Assert.True(music.isPlaying);
        Assert.Equal("music", music.clip.name);
        RunUntilScene(3);
        // Starting from cleared preferences, the first launch leaves StartsCount at 1.
        Assert.Equal(100, bar.value);
        Assert.Equal(1, PlayerPrefs.GetInt("StartsCount"));
    }

    [Fact]
    public void LoadingScreenOnALaterLaunchWaitsAtFiveThenReachesAHundred()
    {
        // Set before Launch(false), which does not clear preferences, so this counts as a second
        // start.
        PlayerPrefs.SetInt("StartsCount", 1);
        Launch(firstLaunch: false);
        Frames(1);
        var bar = GameObject.Find("LoadBar").GetComponent<Slider>();
        Assert.Equal(5, bar.value);
        Frames(298);
        // After 299 frames in all, the bar still waits at 5.
        Assert.Equal(5, bar.value);
        RunUntilScene(3);
        Assert.Equal(100, bar.value);
    }

    [Fact]
    public void LoadingScreenLaysItselfOutAgainWhenTheWindowChanges()
    {
        Launch();
        Frames(1);
        // For 1024 by 768 the expected width 819.2 is 1024 × 0.8, and 96 is 768 / 8.
        Game.Do("resize 1024 768");
        Frames(1);
        var bar = GameObject.Find("LoadBar").GetComponent<RectTransform>();
        Assert.Equal(819.2f, bar.sizeDelta.x, 3);
        Assert.Equal(96, bar.sizeDelta.y);
        Assert.Equal(96, bar.anchoredPosition.y);
    }

    [Fact]
    public void AdsSdkStartsOnceWithTheActivityAndItsObjectOutlivesTheLoad()
    {
        Launch();
        Frames(1);
        // The SDK was handed the stub activity object during the first frame.
        Assert.Same(com.unity3d.player.UnityPlayer.currentActivity, ru.system7a.sdk.MobileAdsSdk.context);
        // Cleared here so that a second start during the load would show up as a non-null context
        // at the end.
        ru.system7a.sdk.MobileAdsSdk.context = null;
        RunUntilScene(3);
        Frames(1);
        // The ads object is still found in the park after the scene load.
        Assert.NotNull(GameObject.Find("AdsManager").GetComponent<AdsManager>());
        Assert.Null(ru.system7a.sdk.MobileAdsSdk.context);
    }

    [Fact]
    public void VisitorsWanderInsideTheirArea()
    {
        ToPark();
        var start = new[] { "Visitor1", "Visitor2" }.Select(n => GameObject.Find(n).transform.position).ToArray();
        Frames(600);
        for (int i = 0; i < 2; i++)
        {
            var visitor = GameObject.Find("Visitor" + (i + 1));
            // The next point and the position both stay within x 4 to 25 and z 32 to 75, and each
            // visitor has moved over 600 frames.
            var point = visitor.GetComponent<AI_Controller>()._nextPoint;
            Assert.InRange(point.x, 4, 25);
            Assert.InRange(point.z, 32, 75);
            Assert.NotEqual(start[i], visitor.transform.position);
            Assert.InRange(visitor.transform.position.x, 4, 25);
            Assert.InRange(visitor.transform.position.z, 32, 75);
        }
    }

    [Fact]
    public void TapOnTheTerrainWalksThePlayerThere()
    {
        ToPark();
        Game.Do("click Terrain 400 354");
        // The destination is checked right after the tap, before any frame has run.
        var target = Player._agent.destination;
        Assert.Equal(0, target.y, 3);
        Assert.Equal(50, target.z, 3);
        Assert.InRange(target.x, 11, 13);
        Frames(200);
        Assert.Equal(0, Vector3.Distance(target, Player._transform.position), 3);
    }

    [Fact]
    public void TapsThatMissTheTerrainOrComeOnTheWayToTheEaselMoveNothing()
    {
        ToPark();
        // Above the horizon, then on the picture in front of the terrain.
        foreach (var tap in new[] { "400 580", "400 388" })
        {
            // Taps at y 580, above the horizon, and at y 388, on the picture, leave the
            // destination at the player's own position.
            Game.Do("click Terrain " + tap);
            Assert.Equal(Player._transform.position, Player._agent.destination);
        }
        Game.Do("press NewPic");
        var easelPoint = Player._agent.destination;
        // Once NewPic has set the easel as the target, a terrain tap does not replace it.
        Game.Do("click Terrain 400 300");
        Assert.Equal(easelPoint, Player._agent.destination);
    }

    [Fact]
    public void CameraFollowsThePlayerWithinItsBand()
    {
        ToPark();
        Game.Do("click Terrain 330 300");
        for (int i = 0; i < 120; i++)
        {
            Frames(1);
            Vector3 way = Player._transform.position - Camera.main.transform.position;
            // Atan2(x, z) measures yaw from +z toward +x, and adding 360 matches eulerAngles:
            // -100° becomes 260.
            float yaw = MathF.Atan2(way.x, way.z) * 180 / MathF.PI + 360;
            Assert.Equal(yaw, Camera.main.transform.eulerAngles.y, 1);
            Assert.InRange(yaw, 250, 280);
        }
    }

    [Fact]
    public void CameraYawIsClampedOnBothSides()
    {
        ToPark();
        // Taps far to the left and far to the right pull the camera past its band, so it stops at
        // 250 and then at 280.
        Game.Do("click Terrain 100 300");
        Frames(400);
        Assert.Equal(250, Camera.main.transform.eulerAngles.y, 2);
        Game.Do("click Terrain 700 300");
        Frames(600);
        Assert.Equal(280, Camera.main.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void PictureShowsTheNewPicturePromptOnlyNearTheEasel()
    {
        ToPark();
        // Tapped from far off, the picture leaves the prompt hidden.
        Game.Do("click picPlane 400 400");
        Assert.False(MenuController._newPicture.activeSelf);
        Game.Do("click Terrain 400 354");
        Frames(200);
        Game.Do("click picPlane 400 400");
        Assert.True(MenuController._newPicture.activeSelf);
    }

    [Fact]
    public void NewPicWalksToTheEaselTurnsAndOpensThePanel()
    {
        StartPainting();
        // Within 0.01 of the easel spot and facing about 270°, with drawing on and the walk flag
        // cleared.
        Assert.Equal(0, Vector3.Distance(new Vector3(11, 0, 50), Player._transform.position), 2);
        Assert.InRange(Player._transform.eulerAngles.y, 267, 273);
        Assert.True(MenuController._drawPanel.activeSelf);
        Assert.True(PlayerController.drawProcess);
        Assert.False(PlayerController.goToDraw);
        Assert.Equal(30, Camera.main.fieldOfView);
    }

    [Fact]
    public void DragPaintsAlongItsPathAndMovesTheHand()
    {
        StartPainting();
        var hand = GameObject.Find("handTarget").transform.localPosition;
        Game.Do("enter DrawCanvas 250 100");
        Game.Do("drag DrawCanvas 330 180");
        // The screen point (x, y) is the canvas pixel (x - 200, y - 50).
        foreach (int step in new[] { 50, 90, 130 })
            Assert.Equal(Brush, Canvas.GetPixels(step, step, 1, 1)[0]);
        // Canvas pixel (130, 50) lies off the diagonal from (50, 50) to (130, 130), so it stays
        // white.
        Assert.Equal(Color.white, Canvas.GetPixels(130, 50, 1, 1)[0]);
        Assert.NotEqual(hand, GameObject.Find("handTarget").transform.localPosition);
        // The right-hand IK weight is 1 while painting and drops to 0 once the painting ends.
        Assert.Equal(1, Player._animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
    }

    [Fact]
    public void StrokesByTheEdgeOrAlongAnAxisPaintTheStampsThatFit()
    {
        StartPainting();
        // From (5, 50), where a stamp would cross the left edge, to (45, 90).
        Game.Do("enter DrawCanvas 205 100");
        Game.Do("drag DrawCanvas 245 140");
        // (35, 80) lies on the line from (5, 50) to (45, 90).
        Assert.Equal(Brush, Canvas.GetPixels(35, 80, 1, 1)[0]);
        // A horizontal stroke to (100, 90), then a vertical one that goes on from its end.
        Game.Do("drag DrawCanvas 300 140");
        Game.Do("drag DrawCanvas 300 200");
        Assert.Equal(Brush, Canvas.GetPixels(70, 90, 1, 1)[0]);
        Assert.Equal(Brush, Canvas.GetPixels(100, 130, 1, 1)[0]);
        // (70, 115) lies between the horizontal and vertical strokes, so it stays white.
        Assert.Equal(Color.white, Canvas.GetPixels(70, 115, 1, 1)[0]);
    }

    [Fact]
    public void SwatchSetsTheBrushColourAndMovesTheRedFrame()
    {
        StartPainting();
        Game.Do("click Blue 0 0");
        Assert.Equal(new Color(0, 0, 1, 1), Brush);
        foreach (var name in new[] { "Black", "Red", "Blue", "White" })
            Assert.Equal(name == "Blue" ? Color.red : Color.grey, GameObject.Find(name + "Frame").GetComponent<Image>().color);
    }

    [Fact]
    public void WhiteBrushPaintsItsWholeStampAndClearWipesTheCanvas()
    {
        StartPainting();
        Game.Do("enter DrawCanvas 250 100");
        Game.Do("drag DrawCanvas 330 180");
        Game.Do("exit DrawCanvas");
        // (61, 59) is painted, and lies in a corner of the white stamp at (70, 50), outside its round brush.
        Assert.Equal(Brush, Canvas.GetPixels(61, 59, 1, 1)[0]);
        Game.Do("click White 0 0");
        Game.Do("enter DrawCanvas 270 100");
        Game.Do("drag DrawCanvas 290 140");
        // The white stroke from (70, 50) to (90, 90) whitens (61, 59) through the square of its
        // stamp.
        Assert.Equal(Color.white, Canvas.GetPixels(61, 59, 1, 1)[0]);
        Assert.Contains(Canvas.GetPixels(), c => !c.Equals(Color.white));
        Game.Do("press Clear");
        // After Clear, every pixel is white again.
        Assert.All(Canvas.GetPixels(), c => Assert.Equal(Color.white, c));
    }

    [Fact]
    public void ReadyButtonEndsThePainting()
    {
        StartPainting();
        Game.Do("press ReadyButton");
        Frames(130);
        Assert.False(MenuController._drawPanel.activeSelf);
        Assert.False(PlayerController.drawProcess);
        Assert.Equal(0, Player._animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Assert.Equal(60, Camera.main.fieldOfView);
        // Ended while the camera still zooms in, a painting zooms back out all the same.
        Game.Do("press NewPic");
        // 30 frames is far short of the 420 the zoom-in needs, so the painting ends mid-zoom.
        Frames(30);
        Game.Do("press ReadyButton");
        Frames(130);
        Assert.Equal(60, Camera.main.fieldOfView);
    }

    [Fact]
    public void MenuOpensClosesAndLeadsToTheMainMenu()
    {
        ToPark();
        Game.Do("press MenuEnabler");
        Assert.True(MenuController._menuPanel.activeSelf);
        Game.Do("press MenuEnabler");
        Assert.False(MenuController._menuPanel.activeSelf);
        Game.Do("press MenuEnabler");
        // Back closes the menu just as MenuEnabler does.
        Game.Do("press Back");
        Assert.False(MenuController._menuPanel.activeSelf);
        Game.Do("press MainMenu");
        Frames(1);
        Assert.Equal(1, Scene);
    }

    /// <summary>Leaves for the main menu while painting, then while walking back to the easel during the zoom-out.</summary>
    [Fact]
    public void ParkLoadedAgainFromTheMainMenuStartsAfresh()
    {
        // Goes to the main menu, then loads the park again and gives it two frames.
        void BackToThePark()
        {
            Game.Do("press MainMenu");
            Frames(1);
            Game.Do("load 3");
            Frames(2);
        }
        StartPainting();
        BackToThePark();
        // Leaving mid-painting leaves no raised hand in the reloaded park.
        Assert.Equal(0, Player._animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Game.Do("click Terrain 400 354");
        Frames(200);
        Game.Do("press NewPic");
        Frames(420);
        Game.Do("press ReadyButton");
        // After Ready, tapping the terrain starts a walk away from the easel, and NewPic then
        // heads back during the zoom-out.
        Game.Do("click Terrain 400 200");
        Frames(10);
        Game.Do("press NewPic");
        Frames(5);
        BackToThePark();
        Game.Do("click Terrain 400 354");
        Frames(200);
        // The player reaches the easel again, so no state left from the previous park blocks the
        // walk.
        Assert.InRange(Player._transform.position.x, 11, 13);
        Game.Do("press NewPic");
        Frames(420);
        Assert.Equal(30, Camera.main.fieldOfView);
        Game.Do("click Red 0 0");
        Game.Do("click Blue 0 0");
        // In the reloaded scene the red frame still moves off Red once Blue is chosen.
        Assert.Equal(Color.grey, GameObject.Find("RedFrame").GetComponent<Image>().color);
    }
}
