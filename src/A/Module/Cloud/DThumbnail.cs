/*
 * Holds two strings, one named for base64 data and one for a screenshot.
 */
namespace Assets.A.Module.Cloud
{
    public class DThumbnail
    {
        public string base64;
        public string screenShot;
    };
}
