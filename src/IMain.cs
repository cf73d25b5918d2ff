using System;
using System.Collections.Generic;
using Assets.A.Module.Cloud;

public class IMain
{
    public DEvent[] Story = new DEvent[0];
    public int Pos = -1;
    public List<object> IndentStack = new List<object>();
    public bool IsEnd = true;
    public bool isCui;
    public IMain SubStory;
    public string StoryName;

    private IEventBase current;
    private int depth;
    private int storyId = -1;
    private bool ended;

    public class BranchInfo
    {
        public int[] ChoiceJumpIndex;
        public int FinishJumpIndex;

        public BranchInfo(int[] choiceJumpIndex, int finishJumpIndex)
        {
            ChoiceJumpIndex = choiceJumpIndex;
            FinishJumpIndex = finishJumpIndex;
        }

        public int GetJumpIndex(int index)
        {
            return index >= 0 && index < ChoiceJumpIndex.Length ? ChoiceJumpIndex[index] : FinishJumpIndex;
        }

        public override string ToString()
        {
            return "B|" + FinishJumpIndex + "|" + string.Join(",", ChoiceJumpIndex);
        }
    }

    public class IFInfo
    {
        public int FinishJumpIndex;

        public IFInfo(int finishJumpIndex)
        {
            FinishJumpIndex = finishJumpIndex;
        }

        public override string ToString()
        {
            return "I|" + FinishJumpIndex;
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

        public override string ToString()
        {
            return "L|" + LoopIndex + "|" + BreakIndex;
        }
    }

    public void Update()
    {
        Step(!isCui, false);
    }

    public void UpdateSCUI(bool isButtonEvent)
    {
        Step(false, isButtonEvent);
    }

    private void Step(bool canEnd, bool isButtonEvent)
    {
        if (IsEnd)
        {
            if (canEnd && !ended)
                EndInterpreter();
            return;
        }
        if (SubStory != null && !SubStory.IsFinish())
        {
            SubStory.Step(false, isButtonEvent);
            return;
        }
        SubStory = null;
        SBase scene = OVal.scene;
        for (int n = 0; n < 10000; n++)
        {
            if (isButtonEvent && OVal.scene != scene)
            {
                JumpToIndex(Story.Length);
                return;
            }
            try
            {
                if (current == null)
                {
                    if (IsEnd || SubStory != null)
                        return;
                    // a screen an event opened over the game holds the story until the game comes back
                    if (OVal.scene != scene && !(OVal.scene is SGame))
                        return;
                    if (++Pos >= Story.Length)
                    {
                        IsEnd = true;
                        return;
                    }
                    depth = IndentStack.Count;
                    IEventBase e = current = new IEventList().MakeEvent(Story[Pos], this);
                    if (e != null && e.Init())
                        return;
                }
                else if (current.IsFinish())
                {
                    current = null;
                }
                else
                {
                    current.Update();
                    return;
                }
            }
            catch (Exception ex)
            {
                OVal.print(">>> IMain : " + Pos + " " + ex);
                current = null;
            }
        }
    }

    public bool IsFinish()
    {
        return IsEnd;
    }

    public void JumpStory(int id)
    {
        DStory s = OVal.data.GetStory(id);
        JumpStory(s == null ? null : s.Events);
        storyId = id;
        if (s != null)
            StoryName = s.Name;
    }

    public void JumpStory(DEvent[] events)
    {
        Reset();
        storyId = -1;
        ended = false;
        if (events != null)
        {
            Story = events;
            IsEnd = false;
        }
    }

    public void JumpToIndex(int index)
    {
        Pos = index - 1;
        current = null;
        if (index >= Story.Length)
            IsEnd = true;
    }

    public BranchInfo AuxFetchBranchinfo()
    {
        return Fetch<BranchInfo>();
    }

    public IFInfo AuxFetchIfinfo()
    {
        return Fetch<IFInfo>();
    }

    public LoopInfo AuxFetchLoopinfo()
    {
        return Fetch<LoopInfo>();
    }

    private T Fetch<T>() where T : class
    {
        while (IndentStack.Count > 0)
        {
            object o = IndentStack[IndentStack.Count - 1];
            IndentStack.RemoveAt(IndentStack.Count - 1);
            if (o is T)
                return (T)o;
        }
        return null;
    }

    private void Reset()
    {
        if (SubStory != null)
            SubStory.Reset();
        SubStory = null;
        current = null;
        Story = new DEvent[0];
        Pos = -1;
        IndentStack.Clear();
        IsEnd = true;
    }

    public void EndInterpreter()
    {
        Reset();
        ended = true;
        OVideo.CloseVideo();
        OVal.canvas.Clear();
        OVal.scene = OVal.data.system.SkipTitle ? (SBase)new SStart() : new STitle(false);
    }

    public bool IsCurSendBubble()
    {
        return SubStory != null ? SubStory.IsCurSendBubble() : current is IEventMaker.ISendBubble;
    }

    private string[] Stack(out int pos)
    {
        bool again = current != null && SubStory == null;
        pos = again ? Pos - 1 : Pos;
        string[] s = new string[again ? Math.Min(depth, IndentStack.Count) : IndentStack.Count];
        for (int i = 0; i < s.Length; i++)
            s[i] = IndentStack[i].ToString();
        return s;
    }

    public void SaveLogic(List<byte> list)
    {
        int pos;
        string[] s = Stack(out pos);
        OWriteData.writeInt(list, storyId);
        OWriteData.writeInt(list, pos);
        OWriteData.writeInt(list, s.Length);
        foreach (string e in s)
            OWriteData.writeString(list, e);
        OWriteData.writeInt(list, SubStory != null ? 1 : 0);
        if (SubStory != null)
            SubStory.SaveLogic(list);
    }

    public void LoadLogic(OReadData read)
    {
        int id = read.ReadInt();
        int pos = read.ReadInt();
        string[] s = new string[read.ReadInt()];
        for (int i = 0; i < s.Length; i++)
            s[i] = read.ReadString();
        IMain sub = null;
        if (read.ReadInt() == 1)
        {
            sub = new IMain();
            sub.LoadLogic(read);
        }
        Load(id, pos, s, sub);
    }

    public void LoadLogic(DLogic logic)
    {
        IMain sub = null;
        if (logic.IsHaveSub == 1 && logic.SubStory != null)
        {
            sub = new IMain();
            sub.LoadLogic(logic.SubStory);
        }
        Load(logic.StoryId, logic.Pos, logic.IndentStacks, sub);
    }

    private void Load(int id, int pos, string[] stack, IMain sub)
    {
        JumpStory(id);
        Pos = pos;
        if (stack != null)
        {
            foreach (string e in stack)
            {
                string[] p = e.Split('|');
                if (p[0] == "B")
                    IndentStack.Add(new BranchInfo(Array.ConvertAll(p[2].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse), int.Parse(p[1])));
                else if (p[0] == "I")
                    IndentStack.Add(new IFInfo(int.Parse(p[1])));
                else
                    IndentStack.Add(new LoopInfo(int.Parse(p[1]), int.Parse(p[2])));
            }
        }
        SubStory = sub;
    }

    public DLogic SubStoryCount(DLogic logic)
    {
        int pos;
        logic.IndentStacks = Stack(out pos);
        logic.StoryId = storyId;
        logic.Pos = pos;
        logic.IsHaveSub = SubStory != null ? 1 : 0;
        logic.SubStory = SubStory != null ? SubStory.SubStoryCount(new DLogic()) : null;
        return logic;
    }
}
