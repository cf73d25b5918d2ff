/*
 * Bundles the per-player system state: auto and quick playback flags, four volumes that start at
 * 100, empty BGM and BGS strings, regular and extra variable tables, game strings, replay and
 * other save data, and the user id. Any exception during construction is only logged, so fields
 * set after the failing step stay null.
 */
using System;
using Assets.A;
using Assets.A.Module.Cloud;

public class DGameSystem
    {
        public bool autoRun, quickRun;
        public int BgmV, SeV, VoiceV, BgsV;
        public string BgmP, BgsP;
        public DGameVariables vars;
        public DGameVariables varsEx;
        public DGameString strGame;
        public DSaveFile.SaveReplay replay;        
        public DSaveFile.SaveOther other;
        public DUserID userId;
        public DFlower flower;

        public DGameSystem()
        {
        try {
            autoRun = quickRun = false;
            BgmV = SeV = VoiceV = BgsV = 100;
            BgmP = BgsP = string.Empty;
            userId = new DUserID();
            vars = new DGameVariables();
            // Passing true makes this the extra-variable instance, which loads its own file or
            // cloud data.
            varsEx = new DGameVariables(true);
            strGame = new DGameString();
            replay = new DSaveFile.SaveReplay();
            other = new DSaveFile.SaveOther();
            // The flower count is loaded only outside normal game mode; otherwise flower stays
            // null.
            if(!OVal.isNormalGame)
            flower = new DFlower();
            } catch (Exception e) { LogUtils.GetInstance().WriteLog("****************DGameSystem*******************"); LogUtils.GetInstance().WriteLog(e.Message); }
        }
    }
