/*
 * Holds a canvas snapshot: numeric status and weather values, a layer name array, an index, a
 * string-to-string layer mirror map and chat text.
 */
using System.Collections.Generic;

namespace Assets.A.Module.Cloud
{
    public class DCanvas
    {
        public int FloatStatus;
        public int WeatherType;
        public string[] Layers;
        public int CuiIndex;
        public Dictionary<string, string> LayerMirrorInfo;
        public string chatInfo;
    }
}
