/*
 * Draws a scrollable chart of stored battle results: a grey grid, green dots at each score and
 * segments joining them, plus a marker object on the selected entry and text labels showing that
 * entry's fields. Init parses comma-separated result rows and picks a vertical scale from the top
 * score. PositionWithScore then lays out at most the last ten scores, and the plane switches
 * filter rows by their first field and lay them out again. Horizontal drags pass through
 * BeforeMove into Move, which shifts everything and, when an edge is crossed, recycles the end
 * grid line, dot and segment to the other side to bring in the next older or newer score.
 * allShowIndex, showPoints and the begin/end index fields are shared state that layout, scrolling
 * and selection all read and update, and ResetY puts the grid back in step with each fresh layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawMap : MonoBehaviour
{
    /// <summary>
    /// cYIndexFirst and cYIndexEnd are the linePoints indices of the first points of the leftmost
    /// and rightmost movable vertical lines in the initial layout; Move cycles beginYIndex and
    /// endYIndex between them in steps of two.
    /// </summary>
    private const int cYIndexFirst = 2;  //对应linePoints数组
    private const int cYIndexEnd = 20;   //对应linePoints数组
    List<float> scores = null;

    /// <summary>
    /// Parallel score tiers and captions. Init picks the first tier not below the top score, e.g. a
    /// top score of 1,500,000 gives 2,000,000 and caption 200W.
    /// </summary>
    private int[] scoreHigh = new int[] { 1000000, 2000000, 5000000, 10000000, 20000000, 50000000, 100000000 };
    private string[] maxStr = new string[] { "100W", "200W", "500W", "1000W", "2000W", "5000W", "10000W" };

    public GameObject[] scorePoints;
    public GameObject freeObject;
    public Camera camera;
    public UILabel[] labels;
    public BoxCollider mapCollider;
    public UILabel maxLabel;


    /// <summary>
    /// scoreDelta is the score per grid row, maxScore / 8, so a score is drawn at yBegin + score /
    /// scoreDelta * delta; it is assigned only in Init.
    /// </summary>
    private float scoreDelta = 0;
    private int maxScore = 0;

    private enum PlaneType
    {
        PlaneAll,
        plane1,
        plane2,
        plane3,
        plane4,
        plane5,
        plane6
    }
    private PlaneType planeType = PlaneType.PlaneAll;

    private VectorLine line;
    /// <summary>
    /// Grid geometry as start/end pairs, 40 points in all: indices 0–1 are the fixed left axis,
    /// 2–21 the ten vertical lines that scroll, 22–39 the nine horizontal lines that never move.
    /// </summary>
    private Vector2[] linePoints = new Vector2[40];
    private VectorLine line2;
    /// <summary>
    /// line2Points holds one start/end pair per segment, so segment k occupies entries 2k and 2k+1;
    /// dotPoints holds one screen position per visible score, in the same slot order as
    /// scorePoints.
    /// </summary>
    Vector2[] line2Points;
    private Vector2[] dotPoints;
    private Color[] dotColors;
    private VectorPoints dots;
    /// <summary>
    /// Off-screen local position where the selection marker is parked when its entry is not
    /// visible.
    /// </summary>
    Vector3 farPos = new Vector3(-1000, 0, 0);

    Vector2 lastPosition;
    float dragTotalDelta = 0;

    float delta;
    float xBegin, yBegin, xEnd, yEnd;

    /// <summary>
    /// moveYBeinIndex..moveYEndIndex is the inclusive linePoints range Move shifts; beginYIndex and
    /// endYIndex track which vertical line is currently leftmost and rightmost, since wrapping
    /// reorders them.
    /// </summary>
    int moveYEndIndex;
    int moveYBeinIndex = cYIndexFirst;

    int endYIndex;
    int beginYIndex;

    /// <summary>
    /// Slots in scorePoints/dotPoints of the leftmost and rightmost visible score; the ten slots
    /// form a ring, so these wrap between 0 and 9 while scrolling.
    /// </summary>
    int beginIndexPoint = 0;
    int endIndexPoint = 9;

    /// <summary>
    /// line2Points index of the rightmost and leftmost segment, wrapping the same way as the point
    /// slots.
    /// </summary>
    int endIndexLine2;
    int beginIndexLine2;
    /// <summary>
    /// rightMoveCount runs from 0 up to scores.Count - 10 and counts the older entries scrolled
    /// into view.
    /// </summary>
    int rightMoveCount;   //右移次数 只在节点中有意义
    /// <summary>
    /// showIndex is the selected entry's position in allShowIndex, and therefore in scores.
    /// </summary>
    int showIndex;
    /// <summary>
    /// Set by HighScore when it scrolls toward an off-screen top entry, so that the following
    /// AfterMoveHigh call selects it or nudges further.
    /// </summary>
    bool afterMoveHigh = false;

    /// <summary>
    /// allInfo keeps every parsed row; allShowIndex lists the rows passing the current plane
    /// filter, and entry k of scores describes row allShowIndex[k].
    /// </summary>
    private List<string[]> allInfo = new List<string[]>();
    private List<int> allShowIndex = new List<int>();

    /// <summary>
    /// Assigned in Start, so Instance is null until the first Start has run.
    /// </summary>
    private static DrawMap _drawMap;
    public static DrawMap Instance { get { return _drawMap; } }

    /// <summary>
    /// Node for one ring slot: index is its own slot, prePointIndex/nextPointIndex are its
    /// on-screen neighbours (-1 at the left and right ends), showIndex is the entry it currently
    /// shows.
    /// </summary>
    class Point
    {
        public int index;
        public int nextPointIndex;
        public int prePointIndex;
        public int showIndex;
    }
    private List<Point> showPoints = new List<Point>();
    private int topScore;

    private int _clickPointIndex;
    /// <summary>
    /// Write-only selection by slot: looks up the entry shown in that slot, shows its labels and
    /// moves the marker onto its object; does nothing when the filtered list is empty.
    /// </summary>
    public int clickPointIndex
    {
        set
        {
            if (scores.Count == 0)
            {
                return;
            }
            Debug.Log("set " + value);
            _clickPointIndex = value;
            showIndex = showPoints[_clickPointIndex].showIndex;
            ShowLabels(allShowIndex[showIndex]);
            freeObject.SetActive(true);
            freeObject.transform.position = scorePoints[_clickPointIndex].transform.position;
        }
    }

    void Start()
    {
        _drawMap = this;
        // The layout unit is one fifteenth of the screen width; the plot runs from 2.6 units in to
        // 2.5 units short of the right edge, and from 2.5 units below to 6.1 units above the
        // screen middle.
        delta = Screen.width / 15f;
        xBegin = delta * 2.6f;
        yBegin = Screen.height / 2f - delta * 2.5f;
        xEnd = Screen.width - delta * 2.5f;
        yEnd = Screen.height / 2f + delta * 6.1f;

        int i = 0;
        linePoints[i++] = new Vector2(xBegin, yBegin);
        linePoints[i++] = new Vector2(xBegin, yEnd);
        for (int x = 0; x < 10; x++)
        {
            linePoints[i++] = new Vector2(xBegin + x * delta, yBegin);
            linePoints[i++] = new Vector2(xBegin + x * delta, yEnd);
        }
        // moveYEndIndex becomes 21, the last point of the tenth vertical line, so the horizontal
        // lines added next lie outside the moving range.
        moveYEndIndex = i - 1;
        beginYIndex = cYIndexFirst;
        endYIndex = cYIndexEnd;

        // Nine horizontal lines, one per scoreDelta of score, from yBegin to yBegin + 8 units, the
        // top tier value landing on the highest.
        for (int y = 0; y < 9; y++)
        {
            linePoints[i++] = new Vector2(xBegin, yBegin + y * delta);
            linePoints[i++] = new Vector2(xEnd, yBegin + y * delta);
        }
        Init();
    }

    /// <summary>
    /// Lays out a fresh view of scores, which must be in step with allShowIndex: the last ten (or
    /// all, if fewer) go in slots 0 onward from left to right, the last entry is selected, and the
    /// ring and end indices restart. An empty list instead hides the points, clears the labels,
    /// parks the marker and disables the collider.
    /// </summary>
    private void PositionWithScore(List<float> scores)
    {
        this.scores = scores;
        if (scores.Count == 0)
        {
            mapCollider.enabled = false;
            ClearLabels();
            freeObject.transform.localPosition = farPos;
            for (int index = 0; index < scorePoints.Length; index++)
            {
                scorePoints[index].SetActive(false);
            }
            return;
        }
        else
        {
            mapCollider.enabled = true;
            if (line2 != null)
            {
                line2.active = true;
            }
        }
        float[] toShow;

        // Only ten fit; e.g. with 14 scores, entries 4–13 fill slots 0–9 and point.showIndex below
        // becomes 4 + slot.
        if (scores.Count > 10)
        {
            toShow = scores.GetRange(scores.Count - 10, 10).ToArray();
        }
        else
        {
            toShow = scores.ToArray();
        }

        _clickPointIndex = toShow.Length - 1;
        showIndex = allShowIndex.Count - 1;
        ShowLabels(allShowIndex[showIndex]);

        List<Vector2> newlinePoints = new List<Vector2>();

        showPoints.Clear();
        for (int i = 0; i < scorePoints.Length; i++)
        {
            if (i < toShow.Length)
            {
                Point point = new Point();
                point.index = i;
                point.nextPointIndex = i + 1;
                if ((i + 1) >= toShow.Length)
                {
                    point.nextPointIndex = -1;
                }
                point.prePointIndex = i - 1;
                if (scores.Count <= 10)
                {
                    point.showIndex = i;
                }
                else
                {
                    point.showIndex = scores.Count - 10 + i;
                }
                showPoints.Add(point);
                scorePoints[i].SetActive(true);
                // Height is the score measured in grid rows: with scoreDelta 250,000, a score of
                // 1,625,000 gives y = 6 and offsety = 0.5, so the dot sits 6.5 units above yBegin.
                int y = (int)(toShow[i] / scoreDelta);
                float offsety = (toShow[i] - y * scoreDelta) / scoreDelta;
                Vector3 v = Vector3.zero;
                v.x = xBegin + i * delta;
                v.y = yBegin + y * delta + offsety * delta;
                newlinePoints.Add(v);
                // Dots and segments live in screen space, while the clickable scorePoints objects
                // are moved to the matching world position through the camera.
                scorePoints[i].transform.position = camera.ScreenToWorldPoint(v);
            }
            else
            {
                scorePoints[i].SetActive(false);
            }
        }

        freeObject.transform.position = scorePoints[_clickPointIndex].transform.position;
        dotPoints = newlinePoints.ToArray();
        if (dots == null)
        {
            dots = new VectorPoints("Dots", dotPoints, null, 5.0f);
        }
        else
        {
            dots.Resize(dotPoints);
        }
        dots.SetColor(Color.green);
        dots.Draw();

        // Segment k joins dot k to dot k+1; e.g. three dots give [p0, p1, p1, p2]. With one score
        // no segments are built, and ShowLabels hides line2.
        if (toShow.Length > 1)
        {
            line2Points = new Vector2[2 * (newlinePoints.Count - 1)];

            for (int i = 0, j = 0; i < line2Points.Length; i += 2, j++)
            {
                line2Points[i] = newlinePoints[i - j];
                line2Points[i + 1] = newlinePoints[i + 1 - j];
            }

            if (line2 == null)
            {
                line2 = new VectorLine("Line2", line2Points, null, 2.0f);
            }
            else
            {
                line2.Resize(line2Points);
            }
            line2.Draw();
            endIndexLine2 = line2Points.Length - 2;
            beginIndexLine2 = 0;
        }
        endIndexPoint = toShow.Length - 1;
        beginIndexPoint = 0;
        rightMoveCount = 0;
    }

    /// <summary>
    /// index is a row of allInfo, not a position in allShowIndex. Label j shows field j+1 of that
    /// row, and label 10 is blank when its field is 0. Showing labels also turns the dots, segments
    /// and marker back on.
    /// </summary>
    void ShowLabels(int index)
    {
        if (dots != null)
        {
            dots.active = true;
        }
        if (line2 != null)
        {
            if (scores.Count == 1)
            {
                line2.active = false;
            }
            else
            {
                line2.active = true;
            }
        }
        freeObject.SetActive(true);
        for (int j = 0; j < labels.Length; j++)
        {
            if (j == 10)   //no
            {
                Debug.Log("allInfo [index] [i+1]=" + allInfo[index][j + 1]);
                if (allInfo[index][j + 1].Equals("0"))
                {
                    labels[j].text = string.Empty;
                }
                else
                {
                    labels[j].text = allInfo[index][j + 1];
                }
            }
            else
            {
                labels[j].text = allInfo[index][j + 1];
            }
        }
    }
    /// <summary>
    /// Hides dots and segments and blanks every label; the marker is not moved here.
    /// </summary>
    void ClearLabels()
    {
        if (dots != null)
        {
            dots.active = false;
        }
        if (line2 != null)
        {
            line2.active = false;
        }
        for (int j = 0; j < labels.Length; j++)
        {
            labels[j].text = string.Empty;
        }
    }

    /// <summary>
    /// Reloads all rows from PlayerData and returns to the all-planes view; each row is
    /// comma-separated with the plane type in field 0 and the score in field 2, which must parse as
    /// an integer here.
    /// </summary>
    void Init()
    {
        planeType = PlaneType.PlaneAll;
        List<float> toShow = new List<float>();
        List<string> results = PlayerData.Instance.GetBattleResult();
        allShowIndex.Clear();
        allInfo.Clear();
        for (int i = 0; i < results.Count; i++)
        {
            allInfo.Add(results[i].Split(','));
            toShow.Add(int.Parse(allInfo[i][2]));
            allShowIndex.Add(i);
        }

        GetHighScore();
        // If the top score is above the largest tier, no tier matches and the scale, caption and
        // maxScore keep their previous values.
        for (int i = 0; i < scoreHigh.Length; i++)
        {
            if (topScore <= scoreHigh[i])
            {
                Debug.Log("topScore=" + topScore);
                maxLabel.text = maxStr[i];
                maxScore = scoreHigh[i];
                scoreDelta = maxScore / 8.0f;
                break;
            }
        }

        PositionWithScore(toShow);

        // ResetY runs after the layout here; both leave rightMoveCount at 0, so grid and dots
        // start from their initial positions.
        ResetY();
    }

    /// <summary>
    /// Creates the grid on first use; afterwards it restores the axis and ten vertical lines to
    /// their Start positions (horizontal lines are never moved) and resets the wrap indices, so
    /// grid and a freshly laid-out chart start aligned.
    /// </summary>
    void ResetY()
    {
        if (line == null)
        {
            line = new VectorLine("Line", linePoints, null, 2.0f);
            line.SetColor(Color.gray);
        }
        else
        {
            int i = 0;
            linePoints[i++] = new Vector2(xBegin, yBegin);
            linePoints[i++] = new Vector2(xBegin, yEnd);
            for (int x = 0; x < 10; x++)
            {
                linePoints[i++] = new Vector2(xBegin + x * delta, yBegin);
                linePoints[i++] = new Vector2(xBegin + x * delta, yEnd);
            }

            line.Resize(linePoints);
            moveYEndIndex = i - 1;
        }

        line.Draw();
        beginYIndex = cYIndexFirst;
        endYIndex = cYIndexEnd;

        rightMoveCount = 0;
    }

    /// <summary>
    /// Recycles one ring slot to the opposite end during a scroll. With moveRight it goes left of
    /// the current left end with showIndex one lower, and its old left neighbour becomes the right
    /// end; otherwise it goes right of the right end with showIndex one higher. It must run before
    /// Move updates beginIndexPoint/endIndexPoint, which it reads as the current ends.
    /// </summary>
    void SetScorePosition(float score, int pointIndex, float x, int line2Index, bool moveRight)
    {
        Point point = showPoints[pointIndex];
        if (moveRight)
        {
            showPoints[point.prePointIndex].nextPointIndex = -1;
            point.prePointIndex = -1;
            point.nextPointIndex = beginIndexPoint;

            point.showIndex = showPoints[beginIndexPoint].showIndex - 1;

            showPoints[beginIndexPoint].prePointIndex = point.index;
        }
        else
        {
            showPoints[point.nextPointIndex].prePointIndex = -1;
            point.nextPointIndex = -1;
            point.prePointIndex = endIndexPoint;

            point.showIndex = showPoints[endIndexPoint].showIndex + 1;

            showPoints[endIndexPoint].nextPointIndex = point.index;
            Debug.Log("p.nextPointIndex=" + point.nextPointIndex);

        }

        int y = (int)(score / scoreDelta);
        float offsety = (score - y * scoreDelta) / scoreDelta;
        dotPoints[pointIndex].x = x;
        dotPoints[pointIndex].y = yBegin + y * delta + offsety * delta;
        // Only the end of the recycled segment that touches the new dot is set here; Move sets the
        // other end afterwards.
        if (moveRight)
        {
            line2Points[line2Index].y = dotPoints[pointIndex].y;
        }
        else
        {
            line2Points[line2Index + 1].y = dotPoints[pointIndex].y;
        }
        scorePoints[pointIndex].transform.position = camera.ScreenToWorldPoint(dotPoints[pointIndex]);
    }

    #region 回调
    /// <summary>
    /// Unity calls OnEnable before the first Start, when the geometry is not yet computed, so the
    /// first enable only reactivates and Start does the loading; each later enable reloads through
    /// Init. firstEnable is static, shared by all instances, and OnDestroy sets it back.
    /// </summary>
    void OnEnable()
    {
        if (dots != null)
        {
            dots.active = true;
        }
        if (line2 != null)
        {
            line2.active = true;
        }
        if (line != null)
        {
            line.active = true;
        }

        if (firstEnable)
        {
            firstEnable = false;
        }
        else
        {
            Init();
        }
    }

    /// <summary>
    /// The vector objects are switched off here and back on in OnEnable, so they do not stay on
    /// screen while the chart is disabled.
    /// </summary>
    void OnDisable()
    {
        if (line != null)
        {
            line.active = false;
        }
        if (line2 != null)
        {
            line2.active = false;
        }
        if (dots != null)
        {
            dots.active = false;
        }
    }

    void OnDestroy()
    {
        firstEnable = true;
    }

    /// <summary>
    /// Records the touch position at press so that the first OnDrag measures from there.
    /// </summary>
    void OnPress(bool isPressed)
    {
        Debug.Log("DrawMap OnPress");
        if (isPressed)
        {
            lastPosition = UICamera.lastTouchPosition;
        }
    }
    private static bool firstEnable = true;
    /// <summary>
    /// Uses the change in the last touch x since the previous event rather than deltaDrag, so only
    /// horizontal movement scrolls.
    /// </summary>
    void OnDrag(Vector2 deltaDrag)
    {
        float dragOffset = UICamera.lastTouchPosition.x - lastPosition.x;
        lastPosition = UICamera.lastTouchPosition;
        BeforeMove(dragOffset);
    }
    #endregion 

    /// <summary>
    /// Splits a drag into whole steps of delta plus a remainder, because Move wraps at most one
    /// grid line and dot per call; e.g. 2.5 × delta becomes Move(delta), Move(delta), Move(0.5 ×
    /// delta).
    /// </summary>
    void BeforeMove(float offsetX)
    {
        if (Mathf.Abs(offsetX) > delta)
        {
            int distance = (int)(Mathf.Abs(offsetX) / delta);
            for (int index = 0; index < distance; index++)
            {
                if (offsetX > 0)
                {
                    Move(delta);
                    offsetX -= delta;
                }
                else
                {
                    Move(-delta);
                    offsetX += delta;
                }

            }

        }
        Move(offsetX);
        AfterMoveHigh();
    }

    /// <summary>
    /// Finishes a HighScore jump: if the top entry is now in view, the marker and slot selection
    /// move to it; otherwise it scrolls 1.4 more units toward it in steps under one unit. The flag
    /// is not set again, so there is one nudge per jump.
    /// </summary>
    void AfterMoveHigh()
    {
        if (!afterMoveHigh)
        {
            return;
        }
        afterMoveHigh = false;
        int newIndex = -1;
        for (int i = 0; i < showPoints.Count; i++)
        {
            if (showPoints[i].showIndex == showIndex)
            {
                newIndex = i;
            }
        }
        if (newIndex != -1)
        {
            freeObject.transform.position = scorePoints[newIndex].transform.position;
            _clickPointIndex = newIndex;
            Debug.Log("----------find top score " + showPoints[newIndex].showIndex);
        }
        else
        {
            Debug.Log("----------not find top score index");
            // GetHighScore gives the top entry's position in allShowIndex, directly comparable
            // with the visible end showIndex values.
            if (GetHighScore() > GetRightIndex())
            {
                Debug.Log("more right move");
                Move(-0.6f * delta);
                Move(-0.6f * delta);
                Move(-0.2f * delta);
            }

            if (GetHighScore() < GetLeftIndex())
            {
                Move(0.6f * delta);
                Move(0.6f * delta);
                Move(0.2f * delta);
            }

        }
    }

    /// <summary>
    /// Shifts the chart by offsetX screen pixels. Positive moves toward older entries until all
    /// scores.Count - 10 of them are in, negative moves back while rightMoveCount &gt; 0, and with
    /// ten or fewer scores nothing moves.
    /// </summary>
    void Move(float offsetX)
    {
        if (scores.Count <= 10)
        {
            offsetX = 0;
            dragTotalDelta = 0;
            Debug.Log("少于10个分数不能向右移,左边没有了");
            return;
        }

        if (offsetX >= 0)
        {
            if ((scores.Count - 10 - rightMoveCount) <= 0)
            {
                Debug.Log("右移动完分数点" + rightMoveCount);
                return;
            }
            // Wrapping is tested on positions from before this call's shift: once the rightmost
            // vertical line reaches xEnd it jumps to xBegin plus the overshoot and becomes the
            // leftmost, and the rightmost dot and segment are recycled for the next older score.
            if (linePoints[endYIndex].x >= xEnd)
            {
                Debug.Log("rihgt pass xEnd----------");
                rightMoveCount++;
                Debug.Log("rightMoveCount=" + rightMoveCount);
                float offset = linePoints[endYIndex].x - xEnd;
                linePoints[endYIndex + 1].x = linePoints[endYIndex].x = xBegin + offset;
                beginYIndex = endYIndex;
                if (endYIndex == cYIndexFirst)
                {
                    endYIndex = cYIndexEnd;
                }
                else
                {
                    endYIndex -= 2;
                }
                // After the increment this is the entry just left of the old left end; e.g. with
                // 14 scores the first wrap shows entry 3.
                SetScorePosition(scores[scores.Count - 10 - rightMoveCount], endIndexPoint, xBegin + offset, endIndexLine2, true);
                // The recycled segment now runs from the new left dot to the old left dot.
                line2Points[endIndexLine2 + 1].y = dotPoints[beginIndexPoint].y;
                beginIndexPoint = endIndexPoint;
                if (endIndexPoint > 0)
                {
                    endIndexPoint--;
                }
                else
                {
                    endIndexPoint = 9;
                }
                line2Points[endIndexLine2].x = xBegin + offset;
                line2Points[endIndexLine2 + 1].x = xBegin + delta + offset;
                beginIndexLine2 = endIndexLine2;
                if (endIndexLine2 > 0)
                {
                    endIndexLine2 -= 2;
                }
                else
                {
                    endIndexLine2 = line2Points.Length - 2;
                }
                Debug.Log("beginIndexLine2=" + beginIndexLine2 + ",endIndexLine2=" + endIndexLine2);
            }
        }
        else
        {
            if (rightMoveCount <= 0)
            {
                Debug.Log("右边没有分数点" + rightMoveCount);
                return;
            }
            // Mirror of the right case: a leftmost line that has passed xBegin jumps to xEnd minus
            // the undershoot, and the leftmost dot and segment are recycled on the right for entry
            // scores.Count - rightMoveCount - 1, the one just after the old right end.
            if (linePoints[beginYIndex].x < xBegin)
            {
                Debug.Log("left pass xBegin----------");
                rightMoveCount--;
                float offset = xBegin - linePoints[beginYIndex].x;
                linePoints[beginYIndex + 1].x = linePoints[beginYIndex].x = xEnd - offset;
                endYIndex = beginYIndex;
                if (beginYIndex == cYIndexEnd)
                {
                    beginYIndex = cYIndexFirst;
                }
                else
                {
                    beginYIndex += 2;
                }
                SetScorePosition(scores[scores.Count - rightMoveCount - 1], beginIndexPoint, xEnd - offset, beginIndexLine2, false);
                line2Points[beginIndexLine2].y = dotPoints[endIndexPoint].y;
                endIndexPoint = beginIndexPoint;
                if (beginIndexPoint < 9)
                {
                    beginIndexPoint++;
                }
                else
                {
                    beginIndexPoint = 0;
                }
                line2Points[beginIndexLine2].x = xEnd - delta - offset;
                line2Points[beginIndexLine2 + 1].x = xEnd - offset;
                endIndexLine2 = beginIndexLine2;
                if (beginIndexLine2 < (line2Points.Length - 2))
                {
                    beginIndexLine2 += 2;
                }
                else
                {
                    beginIndexLine2 = 0;
                }
                Debug.Log("beginIndexLine2=" + beginIndexLine2 + ",endIndexLine2=" + endIndexLine2);
            }
        }

        dragTotalDelta += offsetX;

        // Everything is then shifted by offsetX, including any element just recycled above.
        for (int i = 0; i < scorePoints.Length; i++)
        {
            Vector3 v = camera.WorldToScreenPoint(scorePoints[i].transform.position);
            v.x += offsetX;
            scorePoints[i].transform.position = camera.ScreenToWorldPoint(v);

        }

        for (int i = moveYBeinIndex; i <= moveYEndIndex; i++)
        {
            linePoints[i].x += offsetX;
        }
        line.Resize(linePoints);
        line.Draw();

        for (int i = 0; i < line2Points.Length; i++)
        {
            line2Points[i].x += offsetX;
        }
        line2.Resize(line2Points);
        line2.Draw();

        for (int i = 0; i < dotPoints.Length; i++)
        {
            dotPoints[i].x += offsetX;
        }
        dots.Resize(dotPoints);
        dots.Draw();
        // The marker follows its entry while it is between the visible ends and is parked
        // off-screen otherwise.
        if (showIndex <= GetRightIndex() && showIndex >= GetLeftIndex())
        {
            freeObject.transform.position = scorePoints[FindIndexWithShowIndex(showIndex)].transform.position;
        }
        else
        {
            freeObject.transform.localPosition = farPos;
        }
    }

    /// <summary>
    /// Selects the highest score of the current filter (the earliest on ties) and shows its labels.
    /// With ten or fewer entries all are on screen and the marker just moves; otherwise an
    /// off-screen entry is scrolled in through BeforeMove, with afterMoveHigh set so AfterMoveHigh
    /// settles the selection.
    /// </summary>
    public void HighScore()
    {
        if (allShowIndex.Count <= 0)
        {
            return;
        }
        showIndex = GetHighScore();
        ShowLabels(allShowIndex[showIndex]);
        if (allShowIndex.Count <= 10)
        {
            int pointIndex = -1;
            for (int j = 0; j < allShowIndex.Count; j++)
            {
                if (showPoints[j].showIndex == showIndex)
                {
                    pointIndex = j;
                    break;
                }
            }
            _clickPointIndex = pointIndex;
            freeObject.transform.position = scorePoints[pointIndex].transform.position;
        }
        else
        {
            int pointIndex = -1;
            // minShowIndex and maxShowIndex receive the slots whose prePointIndex or
            // nextPointIndex is -1, the left and right end points.
            int minShowIndex = -1;
            int maxShowIndex = -1;
            for (int j = 0; j < showPoints.Count; j++)
            {
                if (showPoints[j].showIndex == showIndex)
                {
                    pointIndex = j;
                }
                if (showPoints[j].prePointIndex == -1)
                {
                    minShowIndex = j;
                }
                if (showPoints[j].nextPointIndex == -1)
                {
                    maxShowIndex = j;
                }
            }
            if (pointIndex != -1)     //如果最高分在当前的显示列表中就找到
            {
                _clickPointIndex = pointIndex;
                freeObject.transform.position = scorePoints[_clickPointIndex].transform.position;
            }
            else      //没有点击列表继续查找
            {
                int distance = 0;
                // Scroll in units: the gap to the left end plus five more, or fewer when the top
                // entry has fewer than five older ones; e.g. left end 20 and top entry 12 give 8 +
                // 5 = 13 units.
                if (showIndex < showPoints[minShowIndex].showIndex)
                {
                    distance = showPoints[minShowIndex].showIndex - showIndex;
                    afterMoveHigh = true;
                    if (showIndex > 4)
                    {
                        BeforeMove((5 + distance) * delta);
                    }
                    else
                    {
                        BeforeMove((showIndex + distance) * delta);
                    }
                }
                else if (showIndex > showPoints[maxShowIndex].showIndex)
                {
                    // Same on the right, with afterCount, the number of entries after the top one,
                    // limiting the extra scroll.
                    distance = showIndex - showPoints[maxShowIndex].showIndex;
                    int afterCount = allShowIndex.Count - 1 - showIndex;
                    afterMoveHigh = true;
                    if (afterCount > 4)
                    {
                        BeforeMove((5 + distance) * -delta);
                    }
                    else
                    {
                        Debug.Log("pass-----------------------------");
                        BeforeMove((afterCount + distance) * -delta);
                    }
                }
            }

        }
    }

    /// <summary>
    /// These four lookups scan showPoints for the node with no left or right neighbour and return
    /// its showIndex or its slot, or -1 when none is found, as with an empty showPoints.
    /// </summary>
    int GetLeftIndex()
    {
        for (int i = 0; i < showPoints.Count; i++)
        {
            if (showPoints[i].prePointIndex == -1)
            {
                return showPoints[i].showIndex;
            }
        }
        return -1;
    }
    int GetLeftPointIndex()
    {
        for (int i = 0; i < showPoints.Count; i++)
        {
            if (showPoints[i].prePointIndex == -1)
            {
                return i;
            }
        }
        return -1;
    }
    int GetRightIndex()
    {
        for (int i = 0; i < showPoints.Count; i++)
        {
            if (showPoints[i].nextPointIndex == -1)
            {
                return showPoints[i].showIndex;
            }
        }
        return -1;
    }
    int GetRightPointIndex()
    {
        for (int i = 0; i < showPoints.Count; i++)
        {
            if (showPoints[i].nextPointIndex == -1)
            {
                return i;
            }
        }
        return -1;
    }
    int FindIndexWithShowIndex(int showIndex)
    {
        for (int i = 0; i < showPoints.Count; i++)
        {
            if (showPoints[i].showIndex == showIndex)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the position in allShowIndex of the highest score (strict comparison, so the
    /// earliest wins on ties) and stores that score in topScore; both are -1 when the filter
    /// matches nothing.
    /// </summary>
    int GetHighScore()
    {
        int tempScore = -1;
        int tempIndex = -1;
        for (int i = 0; i < allShowIndex.Count; i++)
        {
            int index = allShowIndex[i];
            if (int.Parse(allInfo[index][2]) > tempScore)
            {
                tempScore = int.Parse(allInfo[index][2]);
                tempIndex = i;
            }
        }
        topScore = tempScore;
        return tempIndex;
    }

    /// <summary>
    /// 向前翻一页
    /// </summary>
    public void TurnPreResult()
    {
        // Steps the selection one entry older, clamped at 0, without scrolling; the marker goes to
        // the matching dot while the entry lies between the visible ends and is parked off-screen
        // otherwise.
        if (scores.Count == 0)
        {
            ClearLabels();
            return;
        }
        int rightIndex = GetRightIndex();
        int leftIndex = GetLeftIndex();
        showIndex--;
        if (showIndex < 0)
        {
            showIndex = 0;
        }
        ShowLabels(allShowIndex[showIndex]);
        if (showIndex == (leftIndex - 1))
        {
            freeObject.transform.localPosition = farPos;
        }
        // This case arises when the selection was one past the right end, so the marker returns to
        // the right-end slot.
        if (showIndex == rightIndex)
        {
            _clickPointIndex = GetRightPointIndex();
            freeObject.transform.position = scorePoints[_clickPointIndex].transform.position;

        }
        else if (showIndex < rightIndex && showIndex >= leftIndex)
        {
            int index = FindIndexWithShowIndex(showIndex);
            if (index != -1)
            {
                freeObject.transform.position = scorePoints[index].transform.position;
                _clickPointIndex = index;
            }
        }
        else
        {
            freeObject.transform.localPosition = farPos;
        }

    }
    /// <summary>
    /// 向右翻一页
    /// </summary>
    public void TurnNextResult()
    {
        // Mirror of TurnPreResult: one entry newer, clamped at the last entry, without scrolling.
        if (scores.Count == 0)
        {
            ClearLabels();
            return;
        }
        int leftIndex = GetLeftIndex();
        int rightIndex = GetRightIndex();
        showIndex++;
        if (showIndex >= allShowIndex.Count)
        {
            showIndex = allShowIndex.Count - 1;
        }
        ShowLabels(allShowIndex[showIndex]);
        if (showIndex == (rightIndex + 1))
        {
            freeObject.transform.localPosition = farPos;
        }
        if (showIndex == leftIndex)
        {
            _clickPointIndex = GetLeftPointIndex();
            freeObject.transform.position = scorePoints[_clickPointIndex].transform.position;
        }
        else if (showIndex <= rightIndex && showIndex > leftIndex)
        {
            int index = FindIndexWithShowIndex(showIndex);
            if (index != -1)
            {
                freeObject.transform.position = scorePoints[index].transform.position;
                _clickPointIndex = index;
            }
        }
        else
        {
            freeObject.transform.localPosition = farPos;
        }

    }

    /// <summary>
    /// 统计选择前一个类型战机的战绩
    /// </summary>
    public void TurnPrePlane()
    {
        // Steps the plane filter back, from plane1 to the all-planes view with every row. Type
        // value k keeps rows whose field 0 is k - 1, e.g. plane3 keeps rows with 2. The grid is
        // reset first so the new layout starts aligned with it.
        if (planeType == PlaneType.PlaneAll)
        {
            return;
        }
        ResetY();
        int newType = (int)planeType - 1;
        planeType = (PlaneType)(newType);
        List<float> toShow = new List<float>();
        allShowIndex.Clear();
        for (int i = 0; i < allInfo.Count; i++)
        {
            if (planeType != PlaneType.PlaneAll)
            {
                if (int.Parse(allInfo[i][0]) == (newType - 1))
                {
                    allShowIndex.Add(i);
                    toShow.Add(float.Parse(allInfo[i][2]));
                }
            }
            else
            {
                allShowIndex.Add(i);
                toShow.Add(float.Parse(allInfo[i][2]));
            }

        }

        PositionWithScore(toShow);
        if (allShowIndex.Count > 0)
        {
            ShowLabels(allShowIndex[allShowIndex.Count - 1]);
        }
        else
        {
            ClearLabels();
        }
    }
    /// <summary>
    /// 统计选择后一个类型战机的战绩
    /// </summary>
    public void TurnNextPlane()
    {
        // Steps the filter forward, stopping at plane6, with the same k - 1 rule; an empty result
        // leaves dots and segments hidden and labels blank. The vertical scale stays the one Init
        // chose from all rows.
        if (planeType == PlaneType.plane6)
        {
            return;
        }
        ResetY();
        int newType = (int)planeType + 1;
        planeType = (PlaneType)(newType);
        List<float> toShow = new List<float>();
        allShowIndex.Clear();
        for (int i = 0; i < allInfo.Count; i++)
        {
            if (int.Parse(allInfo[i][0]) == (newType - 1))
            {
                allShowIndex.Add(i);
                toShow.Add(float.Parse(allInfo[i][2]));
            }
        }
        PositionWithScore(toShow);
        if (allShowIndex.Count > 0)
        {
            ShowLabels(allShowIndex[allShowIndex.Count - 1]);
        }
        else
        {
            ClearLabels();
        }
    }
}
