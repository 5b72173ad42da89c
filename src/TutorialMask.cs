/*
 * Dims the screen with a full-screen quad whose UVs are shifted and scaled so the mask texture's
 * 0..1 range lands on a chosen rectangle of screen pixels. A click panel is lined up with the same
 * rectangle. The mesh is built on the first Show, and later calls only recompute the rectangle
 * size, the UVs and the click area. Init must set the parent before that first Show, since the
 * object is re-parented to it then.
 */
using UnityEngine;

public class TutorialMask:MonoBehaviour
{
    public MeshFilter _meshFilter;
    public RectTransform _maskPanel;
    private float _width;
    private float _height;

    /// <summary>
    /// Base size of the rectangle in pixels; Show multiplies it by the scale factors.
    /// </summary>
    private float _maskWidth = 64f;
    private float _maskHeight = 64f;

    public Vector3[] verts;
    public Vector2[] uvs;
    public int[] tris;

    public float _scaleWidth = 1f;
    public float _scaleHeight = 1f;

    private Transform _parent;
    private Vector2 _maskPosition;
    private bool isCreate = false;
    public PanelExtention _clickPanel;

    void Start()
    {
        _maskPanel.sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    public void Init(Transform parent)
    {
        this._parent = parent;
    }

    /// <summary>
    /// On the first call the object is detached, given unit scale, then re-attached while keeping
    /// its world transform, so its world scale stays 1 under any parent scale.
    /// </summary>
    public void Show(float scaleWidth, float scaleHeight, Vector2 maskPosition)
    {
        gameObject.SetActive(true);
        _scaleWidth = scaleWidth;
        _scaleHeight = scaleHeight;
        if (isCreate == false)
        {
            CreateMesh();
            gameObject.transform.SetParent(null, false);
            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            gameObject.transform.SetParent(_parent, true);
            Mesh m = new Mesh();
            _meshFilter.mesh = m;
            m.vertices = verts;
            m.triangles = tris;
            m.uv = uvs;
            isCreate = true;

        }
        else
        {
            // On the first call CreateMesh computes these; later calls recompute them here from
            // the new scales.
            _width = _maskWidth * _scaleWidth;
            _height = _maskHeight * _scaleHeight;
        }

        UpdateUVs(maskPosition);

        UpdateMesh();

        // The click panel gets the same centre and size as the UV rectangle, and is moved last
        // among its siblings.
        _clickPanel.InitClickRect(maskPosition, _width, _height);

        _maskPosition = maskPosition;
        _clickPanel.transform.SetAsLastSibling();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void CreateClickPanel()
    {
        GameObject data = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/maskPanel_mask"));
        data.transform.SetParent(transform.parent);
        _clickPanel = data.GetComponent<PanelExtention>();

    }

    void CreateMesh()
    {
        _width = _scaleWidth * _maskWidth;
        _height = _scaleHeight * _maskHeight;

        // ViewportToWorldPoint takes z as distance from the camera. The negated camera z puts the
        // quad on world z 0 for a UI camera facing along +z.
        float z = -PVECameraController.Instance.UICamera.transform.position.z;

        // Viewport corners in the order top-left, top-right, bottom-right, bottom-left. The
        // triangles 0,1,2 and 0,2,3 split the quad along the diagonal from top-left to
        // bottom-right.
        Vector3[] temp = { new Vector3(0, 1, z), new Vector3(1, 1, z), new Vector3(1, 0, z), new Vector3(0, 0, z) };
        verts = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {
            Vector3 vec = PVECameraController.Instance.UICamera.ViewportToWorldPoint(temp[i]);
            verts[i] = vec;
        }

        float aspect = (float)Screen.width / (float)Screen.height;
        float uWidth = (Screen.width) / _width;
        float uHeight = (Screen.height) / _width;

        uvs = new Vector2[4];
        // For a square rectangle, this initial centre puts the rectangle's bottom-left corner at
        // the screen origin.
        UpdateUVs(new Vector2(_width / 2f, _width / 2f));

        tris = new int[] { 0, 1, 2, 0, 2, 3 };

    }

    void UpdateMesh()
    {
        // Pushes the current vertices, triangles and UVs to the mesh; nothing is updated when no
        // MeshFilter is set.
        if (_meshFilter != null)
        {
            _meshFilter.mesh.vertices = verts;
            _meshFilter.mesh.triangles = tris;
            _meshFilter.mesh.uv = uvs;
            _meshFilter.mesh.RecalculateNormals();
        }
    }

    /// <summary>
    /// Maps screen pixels to UVs so the _width by _height rectangle centred on center spans 0..1.
    /// With 64 by 64, center (400, 300) and an 800 by 600 screen, left_bottom is (368, 268). U then
    /// runs from -5.75 to 6.75 and V from -4.1875 to 5.1875.
    /// </summary>
    void UpdateUVs(Vector2 center)
    {
        Vector2 left_bottom = new Vector2(center.x - (_width / 2), center.y - (_height / 2));

        float minU = (0 - left_bottom.x) / _width;
        float minV = (0 - left_bottom.y) / _height;
        float maxV = (Screen.height - left_bottom.y) / _height;
        float maxU = (Screen.width - left_bottom.x) / _width;

        // The UV order matches the vertex order: top-left, top-right, bottom-right, bottom-left.
        uvs[0] = new Vector2(minU, maxV);
        uvs[1] = new Vector2(maxU, maxV);
        uvs[2] = new Vector2(maxU, minV);
        uvs[3] = new Vector2(minU, minV);
    }

}
