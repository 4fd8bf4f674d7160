// Stand-in for the Unity engine: UnityEngine.UI (Graphic, Image, RawImage, Text, Toggle, layout groups), RectTransformUtility and ICanvasRaycastFilter.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    // UI lives in the camera's world space (as under a Screen Space - Camera canvas); a null camera
    // means Camera.main, and without any camera screen points are world points.
    public sealed class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null) cam = Camera.main;
            float z = rect != null ? rect.position.z : 0f;
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
                return true;
            }
            Vector3 p = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            worldPoint = new Vector3(p.x, p.y, z);
            return true;
        }

        // Host side: the screen point of a world position, by the same convention.
        internal static Vector2 WorldToScreen(Vector3 world)
        {
            Camera cam = Camera.main;
            if (cam == null) return new Vector2(world.x, world.y);
            return cam.WorldToScreenPoint(world);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        Color m_color = Color.white;
        bool m_raycastTarget = true;

        public virtual Color color { get { return m_color; } set { m_color = value; } }
        public virtual bool raycastTarget { get { return m_raycastTarget; } set { m_raycastTarget = value; } }

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3,
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4,
        }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        float m_fillAmount = 1f;
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }

        // The sprite's pixel size (a canvas of 100 reference pixels per unit).
        public override void SetNativeSize()
        {
            if (sprite == null) return;
            Rect r = sprite.rect;
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value; } }
    }

    // A click flips isOn, as on a real toggle.
    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        public bool isOn { get; set; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            isOn = !isOn;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
