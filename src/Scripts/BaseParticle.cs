using UnityEngine;

// One bit of a particle explosion (NormalParticleExplosion), moved by its own code: the explosion gives it its
// speeds vX, vY (per frame) and its spin vR, calls begin() once, then update() each frame until every bit
// answers false (done). tran is the transform moved, par the space it moves in: the particle camera's
// (UI.Cam in the menus, the level's camera in a match), so that the bits fall down the screen that shows them.
public class BaseParticle : MonoBehaviour
{
    public static Camera particleCam;
    public Transform tran;
    public Transform par;
    public float vX;
    public float vY;
    public float vR;

    // Set as soon as the bit is made, for the kinds whose begin() does not come here.
    void OnEnable()
    {
        // Left alone when tran is already set, so what begin() or the explosion set is kept.
        if (tran == null)
        {
            tran = transform;
            setSpace();
        }
    }

    public virtual void begin()
    {
        tran = transform;
        setSpace();
    }

    public virtual bool update()
    {
        // A bit with no motion of its own reports done on its first update.
        return false;
    }

    void setSpace()
    {
        // par is null while no particle camera is set.
        par = particleCam != null ? particleCam.transform : null;
    }
}
