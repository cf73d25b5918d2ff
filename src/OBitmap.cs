/*
 * Loads images as Unity Texture2D objects. LoadBitmap picks a source from the path: the Resources
 * folder, or a byte range in packed files found through OVal.hashResources entries of offset,
 * length and file index. Those bytes come from the main pack, held either in memory as
 * OVal.ResBytes or open as OVal.fileResources, or from a separate update file named by the index.
 * Packed images may be downscaled or compressed, and some have black edges erased, before clamp
 * wrapping and bilinear filtering are set. Reads of up to 5 MB reuse one shared buffer.
 * LoadBitmapByte returns a packed image's raw bytes instead of a texture.
 */
using System.Linq;
using System.IO;
using System;
using UnityEngine;

public class OBitmap
{
    /// <summary>
    /// 共用缓冲区的大小，超过5ｍ的图片将另行分配缓冲区
    /// </summary>
    private const int BUFLEN = 5 * 1024 * 1024;
    /// <summary>
    /// Shared read buffer for packed images up to BUFLEN; larger images get their own array, and
    /// update-file reads allocate per call.
    /// </summary>
    private static byte[] s_buffer = new byte[BUFLEN];

    public static int computeSampleSize(int minSideLength, int maxNumOfPixels)
    {
        int initialSize = 0;
        int roundedSize;
        if (initialSize <= 8)
        {
            roundedSize = 1;
            while (roundedSize < initialSize)
            {
                roundedSize <<= 1;
            }
        }
        else
        {
            roundedSize = (initialSize + 7) / 8 * 8;
        }
        return roundedSize;
    }

    private static int computeInitialSampleSize(int minSideLength, int maxNumOfPixels)
    {
        int lowerBound = 0;
        int upperBound = 0;
        if (upperBound < lowerBound)
        {
            return lowerBound;
        }
        if ((maxNumOfPixels == -1) && (minSideLength == -1))
        {
            return 1;
        }
        if (minSideLength == -1)
        {
            return lowerBound;
        }

        return upperBound;
    }

    public static System.Drawing.Bitmap LoadBitmapAssets(UnityEngine.Resources res, string filename)
    {
        return null;
    }

    public static System.Drawing.Bitmap LoadBitmap(byte[] data)
    {
        return null;
    }

    public static System.Drawing.Bitmap LoadBitmap(UnityEngine.Resources res, int resId)
    {
        return null;
    }



    #region texture

    /// <summary>
    /// Strips ".png" or ".jpg", lowercases and loads from Resources: "UI/Title.png" becomes
    /// "ui/title". Returns null when no texture asset exists.
    /// </summary>
    public static Texture2D LoadBitmapFromResource(string fileName)
    {
        // 去除png后缀名
        if (fileName.Contains(".png"))
        {
            fileName = fileName.Replace(".png", string.Empty);
        }

        // 去除jpg后缀名
        if (fileName.Contains(".jpg"))
        {
            fileName = fileName.Replace(".jpg", string.Empty);
        }

        fileName = fileName.ToLower();

        Texture2D texture = Resources.Load(fileName) as Texture2D;


        if (texture != null)
        {
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
        }
        return texture;
    }

