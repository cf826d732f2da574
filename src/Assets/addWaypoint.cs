using UnityEngine;
using UnityEngine.UI;

public class addWaypoint : MonoBehaviour
{
    public string groupID;
    public GameObject scriptListener;

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(TaskOnClick);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void TaskOnClick()
    {
        // SendMessage calls a method with exactly this name on scripts of scriptListener, passing
        // the group tag.
        scriptListener.SendMessage("createWaypoint", groupID);
    }
}
