using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [AddComponentMenu("Event/Keyboard Input Module")]
    public class WiiUGraphicsRaycaster : UnityEngine.UI.GraphicRaycaster
    {
        // Every raycaster is handed the same event in turn, so the one it last scaled is kept.
        private static PointerEventData lastEvent;
        private static Vector2 lastPosition;

        override public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            bool padTouch = true;
            // The result of this test is never read.
            padTouch = (UnityEngine.WiiU.GamePad.access.error == 0 && Input.touchCount > 0);

            // Scales pointer coordinates by 1920/854, about 2.25, so a touch lines up with UI laid
            // out at the main screen size. An event is scaled once, so the canvases after the first
            // and the click and drag handlers after them all read it scaled once.
            float touchToCanvasScale = 1920.0f / 854.0f;
            if (eventData != lastEvent || eventData.position != lastPosition)
            {
                eventData.position = new Vector2(eventData.position.x * touchToCanvasScale, eventData.position.y * touchToCanvasScale);
            }
            lastEvent = eventData;
            lastPosition = eventData.position;

            base.Raycast(eventData, resultAppendList);
        }

    }
}
