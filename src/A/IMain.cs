using System;
using System.Collections.Generic;
using Assets.A.Module.Cloud;

public class IMain
{
    public DEvent[] Story;
    public int Pos;
    public List<object> IndentStack = new List<object>();
    public bool IsEnd;
    public bool isCui;
    public IMain SubStory;
    public string StoryName;

    public class BranchInfo
    {
        public int[] ChoiceJumpIndex;
        public int FinishJumpIndex;

        public BranchInfo(int[] choiceJumpIndex, int finishJumpIndex)
        {
            ChoiceJumpIndex = choiceJumpIndex;
            FinishJumpIndex = finishJumpIndex;
        }

        public int GetJumpIndex(int index) { throw new NotImplementedException(); }
    }

    public class IFInfo
    {
        public int FinishJumpIndex;

        public IFInfo(int finishJumpIndex)
        {
            FinishJumpIndex = finishJumpIndex;
        }
    }

    public class LoopInfo
    {
        public int LoopIndex;
        public int BreakIndex;

        public LoopInfo(int loopIndex, int breakIndex)
        {
            LoopIndex = loopIndex;
            BreakIndex = breakIndex;
        }
    }

    public void Update() { throw new NotImplementedException(); }

    public void UpdateSCUI(bool isButtonEvent) { throw new NotImplementedException(); }

    public bool IsFinish() { throw new NotImplementedException(); }

    public void JumpStory(int id) { throw new NotImplementedException(); }

    public void JumpStory(DEvent[] events) { throw new NotImplementedException(); }

    public void JumpToIndex(int index) { throw new NotImplementedException(); }

    public BranchInfo AuxFetchBranchinfo() { throw new NotImplementedException(); }

    public IFInfo AuxFetchIfinfo() { throw new NotImplementedException(); }

    public LoopInfo AuxFetchLoopinfo() { throw new NotImplementedException(); }

    public void EndInterpreter() { throw new NotImplementedException(); }

    public bool IsCurSendBubble() { throw new NotImplementedException(); }

    public void SaveLogic(List<byte> list) { throw new NotImplementedException(); }

    public void LoadLogic(OReadData read) { throw new NotImplementedException(); }

    public void LoadLogic(DLogic logic) { throw new NotImplementedException(); }

    public DLogic SubStoryCount(DLogic logic) { throw new NotImplementedException(); }
}
