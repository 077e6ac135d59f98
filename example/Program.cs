/*
 * Runs one face-tracking frame outside the engine. Main sets the screen size, builds a UI panel
 * and logs the insets it gets, and builds a scene whose camera, glasses and FaceType are
 * registered with the singletons. It then reads landmarks from a text file, hands them to
 * FaceType.Run through Frame and fires the start-recommend click. The static fields hold the scene
 * objects that Frame and the tests reach, so BuildScene must run before Frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using OpenCVCompact;
using DordeRix;

/// <summary>
/// 代替引擎：搭场景，把跟踪器的一帧交给 FaceType.Run，再点击开始推荐
/// </summary>
public static class Program
{
    public static Camera arCamera;
    public static GameObject glasses;
    public static Transform face;

    public static void Main(string[] args)
    {
        // args[0], the landmark file, is always read; only when args[1] and args[2] are both given
        // do they set the width and height.
        if (args.Length > 2)
        {
            Screen.SetResolution(int.Parse(args[1]), int.Parse(args[2]), true);
        }
        else
        {
            Screen.SetResolution(1125, 2436, true);
        }
        // The panel is built only after the resolution is set, since the insets it gets vary with
        // the screen size.
        RectTransform panel = BuildPanel();
        System.Console.WriteLine("panel offsetMin " + panel.offsetMin + " offsetMax " + panel.offsetMax);
        BuildScene();

        List<Point> landmarks = new List<Point>();
        // Each non-blank line needs at least two space-separated numbers; any further tokens are
        // ignored, and a one-token line throws.
        foreach (string line in File.ReadAllLines(args[0]).Where(line => line.Trim() != ""))
        {
            string[] xy = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            landmarks.Add(new Point(double.Parse(xy[0]), double.Parse(xy[1])));
        }
        Frame(landmarks);
        MessageManager.Instance.StartRecommendClick();
        System.Console.WriteLine("AR camera on: " + arCamera.enabled + ", glasses shown: " + glasses.activeSelf);
    }

    public static RectTransform BuildPanel()
    {
        GameObject canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler));
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        GameObject panel = new GameObject("Panel", typeof(RectTransform));
        // The panel is inactive while the component is added, so its Awake and OnEnable run only
        // at SetActive(true), after mCanvas is assigned.
        panel.SetActive(false);
        panel.AddComponent<AutoSetAnchorPosForIphonex>().mCanvas = canvas.GetComponent<Canvas>();
        panel.SetActive(true);
        return panel.GetComponent<RectTransform>();
    }

    public static void BuildScene()
    {
        arCamera = new GameObject("ARCamera", typeof(Camera)).GetComponent<Camera>();
        ARCameraManager.Instance.arCameras = new Camera[] { arCamera };
        glasses = new GameObject("Glasses");
        ModelManager.Instance.models = new GameObject[] { glasses };
        face = new GameObject("ARBaseFace").transform;

        GameObject faceType = new GameObject("FaceType");
        // The same order as the panel: every field is filled while the object is inactive, so it
        // is set before FaceType wakes.
        faceType.SetActive(false);
        FaceType script = faceType.AddComponent<FaceType>();
        script.faceCalibrationPoint = new GameObject("FaceCalibrationPoint").transform;
        // The point is 0.5 in front of the camera at the origin; WorldToScreenPoint divides by
        // this depth, so it must not be zero.
        script.faceCalibrationPoint.position = new Vector3(0, 0, 0.5f);
        script.RawImage_FaceCalibrationPoint_red = new GameObject("RawImage_FaceCalibrationPoint_red", typeof(RectTransform), typeof(RawImage)).transform;
        script.RawImage_FaceCalibrationPoint_gray = new GameObject("RawImage_FaceCalibrationPoint_gray", typeof(RectTransform), typeof(RawImage)).transform;
        script.mFaceTypeCamera = arCamera;
        faceType.SetActive(true);
    }

    /// <summary>
    /// 跟踪器的一帧：脸框取自特征点的范围，脸放在校准点上
    /// </summary>
    public static void Frame(List<Point> landmarks)
    {
        int[] faceRect = new int[4];
        // An empty list leaves the rect all zero and is passed on as no face. Otherwise each bound
        // is truncated before the subtraction: x from 100.7 to 300.2 gives left 100 and width 300
        // - 100 = 200.
        if (landmarks.Count > 0)
        {
            faceRect[0] = (int)landmarks.Min(p => p.x);
            faceRect[1] = (int)landmarks.Min(p => p.y);
            faceRect[2] = (int)landmarks.Max(p => p.x) - faceRect[0];
            faceRect[3] = (int)landmarks.Max(p => p.y) - faceRect[1];
        }
        face.position = FaceType.Instance.faceCalibrationPoint.position;
        FaceType.Instance.Run(landmarks, face, faceRect, landmarks.Count > 0);
    }
}
