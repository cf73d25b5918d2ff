using UnityEngine;

public class TOutline : MonoBehaviour
{
    public OColor bottomColor;
}
