/*
 * Shows a ground mesh matching the tile's GroundTileType: assigning groundTileType stores the
 * value and at once swaps the MeshFilter mesh for a randomly chosen variant from the matching
 * array.
 */
using DG.Tweening;
using UnityEngine;

public class GroundTile : MonoBehaviour
{
    public Mesh[] none;
    public Mesh[] n;
    public Mesh[] s;
    public Mesh[] w;
    public Mesh[] e;
    public Mesh[] ns;
    public Mesh[] we;
    public Mesh[] nw;
    public Mesh[] ne;
    public Mesh[] sw;
    public Mesh[] se;

    private GroundTileType type;
    public GroundTileType groundTileType
    {
        get { return type; }
        set
        {
            type = value;
            UpdateMesh();
        }
    }

    /// <summary>
    /// Types without a case keep the none array. Integer Random.Range excludes its upper bound, so
    /// with three meshes the index is 0, 1 or 2; the chosen array must hold at least one mesh and
    /// the object needs a MeshFilter.
    /// </summary>
    void UpdateMesh()
    {
        var meshes = none;
        switch (type)
        {
            case GroundTileType.None:
                meshes = none;
                break;
            case GroundTileType.N:
                meshes = n;
                break;
            case GroundTileType.S:
                meshes = s;
                break;
            case GroundTileType.W:
                meshes = w;
                break;
            case GroundTileType.E:
                meshes = e;
                break;
            case GroundTileType.NS:
                meshes = ns;
                break;
            case GroundTileType.WE:
                meshes = we;
                break;
            case GroundTileType.NW:
                meshes = nw;
                break;
            case GroundTileType.NE:
                meshes = ne;
                break;
            case GroundTileType.SW:
                meshes = sw;
                break;
            case GroundTileType.SE:
                meshes = se;
                break;
        }

        GetComponent<MeshFilter>().mesh = meshes[UnityEngine.Random.Range(0, meshes.Length)];
    }
}
