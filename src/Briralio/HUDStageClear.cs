/*
 * Stage-clear overlay. On a StageCompleteEvent it fades in, plays stage-clear music and asks the
 * calendar to change to the next scene, passing its duration and the 4-second calendar delay.
 * Clearing ClassicStage4_2 also queues a GameCompleteEvent first. The overlay hides again when
 * HUDCalendar queues its CalendarSwapEvent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briralio {
  public class HUDStageClear : HUDEndGameSession {
    //---------------------------
    // Editor Data
    //---------------------------
    [SerializeField] private MusicType musicType = MusicType.StageClear;

    //---------------------------
    // Static Data
    //---------------------------
    private const SceneID LAST_STAGE = SceneID.ClassicStage4_2;

    protected override void Enable() {}
    protected override void Disable() {}

    //---------------------------
    // Member Methods
    //---------------------------
    protected override void SubscribeLifetimeEvents(bool value) {
      if (value) {
        EventManager.AddGlobalListener<CalendarSwapEvent>(HandleCalendarSwap);
        EventManager.AddGlobalListener<StageCompleteEvent>(HandleOnStageComplete);
      }
      else {
        EventManager.RemoveGlobalListener<CalendarSwapEvent>(HandleCalendarSwap);
        EventManager.RemoveGlobalListener<StageCompleteEvent>(HandleOnStageComplete);
      }
    }

    private void HandleOnStageComplete(GameEvent e) {
      this.enabled = true;

      // Enqueue & Play StageClear Music
      ServiceLocator<MusicProvider>.GetService().PlayOneShotMusicClip(musicType);

      // Clearing the last stage completes the game.
      if (SceneManager.GetCurrentSceneID() == LAST_STAGE) EventManager.QueueGlobalEvent(new GameCompleteEvent(this, 0f));

      // Enqueue Calendar Change
      EventManager.QueueGlobalEvent(new QueryCalendarSceneChangeEvent(this, GetNextStageID(), this.duration, CALENDAR_DELAY));
    }

    /// <summary>
    /// HUDCalendar raises this when its wait state starts the swap, so the overlay stays visible
    /// through the calendar's 2-second fade-in.
    /// </summary>
    private void HandleCalendarSwap(CalendarSwapEvent e) {
      this.enabled = false;
    }

    private SceneID GetNextStageID() {
      return SceneManager.GetNextSceneID();
    }
  }
}
