/*
 * Input and window event types for the shared event router. Mouse clicks and key presses carry
 * only their button flag or key code. WindowEvent carries a target, a type and a callback, and
 * static helpers build such an event and fire it through the router.
 */
using ni.events;
using ni.game.based;
using ni.game.based.ui;

namespace ni.ui
{
    public class MouseClickEvent : AbstractEvent
    {
        public bool isLeftButtonClick;

        public MouseClickEvent(bool isLeftBtnClick)
        {
            isLeftButtonClick = isLeftBtnClick;
        }
    }

    public class KeyDownEvent : AbstractEvent
    {
        public UnityEngine.KeyCode myKeyCode;

        public KeyDownEvent(UnityEngine.KeyCode keyCode)
        {
            myKeyCode = keyCode;
        }
    }

    public class WindowEvent : AbstractEvent
    {
        public WindowEventType EventType;
        public object Target;
        /// <summary>
        /// Callback run by dispatch(); listeners decide whether to call it.
        /// </summary>
        public Dispatcher myDispatcher;

        /// <summary>
        /// The router is read once, when the type is first initialized. If Core.eventRouter is
        /// replaced later, these helpers keep using the earlier router.
        /// </summary>
        private static EventRouter staticEventRouter = Core.eventRouter;

        public WindowEvent(object target, WindowEventType eventType, Dispatcher dispatcher)
        {
            Target = target;
            EventType = eventType;
            myDispatcher = dispatcher;
        }

        public void dispatch()
        {
            myDispatcher();
        }

        public static void listen(EventCallback<WindowEvent> callback)
        {
            staticEventRouter.registerListener(callback);
        }

        /// <summary>
        /// btnClick and mouseClick are shorthands for fireEvent with a fixed type.
        /// </summary>
        public static void btnClick(object target, Dispatcher dispatcher)
        {
            staticEventRouter.fireEvent(new WindowEvent(target, WindowEventType.BTN_CLICK, dispatcher));
        }

        public static void mouseClick(object target, Dispatcher dispatcher)
        {
            staticEventRouter.fireEvent(new WindowEvent(target, WindowEventType.MOUSE_CLICK, dispatcher));
        }

        public static void fireEvent(object target, WindowEventType eventType, Dispatcher dispatcher)
        {
            staticEventRouter.fireEvent(new WindowEvent(target, eventType, dispatcher));
        }

        public delegate void Dispatcher();
    }
}
