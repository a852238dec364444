/*
 * Base class for end-of-session overlays. Awake records each UI graphic's authored alpha, disables
 * the component and lets the subclass subscribe to the events that will enable it. Enabling shows
 * the graphics at zero alpha, and Update then fades each one up at 1 per second until it reaches
 * its recorded alpha. Disabling stops coroutines and hides the graphics. Subclasses supply the
 * event subscription and the Enable and Disable hooks, which run after the base's own show or hide
 * step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briralio {
  public abstract class HUDEndGameSession : MonoBehaviour {
    //---------------------------
    // Editor Data
    //---------------------------
    [SerializeField] protected float duration = 5f;

    [Space]
    [SerializeField] private Graphic[] uiGraphics;

    //---------------------------
    // Static Data
    //---------------------------
    protected const float CALENDAR_DELAY = 4f;

    //---------------------------
    // Internal Data
    //---------------------------
    private float[] targetAlphas;

    private Color alphaColor = Color.clear;

    //---------------------------
    // Mono Methods
    //---------------------------
    private void Awake() {
      // Must run before anything changes the alphas: OnEnable sets them to zero, and targetAlphas
      // is the only record of the authored values.
      SetupTargetAlphas();

      this.enabled = false;

      SubscribeLifetimeEvents(true);
    }

    private void OnDestroy() {
      SubscribeLifetimeEvents(false);
    }

    private void SetupTargetAlphas() {
      targetAlphas = new float[uiGraphics.Length];
      for (int i = 0; i < targetAlphas.Length; i++) {
        targetAlphas[i] = uiGraphics[i].color.a;
      }
    }

    private void OnEnable() {
      SetGraphicAlphas(0f);
      SetGraphicVisibility(true);
      Enable();
    }

    private void OnDisable() {
      StopAllCoroutines();
      SetGraphicVisibility(false);
      Disable();
    }

    private void Update() {
      // Only alpha is added, by the scaled frame delta. A graphic with a target of 0.8 reaches it
      // in about 0.8 seconds, and any overshoot is clamped back to the target.
      alphaColor.a = Time.deltaTime;
      for (int i = 0; i < uiGraphics.Length; i++) {
        uiGraphics[i].color += alphaColor;
        if (uiGraphics[i].color.a > targetAlphas[i]) {
          uiGraphics[i].color = new Color(uiGraphics[i].color.r, uiGraphics[i].color.g, uiGraphics[i].color.b, targetAlphas[i]);
        }
      }
    }

    //---------------------------
    // Methods
    //---------------------------
    private void SetGraphicAlphas(float value) {
      for (int i = 0; i < uiGraphics.Length; i++) {
        uiGraphics[i].color = new Color(uiGraphics[i].color.r, uiGraphics[i].color.g, uiGraphics[i].color.b, value);
      }
    }

    private void SetGraphicVisibility(bool value) {
      for (int i = 0; i < uiGraphics.Length; i++) {
        uiGraphics[i].enabled = value;
      }
    }

    protected abstract void SubscribeLifetimeEvents(bool value);

    protected abstract void Enable();
    protected abstract void Disable();
  }
}
