/*
 * Scrolls a row of cells horizontally by moving their parent, with flick inertia and a bounce back
 * to bound markers. Start registers this handler on the background collider and on every cell's
 * DalrorenTouchEventHandler, which forward swipe calls here, and it records the leftmost and
 * rightmost cells. During a drag, OnSwipe shifts CellsParent by each move's x delta. On release,
 * OnSwipeEnd either bounces the row back inside minBoundTrans and maxBoundTrans or starts an
 * inertia tween. canSwipe and IsBringBackAnimOn are shared by the drag code and both coroutines,
 * so a new drag stops inertia but not a bounce.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DalrorenScollHandler : MonoBehaviour {
    public enum                 SwipeDir {Vertical, Horizontal};
    public Transform            CellsBgCollider;
    public Transform            CellsParent;
    public Transform            CameraTrans;
    public Transform            minBoundTrans;
    public Transform            maxBoundTrans;

    /// <summary>
    /// Filled from CellsParent's children in Start; cells added later are only seen after
    /// ForcefullyOnStart runs.
    /// </summary>
    private List<Transform>     cellsList;

    private Vector3             cellsParentPos;
    private Vector3             initialSwipePos;
    private Vector3             currSwipePos;
    private Vector3             swipeDiff;

    /// <summary>
    /// These are the leftmost and rightmost cells in world x, which the tweens compare against the
    /// bound markers.
    /// </summary>
    private Transform           minCell;
    private Transform           maxCell;

    private float               prevTime;
    private float               diffTime;

    private Vector3             prevPos;
    private Vector3             diffPos;

    private bool                canSwipe = true;
    private bool                IsBringBackAnimOn;

    public SwipeDir             swipeDir;

    private float               bringBackSpeed = 0.5f;

    // Use this for initialization
    void Start () {
        CellsBgCollider.GetComponent<DalrorenTouchEventHandler>().DalrorenScrollHandler = this;
        PopulateCellsList ();
        CalculateMinAndMaxCellPos ();        
    }

    /// <summary>
    /// Re-runs the Start setup, so a changed set of cells is registered and the min and max cells
    /// are found again.
    /// </summary>
    public void ForcefullyOnStart() {
        Start ();
    }

    void PopulateCellsList() {
        cellsList = new List<Transform> ();
        int childCount = CellsParent.childCount;
        for(int i = 0; i < childCount; i++) {
            // Every child must have an DalrorenTouchEventHandler, or this line throws.
            CellsParent.GetChild (i).GetComponent<DalrorenTouchEventHandler>().DalrorenScrollHandler = this;
            cellsList.Add (CellsParent.GetChild (i));
        }
    }

    void CalculateMinAndMaxCellPos() {
        // Any real cell position replaces these starting values; because the tests use <= and >=,
        // a tie goes to the later child.
        float tempMinPos = 100000000;
        float tempMaxPos = -10000000;

        foreach(Transform cellTrans in cellsList) {
            switch(swipeDir) {
                case SwipeDir.Horizontal:
                    if (cellTrans.position.x <= tempMinPos) {
                        minCell = cellTrans;
                        tempMinPos = cellTrans.position.x;
                    }
                    if (cellTrans.position.x >= tempMaxPos) {
                        maxCell = cellTrans;
                        tempMaxPos = cellTrans.position.x;
                    }
                    break;

                // Vertical mode only tracks the extreme values and leaves minCell and maxCell
                // unset.
                case SwipeDir.Vertical:
                    if (cellTrans.position.y <= tempMinPos) {
                        tempMinPos = cellTrans.position.y;
                    }
                    if (cellTrans.position.y >= tempMaxPos) {
                        tempMaxPos = cellTrans.position.y;
                    }
                    break;
            }
        }
    }

    public void OnSwipeStart(Vector3 tapPosition, GameObject touchedGObj) {
        initialSwipePos = tapPosition;
        // Seeding prevPos means the first OnSwipe moves the row by the distance from the touch
        // start.
        prevPos = tapPosition;
        prevTime = Time.timeSinceLevelLoad;
    }

    public void OnSwipe(Vector3 tapPosition, GameObject touchedGObj) {
        diffPos = tapPosition - prevPos;
        diffTime = Time.timeSinceLevelLoad - prevTime;

        // A new drag re-enables swiping, which also makes a running inertia tween see canSwipe and
        // stop; during a bounce the flag stays false, so the drag cannot move the row.
        if (!IsBringBackAnimOn) {
            canSwipe = true;
        }

        switch (swipeDir) {
            case SwipeDir.Horizontal:
                if (canSwipe) {
                    cellsParentPos = CellsParent.transform.position;
                    // Only x changes, so the row follows the finger one-to-one in world units.
                    CellsParent.transform.position = new Vector3(cellsParentPos.x + diffPos.x, cellsParentPos.y, cellsParentPos.z);
                }                
                break;

            case SwipeDir.Vertical:
                break;
        }

        prevPos = tapPosition;
        prevTime = Time.timeSinceLevelLoad;
    }

    public void OnSwipeEnd(Vector3 tapPosition, GameObject touchedGObj) {
        // The last move's distance and time give the release velocity that OnScroll uses.
        diffPos = tapPosition - prevPos;
        diffTime = Time.timeSinceLevelLoad - prevTime;
        
        // Out of bounds wins: a bounce runs instead of inertia, never both.
        bool hasbounceBack = BringBackToBoundPos ();
        if (!hasbounceBack)
            OnScroll ();

        prevPos = tapPosition;
        prevTime = Time.timeSinceLevelLoad;
    }

    public void OnScroll() {
        switch (swipeDir) {
            case SwipeDir.Horizontal:
                // Turns the last delta into a per-frame step: 0.5 units over 0.05 s is 10 units/s,
                // and times 0.02 that is 0.2 units per frame.
                float speed = diffPos.x / diffTime * 0.02f;
    
                // Moving right brings the leftmost cell toward the left bound, and moving left
                // brings the rightmost cell toward the right bound; a speed of zero starts
                // nothing.
                if (speed > 0) {
                    if (this.gameObject.activeInHierarchy)
                    StartCoroutine(ScrollTweenAnimation (minCell, speed, minBoundTrans));
                } else if (speed < 0) {
                    if (this.gameObject.activeInHierarchy)
                    StartCoroutine(ScrollTweenAnimation (maxCell, speed, maxBoundTrans));
                }

                break;

            case SwipeDir.Vertical:
                break;
        }
    }

    public IEnumerator ScrollTweenAnimation(Transform cell, float speed, Transform bound) {
        Vector3 cellParentPos = CellsParent.transform.position;
        canSwipe = false;

        switch (swipeDir) {
            case SwipeDir.Horizontal:
                // The tween stops when the object is deactivated, when a drag sets canSwipe, when
                // the speed is zero, or when the tracked cell sits exactly on its bound.
                while(this.gameObject.activeInHierarchy && !canSwipe && speed != 0.0f && cell.position.x != bound.position.x) {
                    yield return new WaitForEndOfFrame ();

                    cellParentPos = CellsParent.transform.position;

                    if (speed < 0.0f) {
                        if (cell.position.x + speed >= bound.position.x) {
                            CellsParent.transform.position = new Vector3(cellParentPos.x + speed, cellParentPos.y, cellParentPos.z);
                        } else {
                            // If the next step would pass the bound, the parent shifts by exactly
                            // bound minus cell, so the cell lands on the bound.
                            CellsParent.transform.position = new Vector3 (cellParentPos.x + (bound.position.x - cell.position.x), cellParentPos.y, cellParentPos.z);
                        }
                    } else if (speed > 0.0f) {
                        if (cell.position.x + speed <= bound.position.x) {
                            CellsParent.transform.position = new Vector3(cellParentPos.x + speed, cellParentPos.y, cellParentPos.z);
                        } else {
                            CellsParent.transform.position = new Vector3 (cellParentPos.x + (bound.position.x - cell.position.x), cellParentPos.y, cellParentPos.z);
                        }
                    }

                    // Each frame keeps 95% of the speed: 0.2, then 0.19, then 0.1805, and so on.
                    speed = Mathf.Lerp (speed, 0.0f, 0.05f);
                }
                break;
        }

        canSwipe = true;
    }

    public bool BringBackToBoundPos() {
        switch (swipeDir) {
            case SwipeDir.Horizontal:
                // minCell at or right of the left bound means the row was dragged too far right,
                // so it slides left; the next check mirrors this and slides the row right. A cell
                // sitting exactly on a bound still counts, so inertia is skipped.
                if (minBoundTrans.position.x <= minCell.position.x) {
                    if (this.gameObject.activeInHierarchy)
                    StartCoroutine (StartBringBackAnim (minCell, -bringBackSpeed, minBoundTrans));
                    return true;
                } else if (maxBoundTrans.position.x >= maxCell.position.x) {
                    if (this.gameObject.activeInHierarchy) 
                    StartCoroutine (StartBringBackAnim (maxCell, bringBackSpeed, maxBoundTrans));
                    return true;
                }
                break;

            case SwipeDir.Vertical:
                break;
        }

        return false;
    }

    private IEnumerator StartBringBackAnim(Transform cell, float speed, Transform bound) {
        // Stops OnSwipe from re-enabling swiping until the bounce ends.
        IsBringBackAnimOn = true;
        Vector3 cellParentPos = CellsParent.transform.position;
        canSwipe = false;
        bool hasFinished = false;

        switch (swipeDir) {
            case SwipeDir.Horizontal:
                // The row moves a fixed 0.5 units per frame: with the bound at -3 and the cell at
                // -2, the cell goes to -2.5 and then to -3, which ends the loop, and any
                // overshooting step is cut short at the bound.
                while(this.gameObject.activeInHierarchy && cell.position.x != bound.position.x && !hasFinished) {
                    yield return new WaitForEndOfFrame ();

                    cellParentPos = CellsParent.transform.position;

                    if (speed < 0.0000f && !hasFinished) {
                        if (cell.position.x + speed >= bound.position.x) {
                            CellsParent.transform.position = new Vector3(cellParentPos.x + speed, cellParentPos.y, cellParentPos.z);
                        } else {
                            CellsParent.transform.position = new Vector3 (cellParentPos.x + (bound.position.x - cell.position.x), cellParentPos.y, cellParentPos.z);
                            hasFinished = true;
                        }
                    } else if (speed > 0.0000f && !hasFinished) {
                        if (cell.position.x + speed <= bound.position.x) {
                            CellsParent.transform.position = new Vector3(cellParentPos.x + speed, cellParentPos.y, cellParentPos.z);
                        } else {
                            CellsParent.transform.position = new Vector3 (cellParentPos.x + (bound.position.x - cell.position.x), cellParentPos.y, cellParentPos.z);
                            hasFinished = true;
                        }
                    }
                }
                break;
        }

        canSwipe = true;
        IsBringBackAnimOn = false;
    }

    public class DalrorenTouches
    {
        public Vector3  tapPos;
        public float    tapTime;

        public DalrorenTouches(Vector3 tpPos, float tpTime)
        {
            tapPos = tpPos;
            tapTime = tpTime;
        }
    }
}
