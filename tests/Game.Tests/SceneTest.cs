using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine has global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, frames to play and the log lines the engine printed.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    private readonly System.IO.TextWriter _out = Console.Out;

    protected SceneTest()
    {
        EngineLoop.Reset();
        Console.SetOut(new LogWriter(Log));
    }

    public void Dispose()
    {
        Console.SetOut(_out);
        EngineLoop.Reset();
    }

    protected static void Frames(float seconds) => EngineLoop.Run(seconds);

    private sealed class LogWriter : System.IO.StringWriter
    {
        private readonly List<string> _lines;

        public LogWriter(List<string> lines) => _lines = lines;

        public override void WriteLine(string value) => _lines.Add(value);
    }
}
