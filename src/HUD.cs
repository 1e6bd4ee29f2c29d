/*
 * Each frame, rebuilds the text as one star per carried unit. Paired food and pesticide come first
 * as mixture stars, followed by leftover food, then leftover pesticide.
 */
using EasyButtons;
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    ItemCollector collector;
    Text text;

    void Start()
    {
        collector = GameManager.i.playerManager.collector;
        text = GetComponent<Text>();
    }

    void Update()
    {
        int food = collector.FoodCount;
        int pesticide = collector.PesticideCount;
        // For example, 3 food and 1 pesticide give one mixture star followed by two food stars.
        int mix = Mathf.Min(food, pesticide);

        food = food - mix;
        pesticide = pesticide - mix;

        string result = string.Empty;

        for(int i = 0; i < mix; i++)
        {
            result += "<size=60><color=#43D000FF>*</color></size>";
        }

        for(int i = 0; i < food; i++)
        {
            result += "<size=60><color=#FDB11EFF>*</color></size>";
        }

        for(int i = 0; i < pesticide; i++)
        {
            result += "<size=60><color=#005E90FF>*</color></size>";
        }

        text.text = result;
    }

    
}
