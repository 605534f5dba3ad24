// Stand-in for NGUI's UIButton: only isEnabled is kept.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
