// Each test starts from an empty scene (the stand-in engine is one global world, so tests run one at a time).
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter oldError = Console.Error;

    protected SceneTest()
    {
        Console.SetError(log);
        Player.Reset();
    }

    /// <summary>The example's main scene, as the start builds it.</summary>
    protected void BuildScene(bool server = false, int port = 6688, string replay = null)
    {
        if (replay != null) MainScene.Replay(replay);
        MainScene.Build(server, port);
    }

    public virtual void Dispose()
    {
        Player.Reset();
        Console.SetError(oldError);
    }
}
