/*
 * Defines a U-turn road piece. Its flip decides whether it reports a left or right back turn, and
 * it uses a fixed 3.305 radius. It shows no rubies and exposes a serialized perfect point. It
 * reorients its entry and exit segments by sorting layer, and it places the high score line.
 */
using UnityEngine;
using DG.Tweening;

public class RoadBackTurn : RoadTurn {
    public override RoadTypes GetRoadType() {
        if (isFlipped)
            return RoadTypes.LeftBackTurn;
        return RoadTypes.RightBackTurn;
    }
    public override float GetBaseRadius() {
        return 3.305f;
    }
    [SerializeField] Transform EnterRoad, ExitRoad;
    [SerializeField] Transform PerfectPoint;

    public override void ShowRubies(int count) { }

    public override Transform GetPerfectPoint() {
        return PerfectPoint;
    }
    public override void ChangeSortLayer(string sortingLayer) {
        // On "OverRoad" the entry and exit turn to 270 and 90 degrees, and any other name restores
        // zero. The same name also sets the object's layer through NameToLayer.
        if (sortingLayer == "OverRoad") {
            EnterRoad.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
            ExitRoad.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        } else {
            EnterRoad.localRotation = Quaternion.Euler(Vector3.zero);
            ExitRoad.localRotation = Quaternion.Euler(Vector3.zero);
        }
        gameObject.layer = LayerMask.NameToLayer(sortingLayer);
    }
    public override void ShowHighScoreLine(HighScoreLine line) {
        line.gameObject.SetActive(true);
        line.transform.rotation = transform.rotation;
        line.transform.position = transform.position + transform.up * 4.25f * 1.278f;
        line.transform.RotateAround(GetPivotPoint().position, Vector3.forward, 150 * (transform.localScale.x < 0 ? 1 : (-1)));
    }
}
