using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Drives CarAIControl through the children of "Waypoints" in hierarchy order, looping back to the
/// first.
/// </summary>
public class CarWaypointController : MonoBehaviour {

    public bool selectNearest;

    private CarAIControl aiCar;
    private List<Transform> waypoints = new List<Transform>();
    private int curr = 0;   // Index on waypoints list

    private Transform currWaypoint
    {
        get {
            // Returns null instead of throwing when the list is empty or the index is out of
            // range.
            if (waypoints == null || waypoints.Count == 0 || curr >= waypoints.Count  || curr < 0)
                return null;

            return waypoints[curr];
        }
    }
    
	void Start ()
    {
        aiCar = GetComponent<CarAIControl>();
        // A scene object named exactly "Waypoints" must exist before Start.
        GameObject wps = GameObject.Find("Waypoints");

        // Store waypoints into a local list
        foreach (Transform t in wps.transform)
        {
            waypoints.Add(t);
        }

        // Select waypoint by distance and angle between car forward and waypoint vector
        if (selectNearest)
            SelectNearest();

        // Enables script for driving car throug the waypoints
        GetComponent<CarController>().enabled = true;
    }
	
	void Update ()
	{
	    if (!aiCar.IsDriving)
        {
            // The car has arrived to its current target
            if (aiCar.Target == currWaypoint)
            {
                // Select next waypoint
                ++curr;
                // Wrapping to 0 makes the route a closed loop.
                if (curr >= waypoints.Count)
                    curr = 0;

                // Sets next target
                aiCar.Target = currWaypoint;
                // Adds some height for avoiding to get stuck on walls
                transform.position += Vector3.up * 0.2f;
            } else
            {
                // Restart to the same waypoint
                aiCar.Target = currWaypoint;
                // Adds some height for avoiding to get stuck on walls
                transform.position += Vector3.up * 0.2f;
            }
        }
    }

    // Sets curr index to the nearest waypoint 
    // comparing the angle and distance between the actual car forward and 
    // the waypoint vector
    private void SelectNearest()
    {
        List<CarDistAngle> cdists = new List<CarDistAngle>();

        for (int i = 0; i < waypoints.Count; ++i)
        {
            Vector3 wp = waypoints[i].position;
            float dist = Vector3.Distance(transform.position, waypoints[i].position);
            float angle = Vector3.Angle(transform.forward, wp - transform.position);

            cdists.Add(new CarDistAngle { dist = dist, angle = angle, index = i });

        }
            
        cdists.Sort(new CarDistAngleComparer());
        // Needs at least one waypoint. After sorting, the first entry is the chosen waypoint.
        curr = cdists[0].index;
    }

    private class CarDistAngle
    {
        public float dist;
        public float angle;
        public int index;
    }

    private class CarDistAngleComparer : IComparer<CarDistAngle>
    {
        public int Compare(CarDistAngle A, CarDistAngle B)
        {
            // Null entries compare equal. The list built above never holds null.
            if (A == null || B == null)
                return 0;
             
            // One entry wins outright only when both its angle and its distance are smaller;
            // otherwise distance decides. For example, (30°, 5 m) sorts before (10°, 8 m).
            if (A.angle > B.angle && A.dist > B.dist)
                return 1;

            if (A.angle < B.angle && A.dist < B.dist)
                return -1;

            return A.dist.CompareTo(B.dist);
        }
    }
}
