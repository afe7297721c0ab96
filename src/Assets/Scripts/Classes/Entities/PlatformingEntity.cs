using UnityEngine;

// A body that walks, jumps and falls on the level's colliders. vX and vY are in pixels a frame; update() turns them into
// the rigidbody's velocity (gravity and friction while physicsAffected), and the contacts that the physics reports are
// sorted by their normal into onLand, onWall and onCeiling. The goats' attacks use the collision protocol: a trigger on
// the "attackCollision" layer that touches this body tells its owner "attackCollision" with this body as toucher, and
// the owner answers "weakCollision" (CollisionInfo.answering stops the exchange there).
public class PlatformingEntity : BasicEntity
{
    public Transform myTrans;
    public Ray ray;
    public bool onGround;
    public bool physicsAffected;
    public bool looksStraight;
    public bool cancelMoveWithPlatform;
    public bool hitGoatCollider;
    public float airFrict = .9f;
    public float frictY = .97f;
    public float jumpSpeed = 13;
    public int curNumJumps;
    public float gravity = .7f;
    public float groundFrict = .75f;
    public float maxFall = 16;

    /// <summary>
    /// _cSpeed is serialized so it can be set per prefab. Overriders of cSpeed may ignore it.
    /// </summary>
    [SerializeField]
    private float _cSpeed = 8;
    private Transform origParent;

    public virtual float cSpeed
    {
        get
        {
            return _cSpeed;
        }
        set
        {
            _cSpeed = value;
        }
    }

    public new void init()
    {
        base.init();
        myTrans = transform;
        origParent = myTrans.parent;
    }

    public override void update()
    {
        if (physicsAffected)
        {
            // onGround is set only by contacts, so it is checked again by rays each frame. Walking
            // off a ledge starts the fall.
            if (onGround && !groundUnder())
            {
                onGround = false;
            }
            if (onGround)
            {
                vY = 0;
                // On the ground, each frame keeps 75% of vX.
                vX *= groundFrict;
            }
            else
            {
                // From rest the fall speed gains 0.7 a frame. It reaches the cap of 16 after 23
                // frames (16 / 0.7 ≈ 22.9).
                vY = Mathf.Max(vY - gravity, -maxFall);
                vX *= airFrict;
            }
        }
        // Pixels a frame times 60 gives pixels a second at 60 frames a second. A vY of -16 becomes
        // -960.
        rig.velocity = changeSpds(new Vector3(vX, vY, 0)) * 60;
    }

    // A body whose puppet is held (a pause) stands still; update() gives it its speed back. So does one carried
    // by another body (a goat in its bubble).
    void FixedUpdate()
    {
        // Parsed as: not running, or (not physicsAffected and the parent has a rigidbody).
        if (rig != null && (!PuppetMaster.runs(pup.activeState) || !physicsAffected && myTrans.parent != null && myTrans.parent.rigidbody != null))
        {
            rig.velocity = Vector3.zero;
        }
    }

    // While its puppet is held the body's own frame work (LateUpdate, FixedUpdate) stops too, as a disabled
    // behaviour's does, so the body is stopped here; its puppet's updates and tweens stop in Puppet.
    void onPuppetRun(bool running)
    {
        enabled = running;
        if (!running && rig != null)
        {
            rig.velocity = Vector3.zero;
        }
    }

    // Something under one of the feet, a few pixels down.
    bool groundUnder()
    {
        Bounds b = collider.bounds;
        // Three rays: 1 inside the left edge, the centre, and 1 inside the right edge. Each starts
        // 1 above the bottom and is 4 long, so it reaches 3 below.
        foreach (float x in new float[] { b.min.x + 1, b.center.x, b.max.x - 1 })
        {
            ray.origin = changeSpds(new Vector3(x - b.center.x, -b.extents.y + 1, 0)) + b.center;
            ray.direction = changeSpds(Vector3.down);
            RaycastHit hit;
            // Triggers and this body's own rigidbody never count as ground.
            if (Physics.Raycast(ray, out hit, 4) && !hit.collider.isTrigger && hit.collider.attachedRigidbody != rig)
            {
                return true;
            }
        }
        return false;
    }

