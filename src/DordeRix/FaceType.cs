/*
 * Guides the user to line up a detected face with an on-screen marker, then classifies the face
 * shape from 84 landmark points. Run receives landmarks, a face transform, a face rectangle and a
 * detection flag. It keeps the landmarks, moves and sizes two UI circles, and sets
 * facePosIsCorrect when they nearly coincide, reporting the result through
 * MessageManager.OnLoseFace. When the start-recommend event fires, StartRecommend acts only if the
 * last Run found the face aligned: it pauses the camera, runs ScanFace and sends the matched face
 * type index and label. isScanning blocks both Run and StartRecommend until RecommondAgain clears
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using OpenCVCompact;
using System.Collections.Generic;
using DevelopEngine;
namespace DordeRix
{

    public class FaceType : MonoSingleton<FaceType>
    {
        /// <summary>
        /// World-space anchor whose screen projection places the red circle; the gray circle
        /// instead follows the face transform passed to Run.
        /// </summary>
        public Transform faceCalibrationPoint;//设置脸部校准点

        public Transform RawImage_FaceCalibrationPoint_red;       //红
        public Transform RawImage_FaceCalibrationPoint_gray;      //灰
        /// <summary>
        /// Cached in Awake from the two RawImage transforms; IsRectTransformOverlap compares these
        /// two rectangles.
        /// </summary>
        private RectTransform rectT_FaceCalibrationPoint_red;    //红
        private RectTransform rectT_FaceCalibrationPoint_gray;   //灰
        private Texture2D t_FaceRound_gray;
        private Texture2D t_FaceRound_red;

        /// <summary>
        /// Filled in Awake so that index i of this list is the face type reported with
        /// testFaceType[i].
        /// </summary>
        private List<string[]> faceTypeList = new List<string[]>();
        private string[] testFaceType = new string[] { "圆脸", "长形脸", "方形脸", "鹅蛋脸" };
        /// <summary>
        /// Indexed by the same matched face type index in ScanFace's log line.
        /// </summary>
        private string[] testGlassType = new string[] { "长方形镜框", "大框或者圆形框", "椭圆框或者圆形框", "椭圆框或者猫眼框", "狭长或者无框", "任何形状的眼框" };

        /// <summary>
        /// Each code has four digits built by ScanFace: widest span (1–3), length ratio (1–2), a/c
        /// ratio band (1–3) and chin angle band (1–3). A code found in none of the four arrays
        /// makes ScanFace return -1.
        /// </summary>
        private string[] faceTypeScore_yuanxing = new string[]
        {
            "2213",
            "2223"
        };

        private string[] faceTypeScore_changxing = new string[]
        {
            "1111","1112","1113",
            "1121","1122","1123",
            "1211",
            "2112","2113",
            "2121","2122","2123",
            "2131","2132","2133",
            "3111","3112","3113",
            "3131","3132","3133",
            "3211"
        };

        private string[] faceTypeScore_fangxing = new string[]
        {
            "1212","1213","1223",
            "2212",
            "2231","2232","2233",
            "3212","3213","3231","3232","3233"
        };

        private string[] faceTypeScore_edanxing = new string[]
        {
            "2211",
            "2221","2222",
            "1221","1222",
            "2111"
        };

        /// <summary>
        /// Set when StartRecommend begins a scan. While it is true, Run and StartRecommend return
        /// at once, and within this class only RecommondAgain clears it.
        /// </summary>
        private bool isScanning = false;          //正在扫描中?
        public Camera mFaceTypeCamera;

        bool showCalibrationUI = true;    // 打开UI
        /// <summary>
        /// One-shot flag so the calibration textures are loaded from Resources at most once.
        /// </summary>
        bool loadCalibrationUI = true;
        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a disabled component from
        /// receiving clicks and stops a re-enable from adding a second handler.
        /// </summary>
        private void OnEnable()
        {
            MessageManager.OnStartRecommendClick += StartRecommend;
        }
        private void OnDisable()
        {
            MessageManager.OnStartRecommendClick -= StartRecommend;
        }
        private void Awake()
        {
            // Order matters: ScanFace returns the list index, and StartRecommend uses that index
            // to pick the label from testFaceType.
            faceTypeList.Add(faceTypeScore_yuanxing);
            faceTypeList.Add(faceTypeScore_changxing);
            faceTypeList.Add(faceTypeScore_fangxing);
            faceTypeList.Add(faceTypeScore_edanxing);

            // Both inspector RawImage transforms must be assigned, since the cached RectTransforms
            // are read from them here.
            if (rectT_FaceCalibrationPoint_red == null)
            {
                rectT_FaceCalibrationPoint_red = RawImage_FaceCalibrationPoint_red.GetComponent<RectTransform>();
            }
            if (rectT_FaceCalibrationPoint_gray == null)
            {
                rectT_FaceCalibrationPoint_gray = RawImage_FaceCalibrationPoint_gray.GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// True only while the latest Run saw a detected face with overlapping circles;
        /// StartRecommend requires it.
        /// </summary>
        private bool facePosIsCorrect = false;

        List<OpenCVCompact.Point> _lndmrks = new List<OpenCVCompact.Point>();
        public void Run(List<OpenCVCompact.Point> lndmrks, Transform mARBaseFace, int[] faceRect, bool isDectectFace)
        {


            if (isScanning)//处于扫描中 跳出
                return;

            // Keeps the caller's list reference rather than a copy; StartRecommend converts
            // whatever it holds when the click arrives.
            _lndmrks = lndmrks;
            if (isDectectFace)
            {
                // Positions and sizes the circles first, so the overlap test uses this frame's
                // placement.
                CalibrationFaceDirection(mARBaseFace, faceRect);
                bool isOverlap = IsRectTransformOverlap(rectT_FaceCalibrationPoint_red, rectT_FaceCalibrationPoint_gray);
                if (isOverlap)
                {
                    if (showCalibrationUI)
                    {
                        // A lerp factor of 0.1 moves the color 10% closer to clear on each call,
                        // so alpha runs 1 → 0.9 → 0.81 over repeated calls and the circles fade
                        // out once aligned.
                        RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color = Color.Lerp(RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color, Color.clear, 0.1f);
                        RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color = Color.Lerp(RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color, Color.clear, 0.1f);
                    }
                    facePosIsCorrect = true;
                    MessageManager.Instance.OnLoseFace(true);
                }
                else
                {
                    if (showCalibrationUI)
                    {
                        // When misaligned, the colors ease toward yellow and white at 20% per
                        // call, so the markers reappear faster than they fade.
                        RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color = Color.Lerp(RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color, Color.yellow, 0.2f);
                        RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color = Color.Lerp(RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color, Color.white, 0.2f);
                    }

                    facePosIsCorrect = false;

                    MessageManager.Instance.OnLoseFace(false);
                }

            }
            else
            {
                if (showCalibrationUI)
                {
                    RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color = Color.Lerp(RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color, Color.clear, 0.1f);
                    RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color = Color.Lerp(RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color, Color.clear, 0.1f);
                }

                // With no face detected, the circles fade the same way but alignment is reported
                // as false.
                facePosIsCorrect = false;
                MessageManager.Instance.OnLoseFace(false);
            }
        }


        private void CalibrationFaceDirection(Transform mARBaseFace, int[] faceRect)
        {

            //FaceTypeCalibrationUI 控制
            if (showCalibrationUI)
            {

                //屏幕上
                if (RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().texture == null || RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().texture == null)//未加载图片 
                {
                    // Textures load only when a RawImage lacks one and the one-shot flag is still
                    // set. The alpha of 0.005 set below replaces the white, leaving both circles
                    // almost invisible until Run lerps them.
                    if (loadCalibrationUI)
                    {
                        t_FaceRound_gray = Resources.Load("ui_facetype/FaceRound_gray") as Texture2D;
                        t_FaceRound_red = Resources.Load("ui_facetype/FaceRound_red") as Texture2D;
                        RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().texture = t_FaceRound_gray;
                        RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color = Color.white;

                        RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().texture = t_FaceRound_red;
                        RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color = Color.white;

                        RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color = new Color(1, 1, 1, 0.005f);
                        RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color = new Color(1, 1, 1, 0.005f);

                        loadCalibrationUI = false;
                    }

                }

            }
            else
            {
                // When the calibration UI is off, both circles are forced nearly transparent on
                // every call.
                RawImage_FaceCalibrationPoint_gray.GetComponent<RawImage>().color = new Color(1, 1, 1, 0.005f);
                RawImage_FaceCalibrationPoint_red.GetComponent<RawImage>().color = new Color(1, 1, 1, 0.005f);
            }

            //  设置脸部校准UI 的位置
            Vector3 screenPoint_red = MonoSingleton<ARCameraManager>.Instance.arCameras[MonoSingleton<ARCameraManager>.Instance._CurrentClickCameraIndex].WorldToScreenPoint(faceCalibrationPoint.position);
            screenPoint_red.z = 0;
            RawImage_FaceCalibrationPoint_red.transform.position = screenPoint_red;


            Vector3 screenPoint_gray = MonoSingleton<ARCameraManager>.Instance.arCameras[MonoSingleton<ARCameraManager>.Instance._CurrentClickCameraIndex].WorldToScreenPoint(mARBaseFace.position);
            screenPoint_gray.z = 0;
            RawImage_FaceCalibrationPoint_gray.transform.position = screenPoint_gray;

            // faceRect needs at least four entries. Entries 2 and 3, scaled by 3.2, give both
            // circles the same size: for example, 100×120 becomes 320×384.
            rectT_FaceCalibrationPoint_gray.sizeDelta = new Vector2(faceRect[2] * 3.2f, faceRect[3] * 3.2f);
            rectT_FaceCalibrationPoint_red.sizeDelta = new Vector2(faceRect[2] * 3.2f, faceRect[3] * 3.2f);

        }


        /// <summary>
        /// Treats the circles as overlapping when their center distance is under 19% of the summed
        /// half widths or of the summed half heights. For two 320×384 circles the sums are 320 and
        /// 384. A distance of 65 gives ratios of 0.203 and 0.169, so the height test passes and the
        /// method returns true. Because either test suffices, the larger sum sets the threshold.
        /// </summary>
        bool IsRectTransformOverlap(RectTransform rect1, RectTransform rect2)
        {

            float cDistance = Vector3.Distance(rect1.position, rect2.position);
            float width1 = rect1.sizeDelta.x / 2;
            float height1 = rect1.sizeDelta.y / 2;
            float width2 = rect2.sizeDelta.x / 2;
            float height2 = rect2.sizeDelta.y / 2;
            float halfWidh = width1 + width2;
            float halfHeight = height1 + height2;

            if (cDistance / halfWidh < 0.19f || cDistance / halfHeight < 0.19f)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 点击开始推荐按钮
        /// </summary>
        void StartRecommend()
        {
            if (isScanning)//处于推荐中 跳出
                return;

            // Setting isScanning before pausing the camera makes repeated clicks and further Run
            // calls return early.
            if (facePosIsCorrect)
            {
                isScanning = true;
                MessageManager.Instance.PauseUnityCamera();

                // Landmarks are copied into Vector2 values because ScanFace works on Unity
                // vectors.
                List<Vector2> points = new List<Vector2>();
                for (int i = 0; i < _lndmrks.Count; i++)
                {
                    points.Add(new Vector2((float)_lndmrks[i].x, (float)_lndmrks[i].y));
                }


                int result = ScanFace(points);
                // A result of -1 resets the state through RecommondAgain so that Run and the
                // camera resume. After a success, isScanning stays true until RecommondAgain is
                // called.
                if (result == -1)
                {
                    Debug.Log("检测失败 ， 请重新检测脸型");
                    RecommondAgain();
                    return;
                }
                MessageManager.Instance.SendFaceTypeId(result, testFaceType[result]);
            }
            else
            {
                Debug.Log(" -------->> 脸部角度不正确 ，请继续尝试调整 ");
            }


        }
        /// <summary>
        /// 不是84个点
        /// 或没有匹配的脸型时   返回 -1
        /// </summary>
        /// <param name="points"></param>
        public int ScanFace(List<Vector2> points)
        {
            // Every landmark index used below is under 84; any other count returns -1 before
            // indexing.
            if (points.Count != 84)
            {
                return -1;
            }

            string score = null;//得分
                                //-------------------ABC判断--START--------//
            float a = Mathf.Abs(points[33].x - points[42].x); //鬓角的宽度
            // a, b and c are horizontal spans between landmark pairs, taken as absolute x
            // differences.
            float b = Mathf.Abs(points[3].x - points[29].x);  //两边脸颊的宽度
            float c = Mathf.Abs(points[8].x - points[25].x);  //下巴的宽度

            // Both vectors start at point 16. Vector3.Angle on them, with z = 0, gives the
            // unsigned angle at point 16 in degrees, from 0 to 180.
            Vector2 v1 = points[16] - points[10];
            Vector2 v2 = points[16] - points[22];
            float chinAngle = Vector3.Angle(v1, v2);

            //-------------------ABC判断--END-----------//



            //计算脸型得分的逻辑
            float[] widths = new float[3] { a, b, c };
            // The first digit is the 1-based index of the widest span. The loop checks all three,
            // so on a tie the later span wins: a=100 and b=c=120 gives "3".
            for (int i = 0; i < widths.Length; i++)
            {
                float max = Mathf.Max(widths);
                if (widths[i] == max)
                {
                    score = (i + 1).ToString();
                }
            }


            //***************************************计算得分下巴的长度逻辑************************
            if (Mathf.Abs(points[8].y - points[19].y) / b >= 0.95f)
            {
                score += "1";
            }
            else
            {
                score += "2";
            }



            //***************************判断额头和嘴部的相对比例***********************
            if (a / c >= 0.85f && a / c <= 0.9f)
            {
                score += "1";
            }
            else if (a / c > 0.9f)
            {
                score += "2";
            }
            else if (a / c < 0.85f)
            {
                score += "3";
            }


            //***********************判断有棱角还是圆角*****************************
            if (chinAngle >= 125f)
            {
                score += "2";//钝
            }
            else if (chinAngle > 118f && chinAngle < 125)
            {
                score += "3";
            }
            else
            {
                score += "1";//锐
            }

            // Searches in list order and returns the first matching list index. For example,
            // a=140, b=150, c=160, a ratio of 1.0 and an angle of 130 build "3112". That code is
            // in the second list, so the method returns 1.
            for (int i = 0; i < faceTypeList.Count; i++)
            {
                for (int j = 0; j < faceTypeList[i].Length; j++)
                {
                    if (score == faceTypeList[i][j])
                    {
                        Debug.Log(i + "你的脸型属于 : " + testFaceType[i] + " , 适合戴 : " + testGlassType[i]);
                        return i;
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// Measures the angle between the edge v2→v1 and the edge v1→v3, unlike ScanFace's angle,
        /// which is taken at a single vertex; the result then takes a sign from the cross product.
        /// </summary>
        float CalcChinAngle(Vector2 v1, Vector2 v2, Vector2 v3)
        {
            Vector3 p2 = new Vector3(v2.x, v2.y, 0f);

            Vector3 nab = v1 - v2;
            Vector3 nac = v3 - v1;

            float angle = Vector3.Angle(nab, nac);

            Vector3 cross = Vector3.Cross(nab, nac);
            float chinAngle = angle * Mathf.Sign(Vector3.Dot(cross, p2));


            return chinAngle;
        }

        /// <summary>
        /// 重新识别
        /// </summary>
        public void RecommondAgain()
        {
            // Clearing both flags lets Run update again and requires a fresh overlap before the
            // next StartRecommend can scan.
            isScanning = false;
            facePosIsCorrect = false;
            MonoSingleton<ModelManager>.Instance._OnChangeMode();
            MessageManager.Instance.StartUnityCamera();
        }

    }
}
