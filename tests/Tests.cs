/*
 * Checks the scene that Program builds. The static constructor builds the scene once, and Face
 * lays out an 84-point face whose measured points follow its arguments. The tests frame faces
 * through Program.Frame or FaceType.Run, click start-recommend, and check the console text that
 * Logged captures along with the camera and glasses state. The framing tests start from
 * FaceType.Instance.RecommondAgain(), which the rescan test shows turning the camera on and hiding
 * the glasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using OpenCVCompact;
using DevelopEngine;
using DordeRix;
using Xunit;

// One class, so the tests run one at a time: the singletons, the click event and the console are shared.
public class Tests
{
    /// <summary>
    /// Runs once, so every test shares one camera, one glasses object and one FaceType.
    /// </summary>
    static Tests()
    {
        Program.BuildScene();
    }

    /// <summary>
    /// Console.Out is restored in finally, so a throwing action does not leave output redirected;
    /// because Debug.Log writes to the console here, MessageManager's reports end up in the
    /// returned text.
    /// </summary>
    static string Logged(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // The landmarks that ScanFace measures: temple width a, cheek width b, jaw width c, chin length and chin angle.
    static List<Vector2> Face(float a, float b, float c, float chin, float angle)
    {
        // Every other point sits at (200, 250); the a, b and c pairs lie on rows 100, 200 and 300
        // around x = 200, and point 19 sits chin above row 300.
        List<Vector2> p = Enumerable.Repeat(new Vector2(200, 250), 84).ToList();
        p[33] = new Vector2(200 - a / 2, 100);
        p[42] = new Vector2(200 + a / 2, 100);
        p[3] = new Vector2(200 - b / 2, 200);
        p[29] = new Vector2(200 + b / 2, 200);
        p[8] = new Vector2(200 - c / 2, 300);
        p[25] = new Vector2(200 + c / 2, 300);
        p[19] = new Vector2(200, 300 - chin);
        // Points 10 and 22 sit 40 below point 16 and half to each side, so they make the given
        // angle at 16: for 120, half = 40·tan 60° ≈ 69.28.
        float half = 40 * (float)Math.Tan(angle / 2 * Math.PI / 180);
        p[16] = new Vector2(200, 400);
        p[10] = new Vector2(200 + half, 440);
        p[22] = new Vector2(200 - half, 440);
        return p;
    }

    static List<Point> Landmarks(List<Vector2> points)
    {
        return points.Select(v => new Point(v.x, v.y)).ToList();
    }

    /// <summary>
    /// With these values, ScanFace scores the face as type 3 in the last theory.
    /// </summary>
    static readonly List<Point> oval = Landmarks(Face(100, 120, 110, 110, 130));

    [Theory]
    [InlineData(1125, 2436, 0, 104.04341f, 0, -104.04341f)]
    [InlineData(2436, 1125, 225.28f, 107.52f, -225.28f, 0)]
    [InlineData(1080, 1920, 0, 0, 0, 0)]
    public void PanelInsetsForIphoneX(int width, int height, float minX, float minY, float maxX, float maxY)
    {
        // Screen is static, so each case sets its own size before building a fresh panel.
        Screen.SetResolution(width, height, true);
        RectTransform panel = Program.BuildPanel();
        Assert.Equal(minX, panel.offsetMin.x, 0.01f);
        Assert.Equal(minY, panel.offsetMin.y, 0.01f);
        Assert.Equal(maxX, panel.offsetMax.x, 0.01f);
        Assert.Equal(maxY, panel.offsetMax.y, 0.01f);
    }

    [Fact]
    public void DelayToInvokeWaitsThenRuns()
    {
        bool ran = false;
        // The first MoveNext yields the delay without running the action; the second runs it and
        // ends the routine.
        IEnumerator routine = DelayToInvoke.DelayToInvokeDo(() => ran = true, 2f);
        Assert.True(routine.MoveNext());
        Assert.Equal(2f, ((WaitForSeconds)routine.Current).seconds);
        Assert.False(ran);
        Assert.False(routine.MoveNext());
        Assert.True(ran);
    }

    [Fact]
    public void FileToolCreatesReplacesAndChecks()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string file = Path.Combine(folder, "data.bin");
        Assert.False(FileTool.CheckFilePath(file));
        FileTool.CreatFile(file, new byte[] { 1, 2, 3 });
        // The second write replaces the file rather than appending to it.
        FileTool.CreatFile(file, new byte[] { 4 });
        Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(file));
        Assert.True(FileTool.CheckFilePath(file));
        Assert.False(FileTool.CheckFilePath(""));
        Assert.True(FileTool.CheckDirectoryPath(folder));
        Assert.False(FileTool.CheckDirectoryPath(Path.Combine(folder, "none")));
        Assert.False(FileTool.CheckDirectoryPath(""));
    }

    [Fact]
    public void GuidesReportWhetherTheFaceIsAligned()
    {
        FaceType.Instance.RecommondAgain();
        Assert.Contains("OnLoseFace True", Logged(() => Program.Frame(oval)));

        Transform far = new GameObject("far").transform;
        far.position = new Vector3(0.3f, 0, 0.5f);
        // A face 0.3 to the side with a 170 by 340 rect is reported as not aligned, as is an empty
        // frame.
        Assert.Contains("OnLoseFace False", Logged(() => FaceType.Instance.Run(oval, far, new int[] { 0, 0, 170, 340 }, true)));
        Assert.Contains("OnLoseFace False", Logged(() => Program.Frame(new List<Point>())));
    }

    [Fact]
    public void ClickRecommendsTheFaceTypeWhenAligned()
    {
        FaceType.Instance.RecommondAgain();
        Program.Frame(new List<Point>());
        // With no face in the last frame, the click sends nothing and the camera stays on.
        Assert.DoesNotContain("SendFaceTypeId", Logged(MessageManager.Instance.StartRecommendClick));
        Assert.True(Program.arCamera.enabled);

        Program.Frame(oval);
        Assert.Contains("SendFaceTypeId 3 鹅蛋脸", Logged(MessageManager.Instance.StartRecommendClick));
        Assert.False(Program.arCamera.enabled);
    }

    [Fact]
    public void RescanRestartsTheCameraAndTakesOffTheGlasses()
    {
        FaceType.Instance.RecommondAgain();
        Program.glasses.SetActive(true);
        // With 83 points, one fewer than Face makes, the click leaves the camera running and takes
        // off the glasses.
        Program.Frame(oval.Take(83).ToList());
        MessageManager.Instance.StartRecommendClick();
        Assert.True(Program.arCamera.enabled);
        Assert.False(Program.glasses.activeSelf);

        Program.Frame(oval);
        MessageManager.Instance.StartRecommendClick();
        Program.glasses.SetActive(true);
        // After a recommendation has paused the camera, this turns the camera back on and hides
        // the re-shown glasses.
        FaceType.Instance.RecommondAgain();
        Assert.True(Program.arCamera.enabled);
        Assert.False(Program.glasses.activeSelf);

        Program.Frame(oval);
        Assert.Contains("SendFaceTypeId 3", Logged(MessageManager.Instance.StartRecommendClick));
    }

    [Theory]
    [InlineData(95, 120, 108, 100, 120, 0)]   // 2213 圆脸
    [InlineData(130, 120, 110, 120, 110, 1)]  // 1121 长形脸
    [InlineData(95, 120, 108, 100, 130, 2)]   // 2212 方形脸
    [InlineData(100, 120, 110, 110, 130, 3)]  // 2222 鹅蛋脸
    [InlineData(120, 120, 110, 110, 120, 0)]  // a = b > c: 2223 圆脸, not 1223 方形脸
    [InlineData(115, 100, 120, 50, 130, -1)]  // 3222 is in no list
    public void ScanFaceScoresTheShape(float a, float b, float c, float chin, float angle, int expected)
    {
        // The result is 0 to 3 for the four named shapes, or -1 when the measurements match none.
        Assert.Equal(expected, FaceType.Instance.ScanFace(Face(a, b, c, chin, angle)));
    }
}
