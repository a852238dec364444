/*
 * Game-over overlay. The base class keeps it disabled until a GameOverEvent arrives. It then fades
 * in, plays the configured one-shot music and queues a scene change after duration seconds. Duel
 * mode goes to the title scene and every other mode goes to the score tally. A CUDLR console
 * command queues a GameOverEvent with no sender, which triggers the same path.
 */
using UnityEngine;
using UnityEngine.UI;
using CUDLR;

namespace Briralio {
  public class HUDGameOver : HUDEndGameSession {
    //---------------------------
    // Editor Data
    //---------------------------
    [Space]
    [SerializeField] private MusicType musicType = MusicType.GameOver;

    protected override void Enable() {}
    protected override void Disable() {}

    //---------------------------
    // Member Methods
    //---------------------------
    protected override void SubscribeLifetimeEvents(bool value) {
      if (value) {
        EventManager.AddGlobalListener<GameOverEvent>(HandleOnGameOver);
      }
      else {
        EventManager.RemoveGlobalListener<GameOverEvent>(HandleOnGameOver);
      }
    }

    private void HandleOnGameOver(GameOverEvent e) {
      this.enabled = true;

      // Enqueue & Play GameOver Music
      ServiceLocator<MusicProvider>.GetService().PlayOneShotMusicClip(musicType);

      // Enqueue Scene Change
      EventManager.QueueGlobalEvent(new QuerySceneChangeEvent(this, GetNextSceneID(), this.duration));
    }

    //---------------------------
    // CUDLR Methods
    //---------------------------
    [Command("game over", "trigger a game over immediately")]
    public static void ForceGameOver() {
      // Directly call Game Over
      EventManager.QueueGlobalEvent(new GameOverEvent(null));
    }

    //---------------------------
    // Method Wrappers
    //---------------------------
    private GameMode m_GameMode {
      get {
        return GameManager.m_GameMode;
      }
    }

    /// <summary>
    /// Only GameMode.Duel is special-cased; every other mode falls through to ScoreTally.
    /// </summary>
    private SceneID GetNextSceneID() {
      switch (m_GameMode) {
        case GameMode.Duel: {
          return SceneID.Title;
        }
      }
      return SceneID.ScoreTally;
    }

    /// <summary>
    /// Makes the same choice as GetNextSceneID, but returns it as an index from
    /// SceneManager.GetStageIndex.
    /// </summary>
    private int GetNextSceneIndex() {
      switch (m_GameMode) {
        case GameMode.Duel: {
          return SceneManager.GetStageIndex(SceneID.Title);
        }
      }
      return SceneManager.GetStageIndex(SceneID.ScoreTally);
    }
  }
}
