/// <summary>
/// Узел графа навигации
/// </summary>
class GraphNode
{
    /// <summary>
    /// Расстояние от исходной точки
    /// </summary>
    public float curDistance;
    public bool visited;
    /// <summary>
    /// Точка навигации этого узла
    /// </summary>
    public NavPoint refPoint;
    /// <summary>
    /// Предыдущий узел на кратчайшем пути
    /// </summary>
    public GraphNode lastNode;
    public GraphLink[] links;
}
