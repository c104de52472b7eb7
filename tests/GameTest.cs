using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the game as the example host does, in its own data folder with a fixed seed.
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string data = Path.Combine(Path.GetTempPath(), "wordgame-" + Guid.NewGuid().ToString("N"));

    protected GameTest() {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
        Environment.SetEnvironmentVariable("GAME_SEED", "7");
    }

    /// <summary>Loads a scene with the host's own builders and runs its first frame.</summary>
    protected string start(string scene) {
        Host.start(scene);
        Host.run(Host.FRAME);
        return Host.screen();
    }

    /// <summary>Types one line as a player would and returns the screen after it.</summary>
    protected string type(string line) {
        string reply = Host.command(line);
        Assert.True(reply == null, reply);
        return Host.screen();
    }

    protected static T find<T>() where T : Component {
        return Engine.allObjects.Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    protected string file(string name) { return File.ReadAllText(Path.Combine(data, name)); }

    public void Dispose() {
        Engine.reset();
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
