/*
 * Plays four sound channels (background music "bgm", looping ambience "bgs", effects "se" and
 * "voice") through one of two backends, picked on each call by OVal.isNormalGame: calls into the
 * Java activity object held in androidObj, or four Unity AudioSource components on the main
 * camera. InitAudioSource must run before any play, stop or volume call, because those calls use
 * the sources or androidObj that it creates. Fades count frames: BgmFade and BgsFade set a frame
 * budget, and each call to Update lowers that channel's volume in a straight line and stops it
 * when the count runs out. Levels and fade counters are static, so SaveMusic and ReadMusic can
 * copy them to and from a DMusic. The class also holds a repeating-key XOR helper and a reader
 * that cuts one entry's bytes out of the packed resource stream.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Assets.A;
using Assets.A.Module.Cloud;


public class OAudio
{

	/// <summary>
	/// Native entry points resolved from code linked into the player binary itself, as the
	/// "__Internal" library name requests.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void playAudio(string type, string path, float volume, int loop);

	[DllImport("__Internal")] 
	private static extern void setVolume(string type, float volume);

	[DllImport("__Internal")] 
	private static extern void endAudio(string type);
	/// <summary>
	/// Per-channel levels on a 0–100 scale; StartBGM, PlaySE and PlayVoice overwrite theirs with
	/// each call's Volume, and SaveMusic stores all four.
	/// </summary>
	public static int SeV=100;
	public static int BgmV=100;
	public static int BgsV=100;
	public static int VoiceV=100;

	/// <summary>
	/// True while Update is stepping that channel's fade; the start methods and the BGS stop path
	/// clear it so a pending fade cannot act on a new track.
	/// </summary>
	private static bool BGMFade = false;
	private static bool BGSFade = false;

	/// <summary>
	/// Frames left and total frames of the BGM fade; their ratio is the fraction of volume still
	/// applied.
	/// </summary>
	private static int BGMFadeTime = 0;
	private static int BGMFadeTimeMax = 0;

	private static int BGSFadeTime = 0;
	private static int BGSFadeTimeMax = 0;

	/// <summary>
	/// Created by InitAudioSource on Camera.main and null until then; the BGS source also exists
	/// when the Java backend is active.
	/// </summary>
	private static AudioSource audioBGM;
    private static AudioSource audioSE;
    private static AudioSource audioBGS;
    private static AudioSource audioVoice;

	/// <summary>
	/// Current Android activity, fetched by InitAudioSource only when OVal.isNormalGame is true.
	/// </summary>
	private static AndroidJavaObject androidObj;

    /// <summary>
    /// 游戏中正在播放的BGM音乐
    /// </summary>
    private static string PlayBGM = string.Empty;

    /// <summary>
    /// 游戏中正在播放的BGS音乐
    /// </summary>
    private static string PlayBGS = string.Empty;


    /// <summary>
    /// Resources-relative root; the Unity paths append a channel folder and a bare name, e.g.
    /// "Game/Audio/BGM/title".
    /// </summary>
    private static string s_AudioPath = "Game/Audio/";



    public static void InitAudioSource()
    {
        // Only the BGM source is set to loop here; the BGS source gets loop = true each time
        // UnityStartBGS plays it.
        audioBGM = Camera.main.gameObject.AddComponent<AudioSource>();
        audioBGM.loop = true;
        audioSE = Camera.main.gameObject.AddComponent<AudioSource>();
        audioVoice = Camera.main.gameObject.AddComponent<AudioSource>();
        audioBGS = Camera.main.gameObject.AddComponent<AudioSource>();

		if (OVal.isNormalGame)
		{
			// UnityPlayer.currentActivity is the usual way to reach the running Android Activity
			// from Unity script code.
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidObj = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			androidObj.Call("initAudio");
		}
		else
		{
            UnitySelfAudioStop();
        }
    }

    public static void AudioStop() {
		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgm");
			androidObj.Call("stopAudio", "bgs");
			androidObj.Call("stopAudio", "se");
			androidObj.Call("stopAudio", "voice");

		}
		else
		{
            UnitySelfAudioStop();
		}

    }


    //Unity中停止操作
    public static void UnitySelfAudioStop()
    {
        // Each Stop sits in its own try, so a failing source, for example a null one before
        // initialisation, does not keep the remaining sources from stopping.
        try
        {
            audioSE.Stop();
        }
        catch (Exception e)
        {
            LogUtils.GetInstance().WriteLog(e.Message);
        }

        try
        {
            audioBGM.Stop();
        }
        catch (Exception ex)
        {
            LogUtils.GetInstance().WriteLog(ex.Message);
        }
        try
        {
            audioVoice.Stop();
        }
        catch (Exception ex)
        {
            LogUtils.GetInstance().WriteLog(ex.Message);
        }
        try
        {
            audioBGS.Stop();
        }
        catch (Exception ex)
        {
            LogUtils.GetInstance().WriteLog(ex.Message);
        }
    }

	public static void StartBGM(string fileName,int Volume)
    {
		// The level is stored before the empty-name check, so an empty name still updates BgmV but
		// stops and plays nothing.
		BgmV = Volume;

		if(fileName.Equals(string.Empty))
			return;
		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgm");
			// Clears any running fade so the next Update does not fade out or stop the new track.
			BGMFade = false;
			androidObj.Call("playAudio", "bgm", fileName.ToLower(), Volume);
		}
		else
		{
			StopBGM();

			// Resources.Load takes paths without extensions, so "Audio/BGM/Title.ogg" becomes
			// "Title" and then "Game/Audio/BGM/Title".
			fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);//去路径
			fileName = s_AudioPath + "BGM/" + fileName;
			BGMFade = false;
			// The clip is null when no asset exists at that path.
			audioBGM.clip = Resources.Load(fileName) as AudioClip;
			// Combines the player's system BGM percentage with the requested level: system 80 and
			// Volume 50 give 40, which sets the source volume to 0.4.
			SetBgmVolumeGame(GetCurrentVolume(OVal.system.BgmV, Volume));
			audioBGM.Play();

		}
	}

	public static void StopBGM()
	{
		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgm");
			BGMFade = false;
		}
		else
		{
			UnityStopBGM();
		}
	}


	//Unity中停止操作
	public static void UnityStopBGM()
	{
		try
		{
			audioBGM.Stop();
		}
		catch (Exception e)
		{
			OVal.print(">>>OAudio : StartBGM Err e =" + e.ToString());
		}

	}

	public static void BgmFade(int time)
	{
		// Fade length in frames: time multiplied by OVal.GameFPS, so time 2 at 60 gives 120; both
		// counters start equal so the first ratio is near 1.
		BGMFadeTime = BGMFadeTimeMax = time * OVal.GameFPS;//相当于执行了多少帧
		BGMFade = true;
	}

	private static void FadeBGM()
	{
		if (OVal.isNormalGame)
		{
			if (!BGMFade)//没有开始渐变停止就返回
				return;

			// One step per Update call. With Max 120, the first step applies 119/120 of
			// GetBGMVolume, and the 120th step reaches 0 and stops the track.
			--BGMFadeTime;
			// After BgmFade(0) the counter becomes -1 and the division gives negative infinity,
			// but the check below stops the music before that value is used.
			float f = (float)BGMFadeTime / BGMFadeTimeMax;
			float volume = GetBGMVolume() * f;

			if (BGMFadeTime <= 0)
			{
				BGMFadeTime = 0;
				BGMFade = false;
				androidObj.Call("stopAudio", "bgm");
				return;
			}
			androidObj.Call("setVolume", "bgm", volume);
		}
		else
		{
			UnityFadeBGM();
		}

	}
	/// <summary>
	/// Unity counterpart of FadeBGM, writing the fraction straight to the BGM source volume.
	/// </summary>
	private static void UnityFadeBGM()
	{
		if (!BGMFade)
			return;//没有开始渐变停止就返回

		--BGMFadeTime;
		float f = (float)BGMFadeTime / BGMFadeTimeMax;
		float volume = GetBGMVolume() * f;

		if (BGMFadeTime <= 0)
		{
			BGMFadeTime = 0;
			BGMFade = false;
			audioBGM.Stop();
			return;
		}
		audioBGM.volume = volume;


	}




	public static void SetBgmVolumeGame(int v)
	{
		if (OVal.isNormalGame)
		{
			// The Java branch caps the level at 1.0 and writes the rounded level back to BgmV: v
			// 150 gives 1.0 and BgmV 100, and v 73 gives 0.73 and BgmV 73. The Unity branch leaves
			// BgmV unchanged.
			float volume = v / 100.0f;
			if (volume > 1.0f) volume = 1.0f;
			BgmV = (int)(volume * 100 + 0.5f);
			androidObj.Call("setVolume", "bgm", volume);
		}
		else
		{
			UnitySetBgmVolumeGame(v);
		}


	}

	//Unity中BGM的音量设置
	public static void UnitySetBgmVolumeGame(int v)
	{
		// Returns silently if called before InitAudioSource has created the source.
		if (audioBGM == null)
		{
			return;
		}
		float volume = v / 100.0f;
		audioBGM.volume = volume;

	}

	/// <summary>
	/// 计算当前的音量大小
	/// </summary>
	/// <returns>The current voice.</returns>
	/// <param name="per">Per.</param>
	/// <param name="volume">Volume.</param>
	public static int GetCurrentVolume(int per, int volume)
	{
		// per is a percentage and the product is truncated: per 80 with volume 55 gives 44, and
		// per 33 with volume 10 gives 3.
		float f1 = per * 1.0f / 100;
		return (int)(f1 * volume * 1.0f);
	}

	private static float GetBGMVolume()
	{
		// Starting level of a BGM fade, the product of two 0–1 fractions: system 80 and game 50
		// give 0.4.
		return OVal.system.BgmV * 0.01f * (BgmV * 0.01f);
	}

	public static void StartBGS(string fileName,int Volume)
	{
		if(fileName.Equals(string.Empty))
			return;
        // Skips a restart when the same name was started last and the Unity BGS source reports it
        // is playing, so repeated calls do not restart the loop.
        if (PlayBGS == fileName && audioBGS.isPlaying)
        {
            return;
        }
        // Recorded before either backend runs; this is the name that the repeat check above
        // compares against.
        PlayBGS = fileName;
		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgs");
			BGSFade=false;
			androidObj.Call("playAudio", "bgs", fileName.ToLower(), Volume);
		}
		else
		{
            UnityStartBGS(fileName, Volume);
		}

	}

	//Unity中播放背景音效
	public static void UnityStartBGS(string fileName, int Volume)
	{
		try
		{
			// Same path building as BGM, under the BGS folder. Unlike BGM, Volume is passed to
			// SetBgsVolumeGame without scaling by the system level.
			fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);//去路径
			fileName = s_AudioPath + "BGS/" + fileName;

			BGSFade = false;
			audioBGS.clip = Resources.Load(fileName) as AudioClip;
			SetBgsVolumeGame(Volume);
			audioBGS.Play();
			audioBGS.loop = true;
		}
		catch (Exception e)
		{
			OVal.print(">>>OAudio : StartBGS Err  e =" + e.ToString());
		}
	}

	public static void StopBGS()
	{
		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "bgs");
			BGSFade=false;
		}
		else
		{
			UnitySelfStopBGS();
		}
	}

	/// <summary>
	/// Unity-only stop that also clears the BGS fade flag.
	/// </summary>
	public static void UnitySelfStopBGS()
	{
		OVal.print("停止背景音效");
		audioBGS.Stop();
		BGSFade = false;


	}

	public static void BgsFade(int time)
	{
		// Same frame budget as BgmFade, for the ambience channel.
		BGSFadeTime = BGSFadeTimeMax = time * OVal.GameFPS;//相当于执行了多少帧
		BGSFade = true;
	}

	private static void FadeBGS()
	{
		if (OVal.isNormalGame)
		{
			if (!BGSFade)//没有开始渐变停止就返回
				return;

			// Same stepping as FadeBGM, but the start level comes from GetBGSVolume, which uses
			// BgsV alone.
			--BGSFadeTime;
			float f = (float)BGSFadeTime / BGSFadeTimeMax;
			float volume = GetBGSVolume() * f;

			if (BGSFadeTime <= 0)
			{
				BGSFadeTime = 0;
				BGSFade = false;
				androidObj.Call("stopAudio", "bgs");
				return;
			}
			androidObj.Call("setVolume", "bgs", volume);
		}
		else
		{
			UnityFadeBGS();
		}

	}


	private static void UnityFadeBGS()
	{
		if (!BGSFade)
			return;//没有开始渐变停止就返回

		--BGSFadeTime;
		float f = (float)BGSFadeTime / BGSFadeTimeMax;
		float volume = GetBGSVolume() * f;

		if (BGSFadeTime <= 0)
		{
			BGSFadeTime = 0;
			BGSFade = false;
			audioBGS.Stop();
			return;
		}
		audioBGS.volume = volume;


	}


	public static void SetBgsVolumeGame(int v)
	{
		if (OVal.isNormalGame)
		{
			// Both branches store v in BgsV as given; only the Java branch caps the value it sends
			// at 1.0.
			float volume = v / 100.0f;
			if (volume > 1.0f) volume = 1.0f;
			androidObj.Call("setVolume", "bgs", volume);
			BgsV = v;
		}
		else
		{
			float volume = v / 100.0f;
			BgsV = v;
			audioBGS.volume = volume;
           

		}


	}


	private static float GetBGSVolume()
	{
		// BgsV 60 gives 0.6; the system BGS level is not applied here.
		return (BgsV / 100.0f);
	}

	public static void PlaySE(string fileName,int Volume)
	{
        SeV = Volume;
		if(fileName.Equals(string.Empty))
			return;

		if (OVal.isNormalGame)
		{
			// Stopping first keeps one effect at a time on the Java side.
			androidObj.Call("stopAudio", "se");
			androidObj.Call("playAudio", "se", fileName.ToLower(), Volume);
		}
		else
		{
            UnitySelfPlaySE(fileName, Volume);

		}
	}

	//Unity中播放SE
	public static void UnitySelfPlaySE(string fileName, int Volume)
	{
		try
		{
			audioSE.Stop();
			// A name starting with "SE/" is cut to its last path segment; any other name is
			// appended whole, so "ui/click.mp3" becomes "Game/Audio/SE/ui/click".
			if (fileName.IndexOf("SE/") == 0)
			{
				fileName = System.IO.Path.GetFileName(fileName);

				fileName = s_AudioPath + "SE/" + fileName;
			}
			else
			{
				fileName = s_AudioPath + "SE/" + fileName;
			}

			// GetFileName keeps the extension, so ".mp3" or ".wav" is removed here: "SE/click.wav"
			// ends as "Game/Audio/SE/click".
			if (fileName.Contains(".mp3"))
			{
				fileName = fileName.Replace(".mp3", string.Empty);
			}
			else if (fileName.Contains(".wav"))
			{
				fileName = fileName.Replace(".wav", string.Empty);
			}
            // Volume is scaled by the system SE percentage, as GetCurrentVolume does for BGM.
            SetSeVolumeGame(GetCurrentVolume(OVal.system.SeV, Volume));
			audioSE.clip = Resources.Load(fileName) as AudioClip;
			audioSE.Play();
		}
		catch (Exception e)
		{
			OVal.print(">>>OAudio : PlaySE Err  e =" + e.ToString());
		}
	}


	public static void StopSE()
	{
		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "se");
		}
		else
		{
			audioSE.Stop();
		}
	}

	public static void SetSeVolumeGame(int v)
	{
		if (OVal.isNormalGame)
		{
			// The Java branch caps at 1.0 and the Unity branch does not; SeV is not changed here.
			float volume = v / 100.0f;
			if (volume > 1.0f) volume = 1.0f;
			androidObj.Call("setVolume", "se", volume);
		}
		else
		{
			float volume = v / 100.0f;
			audioSE.volume = volume;
		}
	}


	public static void PlayVoice(string fileName,int Volume)
	{
        VoiceV = Volume;
		if(fileName.Equals(string.Empty))
			return;

		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "voice");
			androidObj.Call("playAudio", "voice", fileName.ToLower(), Volume);
		}
		else
		{
			PlayVoiceDuLiBao(fileName, Volume);

		}
	}

	//Unity中播放配音
	public static void PlayVoiceDuLiBao(string fileName, int Volume)
	{
		try
		{
			// Called from the Unity branch, so StopVoice stops the Unity voice source.
			StopVoice();
			fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);//去路径
			fileName = s_AudioPath + "Voice/" + fileName;

            SetVoiceVolumeGame(GetCurrentVolume(OVal.system.VoiceV, Volume));
			// The whole path is lowercased, for example "Voice/Ch01.ogg" becomes
			// "game/audio/voice/ch01", unlike the BGM and BGS paths, which keep their case.
			audioVoice.clip = Resources.Load(fileName.ToLower()) as AudioClip;
			audioVoice.Play();

		}
		catch (Exception e)
		{
			OVal.print(">>>OAudio : PlaySE Err  e =" + e.ToString());
		}
	}




	public static void StopVoice()
	{
		if (OVal.isNormalGame)
		{
			androidObj.Call("stopAudio", "voice");
		}
		else
		{
			audioVoice.Stop();
		}
	}

	public static void SetVoiceVolumeGame(int v)
	{
		// The cap at 1.0 applies before branching, so both backends get a value of 1.0 or less.
		float volume = v / 100.0f;
		if (volume > 1.0f) volume = 1.0f;
		if (OVal.isNormalGame)
		{
			androidObj.Call("setVolume", "voice", volume);
		}
		else
		{
			audioVoice.volume = volume;
		}
	}

	public static void Update()
	{
		// Must run once per frame for fades to advance; fade length is counted in calls, so it
		// matches seconds only at the rate OVal.GameFPS assumes.
		FadeBGM();
		FadeBGS();
	}

	//首次进入游戏设置最大音量
	public static void InitVolume(){
		// Sets BGM output to full without touching BgmV.
		if (OVal.isNormalGame)
		{
			androidObj.Call("setVolume", "bgm", 1f);
		}
		else
		{
			audioBGM.volume = 1;
		}
	}

    #region 用于音频压缩
    /// <summary>
    /// 异或加密
    /// </summary>
    /// <param name="p"></param>只加载的资源
    /// <param name="bb"></param>加密资源
    /// <param name="key"></param>加密key
    /// <returns></returns>
    public static byte[] XOR(byte[] p, byte[] bb, byte[] key,int leng)
    {
        //计算出来的玩意是去掉后面剩余不足leng长度的，那么剩下的就直接全部异或循环吧
        int len = p.Length - (p.Length % leng);
        // len is p.Length rounded down to a multiple of leng. leng must be positive; zero makes
        // the modulo throw DivideByZeroException. bb must be at least as long as p, and key must
        // hold at least leng bytes.
        int i = 0;

        // Full blocks: byte j of each block is XORed with key[j]. Running the same key over the
        // result again restores the input.
        for (; i < len; i += leng)
        {
            for (int j = 0; j < leng; j++)
            {
                try
                {
                    bb[i + j] = (Byte)(p[i + j] ^ key[j]);
                }
                catch (Exception)
                {
                }
            }
        }


        // Tail shorter than one block uses the key's first bytes: with a length of 10 and leng 4,
        // bytes 8 and 9 use key[0] and key[1].
        for (i = 1; i <= p.Length % leng; i++)
        {
            bb[len + i - 1] = (Byte)(p[len + i - 1] ^ key[i - 1]);
        }

        return bb;
    }
    #endregion 用于音频压缩


    #region 音乐存档数据-------------------------

    /// <summary>
    /// 存档音乐信息
    /// </summary>
    /// <param name="dMusic"></param>
    public static void SaveMusic(DMusic dMusic)
    {
        // Copies the current track names and system levels from OVal.system, plus the static
        // levels and fade counters, so a save records a fade partway through.
        dMusic.BGM = OVal.system.BgmP;
        dMusic.SystemBGMV = OVal.system.BgmV;
        dMusic.BGS = OVal.system.BgsP;
        dMusic.SystemBGSV = OVal.system.BgsV;

        dMusic.BGMV = BgmV;
        dMusic.BGSV = BgsV;
        dMusic.BGMFade = BGMFade;
        dMusic.BGMFadeTime = BGMFadeTime;
        dMusic.BGMFadeTimeMax = BGMFadeTimeMax;
        dMusic.BGSFade = BGSFade;
        dMusic.BGSFadeTime = BGSFadeTime;
        dMusic.BGSFadeTimeMax = BGSFadeTimeMax;
        dMusic.SEV = SeV;
        dMusic.VoiceV = VoiceV;
    }

    /// <summary>
    /// 读档音乐信息
    /// </summary>
    /// <param name="dMusic"></param>
    public static void ReadMusic(DMusic dMusic)
    {
        // Restores track names into OVal.system and the static levels and fade counters, then
        // restarts both channels.
        OVal.system.BgmP = dMusic.BGM;
        OVal.system.BgsP = dMusic.BGS;

        BgmV = dMusic.BGMV;
        BgsV = dMusic.BGSV;
        BGMFade = dMusic.BGMFade;
        BGMFadeTime = dMusic.BGMFadeTime;
        BGMFadeTimeMax = dMusic.BGMFadeTimeMax;
        BGSFade = dMusic.BGSFade;
        BGSFadeTime = dMusic.BGSFadeTime;
        BGSFadeTimeMax = dMusic.BGSFadeTimeMax;

        SeV = dMusic.SEV;
        VoiceV = dMusic.VoiceV;
        // Restarts the saved tracks at their saved levels; an empty saved name leaves that channel
        // silent because of the empty checks in the start methods.
        StartBGM(dMusic.BGM, dMusic.BGMV);
        StartBGS(dMusic.BGS, dMusic.BGSV);
    }

    /// <summary>
    /// 获取加载的音频数据----------资源最终加载
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static byte[] getAudioDataFromResource(string fileName)
    {
        // Returns the bytes of one entry listed in OVal.hashResources, or null when the name is
        // missing, the entry's third value is above 0, the file does not exist, the stream cannot
        // be read, or the range runs past the end.
        byte[] buffer = null;
        int[] local = new int[] { -1, -1 };
        if (OVal.hashResources.Contains(fileName))
        {
            local = (int[])OVal.hashResources[fileName];
            // An entry holds {offset, length, file index}; only entries with an index of 0 or
            // below are read from the main file, through the shared stream OVal.fileResources.
            int type = local[2];
            if (type <= 0)
            {
                if (File.Exists(OVal.ResourcesPath))
                {
                    if (OVal.fileResources.CanRead)
                    {
                        OVal.fileResources.Seek(local[0], SeekOrigin.Begin);
                        int length = (int)OVal.fileResources.Length;
                        // Range check: offset 1000 with length 500 needs a stream of at least 1500
                        // bytes.
                        if (local[0] + local[1] <= length)
                        {
                            int len = local[1];
                            buffer = new byte[len];
                            OVal.fileResources.Read(buffer, 0, local[1]);
                        }
                    }
                }

            }

        }
        return buffer;
    }
    #endregion
}
