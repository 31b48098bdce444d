// The player: stands in for Unity's part in starting the game. It builds each scene's objects in
// code as the scene files would, starts scene 0, and takes a person's lines from standard input:
// a button's method (with an optional whole-number argument), `wait SECONDS` or `car X Y Z`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    private static MonoBehaviour controller;

    public static void Main()
    {
        Play(Console.In);
    }

    public static void Play(TextReader input)
    {
        Engine.Start(Menu, Game);
        Console.WriteLine(View());
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "wait")
            {
                Engine.Run(float.Parse(words[1]));
            }
            else if (words[0] == "car")
            {
                ((GameController)controller).car.transform.position = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                // Unlike Unity, where frames run on their own, time moves only when a line asks
                // for it: a car move or a button runs exactly one 0.02 s frame.
                Engine.Frame();
            }
            else
            {
                // A button is a public method of the scene's controller, called by reflection
                // rather than by a UI click as in Unity. Its arguments can only be whole numbers,
                // so a method that takes other parameters makes Invoke throw.
                var button = controller.GetType().GetMethod(words[0]);
                if (button == null)
                {
                    Console.WriteLine("no button " + words[0]);
                    continue;
                }
                button.Invoke(controller, words.Skip(1).Select(int.Parse).Cast<object>().ToArray());
                Engine.Frame();
            }
            Console.WriteLine(View());
        }
    }

    private static void Menu()
    {
        MenuController menu = new GameObject("MenuController").AddComponent<MenuController>();
        menu.gameObject.AddComponent<AdsManager>();
        menu.MainPanel = new GameObject("MainPanel");
        menu.LevelPanel = new GameObject("LevelPanel");
        menu.LoadingPanel = new GameObject("LoadingPanel");
        menu.loadingText = Add<Text>("loadingText", menu.LoadingPanel);
        menu.loadingText.text = "Loading";
        menu.locksParent = new GameObject("locksParent");
        for (int level = 0; level < 3; level++)
        {
            Add<Transform>("lock" + level, menu.locksParent);
        }
        controller = menu;
    }

    private static void Game()
    {
        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.gameObject.AddComponent<AdsManager>();
        game.Stages = new GameObject("Stages");
        for (int stage = 1; stage <= 3; stage++)
        {
            GameObject stageObject = Add<Transform>(stage.ToString(), game.Stages).gameObject;
            // Every stage holds three checkpoints, in this order, at 0 0 20, 0 0 40 and 0 0 60.
            for (int check = 1; check <= 3; check++)
            {
                Add<CheckPointController>("checkpoint" + check, stageObject).transform.position = new Vector3(0, 0, 20 * check);
            }
        }
        game.car = new GameObject("car") { tag = "CarCollider" };
        game.car.AddComponent<Collider>();
        game.MainCam = new GameObject("MainCam") { tag = "MainCamera" };
        game.MainCam.AddComponent<Camera>();
        game.MainCam.AddComponent<RCCCarChange>().enabled = false;
        game.ScreenshotCam = new GameObject("ScreenshotCam");
        game.ScreenshotCam.AddComponent<Camera>();
        game.ScreenshotCam.SetActive(false);
        game.screenshotImage = new GameObject("screenshotImage").AddComponent<Image>();
        game.screenshotImage.gameObject.SetActive(false);
        game.cameraSound = new GameObject("cameraSound").AddComponent<AudioSource>();
        game.GamePanel = new GameObject("GamePanel");
        game.timerText = Add<Text>("timerText", game.GamePanel);
        game.checkPointsText = Add<Text>("checkPointsText", game.GamePanel);
        game.PausePanel = new GameObject("PausePanel");
        game.GameCompletePanel = new GameObject("GameCompletePanel");
        game.GameoverPanel = new GameObject("GameoverPanel");
        game.LoadingPanel = new GameObject("LoadingPanel");
        game.loadingText = Add<Text>("loadingText", game.LoadingPanel);
        game.loadingText.text = "Loading";
        game.ObjectivePanel = new GameObject("ObjectivePanel");
        game.objectiveText = Add<Text>("objectiveText", game.ObjectivePanel);
        controller = game;
    }

    private static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    /// <summary>What a person would see: the scene, the open panels, the texts on them, and the
    /// menu's locks or the game's checkpoints, camera, flash and car selection.</summary>
    public static string View()
    {
        var shown = Engine.objects.Where(o => o.activeInHierarchy).ToList();
        string view = "[scene " + Application.loadedLevel + "] panels: " + List(shown.Where(o => o.name.EndsWith("Panel")).Select(o => o.name))
            + string.Concat(shown.Select(o => o.GetComponent<Text>()).Where(t => t != null).Select(t => " | " + t.gameObject.name + ": " + t.text));
        if (controller is MenuController menu)
        {
            return view + " | locks: " + List(shown.Where(o => o.transform.parent == menu.locksParent.transform).Select(o => o.name));
        }
        GameController game = (GameController)controller;
        return view + " | checkpoints: " + List(shown.Where(o => o.GetComponent<CheckPointController>() != null).Select(o => o.transform.parent.gameObject.name + "/" + o.name))
            + " | camera: " + List(shown.Where(o => o.GetComponent<Camera>()?.enabled == true).Select(o => o.name))
            + " | flash: " + (game.screenshotImage.gameObject.activeInHierarchy ? "on" : "off")
            + " | car selection: " + (game.MainCam.GetComponent<RCCCarChange>().enabled ? "on" : "off");
    }

    private static string List(IEnumerable<string> names)
    {
        return names.Any() ? string.Join(", ", names) : "none";
    }
}
