/*
 * Dark sprite that follows a target, sized from the target's bounds and offset by a shadow
 * distance shared by all shadows. start measures once; update then copies the target's rotation
 * and places the shadow on each call.
 */
using UnityEngine;
using Holoville.HOTween;

public class Shadow : MonoBehaviour {
	//El objeto con una sombra
	public Transform toFol;
	//La sombra
	private Transform myTrans;

	private Vector3 diff;
	public static Vector3 shadowDistNormal = new Vector2(13,-13)*2;
	public static Vector3 shadowDist = shadowDistNormal;
	public static Vector3 shadowDistLava = new Vector2(0,30)*2;

	public static float opacityNormal = 0.2745f;
	public static float opacity = opacityNormal;
	public static float opacityLava = 0.35f;

	public string graph;

	private tk2dSprite sprite;

	/// <summary>
	/// Blends every shadow between the normal and lava settings; e.g. 0.5 gives a distance of (13,
	/// 17) and an opacity of 0.31225.
	/// </summary>
	public static float lavaPercent
	{
		set
		{
			// Maximo 60 de distancia vertical
			shadowDist = (shadowDistNormal)*(1-value) + shadowDistLava*value;
			opacity = (opacityNormal)*(1-value) + opacityLava*value;
		}
	}

	public void start () {
		Quaternion rot = toFol.rotation;
		// The target's rotation is cleared while its bounds are measured and restored afterwards.
		toFol.rotation = new Quaternion();
		myTrans = transform;
		sprite = GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(graph);
		Bounds objBounds = toFol.renderer.bounds;
		Vector3 objExtents = objBounds.extents;
		Vector3 myExtents = renderer.bounds.extents;
		diff = objBounds.center - toFol.position;

		// Scale is the ratio of target extents to shadow extents plus 0.4; e.g. 50 over 25 gives
		// 2.4.
		Vector3 scale = new Vector3(objExtents.x/myExtents.x + 0.4f , objExtents.y/myExtents.y + 0.4f, 1);
		sprite.scale = scale;
		toFol.rotation = rot;
		update();
	}
	public void update()
	{
		Quaternion objRot = toFol.rotation;

		Vector3 pos = toFol.position + objRot*diff;
		myTrans.rotation = objRot;

		pos = pos + shadowDist;
		// Every shadow sits at z 100, and the color is reapplied on each call, so opacity changes
		// show on the next update.
		pos.z = 100;
		myTrans.position = pos;
		sprite.color = new Color(0,0,0,opacity);
	}
}
