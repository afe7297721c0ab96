using UnityEngine;

public interface ICollidable
{
    Collider getCollider(string type);
}
