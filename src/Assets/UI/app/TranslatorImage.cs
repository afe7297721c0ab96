using System.Collections.Generic;
using UnityEngine;

// A localised sprite: shows "<name>_<language>" on its tk2dSprite, and follows Translator.language.
// spriteName is the base name it starts with (scene data), until SetSprite gives another.
public class TranslatorImage : MonoBehaviour
{
    public string spriteName;

    private static List<TranslatorImage> all = new List<TranslatorImage>();

    void Awake()
    {
        all.Add(this);
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(spriteName))
        {
            SetSprite(spriteName);
        }
    }

    void OnDestroy()
    {
        all.Remove(this);
    }

    public void SetSprite(string n)
    {
        spriteName = n;
        tk2dSprite spr = GetComponent<tk2dSprite>();
        if (spr != null)
        {
            Language l = Translator.language == Language.undefined ? Language.english : Translator.language;
            spr.SetSprite(n + "_" + l);
        }
    }

    internal static void refreshAll()
    {
        foreach (TranslatorImage t in all.ToArray())
        {
            if (t != null && !string.IsNullOrEmpty(t.spriteName))
            {
                t.SetSprite(t.spriteName);
            }
        }
    }
}
