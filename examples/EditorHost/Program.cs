// The host's part: what the Unity editor does to start World Creator, and no more. It sets the project's
// Assets folder, opens the window through its menu item, lets it enable and draw once, and prints what it drew.
using System;
using System.IO;
using UnityEditor;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.dataPath = args.Length > 0
            ? Path.GetFullPath(args[0])
            : Path.Combine(Path.GetTempPath(), "WorldCreatorProject-" + Guid.NewGuid().ToString("N"), "Assets");
        Directory.CreateDirectory(Application.dataPath);

        Host.OpenMenuItem("Window/World Creator Patched");
        EditorWindow window = EditorWindow.GetWindow(typeof(WorldCreatorEngine.Editor.WindowMain));

        foreach (string line in Host.OnGUI(window))
        {
            Console.WriteLine(line);
        }
    }
}
