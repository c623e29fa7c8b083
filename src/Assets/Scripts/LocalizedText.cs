using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Writes the text for Key, from the key=text table in StreamingAssets/localization.txt, into the Text on its object.
public class LocalizedText : MonoBehaviour
{
    public string Key;

    private static Dictionary<string, string> _texts;

    public void SetText()
    {
        if (_texts == null)
        {
            _texts = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "localization.txt")))
            {
                string[] pair = line.Split(new[] { '=' }, 2);
                if (pair.Length == 2)
                {
                    _texts[pair[0]] = pair[1];
                }
            }
        }

        GetComponent<Text>().text = _texts.TryGetValue(Key, out string text) ? text : Key;
    }
}
