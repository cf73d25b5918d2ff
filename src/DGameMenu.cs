/*
 * Reads a menu from the stream in order: a skipped length int, a background file name, then a
 * button count and that many buttons. Exceptions are logged, leaving later fields unset.
 */
using System;
using Assets.A;

public class DGameMenu
{
    public DFileName backImage;
    public DButtonIndex[] buttons;
    public DGameMenu(OReadData read)
        {
        try {
            read.ReadInt();//length
            backImage = new DFileName(read);
            int numButton = read.ReadInt();
            buttons = new DButtonIndex[numButton];
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i] = new DButtonIndex(read);
                }
            } catch (System.Exception e) { LogUtils.GetInstance().WriteLog("****************DGameMenu*******************"); LogUtils.GetInstance().WriteLog(e.Message); }
        }
}
