using UnityEngine;

public class HUDMessage : MonoBehaviour
{
    // The text the HUD shows, empty when there is none.
    public string Text = "";

    private float timeLeft = 0.0f;

    void Update()
    {
        timeLeft -= Time.deltaTime;

        if (timeLeft <= 0.0f)
            Text = "";
    }

    // A message shows for 3 seconds, or until the next one replaces it.
    public void ShowMessage(string message)
    {
        Text = message;
        timeLeft = 3.0f;
    }
}
