// Stand-in for 2D Toolkit's sprites and text meshes (a renderer): they hold their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    // No sprite collection is shipped: sprite ids number the names met so far.
    static List<string> spriteNames = new List<string>();

    Color _color = Color.white;
    Vector3 _scale = Vector3.one;
    string spriteName = "";

    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }

    public int spriteId
    {
        get { return GetSpriteIdByName(spriteName); }
        // An id past the names met so far is ignored and keeps the current sprite. The list is
        // static, so every sprite shares the same ids.
        set { if (value >= 0 && value < spriteNames.Count) spriteName = spriteNames[value]; }
    }

    public bool SetSprite(string spriteName)
    {
        this.spriteName = spriteName;
        // This always returns true, where 2D Toolkit returns false for a name its collection
        // lacks.
        return true;
    }

    public int GetSpriteIdByName(string name)
    {
        int id = spriteNames.IndexOf(name);
        if (id < 0)
        {
            spriteNames.Add(name);
            id = spriteNames.Count - 1;
        }
        return id;
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef() { return new tk2dSpriteDefinition { name = spriteName }; }
    public tk2dSpriteDefinition CurrentSprite { get { return GetCurrentSpriteDef(); } }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    Vector2 _dimensions = new Vector2(50, 50);
    public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    Vector2 bottomLeft = Vector2.zero, topRight = Vector2.one;

    public Vector2 clipBottomLeft { get { return bottomLeft; } set { bottomLeft = value; } }
    public Vector2 clipTopRight { get { return topRight; } set { topRight = value; } }

    public Rect ClipRect
    {
        get { return new Rect(bottomLeft.x, bottomLeft.y, topRight.x - bottomLeft.x, topRight.y - bottomLeft.y); }
        set
        {
            bottomLeft = new Vector2(value.x, value.y);
            topRight = new Vector2(value.x + value.width, value.y + value.height);
        }
    }
}

public class tk2dFontData : MonoBehaviour { }

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    string _text = "";
    tk2dFontData _font;
    Color _color = Color.white;

    public string text { get { return _text; } set { _text = value; } }
    public tk2dFontData font { get { return _font; } set { _font = value; } }
    public Color color { get { return _color; } set { _color = value; } }

    // Builds the mesh in 2D Toolkit; nothing to build here.
    public void Commit() { }
}

public class tk2dSpriteCollection : MonoBehaviour { }

public class tk2dCamera : MonoBehaviour { }

namespace tk2dRuntime.TileMap
{
    // Imported by four files, nothing from it is used.
    public class TileMapNotShipped { }
}
