using System;

public class DChatItem
{
    public int chatcontent;
    public int chatpos;
    public string voicepath;
    public int voicevolume;
    public string incorrectsw;
    public string inc_sePath;
    public string incorrect;
    public int senddelaytime;
    public string bubbleVal;
    public int fieldStay;
    public string clickEffectPath;

    public DChatItem(int chatcontent, int chatpos, string voicepath, int voicevolume, string incorrectsw, string inc_sePath, string incorrect, int senddelaytime, string bubbleVal, int fieldStay, string clickEffectPath)
    {
        this.chatcontent = chatcontent;
        this.chatpos = chatpos;
        this.voicepath = voicepath;
        this.voicevolume = voicevolume;
        this.incorrectsw = incorrectsw;
        this.inc_sePath = inc_sePath;
        this.incorrect = incorrect;
        this.senddelaytime = senddelaytime;
        this.bubbleVal = bubbleVal;
        this.fieldStay = fieldStay;
        this.clickEffectPath = clickEffectPath;
    }

    public string GetContent() { throw new NotImplementedException(); }

    public string GetFramePic() { throw new NotImplementedException(); }

    public string GetHead() { throw new NotImplementedException(); }

    public string GetName() { throw new NotImplementedException(); }

    public int GetItemType() { throw new NotImplementedException(); }

    public int GetPos() { throw new NotImplementedException(); }

    public int GetSize() { throw new NotImplementedException(); }
}
