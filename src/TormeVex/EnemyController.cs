/*
 * Drives a guard that patrols a list of waypoints, looks around at each one, and chases the player
 * through a NavMesh agent once it sees them. Each frame Update picks one behaviour. The guard
 * chases while the player is seen, or while the player is still within follow range after being
 * seen. Otherwise, if no enemy listed earlier is within five units, it chases on alarm, walks back
 * to its route, or patrols. MoveEnemy, NextWayPoint, StartLookAround and LookAround share the
 * waypoint index, the direction and the pause state. LateUpdate then pins the guard to height zero
 * and an upright rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TormeVex
{
  public class EnemyController : Opponent
  {

    public bool circle = false;
    public GameObject[] defaultWayPoints;
    /// <summary>
    /// Index into defaultWayPoints of the waypoint being walked to; NextWayPoint moves it by
    /// wayPointDirection.
    /// </summary>
    private int currentWayPoint = 0;
    public float speedMove = 12.0f;
    public float speedTurn = 180.0f;
    private int currentBreadcrump = 0;
    public GameObject breadcrumbEnemy;
    private int breadcrumbEnemyCount = 0;
    private GameObject targetWayPoint;
    private GameObject returnWayPoint;
    /// <summary>
    /// Vector3.zero means no return target has been chosen yet; Update picks one on the first frame
    /// of returning and resets it to zero on arrival.
    /// </summary>
    private Vector3 returnPathTarget = Vector3.zero;
    private UnityEngine.NavMeshAgent agent;
    private bool detected;
    private bool lastHideWayPoints = false;
    private bool returningToDefaultPath = false;
    private float lastBreadcrumbTime = 0;
    private Vector3 lastBreadcrumbPositon;
    /// <summary>
    /// Breadcrumbs this guard dropped, newest on top, so ReturnToDefaultPath retraces them in
    /// reverse order.
    /// </summary>
    private Stack<GameObject> passedBreadcrumbs;
    /// <summary>
    /// Either 1 or -1; it flips at the ends of a non-circular route, so the guard walks back and
    /// forth.
    /// </summary>
    private int wayPointDirection = 1;
    /// <summary>
    /// Holds 5 when the reached waypoint has no wait, or else the GameTime at which looking around
    /// began. In both cases a positive value with lookingAround false tells MoveEnemy the waypoint
    /// is finished.
    /// </summary>
    private float pauseTime;
    public Color wayPointColor = new Color(1, 0, 1, 0.25f);
    private bool lookingAround = false;
    private bool waypointReached = false;
    /// <summary>
    /// Yaw that a guard with fewer than two waypoints turns back to after each look-around.
    /// </summary>
    private float lookAroundStartRotation;
    private float lookAroundRotation;
    private float leftTurnDuration;
    private float rightTurnDuration;
    /// <summary>
    /// Yaw read and updated on each frame of a look-around turn; public so it can be watched.
    /// </summary>
    public float currentRotation;

    void Start()
    {
      base.Start();
      if (addViewConeAndArea)
      {
        AddViewConeAndArea();
      }
      else
      {
        RemoveViewConeAndArea();
      }
      

      SetupViewCone();
      ShowViewArea();
      passedBreadcrumbs = new Stack<GameObject>();

      // Runs before ShowEnemy, so a guard without a route first gets a single waypoint at its
      // spawn point.
      CreateDefaultWayPoint();
      // Records the spawn yaw, which a single-waypoint guard restores after each look-around.
      lookAroundStartRotation = transform.rotation.eulerAngles.y;
      agent = GetComponent<UnityEngine.NavMeshAgent>();
      Debug.Log(transform.name + ": found navmesh agent "+ agent);

      // Sets the recorded last shot one reload time in the past, so a full reload time has already
      // passed at spawn.
      lastTimeFired = GameTime.time - reloadTime;
      ChangeColor(dumpManager.color1);
      ShowEnemy();
    }

    /// <summary>
    /// Puts the guard on the first waypoint and advances the index, so patrol heads for the next
    /// waypoint rather than the one it stands on.
    /// </summary>
    void ShowEnemy()
    {
      if (defaultWayPoints.Length > 0)
      {
        if (defaultWayPoints[0] != null)
        {
          transform.position = defaultWayPoints[0].transform.position;
          NextWayPoint();
        }
      }
    }

    /// <summary>
    /// Tints every MeshRenderer in the guard's hierarchy. Reading Renderer.material gives each
    /// renderer its own material instance, so other objects that share the material keep their
    /// colour.
    /// </summary>
    void ChangeColor(Color color)
    {
      MeshRenderer[] allChildren = GetComponentsInChildren<MeshRenderer>();
      for (int i = 0; i < allChildren.Length; i++)
      {
        MeshRenderer child = allChildren[i];
        child.material.color = color;
      }
    }

    /// <summary>
    /// Runs one patrol frame: walk to the current waypoint, then on arrival look around and
    /// advance. A waypoint counts as reached within 0.2 units. The guard only walks when the route
    /// has more than one waypoint, so a single-waypoint guard stands still and only looks around.
    /// </summary>
    void MoveEnemy()
    {
      if (defaultWayPoints != null && defaultWayPoints.Length > 0)
      {
        int skip = 0;
        currentWayPoint = currentWayPoint % defaultWayPoints.Length;

        // Workaround: skip empty waypoints
        while (defaultWayPoints[currentWayPoint] == null)
        {
          NextWayPoint();
          skip++;
          // Caps the search at one pass over the route plus one step, so a route made only of
          // empty entries ends the loop instead of spinning forever.
          if (skip > defaultWayPoints.Length)
          {
            break;
          }
        }

        if (defaultWayPoints[currentWayPoint])
        {
          targetWayPoint = defaultWayPoints[currentWayPoint];
          if ((transform.position - targetWayPoint.transform.position).magnitude < 0.2f)
          {
            waypointReached = true;
          }

          // At a reached waypoint these branches run in turn over several frames. First comes the
          // start of looking around, which sets pauseTime. Next, LookAround runs until it reports
          // done. Last, with lookingAround false and pauseTime positive, the index advances and
          // the pause state is cleared.
          if (waypointReached)
          {
            if (!lookingAround && pauseTime <= 0)
            {
              lookingAround = StartLookAround(targetWayPoint);
            }
            else if (lookingAround)
            {
              lookingAround = LookAround(targetWayPoint);
            }
            else
            {
              NextWayPoint();
              pauseTime = 0;
              waypointReached = false;
            }
          }

          if (!waypointReached)
          {
            if (defaultWayPoints.Length > 1)
            {
              // Turns and steps toward the target by at most the per-frame amounts, so the guard
              // turns while walking instead of snapping to face the target.
              transform.forward = Vector3.RotateTowards(transform.forward, targetWayPoint.transform.position - transform.position, speedTurn * Time.deltaTime, 0.0f);
              transform.position = Vector3.MoveTowards(transform.position, targetWayPoint.transform.position, speedMove * Time.deltaTime);
            }
          }
        }
      }
    }

    /// <summary>
    /// Advances past null route entries with the same one-pass cap as MoveEnemy; Update uses it
    /// when choosing a return target.
    /// </summary>
    void SkipEmptyWaypoints()
    {
      if (defaultWayPoints != null && defaultWayPoints.Length > 0)
      {
        int skip = 0;

        // Workaround: skip empty waypoints
        while (defaultWayPoints[currentWayPoint] == null)
        {
          NextWayPoint();
          skip++;
          if (skip > defaultWayPoints.Length)
          {
            break;
          }
        }
      }
    }

    /// <summary>
    /// Walks back along this guard's own breadcrumbs, newest first, and destroys each one it
    /// reaches. It stops retracing once two or fewer crumbs remain on the stack. Arrival needs the
    /// exact position, which MoveTowards reaches because it never overshoots its target.
    /// </summary>
    void ReturnToDefaultPath()
    {
      if (returnWayPoint == null && passedBreadcrumbs.Count > 2){
        returnWayPoint = passedBreadcrumbs.Pop();
      }
      if (transform.position == returnWayPoint.transform.position) {
        if(passedBreadcrumbs.Count > 2){
          Destroy(returnWayPoint);
          returnWayPoint = passedBreadcrumbs.Pop();
        }
        else {
          returningToDefaultPath = false;
          returnWayPoint = null;
        }
      }
      if (returnWayPoint != null) {
        transform.forward = Vector3.RotateTowards (transform.forward, returnWayPoint.transform.position - transform.position, speedTurn * Time.deltaTime, 0.0f);
        transform.position = Vector3.MoveTowards(transform.position, returnWayPoint.transform.position, speedMove * Time.deltaTime);
      }
    }

    /// <summary>
    /// Drops a copy of the breadcrumbEnemy prefab at the given crumb's position and pushes it on
    /// the stack. This happens only when game time has moved on and the guard has walked more than
    /// one unit since the last drop.
    /// </summary>
    void LeaveBreadcrumb(GameObject breadCrumb)
    {
      Vector3 walked = transform.position - lastBreadcrumbPositon;
      float diff = walked.magnitude;
      float now = Mathf.Abs(GameTime.time);

      if (now > lastBreadcrumbTime && diff > 1)
      {
        breadcrumbEnemyCount++;

        GameObject myBreadCrump = (GameObject)Instantiate(breadcrumbEnemy, breadCrumb.transform.position, Quaternion.identity);
        passedBreadcrumbs.Push(myBreadCrump);

        lastBreadcrumbTime = now;
        lastBreadcrumbPositon = transform.position;
      }
    }

    void FollowPlayerNavMesh()
    {
      agent.SetDestination(player.transform.position);
    }

    /// <summary>
    /// Steers along the player's trail in dumpManager.breadcrumbs by index. It moves on to the next
    /// crumb within 0.05 units and holds at the last crumb, so a guard that catches up waits at the
    /// end of the trail.
    /// </summary>
    void FollowPlayer()
    {
      targetWayPoint = dumpManager.breadcrumbs[currentBreadcrump];
      transform.forward = Vector3.RotateTowards(transform.forward, targetWayPoint.transform.position - transform.position, speedTurn * Time.deltaTime, 0.0f);
      transform.position = Vector3.MoveTowards(transform.position, targetWayPoint.transform.position, speedMove * Time.deltaTime);
      float distanceTarget = (transform.position - targetWayPoint.transform.position).magnitude;
      Vector3 walked = transform.position - lastBreadcrumbPositon;
      float diff = walked.magnitude;
      float now = Mathf.Abs(GameTime.time);

      // Same time check and one-unit distance check as in LeaveBreadcrumb; both methods record the
      // drop time and position.
      if (now > lastBreadcrumbTime && diff > 1)
      {
        LeaveBreadcrumb(targetWayPoint);
        lastBreadcrumbTime = now;
        lastBreadcrumbPositon = transform.position;
      }

      if( distanceTarget < 0.05f && currentBreadcrump < (dumpManager.breadcrumbs.Count - 1))
      {
        currentBreadcrump++;
      }
    }

    /// <summary>
    /// On a circular route the index steps and wraps: with 4 waypoints, index 3 goes to 0.
    /// Otherwise the route ping-pongs. With 3 waypoints at index 2 and direction 1, the next index
    /// 3 equals the length, so the direction flips to -1, the index becomes 1 and the guard turns
    /// color2.
    /// </summary>
    void NextWayPoint()
    {
      if (circle && defaultWayPoints.Length > 0 ) {
        currentWayPoint = currentWayPoint + wayPointDirection;
        currentWayPoint = currentWayPoint % defaultWayPoints.Length;
      } else  {
        int nextWayPoint = currentWayPoint + wayPointDirection;
        if (nextWayPoint == defaultWayPoints.Length || nextWayPoint == -1)
        {
          wayPointDirection = wayPointDirection * -1;
          ChangeColor(dumpManager.color2);
        }
        currentWayPoint = currentWayPoint + wayPointDirection;
      }
    }

    /// <summary>
    /// The chase checks come first and set detected, and the patrol branch runs only when the guard
    /// is not detected, so a seen player overrides patrol.
    /// </summary>
    void Update()
    {
      if (dumpManager != null && !GameTime.IsPaused && !GameTime.LevelIsFinished)
      {
        if (player != null)
        {
          float distanceToPlayer = PlayerDistance();
          // Full detection needs all three tests to pass: range, view cone and line of sight. Only
          // this branch fires.
          if (distanceToPlayer < detectionDistance && WithinViewCone() && PlayerInLineOfSight())
          {
            FollowPlayerNavMesh();
            ChangeColor(dumpManager.color1);
            Fire();
            detected = true;
            returningToDefaultPath = true;
          }
          else if (distanceToPlayer < followDistance && detected)
          {
            FollowPlayerNavMesh();
            ChangeColor(dumpManager.color1);
            detected = true;
            returningToDefaultPath = true;
          }
          else
          {
            ChangeColor(dumpManager.color2);
            detected = false;
          }
        }
        // When an enemy listed earlier in dumpManager.enemies is within five units, this whole
        // branch is skipped for the frame.
        if (!detected && SavetyClearance())
        {
          if (dumpManager.alarmPlaying && PlayerInRange())
          {
            FollowPlayerNavMesh();
            returningToDefaultPath = true;
          }
          else if (returningToDefaultPath)
          {
            // Chooses the return target once: advance the index, wrap it, skip empty entries, then
            // store that waypoint's position.
            if (returnPathTarget == Vector3.zero)
            {
              NextWayPoint();
              currentWayPoint = currentWayPoint % defaultWayPoints.Length;
              SkipEmptyWaypoints();
              returnPathTarget = defaultWayPoints[currentWayPoint].transform.position;
            }
            else
            {
              // The destination is sent again every frame. On arrival within 0.2 units the agent's
              // path is cleared and patrol movement takes over.
              agent.SetDestination(returnPathTarget);
              if ((transform.position - returnPathTarget).magnitude < 0.2f)
              {
                returningToDefaultPath = false;
                returnPathTarget = Vector3.zero;
                agent.ResetPath();
              }
            }
          }
          else
          {
            // Resets the trail index so a later FollowPlayer starts at the first crumb.
            currentBreadcrump = 0;
            MoveEnemy();
          }
        }

        // Compares against the cached setting, so visibility is applied only when the manager's
        // setting changes.
        if (dumpManager.hideWayPoints != lastHideWayPoints)
        {
          ToggleWayPointVisibility();
        }
        dumpManager.AlarmOff();

        // Rebuilds the view area and cone only when the detection distance, view angle or rotation
        // angle changed since the last rebuild.
        if (detectionDistance != lastDetectionDistance || viewAngle != lastViewAngle || rotationAngle != lastRotationAngle)
        {
          ShowViewArea();
          ShowViewCone();
          lastDetectionDistance = detectionDistance;
          lastViewAngle = viewAngle;
          lastRotationAngle = rotationAngle;
        }

        if (showVectors)
        {
          DebugShowVectors();
        }
      }
      else 
      {
        Debug.Log("DumpManager not found.");
      }
    }

    /// <summary>
    /// Returns true only when the waypoint has a WayPoint component with a positive timeToWait. In
    /// that case pauseTime holds the start time, and on multi-waypoint routes the current yaw
    /// becomes the look-around origin. Otherwise pauseTime stays 5 and MoveEnemy moves on in the
    /// next frame.
    /// </summary>
    public bool StartLookAround(GameObject waypointContainer)
    {
      bool startedLookAround = false;
      
      pauseTime = 5;

      WayPoint waypoint = waypointContainer.GetComponent<WayPoint>();
      if (waypoint != null && waypoint.timeToWait > 0)
      {
        pauseTime = GameTime.time;
        startedLookAround = true;
        if(defaultWayPoints.Length > 1)
        {
          lookAroundStartRotation = transform.rotation.eulerAngles.y;
        }
      }



      return startedLookAround;
    }

    /// <summary>
    /// Returns false once more than timeToWait seconds have passed since pauseTime. Until then it
    /// turns the guard each frame at the speed of the current phase. A waypoint without a WayPoint
    /// component makes it return true.
    /// </summary>
    public bool LookAround(GameObject waypointContainer)
    {
      bool stillLooking = true;

      WayPoint waypoint = waypointContainer.GetComponent<WayPoint>();
      if (waypoint != null && lookingAround)
      {
        float time = GameTime.time - pauseTime;

        //check if we're done looking around
        if (time > waypoint.timeToWait)
        {
          stillLooking = false;
          

          // ensure we're seeing the right direction
          if(defaultWayPoints.Length < 2)
          {
            transform.rotation = Quaternion.Euler(0, lookAroundStartRotation, 0);
          }
        }
        else
        {
          // Turn time is the wait minus both pauses. The turns sweep out and back twice the total
          // angle at even speed, with a pause at each turning point.
          float remainingTime = waypoint.timeToWait - 2 * waypoint.waitOnTurn;
          // When the two pauses use up the whole wait, no turning happens and the guard just
          // waits.
          if(remainingTime > 0)
          {
            float totalRotation = Mathf.Abs(waypoint.rotateLeft) + Mathf.Abs(waypoint.rotateRight);
            float rotationSpeed = totalRotation * 2 / remainingTime;
            // The left turn is negative yaw; the right leg uses the opposite sign.
            float rotationDirection = -1;
            // Example: left 90, right 90, wait 10, pause 2. remainingTime is 6, the speed is 60
            // degrees a second, the left leg lasts 3 and the right leg 3.
            leftTurnDuration = (waypoint.rotateLeft / totalRotation) * remainingTime;
            rightTurnDuration = remainingTime - leftTurnDuration;
            // In the example above the phases are: first wait from 1.5 to 3.5, right turn to 6.5,
            // second wait to 8.5, final left turn to 10. The yaw goes to -90, then to +90, then
            // back to 0 degrees.
            float firstWaitStart = leftTurnDuration / 2;
            float firstWaitEnd = firstWaitStart + waypoint.waitOnTurn;
            float secondWaitStart = firstWaitEnd + leftTurnDuration / 2 + rightTurnDuration / 2;
            float secondWaitEnd = secondWaitStart + waypoint.waitOnTurn;

            

            // The triggered timeFrame 
            float turnVelocity;
            if(time >= secondWaitEnd)
            {
              // this is the last turn that has to be skipped if specified
              if (waypoint.skipLastTurn)
              {
                // Skipping the last turn leaves the guard at the right end of the sweep, +90 in
                // the example.
                turnVelocity = 0;
              }
              else
              {
                // turn back left
                turnVelocity = rotationSpeed * rotationDirection;
              }
            }
            else if(time >= secondWaitStart)
            {
              // second wait
              turnVelocity = 0;
            }
            else if (time >= firstWaitEnd)
            {
              // turn right
              turnVelocity = rotationSpeed * rotationDirection * -1;
            }
            else if (time >= firstWaitStart)
            {
              // first wait
              turnVelocity = 0;
            }
            else
            {
              // first turn left
              turnVelocity = rotationSpeed * rotationDirection;
            }
            
            // just for debugging
            currentRotation = transform.rotation.eulerAngles.y;

            // Add the rotation
            currentRotation = currentRotation + turnVelocity * Time.deltaTime;
            transform.rotation = Quaternion.Euler(0, currentRotation, 0);
          }
        }
      }

      return stillLooking;
    }
   

    /// <summary>
    /// Sets every non-null route object active or inactive to match dumpManager.hideWayPoints. It
    /// records that setting so Update calls this again only after the setting changes.
    /// </summary>
    public void ToggleWayPointVisibility()
    {
      Debug.Log("Toggled Waypoint visibility");
      foreach (GameObject waypoint in defaultWayPoints)
      {
        // Empty route entries are skipped, as on patrol.
        if (waypoint == null)
        {
          continue;
        }
        if (dumpManager.hideWayPoints)
        {
          waypoint.SetActive(false);
        }
        else
        {
          waypoint.SetActive(true);
        }
        lastHideWayPoints = dumpManager.hideWayPoints;
      }
    }

    /// <summary>
    /// Straight-line distance, including any height difference.
    /// </summary>
    public float PlayerDistance()
    {
      Vector3 distanceV = (transform.position - player.transform.position);
      float distance = distanceV.magnitude;
      return distance;
    }

    /// <summary>
    /// Runs after the frame's movement and agent updates, flattening the guard onto y = 0 and
    /// removing any pitch or roll.
    /// </summary>
    void LateUpdate()
    {
      base.transform.position = new Vector3(base.transform.position.x, 0.0f, base.transform.position.z);
      base.transform.rotation = Quaternion.Euler(0f, base.transform.eulerAngles.y, 0f);
    }

    /// <summary>
    /// Checks only the enemies listed before this one in dumpManager.enemies and stops at its own
    /// entry. So the first listed enemy is always clear and later ones give way. Example: with
    /// enemies A, B and C, C is blocked if A or B is under 5 units away, while A never is.
    /// </summary>
    bool SavetyClearance()
    {
      bool clear = true;

      foreach (GameObject opponent in dumpManager.enemies)
      {
        if(opponent.transform == transform)
        {
          break;
        }
        if ((opponent.transform.position - transform.position).magnitude < 5f)
        {
          clear = false;
          break;
        }
      }
      return clear;
    }

    /// <summary>
    /// Gives a guard with no route one waypoint at its own position, so it stands guard there. A
    /// waypoint made earlier by this method is recognised by its name and moved to the current
    /// position instead.
    /// </summary>
    private void CreateDefaultWayPoint()
    {
      if (defaultWayPoints.Length == 0)
      {
        GameObject waypoint = new GameObject();
        waypoint.transform.position = transform.position;
        waypoint.name = "Auto generated waypoint";


        defaultWayPoints = new GameObject[] { waypoint };
      }
      else if (defaultWayPoints.Length == 1 && defaultWayPoints[0].name == "Auto generated waypoint")
      {
        defaultWayPoints[0].transform.position = transform.position;
      }
    }
    
  }
}
