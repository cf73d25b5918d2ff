/// <summary>
/// Reads the message box layout from the data stream: a skipped int, the face style and the choice
/// button index, then the talk window and the name window, each starting with its own skipped int.
/// The talk window reads its position, back and face border images, face border position, text
/// position interleaved with view size, and a count-prefixed button list; the name window reads
/// position, image, centering flag and text position. FaceInMessageBox is true only when FaceStyle
/// is 1. Field reads follow the stream order, so reordering them misreads everything after.
/// </summary>
public class DMessageBox
{
    public int FaceStyle;
    public int ChoiceButtonIndex;

    public TalkWin Talk;
    public NameWin Name;

    public DMessageBox(OReadData read)
    {
        read.ReadInt();

        FaceStyle = read.ReadInt();
        ChoiceButtonIndex = read.ReadInt();
        Talk = new TalkWin(read);
        Name = new NameWin(read);
    }

    public bool FaceInMessageBox()
    {
        return FaceStyle == 1;
    }

    public class TalkWin
    {
        public DFileName backImage;
        public int backX, backY;

        public DFileName FaceBorderImage;
        public int FaceBorderX, FaceBorderY;


        public int textX;
        public int textY;

        public DButtonIndex[] buttons;



        public int textViewWidth;
        public int textViewHeight;
        public TalkWin(OReadData read)
        {
            read.ReadInt();
            backX = read.ReadInt();
            backY = read.ReadInt();
            backImage = new DFileName(read);
            FaceBorderImage = new DFileName(read);
            FaceBorderX = read.ReadInt();
            FaceBorderY = read.ReadInt();
            textX = read.ReadInt(); textViewWidth = read.ReadInt();
            textY = read.ReadInt(); textViewHeight = read.ReadInt();
            buttons = new DButtonIndex[read.ReadInt()];
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i] = new DButtonIndex(read);
            }
        }
    }
    public class NameWin
    {
        public int backX, backY;
        public DFileName backImage;

        public bool isCenter;
        public int textX, textY;
        public NameWin(OReadData read)
        {
            read.ReadInt();
            backX = read.ReadInt();
            backY = read.ReadInt();
            backImage = new DFileName(read);
            isCenter = read.ReadBool();
            textX = read.ReadInt();
            textY = read.ReadInt();
        }
    }
}