    /// <summary>
    /// 加载图片
    /// 支持jpg　和　png的资源加载，当传入的图片扩展名有问题的时候，则只加载成一个透明的图片
    ///这样可以保证游戏不会中断或者改变流程
    /// </summary>
    /// <param name="fileName">图片路径，一定要带有jpg或者png的扩展名</param>
    /// <returns>生成的图片</returns>
    public static Texture2D LoadBitmap(string fileName)
    {
        Texture2D texture = null;
        // Normalising separators and case first lets the substring tests below match paths written
        // with backslashes or capitals.
        fileName = PathHelper.ReplaceAllBackslashWithSlash(fileName).ToLower();

        // The extension picks the format, ARGB32 with alpha for PNG and RGB24 for JPEG; the 0×0
        // size is a placeholder that LoadImage replaces.
        if (fileName.Contains(".png"))
        {
            texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        }
        else if (fileName.Contains(".jpg"))
        {
            texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
        }
        else//很多玩家，在制作图片时，忘了增加扩展名，如果出现这种情况，那么就绕过这张图片 
        {
            OVal.print(">>> OBitmap：loadbitmap>>>filename has problem>>>" + fileName);
            // A path with no known extension gets a 1×1 texture named OVal.faultTolerantTexture,
            // returned without the wrap and filter settings.
            texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            texture.name = OVal.faultTolerantTexture;
            return texture;
        }
        bool loadcode = false;

        //如果是要按照原来的规则加载的文件，那么就加载　　游戏图片本身就文字灰度
        if (!OVal.bOtherFilesLoadByBit)
        {
            // Unless OVal.bOtherFilesLoadByBit is set, graphics paths containing "other" load from
            // Resources instead of the pack.
            loadcode = fileName.Contains("game/graphics/") && (!fileName.Contains("other"));
        }
        else
        {
            loadcode = fileName.Contains("game/graphics/");
        }



        if (loadcode)
        {
            // Removes the 13 characters of "game/graphics", so "game/graphics/pictures/a.png"
            // becomes the key "/pictures/a.png".
            fileName = fileName.Remove(fileName.IndexOf("game/graphics"), 13);

            int[] local = new int[] { -1, -1 };

            if (OVal.hashResources.Contains(fileName))
            {
                local = (int[])OVal.hashResources[fileName];
                int gameIndex = local[2];
                if (gameIndex <= 0)
                {

                    // Outside the Java backend, on Android or in the editor, bytes are copied from
                    // the in-memory pack OVal.ResBytes instead of the file stream.
                    if (!OVal.isNormalGame && (Application.platform == RuntimePlatform.Android || Application.isEditor))
                    {
                        if ((local[0] + local[1]) <= OVal.ResBytes.Length)
                        {
                            int len = local[1];
                            byte[] buffer = null;
                            // LoadImage is given the whole buffer, so small images reuse the
                            // shared 5 MB array and only larger ones allocate.
                            if (len > BUFLEN)
                            {
                                buffer = new byte[len];
                            }
                            else
                            {
                                buffer = s_buffer;
                            }

                            Array.Copy(OVal.ResBytes, local[0], buffer, 0, local[1]);
                            texture.LoadImage(buffer);

                            // Compression applies only when both sides exceed 1500: 2048×2048 is
                            // compressed and 2048×1024 is not. Compress(false) chooses the
                            // lower-quality mode.
                            if (texture.width > 1500 && texture.height > 1500)
                            {
                                texture.Compress(false);
                                texture.Apply();
                            }

                        }
                    }
                    else if (File.Exists(OVal.ResourcesPath))
                    {
                        if (OVal.fileResources.CanRead)
                        {
                            OVal.fileResources.Seek(local[0], SeekOrigin.Begin);
                            int length = (int)OVal.fileResources.Length;
                            if ((local[0] + local[1]) <= length)
                            {
                                int len = local[1];
                                byte[] buffer = null;
                                if (len > BUFLEN)
                                {
                                    buffer = new byte[len];
                                }
                                else
                                {
                                    buffer = s_buffer;
                                }

                                OVal.fileResources.Read(buffer, 0, local[1]);
                                texture.LoadImage(buffer);

                                // Widths above 4096 are scaled to 2048 with the aspect kept:
                                // 6000×3000 becomes 2048×1024, and OVal.texRatio becomes
                                // 6000/2048, about 2.93.
                                if (texture.width > 4096)
                                {
                                    int sourceHeight = 2048 * texture.height / texture.width;

                                    int oldWidth = texture.width;
                                    texture = ScaleTexture(texture, 2048, sourceHeight);
                                    OVal.texRatio = (float)oldWidth / texture.width;
                                }

                                // A height above 4096 is scaled to 2048 the same way, and its
                                // ratio is multiplied into OVal.texRatio.
                                if (texture.height > 4096)
                                {
                                    int sourceWidth = 2048 * texture.width / texture.height;

                                    int oldHeight = texture.height;
                                    texture = ScaleTexture(texture, sourceWidth, 2048);
                                    OVal.texRatio = OVal.texRatio * oldHeight / texture.height;
                                }

                                if (texture.width > 1500 && texture.height > 1500)
                                {
                                    texture.Compress(false);
                                    texture.Apply();
                                }

                            }
                            else
                            {
                                OVal.print(">>> OBitmap：Out of File Range!" + fileName);
                            }
                        }
                        else
                        {
                            OVal.print(">>> OBitmap：File Cannot be Read!" + fileName);
                        }
                    }
                }
                else
                {
                    // An index above 0 points to a separate file beside the main pack, e.g. index
                    // 3 reads "UpdateResources+3.oge" in the directory of OVal.ResourcesPath; that
                    // file is opened read-only for this call only.
                    string resfiledir = System.IO.Path.GetDirectoryName(OVal.ResourcesPath);//也是获取文件的目录
                    string resfilepath = resfiledir + "/UpdateResources+" + gameIndex + ".oge";
                    if (File.Exists(resfilepath))
                    {
                        using (FileStream fsres = new FileStream(resfilepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            fsres.Seek(local[0], SeekOrigin.Begin);
                            int length = (int)fsres.Length;
                            if ((local[0] + local[1]) <= length)
                            {
                                byte[] buffer = new byte[local[1]];
                                fsres.Read(buffer, 0, local[1]);
                                texture.LoadImage(buffer);



                                if (texture.width > 1500 && texture.height > 1500)
                                {
                                    texture.Compress(false);
                                    texture.Apply();
                                }

                            }
                            else
                            {
                                OVal.print(">>> OBitmap：Out of File Range!" + fileName);
                            }
                        }
                    }
                }
            }
            else
            {
                // With no entry, the empty 0×0 placeholder stays and is still returned with the
                // filter settings below.
                OVal.print(">>> OBitmap：No Such File in Resources.org! <" + fileName + ">");
            }
        }
        else//默认游戏中的文件是按照文件字节加载的
        {
            if (fileName.Contains(".png"))
            {
                fileName = fileName.Replace(".png", string.Empty);
            }
            if (fileName.Contains(".jpg"))
            {
                fileName = fileName.Replace(".jpg", string.Empty);
            }
            // The Resources branch replaces the placeholder with the loaded asset, or with null
            // when it is missing.
            texture = Resources.Load(fileName) as Texture2D;
        }
        if (texture != null)
        {
            if (loadcode)
            {
                // fileName is now the pack key, so edge erasing applies only to packed images
                // whose key contains "half", "face" or "other".
                if (fileName.IndexOf("half") > -1 || fileName.IndexOf("face") > -1 || fileName.IndexOf("other") > -1)
                {
                    ImageHelper.EraseBlackEdge(texture);
                }
            }

            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
        }
        return texture;
    }


    //缩放图片到指定大小
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // Builds a new texture in the source's format by sampling the source bilinearly at
        // normalised coordinates, row by row; column 1024 of a 2048-wide target samples u = 0.5.
        // The source must be readable for GetPixelBilinear.
        Texture2D texture = new Texture2D(targetWidth, targetHeight, source.format, false);
        UnityEngine.Color[] colors = new UnityEngine.Color[texture.height * texture.width];

        UnityEngine.Color color = UnityEngine.Color.white;
        for (int i = 0; i < targetHeight; i++)
        {
            for (int j = 0; j < targetWidth; j++)
            {
                color = source.GetPixelBilinear((float)j / targetWidth, (float)i / targetHeight);
                colors[i * targetWidth + j] = color;
            }
        }
        texture.SetPixels(colors);
        texture.Apply();

        return texture;
    }
    #endregion



