/*
 * Builds the GamePlayNew scene in code and hands back its GameController. Load first clears
 * whatever objects exist through SceneManager.LoadScene. Build then creates the controller and
 * fills its public fields with placeholder objects. Last, one 0.05 s frame runs so behaviours get
 * their Start call. Level-indexed arrays get ten entries computed from the level number, and seven
 * hierarchy fields each get an active parent with ten inactive children, one per level. Enter
 * delivers the trigger message that the engine would send when the player walks into the current
 * level's trigger.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The GamePlayNew scene, built in code as the engine would load it: the object named
/// "GameController" with every field filled, ten levels of placeholder data and no art.
/// </summary>
public static class GamePlayNewScene
{
    /// <summary>
    /// Loads the scene anew and runs its first frame, in which GameController starts.
    /// </summary>
    public static GameController Load()
    {
        // This comes before Build so the previous run's objects are marked destroyed and dropped
        // from the object list; otherwise GameObject.Find and the frame loop would still see them.
        SceneManager.LoadScene("GamePlayNew");
        GameController Game = Build();
        // In this frame Start runs on the new GameController and on every other enabled behaviour
        // of an active object.
        Engine.Frame(0.05f);
        return Game;
    }
    /// <summary>
    /// The engine's trigger message, as the player walks into the current level's animation trigger.
    /// </summary>
    public static void Enter(GameController Game)
    {
        // Child 0 of the current level's prop is the AnimationTrigger made in Build, which holds
        // the Collider; SendMessage hands it to each MonoBehaviour on the player object, such as
        // CharacterTrigger.
        Game.Player.SendMessage("OnTriggerEnter", Game.CurrentLevelProp.transform.GetChild(0).GetComponent<Collider>());
    }
    static GameController Build()
    {
        GameController Game = new GameObject("GameController").AddComponent<GameController>();
        int[] Levels = Enumerable.Range(1, 10).ToArray();
        // Level l gets 150.5 + 30·l seconds, so level 1 has 180.5 s and level 3 has 240.5 s; the
        // cash award is 500·l, 1500 for level 3.
        Game.TargetTime = Levels.Select(l => 150.5f + 30 * l).ToArray();
        Game.LevelAwardCash = Levels.Select(l => 500 * l).ToArray();
        Game.MissionBriefingTexts = Levels.Select(l => "Level " + l + " brief").ToArray();
        Game.FirstObjectives = Levels.Select(l => "Level " + l + " first objective").ToArray();
        Game.CutSceneTexts = Levels.Select(l => "Level " + l + " cut scene").ToArray();
        Game.MissionStartingBriefings = Levels.Select(l => new AudioClip { name = "Briefing" + l }).ToArray();
        // Level 3 waits 2 s (2 + 3 % 3), level 4 waits 3 s and level 2 waits 4 s.
        Game.AnimationWaits = Levels.Select(l => 2f + l % 3).ToArray();
        // Level 3 has 1 vehicle guard and level 2 has 3.
        Game.VehicleEnemyGuards = Levels.Select(l => 1 + l % 3).ToArray();

        // Per-level parents are on, their ten children off.
        foreach (string Name in new[] { "Levels", "LevelProps", "LevelEnemies", "LevelSquads", "LevelWeapons", "LevelStartAnimations", "LevelEndAnimations" })
        {
            // Each loop name is also the GameController field name; the children are named Levels0
            // to Levels9 and so on.
            GameObject Parent = Child(Name, null, true);
            Children(Name, Parent, 10, false);
            typeof(GameController).GetField(Name).SetValue(Game, Parent);
        }
        for (int i = 0; i < 10; i++)
        {
            // The trigger is the prop's first child, which is the one Enter fetches with
            // GetChild(0).
            GameObject Trigger = Child("AnimationTrigger", Game.LevelProps.transform.GetChild(i).gameObject, true);
            Trigger.tag = "AnimationTrigger";
            Trigger.AddComponent<Collider>();
            // Index i gets 2 + i % 3 enemies, so level 3 (i = 2) has 4 and level 4 has 2; each
            // gets an AI for its patrol switch.
            foreach (GameObject Enemy in Children("Enemy", Game.LevelEnemies.transform.GetChild(i).gameObject, 2 + i % 3, true))
            {
                Enemy.AddComponent<AI>();
            }
            // Level 3 (i = 2) gets 1 squad member and level 2 gets 2.
            Children("SquadMember", Game.LevelSquads.transform.GetChild(i).gameObject, 1 + i % 2, true);
        }

        Game.ThirdPersonCombinedObjects = Child("ThirdPersonCombinedObjects", null, true);
        // Five inactive characters under an active parent, each given an inactive Arrow as child 0
        // and a CharacterTrigger.
        Game.Characters = Children("Character", Game.ThirdPersonCombinedObjects, 5, false);
        foreach (GameObject Character in Game.Characters)
        {
            Child("Arrow", Character, false);
            Character.AddComponent<CharacterTrigger>();
        }
        Game.CharacterRaggDolls = Children("RaggDoll", Game.ThirdPersonCombinedObjects, 5, false);
        Game.DrivingCombinedObjects = Child("DrivingCombinedObjects", null, true);
        Game.PlayerCar = Child("PlayerCar", Game.DrivingCombinedObjects, false);
        // The car starts kinematic; the tests expect OkButton to turn that off.
        Game.PlayerCar.AddComponent<Rigidbody>().isKinematic = true;
        Child("Arrow", Game.PlayerCar, false);
        // The FPS group starts off while FPSPlayerForBackSwitch inside it is on, so that player
        // counts as active in the hierarchy only once the group is switched on.
        Game.FPSCombinedObjects = Child("FPSCombinedObjects", null, false);
        Game.FPSPlayer = Child("FPSPlayer", Game.FPSCombinedObjects, false);
        Game.FPSPlayerForBackSwitch = Child("FPSPlayerForBackSwitch", Game.FPSCombinedObjects, true);
        Game.FPSPlayerForBackSwitch.AddComponent<Rigidbody>();
        Game.MainCamera = Child("MainCamera", null, true);
        Game.MainCamera.AddComponent<Camera>();
        Game.MainCamera.AddComponent<AudioListener>();
        Game.MainCamera.AddComponent<AudioSource>();

        // One rule fits the rest: each field gets objects named after it; panels, dialogs, hints,
        // controls and markers start off, texts, images and cameras on.
        foreach (FieldInfo Field in typeof(GameController).GetFields().Where(f => f.GetValue(Game) == null && !f.IsDefined(typeof(HideInInspector), false)))
        {
            if (Field.FieldType == typeof(GameObject))
            {
                // L5PosIndicator and CityEnvironment are the only single objects that start
                // active.
                Field.SetValue(Game, Child(Field.Name, null, Field.Name == "L5PosIndicator" || Field.Name == "CityEnvironment"));
            }
            else if (Field.FieldType == typeof(GameObject[]))
            {
                // Ten inactive objects placed at x = 1 to 10, so a test can tell which index was
                // used; PlayerPositions[2] sits at x = 3.
                GameObject[] Objects = Children(Field.Name, null, 10, false);
                for (int i = 0; i < 10; i++)
                {
                    Objects[i].transform.position = new Vector3(i + 1, 0, 0);
                }
                Field.SetValue(Game, Objects);
            }
            else if (Field.FieldType.IsSubclassOf(typeof(Component)))
            {
                // The generic AddComponent is reached by reflection because the type is known only
                // at run time; it covers Text, Image and any other component field, on an active
                // object.
                MethodInfo Add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(Field.FieldType);
                Field.SetValue(Game, Add.Invoke(Child(Field.Name, null, true), null));
            }
        }
        // The convoy's movers start disabled; the tests expect play in level 5 to enable them.
        foreach (GameObject Vehicle in Game.L5ConvoyVehicles)
        {
            Vehicle.AddComponent<SWS.splineMove>().enabled = false;
        }
        // The generic rule gives each object only one component, so these two fields get their
        // extra AudioSource and Image here.
        Game.MissionBriefText.gameObject.AddComponent<AudioSource>();
        Game.Fade.gameObject.AddComponent<Image>();
        return Game;
    }
    static GameObject Child(string name, GameObject parent, bool active)
    {
        GameObject Child = new GameObject(name);
        // The parent test uses the implicit bool, so a null or destroyed parent gives a root
        // object.
        Child.transform.parent = parent ? parent.transform : null;
        Child.SetActive(active);
        return Child;
    }
    static GameObject[] Children(string name, GameObject parent, int count, bool active)
    {
        // Names run from name0 to name(count - 1), for example Enemy0 to Enemy3.
        return Enumerable.Range(0, count).Select(i => Child(name + i, parent, active)).ToArray();
    }
}
