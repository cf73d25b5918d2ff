using System.Collections.Generic;

public class DFloatButtonData
{
    public DEvent[] eventList;
    public int x, y;
    public List<DFloatButtonElementData> elementList = new List<DFloatButtonElementData>();

    public DFloatButtonData(OReadData read)
    {
        read.ReadInt();//length
        eventList = DEvent.ReadList(read);
        x = read.ReadInt();
        y = read.ReadInt();
        int n = read.ReadInt();
        for (int i = 0; i < n; i++)
            elementList.Add(new DFloatButtonElementData(read));
    }
}