    /// <summary>
    /// 加载图片 byte[]
    /// </summary>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public static byte[] LoadBitmapByte(string fileName)
    {
        byte[] buffer = null;
        // Case-sensitive and not lowercased, unlike LoadBitmap. Other paths return null.
        if (fileName.Contains("Game/Graphics/"))
        {
            fileName = fileName.Remove(fileName.IndexOf("Game/Graphics"), 13);
            int[] local = new int[] { -1, -1 };

            if (OVal.hashResources.Contains(fileName))
            {
                local = (int[])OVal.hashResources[fileName];
                // Index 0 or below reuses the shared stream, which stays open; any other index
                // opens the update file, closed below. A missing update file makes the FileStream
                // constructor throw FileNotFoundException.
                FileStream fsres = local[2] <= 0 ? OVal.fileResources : new FileStream(System.IO.Path.GetDirectoryName(OVal.ResourcesPath) + "/UpdateResources+" + local[2] + ".oge", FileMode.Open, FileAccess.Read, FileShare.Read);

                if (fsres.CanRead)
                {
                    fsres.Seek(local[0], SeekOrigin.Begin);
                    int length = (int)fsres.Length;
                    if ((local[0] + local[1]) <= length)
                    {
                        buffer = new byte[local[1]];
                        fsres.Read(buffer, 0, local[1]);
                    }
                    else
                    {
                        OVal.print(">>> OBitmap：Out of File Range!");
                    }
                }
                else
                {
                    OVal.print(">>> OBitmap：File Cannot be Read!");
                }
                if (fsres != OVal.fileResources) fsres.Close();
            }
        }
        else//默认游戏中的文件是按照文件字节加载的
        {
            if (fileName.Contains(".png"))
            {
                fileName = fileName.Replace(".png", string.Empty);
            }
            if (fileName.Contains(".jpg"))
            {
                fileName = fileName.Replace(".jpg", string.Empty);
            }
        }

        return buffer;
    }

    public static void FindBitmapPos(string strFileName)
    {
    }

    //普通方式加载
    public static System.Drawing.Bitmap LoadBitmapAllPath(string fileName)
    {
        return null;
    }

    //水平缩放图片
    public static System.Drawing.Bitmap Zoom(System.Drawing.Bitmap bitmap)
    {
        if (bitmap == null) return null;

        return null;
    }


    //手动调整水平缩放图片
    public static System.Drawing.Bitmap Zoom(System.Drawing.Bitmap bitmap, float w, float h)
    {
        return bitmap;
    }

    public static void saveBmp(string path, UnityEngine.Texture2D bmp)
    {

    }


}
