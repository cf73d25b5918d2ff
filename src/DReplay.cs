/// <summary>
/// Reads the replay screen after a skipped int: background image, close button, then viewport.
/// </summary>
public class DReplay
{
    public DFileName backImage;
    public DButtonIndex closeButton;
    public DViewport viewport;

    public DReplay(OReadData read)
    {
        read.ReadInt();
        backImage = new DFileName(read);
        closeButton = new DButtonIndex(read);
        viewport = new DViewport(read);
    }
}
