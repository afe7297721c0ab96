/*
 * A hazard turns contacts into hurt messages tagged with colIdentity. It answers attacks with
 * "weakCollision" and sends the same message every physics step to anything with a
 * ColliderContainer that stays in its trigger.
 */
using UnityEngine;

public class HurtCollision : MonoBehaviour, ICollidable
{
	#region Variables
	
	[SerializeField]
	private string colIdentity = "genericHurt";
	
	#endregion
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	//updates
	//--------
	
	void Update ()
	{
		
	}
		
	//---------
	//collisions
	
	public void enterCollision(GameObject other, string type, Bounds bounds)
	{
		// The collision type is used as the message name on the other object.
		other.SendMessage(type, new CollisionInfo(this, colIdentity), SendMessageOptions.DontRequireReceiver);
	}
	
	protected virtual void attackCollision(CollisionInfo inf)
	{
		// Only answers an incoming message that is not itself an answer, which keeps two hazards
		// from replying to each other endlessly.
		if(!inf.answering)
		inf.toucher.SendMessage("weakCollision", new CollisionInfo(this, colIdentity, true), SendMessageOptions.DontRequireReceiver);
	}
	
	public Collider getCollider(string type)
	{
		Collider[] cols = GetComponentsInChildren<Collider>();
		// Returns the first child collider on the layer with this name, or null if none matches.
		int lay = LayerMask.NameToLayer(type);
		foreach(Collider c in cols)
		{
			if(c.gameObject.layer == lay)
				return c;
		}
		return null;
	}
	
	void OnTriggerStay(Collider other)
	{
		ColliderContainer cc = other.GetComponent<ColliderContainer>();
		if(cc)
		{
			// The message goes to the container's mediator, not to the collider's own object.
			cc.mediator.SendMessage("weakCollision", new CollisionInfo(this, colIdentity, true), SendMessageOptions.DontRequireReceiver);
		}
	}
}
