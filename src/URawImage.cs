/*
 * Wraps a RawImage instantiated from a prefab and animates it step by step. FadeAnimation,
 * MoveAnimation, RotateAnimation and ZoomAnimation each compute a per-step change and raise a flag
 * (isFade, isMove, isRotation, isZoom). The matching Update method then applies one step per call
 * and clears the flag when its frame count runs out. SetDynamicPic builds a child URawImage for
 * each animated part in animList, and BeginDynamic, run on every child by UpdateAnimList, advances
 * their frames. A child can be linked to this image's SetPic through mixPicHandle, so its current
 * frame is painted into this texture. Dispose resets the instance for reuse and tears down its
 * children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>RawImageの初期化</summary>
public class URawImage
{
    /// <summary>一時的にテクスチャを保持する上限数</summary>
    private const int maxTexNum = 8;

    /// <summary>画像表示用のコンポーネント</summary>
    public RawImage rImg;
    /// <summary>画像表示用のゲームマネージャ</summary>
    public GameObject parent;
    /// <summary>canvasで管理するアイテム</summary>
    public DCustomUiItem item;
    /// <summary>ファイルトレーサ用パス</summary>
    public string path;


    /// <summary>画像表示用のゲームオブジェクト</summary>
    private GameObject rImg_obj;
    /// <summary>画像表示用のRectTransform</summary>
    public RectTransform rImg_rt;
    /// <summary>反面フラグ</summary>
    private bool mirror;
    /// <summary>生成したテクスチャ数</summary>
    private int createTexNum;

    /// <summary>拡大前のイメージ横サイズ</summary>
    public float before_scale_x = 0;

    /// <summary>フェード用パラメータ</summary>
    private Dofadata ofadata;

    /// <summary>画像は反面情況</summary>
    public bool isMirrored = false;

    public bool isMirroredButNotScale = false;

    /// <summary>フェード中判定</summary>
    public bool isFade;
    /// <summary>フェードの変形</summary>
    private float changeOpacity;
    /// <summary>現在のフェード値</summary>
    private float currentOpacity;
    /// <summary>フェードの最終変形値</summary>
    private float fadeEnd;
    /// <summary>フェードのフレーム数</summary>
    private int fadeFrames;
    /// <summary>動的効果画像の消滅判定</summary>
    private bool IsDynamicFade;
    /// <summary>動的効果画像の消滅フラグ</summary>
    private bool DynamicFade;

    /// <summary>移動中判定</summary>
    public bool isMove;
    /// <summary>Xの変形量</summary>
    private float changeX;
    /// <summary>Yの変形量</summary>
    private float changeY;
    /// <summary>現在のLocation</summary>
    private Vector3 currentLocation;
    /// <summary>Moveのフレーム数</summary>
    private int moveFrames;

    /// <summary>回転中判定</summary>
    public bool isRotation;
    /// <summary>角度の変形量</summary>
    private float changeR;
    /// <summary>1フレームの角度の変形量</summary>
    private float stepR;
    /// <summary>現在の角度</summary>
    private Vector3 currentAngle;
    /// <summary>
    /// Rotation center in the image's local space, set by RotateAnimation; Y is negative downward
    /// because the image is anchored at its top edge.
    /// </summary>
    private Vector3 _pivot;
    /// <summary>回転のフレーム</summary>
    private int rotateFrames;
    /// <summary>回転開始のフラグ</summary>
    private bool firstRotate = true;

    /// <summary>拡大縮小中判定</summary>
    public bool isZoom;
    /// <summary>ZoomXの変形量</summary>
    private float changeZoomX;
    /// <summary>ZoomYの変形量</summary>
    private float changeZoomY;
    /// <summary>現在の拡大率</summary>
    private Vector3 currentScale;
    /// <summary>ZoomXのフレーム数</summary>
    private int zoomFrames;

    /// <summary>拡大率X</summary>
    private float zoomX = 1f;
    /// <summary>拡大率Y</summary>
    private float zoomY = 1f;

    /// <summary>動的効果判定</summary>
    public bool isDynamic;
    /// <summary>動的効果画像のリスト</summary>
    public List<Texture2D> piclis = new List<Texture2D>();
    /// <summary>現在の画像</summary>
    private int currentTexture = 0;
    /// <summary>現在のフレーム</summary>
    private int frame;

    public bool isFirst = true;
    /// <summary>フレームの序数</summary>
    private int frameindex = 1;
    /// <summary>動的効果の種類</summary>
    public Dynamictype dynamictype;
    /// <summary>フレームの集合</summary>
    private List<int> PartsCount = new List<int>();
    /// <summary>移動リスト</summary>
    private List<URawImage> animList = new List<URawImage>();
    /// <summary>フレーム時間</summary>
    public List<int> framespace = new List<int>();
    /// <summary>移動タイトル</summary>
    private string followname;
    /// <summary>動的画像の再生判定</summary>
    private bool isPlayingDynamic = true;
    /// <summary>動的画像混合</summary>
    private bool MixPic = false;

    /// <summary>
    /// Scratch pixel buffer for SetPic. Being static, it is shared by every instance and replaced
    /// on each call.
    /// </summary>
    private static Color[] bgpixels;

    /// <summary>RawImageの取得・初期化</summary>
    public URawImage(GameObject parent = null)
    {
        // Each instance owns a fresh copy of the prefab; DestroyRImg is what removes it.
        rImg_obj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/RawImage")) as GameObject;
        if (parent != null)
        {
            rImg_obj.transform.SetParent(parent.transform);
        }
        else
        {
            rImg_obj.transform.parent = UCanvas.UIRoot.transform;
        }

        rImg = rImg_obj.GetComponent<RawImage>();
        rImg_rt = rImg_obj.GetComponent<RectTransform>();
        // Reparenting can leave a local scale that compensates for the parent's scale, so the
        // scale is reset to 1.
        rImg_rt.localScale = new Vector3(1, 1, 1);
    }

    public delegate void MixPicHandle(Texture2D tx);
    /// <summary>
    /// Raised with the current frame's texture whenever BeginDynamic changes or resets this image's
    /// frame; a parent's SetPic subscribed here paints that frame into the parent's texture.
    /// </summary>
    public event MixPicHandle mixPicHandle;

    public delegate void DisposeHandle();
    /// <summary>
    /// Raised at the very start of Dispose, while the texture and children are still intact.
    /// </summary>
    public event DisposeHandle disposeevent;

    public GameObject gameObject
    {
        get
        {
            return rImg_obj;
        }
    }
    /// <summary>RawImageのLocationを設定する</summary>
    /// <param name="left">Left座標</param>
    /// <param name="top">Top座標</param>
    public void SetRImgLocation(int left, int top)
    {
        // Coordinates are top-down, so top is negated for Unity's upward Y; for example (100, 50)
        // gives localPosition (100, -50, 0).
        rImg_rt.localPosition = new Vector3(left, -top, 0);
    }

    /// <summary>表示する画像を設定する</summary>
    public void SetRImgPic(Texture2D tx)
    {
        //null判定
        if (tx != null)
        {
            //サイズ指定
            rImg_rt.sizeDelta = new Vector2(tx.width, tx.height);
            // Only textures set on non-dynamic images are counted. Starting from 0, the 9th
            // non-null texture makes the count 9, which exceeds maxTexNum (8), so the count
            // restarts at 0 and OVal.ReleaseUnusedResource runs.
            if (!isDynamic)
            {
                createTexNum++;
            }
            if (createTexNum > maxTexNum)
            {
                createTexNum = 0;
                OVal.ReleaseUnusedResource();
            }
        }

        //テクスチャを設定
        rImg.texture = tx;

        // While the counter is between 2 and 8, each non-dynamic set also raises
        // OVal.unusedTexNum; a null texture still reaches this check with the current count.
        if (createTexNum>1 && !isDynamic)
        {
            OVal.unusedTexNum++;
        }

    }

    /// <summary>Size指定</summary>
    public void SetSize(float width, float height)
    {
        rImg_rt.sizeDelta = new Vector2(width, height);
    }

    private void SetScale()
    {
        // The mirror pivot and rotation are reapplied first, so the zoom factors always combine
        // with the current mirror state.
        SetRotation();
        rImg_rt.localScale = new Vector3(zoomX, zoomY, 1);
    }

    /// <summary>RawImageの反転を行う</summary>
    public void SetRotation()
    {
        // The pivot is moved to the horizontal center before the Y rotation, so the flip happens
        // about the image's middle. It then goes to the right edge when mirrored and the left edge
        // otherwise, and localPosition keeps marking the visual top-left corner in both states.
        if (mirror)
        {
            rImg_rt.pivot = new Vector2(0.5f, 1);
            rImg_rt.eulerAngles = new Vector3(0, 180, 0);
            rImg_rt.pivot = new Vector2(1, 1);
        }
        else
        {
            rImg_rt.pivot = new Vector2(0.5f, 1);
            rImg_rt.eulerAngles = new Vector3(0, 0, 0);
            rImg_rt.pivot = new Vector2(0f, 1);
        }

        // Children sit at (0,0) inside this image, so they always keep a top-left pivot whatever
        // the parent's mirror state.
        if (animList.Count > 0 && isDynamic)
        {
            for (int i = 0; i < animList.Count; i++)
            {
                animList[i].rImg_rt.pivot = new Vector2(0f, 1f);
            }
        }

    }

    /// <summary>RawImageの色を変える</summary>
    public void SetColor(OColor c)
    {
        rImg.color = new Color(c.R, c.G, c.B, c.A / 255);
    }

    public void SetDisplay(bool isShow)
    {
        rImg_obj.SetActive(isShow);
    }

    /// <summary>
    /// 画像を解放する
    /// </summary>
    public void Dispose()
    {
        if (disposeevent!=null)
        {
            // Subscribers run before anything is torn down.
            disposeevent();
        }
        //表示イメージを破棄する
        if (rImg.texture != null)
        {
            // The texture is destroyed rather than just detached, so any other image showing the
            // same texture object loses it too.
            UnityEngine.Object.Destroy(rImg.texture);
        }

        // With isDynamic cleared first, the SetRotation call below leaves the child pivots alone.
        isDynamic = false;

        rImg.texture = null; //画像を解除
        rImg.color = Color.white; //色を戻す
        // Scale, size, zoom, mirror and position return to defaults while the GameObject is kept,
        // so the instance can be reused.
        rImg_rt.localScale = new Vector3(1, 1, 1);
        rImg_rt.sizeDelta = new Vector2(1, 1); //Sizeを戻す
        zoomX = 1;
        zoomY = 1;

        Mirror = false; //反面を戻す
        isMirrored = false;
        SetRotation();
        SetRImgLocation(0, 0);//位置戻す

        DynamicFade = false;

        // piclis is the very list given to SetDynamicPic, so clearing it also empties the caller's
        // list.
        if (piclis != null)
        { piclis.Clear(); }


        if (mixPicHandle!=null)
        {
            mixPicHandle -= SetPic;
        }


        // piclis stays null until SetDynamicPic supplies a new list; BeginDynamic does not reach
        // it meanwhile because isDynamic is false.
        piclis = null;

        //被写体
        if (animList.Count > 0)
        {
            for (int i = 0; i < animList.Count; i++)
            {
                if (animList[i] != null)
                {
                    // Unity defers Object.Destroy to the end of the frame, so the child's Dispose
                    // can still reach its components after DestroyRImg. Each child's Dispose
                    // recursively handles that child's own children.
                    animList[i].DestroyRImg();
                    animList[i].Dispose();
                }
                
            }
            animList.Clear();
        }
        
    }

    public void DestroyRImg()
    {
        // Dispose does not remove this instance's own GameObject; only this method does.
        UnityEngine.Object.Destroy(rImg_obj);
    }

    /// <summary>画像表示のオブジェクト名</summary>
    public string Name
    {
        set
        {
            rImg_obj.name = value;
        }
        get
        {
            return rImg_obj.name;
        }
    }

    /// <summary>画像のX座標</summary>
    public float X
    {
        set
        {
            rImg_rt.localPosition = new Vector3(value, rImg_rt.localPosition.y, rImg_rt.localPosition.z);
        }
        get
        {
            return rImg_rt.localPosition.x;
        }
    }

    /// <summary>画像のY座標</summary>
    public float Y
    {
        set
        {
            rImg_rt.localPosition = new Vector3(rImg_rt.localPosition.x, -value, rImg_rt.localPosition.z);
        }
        get
        {
            return rImg_rt.localPosition.y;
        }
    }

    /// <summary>画像の横の大きさ</summary>
    public float Width
    {
        get
        {
            return rImg_rt.sizeDelta.x;
        }
    }

    /// <summary>画像の縦の大きさ</summary>
    public float Height
    {
        get
        {
            return rImg_rt.sizeDelta.y;
        }
    }

    /// <summary>画像の表示設定</summary>
    public bool Visible
    {
        set
        {
            rImg_obj.SetActive(value);
        }
        get
        {
            return rImg_obj.activeSelf;
        }
    }

    /// <summary>画像を透明化する</summary>
    public float Opacity
    {
        set
        {
            //RawImage
            rImg.color = new UnityEngine.Color(rImg.color.r, rImg.color.g, rImg.color.b, value / 255f);
            // The 0-255 value is stored as 0-1 alpha and RGB is kept. On a dynamic image every
            // child gets the same alpha. While the value is partly transparent and the animation
            // has more than one part, each child not yet linked gets this image's SetPic on its
            // frame event and is hidden, so its frames are painted into this texture instead of
            // drawn on top.
            if (isDynamic&&animList.Count>=0)
            {
                for (int i = 0; i < animList.Count; i++)
                {
                    animList[i].rImg.color = new UnityEngine.Color(rImg.color.r, rImg.color.g, rImg.color.b, value / 255f);
                    if (value < 255 && value > 0 && ofadata.PartsCount > 1 &&animList[i].mixPicHandle==null)
                    {
                        animList[i].mixPicHandle += SetPic;
                        animList[i].Visible = false;
                    }
                }
            }

        }
        get
        {
            // When children exist, they carry the visible opacity, so the first child's alpha is
            // reported, scaled back to 0-255.
            if (isDynamic)
            {
                if (animList.Count > 0)
                {
                    return animList[0].rImg.color.a * 255f;
                }
                else
                {
                    return rImg.color.a * 255f;
                }
           }
            else
            {
                return rImg.color.a * 255f;
            }
        }
    }

    /// <summary>拡大縮小X</summary>
    public float ZoomX
    {
        get
        {
            return zoomX;
        }

        set
        {
            zoomX = value;
            // SetScale also reapplies the mirror state before writing the new factor.
            SetScale();
        }
    }

    /// <summary>拡大縮小Y</summary>
    public float ZoomY
    {
        get
        {
            return zoomY;
        }

        set
        {
            zoomY = value;
            SetScale();
        }
    }


    /// <summary>画像反転を判断する</summary>
    public void SetIsMirrored(bool ismirrored)
    {
        // Only records the flag; the visual flip is done by Mirror.
        this.isMirrored = ismirrored;
    }


    /// <summary>画像反転する</summary>
    public bool Mirror
    {
        set
        {
            mirror = value;
            // SetRotation applies the new state at once, including the pivot change.
            SetRotation();
        }
        get
        {
            return mirror;
        }
    }

    /// <summary>フェード開始</summary>
    /// <param name="startOpacity">フェードの初期化値</param>
    /// <param name="endOpacity">フェードの変化値</param>
    /// <param name="frames">フレーム数</param>
    public void FadeAnimation(float startOpacity, float endOpacity, int frames)
    {
        // Inputs are 0-255 and the step is kept in 0-1 alpha units. For example, 0 to 255 over 10
        // frames steps by 0.1 per UpdateFade call, from 0 to 1.
        changeOpacity = (endOpacity - startOpacity) / frames / 255f;
        currentOpacity = startOpacity / 255f;
        fadeEnd = endOpacity / 255f;
        fadeFrames = frames;
        isFade = true;
    }

    /// <summary>フェード開始</summary>
    /// <param name="endOpacity">フェードの最終変化値</param>
    /// <param name="frames">フレーム数</param>
    public void FadeAnimation(float endOpacity, int frames)
    {
        // The fade starts from the current alpha, taken from the first child on a dynamic image
        // with children, the same source the Opacity getter uses. For example, alpha 1 to
        // endOpacity 0 over 4 frames gives -0.25 per step.
        if (isDynamic)
        {
            if (animList.Count > 0)
            {
                changeOpacity = (endOpacity / 255f - animList[0].rImg.color.a) / frames;
                currentOpacity = animList[0].rImg.color.a;
            }
            else
            {
                changeOpacity = (endOpacity / 255f - rImg.color.a) / frames;
                currentOpacity = rImg.color.a;
            }
        }
        else
        {
            changeOpacity = (endOpacity / 255f - rImg.color.a) / frames;
            currentOpacity = rImg.color.a;
        }

        fadeEnd = endOpacity / 255f;
        fadeFrames = frames;
        isFade = true;
        // For multi-part dynamic images, DynamicFade tracks hidden children. Fading to 0 hides
        // them, and fading up from a hidden state shows them. The third check then hides them
        // again whenever current opacity is below full. Fading up to 255 from half opacity
        // therefore keeps them hidden until UpdateFade ends the fade.
        if (isDynamic && animList.Count >= 0 && ofadata.PartsCount > 1)
        {
            if (!DynamicFade && fadeEnd == 0)
            {
                for (int i = 0; i < animList.Count; i++)
                {
                    animList[i].Visible = false;
                }
                DynamicFade = true;
            }
            if (DynamicFade && fadeEnd > 0)
            {
                for (int i = 0; i < animList.Count; i++)
                {
                    animList[i].Visible = true;
                }
                DynamicFade = false;
            }
            if (Opacity / 255f < 1 && !DynamicFade)
            {
                for (int i = 0; i < animList.Count; i++)
                {
                    animList[i].Visible = false;
                }
                DynamicFade = true;
            }
        }
    }

    /// <summary>フェードの処理</summary>
    public void UpdateFade()
    {
        //Fade

        //連続変化している
        currentOpacity = currentOpacity + changeOpacity;
        fadeFrames--; //フレーム数処理
        // The fade ends when alpha leaves 0-1 or the count hits 0, and the target is then set
        // exactly to absorb float drift. For example, 1 to 0 over 4 frames gives 0.75, 0.5, 0.25,
        // then 0 on the 4th call.
        if (currentOpacity < 0 | currentOpacity > 1 | fadeFrames == 0)
        {
            //過程終了時の処理
            currentOpacity = fadeEnd;
            isFade = false;
            
            // Children hidden during the fade are shown again only when the target is fully
            // opaque.
            if (fadeEnd == 1 && DynamicFade)
            {
                for (int i = 0; i < animList.Count; i++)
                {
                    animList[i].Visible = true;
                }
                DynamicFade = false;
            }
        }

        //フェードを試行する
        rImg.color = new Color(rImg.color.r, rImg.color.g, rImg.color.b, currentOpacity);
        // Children follow the same alpha as this image.
        if (isDynamic)
        {
            if (animList.Count >= 0)
            {

                for (int i = 0; i < animList.Count; i++)
                {
                    animList[i].rImg.color = new Color(rImg.color.r, rImg.color.g, rImg.color.b, currentOpacity);
                }

            }

            // With a single part, this image is made fully transparent so only its child is seen.
            if (ofadata.PartsCount == 1)
            {
                rImg.color = new Color(rImg.color.r, rImg.color.g, rImg.color.b, 0f);
            }
            else
            {
                // A fade that ends partly transparent links each unlinked child to SetPic and
                // hides it, as the Opacity setter does.
                if (fadeEnd < 1 && fadeEnd > 0)
                {
                    for (int i = 0; i < animList.Count; i++)
                    {
                        if (animList[i].mixPicHandle == null)
                        {
                            animList[i].mixPicHandle += SetPic;
                            animList[i].Visible = false;
                        }
                    }
                }

            }

        }

    }

    /// <summary>移動開始</summary>
    /// <param name="startX">移動の初期化X</param>
    /// <param name="startY">移動の初期化Y</param>
    /// <param name="endX">移動の変化X</param>
    /// <param name="endY">移動の変化Y</param>
    /// <param name="frames">フレーム数</param>
    public void MoveAnimation(float startX, float startY, float endX, float endY, int frames)
    {
        // The mirror pivot is applied before the move. Y inputs are top-down and negated. startX
        // and startY only seed currentLocation; the image itself is not placed there.
        SetRotation();
        endY = -endY; //Y座標逆
        startY = -startY;
        // Steps are per UpdateMove call; for example, x from 0 to 100 over 10 frames moves 10 per
        // call.
        changeX = (endX - startX) / frames; //増減X
        changeY = (endY - startY) / frames; //増減Y
        currentLocation = new Vector3(startX, startY, 0);
        moveFrames = frames;
        isMove = true;
    }

    /// <summary>移動開始</summary>
    /// <param name="endX">移動の変化X</param>
    /// <param name="endY">移動の変化Y</param>
    /// <param name="frames">フレーム数</param>
    public void MoveAnimation(float endX, float endY, int frames)
    {
        SetRotation();
        endY = -endY; //Y座標逆
        // The step is computed in world space from the current position and the target, both
        // mapped through the UI root, because UpdateMove translates in world space. For example,
        // with the root scaled 0.01, a local distance of 200 over 20 frames gives 0.1 world units
        // per call.
        var start = UCanvas.UIRoot.transform.TransformPoint(rImg_rt.localPosition);
        var end = UCanvas.UIRoot.transform.TransformPoint(new Vector3(endX, endY, 0f));

        changeX = (end.x - start.x) / frames; //増減X
        changeY = (end.y - start.y) / frames; //増減Y
        currentLocation = rImg_rt.localPosition;
        moveFrames = frames;
        isMove = true;
    }

    public void UpdateMove()
    {
        //移動を試行
        currentLocation.x = currentLocation.x + changeX; //増加処理
        currentLocation.y = currentLocation.y + changeY;
        // The counter must reach exactly 0 to stop, so frames must be positive; stopping also
        // clears the shared OVal.bMovePic flag.
        moveFrames--; //フレーム数処理
        if (moveFrames == 0)
        {
            OVal.bMovePic = false;
            isMove = false;//画像動作終了;
        }

        // Moves by the world-space step; currentLocation is only tracked and never written back.
        rImg_rt.Translate(new Vector3(changeX, changeY, 0), Space.World);
    }

    /// <summary>回転開始</summary>
    /// <param name="angle">回転角度</param>
    /// <param name="frame">フレーム数</param>
    public void RotateAnimation(int angle, int frame, int type, int x = 0, int y = 0)
    {
        SetRotation();
        // The whole turn is the target minus the current Z angle, split evenly; for example, 90
        // from 0 over 9 frames gives 10 per frame.
        changeR = (angle - rImg_rt.eulerAngles.z) / frame;
        stepR = changeR;
        rotateFrames = frame;
        currentAngle = rImg_rt.eulerAngles;
        switch ((Rotatetype)type)
        {
            case Rotatetype.center:
                // Pivot offsets are measured from the top-left anchor. When mirrored, X is negated
                // because the 180° Y rotation flips the local X axis. A 200×100 image gets (100,
                // -50), or (-100, -50) when mirrored.
                if (!Mirror)
                {
                    _pivot = new Vector3(rImg_rt.sizeDelta.x / 2f, -rImg_rt.sizeDelta.y / 2f, 0);
                }
                else
                {
                    _pivot = new Vector3(-rImg_rt.sizeDelta.x / 2f, -rImg_rt.sizeDelta.y / 2f, 0);
                }
                break;
            case Rotatetype.leftop:
                _pivot = new Vector3(0, 0, 0);
                break;
            case Rotatetype.point:
                if (!Mirror)
                {
                    _pivot = new Vector3(x, -y, 0);
                }
                else
                {
                    _pivot = new Vector3(-x, -y, 0);
                }
                break;
        }

        isRotation = true;
    }

    /// <summary>回転処理</summary>
    public void UpdateRotate()
    {

        // After the first call, each call undoes the previous cumulative turn and applies a larger
        // one from the start. With stepR 10 this gives +10, then -10 and +20, then -20 and +30, so
        // after n calls the image is turned n times stepR.
        if (!firstRotate)
        {
            rImg_rt.transform.RotateAround(rImg_rt.transform.TransformPoint(_pivot), new Vector3(0f, 0f, 1f), -changeR);
            changeR = changeR + stepR;
        }
        else
        {
            firstRotate = false;
        }

        rotateFrames--; //フレーム数処理
        if (rotateFrames == 0)
        {
            isRotation = false;
        }

        rImg_rt.transform.RotateAround(rImg_rt.transform.TransformPoint(_pivot), new Vector3(0f, 0f, 1f), changeR);
    }

    /// <summary>拡大縮小開始</summary>
    /// <param name="startZoomX">拡大縮小X初期化値</param>
    /// <param name="startZoomY">拡大縮小Y初期化値</param>
    /// <param name="endZoomX">拡大縮小X最終値</param>
    /// <param name="endZoomY">拡大縮小Y最終値</param>
    /// <param name="frames">フレーム数</param>
    public void ZoomAnimation(float startZoomX, float startZoomY, float endZoomX, float endZoomY, int frames)
    {
        SetRotation();
        // For example, 1 to 2 over 10 frames gives 0.1 per UpdateZoom call; the start value takes
        // effect only on the first update, as start plus one step.
        changeZoomX = (endZoomX - startZoomX) / frames;
        changeZoomY = (endZoomY - startZoomY) / frames;
        currentScale = new Vector3(startZoomX, startZoomY, 1);
        zoomFrames = frames;
        isZoom = true;
    }

    /// <summary>拡大縮小開始</summary>
    /// <param name="endZoomX">拡大縮小X最終値</param>
    /// <param name="endZoomY">拡大縮小Y最終値</param>
    /// <param name="frames">フレーム数</param>
    public void ZoomAnimation(float endZoomX, float endZoomY, int frames)
    {
        SetRotation();
        // The change is measured from the actual current localScale.
        changeZoomX = (endZoomX - rImg_rt.localScale.x) / frames;
        changeZoomY = (endZoomY - rImg_rt.localScale.y) / frames;
        currentScale = rImg_rt.localScale;
        zoomFrames = frames;
        isZoom = true;
    }

    /// <summary>拡大率の処理</summary>
    public void UpdateZoom()
    {
        //拡大縮小を試行する
        currentScale.x = currentScale.x + changeZoomX;
        currentScale.y = currentScale.y + changeZoomY;
        zoomFrames--; //フレーム数処理
        // The count must hit exactly 0 to stop; stopping also clears the shared OVal.bMovePic
        // flag.
        if (zoomFrames == 0)
        {
            OVal.bMovePic = false;
            isZoom = false;
        }

        // The scale is written absolutely, and zoomX and zoomY are synced so that ZoomX, ZoomY and
        // isInRange see the animated value.
        rImg_rt.localScale = currentScale;
        zoomX = currentScale.x;
        zoomY = currentScale.y;
    }

    public void StopAnimation()
    {
        // Clears every flag and leaves the image at whatever step it reached; clearing isDynamic
        // also makes BeginDynamic do nothing.
        isFade = false;
        isMove = false;
        isZoom = false;
        isDynamic = false;
        isRotation = false;
    }
    /// <summary>被写体動画開始</summary>
    public void UpdateAnimList()
    {
        for (int i = 0; i < animList.Count; i++)
        {
            // Each call advances every child by one tick. A child acts only if it is dynamic,
            // which InitDynamic sets.
            animList[i].BeginDynamic();
        }

    }

    /// <summary>動的画像処理</summary>
    public void BeginDynamic()
    {
        if (isDynamic)
        {

            // A followText animation plays only while OVal.canvas.message has no pending press, no
            // draw wait, no pause and aniBegin set. With a followname, the current name must also
            // match. Otherwise it returns to frame 0, sends that frame to the mix handler and
            // stops playing.
            if (dynamictype == Dynamictype.followText)
            {
                if (!string.IsNullOrEmpty(followname))
                {
                    if (followname.Equals(OVal.canvas.message.currentName) && !OVal.canvas.message.WaitPress
                        && OVal.canvas.message.DrawWait == 0 && !OVal.canvas.message.pause && OVal.canvas.message.aniBegin)
                    {
                        isPlayingDynamic = true;
                    }
                    else
                    {
                        currentTexture = 0;
                        SetRImgPic(piclis[currentTexture]);
                        if (mixPicHandle != null)
                        {
                            mixPicHandle(piclis[currentTexture]);
                        }
                        isPlayingDynamic = false;
                    }
                }
                else
                {
                    if (!OVal.canvas.message.WaitPress && OVal.canvas.message.DrawWait == 0 &&
                        !OVal.canvas.message.pause && OVal.canvas.message.aniBegin)
                    {
                        isPlayingDynamic = true;
                    }
                    else
                    {
                        currentTexture = 0;
                        SetRImgPic(piclis[currentTexture]);
                        if (mixPicHandle != null)
                        {
                            mixPicHandle(piclis[currentTexture]);
                        }
                        isPlayingDynamic = false;
                    }
                }
            }

            if (isPlayingDynamic)
            {
                //まだ再生する
                frame++;
                // framespace gives the ticks per frame, and frameindex starts at 1, wrapping to 0
                // after the last entry. With {5, 3}, the first change comes after 3 ticks, then
                // index 0 waits 5.
                if (framespace.Count >= 2)
                {
                    if (frame >= framespace[frameindex])
                    {

                        frameindex++;
                        if (frameindex >= framespace.Count)
                        {
                            frameindex = 0; //初期化
                        }
                        frame = 0;
                        currentTexture++;
                        // Past the last texture, wholeonce stops on the final frame and stays
                        // stopped, since only followText sets playback back on; other types loop
                        // to frame 0.
                        if (currentTexture >= piclis.Count)
                        {
                            //最後尾になったら消す
                            if (dynamictype == Dynamictype.wholeonce)
                            {
                                isPlayingDynamic = false;
                                return;
                            }
                            else
                            {
                                currentTexture = 0;
                            }
                        }
                        SetRImgPic(piclis[currentTexture]);
                        if (mixPicHandle != null)
                        {
                            mixPicHandle(piclis[currentTexture]);
                        }

                    }
                }
                else
                {
                    // With one duration entry the frame never advances and frame 0 is re-sent to
                    // the mix handler each tick; with no entries nothing happens.
                    if (framespace.Count == 1 && mixPicHandle != null)
                    {
                        mixPicHandle(piclis[0]);
                    }

                }
            }
        }
    }
    public void SetDynamicPic(List<Texture2D> pics, Dofadata data)
    {

        isDynamic = true;
        // The previous list is emptied for anyone else holding it, and the new one is kept by
        // reference, not copied.
        if (piclis != null)
        {
            piclis.Clear();
        }

        piclis = null;
        piclis = pics;
        ofadata = data;

        InitDynamic();
    }

    private void InitDynamic()
    {
        // Builds one child per FrameDataIndex key that also has an entry in _anitype; keys without
        // a type are skipped.
        animList.Clear();
        foreach (var item in ofadata.FrameDataIndex.Keys)
        {
            if (ofadata._anitype.ContainsKey(item))
            {

                // Each child is parented under this image's GameObject and starts with this
                // image's current Opacity.
                URawImage anim = new URawImage(gameObject);
                if (!animList.Contains(anim))
                {
                    animList.Add(anim);
                    anim.isDynamic = true;

                    anim.rImg_rt.pivot = new Vector2(0f, 1f);
                    anim.SetRImgLocation(0, 0);
                    anim.Opacity = Opacity;
                    anim.dynamictype = (Dynamictype)ofadata._anitype[item];
                    anim.framespace = ofadata.FrameTime[item];
                    if (anim.dynamictype==Dynamictype.followText)
                    {
                        anim.followname = ofadata.followname;
                    }
                }
                else
                {
                    return;
                }

                // FrameDataIndex[item] holds indexes into the shared ofadata.piclis, so children
                // reference the same textures. For example, {2, 5} gives textures 2 and 5 and
                // shows 2 first, so each index list must be non-empty.
                for (int i = 0; i < ofadata.FrameDataIndex[item].Count; i++)
                {
                    anim.piclis.Add(ofadata.piclis[ofadata.FrameDataIndex[item][i]]);
                }

                anim.SetRImgPic(ofadata.piclis[ofadata.FrameDataIndex[item][0]]);
            }
        }
    }

    private void SetPic(Texture2D _tx)
    {
        // The current texture must be a readable Texture2D. When sizes differ, the frame's area is
        // read from the top-left of the background; texture rows count from the bottom, so an
        // 800×600 background and a 200×100 frame start at row 500.
        Texture2D bgTex = (Texture2D)rImg.texture;
        int tx_width = _tx.width;
        int tx_height = _tx.height;

        if (tx_width != bgTex.width || tx_height != bgTex.height)
        {
            bgpixels = bgTex.GetPixels(0, bgTex.height - tx_height, tx_width, tx_height);
        }
        else
        {
            bgpixels = bgTex.GetPixels();
        }

        var animPixels = _tx.GetPixels();
        for (int j = 0; j < tx_height; j++)
        {
            for (int k = 0; k < tx_width; k++)
            {
                var index = j * tx_width + k;
                var c = animPixels[index];

                // Fully transparent frame pixels are skipped. Elsewhere, the frame's color
                // replaces the background's where the frame is at least as opaque, and the
                // background alpha is kept.
                if (c.a == 0)
                {
                    continue;
                }

                if (c.a >= bgpixels[index].a)
                {
                    bgpixels[index].r = c.r;
                    bgpixels[index].g = c.g;
                    bgpixels[index].b = c.b;
                }
            }
        }

        // The block goes back to the same place and Apply uploads it. The texture changes in
        // place, and going through SetRImgPic counts it like any other set unless this image is
        // dynamic.
        bgTex.SetPixels(0, bgTex.height - tx_height, tx_width, tx_height, bgpixels);
        bgTex.Apply();
        SetRImgPic(bgTex);
    }

    public bool isInRange()
    {

        float x = Input.mousePosition.x;
        float y = Input.mousePosition.y;

        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(x, y, Input.mousePosition.z));
        // The mouse is converted into the image layer's local space, ignoring depth.
        Vector3 mousePosL = UCanvas.ImgLayer.transform.InverseTransformPoint(mousePos);
        var mpl = new Vector3(mousePosL.x, mousePosL.y, 0);

        float height = rImg_rt.sizeDelta.y * zoomY;
        float width = rImg_rt.sizeDelta.x * zoomX;

        // The hit box starts at localPosition and extends right by width×zoomX and down by
        // height×zoomY. At (100, -50) with size 200×100 and zoom 1, x must be 100..300 and y
        // -150..-50.
        if (mpl.x < rImg_rt.localPosition.x||mpl.x> rImg_rt.localPosition.x+width||
            mpl.y< rImg_rt.localPosition.y-height || mpl.y > rImg_rt.localPosition.y)
        {
            return false;
        }

        return true;
    }

    public void IDisposePic()
    {
        // Only hides the children; nothing is destroyed or released.
        if (animList.Count>0)
        {
            for (int i = 0; i < animList.Count; i++)
            {
                animList[i].Visible = false;
            }
        }

    }
}
