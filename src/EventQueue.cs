/*
 * Wraps a game manager event as a cut-in step: Initialize stores the arguments and returns the
 * same object so calls can be chained, and Action fires the event and then yields each frame until
 * the manager reports the event finished.
 */
using UnityEngine;
using System.Collections;

internal class EventQueue : CutinSequence {
    private GameManager manager;
    private EventTrigger trigger;
    private bool recoverHud;

    public EventQueue Initialize(GameManager manager, EventTrigger trigger, bool recoverHud) {
        this.manager = manager;
        this.trigger = trigger;
        this.recoverHud = recoverHud;

        return this;
    }
    
    public override IEnumerator Action() {
        manager.FireEvent(trigger, recoverHud);
        while (manager.isPlayingEvent) {
            yield return null;
        }
    }
}
