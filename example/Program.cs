using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GNetworking;
using Nito.AsyncEx;
using Serilog;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Does the engine's part for a script of src/, and the game's part for the networking library.
/// </summary>
public static class Program
{
    const string Usage = @"usage:
  example SCRIPT [FRAMES] [NAME=VALUE ...]   run a script (a_Wind, windSounds, a_MusicLoops, a_PDASFX,
      FMController, JoypadInput, a_DelayController, a_WindGusts) for FRAMES frames (100);
      NAME=VALUE sets its public field, input.NAME=VALUE a gamepad button or axis
  example announce NAME PASSWORD MAXPLAYERS PORT | list | join NAME PASSWORD | close NAME";

    public static int Main(string[] args)
    {
        var command = args.FirstOrDefault();
        if (command == "announce" && args.Length == 5)
        {
            Call(requests => requests.AnnounceServer(args[1], args[2], int.Parse(args[3]), int.Parse(args[4]),
                () => Console.WriteLine("Announce completed")));
        }
        else if (command == "list" && args.Length == 1)
        {
            Call(async requests => Console.WriteLine(Json.GetString(Json.GetObject(await requests.GetServerList()))));
        }
        else if (command == "join" && args.Length == 3)
        {
            Call(requests => requests.JoinServer(args[1], args[2]));
        }
        else if (command == "close" && args.Length == 2)
        {
            Call(requests => requests.ServerClose(args[1], () => Console.WriteLine("Close completed")));
        }
        else if (typeof(Json).Assembly.GetType(command ?? "") is Type script && script.IsSubclassOf(typeof(MonoBehaviour)))
        {
            var counted = args.Length > 1 && int.TryParse(args[1], out _);
            var frames = counted ? int.Parse(args[1]) : 100;
            var settings = args.Skip(counted ? 2 : 1).ToArray();
            var component = Start(script, settings);
            Frames(component.gameObject, frames);
            foreach (var field in script.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(f => f.FieldType.IsPrimitive))
            {
                Console.WriteLine(field.Name + " = " + field.GetValue(component));
            }
        }
        else
        {
            Console.WriteLine(Usage);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Makes the game's logger and request service, makes one call, waits for it and stops the service.
    /// </summary>
    static void Call(Action<HttpRequests> call)
    {
        var logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Console().CreateLogger();
        var requests = new HttpRequests(logger);
        AsyncContext.Run(() => call(requests));
        requests.Stop();
    }

    /// <summary>
    /// Builds one object with an AudioSource and the script as a scene would: eleven blank clips of
    /// 60 frames in every clip array, a new mixer in every mixer field, and the settings on its
    /// fields before Start and again after it.
    /// </summary>
    public static MonoBehaviour Start(Type script, params string[] settings)
    {
        var gameObject = new GameObject();
        gameObject.AddComponent<AudioSource>();
        var component = (MonoBehaviour)gameObject.AddComponent(script);
        foreach (var field in script.GetFields())
        {
            if (field.FieldType == typeof(AudioClip[]))
            {
                field.SetValue(component, Enumerable.Range(0, 11).Select(i => new AudioClip(field.Name + "[" + i + "]", 60)).ToArray());
            }
            else if (field.FieldType == typeof(AudioMixer))
            {
                field.SetValue(component, new AudioMixer());
            }
        }
        Set(component, settings);
        gameObject.SendMessage("Start");
        Set(component, settings);
        return component;
    }

    static void Set(MonoBehaviour component, string[] settings)
    {
        foreach (var setting in settings.Select(s => s.Split('=', 2)))
        {
            if (setting[0].StartsWith("input."))
            {
                Input.values[setting[0].Substring(6)] = float.Parse(setting[1], CultureInfo.InvariantCulture);
            }
            else
            {
                var field = component.GetType().GetField(setting[0]);
                field.SetValue(component, Convert.ChangeType(setting[1], field.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// Runs frames as the engine does: FixedUpdate, then Update.
    /// </summary>
    public static void Frames(GameObject gameObject, int count)
    {
        for (int frame = 0; frame < count; frame++)
        {
            gameObject.SendMessage("FixedUpdate");
            gameObject.SendMessage("Update");
        }
    }
}
