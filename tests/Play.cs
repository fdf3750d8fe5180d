// What the tests share: the scene that the start builds, driven through the host's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new instance, so the constructor builds a new scene for every test and Dispose
/// checks it afterwards; the assembly attribute stops tests from running in parallel because they
/// share the engine's static error and message lists.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly Scene scene;
    protected readonly Host host;
    protected readonly StringWriter output = new StringWriter();

    /// <summary>
    /// The 0.1-second run lets the scene's start-up happen before any test sends a command.
    /// </summary>
    protected Play()
    {
        scene = Scene.Build(1);
        host = new Host(scene, output);
        Engine.Run(0.1f);
    }

    /// <summary>No script threw while the test ran.</summary>
    public void Dispose() => Assert.Empty(Engine.errors);

    /// <summary>
    /// Commands go to the host in the order given, so a "wait" only advances time after the
    /// commands before it.
    /// </summary>
    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            host.Command(command);
        }
    }

    /// <summary>
    /// activeInHierarchy is false when the object or any of its parents is inactive.
    /// </summary>
    protected static bool Shown(string name) => Canvas(name).activeInHierarchy;

    /// <summary>
    /// Only direct children are searched at each slash-separated step, and First throws when no
    /// child has that name, so a wrong path fails the test instead of returning null.
    /// </summary>
    protected static GameObject Canvas(string path)
    {
        Transform at = GameObject.Find("Canvas").transform;
        foreach (string name in path.Split('/'))
        {
            at = Enumerable.Range(0, at.childCount).Select(at.GetChild).First(t => t.name == name);
        }
        return at.gameObject;
    }

    protected static string Text(string path) => Canvas(path).GetComponent<Text>().text;

    protected static string Event(string path) => Canvas(path).GetComponent<PlayMakerFSM>().Fsm.LastEvent;

    protected static bool Logged(string message) => UnityEngine.Debug.messages.Contains(message);
}
