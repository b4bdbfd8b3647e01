// Test helper: a fresh start of the program (the real start, example/Program.cs) with its own data
// folder, driven by the same touch commands as standard input, its output kept for reading.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    public readonly string Data;
    readonly StringWriter output = new StringWriter();

    /// <summary>Starts the program; with the data folder of an earlier run it is a restart.</summary>
    public Play(string data = null)
    {
        Data = data ?? Directory.CreateTempSubdirectory("fruit-knife-").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
        ForgetSingletons();
        Host.Out = output;
        Host.Reset();
        global::Program.Start();
    }

    /// <summary>A new process would start with every singleton of the game unset.</summary>
    static void ForgetSingletons()
    {
        foreach (var type in typeof(DataManager).Assembly.GetTypes())
            for (var t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters && (f.FieldType == t || f.FieldType.IsSubclassOf(t) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        f.SetValue(null, null);
    }

    public string Output => output.ToString();

    /// <summary>Runs touch commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int mark = output.GetStringBuilder().Length;
        foreach (var c in commands) Host.Command(c);
        return output.ToString().Substring(mark);
    }

    /// <summary>The line that `show` prints for the object at a path suffix.</summary>
    public string Line(string path) =>
        Do("show").Split('\n').FirstOrDefault(l => l.Split(' ')[0].EndsWith("/" + path) || l.StartsWith(path + " "));

    public string SaveFile => File.ReadAllText(Path.Combine(Data, "GameData", "Data"));

    public void Dispose()
    {
        Assert.Empty(Host.Errors);
        Host.Out = Console.Out;
    }
}