    public virtual void LateUpdate()
    {
    }

    // Called every frame while the jump button is held: one jump until the body lands again.
    public virtual void jump()
    {
        // curNumJumps is reset only in onLand. Holding the button gives one jump, and so does a
        // fall off a ledge.
        if (curNumJumps == 0 && physicsAffected)
        {
            beginJump();
        }
    }

    protected virtual void beginJump()
    {
        curNumJumps++;
        vY = jumpSpeed;
        forceUnground();
    }

    public void forceUnground()
    {
        onGround = false;
    }

    public void resetParent()
    {
        myTrans.parent = origParent;
    }

    // The normal of the face of c that this body's centre looks at.
    public Vector3 GetNormalOfHit(Collider c)
    {
        Vector3 d = collider.bounds.center - c.bounds.center;
        Vector3 e = c.bounds.extents + collider.bounds.extents;
        // Each axis is compared as a share of the combined extents, so boxes of any shape split at
        // their corners. Ties give a vertical normal.
        if (Mathf.Abs(d.x) / e.x > Mathf.Abs(d.y) / e.y)
        {
            return new Vector3(d.x > 0 ? 1 : -1, 0, 0);
        }
        return new Vector3(0, d.y > 0 ? 1 : -1, 0);
    }

    // Walking: speed (-1 to 1) of the stick pushes vX towards speed * cSpeed; returns what it was given.
    protected virtual float goSpeed(float speed)
    {
        // With the default frictions, full stick at cSpeed 8 adds 2 a frame on the ground and 0.8
        // in the air.
        vX += speed * cSpeed * (onGround ? 1 - groundFrict : 1 - airFrict);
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
        if (collisionInfo.collider.isTrigger)
        {
            return;
        }
        // Only the first contact counts.
        Vector3 normal = revertChangeSpds(collisionInfo.contacts[0].normal);
        // A normal with y above 0.5 is less than 60° from up and counts as floor. Below -0.5 it
        // counts as ceiling, and anything else as wall.
        if (normal.y > .5f)
        {
            onLand(collisionInfo, normal);
        }
        else if (normal.y < -.5f)
        {
            onCeiling(collisionInfo, normal);
        }
        else
        {
            onWall(collisionInfo, normal);
        }
    }

    // A body that starts a move already against a surface meets it again.
    void OnCollisionStay(Collision collisionInfo)
    {
        OnCollisionEnter(collisionInfo);
    }

    protected virtual void onLand(Collision collisionInfo, Vector3 normal)
    {
        onGround = true;
        vY = 0;
        curNumJumps = 0;
    }

    protected virtual void onWall(Collision collisionInfo, Vector3 normal)
    {
        // Only speed going into the wall is cut. Moving away from it keeps vX.
        if (vX * normal.x < 0)
        {
            vX = 0;
        }
    }

    protected virtual void onCeiling(Collision collisionInfo, Vector3 normal)
    {
        if (vY > 0)
        {
            vY = 0;
        }
    }

    protected virtual void attackCollision(CollisionInfo inf)
    {
        // The answer carries answering = true, so the other side does not reply. Without it the
        // two messages would bounce forever.
        if (!inf.answering)
        {
            inf.toucher.SendMessage("weakCollision", new CollisionInfo(this, colIdentity, true), SendMessageOptions.DontRequireReceiver);
        }
    }

    protected virtual void weakCollision(CollisionInfo inf)
    {
        if (!inf.answering)
        {
            inf.toucher.SendMessage("attackCollision", new CollisionInfo(this, colIdentity, true), SendMessageOptions.DontRequireReceiver);
        }
    }
}
