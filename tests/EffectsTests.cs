using System;
using UnityEngine;
using Xunit;

// The game's visual feedback, each family made through the pool as the game makes it: it moves or changes by its
// own code, then goes back to its pool, with no exception.
public class EffectsTests
{
    [Fact]
    public void effectsRunAndGoBackToTheirPool()
    {
        Play.start(30);
        // Particles are placed against the UI camera, so it must be set before any burst.
        BaseParticle.particleCam = UI.Cam;

        // Particles: the toto burst of Orb.cs, and the winner's fireworks (FPI.explodeInConfettisOrWhatever).
        NormalParticleExplosion burst = Pooled.instantiate("particles/totoParticles").GetComponent<NormalParticleExplosion>();
        Transform bit = burst.transform.GetChild(0);
        burst.explode(new Vector3(640, -342, 0));
        // Taken right after explode, before any frame has run, so it is the bit's starting point.
        Vector3 from = bit.position;
        Pooled.instantiate("particles/fireworkExpl2").GetComponent<FireworkExplosion>().explode(new Vector3(640, -322, -50));
        EngineLoop.step(30);
        Assert.True((bit.position - from).magnitude > 50, "the burst's bits fly");
        Assert.NotNull(GameObject.Find("fireworkParticleParticle(Clone)"));
        until(() => burst.GetComponent<Pooled>().pooled, 300, "the burst is pooled");
        until(() => GameObject.Find("fireworkExpl2(Clone)") == null && GameObject.Find("fireworkParticleParticle(Clone)") == null, 200, "the fireworks end");

        // A flash: the smack of a hit (MainChar.cs), twice: the second one is the first, back from the pool.
        GameObject smack = Pooled.instantiate("smack");
        EngineLoop.step(2);
        Assert.True(smack.GetComponent<tk2dSprite>().scale.x > 0.5f, "the smack grows");
        until(() => !smack.activeSelf, 20, "the smack is pooled");
        // The pool hands back the very same object rather than a new one.
        Assert.Same(smack, Pooled.instantiate("smack"));
        until(() => !smack.activeSelf, 20, "the smack is pooled again");

        // In a match: an ice cube follows a goat for 65 frames (MainChar.spawnIceCube), the colour-change rays
        // fade out by themselves, and the remains of a finished game ("destroyRemains") take an electric cube.
        PuppetMaster.gameState = ActiveState.Play;
        Transform goat = new GameObject("goat").transform;
        GameObject cube = Pooled.instantiate("IceCube");
        // The cube keeps its own z and takes only the goat's x and y. With the goat at (100, 50,
        // 0), the cube sits at (100, 50, 1).
        cube.transform.position = new Vector3(0, 0, 1);
        cube.GetComponent<FollowingEffect>().init2(goat, 65);
        FollowingEffect rays = Pooled.instantiate("raysMiniChangeColor").GetComponent<FollowingEffect>();
        rays.init2(goat, 1);
        FollowingEffect shock = Pooled.instantiate("ElectricCube").GetComponent<FollowingEffect>();
        shock.init2(goat, 120);
        goat.position = new Vector3(100, 50, 0);
        EngineLoop.step(10);
        Assert.Equal(new Vector3(100, 50, 1), cube.transform.position);
        Assert.True(rays.spr.color.a < 0.55f, "the rays fade");
        // 10 + 45 = 55 frames, still short of the cube's 65. The `until` below allows 15 more, up
        // to 70.
        EngineLoop.step(45);
        Assert.True(cube.activeSelf && !rays.gameObject.activeSelf, "the rays are pooled, the cube is still there");
        until(() => !cube.activeSelf, 15, "the cube is pooled");
        // The shock is pooled at once, well before its 120 frames run out.
        GameMaster.caller.Call("destroyRemains");
        Assert.False(shock.gameObject.activeSelf);

        // A shake of the level's camera (GameMaster.init finds it), paused with the game.
        GameObject cam = new GameObject("GameplayCam");
        cam.AddComponent<CamPuppet>();
        cam.AddComponent<Shaker>();
        // One frame lets the new components start before the shaker is looked up by name.
        EngineLoop.step(1);
        GameMaster.camShaker = GameObject.Find("GameplayCam").GetComponent<Shaker>();
        GameMaster.camShaker.shock(30, 25, 25, 8, 0.5f);
        EngineLoop.step(5);
        Assert.NotEqual(Vector3.zero, cam.transform.localPosition);
        PuppetMaster.gameState = ActiveState.Pause;
        // Two frames let the pause take hold before the position is sampled.
        EngineLoop.step(2);
        Vector3 held = cam.transform.localPosition;
        EngineLoop.step(10);
        Assert.Equal(held, cam.transform.localPosition);
        PuppetMaster.gameState = ActiveState.Play;
        until(() => cam.transform.localPosition == Vector3.zero, 120, "the shake ends at rest");

        Assert.Empty(EngineLoop.errors);
    }

