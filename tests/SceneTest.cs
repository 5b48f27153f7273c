using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene. Objects are built inactive, given their serialized fields,
/// then activated, as a scene file wakes them.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest() => Host.Reset();

    public void Dispose() => Host.Reset();

    protected static GameObject Inactive(string name, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    protected static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Host.Set(component, field, value);
        }

        return component;
    }

    protected static void Run(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Host.Step();
        }
    }
}
