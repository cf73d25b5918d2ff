using UnityEngine;

public class Award : MonoBehaviour
{
}
