using System;

public class CButtonChoice : CChoiceBase
{
    public void InitChoiceButton(DButtonIndex[] list)
    {
        if (null == list || list.Length <= 0)
            return;

        for (int i = 0; i < list.Length; i++)
        {
            UButtonFont btn = new UButtonFont(UCanvas.ChoiceManage);
            btn.SetBG(OVal.data.system.Buttons[list[i].iIndex].LoadAllImage());
            btn.SetLocation(list[i].x, list[i].y);

            int choiceIndex = i;
            btn.btn.onClick.AddListener(delegate
            {
                ChoiceClick(btn, choiceIndex);
            });

            btn.SetDisplay(true);
            listUBtn.Add(btn);
        }
        m_bWaiting = true;
    }

    private void ChoiceClick(UButtonFont btn, int index)
    {
        if (btn.IsClickEffective())
        {
            OInput.SendValidClickToIOS();
            iChoiceIndex = index;
            CloseChoice();
            return;
        }
        for (int i = listUBtn.FindIndex((b) => { return b == btn; }) - 1; i >= 0; i--)
        {
            if (listUBtn[i].isInRange() && listUBtn[i].IsClickEffective())
            {
                OInput.SendValidClickToIOS();
                iChoiceIndex = i;
                CloseChoice();
                break;
            }
        }
    }
}
