/*
 * On Start, cuts the attached camera's viewport height to 90 percent while keeping its origin and
 * width, so a full-screen height of 1 becomes 0.9.
 */
using UnityEngine;
public class ViewportScaler : MonoBehaviour
{
    private const float WIDTH_RATIO = 1f;
    private const float HEIGHT_RATIO = 0.9f;
    void Start()
    {
        Camera viewportCamera = GetComponent<Camera>();
        Rect viewport = viewportCamera.rect;
        viewportCamera.rect = new Rect(viewport.x, viewport.y, viewport.width * WIDTH_RATIO, viewport.height * HEIGHT_RATIO);
    }
}
