/*
 * Hides the renderers of four boundary walls and, 0.1 s after Start, fits them to the screen. The
 * left, right and bottom walls go to the camera viewport edges, and the top wall goes to the lower
 * edge of the UI top panel. Only the one coordinate each wall is fitted on changes.
 */
using UnityEngine;

public class Walls : MonoBehaviour
{
    public GameObject m_LeftWall;
    public GameObject m_RightWall;
    public GameObject m_TopWall;  // Inserted in UI layer
    public GameObject m_BottomWall;

    public GameObject m_UIUpPanel;
    public Canvas m_UIPanelCanvas;

    void Start()
    {
        m_LeftWall.GetComponent<MeshRenderer>().enabled = false;
        m_RightWall.GetComponent<MeshRenderer>().enabled = false;
        m_TopWall.GetComponent<MeshRenderer>().enabled = false;
        m_BottomWall.GetComponent<MeshRenderer>().enabled = false;

        Invoke("SetupWallPos", 0.1f);
    }

    void SetupWallPos()
    {
        Vector3 left_bottom = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 right_top = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));

        Vector3 tmpPos = m_LeftWall.transform.position;
        tmpPos.x = left_bottom.x;
        m_LeftWall.transform.position = tmpPos;

        tmpPos = m_BottomWall.transform.position;
        tmpPos.y = left_bottom.y;
        m_BottomWall.transform.position = tmpPos;

        tmpPos = m_RightWall.transform.position;
        tmpPos.x = right_top.x;
        m_RightWall.transform.position = tmpPos;

        // TopWall
        var upPanelRect = m_UIUpPanel.transform as RectTransform;
        var canvasRect = m_UIPanelCanvas.transform as RectTransform;
        float panelHeight = upPanelRect.rect.yMax - upPanelRect.rect.yMin; // same as sizeDelta.y.
        // Converts the panel's bottom edge into a viewport height: with panel height 200, anchored
        // y -100 and canvas height 1920, panelBottom is 0 and t is 1 - 200/1920, about 0.896.
        float panelBottom = upPanelRect.anchoredPosition.y - (-panelHeight / 2);
        // NOTE: Canvas's pivot must be (0.5f, 0.5f).
        float t = 1.0f - ((-panelBottom + panelHeight) / canvasRect.sizeDelta.y);
        float worldY = Camera.main.ViewportToWorldPoint(new Vector3(0, t)).y;
        tmpPos = m_TopWall.transform.position;
        tmpPos.y = worldY;
        m_TopWall.transform.position = tmpPos;
    }
}
