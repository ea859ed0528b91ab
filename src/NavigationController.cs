/*
 * Guides the player along a route of NavPoints. StartTracking rebuilds the PathFounder graph from
 * the scene's NavPoints, joins the shortest segments between the given waypoints into currentPath,
 * hooks OnReachedPoint into every NavPoint and creates a camera-parented arrow aimed at
 * currentPath[0]. Each reached point then trims the path or reroutes from it. Reaching the final
 * point calls EndTracking, which removes the arrow and marker and unhooks every point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NavigationController : Singleton<NavigationController>
{
    #region Private Fields
    private NavPoint[] navPoints;

    [SerializeField]
    private GameObject markerPrefab;

    [SerializeField]
    private GameObject arrowPrefab;

    private GameObject currentMarker;

    private PathFounder pathFounder = new PathFounder();

    public List<NavPoint> currentPath = new List<NavPoint>();

    [HideInInspector]
    public GameObject arrow;
    private bool firstRoute;
    #endregion

    #region Public Fields
    public NavPoint[] debugPath;
    #endregion

    #region Unity Methods
    private void Awake()
    {
        // Only child NavPoints are gathered here; StartTracking replaces them with every NavPoint
        // in the scene.
        navPoints = GetComponentsInChildren<NavPoint>();
    }
    // Start is called before the first frame update
    private void Start()
    {
        firstRoute = true;
        pathFounder.RefreshGraph(navPoints);
    }
    public List<NavPoint> debugPathPoints = new List<NavPoint>();
    public void StartTrackingFree(List<Transform> pathFreePoints)
    {
        List<NavPoint> navPathPoints = new List<NavPoint>();
        foreach (Transform pathPoint in pathFreePoints)
        {
            // Each Transform maps to the NavPoint nearest to it by straight-line distance.
            navPathPoints.Add(GetNearPoint(pathPoint));
        }
        StartTracking(navPathPoints);
    }
    public void StartTracking(List<NavPoint> pathPoints)
    {
        navPoints = FindObjectsOfType<NavPoint>();
        pathFounder.RefreshGraph(navPoints); //если во время игры карта изменится, обновляем граф 
        currentPath = new List<NavPoint>(); //создаем новый путь

        
        // Starting at 1 pairs each waypoint with the one before it, so fewer than two waypoints
        // leave currentPath empty.
        for (int i = 1; i < pathPoints.Count; i++)
        {
            List<NavPoint> segmentPath;
            pathFounder.FoundPath(pathPoints[i - 1], pathPoints[i], out segmentPath);
            if (segmentPath == null)
            {
                currentPath = null;
                break;
            }
            // Every segment but the last drops its end point, because that point opens the next
            // segment; this way each joint appears once. A→B as [A,x,B] and B→C as [B,y,C] give
            // [A,x,B,y,C].
            currentPath.AddRange(segmentPath.GetRange(0, (segmentPath.Count - (i == pathPoints.Count - 1 ? 0: 1))));
        }
        

        if (currentPath == null)
        {
            Debug.LogError("Navigation tracking not avaliable! Read debug logs for more info.");
            return;
        }

        foreach(NavPoint point in navPoints) //подключаем к каждой точке коллбек на достижение маркера игроком 
        {
            // All points get the callback, not only those on the route, so arriving at an
            // off-route point can trigger a reroute.
            point.SetPlayerReachedFunction(OnReachedPoint, "Player");
        }

        UpdateHelper();
        UpdateArrow();
    }

    public void EndTracking()
    {
        if (currentMarker != null)
        {
            Destroy(currentMarker);
        }

        if (arrow != null)
        {
            Destroy(arrow);
        }
        if (currentPath != null)
        {
            currentPath.Clear();
        }
        foreach (NavPoint point in navPoints)
        {
            point.ClearReachedFunction();
        }
    }

    
     
    #endregion

    #region Private Methods
    private void UpdateHelper()
    {
    }

    private void UpdateArrow() //метод однократно добавляет на экран стрелочку, принадлежна камере
    {
        if (arrow == null)
        {
            arrow = Instantiate(arrowPrefab);
            // With worldPositionStays false the prefab keeps its own local pose relative to the
            // camera before it is lowered one world unit.
            arrow.transform.SetParent(Camera.main.transform, false);
            arrow.transform.position += Vector3.down;
        }

        if (arrow != null && currentPath != null && currentPath.Count > 0)
        {
            arrow.GetComponent<NavigationArrow>().UpdateTarget(currentPath[0].transform);
            // firstRoute is set to true only in Start, so GameManager.UpdateRotation runs only for
            // the first route this controller builds.
            if (firstRoute)
            {
                firstRoute = false;
                GameManager.instance.UpdateRotation(currentPath[0].transform);
            }
        }
    }

    private void OnReachedPoint(NavPoint point)
    {
        // An empty or failed route leaves nothing to follow.
        if (currentPath == null || currentPath.Count == 0) return;
        if (point == currentPath.Last()) //закрываем навигацию если мы достигли конца 
        {
            Debug.Log("Reached to destination point! End tracking.");
            EndTracking();
        }
        else
        {
            int pointIndex = currentPath.FindIndex(navPoint => navPoint == point); //обновляем текущий путь 

            if (pointIndex == -1) //если мы ушли в сторону 
            {
                List<NavPoint> pointPath;
                // Off the route: a fresh path is found from the reached point to the old
                // destination, and RemoveAt(0) drops the reached point itself. If no path is
                // found, the old path stays.
                pathFounder.FoundPath(point, currentPath.Last(), out pointPath);
                if (pointPath != null)
                {
                    currentPath = pointPath;
                    currentPath.RemoveAt(0);
                }

            }
            else if (currentPath.Count > 1)
            {
                // Drops the reached point and every point before it. With [A,B,C,D] and C reached
                // (index 2), three entries go and [D] remains.
                currentPath.RemoveRange(0, pointIndex + 1);
            }

            UpdateHelper();
            UpdateArrow();
        }
    }

    private NavPoint GetNearPoint(Transform currentTransform)
    {
        NavPoint nearNavPoint = null;
        float distance = float.MaxValue;
        foreach (NavPoint navPoint in navPoints)
        {
            float checkDistance = Vector3.Distance(currentTransform.position, 
                navPoint.transform.position);
            // Strict < keeps the first of several equally near points.
            if (checkDistance < distance)
            {
                distance = checkDistance;
                nearNavPoint = navPoint;
            }
        }
        return nearNavPoint;
    }
    #endregion
}
