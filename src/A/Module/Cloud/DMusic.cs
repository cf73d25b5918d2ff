/*
 * Holds audio state: volumes, current track names, fade settings and counters for BGM, BGS and
 * voice, and two system volumes.
 */
namespace Assets.A.Module.Cloud
{
    public class DMusic
    {
        public int BGMV;
        public int BGSV;
        public int SEV;
        public int VoiceV;

        /// <summary>
        /// These start as empty strings, so a new instance has no null track names.
        /// </summary>
        public string BGM = "";
        public string BGS = "";
        public string SE = "";
        public string Voice = "";

        /// <summary>
        /// SE has volume and name fields only, with no fade fields.
        /// </summary>
        public bool BGMFade;
        public int BGMFadeTime;
        public int BGMFadeTimeMax;
        public bool BGSFade;
        public int BGSFadeTime;
        public int BGSFadeTimeMax;
        public bool VoiceFade;
        public int VoiceFadeTime;
        public int VoiceFadeTimeMax;

        /// <summary>
        /// 系统音乐
        /// </summary>
        public int SystemBGMV;
        public int SystemBGSV;
    }
}
