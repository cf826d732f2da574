/*
 * Builds a mission settings text file from UI controls and manages enemy waypoint markers for five
 * groups. Start creates one marker list per group, and Update redraws each list every frame as a
 * closed loop on its first marker's LineRenderer. createWaypoint and deleteWaypoint are reached by
 * name through SendMessage from button scripts, with keys Grp1 to Grp5. On the save click,
 * SaveFile activates the vessel menus so their tagged toggles can be found and then runs the
 * string builders. Those builders share the arraySplitter and groupID fields, so they must run one
 * after another. Index i in groupMinShips, groupMaxShips, groupCombatMode and groupColors refers
 * to the same group as list i.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class writeTextFile : MonoBehaviour
{

    public Material mat;
    public Button buttonToClick;
    public Camera missionLocationCamera;

    // Environment
    public InputField missionDate;
    public Dropdown missionTime;
    public Toggle useCustomWeather;
    public Dropdown setHemisphere;
    public Dropdown weatherType;
    public Dropdown seaState;
    public Dropdown ductStrength;
    public Dropdown layerStrength;

    // Player
    public Toggle[] playerSubs;
    public InputField playerStartDepth;
    public InputField playerStartDirection;
    public GameObject playerPositionIcon;
    public Toggle useCustomPositions;

    // Enemy
    public Dropdown formationCruiseSpeed;
    public Dropdown[] groupMinShips;
    public Dropdown[] groupMaxShips;
    public Dropdown[] groupCombatMode;

    /// <summary>
    /// Panels that hold the vessel toggles; SaveFile activates them only while it runs and then
    /// sets them inactive again.
    /// </summary>
    public GameObject[] vesselMenus;
    public GameObject waypointMarker;
    public GameObject waypointParentObject;
    /// <summary>
    /// Indexed by group number 0 to 4, so every group that gets markers needs an entry here.
    /// </summary>
    public Color[] groupColors;

    private string playerSubString;
    /// <summary>
    /// Shared separator state: each builder empties it before its first item and then sets a comma
    /// or pipe, so items are joined with no leading separator.
    /// </summary>
    private string arraySplitter;

    private string minMaxGroupVessels;
    /// <summary>
    /// Shared counter that several methods reuse; each loop that uses it resets it first, because a
    /// finished loop leaves it at the array length.
    /// </summary>
    private int groupID;
    private string groupComposition;
    private string groupCombatModeString;

    private GameObject[] groupVessels;
    private GameObject[] group2Vessels;

    private int waypointID;
    private List<Vector3> lineRendererPoints;
    private string waypointList;
    private int groupMaxShipsForWaypoints;

    private GameObject[] allMenuBars;

    private string usePresetEnvironment;
    private string usePresetPositions;

    public List<GameObject> group1Waypoints;
    public List<GameObject> group2Waypoints;
    public List<GameObject> group3Waypoints;
    public List<GameObject> group4Waypoints;
    public List<GameObject> group5Waypoints;

    private List<GameObject> groupWaypoints;
    /// <summary>
    /// Holds the same five list objects as group1Waypoints to group5Waypoints, in group order, so a
    /// marker added to a named list is also seen by Update and SaveFile.
    /// </summary>
    private List<List<GameObject>> waypointArrayList;

    // Use this for initialization
    void Start()
    {
        // Any lists assigned in the Inspector are replaced by empty ones here, before the first
        // Update reads waypointArrayList.
        buttonToClick.onClick.AddListener(SaveFile);

        group1Waypoints = new List<GameObject>();
        group2Waypoints = new List<GameObject>();
        group3Waypoints = new List<GameObject>();
        group4Waypoints = new List<GameObject>();
        group5Waypoints = new List<GameObject>();

        waypointArrayList = new List<List<GameObject>>();

        waypointArrayList.Add(group1Waypoints);
        waypointArrayList.Add(group2Waypoints);
        waypointArrayList.Add(group3Waypoints);
        waypointArrayList.Add(group4Waypoints);
        waypointArrayList.Add(group5Waypoints);

    }

    // Update is called once per frame
    void Update()
    {
        foreach (List<GameObject> myList in waypointArrayList)
        {
            drawLines(myList);
        }
    }

    void SaveFile()
    {
        // Only active MenuBar objects are returned, so menus that are already hidden are skipped.
        allMenuBars = GameObject.FindGameObjectsWithTag("MenuBar");
        foreach (GameObject MenuBar in allMenuBars)
        {
            MenuBar.SetActive(false);
        }

        // The group vessel toggles must be active for FindGameObjectsWithTag in
        // buildEnemyGroupComposition to see them.
        foreach (GameObject vesselMenu in vesselMenus)
        {
            vesselMenu.SetActive(true);
        }

        buildPlayerSubs();

        buildEnemyGroupSizes();
        buildEnemyCombatMode();

        // Reset here because buildEnemyGroupSizes and buildEnemyCombatMode leave groupID at the
        // number of dropdowns.
        groupID = 0;
        waypointList = "";
        groupComposition = "";
        foreach (List<GameObject> waypointArray in waypointArrayList)
        {
            // A group whose max-ships choice reads 0 is skipped, so it adds neither waypoints nor
            // ship classes.
            if (groupMaxShips[groupID].options[groupMaxShips[groupID].value].text != "0")
            {
                Debug.Log(groupID + " : " + groupMaxShips[groupID].options[groupMaxShips[groupID].value].text);

                // An empty waypointList means no earlier group was kept, so this group clears both
                // accumulators; later groups append. Example: group 1 with ships A and B and group
                // 3 with C (group 2 at 0) give EnemyShipClasses=A|B,C.
                if (waypointList == "")
                {
                    buildWaypointData(groupID, waypointArray, true);
                    buildEnemyGroupComposition("Grp" + (groupID + 1).ToString() + "Vessel", "", true);
                }
                else
                {
                    buildWaypointData(groupID, waypointArray, false);
                    buildEnemyGroupComposition("Grp" + (groupID + 1).ToString() + "Vessel", ",", false);
                }
            }
            groupID += 1;
        }


        if (useCustomPositions.isOn == true)
        {
            usePresetPositions = "TRUE";
        }
        else
        {
            usePresetPositions = "FALSE";
        }
        if (useCustomWeather.isOn == true)
        {
            usePresetEnvironment = "TRUE";
        }
        else
        {
            usePresetEnvironment = "FALSE";
        }

        // F0 rounds coordinates to whole numbers. PlayerPosition multiplies the icon's local x and
        // z by -512, so a local x of 0.5 is written as -256. A waypointList with several groups
        // spans many lines inside this single entry.
        string[] lines = {
            "UseTerrain=TRUE",
            "MapCoordinates="
            + missionLocationCamera.transform.position.x.ToString("F0")
            + ","
            + missionLocationCamera.transform.position.y.ToString("F0"),
            "MapNavigationData=campaign/images/maps/norwegian_sea_navmap",
            "MapElevationData=campaign/images/maps/norwegian_sea_bathymetry",
            "WorldObjectsData=campaign/maps/norwegian_sea_world_objects",
            "",
            "//Environment",
            "Date=" + missionDate.text,
            "Hemisphere=" + setHemisphere.options[setHemisphere.value].text,
            "Time=" + missionTime.options[missionTime.value].text,
            "UsePresetEnvironment=" + usePresetEnvironment,
            "Weather=" + weatherType.options[weatherType.value].text,
            "SeaState=" + seaState.options[seaState.value].text,
            "DuctStrength=" + ductStrength.options[ductStrength.value].text,
            "LayerStrength=" + layerStrength.options[layerStrength.value].text,
            "",
            "//Enemy Ships",
            "UsePresetPositions=" + usePresetPositions,
            "PlayerPosition=" + (playerPositionIcon.transform.localPosition.x * -512).ToString("F0")
            + ","
            + (playerPositionIcon.transform.localPosition.z * -512).ToString("F0"),
            "PlayerHeading=" + playerStartDirection.text,
            "PlayerDepthInFeet=" + playerStartDepth.text,
            "NumberOfEnemyUnits=" + minMaxGroupVessels,
            "CombatBehaviour=" + groupCombatModeString,
            "EnemyShipClasses=" + groupComposition,
            "FormationCruiseSpeed=" + formationCruiseSpeed.options[formationCruiseSpeed.value].text,
            "//Enemy WayPoints",
            waypointList,
            "//Player Subs",
            "PlayerVessels=" + playerSubString,
            "OtherVessels=wp_ssbn_typhoon,wp_ssbn_delta4,wp_ssbn_delta3,wp_ssgn_oscar,wp_ssgn_charlie2,wp_ssgn_charlie1,wp_ssn_sierra,wp_ssn_alfa,wp_ssn_victor3,wp_ssn_victor2,wp_ssn_victor1,wp_ssn_november,wp_ss_kilo,wp_ss_tango,wp_ss_foxtrot,wp_ss_romeo,wp_ss_whiskey,wp_takr_kiev,wp_rkr_kirov,wp_kr_sverdlov,wp_pkr_moskva,wp_bpk_udaloy,wp_bpk_kara,wp_bpk_kresta2,wp_em_sovremenny,wp_bpk_kashin,wp_bpk_kanin,wp_em_kotlin,wp_skr_krivak1,wp_skr_riga,wp_mpk_grisha3,wp_mpk_poti,wp_bdk_ropucha,wp_bdk_alligator,wp_pb_don,wp_pb_ugra,wp_ms_leninskiy_komsomol,wp_ms_poltava,wp_vt_boris_chilikin,wp_vt_dubna,wp_vt_kazbek,wp_vtr_amguema,wp_vtr_andizhan,wp_vtr_andizhan_mod,wp_vtr_yuniy_partizan,biologic_blue_whale,biologic_humpback_whale",
        };

        // WriteAllLines overwrites any existing file at this path relative to the working
        // directory. If it throws, for example because the folder is missing, the loop below does
        // not run and the vessel menus stay active.
        System.IO.File.WriteAllLines(@"ColdWaters_Data\StreamingAssets\override\single001.txt", lines);

        foreach (GameObject vesselMenu in vesselMenus)
        {
            vesselMenu.SetActive(false);
        }
    }

    /// <summary>
    /// Joins min-max pairs, comma-separated, for each group whose max is not 0. Example: max
    /// choices 3, 0, 2 with mins 1, any, 2 give 1-3,2-2. groupMinShips is read at the same index,
    /// so it must be at least as long as groupMaxShips.
    /// </summary>
    private void buildEnemyGroupSizes()
    {
        arraySplitter = "";
        minMaxGroupVessels = "";
        groupID = 0;
        foreach (Dropdown item in groupMaxShips)
        {
            if (item.options[item.value].text != "0")
            {
                minMaxGroupVessels = minMaxGroupVessels + arraySplitter +
                    groupMinShips[groupID].options[groupMinShips[groupID].value].text +
                    "-" +
                    item.options[item.value].text;
                arraySplitter = ",";
            }
            groupID += 1;
        }
    }

    /// <summary>
    /// Appends the name of every switched-on toggle that carries Tag. Splitter goes only before
    /// that group's first name, and later names in the group are separated by a pipe. If no toggle
    /// is on, nothing is appended, not even Splitter.
    /// </summary>
    private void buildEnemyGroupComposition(string Tag, string Splitter, bool clearData)
    {
        arraySplitter = Splitter;
        if (clearData == true)
        {
            groupComposition = "";
        }
        groupVessels = GameObject.FindGameObjectsWithTag(Tag);
        foreach (GameObject tempToggle in groupVessels)
        {
            if (tempToggle.GetComponent<Toggle>().isOn == true)
            {
                groupComposition = groupComposition + arraySplitter + tempToggle.name;
                arraySplitter = "|";
            }
        }
    }

    /// <summary>
    /// Comma-joins the chosen combat modes of groups whose max is not 0, so its entries line up
    /// with those of buildEnemyGroupSizes. It loops over groupCombatMode but indexes groupMaxShips,
    /// so that array must be at least as long.
    /// </summary>
    private void buildEnemyCombatMode()
    {
        arraySplitter = "";
        groupCombatModeString = "";
        groupID = 0;
        foreach (Dropdown item in groupCombatMode)
        {
            if (groupMaxShips[groupID].options[groupMaxShips[groupID].value].text != "0")
            {
                groupCombatModeString = groupCombatModeString + arraySplitter + item.options[item.value].text;
                arraySplitter = ",";
            }
            groupID += 1;
        }
    }

    /// <summary>
    /// Adds a group header, then one identical EnemyWaypoints line for each ship the group may
    /// have. Example: max 2, with markers at local (0.5, 0, 1) and (-1, 0, -0.25), gives two lines
    /// EnemyWaypoints=-256,-512|512,128. int.Parse throws if the option text is not an integer. The
    /// parameter hides the groupID field.
    /// </summary>
    private void buildWaypointData(int groupID, List<GameObject> waypointArray, bool clearData)
    {
        groupMaxShipsForWaypoints = int.Parse(groupMaxShips[groupID].options[groupMaxShips[groupID].value].text);

        if (clearData == true)
        {
            waypointList = "//Group " + (groupID + 1).ToString() + " Waypoints" + "\r\n";
        }
        else
        {
            waypointList = waypointList + "\r\n" + "//Group " + (groupID + 1).ToString() + " Waypoints" + "\r\n";
        }
        // One route line per possible ship; a group with no markers still gets bare
        // EnemyWaypoints= lines.
        while (groupMaxShipsForWaypoints > 0)
        {
            waypointList += "EnemyWaypoints=";
            arraySplitter = "";

            foreach (GameObject arrayItem in waypointArray)
            {
                waypointList = waypointList + arraySplitter +
                    (arrayItem.transform.localPosition.x * -512).ToString("F0") + "," + (arrayItem.transform.localPosition.z * -512).ToString("F0");
                arraySplitter = "|";
            }
            waypointList += "\r\n";

            groupMaxShipsForWaypoints -= 1;
        }
    }

    /// <summary>
    /// Comma-joins the GameObject names of switched-on toggles in array order; the result is empty
    /// if none is on.
    /// </summary>
    private void buildPlayerSubs()
    {
        arraySplitter = "";
        playerSubString = "";
        foreach (Toggle toggle in playerSubs)
        {
            if (toggle.isOn == true)
            {
                playerSubString = playerSubString + arraySplitter + toggle.gameObject.name;
                arraySplitter = ",";
            }
        }
    }

    /// <summary>
    /// Draws each route on the first marker's LineRenderer. Deletions only ever take the last
    /// marker, so the first marker keeps its place and its LineRenderer, added by
    /// updateWaypointList, until the list empties.
    /// </summary>
    private void drawLines(List<GameObject> waypointArray)
    {
        if (waypointArray.Count > 1)
        {
            Vector3[] routePoints = new Vector3[waypointArray.Count + 1];
            for (int i = 0; i < waypointArray.Count; i++)
            {
                routePoints[i] = waypointArray[i].transform.position;
            }
            // Repeats the first point to close the loop, so three markers give four positions.
            routePoints[waypointArray.Count] = waypointArray[0].transform.position;
            waypointArray[0].GetComponent<LineRenderer>().numPositions = routePoints.Length;
            waypointArray[0].GetComponent<LineRenderer>().SetPositions(routePoints);
        }
        else if (waypointArray.Count == 0)
        {
            return;
        }
        else if (waypointArray.Count == 1)
        {
            // Needed after a delete leaves one marker; otherwise the old loop would stay drawn
            // from stale positions.
            waypointArray[0].GetComponent<LineRenderer>().numPositions = 0;
        }
    }

    /// <summary>
    /// Copies mat so each route gets its own material, and gives both ends groupColors[GroupID] for
    /// a single solid color.
    /// </summary>
    private void setupLineRenderer(GameObject thisWaypoint, int GroupID)
    {
        thisWaypoint.AddComponent<LineRenderer>();
        thisWaypoint.GetComponent<LineRenderer>().material = new Material(mat);
        thisWaypoint.GetComponent<LineRenderer>().startColor = groupColors[GroupID];
        thisWaypoint.GetComponent<LineRenderer>().endColor = groupColors[GroupID];
        thisWaypoint.GetComponent<LineRenderer>().startWidth = 0.5f;
        thisWaypoint.GetComponent<LineRenderer>().endWidth = 0.5f;
    }

    private void setRendererColor(GameObject thisWaypoint, int GroupID)
    {
        // Setting the color through .material gives this marker its own material instance, so
        // other markers keep their colors.
        thisWaypoint.GetComponent<Renderer>().material.color = groupColors[GroupID];
    }

    /// <summary>
    /// Colors and appends the marker, and gives a LineRenderer only to the group's first marker,
    /// the one drawLines uses for the whole route.
    /// </summary>
    private void updateWaypointList(int groupID, List<GameObject> waypointArray, GameObject thisWaypoint)
    {
        setRendererColor(thisWaypoint, groupID);
        waypointArray.Add(thisWaypoint);
        if (waypointArray.Count == 1)
        {
            setupLineRenderer(thisWaypoint, groupID);
        }
    }

    void createWaypoint(string groupID)
    {
        // SetParent keeps the world position by default, so localPosition is reset afterwards to
        // put the marker at the parent's origin.
        GameObject tempWaypoint = Instantiate(waypointMarker, new Vector3(0, 0, 0), Quaternion.identity);
        tempWaypoint.transform.SetParent(waypointParentObject.transform);
        tempWaypoint.transform.localPosition = new Vector3(0, 0, 0);

        // A key other than Grp1 to Grp5 matches no branch, so the marker stays parented but is
        // never added to a list, colored or drawn.
        if (groupID == "Grp1") { updateWaypointList(0, group1Waypoints, tempWaypoint); }
        if (groupID == "Grp2") { updateWaypointList(1, group2Waypoints, tempWaypoint); }
        if (groupID == "Grp3") { updateWaypointList(2, group3Waypoints, tempWaypoint); }
        if (groupID == "Grp4") { updateWaypointList(3, group4Waypoints, tempWaypoint); }
        if (groupID == "Grp5") { updateWaypointList(4, group5Waypoints, tempWaypoint); }
    }

    /// <summary>
    /// Removes and destroys the newest marker; an empty list does nothing.
    /// </summary>
    void deleteLastWaypoint(List<GameObject> waypointArray)
    {
        if (waypointArray.Count == 0)
        {
            return;
        }
        GameObject lastWaypoint = waypointArray[waypointArray.Count - 1];
        waypointArray.Remove(lastWaypoint);
        Destroy(lastWaypoint);
    }

    void deleteWaypoint(string groupID)
    {
        // Keys other than Grp1 to Grp5 change nothing.
        if (groupID == "Grp1") { deleteLastWaypoint(group1Waypoints); }
        if (groupID == "Grp2") { deleteLastWaypoint(group2Waypoints); }
        if (groupID == "Grp3") { deleteLastWaypoint(group3Waypoints); }
        if (groupID == "Grp4") { deleteLastWaypoint(group4Waypoints); }
        if (groupID == "Grp5") { deleteLastWaypoint(group5Waypoints); }
    }
}
