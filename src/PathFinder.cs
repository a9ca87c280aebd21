/*
 * Finds a 2D route across the child PathNode objects using line-of-sight raycasts. Awake must run
 * first to collect the nodes and the Destination child. Each FindPath call clears the nodes and
 * moves the start node and destination to the given local positions. It then flags the nodes that
 * can see the destination, ranks nodes by hops from the start, and links nodes that see each other
 * toward higher ranks. Finally it lists every start-rooted chain that ends at a node seeing the
 * destination, picks the shortest, and returns local waypoints whose z comes from y.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathFinder : MonoBehaviour {

    #region Variables

    #region Private Member Variables

    List<PathNode[]> pViablePaths = new List<PathNode[]>();
    List<PathNode> pCurrentPath = new List<PathNode>();

    private PathNode[] mNodes;

    private Transform mDestination;

    private PathNode mStartNode;

    private RaycastHit2D mHit;

    LayerMask mask;

    #endregion

    #region Public Member Variables



    #endregion

    #endregion

    #region Unity Functions

    #region Non-Static

    // Use this for initialization
    void Awake ()
    {
        // Hit Detection for Path
        mask = LayerMask.GetMask("NavigationNode", "Default");

        mNodes = new PathNode[transform.childCount - 1];

        mNodes = GetComponentsInChildren<PathNode>();

        mDestination = transform.Find("Destination");

        for (int i = 0; i < mNodes.Length; i++)
        {
            // The node named StartNode is the movable origin of every search.
            if (mNodes[i].transform.name == "StartNode")
                mStartNode = mNodes[i];
        }
    }
	#endregion

    #region Static

    #endregion

    #endregion

    public Vector3[] FindPath(Vector2 start, Vector2 end)
	{
        for(int i = 0; i < mNodes.Length; i++)
        {
            mNodes[i].ClearNodeData();
        }

        pViablePaths.Clear();
        pCurrentPath.Clear();

        // Both end and start are local positions relative to this object.
        mDestination.localPosition = end;

        mStartNode.transform.localPosition = start;

        // Only the start node's cached pos is refreshed here; every other node keeps the pos
        // captured in its own Awake.
        mStartNode.pos = mStartNode.transform.position;
        
        for(int i = 0; i < mNodes.Length; i++)
        {
            mNodes[i].SetSeeDest(mDestination);
        }

        // Rank 1 marks the start as reached, while 0 means unreached, so FindRank spreads outward
        // from here.
        mStartNode.SetRank(1);
        FindRank(mStartNode);

        for(int i = 0; i < mNodes.Length; i++)
        {
            for(int j = 0; j < mNodes.Length; j++)
            {
                if(i != j)
                {
                    // A link needs the ray from node i to hit node j first within 10 units.
                    // AddConnection keeps only links toward higher or unranked nodes, so any walk
                    // through ranked nodes climbs in rank and FindPath cannot loop.
                    mHit = Physics2D.Raycast(mNodes[i].pos, mNodes[j].pos - mNodes[i].pos, 10, mask);
                    if (mHit.transform == mNodes[j].transform)
                    {
                        mNodes[i].AddConnection(mNodes[j]);
                    }
                }
            }
        }

        // Appends every chain from the start that stops at a node seeing the destination, so the
        // number of chains can grow very quickly with node count.
        FindPath(mStartNode);

        // 1000 acts as a ceiling: a chain of length 1000 or more is never chosen, and if none is
        // shorter, finalPath stays empty.
        float dist = 1000;
        PathNode[] finalPath = new PathNode[0];

        foreach(PathNode[] pn in pViablePaths)
        {
            float d = 0;
            for (int i = 0; i < pn.Length - 1; i++)
            {
                d += Vector2.Distance(pn[i].pos, pn[i + 1].pos);
            }

            // Adds the final leg to the destination. For example, nodes at (0,0) and (3,0) with
            // the destination at (3,4) give 3 + 4 = 7.
            d += Vector2.Distance(pn[pn.Length - 1].pos, mDestination.position);

            if(d < dist)
            {
                dist = d;
                finalPath = pn;
            }
        }

        if (dist == 1000)
            print("error path");

        Vector3[] pathForCharacter = new Vector3[finalPath.Length];

        if (pathForCharacter.Length != 0)
        {
            // Each waypoint shifts down one slot to drop the start node, and the last slot becomes
            // the destination, so the chain [Start, A, B] yields [A, B, Destination]. The z value
            // is y × 0.01, so y = 2 gives z = 0.02.
            for (int i = 0; i < finalPath.Length - 1; i++)
            {
                pathForCharacter[i] = new Vector3(finalPath[i + 1].transform.localPosition.x, finalPath[i + 1].transform.localPosition.y, finalPath[i + 1].transform.localPosition.y * 0.01f);
            }
            pathForCharacter[pathForCharacter.Length - 1] = new Vector3(mDestination.localPosition.x, mDestination.localPosition.y, mDestination.localPosition.y * 0.01f);
        }
        else
        {
            // With no chosen chain, a single direct waypoint to the destination is returned. A
            // start that sees the destination gives the same result through the branch above.
            pathForCharacter = new Vector3[]
            {
               new Vector3(mDestination.localPosition.x, mDestination.localPosition.y, mDestination.localPosition.y * 0.01f)
            };
        }
        
        return pathForCharacter;
    }

    void FindRank(PathNode x)
    {
        for(int i = 0; i < mNodes.Length; i++)
        {
            // Revisits a node whenever a shorter hop count reaches it, so depth-first order may
            // re-rank a node several times before it settles on its fewest hops.
            if(mNodes[i].Rank == 0 || mNodes[i].Rank > x.Rank + 1)
            {
                mHit = Physics2D.Raycast(x.pos, mNodes[i].pos - x.pos, 10, mask);
                if (mHit.transform == mNodes[i].transform)
                {
                    mNodes[i].SetRank(x.Rank + 1);
                    FindRank(mNodes[i]);
                }
            }
        }
    }

    void FindPath(PathNode x)
    {
        // pCurrentPath is shared backtracking state. It is snapshotted with ToArray on success and
        // removed on the way back out.
        pCurrentPath.Add(x);

        // Each chain ends at the first node that sees the destination and is not extended past it.
        if(x.CanSeeDest)
        {
            pViablePaths.Add(pCurrentPath.ToArray());
        }
        else
        {
            if(x.connections.Count > 0)
            {
                foreach (PathNode.Connection pn in x.connections)
                {
                    FindPath(pn.connectedNode);
                }
            }
        }

        pCurrentPath.Remove(x);
    }

    IEnumerator DrawThisRay(Vector2 s, Vector2 dir, float dist, Color x)
    {
        while (true)
        {
            yield return null;

            // Redraws the ray every frame until the coroutine is stopped.
            Debug.DrawRay(s, dir, x);
        }
    }

    /// <summary>
    /// Measures from the transform's local position, which matches the local waypoints that
    /// FindPath returns.
    /// </summary>
    public static float PathDistance(Vector3[] v, Transform st)
    {
        return PathDistance(v, st.localPosition);
    }

    public static float PathDistance(Vector3[] v, Vector3 st)
    {
        // Requires a non-empty array; FindPath always returns at least one waypoint. For example,
        // start (0,0,0) with waypoints (3,0,0) and (3,4,0) gives 3 + 4 = 7.
        float d = Vector3.Distance(v[0], st);

        for(int i = 0; i < v.Length - 1; i++)
        {
            d += Vector3.Distance(v[i], v[i + 1]);
        }

        return d;
    }
}
