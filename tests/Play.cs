using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the example does: a fresh engine on a data folder, then typed commands.
public sealed class Play : IDisposable
{
    /// <summary>
    /// Each instance has its own temporary data folder, so no saved data passes between tests;
    /// Dispose deletes it. Tests run one at a time because the host and the manager instances are
    /// shared.
    /// </summary>
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "cleaningrobo-" + Guid.NewGuid().ToString("N"));

    public Play(bool online = false)
    {
        Start(online);
    }

    // A new run on the same data folder (the next start of the app).
    public void Start(bool online = false)
    {
        Host.Start(DataDir, online);
    }

    /// <summary>
    /// Runs the commands in order into one writer and returns everything they printed, together.
    /// </summary>
    public string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var command in commands)
        {
            Host.Execute(command, output);
        }
        return output.ToString();
    }

    // The live component of a type in the scene, or null.
    public static T Live<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    // The area's opening event has been seen, so the map takes taps at once.
    public static void OpeningEventSeen()
    {
        UserDataManager.Instance.UpdatePastEventList(101);
        UserDataManager.Instance.SaveUserData();
    }

    // Taps through an event's talk, then closes its tutorials.
    public static void PlayThroughEvent(Play play)
    {
        // Fixed counts, meant to outlast an event's talk and tutorials; nothing here checks that
        // the event has ended.
        for (var i = 0; i < 80; i++)
        {
            play.Do("call GameEventController.OnClickNextMessage", "wait 1");
        }
        for (var i = 0; i < 4; i++)
        {
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 1");
        }
    }

    public static BaseObjectTileController Tile(int gridNo, int columnNo)
    {
        // Single throws unless exactly one tile has this grid and column.
        return UnityEngine.Object.FindObjectsOfType<BaseObjectTileController>().Single(t => t.GridNo == gridNo && t.ColumnNo == columnNo);
    }

    public void Dispose()
    {
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}
