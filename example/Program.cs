// The start: does the host's part and no more. It registers the scenes Menu and GameScene (the
// objects those editor scenes hold, placed from the prefabs in Resources/Scenes/), installs the
// Android SDK stand-in, and runs the frame loop on Menu, reading touch commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    static readonly string[] MenuObjects = { "Global", "LorbetraPay", "Camera", "Canvas", "MenuHandle", "Notices", "LimitTime" };
    // Placed in this order, which is also the order of their Awake and Start: "Weapons" before the
    // player builds the reference pool, the player before FruitManager reads it, and the HUD after
    // FruitManager, whose team score listener must run before the HUD's.
    static readonly string[] GameObjects = { "Weapons", "Game", "FruitManager", "IceBalls", "HUD" };

    static void Place(string scene, string[] names)
    {
        foreach (string name in names) Host.Spawn("Scenes/" + scene + "/" + name);
    }

    /// <summary>Launches the player on Menu: the first frames run its Awake and Start.</summary>
    public static void Start()
    {
        AndroidSdk.UnityPlayer.Install();
        Host.RegisterScene("Menu", () => Place("Menu", MenuObjects));
        Host.RegisterScene("GameScene", () => Place("GameScene", GameObjects));
        Host.LoadFirstScene("Menu");
        Host.Wait(0.1f);
    }

    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Start();
        Host.Run(Console.In);
    }
}
