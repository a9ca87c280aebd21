/*
 * Provides one waypoint for PathFinder. It keeps a world position cached at Awake, a hop rank,
 * outgoing connections rebuilt on each search, and a flag for whether the destination is in direct
 * line of sight. In the editor it draws a small yellow sphere.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathNode : MonoBehaviour {

    #region Variables

    #region Private Member Variables

    [System.Serializable]
    public class Connection
    {
        public PathNode connectedNode;
        public float distance;
        /// <summary>
        /// DisconnectNode sets this flag, but the connection stays in the list.
        /// </summary>
        public bool voided;

        public Connection(PathNode cn, float d)
        {
            connectedNode = cn;
            distance = d;
            voided = false;
        }
    }

    // Starts as Empty
    public List<Connection> connections = new List<Connection>();

    #endregion

    #region Public Member Variables

    public Vector2 pos;

    public bool CanSeeDest;

    public int Rank;

    #endregion

    LayerMask mask;
    #endregion

    #region Unity Functions

    #region Non-Static

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        Gizmos.DrawSphere(transform.position, 0.025f);
    }
    #endregion
    #endregion

    public void AddConnection(PathNode t)
    {
        // Keeps only links to higher-ranked or unranked nodes, so ranks climb along any chain of
        // connections.
        if(t.Rank > Rank || t.Rank == 0)
            connections.Add(new Connection(t, Vector2.Distance(pos, t.pos)));
    }

    public void SetRank(int x)
    {
        Rank = x;
    }

    public bool CanSeeDestination(Transform t)
    {
        // Applies the same test as SetSeeDest without storing the result: within 50 units, the
        // first thing the ray hits must be t itself.
        return Physics2D.Raycast(transform.position, t.position - transform.position, 50, mask).transform == t;
    }

    public void SetSeeDest(Transform t)
    {
        CanSeeDest = Physics2D.Raycast(transform.position, t.position - transform.position, 50, mask).transform == t;
    }

    public void DisconnectNode(PathNode pn)
    {
        foreach(Connection c in connections)
        {
            if(c.connectedNode == pn)
            {
                c.voided = true;
            }
        }
    }

    public void ClearNodeData()
    {
        // Rank 0 means unreached for both FindRank and AddConnection.
        connections.Clear();
        Rank = 0;
    }

    private void Awake()
    {
        // Captured once; later moves are not reflected unless pos is reassigned, as PathFinder
        // does for the start node.
        pos = transform.position;
        mask = LayerMask.GetMask("NavigationNode", "Default");
    }
}
