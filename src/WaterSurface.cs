/*
 * Animates a two-layer water surface by scrolling the texture offsets of both materials while the
 * object is visible. At start it puts the front layer on the Water sorting layer and the back
 * layer behind the Car layer. It also moves two vertices of each mesh 0.01 outward along x.
 */
using UnityEngine;

public class WaterSurface : MonoBehaviour {

    [Space(15)]
    public Renderer backSurfaceRenderer;
    public Renderer frontSurfaceRenderer;

    private Mesh backSurfaceMesh;
    private Mesh frontSurfaceMesh;
    public float scrollSpeed = 0.1f;
    public float scrollSpeed2 = 0.1f;
    private bool animateSurface;

    private void Start() {
        frontSurfaceRenderer.sortingLayerName = "Water";
        frontSurfaceRenderer.sortingOrder = 1;

        backSurfaceRenderer.sortingLayerName = "Car";
        backSurfaceRenderer.sortingOrder = -1;

        // Reading MeshFilter.mesh gives this renderer its own mesh instance, so the vertex edits
        // don't change the shared asset.
        frontSurfaceMesh = frontSurfaceRenderer.gameObject.GetComponent<MeshFilter>().mesh;
        Vector3[] frontMeshVertices = frontSurfaceMesh.vertices;
        Vector3 vertices1 = frontMeshVertices[1];
        Vector3 vertices3 = frontMeshVertices[3];
        vertices1.x -= 0.01f;
        vertices3.x += 0.01f;
        frontMeshVertices[1] = vertices1;
        frontMeshVertices[3] = vertices3;
        // The edited array must be assigned back, because vertices returns a copy.
        frontSurfaceMesh.vertices = frontMeshVertices;

        backSurfaceMesh = backSurfaceRenderer.gameObject.GetComponent<MeshFilter>().mesh;
        Vector3[] backMeshVertices = backSurfaceMesh.vertices;
        vertices1 = backMeshVertices[0];
        vertices3 = backMeshVertices[2];
        vertices1.x -= 0.01f;
        vertices3.x += 0.01f;
        backMeshVertices[0] = vertices1;
        backMeshVertices[2] = vertices3;
        backSurfaceMesh.vertices = backMeshVertices;
    }

    /// <summary>
    /// Unity sends these calls only to scripts on the same GameObject as the renderer.
    /// </summary>
    private void OnBecameVisible() {
        animateSurface = true;
    }

    private void OnBecameInvisible() {
        animateSurface = false;
    }

    private void FixedUpdate() {
        if (!animateSurface) return;

        // The offsets come from total time, not from an accumulated step. Example: at speed 0.1,
        // the offset after 10 s is 1, which is one full texture width.
        float offset = Time.time * scrollSpeed;
        float offset2 = Time.time * scrollSpeed2;

        // Accessing .material creates a separate material instance for each renderer, so the two
        // layers' offsets don't leak into other objects.
        frontSurfaceRenderer.material.mainTextureOffset = new Vector2(offset2, -offset);
        backSurfaceRenderer.material.mainTextureOffset = new Vector2(offset2, -offset);
    }
}
