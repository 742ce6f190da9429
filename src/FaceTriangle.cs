/*
 * An angle-keeping bend spring over a triangle of vertices and edges. It records the three
 * interior angles from the edge lengths at construction. On AddBendForce it pushes along each
 * angle's opposite edge in proportion to how far that angle has drifted from its rest value.
 */
using UnityEngine;

public class FaceTriangle
{
    private float a0;
    private float b0;
    private float c0;

    private FaceVertex v1;
    private FaceVertex v2;
    private FaceVertex v3;

    private FaceEdge e1;
    private FaceEdge e2;
    private FaceEdge e3;

    private float _kr;

    public FaceTriangle(FaceVertex _v1, FaceVertex _v2, FaceVertex _v3, FaceEdge _e1, FaceEdge _e2, FaceEdge _e3)
    {
        v1 = _v1;
        v2 = _v2;
        v3 = _v3;
        e1 = _e1;
        e2 = _e2;
        e3 = _e3;

        a0 = getAlpha();
        b0 = getBeta();
        c0 = getGamma();
    }

    /// <summary>
    /// Law of cosines: sides 3 and 4 with opposite side 5 give a quotient of 0 and an angle of π/2.
    /// Degenerate lengths that push the quotient outside [-1, 1] make Acos return NaN.
    /// </summary>
    public float getAngle(float adj1, float adj2, float opp)
    {
        float quot = (Mathf.Pow(adj1, 2) + Mathf.Pow(adj2, 2) - Mathf.Pow(opp, 2));
        quot /= (2 * adj1 * adj2);

        return Mathf.Acos(quot);
    }

    /// <summary>
    /// The angles come from each edge's L. L only changes when AddStretchForce runs, so they
    /// reflect the lengths from the last stretch update.
    /// </summary>
    public float getAlpha()
    {
        return getAngle(e1.L, e3.L, e2.L);
    }

    public float getBeta()
    {
        return getAngle(e1.L, e2.L, e3.L);
    }

    public float getGamma()
    {
        return getAngle(e2.L, e3.L, e1.L);
    }

    public void AddBendForce(float kr)
    {
        CalculateAndApplyBendForce(kr, v1, e2, getAlpha(), a0);
        CalculateAndApplyBendForce(kr, v2, e3, getBeta(), b0);
        CalculateAndApplyBendForce(kr, v3, e1, getGamma(), c0);
    }

    /// <summary>
    /// The force lies along the opposite edge's direction and is applied equal and opposite to that
    /// edge's two endpoints, scaled by kr and the angle drift.
    /// </summary>
    private void CalculateAndApplyBendForce(float kr, FaceVertex v, FaceEdge e, float ang, float ang0)
    {
        Vector3 f = e.getNormal() * -kr * (ang - ang0);
        e.AddBendForce(f, (-1) * f);
    }
}
