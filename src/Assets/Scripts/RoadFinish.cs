/*
 * Finish-line road piece: it shows no rubies or high-score line, plays the game-end sound and
 * confetti on request, and keeps its finish-line sprite on the same sorting layer as the road.
 */
using UnityEngine;

public class RoadFinish : RoadObject
{
    [SerializeField] private ParticleSystem confetti;
    [SerializeField] private SpriteRenderer finishLine;

    public override RoadTypes GetRoadType() { return RoadTypes.Finish; }
    public override void ShowHighScoreLine(HighScoreLine line)
    {
    }

    public override void ShowRubies(int count)
    {
    }

    public void PlayConfetti()
    {
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.GameEnd);
        confetti.Play();
    }

    public override void ChangeSortLayer(string sortingLayer)
    {
        base.ChangeSortLayer(sortingLayer);

        finishLine.sortingLayerName = sortingLayer;
    }
}
