/*
 * Builds one quad that covers the main camera's view, and lets a left click move a mask_width by
 * mask_height pixel window of texture coordinates to the click point. Start has createMesh fill
 * verts, uvs and tris, then adds a MeshFilter with a new mesh built from them. Update rewrites uvs
 * through updateUVs, and updateMesh copies all three arrays into that MeshFilter's mesh.
 */
using UnityEngine;

public class ClampMask : MonoBehaviour
{

    public Vector3[] verts;           //组成此GameObject模型的所有顶点
    public Vector2[] uvs;             //纹理对应的位置
    public int[] tris;  //顶点顺序

    private float mask_width = 64;
    private float mask_height = 64;


    void Start()
    {
        createMesh();

        Mesh mesh = new Mesh();
        gameObject.AddComponent<MeshFilter>().mesh = mesh; //模型

        mesh.vertices = verts;

        mesh.triangles = tris;

        mesh.uv = uvs;

        mesh.RecalculateNormals();
    }

    void createMesh(){
        Camera uiLayerCamera = GameObject.Find("uiCamera").GetComponent<Camera>();
        // The camera's z is negated, so a camera at z = -10 puts the corners 10 units in front of
        // it, on the z = 0 plane when it faces +z unrotated.
        float camera_distance = -Camera.main.transform.position.z;   // Distance between camera and plane.

        Vector3[] corners = new Vector3[]{
           new Vector3(0, 1, camera_distance),  // Top left corner.
           new Vector3(1, 1, camera_distance),   // Top right corner.
           new Vector3(1, 0, camera_distance),  // Bottom right corner.
           new Vector3(0, 0, camera_distance)   // Bottom left corner.
       };

        verts = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {
            Vector3 world_pos = uiLayerCamera.ScreenToViewportPoint(corners[i]);
            // Viewport corners 0..1 map to the edges of the main camera's view at that depth, so
            // the quad fills the screen.
            world_pos = Camera.main.ViewportToWorldPoint(corners[i]);
            verts[i] = world_pos;
        }

		uvs = new Vector2[4];
		updateUVs(new Vector2(mask_width / 2.0f, mask_height / 2.0f));

        tris = new int[] {
            0, 1, 2,
            0, 2, 3,
        };
    }

    void updateMesh()
    {
        MeshFilter mf = GetComponent<MeshFilter>();

        if (mf != null)
        {
            mf.mesh.vertices = verts;
            mf.mesh.triangles = tris;
            mf.mesh.uv = uvs;
            mf.mesh.RecalculateNormals();
        }
    }

    /// <summary>
    /// UV 0..1 spans the mask-sized pixel box around center. On a 1280x720 screen with center
    /// (640,360), the corner is (608,328), which gives u from -9.5 to 10.5 and v from -5.125 to
    /// 6.125.
    /// </summary>
    void updateUVs(Vector2 center)
    {
        Vector2 upper_left = new Vector2(center.x - mask_width / 2, center.y - mask_height / 2);
        float x_left = (0.0f - upper_left.x) / mask_width;
        float y_bottom = (0.0f - upper_left.y) / mask_height;
        float y_top = ((float)Screen.height - upper_left.y) / mask_height;
        float x_right = ((float)Screen.width - upper_left.x) / mask_width;


        uvs[0] = new Vector2(x_left, y_top);
        uvs[1] = new Vector2(x_right, y_top);
        uvs[2] = new Vector2(x_right, y_bottom);
        uvs[3] = new Vector2(x_left, y_bottom);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("Click @ " + Input.mousePosition);
            updateUVs(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            updateMesh();
        }
    }
}
