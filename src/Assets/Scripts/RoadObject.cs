/*
 * Abstract base for pooled road pieces: it holds the start, end and pivot transforms that
 * RoadCreator chains pieces by, blends normal and fever sprites, forwards car trigger entries to
 * OnCarEntered, and owns the rubies spawned on it. Init clears the per-use flags and CleanUp
 * resets the piece for reuse; subclasses supply the road type and the ruby and high-score
 * behaviour.
 */
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;

public abstract class RoadObject : PoolableObject
{
    /// <summary>
    /// Where the next piece starts, and the default perfect point.
    /// </summary>
    [SerializeField] private Transform EndPoint;
    [SerializeField] private Transform StartPoint;
    /// <summary>
    /// Centre of the perfect-radius rings.
    /// </summary>
    [SerializeField] private Transform PivotPoint;
    [SerializeField] private List<GameObject> Walls;
    [SerializeField] private List<SpriteRenderer> normalRoads;
    [SerializeField] private List<SpriteRenderer> perfectRoads;

    [SerializeField] private BoxCollider2D enterCollider;

    public Pin Pin;

    public UnityEngine.Events.UnityAction<RoadObject, Car> OnCarEntered;
    public bool IsLevelChangerEnd { get; set; }
    public bool IsLevelChangerMid { get; set; }
    public bool IsLevelChangerBegin { get; set; }
    public int RoadCount { get; set; }
    /// <summary>
    /// Created by Init, so SpawnRuby needs Init to have run first.
    /// </summary>
    List<RubyItem> activeRubies;
    public PropsRandom propsRandom;

    #region Abstract Methods
    public abstract RoadTypes GetRoadType();
    #endregion

    #region Abstract/Virtual Methods
    public abstract void ShowRubies(int count);
    public abstract void ShowHighScoreLine(HighScoreLine line);

    #endregion
    [HideInInspector]
    public bool isActivePin;

    /// <summary>
    /// Editor-only: draws the inner and outer perfect rings around the pivot and the end-point
    /// circle around the perfect point.
    /// </summary>
    void OnDrawGizmos()
    {
        if (PivotPoint != null)
        {
            Gizmos.color = Color.blue.ChangeAlpha(0.5f);
            float r = GetInnerPerfectRadius();
            Gizmos.DrawWireSphere(PivotPoint.position, r);

            Gizmos.color = Color.red.ChangeAlpha(0.5f);
            float r2 = GetOuterPerfectRadius();
            Gizmos.DrawWireSphere(PivotPoint.position, r2);

            Gizmos.color = Color.yellow.ChangeAlpha(0.5f);
            Gizmos.DrawWireSphere(GetPerfectPoint().position, GetPerfectEndPointDistance());
        }
    }
    public override void CleanUp()
    {
        OnCarEntered = null;
        enterCollider.enabled = true;
        gameObject.layer = LayerMask.NameToLayer("Road");
        isActivePin = false;
        ScaleNormal();
        // Only rubies still parented to this piece are deactivated; any moved elsewhere are left
        // alone, though the list is cleared either way.
        if (activeRubies != null)
        {
            foreach (RubyItem ruby in activeRubies)
            {
                if (ruby.transform.parent == transform)
                {
                    ruby.Deactivate();
                }
            }
            activeRubies.Clear();
        }
        SetPosition(Vector3.zero);
        SetRotation(Quaternion.identity);
        if (propsRandom)
            propsRandom.OnReset();
    }

    #region Base Methods

    public virtual Transform GetStartPoint()
    {
        return StartPoint;
    }

    public virtual Transform GetEndPoint()
    {
        return EndPoint;
    }

    public virtual Transform GetPerfectPoint()
    {
        return EndPoint;
    }

    public Transform GetPivotPoint()
    {
        return PivotPoint;
    }
    public virtual float GetBaseRadius()
    {
        return 0.0f;
    }

    public virtual bool GetBaseScaler()
    {
        // True for any x scale other than 1 or -1, e.g. 0.75 after ScaleDown.
        if (System.Math.Abs(gameObject.transform.localScale.x) != Vector3.one.x)
        {
            return true;
        }
        return false;
    }

    public virtual void ScaleDown()
    {
        gameObject.transform.localScale = Vector3.one * 0.75f;
    }

