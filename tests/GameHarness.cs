using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does: a fresh scene, a save prepared by the test, CookyAppLaucher,
/// and the player loop until LoadingRes has finished.
/// </summary>
public static class GameHarness
{
    public static void Start(Action<string> prepareSave = null)
    {
        Engine.Reset();
        ResetGameStatics();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N") + ".json");
        if (prepareSave != null)
        {
            prepareSave(PlayerPrefs.FilePath);
        }
        UnityEngine.Debug.Enabled = false;
        Scene.Build();
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < 60 && (Match3Application.Singleton == null || !Match3Application.Singleton.LoadingFinished))
        {
            Engine.Step();
            // The statistics are parsed on a worker thread; give it real time rather than spinning frames.
            if (LocalUser.Current.GameStatistics == null)
            {
                System.Threading.Thread.Sleep(1);
            }
        }
        Assert.True(Match3Application.Singleton.LoadingFinished, "loading did not finish");
    }

    /// <summary>Writes a save file (PlayerPrefs' JSON) with the given keys before the start.</summary>
    public static Action<string> Save(string json)
    {
        return path => File.WriteAllText(path, json);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }

    public static void Click(string path)
    {
        Assert.True(Engine.Click(path), "could not click " + path);
        Engine.Step();
    }

    /// <summary>Starts on the save and leaves the login window for the map with its play button.</summary>
    public static void StartOnMap(string json)
    {
        Start(Save(json));
        Click("NGUIRootUI/CenterAnchor/UILogin/PlayBtn");
    }

    public static bool Shown(string path) => GameObject.Find(path) != null;

    public static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    /// <summary>
    /// Steps frames, with real time between them for work on other threads (downloads, requests),
    /// until the condition holds or about 8 s have passed; the caller asserts the outcome.
    /// </summary>
    public static void PumpUntil(Func<bool> condition)
    {
        for (int i = 0; i < 800 && !condition(); i++)
        {
            System.Threading.Thread.Sleep(10);
            Engine.Step();
        }
    }

    /// <summary>The fly-effect particles on the UI's centre anchor.</summary>
    public static int Particles()
    {
        int count = 0;
        foreach (Transform child in GameObject.Find("NGUIRootUI/CenterAnchor").transform)
            count += child.name == "FlyEffect" ? 1 : 0;
        return count;
    }

    /// <summary>Runs the action with the device's language set to the culture, then puts it back.</summary>
    public static void InCulture(string name, Action action)
    {
        CultureInfo saved = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(name);
        try
        {
            action();
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
        }
    }

    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// A local server on the port answering each request with the head of a PNG of the given
    /// width (the signature and the width's big-endian bytes, enough for the texture stand-in), after
    /// the delay in milliseconds.
    /// </summary>
    public static HttpListener ServePng(int port, int width, int delay = 0)
    {
        byte[] png = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
        for (int i = 0; i < 4; i++)
        {
            png[16 + i] = (byte)(width >> (24 - 8 * i));
        }
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        Answer(server, png, delay);
        return server;
    }

    static void Answer(HttpListener server, byte[] png, int delay)
    {
        server.GetContextAsync().ContinueWith(t =>
        {
            if (t.IsCompletedSuccessfully)
            {
                Answer(server, png, delay);
                System.Threading.Thread.Sleep(delay);
                t.Result.Response.Close(png, false);
            }
        });
    }

    /// <summary>Makes the Facebook stand-in sign in as user 1001 with this name, token and picture (nothing listens on port 1).</summary>
    public static FB.StandInAccount UseFacebookAccount(string name, string token, string pictureUrl = "http://127.0.0.1:1/p.png")
    {
        FB.Account = new FB.StandInAccount { Id = "1001", Name = name, Token = token, PictureUrl = pictureUrl };
        return FB.Account;
    }

    /// <summary>The Facebook stand-in's session outlives a test: signed out, with no account.</summary>
    public static void SignOutOfFacebook()
    {
        FB.Account = null;
        AccessToken.CurrentAccessToken = null;
    }

    // One process runs every test: each start puts the game's static fields back as a fresh process has
    // them (plain values as first seen, lists emptied, its own singletons cleared so they are made anew).
    static Dictionary<FieldInfo, object> s_initialValues;

    static void ResetGameStatics()
    {
        Assembly game = typeof(Match3Application).Assembly;
        bool first = s_initialValues == null;
        if (first)
        {
            s_initialValues = new Dictionary<FieldInfo, object>();
        }
        foreach (Type type in game.GetTypes())
        {
            if (type.IsGenericTypeDefinition)
            {
                continue;
            }
            if (first)
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral)
                {
                    continue;
                }
                object value = field.GetValue(null);
                bool plain = field.FieldType.IsValueType || field.FieldType == typeof(string);
                if (plain && !field.IsInitOnly)
                {
                    if (first)
                    {
                        s_initialValues[field] = value;
                    }
                    else
                    {
                        field.SetValue(null, s_initialValues[field]);
                    }
                }
                else if (value is IList list && !list.IsFixedSize && !list.IsReadOnly)
                {
                    list.Clear();
                }
                else if (value is IDictionary dictionary && !dictionary.IsReadOnly)
                {
                    dictionary.Clear();
                }
                else if (!field.IsInitOnly && field.FieldType.Assembly == game && field.FieldType.IsClass)
                {
                    field.SetValue(null, null);
                }
            }
        }
        LocalUser.Current = new LocalUser();
        SocialDatas.Instance = new SocialDatas();
    }
}
