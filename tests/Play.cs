using System;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The in-process tests share the engine's static world: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game in this process as the host starts it, on a fresh world: every static of the engine, the
// stand-ins, the game and the host back to its first value, a new save file, the skeletons registered.
public static class Play
{
    public static string prefs;

    public static void start(int frames)
    {
        EngineLoop.reset();
        foreach (Type t in new Type[] { typeof(EngineLoop), typeof(FPI), typeof(Skeleton) })
        {
            resetStatics(t.Assembly);
        }
        prefs = HostRun.newPrefs();
        // This is set before the boot level loads, so the game reads and writes the new save
        // rather than the previous test's.
        Environment.SetEnvironmentVariable("TOTO_PREFS", prefs);
        Skeleton.register();
        Application.LoadLevel(Skeleton.boot);
        EngineLoop.step(frames);
    }

    static void resetStatics(Assembly a)
    {
        foreach (Type t in a.GetTypes())
        {
            // Static fields of open generic definitions cannot be set. Enums, interfaces and names
            // starting with "<" are left alone.
            if (t.IsGenericTypeDefinition || t.IsEnum || t.Name.StartsWith("<") || t.IsInterface)
            {
                continue;
            }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants and readonly statics are skipped, and readonly ones get their values
                // again only from the type initializer run below.
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    // Every other static first goes to 0, false or null, then the initializer puts
                    // declared values back.
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            if (t.TypeInitializer != null)
            {
                // ConstructorInfo.Invoke does not run a type initializer again; a call to it does
                DynamicMethod dm = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
                ILGenerator il = dm.GetILGenerator();
                // skipVisibility lets this method call the private type initializer of any type in
                // t's module.
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)dm.CreateDelegate(typeof(Action)))();
            }
        }
    }
}
