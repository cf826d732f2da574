// The host's part of the mission editor: builds the editor's scene in code as the Unity scene holds it, runs the frames
// and turns each input line into one of the user's clicks, typing, drags, wheel turns or right-clicks, then a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene is static, so Build must run before Do, Get or Frame, and each Build replaces the last
/// scene.
/// </summary>
public static class Host
{
    /// <summary>
    /// Objects already sent Start, so one hidden and shown again is not restarted; a clone made by
    /// a click is started in the Frame that follows that click.
    /// </summary>
    private static readonly HashSet<GameObject> started = new HashSet<GameObject>();

    public static void Main()
    {
        Build();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Do(line);
        }
    }

    public static void Build()
    {
        // Emptying both lets a rebuild start clean, with Start run again for every new object.
        GameObject.sceneObjects.Clear();
        started.Clear();

        var camera = Make("MissionLocationCamera", null, "MissionLocationCamera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -382);
        camera.gameObject.AddComponent<MissionLocationPicker>().mainCamera = camera;
        // The only collider Build makes: a flat 512 by 512 box at the origin, so Physics.Raycast
        // hits it only within ±256 in x and y. A right-click at (500, 400) meets it near (73.5,
        // 73.5, 0); one at (800, 600) reaches x ≈ 294 at the box's plane and misses.
        Make("WorldMap").AddComponent<BoxCollider>().size = new Vector3(512, 512, 0);
        GameObject map = Make("MissionAreaMap", camera.transform);
        // This puts the map at world (0, 0, -1), one unit in front of the camera.
        map.transform.localPosition = new Vector3(0, 0, 381);
        // its local x points left and its local z down, so a marker dragged right or up saves a higher x or y
        map.transform.localRotation = new Quaternion(0, 0.70710678f, -0.70710678f, 0);

        var marker = new GameObject("Waypoint");
        // new GameObject adds itself to the scene; taking it out keeps Frame, Get and Look off the
        // template, while Instantiate's clones do join the scene.
        GameObject.sceneObjects.Remove(marker); // a prefab, not a scene object
        // Renderer.Copy gives each clone a new Material copied from this one, so colouring a clone
        // leaves the template's default colour.
        marker.AddComponent<Renderer>().material = new Material();
        // Instantiate copies components memberwise, so every clone's ClickAndDrag carries this
        // flag, while the player icon below gets its camera set directly.
        marker.AddComponent<ClickAndDrag>().findCamera = true;

        var editor = Make("MissionEditor").AddComponent<writeTextFile>();
        editor.mat = new Material();
        // Save has no parent, so it stays active and clickable with every bar closed.
        editor.buttonToClick = Make("Save").AddComponent<Button>();
        editor.missionLocationCamera = camera;
        editor.waypointMarker = marker;
        editor.waypointParentObject = map;
        editor.playerPositionIcon = Make("PlayerPositionIcon", map.transform);
        editor.playerPositionIcon.AddComponent<ClickAndDrag>().cameraReference = camera;
        // One colour per group in group order; the tests expect group 1 red and group 2 blue.
        editor.groupColors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), new Color(1, 0, 1) };

        // Widgets under a bar are inactive in hierarchy until its button is clicked, so Get cannot
        // reach them before then.
        Transform environment = Bar("Environment");
        editor.missionDate = Field("MissionDate", environment, "1984");
        // A Choice starts at value 0, so the first option listed is each dropdown's default.
        editor.missionTime = Choice("MissionTime", environment, "DAY", "NIGHT", "RANDOM");
        editor.setHemisphere = Choice("Hemisphere", environment, "NORTH", "SOUTH");
        editor.useCustomWeather = Make("UseCustomWeather", environment).AddComponent<Toggle>();
        editor.weatherType = Choice("Weather", environment, "RANDOM", "CLEAR", "OVERCAST", "RAIN", "SNOW");
        editor.seaState = Choice("SeaState", environment, "RANDOM", "0", "1", "2", "3", "4", "5", "6");
        editor.ductStrength = Choice("DuctStrength", environment, "RANDOM", "NONE", "WEAK", "STRONG");
        editor.layerStrength = Choice("LayerStrength", environment, "RANDOM", "NONE", "WEAK", "STRONG");

        Transform player = Bar("Player");
        editor.playerSubs = new[] { "usn_ssn_skipjack", "usn_ssn_permit", "usn_ssn_sturgeon", "usn_ssn_losangeles" }
            .Select(vessel => Make(vessel, player).AddComponent<Toggle>()).ToArray();
        editor.playerStartDepth = Field("PlayerDepth", player, "200");
        editor.playerStartDirection = Field("PlayerHeading", player, "90");
        editor.useCustomPositions = Make("UseCustomPositions", player).AddComponent<Toggle>();

        Transform enemy = Bar("Enemy");
        editor.formationCruiseSpeed = Choice("FormationCruiseSpeed", enemy, "10", "15", "20", "5");
        editor.groupMinShips = new Dropdown[5];
        editor.groupMaxShips = new Dropdown[5];
        editor.groupCombatMode = new Dropdown[5];
        editor.vesselMenus = new GameObject[5];
        string[][] classes =
        {
            new[] { "wp_bpk_udaloy", "wp_em_sovremenny", "wp_skr_krivak1" },
            new[] { "wp_ssn_victor3", "wp_ssn_alfa", "wp_ss_kilo" },
            new[] { "wp_bdk_ropucha", "wp_bdk_alligator", "wp_mpk_grisha3" },
            new[] { "wp_vt_boris_chilikin", "wp_vt_dubna", "wp_pb_don" },
            new[] { "wp_ms_poltava", "wp_ms_leninskiy_komsomol", "wp_vtr_amguema" },
        };
        for (int group = 0; group < 5; group++)
        {
            string groupID = "Grp" + (group + 1);
            editor.groupMinShips[group] = Choice(groupID + "MinShips", enemy, "0", "1", "2", "3", "4");
            editor.groupMaxShips[group] = Choice(groupID + "MaxShips", enemy, "0", "1", "2", "3", "4");
            editor.groupCombatMode[group] = Choice(groupID + "CombatMode", enemy, "AGGRESSIVE", "DEFENSIVE", "PASSIVE");
            // The vessel panel sits at the top level, not under the Enemy bar, so closing the bar
            // does not hide it; it starts hidden.
            GameObject menu = editor.vesselMenus[group] = Make(groupID + "Vessels");
            menu.SetActive(false);
            foreach (string vesselClass in classes[group])
            {
                Make(vesselClass, menu.transform, groupID + "Vessel").AddComponent<Toggle>();
            }
            Button<menuShowHideController2>(groupID + "VesselsButton", enemy).menuToShow = menu;
            var add = Button<addWaypoint>("AddWaypoint" + groupID, enemy);
            add.groupID = groupID;
            add.scriptListener = editor.gameObject;
            var delete = Button<deleteWaypoint>("DeleteWaypoint" + groupID, enemy);
            delete.groupID = groupID;
            delete.scriptListener = editor.gameObject;
        }
        // Index 1 is option "1", so group 1 starts at one ship minimum and maximum while the other
        // groups start at 0.
        editor.groupMinShips[0].value = editor.groupMaxShips[0].value = 1;

        // The first frame runs Start on everything active before any input arrives.
        Frame();
    }

    // Start once for each active object's MonoBehaviours before their first Update, then Update for every active one
    public static void Frame()
    {
        // A snapshot: objects made or destroyed by a Start or Update don't change this frame's
        // loops, and every Start runs before any Update.
        List<GameObject> active = GameObject.sceneObjects.Where(o => o.activeInHierarchy).ToList();
        foreach (GameObject obj in active)
        {
            if (started.Add(obj))
            {
                obj.SendMessage("Start");
            }
        }
        foreach (GameObject obj in active)
        {
            obj.SendMessage("Update");
        }
    }

    // click NAME, type NAME TEXT, select NAME OPTION, toggle NAME, drag NAME X Y, scroll AMOUNT, rightclick X Y, look
    public static void Do(string line)
    {
        // At most three parts, so typed text and options keep their spaces; drag takes X and Y
        // from the third part, scroll its amount from the second, rightclick X and Y from the
        // second and third.
        string[] words = line.Split(' ', 3);
        string name = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "click":
                Get<Button>(name)?.onClick.Invoke();
                break;
            case "type":
                InputField field = Get<InputField>(name);
                if (field != null)
                {
                    field.text = rest;
                }
                break;
            case "select":
                Dropdown dropdown = Get<Dropdown>(name);
                // -1 when the dropdown is missing, which Get has already reported, or when no
                // option has exactly that text.
                int option = dropdown?.options.FindIndex(o => o.text == rest) ?? -1;
                if (option >= 0)
                {
                    dropdown.value = option;
                }
                else if (dropdown != null)
                {
                    Console.WriteLine(rest + ": no such option in " + name);
                }
                break;
            case "toggle":
                Toggle toggle = Get<Toggle>(name);
                if (toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                }
                break;
            case "drag":
                string[] xy = rest.Split(' ');
                // The position is set before OnMouseDrag so the drag handler can read it; a drag
                // is one jump to (X, Y), and the mouse stays there afterwards, since only axes and
                // buttons are cleared.
                Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
                Get<Transform>(name)?.gameObject.SendMessage("OnMouseDrag");
                break;
            case "scroll":
                Input.axes["Mouse ScrollWheel"] = float.Parse(name);
                break;
            case "rightclick":
                Input.mousePosition = new Vector3(float.Parse(name), float.Parse(rest), 0);
                Input.buttonsDown.Add(1);
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine(words[0] + ": no such input");
                break;
        }
        // Input is set before the frame and cleared after it, so each scroll or right-click lasts
        // exactly one frame.
        Frame();
        Input.axes.Clear();
        Input.buttonsDown.Clear();
    }

    // the active object of that name, or the N-th of them for NAME#N, with its component T
    public static T Get<T>(string name)
    {
        string[] parts = name.Split('#');
        // A missing or unparsable #N leaves n at 0, and Skip(-1) skips nothing, so the first match
        // is found; Waypoint(Clone)#2 skips one and finds the second active clone in the order
        // made.
        int.TryParse(parts.Length > 1 ? parts[1] : "1", out int n);
        T found = GameObject.sceneObjects.Where(o => o.activeInHierarchy && o.name == parts[0]).Skip(n - 1).FirstOrDefault()
            is GameObject obj ? obj.GetComponent<T>() : default;
        // Null both when no active object has the name and when it has no T; a found object always
        // has a Transform.
        if (found == null)
        {
            Console.WriteLine(name + ": no " + typeof(T).Name + " of that name on the screen");
        }
        return found;
    }

    // the stand-in for the screen: each active object with its position
    private static void Look()
    {
        foreach (GameObject obj in GameObject.sceneObjects.Where(o => o.activeInHierarchy))
        {
            string shown = obj.name + " " + obj.transform.position;
            LineRenderer line = obj.GetComponent<LineRenderer>();
            shown += obj.GetComponent<Camera>() is Camera camera ? " field of view " + camera.fieldOfView : "";
            shown += obj.GetComponent<Renderer>() is Renderer renderer ? " colour " + renderer.material.color : "";
            shown += line != null ? " line " + string.Join(" ", Enumerable.Range(0, line.numPositions).Select(line.GetPosition)) : "";
            Console.WriteLine(shown);
        }
    }

    private static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.SetParent(parent);
        // SetParent keeps the new object's world origin, which under a moved parent means a
        // nonzero local position; zeroing it puts the object on its parent's origin, as with the
        // icon at the map's centre.
        obj.transform.localPosition = new Vector3(0, 0, 0);
        return obj;
    }

    private static Transform Bar(string name)
    {
        GameObject bar = Make(name + "Menu", null, "MenuBar");
        bar.SetActive(false);
        // The bar is tagged MenuBar and hidden; its button sits at the top level, so every bar's
        // button stays reachable.
        Button<menuShowHideController>(name + "Button", null).menuToShow = bar;
        return bar.transform;
    }

    private static T Button<T>(string name, Transform parent) where T : MonoBehaviour, new()
    {
        GameObject button = Make(name, parent);
        button.AddComponent<Button>();
        return button.AddComponent<T>();
    }

    private static InputField Field(string name, Transform parent, string text)
    {
        InputField field = Make(name, parent).AddComponent<InputField>();
        field.text = text;
        return field;
    }

    private static Dropdown Choice(string name, Transform parent, params string[] options)
    {
        Dropdown dropdown = Make(name, parent).AddComponent<Dropdown>();
        dropdown.options = options.Select(text => new Dropdown.OptionData(text)).ToList();
        return dropdown;
    }
}
