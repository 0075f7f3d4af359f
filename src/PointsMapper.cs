/*
 * Turns the ARKit point cloud into a grid of HeightPair cells over a plane's area. InitPlane must
 * run first: it measures the child named Plane, works out the grid size and offset, and builds the
 * grid. AttachMapper subscribes so each frame stores its points, and MapPoints sorts the stored
 * points into cells. ConvertTerrain copies the cell heights out as an int array.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR.iOS;
using CalriRio;

[System.Serializable]
public class PointsMapper
{
    /// <summary>
    /// Cell size as a fraction of the plane's longer side; 0.03 gives about 33 cells along that
    /// side.
    /// </summary>
    [SerializeField] float m_gridRatio = 0.03f;

    /// <summary>
    /// Extra samples a cell must collect before HeightPair takes another new height.
    /// </summary>
    public int minPoint = 5;

    private float m_gridSize;
    private Transform m_plane;
    private Vector3 m_area;
    private Vector3 m_offset;
    private Vector3[] m_points;
    private HeightPair[,] m_heights;

    public HeightPair[,] Heights { get { return m_heights; } }

    public float GridSize
    {
        get { return m_gridSize; }
        set { m_gridSize = value; }
    }

    public Vector3 Offset { get { return m_offset; } }

    public Vector3 Area { get { return m_area; } }

    public void AttachMapper()
    {
        UnityARSessionNativeInterface.ARFrameUpdatedEvent += ARFrameUpdated;
    }

    public void DetachMapper()
    {
        UnityARSessionNativeInterface.ARFrameUpdatedEvent -= ARFrameUpdated;
    }

    public void InitPlane(Transform t)
    {
        m_plane = t;

        Transform plane = t.Find("Plane");

        // Mesh bounds scaled by the child's local scale give the plane's size, so a 10 by 10 mesh
        // at scale 0.2 gives 2 by 2.
        m_area = Matrix4x4.Scale(plane.localScale) * plane.GetComponent<MeshFilter>().mesh.bounds.size;
        
        CalSize();

        // Shifts plane-local points so one corner of the area sits at zero, which keeps cell
        // indices inside the plane non-negative.
        m_offset = 0.5f * m_area - m_plane.InverseTransformPoint(plane.position);

        GridPlane();
    }
    
    void CalSize()
    {
        var l = m_area.x > m_area.z ? m_area.x : m_area.z;
        // An area of 2 by 1.5 gives l = 2 and a grid size of 0.06.
        m_gridSize = l * m_gridRatio;
    }

    public void MapPoints()
    {
        AssignPoints();
    }
    
    public int[,] ConvertTerrain()
    {
        if (m_heights == null)
            return null;

        int[,] h = new int[m_heights.GetLength(0), m_heights.GetLength(1)];

        for (int i = 0; i < h.GetLength(0); i++)
        {
            for (int j = 0; j < h.GetLength(1); j++)
            {
                h[i, j] = m_heights[i, j].height;
            }
        }

        return h;
    }
    
    void GridPlane()
    {
				if ((m_gridSize > m_area.x) || (m_gridSize > m_area.z))
				{
					Debug.LogError( "GridSize needs to be smaller than plane");
					return;
				}

				// Truncation drops partial cells, so 2 / 0.06 gives 33 columns.
				int xLenth = (int)(m_area.x / m_gridSize);
				int zLength = (int)(m_area.z / m_gridSize);

        m_heights = new HeightPair[xLenth, zLength];

        InitialiseGrid();
    }

    void InitialiseGrid()
    {
        for (int i = 0; i < m_heights.GetLength(0); i++)
        {
            for (int j = 0; j < m_heights.GetLength(1); j++)
            {
                m_heights[i, j] = new HeightPair();
                // Every cell starts at height step 2.
                m_heights[i, j].Init(2);
            }
        }
    }

    void AssignPoints()
    {
        if (m_points == null || m_points.Length == 0 || m_plane == null)
            return;
        
			foreach( var p in m_points )
			{
				Vector3 pos = m_plane.InverseTransformPoint(p) + m_offset;
				
				// Points no more than one grid unit above the plane are skipped, so floor-level
				// points do not count.
				if (pos.y <= GridSize)
					continue;

				// A point at (0.13, 0.2, 0.07) with a size of 0.06 lands in cell (2, 1) at height
				// step 3.
				var xIdx = (int)(pos.x / m_gridSize);
				var zIdx = (int)(pos.z / m_gridSize);

				if (!IsPointValid(xIdx, zIdx))
					continue;
				
				m_heights[xIdx, zIdx].AddHeight((int)(pos.y / m_gridSize), minPoint);
			}
    }

    bool IsPointValid(int xIdx, int zIdx)
    {
        if (xIdx < 0 || zIdx < 0)
            return false;


				if ((xIdx >= m_heights.GetLength(0)) || (zIdx >= m_heights.GetLength(1)))
					return false;

        return true;
  	}
    
    public void ARFrameUpdated(UnityARCamera camera)
    {
        // Only the latest frame's cloud is kept; MapPoints works on whatever was received last.
        m_points = camera.pointCloudData;
    }
}
