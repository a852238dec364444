/*
 * Shows the calendar card between stages. It displays the season and stage names for the current
 * scene and a season image loaded from Resources. After a delay it switches to the next stage's
 * names and image, or to a victory display with confetti when the last stage has been cleared. The
 * component starts disabled. A QueryCalendarSceneChangeEvent enables it, and it answers by
 * queueing the real scene change with a delay. While it is enabled, a two-state FSM runs on
 * unscaled time: the initial state fades the card in and grows it until a 2-second timer runs out,
 * then pushes the wait state, whose Enter makes the swap and whose Update animates the reveal or
 * the victory fade-out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Briralio {
  public class HUDCalendar : MonoBehaviour {
    //---------------------------
    // Editor Data
    //---------------------------
    [SerializeField] private Text seasonText;
    [SerializeField] private Text stageText;

    [Space]
    [SerializeField] private Image seasonImage;
    [SerializeField] private Image bgImage;
    [SerializeField] private Image blurImage;

    //---------------------------
    // Static Data
    //---------------------------
    private const string VICTORY_MESSAGE = "Victory!";

    private const string CALENDAR_IMAGE_PATH = "Asset Holders/Calendar Images";

    private const float CALENDAR_UPDATE_DELAY = 2f;

    /// <summary>
    /// Only the eight classic stages have entries, so the indexer throws KeyNotFoundException if
    /// the calendar is shown while the current or next scene is any other ID.
    /// </summary>
    private static readonly Dictionary<SceneID, string> calendarDisplayLookup = new Dictionary<SceneID, string>(new SceneIDComparer()) {
      {SceneID.ClassicStage1_1, "Spring\n1-1"},
      {SceneID.ClassicStage1_2, "Spring\n1-2"},
      {SceneID.ClassicStage2_1, "Summer\n2-1"},
      {SceneID.ClassicStage2_2, "Summer\n2-2"},
      {SceneID.ClassicStage3_1, "Autumn\n3-1"},
      {SceneID.ClassicStage3_2, "Autumn\n3-2"},
      {SceneID.ClassicStage4_1, "Winter\n4-1"},
      {SceneID.ClassicStage4_2, "Winter\n4-2"},
    };

    private static readonly Dictionary<SceneID, string> stageDisplayLookup = new Dictionary<SceneID, string>(new SceneIDComparer()) {
      {SceneID.ClassicStage1_1, "Homefront"},
      {SceneID.ClassicStage1_2, "Rainy Meadows"},
      {SceneID.ClassicStage2_1, "Riparian Rumble"},
      {SceneID.ClassicStage2_2, "Swing Town"},
      {SceneID.ClassicStage3_1, "Autumn Falls"},
      {SceneID.ClassicStage3_2, "Treetops"},
      {SceneID.ClassicStage4_1, "Mountain Climb"},
      {SceneID.ClassicStage4_2, "Grey Squirrel's Lair"},
    };

    /// <summary>
    /// When the current scene is this stage, the swap shows the victory message instead of a next
    /// stage.
    /// </summary>
    private const SceneID LAST_STAGE_ID = SceneID.ClassicStage4_2;

    //---------------------------
    // Member Variables
    //---------------------------
    private float changeDelayTimer = CALENDAR_UPDATE_DELAY;

    /// <summary>
    /// Set to true only in UpdateToNextLevel, and nothing in this class sets it back, so it stays
    /// true for the rest of this component's life.
    /// </summary>
    private bool isVictory = false;
    /// <summary>
    /// Starts at zero, so the first confetti burst fires on the first victory frame.
    /// </summary>
    private float confettiTimer = 0f;
    /// <summary>
    /// Set to 1 in WaitState_Enter; the season text starts fading only after this second has
    /// passed.
    /// </summary>
    private float victoryTimer = 0f;

    //---------------------------
    // Private Associations
    //---------------------------
    private FSM<float> fsm;
    private Dictionary<int, FSMState<float>> fsmStateLookup;

    //---------------------------
    // Mono Methods
    //---------------------------
    private void Awake() {
      SetupFSM();

      // subscribe to events
      EventManager.AddGlobalListener<QueryCalendarSceneChangeEvent>(HandleOnCalendarQuery);

      // Disabled here so the fade-in and calendar music in OnEnable start only when
      // HandleOnCalendarQuery enables the component. SetupFSM runs first because OnDisable and
      // Update both use fsm.
      this.enabled = false;

      // May or may not have been loaded into CurrentSceneIndex
      UpdateBackgroundImage(GetCurrentStage());
    }

    private void OnDestroy() {
      // unsubscribe to events
      EventManager.RemoveGlobalListener<QueryCalendarSceneChangeEvent>(HandleOnCalendarQuery);
    }

    private void SetupFSM() {
      fsm = new FSM<float>();
      fsmStateLookup = new Dictionary<int, FSMState<float>> {
        { 0, new FSMState<float>(InitialState_Update) },
        { 1, new FSMState<float>(WaitState_Update, WaitState_Enter) },
      };
      // The initial state sits at the bottom of the stack. OnDisable pops everything above it, so
      // each enable starts again from the fade-in.
      fsm.PushState(fsmStateLookup[0]);
    }

    private void OnEnable() {
      if (bgImage) {
        bgImage.SetAlpha(0f);
      }
      // Alphas start at 0 so InitialState_Update can fade them in. Full fill from the right is the
      // default until a sprite change resets the fill.
      seasonImage.SetAlpha(0f);
      seasonImage.fillAmount = 1f;
      seasonImage.fillOrigin = (int)Image.OriginHorizontal.Right;
      // Resetting the timer here gives each showing the full 2-second hold before the swap.
      changeDelayTimer = CALENDAR_UPDATE_DELAY;

      UpdateToCurrent();
      EnableVisuals(true);
      ServiceLocator<MusicProvider>.GetService().EnqueueMusic(MusicType.Calendar);
    }

    private void OnDisable() {
      // Pops down to a single state and never removes the initial state.
      while(fsm.StateCount > 1) {
        fsm.PopState();
      }

      EnableVisuals(false);
      stageText.text = string.Empty;
    }

    private void Update() {
      // Unscaled time keeps the card animating even when Time.timeScale is zero.
      fsm.m_Update(Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Loads the season sprite holder for the given stage index and keeps the previous sprite if
    /// none is found. When there is still no sprite, it hides the season and blur images. Returns
    /// true only when the sprite reference differs from the one shown before.
    /// </summary>
    private bool UpdateBackgroundImage(int stageIndex) {
      var previousSprite = seasonImage.sprite;
      // try to find holder to get background sprite
      var spriteHolder = GetSpriteHolder(stageIndex);

      seasonImage.sprite = (spriteHolder) ? spriteHolder.m_Class : previousSprite;
      if (!seasonImage.sprite) {
        seasonImage.enabled = false;

        EnableBlurImage(false);
      }

      return seasonImage.sprite != previousSprite;
    }

    //---------------------------
    // Member Methods
    //---------------------------
    private void InitialState_Update(float deltaTime) {
      // Grows 0.1 per second and is capped at 1.15. Starting from a scale of 1, the cap is reached
      // after 1.5 seconds; WaitState_Update later eases it back to 1.
      transform.localScale += Vector3.one * deltaTime * 0.1f;
      if (transform.localScale.x > 1.15f) {
        transform.localScale = Vector3.one * 1.15f;
      }

      seasonImage.color += new Color(0f, 0f, 0f, deltaTime);
      if (bgImage) {
        // Background alpha rises 1 per second and stops once it is above 0.975, so one frame can
        // overshoot slightly: 0.97 + 0.02 gives 0.99.
        if (bgImage.color.a <= 0.975f) {
          bgImage.color += new Color(0f, 0f, 0f, deltaTime);
        }
      }

      // After 2 seconds of unscaled time the wait state is pushed on top of this one.
      changeDelayTimer -= deltaTime;
      if (changeDelayTimer > 0f) {
        return;
      }

      fsm.PushState(fsmStateLookup[1]);
    }

    private void WaitState_Enter() {
      // Text swaps first. The image is then loaded for the next index, and a changed sprite is
      // emptied to zero fill so WaitState_Update can reveal it at 1 per second.
      UpdateToNextLevel();

      if (UpdateBackgroundImage(GetCurrentStage() + 1)) {
        seasonImage.fillAmount = 0f;
      }

      iTween.PunchScale(seasonText.gameObject, Vector3.one, 0.5f);

      victoryTimer = 1f;
    }

    private void WaitState_Update(float deltaTime) {
      // In victory, the background and season image lose alpha at 1 per second, and the image also
      // darkens. The blur fades at 0.5 per second and is disabled once its alpha reaches zero.
      if (isVictory) {
        if (bgImage) {
          bgImage.color -= new Color(0f, 0f, 0f, 1f * deltaTime);
        }

        if (seasonImage) {
          seasonImage.color -= new Color(deltaTime, deltaTime, deltaTime, 1f * deltaTime);
        }

        if (blurImage) {
          blurImage.color -= new Color(0f, 0f, 0f, 0.5f * deltaTime);
          blurImage.enabled = blurImage.color.a > float.Epsilon;
        }

        // After victoryTimer runs out, the text fades at 0.5 per second and shrinks 1 per second
        // until its x scale is no longer positive.
        if (victoryTimer <= 0f) {
          seasonText.color -= new Color(0f, 0f, 0f, 0.5f * deltaTime);

          if (seasonText.transform.localScale.x > float.Epsilon) {
            seasonText.transform.localScale -= Vector3.one * deltaTime;
          }
        }
        else {
          victoryTimer -= deltaTime;
        }

        // Each burst plays confetti and a sound at one random point, then waits a random 0 to 0.5
        // seconds before the next.
        if (confettiTimer <= 0f) {
          var randomPointInView = GetTargetPointInView();
          ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.Confetti, randomPointInView);
          ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.SmokePoof, randomPointInView);
          confettiTimer = UnityEngine.Random.value * 0.5f;
        }
        else {
          confettiTimer -= deltaTime;
        }
      }
      else {
        // Image.fillAmount is clamped to 1, so the reveal finishes one second after
        // WaitState_Enter emptied it.
        seasonImage.fillAmount += deltaTime;
      }

      // Eases the scale back toward 1 by a deltaTime fraction each frame, undoing the growth of
      // the initial state.
      transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, deltaTime);
    }

    private Vector2 GetTargetPointInView() {
      var gamera = GameCamera.m_Camera;
      // Picks a random viewport point in the central 0.1 to 0.9 range on both axes of the game
      // camera.
      return gamera.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(0.1f, 0.9f), Mathf.Min(UnityEngine.Random.Range(0.1f, 0.9f), 1f), gamera.transform.position.z));
    }

    //---------------------------
    // Helpers
    //---------------------------
    private void UpdateToCurrent() {
      seasonText.text = calendarDisplayLookup[GetCurrentStageID()];
      stageText.text = stageDisplayLookup[GetCurrentStageID()];
    }

    /// <summary>
    /// Queues a typed CalendarSwapEvent, which HUDStageClear uses to hide itself, and an IdEvent
    /// tagged "CALENDAR_SWAP" for listeners that match by id.
    /// </summary>
    private void UpdateToNextLevel() {
      // Enqueue Calendar Swap Events
      EventManager.QueueGlobalEvent(new CalendarSwapEvent(this));
      EventManager.QueueGlobalEvent(new IdEvent(this, "CALENDAR_SWAP"));

      // If it's NOT the end of game, enqueue next stage
      if (GetCurrentStageID() != LAST_STAGE_ID) {
        seasonText.text = calendarDisplayLookup[GetNextStageID()];
        stageText.text = stageDisplayLookup[GetNextStageID()];
      }
      // Else, play victory fanfare and display victory
      else {
        if (GetCurrentStageID() == LAST_STAGE_ID) {
          ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Applause);
        }

        seasonText.text = VICTORY_MESSAGE;
        isVictory = true;
      }
    }

    private void EnableVisuals(bool value) {
      seasonText.enabled = value;
      stageText.enabled = value;

      seasonImage.enabled = value;
      if (bgImage) {
        bgImage.enabled = value;
      }

      EnableBlurImage(value);
    }

    private void EnableBlurImage(bool value) {
      if (blurImage) {
        blurImage.enabled = value;
      }
    }

    //---------------------------
    // Method Wrappers
    //---------------------------
    private SceneID GetCurrentStageID() {
      return SceneManager.GetCurrentSceneID();
    }

    private SceneID GetNextStageID() {
      return SceneManager.GetNextSceneID();
    }

    private int GetCurrentStage() {
      return SceneManager.GetCurrentSceneIndex();
    }

    //---------------------------
    // Member Methods
    //---------------------------
    private void HandleOnCalendarQuery(QueryCalendarSceneChangeEvent e) {
      // Enabling runs OnEnable and starts the calendar. The scene change itself is passed on with
      // the query's delay, plus 4 seconds when the target is ScoreTally; a delay of 3 becomes 7.
      this.enabled = true;

      var duration = e.SceneQueryDelay;
      switch(e.TargetSceneID) {
        case SceneID.ScoreTally: {
          duration += 4f;
          break;
        }
      }

      EventManager.QueueGlobalEvent(new QuerySceneChangeEvent(this, e.TargetSceneID, duration));
    }

    private string GetSeasonName(int stageIndex) {
      // The season name becomes the resource name under CALENDAR_IMAGE_PATH.
      return SceneManager.GetSceneID(stageIndex).GetSeason().ToString();
    }

    public Holder_Sprite GetSpriteHolder(int stageIndex) {
      // Resources.Load returns null when no holder exists at that path; UpdateBackgroundImage
      // handles that by keeping the old sprite.
      return Resources.Load<Holder_Sprite>(Path.Combine(CALENDAR_IMAGE_PATH, GetSeasonName(stageIndex)));
    }
  }
}
