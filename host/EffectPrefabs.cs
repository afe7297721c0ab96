// The pooled effect prefabs that the game instantiates by name (Pooled.instantiate), as blank skeletons: names and
// components only. A particle explosion is a root holding its explosion script and a few sprite bits, each given
// its particle script by name (particleBehaviour) when it first explodes.
using UnityEngine;

/// <summary>
/// Each prefab is built once under its path through EngineLoop.prefab, and each explosion is handed
/// its particle script by name, so renaming a particle class means changing the string here.
/// </summary>
public static class EffectPrefabs
{
    public static void register()
    {
        explosion<NormalParticleExplosion>("particles/totoParticles", "NormalParticle");
        explosion<NormalParticleExplosion>("particles/targetShatters", "NormalParticle");
        explosion<NormalParticleExplosion>("particles/balloon/balloonParticle", "FadingParticle");
        explosion<NormalParticleExplosion>("particles/dust/dustParticle_1", "DustParticle");
        // Eleven bubble variants share one behaviour: "bubbleParticle_1" to "_9", then
        // "bubbleParticle_EnterFish" and "bubbleParticle_introFall".
        foreach (string b in new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "EnterFish", "introFall" })
        {
            explosion<NormalParticleExplosion>("particles/bubbles/bubbleParticle_" + b, "BubbleParticle");
        }
        for (int i = 1; i <= 6; i++)
        {
            // The "0" is part of the literal, so i = 1 gives "drillParticle_01", and a tenth drill
            // would come out as "_010".
            explosion<DrillParticle>("particles/drillParticle_0" + i, "SmokeParticle");
        }
        for (int i = 1; i <= 4; i++)
        {
            explosion<NormalParticleExplosion>("particles/mineBlocksParticules_0" + i, "NormalParticle");
            explosion<NormalParticleExplosion>("particles/mineBlocksParticules_big_0" + i, "NormalParticle");
        }
        // A 5 by 5 grid of 25 prefabs, "gem0_particles_000" through "gem4_particles_004".
        for (int p = 0; p <= 4; p++)
        {
            for (int r = 0; r <= 4; r++)
            {
                explosion<NormalParticleExplosion>("particles/gem/gem" + p + "_particles_00" + r, "GemParticle");
            }
        }
        foreach (string f in new string[] { "", "2", "3" })
        {
            // The empty suffix gives the plain "particles/fireworkExpl", followed by fireworkExpl2
            // and fireworkExpl3.
            explosion<FireworkExplosion>("particles/fireworkExpl" + f, "FireworkParticle");
        }
        pooled("particles/fireworkParticleParticle", ActiveState.Generic).AddComponent<FireworkParticleParticle>();
        foreach (string s in new string[] { "AfterBurn", "AfterShock", "AfterFrost" })
        {
            GameObject ps = pooled("particles/particle_system/" + s, ActiveState.Play);
            ps.AddComponent<ParticleSystem>();
            ps.AddComponent<AutoDestroyParticleSystem>();
        }

        pooled("smack", ActiveState.Generic).AddComponent<Smack>();
        foreach (string s in new string[] { "sparkle", "ticercle" })
        {
            GameObject g = pooled(s, ActiveState.Generic);
            g.AddComponent<tk2dSpriteAnimator>();
            g.AddComponent<explosionGraph>();
        }
        pooled("Toto_god_scream_wave", ActiveState.Play);

        MiniRaysChangeColor rays = pooled("raysMiniChangeColor", ActiveState.Generic).AddComponent<MiniRaysChangeColor>();
        // Skeleton.set writes the startScale and endScale members by name, so they must keep these
        // names on MiniRaysChangeColor.
        Skeleton.set(rays, "startScale", 1f);
        Skeleton.set(rays, "endScale", 2.5f);
        pooled("IceCube", ActiveState.Play).AddComponent<FollowingEffect>();
        pooled("ElectricCube", ActiveState.Play).AddComponent<FollowingEffect>();
        pooled("hatchingEggPulse", ActiveState.Play).AddComponent<FollowingEggPulser>();
    }

    // A prefab with a sprite, a Puppet running in the given state, and its Pooled.
    public static GameObject pooled(string path, ActiveState state)
    {
        // Callers get the GameObject back and add their own script after Pooled, so every pooled
        // prefab ends up with sprite, Puppet and Pooled ahead of its behaviour.
        GameObject g = EngineLoop.prefab(path);
        g.AddComponent<tk2dSprite>();
        g.AddComponent<Puppet>().activeState = state;
        g.AddComponent<Pooled>();
        return g;
    }

    // A particle explosion of four bits.
    public static T explosion<T>(string path, string behaviour) where T : NormalParticleExplosion
    {
        GameObject g = EngineLoop.prefab(path);
        for (int i = 0; i < 4; i++)
        {
            GameObject bit = new GameObject("part" + i);
            bit.transform.parent = g.transform;
            // The bits form a 2 by 2 square: i % 2 sets x to -10 or 10 and i / 2 sets y to -10 or
            // 10, so part0 sits at (-10, -10) and part3 at (10, 10).
            bit.transform.localPosition = new Vector3(i % 2 * 20 - 10, i / 2 * 20 - 10, 0);
            bit.AddComponent<tk2dSprite>();
        }
        g.AddComponent<Puppet>().activeState = ActiveState.Generic;
        g.AddComponent<Pooled>();
        // The constraint on T guarantees these fields exist on DrillParticle and FireworkExplosion
        // too; every explosion gets strengths from 8 to 14.
        T e = g.AddComponent<T>();
        e.particleBehaviour = behaviour;
        e.explosionStrengthMin = 8;
        e.explosionStrengthMax = 14;
        e.explosionYForce = 1;
        e.randomFactor = 0.5f;
        return e;
    }
}
