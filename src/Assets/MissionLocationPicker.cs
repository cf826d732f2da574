/*
 * Zooms mainCamera with the scroll wheel, one degree of field of view per frame with scroll input,
 * held between 20 and 150 from a start of 60. A right-click on a collider moves the camera over
 * the hit point and stores its new x and y in missionLocX and missionLocY.
 */
using UnityEngine;

public class MissionLocationPicker : MonoBehaviour
{

    public float missionLocX;
    public float missionLocY;

    public Camera mainCamera;

    private float mouseWheel;

    private float cameraFOV = 60;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        mouseWheel = Input.GetAxis("Mouse ScrollWheel");

        if (mouseWheel > 0 && cameraFOV > 20) {
            cameraFOV = cameraFOV - 1;
            updateFOV();
        } else if (mouseWheel < 0 && cameraFOV < 150) {
            cameraFOV = cameraFOV + 1;
            updateFOV();
        }


        if (Input.GetMouseButtonDown(1))
        {
            RaycastHit hit;
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                Vector3 newPosition = hit.point;
                // Only x and y follow the hit, z stays fixed; updateXY runs after the move so the
                // stored values match the camera.
                mainCamera.transform.position = new Vector3(newPosition.x, newPosition.y, -382);
                updateXY();
            }
        }
    }

    private void updateXY()
    {
        missionLocX = mainCamera.transform.position.x;
        missionLocY = mainCamera.transform.position.y;
    }

    private void updateFOV()
    {
        mainCamera.fieldOfView = cameraFOV;
    }
}
