/*
 * Runs a mass-spring simulation on a Unity mesh so that blend-shape weights move its vertices.
 * Awake builds the emotion tables and welds coincident render vertices into FaceVertex groups. It
 * then loads each blend shape's per-vertex deltas, builds three FaceEdge springs per triangle, and
 * derives vertex and edge stiffness from how far the blend shapes move them. Each FixedUpdate adds
 * the ambient weights to the decaying per-unit animators and sums weight, rest, stretch and
 * damping forces. It then integrates positions and writes them back to every welded render vertex.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaceMesh : MonoBehaviour
{
	static float H = 0.01f;
	public UIManager ui;
    public MeshFilter mesh;

    private FaceVertex[] v;
    private FaceEdge[] e;

    private Mesh faceMesh;
    private Vector3[] verts;
    private int[] vGrouping;

    Vector3 closest;
    /// <summary>
    /// Final per-blend-shape weights, rebuilt every FixedUpdate as the ambient weight plus the
    /// animator intensity.
    /// </summary>
    private float[] w;
    private EmotionAnimator[] immediateW;

    private float[] ambientW;

    /// <summary>
    /// Entry i holds the action-unit number that blend shape i stands for. GetAULocal searches it
    /// linearly, so on duplicates the first match wins, and units absent from it are ignored.
    /// </summary>
    public int[] AUMap;

    private float decay = 0.005f;

    private Dictionary<string, int> idMap;
    private Dictionary<string, float[,]> emotionMap;

    public float[] W
    {
        get { return w; }
    }

    public FaceVertex GetNearestVertex(Vector3 mPos)
    {
        // Scans the render vertices, not the welded groups, and returns the nearest one's welded
        // group, or null unless some vertex lies within 0.04 of the point.
        float min = (verts[0] - mPos).magnitude;
        // verts is rewritten every FixedUpdate, so this search measures against the current
        // deformed positions, not the rest pose.
        int min_id = 0;
        for (int v = 1; v < verts.Length; v++)
        {
            float nE = (verts[v] - mPos).magnitude;
            if (nE < min)
            {
                min = nE;
                min_id = v;
            }
        }

        if (min < 0.04f)
        {
            return (v[vIndex(min_id)]);
        }

        return (null);
    }

    public Dictionary<string, float[,]> EmotionMap
    {
        get
        {
            return emotionMap;
        }
    }

    void Awake()
    {
        emotionMap = new Dictionary<string, float[,]>();
        idMap = new Dictionary<string, int>();
        // Each row is {action unit, probability of firing}, read by EmotionInterface through the
        // string key.
        emotionMap["Happy"] = new float[,] { { 12, 1.0f }, { 25, 1.0f }, { 6, .51f } };
        emotionMap["Sad"] = new float[,] { { 4, 1.0f }, { 15, 1.0f }, { 1, .6f }, { 6, .5f }, { 11, .26f }, { 17, .67f } };
        emotionMap["Fearful"] = new float[,] { { 1, 1.0f }, { 4, 1.0f }, { 20, 1.0f }, { 25, 1.0f }, { 2, .57f }, { 5, .63f }, { 26, .33f } };
        emotionMap["Angry"] = new float[,] { { 4, 1.0f }, { 7, 1.0f }, { 24, 1.0f }, { 10, .26f }, { 17, .52f }, { 23, .29f } };
        emotionMap["Surprised"] = new float[,] { { 1, 1.0f }, { 2, 1.0f }, { 25, 1.0f }, { 26, 1.0f }, { 5, .66f } };
        emotionMap["Disgusted"] = new float[,] { { 9, 1.0f }, { 10, 1.0f }, { 17, 1.0f }, { 4, .31f }, { 24, .26f } };
        emotionMap["Appalled"] = new float[,] { { 4, 1.0f }, { 10, 1.0f }, { 6, .25f }, { 9, .56f }, { 17, .67f }, { 24, .36f } };
        emotionMap["Hatred"] = new float[,] { { 4, 1.0f }, { 10, 1.0f }, { 7, .57f }, { 9, .27f }, { 17, .63f }, { 24, .37f } };
        emotionMap["Awed"] = new float[,] { { 1, 1.0f }, { 2, 1.0f }, { 5, 1.0f }, { 25, 1.0f }, { 4,.21f }, { 20, .62f }, { 26, .56f } };

        int count = 0;
        foreach (string key in emotionMap.Keys)
        {
            idMap[key] = count;
            count += 1;
        }


        faceMesh = mesh.mesh; //Create face mesh from mesh filter 
        verts = faceMesh.vertices; //Gather vertices 
        int vCount = verts.Length; //Get Vertice Count

        int blendCount = faceMesh.blendShapeCount;

        // Vertex i joins the group of the first earlier vertex within 0.0001 of it; otherwise it
        // opens a new group. If vertices 0 and 5 share a position, both get group 0. Groups are
        // numbered in order of first appearance.
        int numGroup = 0;
        vGrouping = new int[vCount];
        for (int i = 0; i < vCount; i++)
        {
            bool grouping = false;
            for (int j = 0; j < i; j++)
            {
                if ((verts[i] - verts[j]).magnitude < 0.0001)
                {
                    grouping = true;
                    vGrouping[i] = vGrouping[j];
                    break;
                }
            }
            if (!grouping)
            {
                vGrouping[i] = numGroup;
                numGroup++;
            }
        }


        // Sized to the triangle index count, which is three edges per triangle. A side shared by
        // two triangles gets a separate spring from each.
        v = new FaceVertex[numGroup]; //Prepare vertex array
        e = new FaceEdge[faceMesh.triangles.Length]; //Prepare edge array

        for (int i = 0; i < numGroup; i++)
        {
            // This constructor leaves the vertex unloaded. Initialize then takes the first render
            // vertex's position, and later welded vertices only add their indices.
            v[i] = new FaceVertex(blendCount);
        }
        for (int i = 0; i < vCount; i++)
        {
            //Initialize our vertices
            v[vIndex(i)].Initialize(verts[i]);
            v[vIndex(i)].weldedVerts.Add(i);
        }

        //Prepare blend shape delta arrays
        Vector3[] deltaVertices = new Vector3[verts.Length];
        Vector3[] deltaNormals = new Vector3[verts.Length];
        Vector3[] deltaTangents = new Vector3[verts.Length];

        initWeights(faceMesh.blendShapeCount); //Initialize Weights

        List<string> dropdownOptions = new List<string>();


        for (int i = 0; i < faceMesh.blendShapeCount; i++)
        {
            //Initialize all types of blend shapes
            int noFrames = faceMesh.GetBlendShapeFrameCount(i);
            faceMesh.GetBlendShapeFrameVertices(i, 0, deltaVertices, deltaNormals, deltaTangents);

            dropdownOptions.Add(faceMesh.GetBlendShapeName(i));

            //Save the delta arrays to the face mesh
            for (int j = 0; j < deltaVertices.Length; j++)
            {
                // Every render vertex in a group writes the same slot, so the last one's delta
                // stays. AddBlendShape also widens the vertex's allowed box.
                v[vIndex(j)].AddBlendShape(i, deltaVertices[j]);
            }

        }

        // Names go in blend-shape index order, so a dropdown index matches a weight index.
        ui.AddDropdownOptions(dropdownOptions);



        for (int i = 0; i < faceMesh.triangles.Length / 3; i++)
        {
            int eIndex = 3 * i;

            //Loop through all edges and initialize
            int v1_id = vIndex(faceMesh.triangles[eIndex]);
            int v2_id = vIndex(faceMesh.triangles[eIndex + 1]);
            int v3_id = vIndex(faceMesh.triangles[eIndex + 2]);

            e[eIndex] = new FaceEdge(v[v1_id], v1_id, v[v2_id], v2_id);
            e[eIndex + 1] = new FaceEdge(v[v2_id], v2_id, v[v3_id], v3_id);
            e[eIndex + 2] = new FaceEdge(v[v3_id], v3_id, v[v1_id], v1_id);
        }


        //LOOP THROUGH ALL VERTICES AND GET MAX R
        float maxVertexR = v[0].GetR();
        for (int i = 1; i < v.Length; i++)
        {
            //Calculate Response Ratio
            v[i].GetR();

            if (v[i].R > maxVertexR)
            {
                maxVertexR = v[i].R;
            }
        }

        for (int i = 0; i < v.Length; i++)
        {
            //Set the KP for each vertex
            v[i].SetKP(1f - v[i].R / maxVertexR);
        }

        // The same scan for edges. It compares the stored R range, not getR's normalized return.
        float maxEdgeR = e[0].getR();
        for (int i = 1; i < e.Length; i++)
        {
            //Calculate Response Ratio
            e[i].getR();

            if (e[i].R > maxEdgeR)
            {
                maxEdgeR = e[i].R;
            }
        }

        for (int i = 0; i < e.Length; i++)
        {
            //Set the KS for each edge
            e[i].SetKS(1f - e[i].R / maxEdgeR);
        }
    }

	public int vIndex(int vertId)
	{
		return vGrouping[vertId];
	}

    /// <summary>
    /// Order matters here. Animators advance before the weights are summed, and forces are zeroed
    /// before any are added. Every edge's stretch force must land before any vertex integrates,
    /// because each edge pushes two vertices.
    /// </summary>
    void FixedUpdate()
    {
        //Update our weights
        for (int i = 0; i < immediateW.Length; i++)
        {
            immediateW[i].Update();
        }
        for(int i = 0; i < w.Length; i++)
        {
            w[i] = ambientW[i] + immediateW[i].Intensity;
        }

        //Update vertex forces
        for (int i = 0; i < v.Length; i++)
        {
            //Reset all forces on the vertex
            v[i].ResetForces();

            //Add blend shape forces on vertices (lip direction)
            v[i].AddWeightForce(w);

            //Add rest force
            v[i].AddRestForce();
        }

        //Update edge forces
        for (int i = 0; i < e.Length; i++)
        {
            //Add stretch force
            e[i].AddStretchForce();
        }

        //Update our physical models
        for (int i = 0; i < v.Length; i++)
        {
            //Add Damping
            v[i].AddDamping(ui.Alpha, ui.Beta, ui.Beta);

            //Update
            v[i].UpdatePosition(Time.deltaTime * ui.H);

            // Copying the group position to every render vertex in the group keeps UV and normal
            // seams closed.
            for (int j = 0; j < v[i].weldedVerts.Count; j++) //Weld all vertices back together
            {
                verts[v[i].weldedVerts[j]] = v[i].x;
            }
        }

        //SAVE THE NEW VERTICES BACK TO THE MESH
        faceMesh.vertices = verts;
        // Bounds are recalculated because vertices moved, which keeps culling from using the
        // rest-pose bounds.
        faceMesh.RecalculateBounds();
    }

    /// <summary>
    /// Projects the vertex onto the edge in the XY plane only, clamped so that 0 is V1 and 1 is V2.
    /// With V1 (0,0), V2 (2,0) and point (1,5), t = 2/4 = 0.5.
    /// </summary>
    float GetClosestPoint(FaceVertex v, FaceEdge e)
    {
        float t = ((v.x.x - e.V1.x.x) * (e.V2.x.x - e.V1.x.x) + (v.x.y - e.V1.x.y) * (e.V2.x.y - e.V1.x.y)) /
                (Mathf.Pow(e.V2.x.x - e.V1.x.x, 2) + Mathf.Pow(e.V2.x.y - e.V1.x.y, 2));
        t = Mathf.Clamp(t, 0, 1);

        return t;
    }

    /// <summary>
    /// All three arrays share the blend-shape count as their length. Awake calls this before any
    /// FixedUpdate reads them.
    /// </summary>
    public void initWeights(int size)
    {
        w = new float[size];
        immediateW = new EmotionAnimator[size];
        for(int i = 0; i < size; i++)
        {
            immediateW[i] = new EmotionAnimator();

        }
        ambientW = new float[size];
    }

    //For Debugging
    public void ResetWeights()
    {
        for (int i = 0; i < w.Length; i++)
        {
            w[i] = 0.0f;
            ambientW[i] = 0.0f;
            immediateW[i].Reset();
        }
    }
    //For Debugging
    public void RandomizeWeights()
    {
        for (int i = 0; i < w.Length; i++)
        {
            ambientW[i] = Random.Range(0.0f, 1.0f);
        }
    }

    public int GetAULocal(int AU)
    {
        for (int i = 0; i < AUMap.Length; i++)
        {
            if (AUMap[i] == AU)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Set restarts the unit's envelope at intensity 1 with a fresh hold. Calling it again on a
    /// unit that is already playing extends it.
    /// </summary>
    public void SetImmediateAU(int AU, float value)
    {
        int AULocal = GetAULocal(AU);
        if (AULocal > -1)
        {
            immediateW[AULocal].Set();
        }
    }

    public void UpdateAmbientEmotion()
    {

    }

    public void SetAmbientAU(int AU, float value)
    {
        int AULocal = GetAULocal(AU);
        if (AULocal > -1)
        {
            // Each addition is clamped, but the running sum is not: three calls at 0.8 store 2.4.
            ambientW[AULocal] += Mathf.Clamp(value, 0, 1);
        }
    }
}
