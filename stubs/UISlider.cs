// Stand-in for NGUI's UISlider: keeps the value, 0 to 1, that the slider would draw.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float sliderValue;
}
