// Stand-in for the Standard Assets' MouseLook script: only enabled is used, and it does nothing.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
}
