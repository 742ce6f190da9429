/*
 * A spring between two welded vertices of the face. It stores its rest length at construction. It
 * measures how much that length varies across the blend-shape poses, and FaceMesh turns this into
 * the edge's stiffness. Each physics step, AddStretchForce pushes both endpoints toward the rest
 * length with equal and opposite forces.
 */
using UnityEngine;

public class FaceEdge
{
    static float ks_base = 0.4f;
    static float ks_max = 0.7f;
    private int v1_id;
    private int v2_id;
    private FaceVertex v1;
    private FaceVertex v2;
    private float l0;
    private float l;

    private float _ks;

    private float minL;

    private float maxL;
    private float r;

    public FaceEdge(FaceVertex _v1, int _v1_id, FaceVertex _v2, int _v2_id)
    {
        v1 = _v1;
        v2 = _v2;

        v1_id = _v1_id;
        v2_id = _v2_id;

        l0 = (v1.x - v2.x).magnitude; //Calculate initial length
        l = l0; //Initialize length
    }

    public FaceVertex V1
    {
        get
        {
            return v1;
        }
    }

    public FaceVertex V2
    {
        get
        {
            return v2;
        }
    }
    public float L
    {
        get
        {
            return l;
        }
    }
    
    public float KS
    {
        get
        {
            return _ks;
        }
    }

    public float R
    {
        get
        {
            return r;
        }
    }

    /// <summary>
    /// Starts min and max at the rest length and widens them with the edge length in each
    /// blend-shape pose. For example, rest 0.1 with pose lengths 0.08 and 0.13 gives R = 0.05 and
    /// returns 0.5. FaceMesh reads R, not the return value.
    /// </summary>
    public float getR()
    {
        minL = l0;
        maxL = l0;

        for (int i = 0; i < v1.blendShape.Length; i++)
        {
            //Calculate the new change in position
            float bL = (v1.GetBlendshapePos(i) - v2.GetBlendshapePos(i)).magnitude;

            if (bL < minL)
            {
                minL = bL;
            }
            if (bL > maxL)
            {
                maxL = bL;
            }
        }

        r = maxL - minL;
        return r / l0;
    }

    /// <summary>
    /// Maps alpha linearly onto 0.4 to 0.7. FaceMesh passes 1 - R/maxR, so the most variable edge
    /// gets 0.4 and an edge that never changes length gets 0.7.
    /// </summary>
    public void SetKS(float alpha)
    {
		_ks = ks_base + alpha * (ks_max - ks_base);
    }

    public float getLength()
    {
        return (v1.x - v2.x).magnitude;
    }

    public Vector3 getNormal()
    {
        return (v1.x - v2.x).normalized;
    }

    public void AddBendForce(Vector3 f1, Vector3 f2)
    {
        v1.AddForce(f1);
        v2.AddForce(f2);
    }

    public bool VertexInEdge(FaceVertex v)
    {
        return (v1 == v || v2 == v);
    }

	/// <summary>
	/// Hooke's law along the edge. Stretched 0.01 past rest with ks 0.5, f is -0.005, which pulls
	/// v1 toward v2 and v2 toward v1. The line also refreshes l, which L and FaceTriangle's angles
	/// read.
	/// </summary>
	public void AddStretchForce()
	{
		Vector3 d = v1.x - v2.x;
		l = d.magnitude;
		float f = -_ks * (l - l0);
		d.Normalize();
		v1.AddForce (f * d);
		v2.AddForce (-f * d);
	}
}
