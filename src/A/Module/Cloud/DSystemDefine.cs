/*
 * Holds two string arrays and a string-to-string map.
 */
using System;
using ext;
using System.Collections.Generic;

namespace Assets.A.Module.Cloud
{
    public class DSystemDefine
    {
        public string[] Vars;
        public string[] String;
        public Dictionary<string, string> varString;
    }
}
