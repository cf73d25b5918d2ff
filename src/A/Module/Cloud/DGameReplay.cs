namespace Assets.A.Module.Cloud
{
    /// <summary>
    /// Replay data stored as FrameInfo.RePlay; holds only the message array.
    /// </summary>
    public class DGameReplay
    {
        /// <summary>
        /// 游戏进度消息 0 progress文件时间|1 progress文件已玩时间|2 g文件时间|3 g文件每次玩的时间数组
        /// </summary>
        public string[] ReplayMessage;

    }
}
