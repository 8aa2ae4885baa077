/*
 * Runs the scene as a text console: after Level.Build, each input line is one command, either hold
 * or release a key, step a number of frames, click a UI object or show an object's state, until
 * input ends or a line reads quit. Holding a key only changes Input's state; nothing moves until
 * step runs frames through Engine.RunFrame. Show prints each component's ToString and, for
 * scripts, their public fields through reflection and Format.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: builds the level, then runs it on commands read one a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Level.Build();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // At most two words, so a name with a space, such as "Main Camera", stays whole as the
            // second word.
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (words.Length == 0)
            {
                continue;
            }
            GameObject target = words.Length == 2 ? GameObject.Find(words[1]) : null;
            KeyCode key = default;
            // Enum.TryParse also accepts numbers and comma lists, so IsDefined rejects values
            // without a single name and the digit check rejects numeric text such as "3".
            bool isKey = words.Length == 2 && Enum.TryParse(words[1], out key) && Enum.IsDefined(key) && !char.IsDigit(words[1][0]);
            if (words[0] == "hold" && isKey)
            {
                Input.Press(key);
            }
            else if (words[0] == "release" && isKey)
            {
                Input.Release(key);
            }
            else if (words[0] == "step" && words.Length == 2 && int.TryParse(words[1], out int frames) && frames >= 0)
            {
                for (int i = 0; i < frames; i++)
                {
                    Engine.RunFrame();
                }
            }
            else if (words[0] == "click" && target != null)
            {
                Level.Click(target);
            }
            else if (words[0] == "show" && target != null)
            {
                Show(target);
            }
            else
            {
                Console.WriteLine("error: unknown command or name: " + line.Trim());
            }
        }
    }

    /// <summary>
    /// The object's state, then a line for each component with what a job changes.
    /// </summary>
    private static void Show(GameObject gameObject)
    {
        Transform transform = gameObject.transform;
        Console.WriteLine($"{gameObject.name}: active {gameObject.activeInHierarchy}; layer {gameObject.layer}");
        Console.WriteLine($"  position {transform.position}; rotation {transform.rotation}; scale {transform.localScale}");
        foreach (Component component in gameObject.GetComponents<Component>().Where(c => c.GetType() != typeof(Transform)))
        {
            string state = component.ToString();
            if (component is MonoBehaviour)
            {
                // Lists only public instance fields declared on the script's own class, leaving
                // out inherited fields and properties.
                state += string.Concat(component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Select(field => $"; {field.Name} {Format(field.GetValue(component))}"));
            }
            Console.WriteLine("  " + state);
        }
    }

    private static string Format(object value)
    {
        // Case order matters: string comes before IEnumerable because a string is enumerable, and
        // Component before UnityEngine.Object so that components print their GameObject's name.
        switch (value)
        {
            case null:
                return "none";
            case string text:
                return $"\"{text}\"";
            case float number:
                return number.ToString("F2");
            case Component component:
                return component.gameObject.name;
            case UnityEngine.Object unityObject:
                return unityObject.name;
            case AnimationCurve:
                return "curve";
            case IEnumerable list:
                return $"[{string.Join(", ", list.Cast<object>().Select(Format))}]";
            default:
                return value.ToString();
        }
    }
}
