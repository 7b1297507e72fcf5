/*
 * Runs A* over the Grid on the same GameObject and turns the result into a short list of world
 * waypoints. The first Pathfinding to wake becomes the static instance behind RequestPath, GetGrid
 * and GetNewNode, so those need Awake to have run. FindPath searches and leaves g, h and parent on
 * the nodes it touches, and RetracePath follows parents back from the goal, keeping only turning
 * points. Callers may pass unwalkable nodes as exceptions to let a path enter them, such as a
 * blocked goal.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System;

public class Pathfinding : MonoBehaviour {

    Grid m_grid;

    static Pathfinding instance;

    void Awake()
    {
        m_grid = GetComponent<Grid>();
        if(instance == null)
        {
            instance = this;
        }
    }

    public static Vector3[] RequestPath(Vector3 from, Vector3 to, List<Node> unwalkableExceptions = null)
    {
        return instance.FindPath(from, to, unwalkableExceptions);
    }
    
    /// <summary>
    /// Returns an empty array rather than null when the goal is blocked or unreachable.
    /// </summary>
    Vector3[] FindPath(Vector3 from, Vector3 to, List<Node> unwalkableExceptions)
    {
        bool hasExceptions = unwalkableExceptions != null ? true : false;
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        Vector3[] waypoints = new Vector3[0];
        bool pathSuccess = false;

        Node startNode = m_grid.NodeFromWorldPoint(from);
        Node endNode = m_grid.NodeFromWorldPoint(to);
        startNode.m_parent = startNode;

        // If walkable, proceed 
        if (endNode.m_walkable || (hasExceptions && unwalkableExceptions.Contains(endNode)))
        {
            List<Node> openNodes = new List<Node>();
            HashSet<Node> closedNodes = new HashSet<Node>();

            openNodes.Add(startNode);

            while (openNodes.Count > 0)
            {
                // Each round scans the whole open list for the lowest f, breaking ties by lower h,
                // so every round costs time linear in the open list size.
                Node currentNode = openNodes[0];
                closedNodes.Add(currentNode);

                for (int i = 0; i < openNodes.Count; i++)
                {
                    if (openNodes[i].GetFCost() < currentNode.GetFCost() ||
                        openNodes[i].GetFCost() == currentNode.GetFCost() && openNodes[i].m_hCost < currentNode.m_hCost)
                    {
                        currentNode = openNodes[i];
                    }
                }
                

                openNodes.Remove(currentNode);
                closedNodes.Add(currentNode);

                if (currentNode == endNode)
                {
                    stopwatch.Stop();
                    pathSuccess = true;
                    break;
                }

                foreach(Node neighbour in m_grid.GetNeighbours(currentNode))
                {
                    if (closedNodes.Contains(neighbour))
                    {
                        continue;
                    }
                    if (!neighbour.m_walkable)
                    {
                        if (hasExceptions)
                        {
                            if (!unwalkableExceptions.Contains(neighbour))
                            {
                                // Non walkable and not in the exceptions
                                continue;
                            }
                        }
                        else
                        {
                            // Non walkable and has no their own exceptions
                            continue;
                        }
                    }

                    int newMoveCostToNeighbour = currentNode.m_gCost + GetDistance(currentNode, neighbour);
                    // Nodes that are not yet open are always reinitialised, so costs left on them
                    // by an earlier search are overwritten rather than compared.
                    if (newMoveCostToNeighbour < neighbour.m_gCost || !openNodes.Contains(neighbour))
                    {
                        neighbour.m_gCost = newMoveCostToNeighbour;
                        neighbour.m_hCost = GetDistance(neighbour, endNode);
                        neighbour.m_parent = currentNode;

                        if (!openNodes.Contains(neighbour))
                        {
                            openNodes.Add(neighbour);
                        }
                    }
                }
            }
        }
        if(pathSuccess)
        {
            waypoints = RetracePath(startNode, endNode, to);
        }
        else
        {
            UnityEngine.Debug.Log("Pathfinding fail");
        }

        return waypoints;
    }

    /// <summary>
    /// Walks parent links from the goal back to the start, excluding the start node, and stores the
    /// list in m_grid.m_path for the gizmos. The goal node's centre is replaced by actualTarget,
    /// the exact requested point. Example: for five straight-line entries w0 (goal) to w4, the
    /// method adds the target, then w1, then w2 because the first tested direction differs from
    /// zero, and drops w3 because it shares w2's direction. Reversed, the path is w2, w1, target.
    /// When start and goal share a node, only the target is returned.
    /// </summary>
    Vector3[] RetracePath(Node startNode, Node endNode, Vector3 actualTarget)
    {
        List<Node> waypoints = new List<Node>();
        Node currentNode = endNode;

        while(currentNode != startNode)
        {
            waypoints.Add(currentNode);
            currentNode = currentNode.m_parent;
        }

        m_grid.m_path = waypoints;
        List<Vector3> simplifiedPath = new List<Vector3>();
        Vector2 directionOld = Vector2.zero;
        simplifiedPath.Add(actualTarget); 
        if(waypoints.Count > 1)
        {
            simplifiedPath.Add(waypoints[1].m_worldPosition);
        }
        for(int i = 2; i < waypoints.Count-1; i++)
        {
            Vector2 directionNew = new Vector2(waypoints[i + 1].m_gridX - waypoints[i].m_gridX,
                                               waypoints[i + 1].m_gridY - waypoints[i].m_gridY);
            if(directionNew != directionOld)
            {
                simplifiedPath.Add(waypoints[i].m_worldPosition);
            }
            directionOld = directionNew;
        }
        Vector3[] waypointArray = simplifiedPath.ToArray();
        Array.Reverse(waypointArray);
        return waypointArray;
    }

    /// <summary>
    /// Octile distance in tenths of a cell: 10 per straight step and 14 per diagonal step, which is
    /// about 10√2. For dx = 3 and dy = 1 this gives 14 × 1 + 10 × 2 = 34.
    /// </summary>
    int GetDistance(Node nodeA, Node nodeB)
    {
        int distX = Mathf.Abs(nodeA.m_gridX - nodeB.m_gridX);
        int distY = Mathf.Abs(nodeA.m_gridY - nodeB.m_gridY);

        if(distX > distY)
        {
            return 14 * distY + 10 * (distX - distY);
        }
        else
        {
            return 14 * distX + 10 * (distY - distX);
        }
    }

    public static Grid GetGrid()
    {
        return instance.m_grid;
    }

    /// <summary>
    /// Finds the nearest walkable node within limit cells of originalPos along direction. It logs
    /// and returns null when none is found.
    /// </summary>
    public static Node GetNewNode(Vector3 originalPos, Vector3 direction, int limit = 5)
    {
        Grid grid = instance.m_grid;

        Node newNode = null;
        newNode = grid.GetClosestWalkableInDirection(grid.NodeFromWorldPoint(originalPos), direction, limit);

        if (newNode == null)
        {
            UnityEngine.Debug.Log("new node == null");
        }
        return newNode;
    }
}
