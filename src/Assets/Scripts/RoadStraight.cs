/*
 * Straight road piece that can carry a force shown by arrows, places the high-score line on
 * itself, and keeps its arrow sprites on the road's sorting layer.
 */
using System.Collections.Generic;
using DG.Tweening;
using GarnoNo;
using UnityEngine;

public class RoadStraight : RoadObject
{
    [SerializeField] private GameObject arrows;
    [SerializeField] private List<SpriteRenderer> arrowSprites;
    public bool HasForce { get; set; }
    public float Force { get; set; }

    public override RoadTypes GetRoadType() { return RoadTypes.Straight; }

    /// <summary>
    /// Clears any force and hides the arrows, so only AddForce shows them.
    /// </summary>
    public override void Init()
    {
        base.Init();
        HasForce = false;
        arrows.SetActive(false);
    }

    public void AddForce(float force = 0f)
    {
        this.Force = force;
        HasForce = true;
        arrows.SetActive(true);
    }

    public override void ShowHighScoreLine(HighScoreLine line)
    {
        line.gameObject.SetActive(true);
        line.transform.rotation = transform.rotation;
        line.transform.position = transform.position;
        // Offset along the line's up axis by Random.Range(0, 425) / 100, a float division giving 0
        // to 4.24 units; a roll of 250 moves it 2.5.
        line.transform.position = line.transform.position + line.transform.up.normalized * Random.Range(0, 425) / 100;
    }

    public override void ShowRubies(int count)
    {
    }

    public override void ChangeSortLayer(string sortingLayer)
    {
        base.ChangeSortLayer(sortingLayer);

        foreach (SpriteRenderer spriteRenderer in arrowSprites)
        {
            spriteRenderer.sortingLayerName = sortingLayer;
        }
    }
}
