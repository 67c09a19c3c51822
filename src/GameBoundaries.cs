/*
 * Places four 2D wall colliders around the camera's view once, at Start, sizing and offsetting
 * them from ScreenToWorldPoint so they follow the screen size at load.
 */
using UnityEngine;

public class GameBoundaries : MonoBehaviour
{
    public Camera mainCamera;

    // Colliders
    public BoxCollider2D topWall;
    public BoxCollider2D bottomWall;
    public BoxCollider2D leftWall;
    public BoxCollider2D rightWall;

    // Use this for initialization
    void Start()
    {
        // Length is the world x of a point two screen widths to the right.
        topWall.size = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 2f, 0, 0)).x, 1f);
        // Top and bottom walls sit 2.65 units outside the visible edges; the side walls below sit
        // 1.55 units inside them.
        topWall.offset = new Vector2(0, mainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y + 2.65f);

        bottomWall.size = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 2f, 0, 0)).x, 1f);
        bottomWall.offset = new Vector2(0, mainCamera.ScreenToWorldPoint(new Vector3(0, 0)).y - 2.65f);

        leftWall.size = new Vector2(1f, mainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height * 2, 0)).y);
        leftWall.offset = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0)).x + 1.55f, 0);

        rightWall.size = new Vector2(1f, mainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height * 2, 0)).y);
        rightWall.offset = new Vector2(mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 1.55f, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
