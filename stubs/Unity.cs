// Stand-in for Unity's engine, which can't be had here: objects, components and their hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Il2CppInterop.Runtime.Injection;

namespace UnityEngine;

public class GameObject
{
    readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    public string name;

    public Transform transform { get; }

    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        // As under IL2CPP, a type from outside the game must be registered before it is added.
        if (typeof(T).Assembly != typeof(GameObject).Assembly && !ClassInjector.Registered.Contains(typeof(T)))
            throw new InvalidOperationException($"{typeof(T)} is not registered with IL2CPP");
        var component = new T { gameObject = this };
        components.Add(component);
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        return component;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
    {
        // An inactive object leaves itself and all below it out, unless inactive ones are asked for.
        if (!activeSelf && !includeInactive) return Array.Empty<T>();
        var below = transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive));
        return components.OfType<T>().Concat(below).ToArray();
    }
}

public class Component
{
    public GameObject gameObject { get; internal set; }

    public string name => gameObject.name;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();

    public void SetParent(Transform parent) => parent.children.Add(this);
}

public class MonoBehaviour : Component
{
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
}

public struct Quaternion
{
}
