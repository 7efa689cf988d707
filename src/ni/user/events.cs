/*
 * Two event types, each carrying just a player index that its constructor sets.
 */
using UnityEngine;

namespace ni.user {
public class ChangePlayerEvent : ni.events.AbstractEvent {
    public int index;
    public ChangePlayerEvent(int index) {
        this.index = index;
    }
}

public class DeletePlayerEvent : ni.events.AbstractEvent {
    public int index;
    public DeletePlayerEvent(int index) {
        this.index = index;
    }
}

}
