/*
 * One welded point mass of the face. It holds its rest and current position, velocity, accumulated
 * force, per-blend-shape offsets, and an axis-aligned box spanning the rest position and every
 * blend-shape pose. Forces are zeroed, then weight, rest, edge and damping terms are added.
 * UpdatePosition integrates them and clamps the result into the box widened by eps. KP scales both
 * the rest pull and the damping.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaceVertex
{
    static float kp_base = 0.6f;
    static float kp_max = 0.9f;
    static float eps = 0.01f;

    // Defining position at rest
    public Vector3 x0;

    //Defining current position
    public Vector3 x;

    //Defining velocity
    public Vector3 v0;
    public Vector3 v;

    public Vector3 f;

    public float mass = 1.0f;

    public Vector3[] blendShape;

    public List<int> weldedVerts;

    private bool loaded;

    private float _kp;

    public float[] minR;
    public float[] maxR;

    private float r;

    public FaceVertex(Vector3 _x0, int blendCount)
    {
        x0 = _x0;
        blendShape = new Vector3[blendCount];
        weldedVerts = new List<int>();
        ResetAll();

        loaded = true;
    }

    /// <summary>
    /// Initialize must run before AddBlendShape, because minR and maxR stay null until ResetAll.
    /// </summary>
    public FaceVertex(int blendCount)
    {
        blendShape = new Vector3[blendCount];
        weldedVerts = new List<int>();
    }

    public float KP
    {
        get
        {
            return _kp;
        }
    }

    public float R
    {
        get
        {
            return r;
        }
    }

    public Vector3 GetBlendshapePos(int id)
    {
        return x0 + blendShape[id];
    }

    /// <summary>
    /// Only the first call takes effect, which is how welded duplicates keep the first position.
    /// </summary>
    public void Initialize(Vector3 _x0)
    {
        if (!loaded)
        {
            x0 = _x0;

            ResetAll();

            loaded = true;
        }
    }

    public void ResetAll()
    {
        x = x0;
        v = Vector3.zero;
        f = Vector3.zero;

        // init at resting position
        minR = new float[] { x0.x, x0.y, x0.z };
        maxR = new float[] { x0.x, x0.y, x0.z };
    }

    public void ResetForces()
    {
        f = Vector3.zero;
    }

    /// <summary>
    /// Widens the box axis by axis. Rest x 1.0 with delta x -0.2 sets minR[0] to 0.8 and leaves
    /// maxR[0] at 1.0.
    /// </summary>
    public void AddBlendShape(int id, Vector3 deltax)
    {
        //Set the offset in the blend shape array
        blendShape[id] = deltax;

        if(x0.x + deltax.x < minR[0])
        {
            minR[0] = x0.x + deltax.x;
        }
        if (x0.y + deltax.y < minR[1])
        {
            minR[1] = x0.y + deltax.y;
        }
        if (x0.z + deltax.z < minR[2])
        {
            minR[2] = x0.z + deltax.z;
        }


        if (x0.x + deltax.x > maxR[0])
        {
            maxR[0] = x0.x + deltax.x;
        }
        if (x0.y + deltax.y > maxR[1])
        {
            maxR[1] = x0.y + deltax.y;
        }
        if (x0.z + deltax.z > maxR[2])
        {
            maxR[2] = x0.z + deltax.z;
        }
    }

    public void SetKP(float alpha)
    {
		_kp = kp_base + alpha * (kp_max - kp_base);
    }

    public void AddForce(Vector3 force)
    {
        f += force;
    }

    public void AddDamping(float alpha, float beta, float gamma)
    {
        // With mass 1, alpha and beta 0.1 and kp 0.6, this is -0.22, so the force opposes
        // velocity.
        float Damping = -(mass*alpha + beta*_kp + gamma*_kp);    //increasing gamma will decrease jitter and vice versa. beta can be held constant

        AddForce(v*Damping);
    }

    /// <summary>
    /// w must be no longer than blendShape, or the index throws.
    /// </summary>
    public void AddWeightForce(float[] w)
    {
        for (int i = 0; i < w.Length; i++)
        {
            f += w[i] * blendShape[i];
        }
    }

	/// <summary>
	/// Normalizing and then rescaling by the magnitude gives back d, so the force is kp × (x0 - x).
	/// At rest, Unity's Normalize yields zero.
	/// </summary>
	public void AddRestForce()
	{
		Vector3 d = x0 - x;
		float dMag = d.magnitude;
		d.Normalize ();
		AddForce ( d * dMag * _kp );
	}

    /// <summary>
    /// Velocity updates first and the position uses the new velocity. The clamp limits only the
    /// position; velocity is left as it is.
    /// </summary>
    public void UpdatePosition(float h)
    {
        v = v + h * mass * f;
        Vector3 p = x + h * v;

        x = new Vector3(Mathf.Clamp(p.x, minR[0] - eps, maxR[0] + eps), Mathf.Clamp(p.y, minR[1] - eps, maxR[1] + eps), Mathf.Clamp(p.z, minR[2] - eps, maxR[2] + eps));
    }

    /// <summary>
    /// The squared distance from rest to the farther box corner. With rest at the origin, max
    /// (0.1,0,0) and min (0,-0.2,0), R = max(0.01, 0.04) = 0.04.
    /// </summary>
    public float GetR()
    {
        r = Mathf.Max(
            Mathf.Pow(maxR[0] - x0.x, 2f) + Mathf.Pow(maxR[1] - x0.y, 2f) + Mathf.Pow(maxR[2] - x0.z, 2f),
            Mathf.Pow(x0.x - minR[0], 2f) + Mathf.Pow(x0.y - minR[1], 2f) + Mathf.Pow(x0.z - minR[2], 2f));

        return r;
    }

}
