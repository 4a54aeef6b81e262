using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and PlayerPrefs are one shared state: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host as a player would, with the PlayerPrefs given, and keeps what the game printed.
/// </summary>
public abstract class Play
{
    protected StringWriter printed = new StringWriter();

    protected void Open(params (string key, int value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Console.SetOut(printed);
        Host.Start();
    }

    /// <summary>
    /// Opens the menu and plays the selected map and level through its buttons.
    /// </summary>
    protected void OpenLevel(params (string key, int value)[] prefs)
    {
        Open(prefs);
        PlayLevel();
    }

    protected static void PlayLevel() => Do("click Play", "click PlayVehicle", "click PlayMode", "click PlayLevel");

    /// <summary>
    /// Plays the level from the intro to the delivery: the reward panel is up.
    /// </summary>
    protected void Deliver(int level, params (string key, int value)[] prefs)
    {
        OpenLevel(prefs.Append(("SelectedLevel", level)).ToArray());
        Do("wait 6", "click StartGame", "enter Passenger" + level + " Truck0", "wait 4", "enter Destination" + level + " Truck0");
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Do(command);
        }
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    protected string Printed()
    {
        string text = printed.ToString();
        printed.GetStringBuilder().Clear();
        return text;
    }

    protected static GameObject Find(string name) => Host.Find(name);
    protected static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    protected static string Text(string name) => Host.Find(name).GetComponent<Text>().text;
    protected static bool Frozen(string name) => Host.Find(name).GetComponent<Rigidbody>().isKinematic;
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);

    /// <summary>
    /// A menu button is locked when it is disabled and shows its lock, child 0.
    /// </summary>
    protected static void AssertLocked(bool locked, params string[] names)
    {
        foreach (string name in names)
        {
            Assert.Equal(!locked, Find(name).GetComponent<Button>().enabled);
            Assert.Equal(locked, Find(name).transform.GetChild(0).gameObject.activeSelf);
        }
    }
}
