using UnityEngine;

public interface ICollidable
{
    Collider getCollider(string type);

    // a body its trigger touched (CurseSmoke hands them on); those that do not react leave it empty
    void enterCollision(GameObject other, string type, Bounds bounds);
}
