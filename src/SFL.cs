/*
 * Shows a loading screen while a bitmap font is read, then replaces the current scene with a new
 * SStart. Init creates four raw images on the UI root, picks their pictures and positions by the
 * design width, and leaves them hidden. Each update either sees UFont report the font ready,
 * destroys the images and assigns OVal.scene, or advances a three-frame animation, shows the
 * images and stretches the scroll bar by the read progress. dispose hides and destroys the same
 * four images.
 */
using NGEnum;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

class SFL : SBase
{
    /// <summary>
    /// Animated picture whose image update swaps each call among three frames.
    /// </summary>
    URawImage loadingTx;
    /// <summary>
    /// 進程條的bg
    /// </summary>
    URawImage loadingBack;
    /// <summary>
    /// 進度條
    /// </summary>
    URawImage loadingScroll;
    /// <summary>
    /// 进度条提示图片
    /// </summary>
    URawImage loadingTips;
    /// <summary>
    /// 进度条的长度
    /// </summary>
    float startLength;

    /// <summary>
    /// Frame index in the range 1 to 3; update advances it before loading, so the first frame shown
    /// is r2(1).png.
    /// </summary>
    int nowPicture = 1;

    public SFL(){
        
    }

    public override void Init()
    {
        OVal.print(">>> SFL : 解釋器Loading界面初始化");
        Vector3 UIRootPos = UCanvas.UIRoot.transform.position;

        float designWidth = OVal.data.GWidth;
        float designHeight = OVal.data.GHeight;

        loadingBack = new URawImage(UCanvas.UIRoot);
        if (OVal.data.GWidth == 540)
        {
            loadingBack.SetRImgPic(OBitmap.LoadBitmap("back_pro_back1.png"));
        }
        else
        {
            loadingBack.SetRImgPic(OBitmap.LoadBitmap("back_pro_back.png"));
        }
        loadingBack.SetRImgLocation(0, 0);
        loadingBack.SetDisplay(false);

        loadingScroll = new URawImage(UCanvas.UIRoot);
        if (OVal.data.GWidth == 540)
        {
            loadingScroll.SetRImgPic(OBitmap.LoadBitmap("scorllbar_pro1.png"));
        }
        else
        {
            loadingScroll.SetRImgPic(OBitmap.LoadBitmap("scorllbar_pro.png"));
        }
        // Offsets depend on loadingBack's size, so the back picture must be set first; for a 960
        // design width, x is 44% of the back width minus 20.
        if (OVal.data.GWidth == 960)
        {
            loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.44) - 20, Convert.ToInt32(loadingBack.Height * 0.49));
        }
        else if (OVal.data.GWidth == 1280)
        {
            loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.57) + 40 - 50, Convert.ToInt32(loadingBack.Height * 0.88) - 120);
        }
        else if (OVal.data.GWidth == 540)
        {
            loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.42) - 20, Convert.ToInt32(loadingBack.Height * 0.001));
        }
        else
        {
            loadingScroll.SetRImgLocation(Convert.ToInt32(loadingBack.Width * 0.35) + 50 + 20, Convert.ToInt32(loadingBack.Height * 0.55) - 30);
        }
        loadingScroll.SetDisplay(false);
       
        // Full bar width, read before any resize; update multiplies it by progress, so progress
        // 0.5 on a 400-wide bar gives 200.
        startLength = loadingScroll.Width;

        loadingTx = new URawImage(UCanvas.UIRoot);
        if (OVal.data.GWidth == 540)
        {
            loadingTx.SetRImgLocation(Convert.ToInt32(-loadingBack.Width / 2.7), Convert.ToInt32(loadingBack.Height / 4.7));
        }
        else
        {
            loadingTx.SetRImgLocation(0, 0);
        }
        loadingTx.SetDisplay(false);

        System.Random rand = new System.Random();

        loadingTips = new URawImage(UCanvas.UIRoot);
        if (OVal.data.GWidth == 540)
        {
            loadingTips.SetRImgPic(OBitmap.LoadBitmap("TIP_shu.png"));
            loadingTips.SetRImgLocation(0,0);
        }
        else
        {
            // rand.Next(1, 6) returns 1 to 5, so one of five tips pictures is chosen per Init.
            loadingTips.SetRImgPic(OBitmap.LoadBitmap("tips_" + rand.Next(1, 6) + ".png"));
        }
        // Applies to both branches, so the tips image always starts at 0, 0.
        loadingTips.SetRImgLocation(0, 0);
        loadingTips.SetDisplay(false);
    }

    public override void update()
    {
        // After this branch runs, this scene's images are gone and the newly assigned scene takes
        // over.
        if (UFont.BitmapFontReady)
        {
            loadingTx.DestroyRImg();
            loadingBack.DestroyRImg();
            loadingScroll.DestroyRImg();
            loadingTips.DestroyRImg();
            OVal.scene = new SStart();
        }
        else
        {
            if (nowPicture == 1)
                nowPicture = 2;
            else if (nowPicture == 2)
                nowPicture = 3;
            else
                nowPicture = 1;

            loadingTx.SetRImgPic(OBitmap.LoadBitmap("r" + nowPicture + "(1).png"));

            loadingTx.SetDisplay(true);
            loadingBack.SetDisplay(true);
            loadingTips.SetDisplay(true);
            float process = UFont.GetReadProcessCount();
            // The bar stays hidden until progress passes 0.1, and at 1 or more it is not resized,
            // keeping its last width.
            if (process > 0.1f && process < 1f)
            {
                loadingScroll.SetDisplay(true);
                loadingScroll.SetSize(startLength*process, loadingScroll.Height);
            }
            OVal.print(process + "," + startLength);
        }
    }

    /// <summary>
    /// Each image is hidden before being destroyed.
    /// </summary>
    public override void dispose()
    {
        loadingTx.SetDisplay(false);
        loadingTx.DestroyRImg();
        loadingBack.SetDisplay(false);
        loadingBack.DestroyRImg();
        loadingScroll.SetDisplay(false);
        loadingScroll.DestroyRImg();
        loadingTips.SetDisplay(false);
        loadingTips.DestroyRImg();
    }
}
