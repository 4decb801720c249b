// Drives the game as the start does: the scene comes from the start's own Scene code, in a data folder of its own.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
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

    // Runs until the condition holds, or fails after the given seconds of game time; paced to the wall clock where
    // another start and the sockets must keep up.
    public void RunUntil(Func<bool> condition, float seconds = 30, bool paced = false)
    {
        float step = paced ? 0.2f : Engine.FrameTime;
        for (float t = 0; !condition(); t += step)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Run(step, paced);
        }
    }

    // Hero spin → start, as a player taps them.
    public void SpinAndStart()
    {
        Call("Bomberman.UI.RandomSlotView.OnSpin");
        RunUntil(() => Live<Bomberman.UI.RandomHeroSelectedView>().gameObject.activeInHierarchy);
        Call("Bomberman.UI.RandomHeroSelectedView.OnStart");
    }

    public object Call(string target, params string[] args) => Program.Call(target, args);

    public T Live<T>() where T : UnityEngine.Object => (T)Program.Live(typeof(T));

    public void Boot() => RunUntil(() => PlayerData.Instance.PlayerProgress != null && !Live<Bomberman.UI.LoadingView>().gameObject.activeInHierarchy);

    public void Dispose() => Engine.Reset();

    // A second start of the program, in a data folder of its own with the given settings (NAME=value), fed the commands;
    // its output goes to the builder.
    public static Process StartOther(StringBuilder output, string[] settings, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["UNITY_DATA"] = Directory.CreateTempSubdirectory("bomberman-test").FullName;
        foreach (string setting in settings)
            start.Environment[setting.Substring(0, setting.IndexOf('='))] = setting.Substring(setting.IndexOf('=') + 1);
        var other = Process.Start(start);
        other.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        other.BeginOutputReadLine();
        other.StandardInput.Write(string.Join("\n", commands) + "\n");
        other.StandardInput.Flush();
        return other;
    }
}
