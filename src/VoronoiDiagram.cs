#region

using System.Collections.Generic;
using csDelaunay;
using UnityEngine;

#endregion

public class VoronoiDiagram : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Half-length along Z and half-width along X of the play field in world units.
    /// </summary>
    public const float MAX_ABS_Z = 25f;
    public const float MAX_ABS_X = 15f;

    #endregion

    #region Instance Fields

    private Rectf bounds; // play field bounds

    [SerializeField]
    private GameObject players;
    [SerializeField]
    private GameObject fenceSet; // container object for the fences (set active false)
    [SerializeField]
    private GameObject fencePrefab;
    private Material currentDrawMaterial;
    private Color currentFenceColor;
    [SerializeField]
    private Material drawMaterialLeft;
    [SerializeField]
    private Material drawMaterialRight;
    [SerializeField]
    private Material drawMaterialIlegal; // Used to indicate you cannot make a region here (player is in the corner)
    // This fence marks where the player is when being stuck, as when stuck the player will not create a region
    // Helpful to show that the region cannot be formed because the player is invalid
    private bool ilegalFence;

    [SerializeField]
    private PostRenderHandler postRenderHandler; // attached to the main camera, enable PostRender call when you want to Draw a mesh

    private MeshFilter meshFilter;
    private Mesh drawMesh;

    private List<Edge> edges; // List of surviving edges for the current diagram
    private int lastRedrawFrame; // helper to avoid recalculations if not necessary

    private Voronoi voronoi;
    private List<GameObject> fencesPool; // object pool for the fences

    [SerializeField]
    private Color fenceColor = Color.white;
    [SerializeField]
    private Color fenceColorLeft = Color.white;
    [SerializeField]
    private Color fenceColorRight = Color.white;
    [SerializeField]
    private Color fenceColorIlegal = Color.white;

    #endregion

    #region Unity Methods

    private void Awake()
    {
        // Diagram space covers 150 by 90 mesh units; ReadPosPlayers shifts world z by +50 and x by
        // +30 into it.
        bounds = new Rectf(0, 0, 150, 90);
        meshFilter = GetComponent<MeshFilter>();
        drawMesh = new Mesh();
        meshFilter.sharedMesh = drawMesh;

        CreateFencesPool();
    }

    private void Start()
    {
        if (postRenderHandler != null)
        {
            postRenderHandler.OnPostRenderCall += DrawVoronoiMesh;
        }
    }

    #endregion

    // Puplic place to call Redraw. The redraw will occur only once per frame even if you call it multiple times.
    #region Instance Methods

    public void Redraw()
    {
        // Time.frameCount guard: however many calls in a frame, the diagram is rebuilt once.
        if (Time.frameCount == lastRedrawFrame)
        {
            return;
        }
        lastRedrawFrame = Time.frameCount;

        List<Vector2f> points = ReadPosPlayers();
        voronoi = new Voronoi(points, bounds);
        edges = voronoi.Edges;

        DisplayVoronoiDiagram();
    }

    private List<Vector2f> ReadPosPlayers()
    {
        List<Vector2f> points = new List<Vector2f>();
        Kitten[] kittens = players.GetComponentsInChildren<Kitten>();

        foreach (Kitten kitten in kittens)
        {
            float posZ = kitten.transform.position.z;
            float posX = kitten.transform.position.x;

            // Site coordinates use z as first component and x as second, each offset to be
            // positive; TransformPosition reverses this.
            kitten.SiteCoord = new Vector2f(posZ + 50f, posX + 30f); // r + 50, c + 30
            points.Add(kitten.SiteCoord);

            // Distances to mirror lines at z=±50 and x=±30; a site is reflected across one when
            // the line is at least MAX_ABS away, e.g. posZ 10 gives d0 = -60 and adds a site at
            // z=-60, i.e. -10 in diagram space.
            float d0 = -50f - posZ;
            float d1 = 50f - posZ;
            float d2 = -30f - posX;
            float d3 = 30f - posX;
            // Mirrored sites shape regions toward the field edges; they have no player.
            if (Mathf.Abs(d0) >= MAX_ABS_Z)
            {
                points.Add(new Vector2f(d0 + 50f, posX + 30f));
            }
            if (Mathf.Abs(d1) >= MAX_ABS_Z)
            {
                points.Add(new Vector2f(d1 + 50f, posX + 30f));
            }
            if (Mathf.Abs(d2) >= MAX_ABS_X)
            {
                points.Add(new Vector2f(posZ + 50f, d2 + 30f));
            }
            if (Mathf.Abs(d3) >= MAX_ABS_X)
            {
                points.Add(new Vector2f(posZ + 50f, d3 + 30f));
            }
        }

        return points;
    }

    int CompMag(Vector3 a, Vector3 b)
    {
        float sqrMagA = a.sqrMagnitude;
        float sqrMagB = b.sqrMagnitude;
        return sqrMagA > sqrMagB ? 1 : (sqrMagA < sqrMagB ? -1 : 0);
    }

    private void DisplayVoronoiDiagram()
    {
        // Every pool fence is hidden and reset to the neutral colour before drawing the new edges.
        for (int i = fencesPool.Count - 1; i >= 0; i--)
        {
            fencesPool[i].SetActive(false);
            fencesPool[i].GetComponent<Tinter>().Tint(fenceColor);
        }

        foreach (Edge edge in edges)
        {
            // Edges fully outside the bounds have no clipped ends and get no fence.
            if (edge.ClippedEnds == null)
            {
                continue;
            }

            // Stores the fence on the edge, or null when DrawFence drops it, so TintFences can
            // find it.
            edge.fence = DrawFence(edge.ClippedEnds[LR.LEFT], edge.ClippedEnds[LR.RIGHT]);
        }
    }

    // converts 2d mesh pos into 3d plane pos
    private Vector3 TransformPosition(Vector2f pos2D)
    {
        Vector3 pos = new Vector3(pos2D.y, 0f, pos2D.x);
        pos.x -= 30f;
        pos.z -= 50f;
        // Fences and region mesh are drawn just above the ground.
        pos.y = 0.5f;
        return pos;
    }

    private void CreateFencesPool()
    {
        fencesPool = new List<GameObject>();
        int poolSize = 50;

        for (int i = 0; i < poolSize; i++)
        {
            GameObject fence = Instantiate(fencePrefab, Vector3.zero, Quaternion.identity);
            fence.transform.parent = fenceSet.transform;
            fence.SetActive(false);

            fencesPool.Add(fence);
        }
    }

    private GameObject GetFence()
    {
        // reuse a fence from the pool
        for (int i = 0; i < fencesPool.Count; i++)
        {
            if (!fencesPool[i].activeSelf)
            {
                return fencesPool[i];
            }
        }

        // grow the pool if none available
        GameObject fenceNew = Instantiate(fencePrefab, Vector3.zero, Quaternion.identity);
        fenceNew.transform.parent = fenceSet.transform;
        fenceNew.SetActive(false);

        fencesPool.Add(fenceNew);
        return fenceNew;
    }

    // Creates a fence from 2 positions in 2D mesh coordinates
    // Displays it as a line between two 2d mesh points
    private GameObject DrawFence(Vector2f p0, Vector2f p1)
    {
        Vector3 pos0 = TransformPosition(p0);
        Vector3 pos1 = TransformPosition(p1);

        // Drops fences lying along a side wall and any with an end more than 0.1 outside the
        // field.
        if (IsWallFence(pos0, pos1) || Mathf.Abs(pos0.x) > MAX_ABS_X + 0.1f || Mathf.Abs(pos0.z) > MAX_ABS_Z + 0.1f || Mathf.Abs(pos1.x) > MAX_ABS_X + 0.1f || Mathf.Abs(pos1.z) > MAX_ABS_Z + 0.1f) return null;

        GameObject line = GetFence();
        line.transform.position = (pos0 + pos1) / 2;
        // LookAt points forward along the edge; the 90° turn lines the local x-axis up with it so
        // x-scale becomes the length.
        line.transform.LookAt(pos0);
        //rotate to fit zx plane
        line.transform.Rotate(0, 90, 0);
        Vector3 newScale = line.transform.localScale;
        newScale.x = Vector3.Distance(pos0, pos1);
        line.transform.localScale = newScale;
        line.SetActive(true);

        return line;
    }

    private bool IsWallFence(Vector3 pos1, Vector3 pos2)
    {
        float posZ1 = Mathf.Abs(pos1.z);
        float posX1 = Mathf.Abs(pos1.x);

        float posZ2 = Mathf.Abs(pos2.z);
        float posX2 = Mathf.Abs(pos2.x);

        // Exact float equality: only edges with both ends at exactly the same wall value count as
        // wall edges.
        return posZ1 == MAX_ABS_Z && posZ2 == MAX_ABS_Z || posX1 == MAX_ABS_X && posX2 == MAX_ABS_X;
    }

    public void TintFences(Vector2f siteCoord, TeamSide side)
    {
        // Throws if siteCoord isn't a site of the current diagram, unlike DrawVoronoiRegion which
        // checks first.
        List<Edge> siteEdges = voronoi.SitesIndexedByLocation[siteCoord].Edges;
        // The stuck colour overrides team colour while ilegalFence is set.
        currentFenceColor = ilegalFence ? fenceColorIlegal : (side == TeamSide.Left ? fenceColorLeft : fenceColorRight);

        foreach (Edge edge in siteEdges)
        {
            if (edge.ClippedEnds == null) continue;

            if (edge.fence == null) continue;

            edge.fence.GetComponent<Tinter>().Tint(currentFenceColor);
        }
    }

    #endregion

    // Creating a polygon from the edges determined by csDelaunay's Voronoi
    #region Public Methods

    public void DrawVoronoiRegion(Vector2f siteCoord, TeamSide side)
    {
        List<Vector3> vertices = new List<Vector3>();

        if (!voronoi.SitesIndexedByLocation.ContainsKey(siteCoord))
        {
            return;
        }

        Site site = voronoi.SitesIndexedByLocation[siteCoord];

        // get all vertices of the poligon
        for (int i = 0; i < site.Edges.Count; i++)
        {
            Edge edge = site.Edges[i];

            if (edge.ClippedEnds == null) continue;

            Vector3 pos0 = TransformPosition(edge.ClippedEnds[LR.LEFT]);
            Vector3 pos1 = TransformPosition(edge.ClippedEnds[LR.RIGHT]);
            vertices.Add(pos0);
            vertices.Add(pos1);
        }

        // Shared edges list each corner twice, so sorting by angle around the site puts the
        // duplicates side by side for removal.
        vertices.Sort((a, b) => CompareVerticesClockWise(a, b, TransformPosition(siteCoord)));

        //Remove vertices that are too near together (there are at least 2 duplicate vertices in the list)
        for (int i = vertices.Count - 1; i >= 1; i--)
        {
            // Points under 0.1 apart (squared 0.01) are treated as the same corner.
            if ((vertices[i] - vertices[i - 1]).sqrMagnitude < 0.01f)
            {
                vertices.RemoveAt(i);
            }
        }

        currentDrawMaterial = ilegalFence ? drawMaterialIlegal : (side == TeamSide.Left ? drawMaterialLeft : drawMaterialRight);

        CreateMeshForVoronoiRegion(vertices.ToArray());
        // The mesh only appears while the camera's post-render handler is told to call
        // DrawVoronoiMesh.
        postRenderHandler.mustCallPostRender = true;
    }

    public void IlegalFence(bool state)
    {
        ilegalFence = state;
    }

    public void StopDrawingVoronoiRegion()
    {
        postRenderHandler.mustCallPostRender = false;
    }

    private void CreateMeshForVoronoiRegion(Vector3[] vertices)
    {
        drawMesh.Clear();

        // Vertices are in world space; DrawVoronoiMesh draws with identity transform.
        drawMesh.vertices = vertices;

        //uses my Triangulator class to triangulate a list a of vertices
        Vector2[] vertices2D = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Triangulated on the XZ plane since the region is flat.
            vertices2D[i] = new Vector2(vertices[i].x, vertices[i].z);
        }

        int[] tris = Triangulator.Triangulate(vertices2D);
        drawMesh.triangles = tris;

        Vector3[] normals = new Vector3[vertices.Length];
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = Vector3.up;
        }

        drawMesh.normals = normals;

        Vector2[] uvMapping = new Vector2[vertices.Length];
        for (int i = 0; i < uvMapping.Length; i++)
        {
            // UVs come from world z and x, so textures tile in world units across regions.
            uvMapping[i] = new Vector2(vertices[i].z, vertices[i].x);
        }

        drawMesh.uv = uvMapping;
    }

    private void DrawVoronoiMesh()
    {
        currentDrawMaterial.SetPass(0);
        Graphics.DrawMeshNow(drawMesh, Vector3.zero, Quaternion.identity);
    }

    //Compare vertices in a clockwise order - to be used with Colleciton.Sort
    private int CompareVerticesClockWise(Vector3 v1, Vector3 v2, Vector3 center)
    {
        if (v1 == v2)
        {
            return 0; // vertices are equal
        }

        // Angle in the XZ plane around the site; larger angles sort first, giving descending angle
        // (clockwise seen from above).
        float a1 = Mathf.Atan2(v1.z - center.z, v1.x - center.x);
        float a2 = Mathf.Atan2(v2.z - center.z, v2.x - center.x);

        if (a1 < a2)
        {
            return 1;  // vertex 1 comes after vertex 2 in clockwise order

        }

        if (a1 > a2)
        {
            return -1; // vertex 1 comes before vertex 2 in clockwise order
        }

        // Equal angles fall back to distance from the world origin, not from the centre.
        return v1.sqrMagnitude.CompareTo(v2.sqrMagnitude); // order vertices at the same angle by their magnitude
    }
    #endregion
}
