/*
 * Builds a 2D array of Nodes covering a rectangle of the XZ plane centred on this transform, and
 * marks a node unwalkable when an unwalkable-layer collider overlaps it. It serves the pathfinder
 * with world-to-node lookup, neighbour lists and walkability refreshes, with grid y indexing world
 * z. Nodes are created once in Start and then changed in place, including by the pathfinder, which
 * stores its costs on them and publishes its last path in m_path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Grid : MonoBehaviour {

    public bool m_displayGridGizmos;
    public Vector3 m_mousePos;
    public LayerMask m_unwalkableMask;
    public Vector2 m_gridWorldSize;
    public float m_nodeRadius;
    public List<Node> m_path;

    Node[,] m_grid;
    float m_nodeDiameter;
    int m_gridSizeX, m_gridSizeY;

    void Update()
    {
        m_mousePos = Input.mousePosition;
    }

    /// <summary>
    /// Node counts are the world size divided by the node diameter: 20 × 10 units with radius 0.5
    /// give 20 × 10 nodes. Lookups need Start to have run first.
    /// </summary>
    void Start()
    {
        m_nodeDiameter = m_nodeRadius * 2;
        m_gridSizeX = Mathf.RoundToInt(m_gridWorldSize.x / m_nodeDiameter);
        m_gridSizeY = Mathf.RoundToInt(m_gridWorldSize.y / m_nodeDiameter);
        CreateGrid();
    }

    public int GetMaxSize()
    {
        return m_gridSizeX * m_gridSizeY;
    }

    void CreateGrid()
    {
        m_grid = new Node[m_gridSizeX, m_gridSizeY];
        Vector3 worldBottomLeft = transform.position - 
            Vector3.right * m_gridWorldSize.x/2 - 
            Vector3.forward * m_gridWorldSize.y/2;

        for( int x = 0; x < m_gridSizeX; x++)
        {
            for(int y = 0; y < m_gridSizeY; y++)
            {
                // Node centres sit half a diameter in from the bottom-left corner, so with radius
                // 0.5, node (0,0) is at corner + (0.5, 0, 0.5).
                Vector3 worldPoint =    worldBottomLeft + 
                                        Vector3.right * (x * m_nodeDiameter + m_nodeRadius) + 
                                        Vector3.forward * (y * m_nodeDiameter + m_nodeRadius);

                Collider[] colliders = Physics.OverlapSphere(worldPoint, m_nodeRadius, m_unwalkableMask);
                bool walkable = (colliders.Length == 0);

                // Create node
                Node node = new Node(walkable, worldPoint, x, y);
                m_grid[x, y] = node;

                // Check if the colliders are unwalkable-exceptions
                for (int i = 0; i < colliders.Length; i++)
                {
                    UnwalkableExceptions unwalkable = colliders[i].gameObject.GetComponent<UnwalkableExceptions>();
                    if (unwalkable != null)
                    {
                        unwalkable.AddUnwalkable(node);
                    }
                }
            }
        }
    }

    bool IsWalkable(Vector3 worldPoint)
    {
        return !Physics.CheckSphere(worldPoint, m_nodeRadius, m_unwalkableMask);
    }

    /// <summary>
    /// Returns the square of cells within depth steps of node, clipped to the grid and excluding
    /// node itself. That is up to 8 nodes for depth 1 and up to 24 for depth 2.
    /// </summary>
    public List<Node> GetNeighbours(Node node, int depth = 1)
    {
        List<Node> neighbours = new List<Node>();

        for(int x = -depth; x <= depth; x++)
        {
            for(int y = -depth; y <= depth; y++)
            {
                if(x == 0 && y == 0)
                {
                    continue;
                }

                int checkX = node.m_gridX + x;
                int checkY = node.m_gridY + y;

                if(checkX >= 0 && checkX < m_gridSizeX && checkY >= 0 && checkY < m_gridSizeY)
                {
                    neighbours.Add(m_grid[checkX, checkY]);
                }
            }
        }

        return neighbours;
    }

    /// <summary>
    /// Converts the position to a fraction of the grid on x and z, clamps it to 0..1 and rounds it
    /// to an index, so points outside the rectangle resolve to edge nodes. With a grid 20 units and
    /// 20 nodes wide centred at the origin, x = 10 and x = 25 both give column 19.
    /// </summary>
    public Node NodeFromWorldPoint(Vector3 worldPosition)
    {
        float percentX = (worldPosition.x - transform.position.x + m_gridWorldSize.x / 2) / m_gridWorldSize.x;
        float percentY = (worldPosition.z - transform.position.z + m_gridWorldSize.y / 2) / m_gridWorldSize.y;

        percentX = Mathf.Clamp01(percentX);
        percentY = Mathf.Clamp01(percentY);

        int x = Mathf.RoundToInt((m_gridSizeX - 1) * percentX);
        int y = Mathf.RoundToInt((m_gridSizeY - 1) * percentY);
        return m_grid[x, y];
    }

    /// <summary>
    /// Rechecks walkability with a sphere test for the node at origin and every node within radius
    /// cells. The exception registrations made in CreateGrid are not redone.
    /// </summary>
    public void UpdateWalkable(Vector3 origin, int radius)
    {
        Node center = NodeFromWorldPoint(origin);
        List<Node> neighbours = GetNeighbours(center, radius);
        center.m_walkable = IsWalkable(center.m_worldPosition);

        for(int i = 0; i < neighbours.Count; i++)
        {
            Node node = neighbours[i];
            node.m_walkable = IsWalkable(node.m_worldPosition);
        }
    }

    /// <summary>
    /// Steps from origin one cell at a time for up to limit steps and returns the first walkable
    /// node, or null. direction.x and direction.z each become -1, 0 or 1 using a 0.2 dead zone, so
    /// (0.5, 0, -0.1) walks along +x only. Clamping keeps the steps on the grid edge, and if both
    /// components fall in the dead zone, every step tests origin itself.
    /// </summary>
    public Node GetClosestWalkableInDirection(Node origin, Vector3 direction, int limit = 5)
    {
        // Normalize direction compass (e.g. west= -1, 0, 0)
        Vector3 normalizedDirection = direction;
        normalizedDirection.Normalize();

        int step = 1;

        int x = 0;
        if (direction.x > 0.2)
        {
            x = 1;
        }
        if (direction.x < -0.2)
        {
            x = -1;
        }

        int y = 0;
        if (direction.z > 0.2)
        {
            y = 1;
        }
        if (direction.z < -0.2)
        {
            y = -1;
        }

        for (; step <= limit; step++)
        {
            int checkX = origin.m_gridX + x * step;
            int checkY = origin.m_gridY + y * step;

            if(checkX > m_gridSizeX - 1)
            {
                checkX = m_gridSizeX - 1;
            }
            if(checkX < 0)
            {
                checkX = 0;
            }
            if(checkY > m_gridSizeY - 1)
            {
                checkY = m_gridSizeY - 1;
            }
            if(checkY < 0)
            {
                checkY = 0;
            }

            Node node = m_grid[checkX, checkY];

            if (node.m_walkable)
            {
                return node;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Red marks unwalkable nodes, white marks walkable ones, and black marks nodes on the last
    /// path, overriding the other two colours. Cubes are drawn 0.1 smaller than a node so
    /// neighbours stay apart.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(m_gridWorldSize.x, 1, m_gridWorldSize.y));
        if (m_grid != null && m_displayGridGizmos)
        {
            for (int x = 0; x < m_gridSizeX; x++)
            {
                for (int y = 0; y < m_gridSizeY; y++)
                {
                    Gizmos.color = Color.red;
                    Node node = m_grid[x, y];
                    
                    if (node.m_walkable)
                    {
                        Gizmos.color = Color.white;
                    }
                    if (m_path != null && m_path.Contains(node))
                    {
                        Gizmos.color = Color.black;
                    }
                    Gizmos.DrawWireCube(node.m_worldPosition, Vector3.one * (m_nodeDiameter - 0.1f));
                }
            }
        }
    }

}

/// <summary>
/// A per-cell search record: g is the cost from the start, h is the estimate to the goal, and
/// parent is the back link used to rebuild a path.
/// </summary>
public class Node
{
    public bool m_walkable;
    public Vector3 m_worldPosition;
    public int m_gridX;
    public int m_gridY;
    public int m_gCost;
    public int m_hCost;
    public Node m_parent;

    public Node(bool walkable, Vector3 worldPos, int gridX, int gridY)
    {
        m_walkable = walkable;
        m_worldPosition = worldPos;
        m_gridX = gridX;
        m_gridY = gridY;
    }

    public int GetFCost()
    {
        return m_gCost + m_hCost;
    }
		
}
