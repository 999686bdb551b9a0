using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Runs the game as a player does: the built host (its own process, since the game keeps static
/// state) in a fresh data folder, with the server stand-in on a free loopback port, fed typed
/// commands. The data folder, and so the save, stays for the next start until disposed.
/// </summary>
public sealed class GameRun : IDisposable
{
    private static readonly string Host = Find("host/bin/Debug/net10.0/host.dll", "bin/host/debug/host.dll");
    private static readonly string Server = Find("stubs/GameServer/bin/Debug/net10.0/GameServer.dll", "bin/GameServer/debug/GameServer.dll");
    private readonly Process _server;
    private readonly int _port;

    public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));

    /// <summary>More settings for the host, such as GAME_TEST.</summary>
    public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();

    public GameRun()
    {
        Directory.CreateDirectory(DataFolder);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server = Start(Server, _port + " " + Path.Combine(DataFolder, "server"));
        // Touching the port while HttpListener.Start() runs can make it throw on Linux, so wait for
        // the line the stand-in prints once it listens, then drain both pipes so neither fills.
        _server.StandardOutput.ReadLine();
        _server.StandardOutput.ReadToEndAsync();
        _server.StandardError.ReadToEndAsync();
    }

    /// <summary>A built program, in the repository's layout or in an artifacts folder's.</summary>
    private static string Find(string inRepository, string inArtifacts)
    {
        for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
        {
            foreach (string path in new[] { Path.Combine(dir, inRepository), Path.Combine(dir, inArtifacts) })
            {
                if (File.Exists(path))
                {
                    return path;
                }
            }
        }
        throw new FileNotFoundException(inRepository);
    }

    private Process Start(string dll, string args)
    {
        var info = new ProcessStartInfo("dotnet", dll + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = dll == Server,
            UseShellExecute = false,
            WorkingDirectory = DataFolder
        };
        info.Environment["GAME_SERVER"] = "127.0.0.1:" + _port;
        info.Environment["GAME_DATA"] = Path.Combine(DataFolder, "save");
        info.Environment["GAME_SEED"] = "1";
        foreach (KeyValuePair<string, string> setting in Settings)
        {
            info.Environment[setting.Key] = setting.Value;
        }
        return Process.Start(info);
    }

    public const string Adult = "110101199001010011";
    public const string Minor = "110101201201010011";

    /// <summary>A new player's first start: registers, logs in and verifies with the ID, then the commands.</summary>
    public static string[] NewPlayer(string id, params string[] then)
    {
        string[] login = { "wait 2", "tap RegisterClick", "wait 2", "tap ReceiveClick", "wait 1", "tap LoginClick", "wait 3",
            "type nameField Zhang San", "type idField " + id, "tap verifyDialog/ConfirmClick", "wait 3" };
        return login.Concat(then).ToArray();
    }

    /// <summary>A new adult player's way onto the map, the age tip confirmed, then the commands.</summary>
    public static string[] OnTheMap(params string[] then)
    {
        return NewPlayer(Adult, new[] { "tap tipDialog/ConfirmClick", "wait 8" }.Concat(then).ToArray());
    }

    /// <summary>Starts the game, types the commands, and returns all it printed when it ends.</summary>
    public string Play(params string[] commands)
    {
        using (Process host = Start(Host, ""))
        {
            foreach (string command in commands)
            {
                host.StandardInput.WriteLine(command);
            }
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    /// <summary>
    /// Writes the save a start reads before any login: a new player's data, changed. Today's PVE
    /// board is made already, since a new one draws its rivals by the hour of the day, which would
    /// make the run's random draws depend on the clock.
    /// </summary>
    public void Seed(Action<UserData> change)
    {
        Directory.CreateDirectory(Path.Combine(DataFolder, "save"));
        var data = new UserData();
        data.gameData.pveData.rank.leaderboardUpdateTime = DateTime.Today;
        data.gameData.pveData.rank.rankDatas = new List<UPveRankData> { new UPveRankData { name = "rival", score = 10 } };
        change(data);
        ES3.Save("UserData", data, Path.Combine(DataFolder, "save", "SaveFile.es3"));
    }

    /// <summary>A player at the stage (and its best), with that many battle slots open and already seen.</summary>
    public static void AtStage(UserData data, int stage, int openSlots)
    {
        data.gameData.stage.currentStage = stage;
        data.gameData.stage.bestStage = stage;
        for (int i = 0; i < openSlots; i++)
        {
            data.gameData.stage.slotDatas.Add(new UTurretSlotData { id = i, isLocked = false, isNew = false });
        }
    }

    /// <summary>For a rule test that calls the game's classes in the test process: a fresh save folder, so no earlier save is read.</summary>
    public static void FreshSaveFolder()
    {
        Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid()));
    }

    /// <summary>The text of a save file (an ES3 file name such as "AccountData.es3").</summary>
    public string Save(string file)
    {
        return File.ReadAllText(Path.Combine(DataFolder, "save", file));
    }

    public void Dispose()
    {
        _server.Kill();
        _server.Dispose();
        Directory.Delete(DataFolder, true);
    }
}
