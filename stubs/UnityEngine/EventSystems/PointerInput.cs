// Stand-in for Unity's EventSystem touch delivery (Unity UI): the host's taps and drags on UI objects.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Taps and drags for the host. The game's pointer handlers are public methods that the editor
    /// wired with event triggers (OnBeginDrag, OnDrag, OnDragEnd, OnDrop, OnPointerEnter,
    /// OnPointerExit, OnPointerClick ...); they are found by name on the enabled behaviours of the
    /// object and given a <see cref="PointerEventData"/>.
    /// </summary>
    public static class PointerInput
    {
        /// <summary>
        /// Taps the object: its Button is pressed, or its Toggle flipped, when interactable; otherwise its
        /// OnPointerDown, OnPointerUp and OnPointerClick handlers are called. Returns whether anything
        /// handled the tap (false for an inactive object or a button that cannot be pressed).
        /// </summary>
        public static bool Tap(GameObject go)
        {
            if (!go || !go.activeInHierarchy)
            {
                return false;
            }
            Button button = go.GetComponent<Button>();
            if (button != null && button.IsActive())
            {
                return Guard(button.Press);
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.IsActive())
            {
                return Guard(toggle.Click);
            }
            PointerEventData data = NewData(go, ScreenPoint(go));
            bool handled = Send(go, data, "OnPointerDown");
            handled |= Send(go, data, "OnPointerUp");
            handled |= Send(go, data, "OnPointerClick");
            return handled;
        }

        /// <summary>
        /// Drags <paramref name="from"/> onto <paramref name="to"/>: OnBeginDrag on from at
        /// <paramref name="fromScreen"/>, OnDrag with the pointer moved to <paramref name="toScreen"/>,
        /// then OnPointerEnter, OnDrop and (after OnEndDrag/OnDragEnd on from) OnPointerExit on to.
        /// The event's pointerDrag is from. Returns whether any handler was called.
        /// </summary>
        public static bool Drag(GameObject from, GameObject to, Vector2 fromScreen, Vector2 toScreen)
        {
            if (!from || !from.activeInHierarchy)
            {
                return false;
            }
            PointerEventData data = NewData(from, fromScreen);
            data.pointerDrag = from;
            bool handled = Send(from, data, "OnBeginDrag");
            data.position = toScreen;
            handled |= Send(from, data, "OnDrag");
            bool over = to && to.activeInHierarchy;
            if (over)
            {
                handled |= Send(to, data, "OnPointerEnter");
                handled |= Send(to, data, "OnDrop");
            }
            handled |= Send(from, data, "OnEndDrag");
            handled |= Send(from, data, "OnDragEnd");
            if (over && to.activeInHierarchy)
            {
                handled |= Send(to, data, "OnPointerExit");
            }
            return handled;
        }

        private static PointerEventData NewData(GameObject go, Vector2 position)
        {
            var data = new PointerEventData();
            data.position = position;
            data.pressEventCamera = EventCamera(go);
            return data;
        }

        /// <summary>The camera of the object's root canvas when it renders through one, else null.</summary>
        private static Camera EventCamera(GameObject go)
        {
            Canvas root = null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    root = c;
                }
            }
            return root != null && root.renderMode == RenderMode.ScreenSpaceCamera ? root.worldCamera : null;
        }

        /// <summary>Where the object is on the screen, for a tap that has no position of its own.</summary>
        private static Vector2 ScreenPoint(GameObject go)
        {
            Camera cam = EventCamera(go);
            Vector3 p = go.transform.position;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(p) : new Vector2(p.x, p.y);
        }

        /// <summary>Calls the handler of that name on every enabled behaviour of the object.</summary>
        private static bool Send(GameObject go, PointerEventData data, string handler)
        {
            bool handled = false;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (b != null && b.isActiveAndEnabled)
                {
                    handled |= Messages.Send(b, handler, data);
                }
            }
            return handled;
        }

        /// <summary>Runs a handler; an exception is logged, as Unity's event system does.</summary>
        private static bool Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        private static bool Guard(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
        }
    }
}