    public virtual void ScaleNormal()
    {
        gameObject.transform.localScale = Vector3.one;
    }

    public float GetInnerPerfectRadius()
    {
        // Base radius minus or plus the perfect threshold, times z scale: base 3, threshold 0.5
        // and scale 0.75 give 1.875 inner and 2.625 outer.
        return (GetBaseRadius() - Singleton<GameManager>.Instance.GameSettings.PerfectDistanceThreshold) * transform.localScale.z;
    }

    public float GetOuterPerfectRadius()
    {
        return (GetBaseRadius() + Singleton<GameManager>.Instance.GameSettings.PerfectDistanceThreshold) * transform.localScale.z;
    }

    public float GetPerfectEndPointDistance()
    {
        return Singleton<GameManager>.Instance.GameSettings.PerfectEndPointDistance * transform.localScale.z;
    }

    public virtual void SetPointIndex(int index, Color textColor)
    {
    }

    public virtual void ShowIndexPoint()
    {

    }

    public virtual void HideIndexPoint()
    {

    }


    public override void Init()
    {
        IsLevelChangerEnd = false;
        IsLevelChangerBegin = false;
        IsLevelChangerMid = false;
        activeRubies = new List<RubyItem>();
        HandlePerfectRoad();
    }

    public virtual void HandlePerfectRoad()
    {
        // Each perfect sprite's colour goes through ChangeAlpha with FeverDial and each normal
        // sprite's with 1 - FeverDial; a sprite is then enabled only if its alpha exceeds 0.01.
        foreach (SpriteRenderer spriteRenderer in perfectRoads)
        {
            spriteRenderer.color = spriteRenderer.color.ChangeAlpha(Singleton<RacingManager>.Instance.FeverDial);
            spriteRenderer.enabled = spriteRenderer.color.a > 0.01f;
        }
        foreach (SpriteRenderer spriteRenderer in normalRoads)
        {
            spriteRenderer.color = spriteRenderer.color.ChangeAlpha(1 - Singleton<RacingManager>.Instance.FeverDial);
            spriteRenderer.enabled = spriteRenderer.color.a > 0.01f;
        }
    }

    public virtual void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public virtual void SetRotation(Quaternion quaternion)
    {
        transform.rotation = quaternion;
    }

    #endregion

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged "Car" are forwarded, with their Car component, which is null if
        // the object has none.
        if (other.gameObject.CompareTag("Car"))
        {
            if (OnCarEntered != null)
            {
                OnCarEntered.Invoke(this, other.GetComponent<Car>());
            }
        }
    }

    public void ActivatePin()
    {
        if (Pin == null) return;
        this.Pin.Enable();
    }

    public void DeactivatePin()
    {
        if (Pin == null) return;
        this.Pin.Disable();
    }
    public RubyItem SpawnRuby(Vector3 position)
    {
        // Rubies are parented to this piece at a local position and kept in activeRubies so
        // CleanUp can release them.
        RubyItem ruby = ObjectPooler.Instance.GetPooledObject<RubyItem>();
        ruby.transform.SetParent(transform);
        ruby.transform.localPosition = position;
        ruby.transform.rotation = Quaternion.identity;
        activeRubies.Add(ruby);
        return ruby;
    }

    Vector3 RandomPointInBox(Vector2 center, Vector2 size)
    {
        return center + new Vector2((Random.value - 0.5f) * size.x, Random.value * size.y);
    }

    public virtual void ChangeSortLayer(string sortingLayer)
    {
        foreach (SpriteRenderer spriteRenderer in perfectRoads)
        {
            spriteRenderer.sortingLayerName = sortingLayer;
        }
        foreach (SpriteRenderer spriteRenderer in normalRoads)
        {
            spriteRenderer.sortingLayerName = sortingLayer;
        }
        if (propsRandom != null)
        {
            propsRandom.ChangeSortingLayer(sortingLayer);
        }
        // The sorting-layer name is also used as the physics layer, so each name passed needs a
        // layer of the same name.
        gameObject.layer = LayerMask.NameToLayer(sortingLayer);
    }

    public virtual string GetSortingLayerName()
    {
        return spriteRenderer.sortingLayerName;
    }
}
