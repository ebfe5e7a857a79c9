using UnityEngine;

public class DamageIndicator : MonoBehaviour
{
    // The red texture shows for a quarter of a second when the player is hit.
    void FlashWhenHit()
    {
        guiTexture.enabled = true;
        Invoke("Hide", 0.25f);
    }

    void Hide()
    {
        guiTexture.enabled = false;
    }
}
