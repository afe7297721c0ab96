// Collector's scene and prefab data, blank: the target spawn points of the generic level (under the targets layer
// that other modes destroy), the Target and MultiplierCombo pool prefabs, and the Collector debrief's page children
// and its column (DebriefColumnCollector, with the rocket's propeller). Names and components only.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class CollectorSkeleton
{
    public static void register()
    {
        GameObject target = EffectPrefabs.pooled("Target", ActiveState.Play);
        BoxCollider b = target.AddComponent<BoxCollider>();
        b.size = new Vector3(40, 40, 400);
        b.isTrigger = true;
        target.AddComponent<Target>().colIdentity = "target";

        GameObject combo = EffectPrefabs.pooled("MultiplierCombo", ActiveState.Play);
        Skeleton.node("top", combo.transform, 0, 20);
        Skeleton.node("mult", combo.transform, 0, 0).AddComponent<tk2dTextMesh>();
        Skeleton.node("timer", combo.transform, 0, -12).AddComponent<tk2dClippedSprite>();
        combo.AddComponent<MultiplierShower>();

        foreach (string n in new List<string>(EngineLoop.scenes.Keys))
        {
            System.Action level = EngineLoop.scenes[n];
            if (level != null && n.StartsWith("level_"))
            {
                EngineLoop.scenes[n] = delegate { EngineLoop.build(delegate { level(); targets(); }); };
            }
        }
    }

    // ten spawn points, two rows across the arena
    static void targets()
    {
        Transform layer = Skeleton.node("09_Targets_Layer", null, 0, 0).transform;
        for (int i = 0; i < 10; i++)
        {
            Skeleton.node("TargetSpawnPoint" + (i + 1), layer, 160 + i % 5 * 240, i < 5 ? -640 : -420).AddComponent<TargetSpawnPoint>();
        }
    }

    public static void ui(Dictionary<string, Page> byName)
    {
        // Collector's finish pop-up closes at the end of its timeline, as pop_finish does
        byName["pop_finish2"].gameObject.AddComponent<Timeline>();
        byName["pop_finish2"].gameObject.AddComponent<FinishInterpreter>();
        Transform writings = Skeleton.node("writings", byName["sc_debriefCollector"].transform, 0, 0).transform;
        writings.gameObject.AddComponent<UI>();
        Skeleton.node("token", writings, 0, 0).AddComponent<tk2dSprite>();
        Skeleton.node("points", writings, 0, 0).AddComponent<tk2dTextMesh>();
        // Start ends the debrief (FPI.endDebrief: back to the level select)
        ControllerPage cp = byName["sc_debriefCollector"].gameObject.AddComponent<ControllerPage>();
        BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(ControllerPage).GetField("commandTriggers", f).SetValue(cp, new List<InputType> { InputType.Start });
        typeof(ControllerPage).GetField("commandFunctions", f).SetValue(cp, new List<string> { "endDebrief" });
        byName["sc_debriefCollector"].gameObject.AddComponent<ControllerInterface>();
        byName["sc_debriefCollector"].gameObject.AddComponent<MultiPlayerInterface>();

        GameObject column = Skeleton.node("DebriefColumnCollector", byName["sc_debriefCollector"].transform.parent, 640, -1021);
        column.AddComponent<Puppet>().activeState = ActiveState.Generic;
        Skeleton.node("ColumnContainer", column.transform, 0, 0).AddComponent<ShakerPuppet>();
        GameObject propeller = Skeleton.node("propeller", column.transform, 0, -200);
        propeller.AddComponent<PillarPropeller>();
        propeller.SetActive(false);
        DebriefColumnCollector c = column.AddComponent<DebriefColumnCollector>();
        typeof(DebriefColumnCollector).GetField("propeller", f).SetValue(c, propeller);
    }
}
