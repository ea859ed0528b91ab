/*
 * Finds shortest routes between NavPoints. RefreshGraph turns each point into a node and each
 * navLinks entry into a one-way edge weighted by straight-line distance. FoundPath then resets
 * every node and runs Dijkstra's algorithm, using a linear scan to pick the next node, and returns
 * the route as a list from source to destination. RefreshGraph must run before FoundPath, and
 * again whenever the points or links change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Связь с узлом на графе
/// </summary>
class GraphLink
{
    /// <summary>
    /// Связанный узел
    /// </summary>
    public GraphNode linkedNode;
    
    /// <summary>
    /// Расстояние до узла
    /// </summary>
    public float distance;
}

public class PathFounder
{
    /// <summary>
    /// Узлы графа
    /// </summary>
    private GraphNode[] nodes;

    /// <summary>
    /// Maps each NavPoint to its node for FoundPath; a NavPoint listed twice in the array makes Add
    /// throw.
    /// </summary>
    private Dictionary<NavPoint, GraphNode> nodesFounder = new Dictionary<NavPoint, GraphNode>();

    /// <summary>
    /// Создать граф
    /// </summary>
    /// <param name="points">Точки навигации</param>
    public void RefreshGraph(NavPoint[] points)
    {
        nodes = new GraphNode[points.Length];
        nodesFounder.Clear();

        for (int i = 0; i < points.Length; i++)
        {
            GraphNode node = new GraphNode();
            node.curDistance = 0;
            node.visited = false;
            node.refPoint = points[i];
            node.lastNode = null;
            nodes[i] = node;
            nodesFounder.Add(points[i], node);
        }

        for (int i = 0; i < nodes.Length; i++)
        {
            // Edges are one-way: B reaches A only if B's own navLinks lists A.
            int linksCount = points[i].navLinks.Count;
            GraphLink[] links = new GraphLink[linksCount];
            for (int j = 0; j < linksCount; j++)
            {
                NavPoint findPoint = points[i].navLinks[j];
                int index = System.Array.FindIndex(points, point => point == findPoint);
                // A link to a point outside the array leaves a null entry, dropped before sorting.
                if (index != -1)
                {
                    links[j] = new GraphLink
                    {
                        linkedNode = nodes[index],
                        distance = Vector3.Distance(points[i].transform.position, findPoint.transform.position)
                    };
                }
                else
                {
                    Debug.LogWarning("Linked node not found in navigation points! Check links for node " + points[i].name);
                }
            }
            links = System.Array.FindAll(links, link => link != null);
            // Links are sorted nearest first. Since UpdateNode replaces a distance only when the
            // new one is strictly shorter, this order settles ties between equally long routes.
            System.Array.Sort(links, delegate(GraphLink link, GraphLink graphLink)
            {
                if (link.distance > graphLink.distance)
                {
                    return 1;
                }
                else if (link.distance < graphLink.distance)
                {
                    return -1;
                }
                return link.distance.CompareTo(graphLink.distance);
            });
            nodes[i].links = links;
        }
    }

    /// <summary>
    /// Построить путь для навигации
    /// </summary>
    /// <param name="sourcePoint">Исходная точка</param>
    /// <param name="destinationPoint">Конечная точка</param>
    /// <param name="foundPath">Найденный путь</param>
	public void FoundPath(NavPoint sourcePoint, NavPoint destinationPoint, out List<NavPoint> foundPath)
    {
        GraphNode source;
        GraphNode destination;
        // Points that were not in the last RefreshGraph array fail this lookup and give a null
        // path.
        if (nodesFounder.TryGetValue(sourcePoint, out source) && nodesFounder.TryGetValue(destinationPoint, out destination))
        {
            ClearGraph();
            // After ClearGraph every node sits at float.MaxValue, so setting the source to zero
            // makes it the first node picked.
            source.curDistance = 0;
            FoundByDejkstra(source, destination, out foundPath);
        }
        else
        {
            Debug.LogWarning("Navigation graph not refreshed. Do it for found paths");
            foundPath = null;
        }
    }

    private void ClearGraph()
    {
        foreach (GraphNode graphNode in nodes)
        {
            graphNode.curDistance = float.MaxValue;
            graphNode.visited = false;
            graphNode.lastNode = null;
        }
    }

    private void FoundByDejkstra(GraphNode sourceNode, GraphNode destinationNode, out List<NavPoint> foundPath)
    {
        // Settles every reachable node and does not stop at the destination. Nodes still at
        // float.MaxValue are never picked, so the loop ends when no reachable node remains.
        while (true)
        {
            GraphNode nodeForCheck = FoundNextNode();
            if (nodeForCheck != null)
            {
                UpdateNode(nodeForCheck);
            }
            else
            {
                break;
            }
        }
        foundPath = new List<NavPoint>();

        GraphNode finder = destinationNode;
        // Walks lastNode back from the destination, collecting it but not the source. For S→A→D
        // this gives [D,A]; then S is added and the list is reversed to [S,A,D].
        while (finder != null && finder != sourceNode)
        {
            foundPath.Add(finder.refPoint);
            finder = finder.lastNode;
        }

        // An unreachable destination has no lastNode, so only the destination is collected and
        // finder ends as null; that case returns null. When the source equals the destination, the
        // result is just [source].
        if (foundPath.Count == 1 && finder==null)
        {
            foundPath = null;
            Debug.Log("Path not found! Check links for nodes.");
        }
        else
        {
            foundPath.Add(sourceNode.refPoint);
            foundPath.Reverse();
            Debug.Log("Path is found! Distance: " + destinationNode.curDistance);
        }
    }

    private GraphNode FoundNextNode()
    {
        float curDist = float.MaxValue;
        GraphNode resultNode = null;
        foreach (GraphNode node in nodes)
        {
            // Strict < picks the first of several equally near unvisited nodes.
            if (!node.visited && node.curDistance < curDist)
            {
                resultNode = node;
                curDist = node.curDistance;
            }
        }

        return resultNode;
    }

    private void UpdateNode(GraphNode node)
    {
        foreach (GraphLink link in node.links)
        {
            float distance = node.curDistance + link.distance;
            // Visited nodes are final and are never updated again.
            if (!link.linkedNode.visited && link.linkedNode.curDistance > distance)
            {
                link.linkedNode.curDistance = distance;
                link.linkedNode.lastNode = node;
            }
        }
        node.visited = true;
    }
}
