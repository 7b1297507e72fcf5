/*
 * Keeps a duplicate-free list of nodes marked unwalkable. GetUnwalkables hands back that same list
 * rather than a copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnwalkableExceptions : MonoBehaviour {

    public List<Node> m_madeUnwalkable;

    void Awake()
    {
        m_madeUnwalkable = new List<Node>();
    }

    public void AddUnwalkable(Node node)
    {
        if(!m_madeUnwalkable.Contains(node))
        {
            m_madeUnwalkable.Add(node);
        }
    }

    public List<Node> GetUnwalkables()
    {
        return m_madeUnwalkable;
    }

}
