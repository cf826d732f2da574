/*
 * Lets the user drag this object with the mouse through cameraReference, keeps its local x and z
 * inside -5 to 5, and stores a sign-flipped, scaled copy of local x and z in playerX and playerY.
 * With findCamera set, Start looks the camera up by tag; otherwise cameraReference must be
 * assigned before any drag.
 */
using UnityEngine;

public class ClickAndDrag : MonoBehaviour
{

    public Camera cameraReference;
    public float playerX;
    public float playerY;
    public bool findCamera;

    // Use this for initialization
    void Start()
    {
        if (findCamera == true) {
            GameObject myReference = GameObject.FindWithTag("MissionLocationCamera");
            cameraReference = myReference.GetComponent<Camera>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.localPosition.z > 5f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 5f);
        }


        if (transform.localPosition.z < -5f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -5f);
        }


        if (transform.localPosition.x < -5f)
        {
            transform.localPosition = new Vector3(-5f, transform.localPosition.y, transform.localPosition.z);
        }


        if (transform.localPosition.x > 5f)
        {
            transform.localPosition = new Vector3(5f, transform.localPosition.y, transform.localPosition.z);
        }

    }

    void OnMouseDrag()
    {
        // ScreenToWorldPoint places the object under the cursor at a fixed distance of 381 along
        // the camera's view; Update clamps the result afterwards.
        transform.position = cameraReference.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 381));

        // Example: a local x of 2 gives playerX = -2 * 25.6 = -51.2; local z, not y, feeds
        // playerY.
        playerX = transform.localPosition.x * -1;
        playerX = playerX * 25.6f;

        playerY = transform.localPosition.z * -1;
        playerY = playerY * 25.6f;
    }

}
