using UnityEngine;
using UnityEngine.UI;

public class Award : MonoBehaviour
{
    private void Start()
    {
        gameObject.AddComponent<Button>().onClick.AddListener(() =>
        {
            Hide();
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (OVal.scene == null)
        {
            OVal.scene = new SCUI(OVal.CUIFromIndex);
        }
    }
}
