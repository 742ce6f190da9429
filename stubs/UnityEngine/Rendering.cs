// Stand-in for the Unity engine, not the engine: meshes, renderers, the camera and the assets this
// project calls. Nothing is drawn; the values are kept for whoever reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private int[] tris = new int[0];
        private List<string> shapeNames = new List<string>();
        private List<List<Vector3[]>> shapeFrames = new List<List<Vector3[]>>();

        /// <summary>
        /// A copy each way, as the engine hands them.
        /// </summary>
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
        public int blendShapeCount { get { return shapeNames.Count; } }

        public int GetBlendShapeFrameCount(int shapeIndex)
        {
            return shapeFrames[shapeIndex].Count;
        }

        public string GetBlendShapeName(int shapeIndex)
        {
            return shapeNames[shapeIndex];
        }

        /// <summary>
        /// Adds a frame to the shape of that name, made new when the name is new. Normals and tangents are not kept.
        /// </summary>
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!shapeNames.Contains(shapeName))
            {
                shapeNames.Add(shapeName);
                shapeFrames.Add(new List<Vector3[]>());
            }
            shapeFrames[shapeNames.IndexOf(shapeName)].Add((Vector3[])deltaVertices.Clone());
        }

        public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            shapeFrames[shapeIndex][frameIndex].CopyTo(deltaVertices, 0);
        }

        /// <summary>
        /// No bounds are kept, as nothing is drawn.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first camera on an active object.
        /// </summary>
        public static Camera main { get { return Frames.Find<Camera>(); } }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string _text)
        {
            text = _text;
        }

        public string text { get; }
    }
}
