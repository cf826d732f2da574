/*
 * Drives the mission editor end to end through Host's input lines and checks the scene, the
 * editor's fields and the lines written on Save. The constructor rebuilds the shared scene before
 * each test, Do feeds lines to Host.Do, each followed by one frame, and Saved clicks Save and
 * reads the mission file back. Bars and panels must be opened with a click line first, since
 * Host.Get only reaches active objects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the scene is static: one test at a time, each on a fresh scene
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EditorTests
{
    /// <summary>
    /// Read relative to the working directory after each Save.
    /// </summary>
    private const string MissionFile = @"ColdWaters_Data\StreamingAssets\override\single001.txt";

    public EditorTests()
    {
        // xUnit makes a new instance for each test, so each one starts on a freshly built scene.
        Host.Build();
    }

    private static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Do(line);
        }
    }

    /// <summary>
    /// Searches every object, active or not, unlike Host.Get, so hidden panels can be checked.
    /// </summary>
    private static GameObject Scene(string name) => GameObject.sceneObjects.First(o => o.name == name);

    private static writeTextFile Editor => Host.Get<writeTextFile>("MissionEditor");

    private static string[] Saved()
    {
        Do("click Save");
        return File.ReadAllLines(MissionFile);
    }

    [Fact]
    public void SaveWritesTheMissionFromTheMenus()
    {
        // Opens each bar before typing into it; the last line drags the second clone made, which
        // is group 1's second marker.
        Do("click EnvironmentButton", "type MissionDate 1986", "select MissionTime NIGHT", "select Hemisphere SOUTH",
            "toggle UseCustomWeather", "select Weather RAIN", "select SeaState 4", "select DuctStrength WEAK", "select LayerStrength STRONG",
            "click PlayerButton", "toggle usn_ssn_permit", "toggle usn_ssn_losangeles", "type PlayerDepth 350", "type PlayerHeading 270",
            "click EnemyButton", "select FormationCruiseSpeed 15", "select Grp1MaxShips 2", "select Grp1CombatMode DEFENSIVE",
            "select Grp3MinShips 2", "select Grp3MaxShips 3", "select Grp3CombatMode PASSIVE", "click Grp1VesselsButton",
            "toggle wp_bpk_udaloy", "toggle wp_skr_krivak1", "click Grp1VesselsButton", "click Grp2VesselsButton", "toggle wp_ss_kilo",
            "click Grp3VesselsButton", "toggle wp_bdk_ropucha", "click AddWaypointGrp1", "click AddWaypointGrp1", "click AddWaypointGrp3",
            "drag Waypoint(Clone)#2 398 300");

        // Every line but the last is checked exactly; the last is checked only by its start.
        string[] file = Saved();
        Assert.Equal(new[]
        {
            "UseTerrain=TRUE", "MapCoordinates=0,0", "MapNavigationData=campaign/images/maps/norwegian_sea_navmap",
            "MapElevationData=campaign/images/maps/norwegian_sea_bathymetry", "WorldObjectsData=campaign/maps/norwegian_sea_world_objects", "",
            "//Environment", "Date=1986", "Hemisphere=SOUTH", "Time=NIGHT", "UsePresetEnvironment=TRUE", "Weather=RAIN", "SeaState=4",
            "DuctStrength=WEAK", "LayerStrength=STRONG", "",
            "//Enemy Ships", "UsePresetPositions=FALSE", "PlayerPosition=-0,-0", "PlayerHeading=270", "PlayerDepthInFeet=350",
            "NumberOfEnemyUnits=1-2,2-3", "CombatBehaviour=DEFENSIVE,PASSIVE", "EnemyShipClasses=wp_bpk_udaloy|wp_skr_krivak1,wp_bdk_ropucha",
            "FormationCruiseSpeed=15", "//Enemy WayPoints",
            "//Group 1 Waypoints", "EnemyWaypoints=-0,-0|-751,-0", "EnemyWaypoints=-0,-0|-751,-0", "",
            "//Group 3 Waypoints", "EnemyWaypoints=-0,-0", "EnemyWaypoints=-0,-0", "EnemyWaypoints=-0,-0", "",
            "//Player Subs", "PlayerVessels=usn_ssn_permit,usn_ssn_losangeles",
        }, file.Take(file.Length - 1));
        Assert.StartsWith("OtherVessels=wp_ssbn_typhoon,", file.Last());
        // After the save every bar and vessel panel is hidden.
        Assert.Empty(GameObject.FindGameObjectsWithTag("MenuBar"));
        Assert.DoesNotContain(Enumerable.Range(1, 5), group => Scene("Grp" + group + "Vessels").activeSelf);

        // with group 1 empty, group 3 comes first, and a second save writes it once
        Do("click EnemyButton", "select Grp1MaxShips 0");
        Saved();
        // The save just before this one is discarded; this further save must still match from
        // NumberOfEnemyUnits on, with no repeated group 3 block.
        Assert.Equal(new[]
        {
            "NumberOfEnemyUnits=2-3", "CombatBehaviour=PASSIVE", "EnemyShipClasses=wp_bdk_ropucha", "FormationCruiseSpeed=15", "//Enemy WayPoints",
            "//Group 3 Waypoints", "EnemyWaypoints=-0,-0", "EnemyWaypoints=-0,-0", "EnemyWaypoints=-0,-0", "", "//Player Subs",
        }, Saved().Skip(21).Take(11));
    }

    [Fact]
    public void MenuButtonShowsOnlyItsBar()
    {
        Do("click EnvironmentButton", "click PlayerButton");
        // Opening a second bar closes the first.
        Assert.Equal(new[] { "PlayerMenu" }, GameObject.FindGameObjectsWithTag("MenuBar").Select(bar => bar.name));
    }

    [Fact]
    public void PanelButtonShowsAndHidesItsPanel()
    {
        Do("click EnemyButton", "click Grp2VesselsButton");
        Assert.True(Scene("Grp2Vessels").activeSelf);
        Do("click Grp2VesselsButton");
        Assert.False(Scene("Grp2Vessels").activeSelf);
    }

    [Fact]
    public void AddPutsAMarkerInItsGroupsColour()
    {
        Do("click EnemyButton", "click AddWaypointGrp1", "click AddWaypointGrp1", "click AddWaypointGrp2");
        Assert.Equal(new[] { 2, 1 }, new[] { Editor.group1Waypoints.Count, Editor.group2Waypoints.Count });
        // Clones are parented to the map object.
        Assert.Equal(3, GameObject.sceneObjects.Count(o => o.name == "Waypoint(Clone)" && o.transform.parent == Editor.waypointParentObject.transform));
        Assert.Equal(new Color(1, 0, 0), Editor.group1Waypoints[1].GetComponent<Renderer>().material.color);
        Assert.Equal(new Color(0, 0, 1), Editor.group2Waypoints[0].GetComponent<Renderer>().material.color);
        // The template's colour stays at its default.
        Assert.Equal(new Color(), Editor.waypointMarker.GetComponent<Renderer>().material.color);
        Assert.NotNull(Editor.group2Waypoints[0].GetComponent<LineRenderer>());
        Assert.Null(Editor.group1Waypoints[1].GetComponent<LineRenderer>());
    }

    [Fact]
    public void DeleteTakesTheGroupsLastMarkerAway()
    {
        Do("click EnemyButton", "click AddWaypointGrp1", "click AddWaypointGrp1");
        GameObject last = Editor.group1Waypoints[1];
        Do("click DeleteWaypointGrp1");
        Assert.Single(Editor.group1Waypoints);
        Assert.DoesNotContain(last, GameObject.sceneObjects);
    }

    [Fact]
    public void DeleteOnAnEmptyGroupLeavesTheRest()
    {
        Do("click EnemyButton", "click AddWaypointGrp1", "click DeleteWaypointGrp2");
        Assert.Single(Editor.group1Waypoints);
        Assert.Contains(Editor.group1Waypoints[0], GameObject.sceneObjects);
    }

    [Fact]
    public void RouteIsDrawnBackToTheFirstMarker()
    {
        Do("click EnemyButton", "click AddWaypointGrp1", "click AddWaypointGrp1", "drag Waypoint(Clone)#2 402 301");
        LineRenderer line = Editor.group1Waypoints[0].GetComponent<LineRenderer>();
        Vector3 first = Editor.group1Waypoints[0].transform.position, second = Editor.group1Waypoints[1].transform.position;
        // The line on the first marker closes the loop: first, second, first.
        Assert.Equal(new[] { first, second, first }, Enumerable.Range(0, line.numPositions).Select(line.GetPosition));
        Do("click DeleteWaypointGrp1");
        // With one marker left the line has no points.
        Assert.Equal(0, line.numPositions);
    }

    [Fact]
    public void DraggedMarkersMoveTheSavedPositions()
    {
        Do("click EnemyButton", "click AddWaypointGrp1", "drag PlayerPositionIcon 402 301", "drag Waypoint(Clone) 398 299");
        // A drag two pixels right of and one above the screen centre (400, 300) saves 751, 375;
        // the same offset the other way gives the negatives.
        Assert.Contains("PlayerPosition=751,375", Saved());
        Assert.Contains("EnemyWaypoints=-751,-375", Saved());
    }

    [Fact]
    public void DragStopsAtTheMapsEdge()
    {
        Do("drag PlayerPositionIcon 0 600");
        // Screen corners lie past the map's edge, so both coordinates stop at ±2560.
        Assert.Contains("PlayerPosition=-2560,2560", Saved());
        Do("drag PlayerPositionIcon 800 0");
        Assert.Contains("PlayerPosition=2560,-2560", Saved());
    }

    [Fact]
    public void WheelZoomsBetween20And150Degrees()
    {
        Camera camera = Host.Get<Camera>("MissionLocationCamera");
        Do(Enumerable.Repeat("scroll 1", 10).ToArray());
        // Ten steps of 1 take the field of view from 60 to 50; forty more would pass 20 and stop
        // there, and 200 steps back stop at 150.
        Assert.Equal(50, camera.fieldOfView);
        Do(Enumerable.Repeat("scroll 1", 40).ToArray());
        Assert.Equal(20, camera.fieldOfView);
        Do(Enumerable.Repeat("scroll -1", 200).ToArray());
        Assert.Equal(150, camera.fieldOfView);
    }

    [Fact]
    public void RightClickOnTheMapMovesTheMission()
    {
        Do("rightclick 500 400");
        // This click's ray meets the WorldMap box near (73.5, 73.5), saved as 74, 74.
        Assert.Contains("MapCoordinates=74,74", Saved());
    }

    [Fact]
    public void RightClickOffTheMapChangesNothing()
    {
        Do("rightclick 500 400", "rightclick 800 600");
        // The corner's ray passes beside the box, so the first click's coordinates stay.
        Assert.Contains("MapCoordinates=74,74", Saved());
    }
}
