/*
 * Drives the GamePlayNew scene from the console. The three arguments set level, character and car
 * in StaticVariables before the first Load. After that, each input line is one command against the
 * live GameController. press calls a public parameterless method, wait advances frames, set writes
 * a StaticVariables field, active switches a GameObject field, enter fires the level's trigger and
 * show prints texts and counters. The run ends at end of input or when a button asks for a scene
 * other than GamePlayNew.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for GamePlayNew. Arguments LEVEL CHARACTER CAR, as the selection
/// scenes set them; then one command a line: press, wait, set, active, enter, show (see README).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Too few or non-numeric arguments throw here, before any scene exists.
        StaticVariables.levelId = int.Parse(args[0]);
        StaticVariables.CharachterId = int.Parse(args[1]);
        StaticVariables.CarId = int.Parse(args[2]);
        GameController Game = GamePlayNewScene.Load();
        string Line;
        while ((Line = Console.ReadLine()) != null)
        {
            // Runs of spaces give no empty words, so a blank line has none and is skipped along
            // with lines starting with #.
            string[] Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (Words.Length == 0 || Words[0].StartsWith("#"))
            {
                continue;
            }
            // All three lookups use the second word for every command, and each gives null when
            // that word names no such member; the branches below test for that.
            string Name = Words.Length > 1 ? Words[1] : "";
            FieldInfo Field = typeof(StaticVariables).GetField(Name);
            // Type.EmptyTypes limits the match to parameterless methods, the only kind press can
            // call.
            MethodInfo Button = typeof(GameController).GetMethod(Name, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            GameObject Switched = typeof(GameController).GetField(Name)?.GetValue(Game) as GameObject;
            if (Words[0] == "press" && Button != null)
            {
                // Clearing LoadedScene first lets the check below tell whether this button asked
                // for a scene at all.
                SceneManager.LoadedScene = null;
                Button.Invoke(Game, null);
                if (SceneManager.LoadedScene == "GamePlayNew")
                {
                    // A restart needs a freshly built scene, and Game must be replaced because the
                    // old objects are now destroyed.
                    Game = GamePlayNewScene.Load();
                }
                else if (SceneManager.LoadedScene != null)
                {
                    Console.WriteLine("Scene " + SceneManager.LoadedScene + " is not in this project; the run ends.");
                    return;
                }
            }
            else if (Words[0] == "wait" && Words.Length > 1)
            {
                // Invariant culture makes "2.5" parse in any locale; wait 2.5 runs 50 frames of
                // 0.05 s.
                Engine.Run(float.Parse(Name, CultureInfo.InvariantCulture));
            }
            else if (Words[0] == "set" && Field != null && Words.Length > 2)
            {
                // ChangeType turns the text into the field's type, as in "set ShotFired true" or
                // "set levelId 4"; text that doesn't convert throws and ends the run.
                Field.SetValue(null, Convert.ChangeType(Words[2], Field.FieldType, CultureInfo.InvariantCulture));
            }
            else if (Words[0] == "active" && Switched != null && Words.Length > 2)
            {
                Switched.SetActive(bool.Parse(Words[2]));
            }
            else if (Words[0] == "enter")
            {
                GamePlayNewScene.Enter(Game);
            }
            else if (Words[0] == "show")
            {
                Show(Game);
            }
            else
            {
                Console.WriteLine("Unknown: " + Line);
            }
        }
    }
    static void Show(GameController Game)
    {
        FieldInfo[] Fields = typeof(GameController).GetFields();
        foreach (FieldInfo Field in Fields.Where(f => f.FieldType == typeof(Text)))
        {
            Console.WriteLine(Field.Name + ": " + ((Text)Field.GetValue(Game)).text);
        }
        // The ?. skips null fields, and activeInHierarchy lists a field only when all its parents
        // are on too.
        Console.WriteLine("Active: " + string.Join(", ", Fields.Where(f => f.FieldType == typeof(GameObject))
            .Where(f => ((GameObject)f.GetValue(Game))?.activeInHierarchy == true).Select(f => f.Name)));
        // Fade's alpha is printed with two decimals, so 1 shows as 1.00.
        Console.WriteLine("Fade: " + Game.Fade.GetComponent<Image>().color.a.ToString("0.00", CultureInfo.InvariantCulture)
            + "  Banner: " + (AdNetwork.BannerShown ? "shown" : "stopped")
            + "  Guards killed: " + StaticVariables.KilledEnemyGuards + "/" + StaticVariables.TotalEnemyGuards
            + "  Squad killed: " + StaticVariables.KilledSquadMembers + "/" + StaticVariables.TotalSquadMembers);
        Console.WriteLine("Saved Cash: " + PlayerPrefs.GetInt(StaticVariables.Cash) + "  LevelPrefs: " + PlayerPrefs.GetInt(StaticVariables.LevelPrefs));
    }
}
