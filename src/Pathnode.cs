/*
 * A node in a hand-linked patrol graph. Awake drops null links and adds this node to each
 * neighbour's list, so a link set on one side becomes two-way. GetNextNode then picks a random
 * neighbour, avoiding the node just left.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class Pathnode : MonoBehaviour {

    [SerializeField]
    [Header("Adjancent nodes")]
    private List<Pathnode> m_AdjacentNodes = new List<Pathnode>();

    private void Awake()
    {
        m_AdjacentNodes = m_AdjacentNodes.Where(n => n != null).ToList();

        if (m_AdjacentNodes.Count == 0)
        {
            Debug.LogWarning("Pathnode: " + name + " does not have any adjacent nodes");
        }
        foreach (var node in m_AdjacentNodes)
        {
            node.AddAdjacent(this);
        }
    }

    /// <summary>
    /// Editor context-menu action that strips null links from every Pathnode in the scene.
    /// </summary>
    [ContextMenu("Clean")]
    void CheckAll()
    {
        Pathnode[] points = GameObject.FindObjectsOfType<Pathnode>();
        foreach(var po in points)
        {
            po.m_AdjacentNodes = po.m_AdjacentNodes.Where(n => n != null).ToList();
        }
    }

    private void OnDrawGizmos()
    {
        if (m_AdjacentNodes.Count == 0) return;

        Gizmos.color = Color.white;
        for (int i = 0; i < m_AdjacentNodes.Count; i++)
        {
            if (m_AdjacentNodes[i] == null) continue;

            Gizmos.DrawLine(transform.position, m_AdjacentNodes[i].transform.position);
        }
    }

    public Pathnode GetNextNode(Pathnode previous)
    {
        List<Pathnode> validPathnodes = new List<Pathnode>();
        for (int i = 0; i < m_AdjacentNodes.Count; i++)
        {
            if (m_AdjacentNodes[i] != this && m_AdjacentNodes[i] != previous)
            {
                validPathnodes.Add(m_AdjacentNodes[i]);
            }
        }
        // At a dead end, where the only neighbour is the previous node, it falls back to all
        // neighbours so the walker turns back.
        if(validPathnodes.Count == 0)
        {
            Debug.LogWarning("Pathnode could not find an adjacent node that was not itself or previous node");
            for (int i = 0; i < m_AdjacentNodes.Count; i++)
            {
                validPathnodes.Add(m_AdjacentNodes[i]);
            }
        }
        return validPathnodes[UnityEngine.Random.Range(0, validPathnodes.Count)];
    }

    private void AddAdjacent(Pathnode node)
    {
        // Skips self-links and duplicates, so two nodes that list each other still link only once
        // each way.
        if (node == this) return;
        if (!m_AdjacentNodes.Contains(node))
        {
            m_AdjacentNodes.Add(node);
        }
    }
}
