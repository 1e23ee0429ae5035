/*
 * Connects a point to a gate with an L-shaped path. A LineRenderer traces the three points from
 * CalculatePath, and cable-channel prefabs are spawned at each point and along each leg.
 * DrawLineToGate creates the material that Update's pulse and ChangeColor recolour, so it must run
 * before them.
 */
using UnityEngine;
using TormeVex;

using System.Collections.Generic;
using UnityEngine.UI;

public class SwitchGateLine : MonoBehaviour {
    public Material lineMaterial;

    private LineRenderer lineRenderer;

    private Material whiteDiffuse;
    private Shader defaultShader;
    private bool pulsate = false;
    private Color pulseColor;
    /// <summary>
    /// Pulse state: pulseValue moves between 0.5 and 1.0 at pulseAdd per second, and the sign of
    /// pulseAdd flips at either bound.
    /// </summary>
    private float pulseValue = 0.5f;
    private float pulseAdd = 0.75f;

    // Use this for initialization
    void Start () {
    }

    void Update() {
        if (pulsate) {
            pulseValue += pulseAdd * Time.deltaTime;
            // Clamping to the bound before reversing keeps a long frame from overshooting. From
            // 0.5 at 0.75 per second it reaches 1.0 in about 0.67 s, so one up-and-down cycle
            // takes about 1.33 s.
            if ((pulseValue >= 1.0f) && (pulseAdd > 0)) {
                pulseAdd *= -1;
                pulseValue = 1.0f;
            } else if ((pulseValue <= 0.5f) && (pulseAdd < 0)) {
                pulseAdd *= -1;
                pulseValue = 0.5f;
            }
            pulseColor = new Color(0.5f, pulseValue, 0.5f);
            whiteDiffuse.color = pulseColor;
        }
    }

    //-------------------------------------------------
    public List<Vector3> CalculatePath(Vector3 startPos, Vector3 endPos) {

        // The corner takes the end's x and the start's z at height 0.2, so the first leg runs
        // along x and the second along z; e.g. start (0,0,0) and end (4,0,6) give corner
        // (4,0.2,0).
        Vector3 cornerPos = new Vector3(endPos.x, 0.2f, startPos.z);

        List<Vector3> path = new List<Vector3>();
        path.Add(startPos);
        path.Add(cornerPos);
        path.Add(endPos);
        return path;
    }

    //-------------------------------------------------
    public void DrawLineToGate(Vector3 startPos, Vector3 endPos, Color color) {

        List<Vector3> path = CalculatePath(startPos, endPos);

        // An object holds one renderer only, so a later call reuses the one already there.
        lineRenderer = gameObject.GetComponent<LineRenderer>();
        if (lineRenderer == null) {
            lineRenderer = gameObject.AddComponent<LineRenderer>();
        }

        lineRenderer.SetWidth(0.3f, 0.3f);
        lineRenderer.SetVertexCount(path.Count);

        // Create a simple material
        defaultShader = Shader.Find("Unlit/Color");
        // Each call makes a fresh Unlit/Color material, and the field then refers to the newest
        // one, which is the one the pulse and ChangeColor recolour.
        whiteDiffuse = new Material(defaultShader);
        lineRenderer.material = whiteDiffuse;
        whiteDiffuse.color = color;

        for (int i = 0; i < path.Count; i++) {
            Vector3 position = path[i];
            lineRenderer.SetPosition(i, position);
            PlaceCableChannelCorner(position, 180);
            if (i > 0) {
                Vector3 lastPos = path[i - 1];
                // Equal z means the leg runs along x; the corner copies the start's z, so the
                // first leg always takes this branch.
                if (position.z == lastPos.z) {
                    float xMiddle = (position.x + lastPos.x) / 2;
                    Vector3 middlePos = new Vector3(xMiddle, 0, position.z);
                    // The piece is centred between the two points and shortened by one unit, e.g.
                    // x from 0 to 4 gives centre 2 and length 3; the 90° turn lines its stretched
                    // local z up with world x.
                    float length = Mathf.Abs(position.x - lastPos.x) - 1f;
                    Vector3 scale = new Vector3(1, 1, length);
                    PlaceCableChannel(middlePos, scale, 90);
                } else {
                    float zMiddle = (position.z + lastPos.z) / 2;
                    Vector3 middlePos = new Vector3(position.x, 0, zMiddle);
                    float length = Mathf.Abs(position.z - lastPos.z) - 1f;
                    Vector3 scale = new Vector3(1, 1, length);
                    PlaceCableChannel(middlePos, scale, 0);
                }
            }
        }
    }

    //-------------------------------------------------
    private void PlaceCableChannelCorner(Vector3 position, float rotation) {
        // Prefabs are placed at floor level whatever the height of the path point.
        position.y = 0;
        Instantiate(Resources.Load("Cablechannel_corner_3lines"), position, Quaternion.Euler(0, rotation, 0));
    }

    //-------------------------------------------------
    private void PlaceCableChannel(Vector3 position, Vector3 scale, float rotation) {
        position.y = 0;
        GameObject cableChannel = (GameObject) Instantiate(Resources.Load("Cablechannel_straight_3lines"), position, Quaternion.Euler(0, rotation, 0));
        cableChannel.transform.localScale = scale;
    }

    //-------------------------------------------------
    public void ChangeColor(Color color) {
        whiteDiffuse.color = color;
        pulsate = false;
    }

    //-------------------------------------------------
    public void Pulse() {
        pulsate = true;
    }

}
