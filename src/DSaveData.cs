/*
 * Reads the save and load screen layout from the data stream: display flags, background, slot grid
 * settings, name, date and thumbnail positions, then the viewport and the back and close buttons.
 * Each read consumes the next value, so field order must match the stream.
 */
using UnityEngine;

public class DSaveData
{
    public bool showMapName;
    public bool showDate;

    public DFileName backImage;

    public int max;
    public int column, spanRow, spanCol;
    public bool showMinPic;
    public int nameX, nameY, dateX, dateY;
    public int picX, picY, zoom;

    public DViewport viewport;
    public DButtonIndex backButton;
    public DButtonIndex closeButton;



    public DSaveData(OReadData read)
    {
        read.ReadInt();
        showMapName = read.ReadBool();
        showDate = read.ReadBool();
        backImage = new DFileName(read);
        // The slot count, columns and spans are taken as read, with no range check here.
        max = read.ReadInt();
        column = read.ReadInt();
        spanRow = read.ReadInt();
        spanCol = read.ReadInt();
        showMinPic = read.ReadBool();
        nameX = read.ReadInt();
        nameY = read.ReadInt();
        dateX = read.ReadInt();
        dateY = read.ReadInt();
        picX = read.ReadInt();
        picY = read.ReadInt();
        zoom = read.ReadInt();
        viewport = new DViewport(read);
        backButton = new DButtonIndex(read);
        closeButton = new DButtonIndex(read);
    }
}
