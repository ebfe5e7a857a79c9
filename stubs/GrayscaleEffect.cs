// Stand-in for the Standard Assets' GrayscaleEffect image effect: enabled says whether the view is grey.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
