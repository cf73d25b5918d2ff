/// <summary>
/// Reads the data header in fixed order: version, game width and height, max picture height then
/// width, guid, title, another version int and two skipped ints, then publishes the version and
/// game size to OVal, so it must run before code that reads those values.
/// </summary>
public class DHeadr
{
    public int ver;
    public int GWidth, GHeight;
    public int MaxPicWidth, MaxPicHeight;
    public string guid;
    public string title;
    public int pver;
    /// <summary>
    /// Initializes a new instance of the <see cref="DHeadr"/> class.
    /// </summary>
    /// <param name="read">Read.</param>
    public DHeadr(OReadData read)
        {
        ver = read.ReadInt();
        GWidth = read.ReadInt();
        GHeight = read.ReadInt();
        MaxPicHeight = read.ReadInt();
        MaxPicWidth = read.ReadInt();
        guid = read.ReadString();
        title = read.ReadString();
        pver = read.ReadInt();
        read.ReadInt();
        read.ReadInt();
        OVal.DataVersion = ver;
        OVal.GameWidth = GWidth;
        OVal.GameHeight = GHeight;
        }
}
