/*
 * Makes its button show one menu: a click deactivates every active object tagged MenuBar, then
 * activates menuToShow, so the chosen menu ends up visible even if it carries that tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class menuShowHideController : MonoBehaviour
{
    public GameObject menuToShow;

    private GameObject[] allMenuBars;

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
        allMenuBars = GameObject.FindGameObjectsWithTag("MenuBar");
        foreach (GameObject MenuBar in allMenuBars)
        {
            MenuBar.SetActive(false);
        }
        menuToShow.SetActive(true);
    }
}
