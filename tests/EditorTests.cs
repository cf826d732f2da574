using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the scene is static: one test at a time, each on a fresh scene
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EditorTests
{
    private const string MissionFile = @"ColdWaters_Data\StreamingAssets\override\single001.txt";

    public EditorTests()
    {
        Host.Build();
    }

    private static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Do(line);
        }
    }

    private static GameObject Scene(string name) => GameObject.sceneObjects.First(o => o.name == name);

    private static string Saved(string key)
    {
        Do("click Save");
        return File.ReadAllLines(MissionFile).First(l => l.StartsWith(key + "="));
    }

    [Fact]
    public void SaveWritesTheMissionFromTheMenus()
    {
        Do("click EnvironmentButton", "type MissionDate 1986", "select MissionTime NIGHT", "select Hemisphere SOUTH",
            "toggle UseCustomWeather", "select Weather RAIN", "select SeaState 4", "select DuctStrength WEAK", "select LayerStrength STRONG",
            "click PlayerButton", "toggle usn_ssn_permit", "toggle usn_ssn_losangeles", "type PlayerDepth 350", "type PlayerHeading 270",
            "click EnemyButton", "select FormationCruiseSpeed 15", "select Grp1MaxShips 2", "select Grp1CombatMode DEFENSIVE",
            "select Grp3MinShips 2", "select Grp3MaxShips 3", "select Grp3CombatMode PASSIVE", "click Grp1VesselsButton",
            "toggle wp_bpk_udaloy", "toggle wp_skr_krivak1", "click Grp1VesselsButton", "click Grp2VesselsButton", "toggle wp_ss_kilo",
            "click Grp3VesselsButton", "toggle wp_bdk_ropucha", "click AddWaypointGrp1", "click AddWaypointGrp1", "click AddWaypointGrp3",
            "drag Waypoint(Clone)#2 398 300", "click Save");

        string[] file = File.ReadAllLines(MissionFile);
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
        Assert.Empty(GameObject.FindGameObjectsWithTag("MenuBar"));
        Assert.DoesNotContain(Enumerable.Range(1, 5), group => Scene("Grp" + group + "Vessels").activeSelf);
    }

    [Fact]
    public void MenuButtonShowsOnlyItsBar()
    {
        Do("click EnvironmentButton", "click PlayerButton");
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
}
