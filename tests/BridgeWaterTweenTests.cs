/*
 * Checks the level's bridge halves, suspension bridge and water, and the tween test scripts, by
 * reading transforms, renderers, object activity and captured log text. Bridge and water tests
 * load the level with ToLevel and send host commands through Run: hits between named objects,
 * waits in seconds and key presses. The tween tests instead call EngineLoop.Reset, build their
 * objects by hand and step time with EngineLoop.Run or Frame.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level's bridges and water and the tween test scripts on their objects.</summary>
public class BridgeWaterTweenTests : GameTest
{
    /// <summary>
    /// DeltaAngle from 0 folds the z angle into -180..180, so a half tilted to 350 degrees reads as
    /// -10.
    /// </summary>
    static float Z(string name) => Mathf.DeltaAngle(0f, GameObject.Find(name).transform.eulerAngles.z);

    /// <summary>
    /// The halves mirror each other within a degree: for right = 92 the right half must sit in
    /// 91..93 and the left in -93..-91.
    /// </summary>
    static void Halves(float right)
    {
        Assert.InRange(Z("RightBridgeHalf"), right - 1f, right + 1f);
        Assert.InRange(Z("LeftBridgeHalf"), -right - 1f, -right + 1f);
    }

    /// <summary>
    /// The finally restores the previous error writer even when run throws, so later output still
    /// reaches it.
    /// </summary>
    static string Logs(Action run)
    {
        TextWriter err = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { run(); }
        finally { Console.SetError(err); }
        return log.ToString();
    }

    [Fact]
    public void TheCarSwingsTheBridgeHalvesUntilTheEndTurnsThemBackAndShowsTheSuspensionBridge()
    {
        ToLevel();
        Run("hit BridgeStart Car1(Clone)", "wait 1.98");
        Halves(92f);
        Run("wait 2");
        Halves(0f);
        Run("wait 1.5");
        // 1.5 s later the halves swing again, the right one between 60 and 75 degrees. The end
        // trigger's move is measured from this reading: 46 degrees less after 0.98 s, then back to
        // 0.
        float right = Z("RightBridgeHalf");
        Assert.InRange(right, 60f, 75f);
        Run("hit BridgeEnd Car1(Clone)", "wait 0.98");
        Halves(right - 46f);
        Run("wait 1");
        Halves(0f);
        Assert.False(Active("BridgeStart") || Active("BridgeEnd"));

        Run("hit SuspensionBridge BridgeTrigger");
        Assert.True(Active("BridgeSegment5"));
    }

    [Fact]
    public void OtherLayersLeaveTheBridgesAloneAndTheSegmentsShowOnlyOnce()
    {
        ToLevel();
        // Hits from Ground, Rocks and the car, which are not the colliders that trigger the first
        // test, must leave the halves at 0, both triggers active and the segments hidden.
        Run("hit BridgeStart Ground", "hit BridgeEnd Rocks", "hit SuspensionBridge Car1(Clone)", "wait 1");
        Halves(0f);
        Assert.True(Active("BridgeStart") && Active("BridgeEnd"));
        Assert.False(Active("BridgeSegments"));

        Run("hit SuspensionBridge BridgeTrigger");
        // Hiding the segments between two trigger hits shows that the second hit doesn't bring
        // them back.
        GameObject.Find("BridgeSegments").SetActive(false);
        Run("hit SuspensionBridge BridgeTrigger");
        Assert.False(Active("BridgeSegments"));
    }

    [Fact]
    public void TheWaterSitsAroundTheCarAndScrollsOnlyWhileVisible()
    {
        ToLevel();
        var water = Get<WaterSurface>("WaterFront");
        Renderer front = water.frontSurfaceRenderer, back = water.backSurfaceRenderer;
        Assert.Equal(("Water", 1, "Car", -1), (front.sortingLayerName, front.sortingOrder, back.sortingLayerName, back.sortingOrder));
        // Vertex x values are rounded to 3 places; the expected arrays put the front and back
        // quads 0.01 apart in opposite directions.
        float[] X(Renderer r) => r.GetComponent<MeshFilter>().mesh.vertices.Select(v => (float)Math.Round(v.x, 3)).ToArray();
        Assert.Equal(new[] { -0.5f, 0.49f, -0.5f, 0.51f }, X(front));
        Assert.Equal(new[] { -0.51f, 0.5f, -0.49f, 0.5f }, X(back));

        water.scrollSpeed2 = 0.3f;
        Run("wait 1");
        Assert.Equal(Vector2.zero, front.material.mainTextureOffset);
        water.gameObject.SendMessage("OnBecameVisible");
        Run("wait 1");
        Vector2 at = front.material.mainTextureOffset;
        // After one visible second, x lies within 0.01 below 0.3 × Time.time and y within 0.01
        // above -0.1 × Time.time.
        Assert.InRange(at.x, 0.3f * Time.time - 0.01f, 0.3f * Time.time);
        Assert.InRange(at.y, -0.1f * Time.time, -0.1f * Time.time + 0.01f);
        Assert.Equal(at, back.material.mainTextureOffset);
        water.gameObject.SendMessage("OnBecameInvisible");
        Run("wait 1");
        Assert.Equal(at, front.material.mainTextureOffset);
    }

    [Fact]
    public void TweenTestScriptsScaleAndLightInSequenceMoveAndLogEachColourStep()
    {
        EngineLoop.Reset();
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        var light = new GameObject("Light", typeof(Light)).GetComponent<Light>();
        var t243 = new GameObject("Testing243", typeof(Testing243)).GetComponent<Testing243>();
        (t243.cube1, t243.light) = (cube, light);
        GameObject mover = new GameObject("Testing246", typeof(Testing246), typeof(TestingColorTweening));

        // Run durations add up: 0.1 s gives x scale 3 and range 12, 0.3 s in all gives y scale 5.6
        // and range 8, and 2 s in all puts the mover at x 5.
        string log = Logs(() => EngineLoop.Run(0.1f));
        Assert.Equal((3f, 12f), (cube.transform.localScale.x, light.range));
        log += Logs(() => EngineLoop.Run(0.2f));
        Assert.Equal((5.6f, 8f), (cube.transform.localScale.y, light.range));
        log += Logs(() => EngineLoop.Run(1.7f));
        Assert.Equal(5f, mover.transform.position.x, 3);
        string[] lines = log.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(60, lines.Length);
        Assert.Equal("update:RGBA(0.983, 0.017, 0.000, 1.000) obj:2", lines[0]);
        Assert.Equal("update:RGBA(0.000, 1.000, 0.000, 1.000) obj:2", lines[59]);
    }

    [Fact]
    public void TweensAreFoundByIdHeldPausedAndResumedByKeysOrAfterFiveUnscaledSeconds()
    {
        EngineLoop.Reset();
        var descr = new GameObject("TestingDescr", typeof(TestingDescr)).GetComponent<TestingDescr>();
        descr.go = new GameObject("Go");
        GameObject issue = new GameObject("TestingIssue", typeof(TestingIssue));
        var issue2 = new GameObject("TestingIssue2", typeof(TestingIssue2)).GetComponent<TestingIssue2>();
        (issue2.go, issue2.go2) = (new GameObject("Go1"), new GameObject("Go2"));
        EngineLoop.Frame();
        Assert.Equal(50f, issue2.go.transform.position.z);

        string log = Logs(() => { descr.startTween(); EngineLoop.Run(0.5f); descr.checkTweenDescr(); });
        // The first captured line is "tweenId:" followed by the id, which the description line
        // must then show.
        int id = int.Parse(log.Split('\n')[0].Substring("tweenId:".Length));
        Assert.Contains($"descr:LTDescr id:{id} target:Go passed:0.5/1s", log);
        Assert.EndsWith("isTweening:True\n", log.Replace("\r", ""));
        Run("key Escape", "wait 0.5");
        Assert.Equal(Vector3.zero, issue.transform.position);
        Run("key A", "wait 1");
        Assert.InRange(issue.transform.position.x, 50f, 60f);
        Assert.Contains("isTweening:False", Logs(descr.checkTweenDescr));

        // At half time scale Go1 holds at z 50 until the log reports resuming during the next 3.5
        // s, which leaves it between 51 and 53.
        Time.timeScale = 0.5f;
        Assert.Equal(50f, issue2.go.transform.position.z);
        Assert.NotEqual(Vector3.one, issue2.go2.transform.localScale);
        Assert.Contains("resuming", Logs(() => EngineLoop.Run(3.5f)));
        Assert.InRange(issue2.go.transform.position.z, 51f, 53f);
        Time.timeScale = 1f;
        Run("key D", "wait 2");
        Assert.Equal(Vector3.zero, issue.transform.position);
    }

    [Fact]
    public void TwentyTweensFitTheRoomAndMoveTheirCubesThoughTheTimeScaleIsZero()
    {
        EngineLoop.Reset();
        new GameObject("TestingMaxTweens", typeof(TestingMaxTweens));
        string log = Logs(() => EngineLoop.Run(2.45f));
        Assert.Equal(0f, Time.timeScale);
        // Split yields one piece more than there are matches, hence the minus one.
        Assert.Equal(20, log.Split("finishes Time:0").Length - 1);
        Assert.Equal(100f, GameObject.Find("Cube").transform.position.x);
    }
}
