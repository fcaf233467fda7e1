using System;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Does the scene file's part: builds objects, sets their scene fields before they wake, and makes
/// assets and blank prefabs. The example and the tests build their scenes with it.
/// </summary>
public static class SceneBuilder
{
    // Sets a public or [SerializeField] field (written with or without its leading underscore).
    public static T Set<T>(this T target, string field, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            FieldInfo info = type.GetField(field, flags) ?? type.GetField("_" + field, flags);
            if (info != null)
            {
                info.SetValue(target, value);
                return target;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // Adds T to a new object and wakes it once setup has set its fields.
    public static T Build<T>(string name, Action<T> setup = null, Transform parent = null, Vector3 position = default) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        go.transform.position = position;
        T component = go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static TMP_Text Text(string name, Transform parent = null) => Build<TextMeshProUGUI>(name, null, parent);

    public static T Asset<T>(string name, Action<T> setup = null) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        setup?.Invoke(asset);
        return asset;
    }

    // Missing art: a blank placeholder object kept out of the scene for Instantiate.
    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return EngineLoop.MakePrefab(go);
    }

    public static EffectSoundBank Sounds(string name) =>
        Asset<EffectSoundBank>(name, bank => bank.clips = new[] { new AudioClip(name) });

    // A fighter: unit, health and the ragdoll stand-in with its bodies, on its faction's layers.
    public static Unit Character(string name, FactionType faction, Vector3 position, float maxHealth = 10f)
    {
        bool hero = faction == FactionType.Hero;
        int unitLayer = hero ? 9 : 12;
        var root = new GameObject(name) { layer = unitLayer };
        root.SetActive(false);
        root.transform.position = position;
        root.AddComponent<Collider>();
        Unit unit = root.AddComponent<Unit>().Set("faction", faction);
        root.AddComponent<Health>().maxHealth = maxHealth;
        CharacterMovement movement = root.AddComponent<CharacterMovement>();
        root.AddComponent<CharacterColors>();
        root.AddComponent<CharacterPhysics>();
        root.AddComponent<LockTorsoHeight>();
        root.AddComponent<WeaponVisibility>();
        root.AddComponent<AssignCharacterLayers>();
        if (!hero)
        {
            root.AddComponent<CharacterAI>();
        }
        string[] bodies = { "Head", "Torso", "Spine1", "Spine2", "LeftHand", "RightHand", "LeftLeg", "RightLeg", "LeftThigh" };
        float[] x = { 0f, 0f, 0f, 0f, -0.5f, 0.5f, -0.2f, 0.2f, -0.2f };
        float[] y = { 1.8f, 1f, 1.3f, 1.5f, 1.2f, 1.2f, 0.3f, 0.3f, 0.7f };
        for (int i = 0; i < bodies.Length; i++)
        {
            var body = new GameObject(bodies[i]) { layer = hero ? 13 : 14 };
            body.transform.SetParent(root.transform);
            body.transform.localPosition = new Vector3(x[i], y[i], 0f);
            body.AddComponent<Collider>().radius = 0.2f;
            movement.Set(char.ToLower(bodies[i][0]) + bodies[i].Substring(1), body.AddComponent<Rigidbody>());
        }
        movement.Set("leftHandEnd", Make("LeftHandEnd", movement.LeftHand.transform).transform);
        movement.Set("rightHandEnd", Make("RightHandEnd", movement.RightHand.transform).transform);
        movement.Torso.gameObject.AddComponent<MeshRenderer>().material = new Material(name);
        root.SetActive(true);
        return unit;
    }
}
