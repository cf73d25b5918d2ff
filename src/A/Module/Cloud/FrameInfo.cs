/*
 * Combines one instance of each part (header, logic, canvas, music, thumbnail, system defines,
 * replay) into one record, with an index and a purchase string.
 */
namespace Assets.A.Module.Cloud
{
    public class FrameInfo
    {
        public DHeader Header;
        public DLogic Logic;
		public DCanvas Canvas;
		public DMusic Music;
		public DThumbnail Thumbnail;
		public DSystemDefine SystemDefine;
        public DGameReplay RePlay;
        public int index;
        public string PlayerBuyItem;
    }
}
