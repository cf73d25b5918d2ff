using System;
using System.IO;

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

    //chatcontent: index of the speaker in the chat character table
    private DCharacter.Character Who()
    {
        DCharacter d = OVal.data.chatCharacter;
        return d != null && chatcontent >= 0 && chatcontent < d.characters.Count ? d.characters[chatcontent] : null;
    }

    public string GetContent()
    {
        return GetItemType() == 3 ? voicepath : bubbleVal;
    }

    public string GetFramePic()
    {
        DCharacter.Character c = Who();
        return c == null ? string.Empty : c.frame;
    }

    public string GetHead()
    {
        DCharacter.Character c = Who();
        return c == null ? string.Empty : c.head;
    }

    public string GetName()
    {
        DCharacter.Character c = Who();
        return c == null ? string.Empty : c.name;
    }

    //1 text, 2 picture (bubbleVal names a picture), 3 voice (a voice file is given)
    public int GetItemType()
    {
        if (voicepath != string.Empty)
            return 3;
        string ext = Path.GetExtension(bubbleVal).ToLower();
        return ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? 2 : 1;
    }

    public int GetPos()
    {
        return chatpos;
    }

    //voice length in seconds, given in bubbleVal
    public int GetSize()
    {
        int s;
        return int.TryParse(bubbleVal, out s) ? s : 1;
    }
}
