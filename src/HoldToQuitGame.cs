/*
 * Quits the application after the Action button has been held for `holdingDuration` seconds. While
 * it is held, a full-screen background and text fade in to show progress.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyButtons;

public class HoldToQuitGame : MonoBehaviour
{
    public Text text;
    public RawImage background;
    float holdingTime;
    public float holdingDuration = 3f;

    void Start()
    {
        background.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    void Update()
    {
        if (MappedInput.activeDevice.GetButton(MappedButton.Action))
        {
            holdingTime += Time.deltaTime;
        }
        else
        {
            // Releasing drains the progress at the same rate it built up. An overshoot below zero
            // is clamped on the next frame.
            if (holdingTime > 0f)
            {
                holdingTime -= Time.deltaTime;
            }
            else if (holdingTime < 0f)
            {
                holdingTime = 0f;
            }
        }
        if (holdingTime >= holdingDuration)
        {
            // Holding Left Shift at that moment also clears the saved game data before quitting.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                DataManager.i.ClearGameData();
                text.text = "Data Cleared";
            }
            else
            {
                text.text = "Bye!";
            }
            Application.Quit();
        }
        // Alpha is held time divided by the duration; for example, 1.5 s of 3 s gives 0.5.
        UpdateAlpha(holdingTime / holdingDuration);
    }

    void UpdateAlpha(float alpha)
    {
        var c = background.color;
        c.a = alpha;
        background.color = c;
        c = text.color;
        c.a = alpha;
        text.color = c;
    }

    [Button]
    void ToggleAlpha()
    {
        // Inspector button that sets the overlay fully on or fully off.
        var alpha = background.color.a == 1 ? 0 : 1;
        UpdateAlpha(alpha);
    }
}
