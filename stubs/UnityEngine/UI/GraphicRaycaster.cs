// Plain stand-in for the Unity engine: GraphicRaycaster, which finds the UI objects of its canvas under a screen point.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        // The point is in pixels of the 1920x1080 UI layout (origin bottom-left), the space WiiUGraphicsRaycaster scales GamePad taps to;
        // the canvas centre is the layout's centre, one canvas unit is one pixel, and the last object in hierarchy order is on top.
        private static readonly Vector2 LayoutCentre = new Vector2(960f, 540f);

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Transform root = transform;
            Vector2 point = eventData.position - LayoutCentre;
            Vector3 rootScale = root.lossyScale;
            List<GameObject> hits = new List<GameObject>();
            foreach (RectTransform rt in GetComponentsInChildren<RectTransform>())
            {
                if (rt == root || !Targetable(rt.gameObject))
                {
                    continue;
                }
                Vector3 centre = root.InverseTransformPoint(rt.position);
                Vector3 scale = rt.lossyScale;
                float halfWidth = Mathf.Abs(rt.sizeDelta.x * scale.x / rootScale.x) * 0.5f;
                float halfHeight = Mathf.Abs(rt.sizeDelta.y * scale.y / rootScale.y) * 0.5f;
                if (Mathf.Abs(point.x - centre.x) <= halfWidth && Mathf.Abs(point.y - centre.y) <= halfHeight)
                {
                    hits.Add(rt.gameObject);
                }
            }
            for (int i = hits.Count - 1; i >= 0; i--)
            {
                RaycastResult result = new RaycastResult();
                result.gameObject = hits[i];
                result.module = this;
                result.index = resultAppendList.Count;
                result.screenPosition = eventData.position;
                resultAppendList.Add(result);
            }
        }

        // A point in layout pixels relative to the centre of a UI object on a root canvas, in the object's own units.
        internal static Vector2 LocalPoint(RectTransform rt, Vector2 position)
        {
            Transform root = rt.root;
            Vector3 centre = root.InverseTransformPoint(rt.position);
            Vector3 scale = rt.lossyScale;
            Vector3 rootScale = root.lossyScale;
            Vector2 point = position - LayoutCentre;
            return new Vector2((point.x - centre.x) * rootScale.x / scale.x, (point.y - centre.y) * rootScale.y / scale.y);
        }

        private static bool Targetable(GameObject go)
        {
            foreach (Graphic graphic in go.GetComponents<Graphic>())
            {
                if (graphic.IsActive())
                {
                    return true;
                }
            }
            foreach (Selectable selectable in go.GetComponents<Selectable>())
            {
                if (selectable.IsActive())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
