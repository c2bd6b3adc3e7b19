// Stand-in for the Unity engine (UnityEngine.UI): Graphic, Image, Text, Selectable, Button, ScrollRect, InputField; and Canvas, CanvasGroup, RectTransformUtility. No layout, no drawing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        Color colorValue = Color.white;

        public virtual Color color { get => colorValue; set => colorValue = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        Sprite overrideSpriteValue;
        float fillAmountValue = 1f;

        public Sprite overrideSprite { get => overrideSpriteValue; set => overrideSpriteValue = value; }
        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        string textValue = "";
        public virtual string text { get => textValue; set => textValue = value ?? ""; }
    }

    public class Selectable : Behaviour
    {
        bool interactableValue = true;

        public bool interactable { get => interactableValue; set => interactableValue = value; }

        /// <summary>Interactable, and no CanvasGroup above forbids it.</summary>
        public virtual bool IsInteractable() => interactableValue && ParentGroupAllowsInteraction();

        bool ParentGroupAllowsInteraction()
        {
            // Every ancestor up to the root is checked: this CanvasGroup has no
            // ignoreParentGroups, which in Unity ends the walk at that group.
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent onClickValue = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => onClickValue; set => onClickValue = value; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        string textValue = "";
        SubmitEvent onEndEditValue = new SubmitEvent();

        public string text { get => textValue; set => textValue = value ?? ""; }
        public SubmitEvent onEndEdit { get => onEndEditValue; set => onEndEditValue = value; }
    }

    /// <summary>Dragging moves the content by the pointer's movement (no inertia, no elasticity).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : Behaviour, UnityEngine.EventSystems.IDragHandler
    {
        RectTransform contentValue;
        public RectTransform content { get => contentValue; set => contentValue = value; }
        public bool vertical = true;

        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (contentValue == null) return;
            var p = contentValue.localPosition;
            // The x part always follows the pointer, as this ScrollRect has no horizontal switch,
            // and the content is kept inside no bounds, unlike Unity's.
            contentValue.localPosition = new Vector3(p.x + eventData.delta.x, p.y + (vertical ? eventData.delta.y : 0f), p.z);
        }
    }
}

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        int sortingLayerIDValue, sortingOrderValue;

        public int sortingLayerID { get => sortingLayerIDValue; set => sortingLayerIDValue = value; }
        public int sortingOrder { get => sortingOrderValue; set => sortingOrderValue = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        bool interactableValue = true, blocksRaycastsValue = true;

        public float alpha { get => alphaValue; set => alphaValue = value; }
        public bool interactable { get => interactableValue; set => interactableValue = value; }
        public bool blocksRaycasts { get => blocksRaycastsValue; set => blocksRaycastsValue = value; }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Where the ray through a screen point meets the rect's plane: as for a screen-space overlay canvas (the game passes
        /// no camera) the ray runs along +z from the screen point.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            // The cam argument is ignored: the ray always starts at z −100 on the screen point,
            // whereas Unity casts from the camera when one is given.
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, -100f), direction = Vector3.forward;
            var normal = rect.rotation * Vector3.back;
            float along = Vector3.Dot(direction, normal);
            if (Math.Abs(along) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / along;
            if (distance < 0f) return false;
            worldPoint = origin + direction * distance;
            return true;
        }
    }
}
