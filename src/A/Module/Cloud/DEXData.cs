/*
 * Holds an integer length, a long timestamp, two flags and one string.
 */
namespace Assets.A.Module.Cloud
{
    public class DEXData
    {
        public int exLength;
        public long saveTime;
        public bool isLimitFree;
        public bool isNew;
        public string exString;
    }
}
