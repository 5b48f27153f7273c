/*
 * Builds the bootstrap scene by hand, a transparent Fade, a scene changer and a Zenject context,
 * then steps frames until another scene is active or ten game seconds pass.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

// Unity's part at start-up: the bootstrap scene's objects, then frames until another scene is active.
var fadeObject = new GameObject("Fade");
// Inactive while built, so Fade wakes only after its image is set and its colour cleared.
fadeObject.SetActive(false);
Host.Set(fadeObject.AddComponent<Fade>(), "image", fadeObject.AddComponent<Image>());
fadeObject.GetComponent<Image>().color = new Color(0, 0, 0, 0);
fadeObject.SetActive(true);

new GameObject("Bootstrap").AddComponent<BootstrapSceneChanger>();

var context = new GameObject("SceneContext");
context.AddComponent<BindingsInstaller>();
context.AddComponent<SceneContext>();

string bootstrap = SceneManager.GetActiveScene().name;
while (SceneManager.GetActiveScene().name == bootstrap && Time.time < 10)
{
    Host.Step();
}

Console.WriteLine($"Scene \"{SceneManager.GetActiveScene().name}\" became active after {Time.time:0.00} s");