    // A shake stopped midway (the camera's, and a debrief column's) goes back to rest; a baked blink that fades
    // its flash gives the sprite its own colour back; a round burst sends its bits at even steps round the circle.
    [Fact]
    public void stoppedShakesRestBlinksEndAndRoundBurstsSpread()
    {
        Play.start(30);
        GameObject cam = new GameObject("cam");
        cam.AddComponent<CamPuppet>();
        Shaker shaker = cam.AddComponent<Shaker>();
        GameObject column = new GameObject("ColumnContainer");
        column.AddComponent<Puppet>().activeState = ActiveState.Generic;
        ShakerPuppet shakerPuppet = column.AddComponent<ShakerPuppet>();
        // One frame lets both shakers start before they are asked to shake.
        EngineLoop.step(1);
        shaker.shake(60, 20, 10, 12, 0.8f);
        shakerPuppet.shake(60, 20, 10, 12, 0.8f);
        EngineLoop.step(5);
        Assert.NotEqual(Vector3.zero, cam.transform.localPosition);
        Assert.NotEqual(Vector3.zero, column.transform.localPosition);
        shaker.stopShake();
        shakerPuppet.stopShake();
        // Ten frames after a stop, both must sit exactly at rest, not merely near it.
        EngineLoop.step(10);
        Assert.Equal(Vector3.zero, cam.transform.localPosition);
        Assert.Equal(Vector3.zero, column.transform.localPosition);

        GameObject goat = new GameObject("goat");
        goat.AddComponent<Puppet>().activeState = ActiveState.Generic;
        tk2dSprite spr = goat.AddComponent<tk2dSprite>();
        spr.color = new Color(1, 0.5f, 0.2f, 1);
        BlinkingFlashBaked blink = goat.AddComponent<BlinkingFlashBaked>();
        blink.flashStance = "flash";
        blink.Blink(30, 2, true, 0.5f);
        EngineLoop.step(3);
        // The flash's alpha of 0.5 shows within three frames.
        Assert.Equal(0.5f, spr.color.a);
        EngineLoop.step(30);
        Assert.False(blink.blinking);
        // After the blink, the sprite's own colour (1, 0.5, 0.2, 1) is back exactly.
        Assert.Equal(new Color(1, 0.5f, 0.2f, 1), spr.color);

        // Registers the round burst prefab so the pool can make it.
        EffectPrefabs.explosion<RoundParticlesExplosion>("particles/round", "NormalParticle");
        GameObject burst = Pooled.instantiate("particles/round");
        burst.GetComponent<RoundParticlesExplosion>().explode(new Vector3(640, -342, 0));
        // Atan2 gives -180..180 degrees. Adding 360 and taking % 360 maps that to 0..360, so -72
        // becomes 288.
        float[] angles = Array.ConvertAll(burst.GetComponentsInChildren<BaseParticle>(), p => ((float)Math.Atan2(p.vY, p.vX) * Mathf.Rad2Deg + 360) % 360);
        Array.Sort(angles);
        // Rounded so Atan2's float noise can't fail the exact comparison.
        Assert.Equal(new float[] { 0, 72, 144, 216 }, Array.ConvertAll(angles, a => Mathf.Round(a)));
        Assert.Empty(EngineLoop.errors);
    }

    /// <summary>
    /// Steps one frame at a time, stopping as soon as `done` holds, for at most `frames` frames.
    /// The check after the loop also passes a condition that became true on the last step.
    /// </summary>
    static void until(Func<bool> done, int frames, string what)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            EngineLoop.step();
        }
        Assert.True(done(), what);
    }
}
