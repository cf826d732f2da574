/*
 * Makes its button toggle one menu: each click flips menuToShow between active and inactive based
 * on its own activeSelf flag and leaves other menus untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class menuShowHideController2 : MonoBehaviour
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
        if (menuToShow.activeSelf)
        {
            menuToShow.SetActive(false);
        }
        else
        {
            menuToShow.SetActive(true);
        }
    }
}
