/*
 * The commands typed to the host, one a line: wait S, press B, release B, tap B, axis A V,
 * touch A B, part A B, place A X Y, state A S, show A. B is a button or a KeyCode name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Commands
{
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    for (int i = (int)Math.Round(Number(words[1]) / Engine.frameTime); i > 0 && !Engine.quit; i--)
                        Engine.RunFrame();
                    break;
                case "press":
                case "release":
                    Set(words[1], words[0] == "press");
                    break;
                case "tap":
                    Set(words[1], true);
                    Engine.RunFrame();
                    Set(words[1], false);
                    Engine.RunFrame();
                    break;
                case "axis":
                    Engine.SetAxis(words[1], Number(words[2]));
                    break;
                case "touch":
                    Engine.Touch(Find(words[1]), Find(words[2]));
                    break;
                case "part":
                    Engine.Part(Find(words[1]), Find(words[2]));
                    break;
                case "place":
                    Transform t = Find(words[1]).transform;
                    t.position = new Vector3(Number(words[2]), Number(words[3]), t.position.z);
                    break;
                case "state":
                    Engine.EnterState(Find(words[1]).GetComponent<Animator>(), words[2]);
                    break;
                case "show":
                    Show(Find(words[1]));
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("cannot run '" + line + "': " + e.Message);
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Set(string name, bool pressed)
    {
        if (Enum.TryParse(name, out KeyCode key))
            Engine.SetKey(key, pressed);
        else
            Engine.SetButton(name, pressed);
    }

    static GameObject Find(string name)
    {
        GameObject go = Engine.Find(name);
        if (go == null)
            throw new ArgumentException("no object named " + name);
        return go;
    }

    // the object, then for each component its public values
    static void Show(GameObject go)
    {
        Console.WriteLine(go.name + ": active " + go.activeInHierarchy + ", position " + go.transform.position + ", scale " + go.transform.localScale);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c.GetType() == typeof(Transform))
                continue;
            List<string> values = new List<string>();
            for (Type type = c.GetType(); type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
                foreach (FieldInfo field in type.GetFields(flags))
                    values.Add(field.Name + " " + Format(field.GetValue(c)));
                foreach (PropertyInfo property in type.GetProperties(flags))
                {
                    if (property.CanWrite && property.GetIndexParameters().Length == 0)
                        values.Add(property.Name + " " + Format(property.GetValue(c)));
                }
            }
            string text = c is Animator ? c.ToString() : string.Join(", ", values);
            Console.WriteLine("  " + c.GetType().Name + ": " + text);
        }
    }

    static string Format(object value)
    {
        if (value == null || (value is UnityEngine.Object o && o == null))
            return "null";
        if (value is IEnumerable list && !(value is string))
        {
            List<string> items = new List<string>();
            foreach (object item in list)
                items.Add(item is UnityEngine.Object element && element != null ? element.name : Format(item));
            return "[" + string.Join(", ", items) + "]";
        }
        return value.ToString();
    }
}
