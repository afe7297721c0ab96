/*
 * Keeps one color across every tk2d sprite and text mesh under this object: setting color writes
 * it to each cached child.
 */
using UnityEngine;

public class ColorUnifier : MonoBehaviour {
	private tk2dBaseSprite[] sprites;
	private tk2dTextMesh[] texts;

	private Color _color = Color.white;
	public Color color
	{
		get
		{
			return _color;
		}
		set
		{
			foreach ( tk2dBaseSprite spr in sprites )
			{
				spr.color = value;
			}
			foreach ( tk2dTextMesh te in texts )
			{
				te.color = value;
			}
			_color = value;
		}
	}
	
	void Awake () {
		refreshChilds();
	}
	
	/// <summary>
	/// Call again after children change, because the setter only reaches the components found here.
	/// </summary>
	public void refreshChilds() {
		sprites = GetComponentsInChildren<tk2dBaseSprite>();
		texts = GetComponentsInChildren<tk2dTextMesh>();
	}
}
