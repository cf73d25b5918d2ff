/*
 * Loads a frame animation package from bytes supplied by the Android activity. Parse reads, in
 * fixed order: a prefix, paired descriptions, an optional background, each part's frame lists,
 * then the part images. Images that fail to decode are skipped, so piclis can end up shorter than
 * PartsImageCount. Parsing can stop early and leave later fields empty.
 */
using UnityEngine;
using System.Collections.Generic;
public class Dofadata
{
    ///关键参数
    public string magic;//前缀
    public int DecCount;//用于读取帧数据描述的长度
    public List<string> DecName = new List<string>(); //帧数据描述名
    public List<string> DecValue = new List<string>(); //帧中的数据

    public string name;//图片资源名

    public int BGLength;//背景图的长度
    public int PartsCount;//部件图片的个数
    public int PartsImageCount;//图片个数
    public Texture2D Bg;//背景图片
    public List<string> PartName = new List<string>();
    public List<int> PartFrameCount = new List<int>();//图片个数
    public Dictionary<int, List<int>> FrameDataIndex = new Dictionary<int, List<int>>();//播放行数下标
    public Dictionary<int, List<int>> FrameTime = new Dictionary<int, List<int>>();//帧时间
    public Dictionary<int, int> FrameSpace = new Dictionary<int, int>();//帧时间
    public Dictionary<int, int> _anitype = new Dictionary<int, int>();
    public List<Texture2D> piclis = new List<Texture2D>();
    public string followname;
    public bool IsErrorOfa=false;
    /// <summary>
    /// Initializes a new instance of the <see cref="Dofadata"/> class.
    /// </summary>
    public Dofadata(string filename)
    {
        // The bytes come from getFileBytes on the current Unity activity, so this constructor
        // works only with the Android player.
        AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jobj = jcls.GetStatic<AndroidJavaObject>("currentActivity");
        
        byte[] pDataBuffer = jobj.Call<byte[]>("getFileBytes", filename);
        using (OReadData read = new OReadData(pDataBuffer))
        {
            Parse(read);
        }
    }
    protected void Parse(OrgLoader loader)
    {
        magic = loader.ReadMs();
        DecCount = loader.ReadInt();
        // All names are read before all values, so DecName[i] pairs with DecValue[i].
        for (var i = 0; i < DecCount; i++)
        {
            DecName.Add(loader.ReadString());
        }
        for (var i = 0; i < DecCount; i++)
        {
            DecValue.Add(loader.ReadString());
        }

        name = loader.ReadString();
        BGLength = loader.ReadInt();
       
       
        // A length under 10 means no background: Bg stays null and no image bytes are read here.
        if (BGLength >= 10)
        {
            Bg = ImageHelper.CreateTextureFromBuffer(loader.ReadByte(BGLength));

        }
        PartsCount = loader.ReadInt();
        for (var i = 0; i < PartsCount; i++)
        {
            List<int> index = new List<int>();
            List<int> times = new List<int>();
            string n = loader.ReadString();
             
            PartName.Add(n);
            int framecount = loader.ReadInt();
            PartFrameCount.Add(framecount);
            // Each frame stores its time before its row index. Both dictionaries are keyed by the
            // part's position, 0 to PartsCount - 1.
            for (var j = 0; j < framecount; j++)
            {

                times.Add(loader.ReadInt());
                index.Add(loader.ReadInt());
            }
            FrameDataIndex.Add(i, index);
            FrameTime.Add(i, times);
        }
        PartsImageCount = loader.ReadInt();
        for (var i = 0; i < PartsImageCount; i++)
        {
            // The count does not change inside the loop, so this check acts on the first pass. For
            // example, with 81 images no image is read and IsErrorOfa becomes true.
            if (PartsImageCount > 80)
            {
                IsErrorOfa = true;
                return;
            }

            int len = loader.ReadInt();

            byte[] buffer = loader.ReadByte(len);
            Texture2D tx2d = ImageHelper.CreateTextureFromBuffer(buffer);
            
            if (null == tx2d)
            {
                 
                continue;
            }
            
            
            // For names containing this marker, transparent pixels of each part image are replaced
            // with the background pixel at the same spot. The loop walks the background's width
            // and height, so Bg must already be loaded.
            if (name.IndexOf("时尚少女_540") >-1)
            {
                Color32[] pix = tx2d.GetPixels32();
                Color32[] other = Bg.GetPixels32();
                int width = Bg.width;
                int height = Bg.height;
                // Above 503500 pixels, Parse returns at once, so neither this image nor any later
                // one is added.
                if (pix.Length > 503500)
                {
                    return;
                }
                
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int index = y * width + x;
                        Color32 newcolor = pix[index];
                        Color32 orgColor = other[index];
                        if (newcolor.a == 0)
                        {
                            if (orgColor.a != 0)
                            {
                                newcolor.r = orgColor.r;
                                newcolor.g = orgColor.g;
                                newcolor.b = orgColor.b;
                            }
                            
                            pix[index] = orgColor;


                        }



                    }
                }
                // Apply uploads the merged pixels to the texture.
                tx2d.SetPixels32(pix);
                tx2d.Apply();
            }
           

            piclis.Add(tx2d);
        }

    }
}
