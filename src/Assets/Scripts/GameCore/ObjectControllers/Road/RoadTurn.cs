/*
 * A half-turn road piece that becomes a left or right turn by mirroring itself on x, and that
 * places rubies, the high-score line and an index label in its own local frame. SetFlip keeps two
 * things in step: the flag that GetRoadType reports and the sign of localScale.x, which
 * ShowHighScoreLine reads to pick its rotation direction. The index label is reset before the base
 * clean-up runs, and it follows every sorting-layer change made to the road.
 */
using System;
using UnityEngine;
using GarnoNo;

/// <summary>
/// Road turn object 
/// </summary>
public class RoadTurn : RoadObject
{
    /// <summary>
    /// <see cref="isFlipped"/>
    /// </summary>
    [ReadOnly][SerializeField] protected bool isFlipped;
    [SerializeField] private PointIndexText RoadIndexText;

    /// <summary>
    /// Cleans up.
    /// </summary>
    public override void CleanUp() {
        RoadIndexText.Reset();
        base.CleanUp();
    }

    /// <summary>
    /// Gets the type of the road.
    /// </summary>
    /// <returns>The road type.</returns>
    public override RoadTypes GetRoadType()
    {
        // The type comes only from the stored flag, so the flag must be set through SetFlip to
        // stay in step with the mirrored scale.
        return isFlipped ? RoadTypes.LeftHalfTurn : RoadTypes.RightHalfTurn;
    }

    /// <summary>
    /// Sets the flip.
    /// </summary>
    /// <param name="isFlipped">If set to <c>true</c> is flipped.</param>
    public void SetFlip(bool isFlipped)
    {
        this.isFlipped = isFlipped;
        Vector3 localScale = transform.localScale;
        // Taking absolute values first means repeated calls don't toggle the mirror: with a scale
        // of (-1,1,1), SetFlip(true) leaves x at -1 rather than turning it back to 1. It also
        // forces y and z to be positive.
        localScale.x = Mathf.Abs(localScale.x);
        localScale.y = Mathf.Abs(localScale.y);
        localScale.z = Mathf.Abs(localScale.z);
        transform.localScale = new Vector3(isFlipped ? -localScale.x : localScale.x, localScale.y, localScale.z);
    }

    /// <summary>
    /// Shows the high score line.
    /// </summary>
    /// <param name="line">Line.</param>
    public override void ShowHighScoreLine(HighScoreLine line)
    {
        line.gameObject.SetActive(true);
        line.transform.rotation = transform.rotation;
        line.transform.position = transform.position;
        // The line is turned 35 degrees about the pivot: by -35 when the road is unmirrored (x
        // scale of 0 or more) and by +35 when it is mirrored.
        line.transform.RotateAround(GetPivotPoint().position, Vector3.forward, 35 * (transform.localScale.x >= 0 ? -1 : 1));
    }                                                   

    /// <summary>
    /// Shows the rubies.
    /// </summary>
    /// <param name="count">Count.</param>
    public override void ShowRubies(int count)
    {
        float trackWidth = 10f;
        float baseRadius = 4.575f;

        // The first ruby angle leaves 10 degrees for each ruby after the first. For example, a
        // count of 3 gives 20, so the random start falls between 20 and 80. A count of 1 gives 0,
        // and the Max then keeps the start at 5 or more.
        float rubyColl = (count - 1) * trackWidth;
        rubyColl = Mathf.Max(UnityEngine.Random.Range(rubyColl, 80f), 5f);
        float currentAngle = rubyColl;

        for (int i = 0; i < count; i++)
        {
            // These are points on a circle of radius 4.575 centred at (4.575, 0): an angle of 0
            // gives (4.575, 4.575) and an angle of 90 gives (0, 0). With a start of 20 and a count
            // of 3, rubies land at 20, 10 and 0 degrees.
            float x = baseRadius - (baseRadius * Mathf.Sin(Mathf.Deg2Rad * currentAngle));
            float y = (baseRadius) * Mathf.Cos(Mathf.Deg2Rad * currentAngle);
            SpawnRuby(new Vector3(x, y, 0));
            currentAngle -= trackWidth;
        }

    }

    public override void SetPointIndex(int index, Color textColor)
    {
        RoadIndexText.Index = index;
        // Setting the world rotation to identity keeps the label upright whatever the road's turn
        // is. The label also copies the road's local scale, including the sign of x.
        RoadIndexText.transform.rotation = Quaternion.identity;
        RoadIndexText.transform.localScale = transform.localScale;
        // A text alpha of 0.3 is the same "shown" level that ShowIndexPoint restores.
        // HideIndexPoint uses 0.
        RoadIndexText.SetColor(textColor.ChangeAlpha(0.3f));

    }

    public override void ShowIndexPoint()
    {
        RoadIndexText.SetColor(RoadIndexText.GetColor().ChangeAlpha(0.3f));
    }

    public override void HideIndexPoint()
    {
        RoadIndexText.SetColor(RoadIndexText.GetColor().ChangeAlpha(0f));
    }
    /// <summary>
    /// Must match baseRadius in ShowRubies, which places rubies on this radius.
    /// </summary>
    public override float GetBaseRadius()
    {
        return 4.575f;
    }

    public override void ChangeSortLayer(string sortingLayer)
    {
        base.ChangeSortLayer(sortingLayer);
        RoadIndexText.ChangeSortingLayer(sortingLayer);
    }
}
