/*
 * Creates a Shadow from the shadow resource and points it at this object, or at its body child
 * when this object has no renderer. It then registers the shadow's update with a Puppet under a
 * key built from the object name. disable hides the shadow and moves it to (-1000, -1000, -1000);
 * start registers it again and shows it.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour {
	//Pup asignado
	public Puppet pup;
	private string update
	{
		get { return "updateShadows"+name; }
	}

	private Shadow shad;

	[SerializeField]
	private string graph = "shadow_round";

	[SerializeField]
	private float scaleXToAdd = 0;

	void Start()
	{
		if ( shad == null )
			shad = ((GameObject)GameObject.Instantiate(Resources.Load("shadow"))).GetComponent<Shadow>();
		
		// graph has to be set before shad.start, which reads it to pick the sprite.
		shad.graph = graph;
		if (renderer != null)
			shad.toFol = transform;
		else
			shad.toFol = transform.FindChild("body");
		if ( pup == null )
			pup = GetComponent<Puppet>();
		shad.start();

		if ( scaleXToAdd != 0 )
		{
			shad.GetComponent<tk2dSprite>().scale += new Vector3(scaleXToAdd,0,0);
		}
		start ();
	}
	
	public void start()
	{

		if ( shad == null )
			shad = ((GameObject)GameObject.Instantiate(Resources.Load("shadow"))).GetComponent<Shadow>();

		pup.SetUpdate(shad.update, update);
		visible = true;
	}

	internal void disable()
	{
		visible = false;
		shad.transform.position = new Vector3(-1000, -1000, -1000);
	}

	public bool visible
	{
		get
		{
			return shad.renderer.enabled;
		}
		set
		{
			shad.renderer.enabled = value;
		}
	}
	
}
