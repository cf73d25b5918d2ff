using UnityEngine;

public class TShodow : MonoBehaviour
{
    public OColor bottomColor;
}
