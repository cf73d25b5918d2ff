public class DCustomUIData
{
    public DEvent[] eventPreLoad;
    public DEvent[] eventAfterLoad;
    public DCustomUiItem[] itemCustomUI;

    public DCustomUIData(OReadData read)
    {
        read.ReadInt();//length
        eventPreLoad = DEvent.ReadList(read);
        eventAfterLoad = DEvent.ReadList(read);
        itemCustomUI = new DCustomUiItem[read.ReadInt()];
        for (int i = 0; i < itemCustomUI.Length; i++)
            itemCustomUI[i] = new DCustomUiItem(read);
    }
}
