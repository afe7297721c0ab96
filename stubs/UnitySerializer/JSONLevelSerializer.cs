// Stand-in for Unity Serializer: saves the public fields of the components of an object tree as JSON and puts them back into the live object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class LevelSerializer
{
    // The name the saved game is kept under.
    public static string PlayerName { get; set; }
}

// Marks an object whose components are saved; Components names the component types kept with it.
public class StoreInformation : MonoBehaviour
{
    public List<string> Components = new List<string>();
}

public class PrefabIdentifier : StoreInformation { }

// Handed to the callback of LoadObjectTree once the data is back in place.
public class JSONLevelLoader { }

public static class Radical
{
    // At once, so that a component added in its place right after is the one found.
    public static void RemoveComponent(GameObject go, Type t)
    {
        if (go == null || t == null) return;
        Component c = go.GetComponent(t);
        if (c != null) EngineLoop.destroyNow(c);
    }
}

public static class JSONLevelSerializer
{
    static JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };

    public static string SaveObjectTree(GameObject rootOfTree)
    {
        JsonObject data = new JsonObject();
        data["name"] = rootOfTree.name;
        data["tree"] = saveObject(rootOfTree);
        return data.ToJsonString();
    }

    // The object is found by the name it was saved under.
    public static void LoadObjectTree(string data, Action<JSONLevelLoader> onComplete = null)
    {
        JsonObject saved = JsonNode.Parse(data).AsObject();
        string name = (string)saved["name"];
        GameObject go = GameObject.Find(name);
        if (go == null) Debug.LogWarning("JSONLevelSerializer: no object named " + name + " to load into");
        else loadObject(go, saved["tree"].AsObject());
        if (onComplete != null) onComplete(new JSONLevelLoader());
    }

    static JsonObject saveObject(GameObject go)
    {
        JsonArray comps = new JsonArray();
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            if (c is StoreInformation) continue;
            JsonObject fields = new JsonObject();
            foreach (FieldInfo f in savedFields(c.GetType())) fields[f.Name] = toJson(f.GetValue(c), f.FieldType);
            comps.Add(new JsonObject { ["type"] = c.GetType().Name, ["fields"] = fields });
        }
        JsonArray children = new JsonArray();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject ch = go.transform.GetChild(i).gameObject;
            JsonObject o = saveObject(ch);
            o["name"] = ch.name;
            children.Add(o);
        }
        return new JsonObject { ["components"] = comps, ["children"] = children };
    }

    static void loadObject(GameObject go, JsonObject saved)
    {
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (JsonNode n in saved["components"].AsArray())
        {
            string type = (string)n["type"];
            int k;
            seen.TryGetValue(type, out k);
            seen[type] = k + 1;
            MonoBehaviour c = null;
            foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                if (m.GetType().Name == type && k-- == 0) { c = m; break; }
            if (c == null) continue;
            JsonObject fields = n["fields"].AsObject();
            foreach (FieldInfo f in savedFields(c.GetType()))
                if (fields.ContainsKey(f.Name)) f.SetValue(c, fromJson(fields[f.Name], f.FieldType));
        }
        foreach (JsonNode n in saved["children"].AsArray())
        {
            Transform ch = go.transform.FindChild((string)n["name"]);
            if (ch != null) loadObject(ch.gameObject, n.AsObject());
        }
    }

    // Public instance fields, as Unity serialises them; references to engine objects are left out.
    static IEnumerable<FieldInfo> savedFields(Type t)
    {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)
                && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                yield return f;
    }

    static Type elementType(Type t)
    {
        if (t.IsArray) return t.GetElementType();
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
        return null;
    }

    static JsonNode toJson(object v, Type t)
    {
        if (v == null) return null;
        if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return JsonSerializer.SerializeToNode(v, t, options);
        Type e = elementType(t);
        if (e != null)
        {
            JsonArray a = new JsonArray();
            foreach (object x in (IEnumerable)v) a.Add(toJson(x, e));
            return a;
        }
        JsonObject o = new JsonObject();
        foreach (FieldInfo f in savedFields(t)) o[f.Name] = toJson(f.GetValue(v), f.FieldType);
        return o;
    }

    // New objects throughout, so nothing is shared with the object the data came from.
    static object fromJson(JsonNode n, Type t)
    {
        if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
        if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return n.Deserialize(t, options);
        Type e = elementType(t);
        if (e != null)
        {
            JsonArray a = n.AsArray();
            IList l = t.IsArray ? (IList)Array.CreateInstance(e, a.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < a.Count; i++)
            {
                if (t.IsArray) l[i] = fromJson(a[i], e);
                else l.Add(fromJson(a[i], e));
            }
            return l;
        }
        object o = Activator.CreateInstance(t, true);
        JsonObject fields = n.AsObject();
        foreach (FieldInfo f in savedFields(t))
            if (fields.ContainsKey(f.Name)) f.SetValue(o, fromJson(fields[f.Name], f.FieldType));
        return o;
    }
}
