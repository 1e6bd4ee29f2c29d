/*
 * Copies a text asset into a `TextMesh` and/or `GUIText` after applying paired replacements.
 */
using EasyButtons;
using UnityEngine;

public class TextAssetLoader : MonoBehaviour
{
    public TextAsset textFile;
    public TextMesh targetTextMesh;
    public GUIText targetGUIText;
    public string[] replaceNames;
    public string[] replaceResults;

    void Start()
    {
        UpdateText();
    }

    [Button]
    void UpdateText()
    {
        var text = textFile.text;
        // `replaceNames[i]` pairs with `replaceResults[i]`. The replacements run in order, so
        // later names can match text inserted by earlier ones.
        for (int i = 0; i < replaceNames.Length; i++)
        {
            text = text.Replace(replaceNames[i], replaceResults[i]);
        }
        if (targetTextMesh)
        {
            targetTextMesh.text = text;
        }
        if (targetGUIText)
        {
            targetGUIText.text = text;
        }
    }
}
