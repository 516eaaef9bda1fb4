/*
 * Stands in for the Unity engine: PlayerPrefs, Debug, Application and UnityEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // kept in a file: its path is the setting UNITY_PLAYERPREFS, or path set by the host
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "playerprefs.txt");

        static Dictionary<string, int> Read()
        {
            Dictionary<string, int> prefs = new Dictionary<string, int>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('=');
                    prefs[parts[0]] = int.Parse(parts[1]);
                }
            }
            return prefs;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        /// <summary>
        /// This stub writes the file at once on each call, while Unity keeps the change in memory
        /// until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> p in prefs)
                lines.Add(p.Key + "=" + p.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("warning: " + message);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}
