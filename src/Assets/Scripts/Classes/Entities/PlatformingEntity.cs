using UnityEngine;

public class PlatformingEntity : BasicEntity
{
    public Transform myTrans;
    public Ray ray;
    public bool onGround;
    public bool physicsAffected;
    public bool looksStraight;
    public bool cancelMoveWithPlatform;
    public bool hitGoatCollider;
    public float airFrict;
    public float frictY;
    public float jumpSpeed;
    public int curNumJumps;

    public virtual float cSpeed { get; set; }

    public virtual void LateUpdate()
    {
    }

    public virtual void jump()
    {
    }

    protected virtual void beginJump()
    {
    }

    public void forceUnground()
    {
        onGround = false;
    }

    public void resetParent()
    {
    }

    public Vector3 GetNormalOfHit(Collider c)
    {
        return Vector3.zero;
    }

    protected virtual float goSpeed(float speed)
    {
        return speed;
    }

    protected virtual Vector3 changeSpds(Vector3 spds)
    {
        return spds;
    }

    protected virtual Vector3 revertChangeSpds(Vector3 spds)
    {
        return spds;
    }

    protected virtual void OnCollisionEnter(Collision collisionInfo)
    {
    }

    protected virtual void onLand(Collision collisionInfo, Vector3 normal)
    {
    }

    protected virtual void onWall(Collision collisionInfo, Vector3 normal)
    {
    }

    protected virtual void onCeiling(Collision collisionInfo, Vector3 normal)
    {
    }

    protected virtual void attackCollision(CollisionInfo inf)
    {
    }

    protected virtual void weakCollision(CollisionInfo inf)
    {
    }
}
