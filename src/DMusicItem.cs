/// <summary>
/// Reads a skipped int, a file name and a volume. Play() plays a sound effect; Play(string) ignores
/// its argument and starts background music.
/// </summary>
public class DMusicItem
{
    public DFileName FileName;
    public int Volume;

    public DMusicItem(OReadData read)
    {
        read.ReadInt();
        FileName = new DFileName(read);
        Volume = read.ReadInt();
    }

    public void Play()
    {
        OAudio.PlaySE(FileName.strName, Volume);
    }
    public void Play(string type)
    {
        OAudio.StartBGM(FileName.strName, Volume);
    }
}
