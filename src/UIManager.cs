using UnityEngine;

public class UIManager : MonoBehaviour
{
    private bool deathMenuOpen = false;

    // The death menu is the only window, and it stays open once shown.
    public bool WindowOpen()
    {
        return deathMenuOpen;
    }

    public void ShowDeathMenu()
    {
        deathMenuOpen = true;
    }
}
