/*
 * Holds header strings for platform, version, names and save time, plus a free-limit flag.
 */
using System;

namespace Assets.A.Module.Cloud
{
    public class DHeader
    {
        public string Platform;
        public string Version;
        public string Name;
        public string StoryName;
        public string SaveTime;
        public bool IsFreeLimit;
    }
}
