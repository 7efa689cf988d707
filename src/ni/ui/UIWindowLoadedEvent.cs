/*
 * Event that carries the path a window was loaded from together with the resulting window object.
 */
using ni.events;

namespace ni.ui
{
    public class UIWindowLoadedEvent : AbstractEvent
    {
        public string windowPath;
        public UIWindowBaseObject windowObject;

        public UIWindowLoadedEvent(string windowPath, UIWindowBaseObject windowObject)
        {
            this.windowPath = windowPath;
            this.windowObject = windowObject;
        }
    }
}
