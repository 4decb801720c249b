// Drives the game as the start does: the scene comes from the start's own Scene code, in a data folder of its own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly string Data;

    public Game(string data = null)
    {
        Data = data ?? Directory.CreateTempSubdirectory("bomberman-test").FullName;
        Environment.SetEnvironmentVariable("UNITY_DATA", Data);
        Engine.Reset();
        PlayerProgressObservers.ClearPlayerProgressObservers(); // as GameManager.ReloadScene does: no observers of the last scene
        Scene.Start();
    }

    public void Run(float seconds) => Engine.Run(seconds, false);

    // Runs until the condition holds, or fails after the given seconds of game time.
    public void RunUntil(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; !condition(); t += Engine.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Step();
        }
    }

    public object Call(string target, params string[] args) => Program.Call(target, args);

    public T Live<T>() where T : UnityEngine.Object => (T)Program.Live(typeof(T));

    public void Boot() => RunUntil(() => PlayerData.Instance.PlayerProgress != null && !Live<Bomberman.UI.LoadingView>().gameObject.activeInHierarchy);

    public void Dispose() => Engine.Reset();
}
