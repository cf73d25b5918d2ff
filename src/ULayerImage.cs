/*
 * Wraps a URawImage in a layer that takes top-left coordinates with y growing downward, negating y
 * before writing Unity local positions. Move, zoom and rotate animations are stepped per frame:
 * each *Animation call stores a per-frame delta and a frame count and sets isMove, isZoom or
 * isRotation, and the owner is expected to call the matching Update method once per frame while
 * that flag is true. Fade and image-swap animations are forwarded to the wrapped URawImage. Zoom
 * is kept in zoomX/zoomY and applied multiplied by Factor, and per-type rotation state lives in
 * lastangle and lasttype.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ULayerImage
{
   

    public URawImage rImg;//继承于uobject(父类为uwidget)
    private GameObject rImg_obj;
    public RectTransform rImg_rt;
    
 
    private bool mirror;

    //动画参数
    public bool isMove = false;     //对象是否在移动中
    private float changeX;
    private float changeY;
    private Vector3 currentLocation;
    private int moveFrames;

    public bool isZoom = false; //对象是否正在缩放中
    private float changeZoomX;
    private float changeZoomY;
    private Vector3 currentScale;
    private int zoomFrames;

    public bool isRotation = false;    //对象是否正在旋转
    private float changeR ;
    private Vector3 currentAngle;//当前角度
    private Vector3 _pivot;
    private int rotateFrames;//完成圆周运动所需帧数

    private float zoomX = 1f;    //x放大倍数
    private float zoomY = 1f;    //y放大倍数
    private float _factor = 1f;  //输出比例因子

    /// <summary>
    /// Last target angle in whole degrees for each rotation type; RotateAnimation uses it to turn a
    /// new absolute target into a per-frame step.
    /// </summary>
    private Dictionary<int,int> lastangle = new Dictionary<int,int>();//保存上一个角度
    /// <summary>
    /// 0 means no rotation has run yet, so neither the leftover correction nor the type-change
    /// reset applies.
    /// </summary>
    private int lasttype=0;//保存上一个类型

    public ULayerImage(GameObject parent = null)
    {
        rImg_obj = Object.Instantiate(Resources.Load("Prefab/LayImage")) as GameObject;
        if (parent != null)
        {
            rImg_obj.transform.SetParent(parent.transform);
        }
        else
        {
            rImg_obj.transform.parent = UCanvas.UIRoot.transform;
        }

        rImg = new URawImage(rImg_obj);
        rImg.disposeevent += Dispose;
        rImg.SetRImgLocation(0, 0);
        rImg_rt = rImg_obj.GetComponent<RectTransform>();
        rImg_rt.localScale = new Vector3(1f, 1f, 1f);
    }

    public GameObject gameObject
    {
        get { return rImg_obj; }
    }
    //名称
    public string Name
    {
        get { return rImg_obj.name; }
        set { rImg_obj.name = value; }
    }
    public float X
    {
        get
        {
            return rImg_rt.localPosition.x;
        }
        set
        {
            this.rImg_rt.localPosition = new Vector3(value, this.rImg_rt.localPosition.y, this.rImg_rt.localPosition.z);
        }
    }
    public float Y
    {
        get
        {
            return rImg_rt.localPosition.y;
        }
        set
        {//设定y坐标，Unity是以屏幕左下角为原点建立直角坐标，这将不能直接沿用之前的坐标系统，要作一个转换
            // The getter returns the raw Unity value, so setting Y = 50 reads back as -50.
            this.rImg_rt.localPosition = new Vector3(this.rImg_rt.localPosition.x, -value, this.rImg_rt.localPosition.z);
        }
    }
    public float Width
    { get { return rImg.rImg_rt.sizeDelta.x; } }
    public float Height
    { get { return rImg.rImg_rt.sizeDelta.y; } }

    public void SetRImgLocation(int left, int top)
    {
        this.rImg_rt.localPosition = new Vector3(left, -top, 0f);
        if (Mirror)
        {
            // Width and Height read the wrapped image's rect, so this copies its size onto the
            // layer rect, which matters when mirrored because the pivot then sits at the right
            // edge.
            rImg_rt.sizeDelta = new Vector2(Width, Height);
        }
    }
    public bool Visible
    {
        get { return this.rImg_obj.activeSelf; }
        set
        {
            this.rImg_obj.SetActive(value);
            this.rImg.gameObject.SetActive(value);
        }
    }
    //设置缩放后，根据放大倍率设置显示效果
    private void SetScale()
    {
        SetRotation();
        // Factor scales both axes on output only; zoomX/zoomY keep the unscaled values, e.g. zoomX
        // 2 with Factor 0.5 gives localScale.x 1.
        rImg_rt.localScale = new Vector3(zoomX * Factor, zoomY * Factor, 1);
    }
    public void SetColor(OColor c)
    {
        // Only alpha is rescaled from 0–255 to 0–1; R, G and B are passed to Color unchanged.
        rImg.rImg.color = new Color(c.R, c.G, c.B, c.A / 255f);
    }
    //设置可视范围
    public void SetDisplay(bool isShow)
    {
        rImg_obj.SetActive(isShow);
    }

    public float Opacity
    {
        get { return this.rImg.Opacity; }
        set { this.rImg.Opacity = value; }
    }//不透明度

    //x放大倍数
    public float ZoomX
    {
        get {return this.zoomX;}
        set {
            this.zoomX = value;
            SetScale();
        }
    }

    //输出放大倍数
    public float Factor
    {
        get { return _factor; }
        set { this._factor = value;
            // The scale is not reapplied here; a new Factor takes effect on the next SetScale or
            // UpdateZoom.
            OVal.texRatio = 1.0f;
        }
    }

    //y放大倍数
    public float ZoomY
    {
        get {return this.zoomY;}
        set {
            this.zoomY = value;
            SetScale();
        }
    }
    public bool Mirror//左右翻转
    {
        get { return this.mirror; }
        set { this.mirror = value;
            SetRotation();
        }
    }
    /// <summary>
    /// Writes absolute euler angles, so any Z rotation on this rect is reset whenever this runs,
    /// including from ZoomX/ZoomY and at the start of each Zoom or RotateAnimation. With pivot
    /// (1,1) and a 180° Y turn, local x from -width to 0 lands at 0 to width in the parent, the
    /// same area the unmirrored rect covers with pivot (0,1).
    /// </summary>
    private void SetRotation()
    {
        if (mirror)
        {
            //左右翻转
            rImg_rt.pivot = new Vector2(0.5f, 1);
            rImg_rt.eulerAngles = new Vector3(0, 180, 0);
            rImg_rt.pivot = new Vector2(1, 1);
        }
        else
        {
            rImg_rt.pivot = new Vector2(0.5f, 1);
            rImg_rt.eulerAngles = new Vector3(0, 0, 0);
            rImg_rt.pivot = new Vector2(0, 1);
        }
    }
    private void Dispose()
    {
        // Runs on the wrapped image's disposeevent, returning the layer to unit scale, no zoom, no
        // mirror and no remembered angles.
        rImg_rt.localScale = new Vector3(1,1,1);
       rImg_rt.sizeDelta = new Vector2(1,1);
        zoomX = 1;
        zoomY = 1;
        Mirror = false;
        lastangle.Clear();
    }
    //渐变 包括淡入和淡出
    public bool isFade
    {
        get { return rImg.isFade; }
        set { rImg.isFade = value; }
    }

    public void FadeAnimation(float startOpacity, float endOpacity, int frames)
    {
        rImg.FadeAnimation(startOpacity, endOpacity, frames);
    }
    public void FadeAnimation(float endOpacity, int frames)
    {
        rImg.FadeAnimation(endOpacity, frames);
    }
    //完成后调用
    public void UpdateFade()
    {
        rImg.UpdateFade();
    }

    //移动
    public void MoveAnimation(float startX, float startY, float endX, float endY, int frames)
    {
        // Caller y values are top-down, so both are negated into Unity space. Example: (0,0) to
        // (100,50) over 10 frames gives steps of 10 and -5, ending at local (100,-50) after ten
        // UpdateMove calls. frames should be at least 1, since UpdateMove stops only when its
        // count reaches exactly zero.
        endY = -endY;
        startY = -startY;
        changeX = (endX - startX) / frames;
        changeY = (endY - startY) / frames;
        currentLocation = new Vector3(startX, startY, 0.0f);
        moveFrames = frames;
        isMove = true;
    }

    //只需定义终点坐标，起点为当前位置
    public void MoveAnimation(float endX, float endY, int frames)
    {
        //目标坐标
        endY = -endY;


        // The start is the current local position, already in Unity space, so only the target y is
        // negated.
        Vector3 start = rImg_rt.localPosition;
        Vector3 end = new Vector3(endX, endY, 0.0f);

        changeX = (end.x - start.x) / frames;
        changeY = (end.y - start.y) / frames;
        currentLocation = rImg_rt.localPosition;
        moveFrames = frames;
        isMove = true;
    }
    public void UpdateMove()
    {
        currentLocation.x += changeX;
        currentLocation.y += changeY;

        moveFrames--;
        if (moveFrames == 0)
        {
            // The shared OVal.bMovePic flag is cleared when the move ends.
            OVal.bMovePic = false;
            isMove = false;
        }


        rImg_rt.localPosition = currentLocation;
    }

    //缩放
    public void ZoomAnimation(float startZoomX, float startZoomY, float endZoomX, float endZoomY, int frames)
    {
        SetRotation();

        changeZoomX = (endZoomX - startZoomX) / frames;
        changeZoomY = (endZoomY - startZoomY) / frames;
        currentScale = new Vector3(startZoomX, startZoomY, 1.0f);
        zoomFrames = frames;
        isZoom = true;
    }

    //只需定义终点缩放，起点为当前缩放
    public void ZoomAnimation(float endZoomX, float endZoomY, int frames)
    {
        SetRotation();

        // Starting from zoomX/zoomY works because UpdateZoom writes the animated scale back into
        // them every frame.
        changeZoomX = (endZoomX - zoomX) / frames;
        changeZoomY = (endZoomY - zoomY) / frames;
        currentScale = new Vector3(zoomX, zoomY, 1.0f);
        zoomFrames = frames;
        isZoom = true;
    }
    public void UpdateZoom()
    {
        currentScale.x += changeZoomX;
        currentScale.y += changeZoomY;
        zoomFrames--; 
        if (zoomFrames == 0)
        {
            OVal.bMovePic = false;
            isZoom = false;
        }


        rImg_rt.localScale = currentScale * Factor;
        zoomX = currentScale.x;
        zoomY = currentScale.y;
      
    }

    //动态切换图片
    public bool isDynamic
    {
        get { return rImg.isDynamic; }
        set { rImg.isDynamic = value; }
    }
    public void UpdateAnimList()
    {
        rImg.UpdateAnimList();
    }

    //自定义设置贴图
    public void SetRImgPic(Texture2D tx)
    {
        rImg.SetRImgPic(tx);
        rImg_rt.sizeDelta = rImg.rImg_rt.sizeDelta;
    }

    public void RotateAnimation(int angle, int frame, int type,int x=0,int y=0)
    {
            SetRotation();
        //变向问题
            if (rotateFrames > 0 && lasttype != 0)
            {//把剩余的转完
                lastangle[lasttype] -= (int)(changeR * rotateFrames);
            }

            //更改角速度
            if (!lastangle.ContainsKey(type))
            {
                changeR = (float)angle / frame;
                lastangle.Add(type, angle);
            }
            else
            {//中途变向，最终角度为数值绝对角度，例如30度到10度其实是30度顺时针到10度
                // Continuing that example, a new target of 30 over 6 frames gives (30 - 36) / 6 =
                // -1° per frame; the target is absolute, not added to the old one.
                changeR = ((float)angle - lastangle[type]) / frame;
                lastangle[type] = angle;
            }

            if (lasttype!=type&&lasttype!=0)
            {//中途改变角度类型
                // Switching rotation type resets the wrapped image's mirror and position before
                // the new pivot is used.
                rImg.Mirror = false;
                rImg.SetRImgLocation(0, 0);
            }
            lasttype = type;

            rotateFrames = frame;
            currentAngle = rImg_rt.eulerAngles;//当前角度

            // _pivot is in pixels in this rect's local space, y down from the top edge; when
            // mirrored x is negated because the pivot sits on the right edge, so the point lands
            // on the same on-screen spot.
            switch ((Rotatetype)type)
            {
                case Rotatetype.center:
                    //中心旋转
                    if (!Mirror)
                    {
                    _pivot=new Vector3(rImg.rImg_rt.sizeDelta.x / 2, -rImg.rImg_rt.sizeDelta.y / 2, 0);
                    }
                    else
                    {
                        //镜像后
                        _pivot = new Vector3(-rImg.rImg_rt.sizeDelta.x/2, -rImg.rImg_rt.sizeDelta.y / 2, 0);
                    }
                    break;
                case Rotatetype.leftop:
                    //左上角为原点
                    _pivot=new Vector3(0,0,0);
                    break;
                case Rotatetype.point:
                    //左上角为原点
                    if(!Mirror)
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
    
    public void UpdateRotate()
    {
            // Each call turns the wrapped rect by changeR degrees about the Z axis through the
            // world position of _pivot; the count drops first, so the last of frame calls clears
            // isRotation and still applies its step.
            rotateFrames--;
        if (rotateFrames == 0)
        {
            isRotation = false;
        }
        //****千万注意单位统一为像素！并且Y轴方向与unity坐标轴方向一致！****
        rImg.rImg_rt.transform.RotateAround(rImg_rt.transform.TransformPoint(_pivot), new Vector3(0, 0, 1), changeR);

    }

    /// <summary>
    /// Only clears the flags; the image stays where the interrupted animation left it, and
    /// OVal.bMovePic is not reset.
    /// </summary>
    public void StopAnimation()
    {
        isFade = false;
        isMove = false;
        isZoom = false;
        isDynamic = false;
        isRotation = false;
    }

    //判断鼠标是否在元素坐标中,多用于点击时对象是否处于某点
    public bool isInRange()
    {
        // The mouse goes from screen to world through the main camera, then into
        // UCanvas.ImgLayer's local space, and is tested against a box whose top-left is this
        // rect's local position, extending width × zoomX right and height × zoomY down.
        float tx = Input.mousePosition.x;
        float ty = Input.mousePosition.y;

        Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(tx, ty, Input.mousePosition.z));
        Vector3 localworld = UCanvas.ImgLayer.transform.InverseTransformPoint(world);


        Vector3 pos = new Vector3(localworld.x, localworld.y, 0);
        float ImgWidth = rImg.rImg_rt.sizeDelta.x * zoomX;
        float ImgHeight = rImg.rImg_rt.sizeDelta.y * zoomY;

        if (pos.x < rImg_rt.localPosition.x || pos.x > rImg_rt.localPosition.x + ImgWidth || pos.y < rImg_rt.localPosition.y - ImgHeight | pos.y > rImg_rt.localPosition.y)
            return false;


        return true;
    }

}
