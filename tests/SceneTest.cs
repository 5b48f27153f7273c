/*
 * Base class for the scene tests. Host.Reset runs when a test is built and again at Dispose, and
 * xUnit calls both around each test, so no scene state passes between tests. Host is used through
 * static calls, so running tests in parallel would let them share it, which is why the assembly
 * turns parallelization off. The helpers build objects inactive, set fields by name through
 * Host.Set, add colliders and bodies, and advance time in frames.
 */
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

    /// <summary>
    /// AddComponent on an active object wakes the component before these fields are set, so callers
    /// pass objects made by Inactive.
    /// </summary>
    protected static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Host.Set(component, field, value);
        }

        return component;
    }

    // Frames of 1/60 s of real time, whatever the time scale.
    protected static void Run(float seconds)
    {
        // Steps while the frame index is below seconds × 60; for example, Run(2) takes 120 steps.
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            Host.Step();
        }
    }

    /// <summary>
    /// Kinematic by default, so gravity never moves the body and tests place it by setting its
    /// position.
    /// </summary>
    protected static Rigidbody2D Body(string name, float x, float y, RigidbodyType2D type = RigidbodyType2D.Kinematic)
    {
        GameObject gameObject = Inactive(name, x, y);
        Add<BoxCollider2D>(gameObject);
        Rigidbody2D body = Add<Rigidbody2D>(gameObject);
        body.bodyType = type;
        gameObject.SetActive(true);
        return body;
    }

    protected static T Trigger<T>(float x, float y, params (string field, object value)[] fields) where T : MonoBehaviour, new()
    {
        GameObject gameObject = Inactive(typeof(T).Name, x, y);
        // The collider is made a trigger before activation, so the object wakes as a trigger area.
        Add<BoxCollider2D>(gameObject).isTrigger = true;
        T component = Add<T>(gameObject, fields);
        gameObject.SetActive(true);
        return component;
    }
}
