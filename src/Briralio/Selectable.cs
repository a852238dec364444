/*
 * Menu item that responds to both mouse pointer events and menu navigation events. While enabled,
 * it registers with MenuNavigationHandler and listens for MenuNavigationEvent. It tints itself
 * yellow and bounces when an event targets it, and goes back to its original color otherwise.
 * Mouse hover gives the same highlight, shows an optional tooltip, fires an animator trigger when
 * an Animator exists, and queues a MenuForceHighlightEvent. A click calls Confirm, which invokes
 * the serialized OnClick and plays a confirm sound. Items can be nested through a chain of parent
 * panels and sort by priority, then by height.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Briralio {
  public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler, IComparable<Selectable> {
    //---------------------------
    // Static Constants
    //---------------------------
    private const string COLOR_PROPERTY = "_Color";

    //---------------------------
    // Private Associations
    //---------------------------
    // Serialize Fields
    [SerializeField] private int priority;
    [Space]
    [SerializeField] private UnityEvent OnClick;
    [Space]
    [SerializeField] private bool shouldIgnoreMouse;

    [SerializeField] private bool isBackButton;
    [Space]
    [SerializeField] private GameObject tooltipGO;
    [Space]
    [SerializeField] private Selectable[] childSelectables;
    [Space]
    [SerializeField] private GameObject animateGO;

    //---------------------------
    // Private Variables
    //---------------------------
    private Selectable parentPanel;

    private RectTransform rectTransform;
    private Renderer m_Renderer;
    private ScrollRect m_scrollRect;
    private Animator animator;

    private Graphic m_Graphic;
    /// <summary>
    /// Captured once in Awake and restored in full, alpha included, by RevertGraphic.
    /// </summary>
    private Color defaultColor;

    //---------------------------
    // Debug Logging
    //---------------------------
    private static ILogger m_Logger = new Logger(Debug.unityLogger);
    private static bool ShouldLog {
      get {
        return m_Logger.logEnabled;
      }
    }

    private const string NORMAL      = "Normal";
    private const string HIGHLIGHTED = "Highlighted";
    private const string PRESSED     = "Pressed";
    private const string DISABLED    = "Disabled";

    private const string LOG_TAG = "Selectable";

    //---------------------------
    // Public Associations
    //---------------------------
    public RectTransform m_RectTransform {get; private set;}

    /// <summary>
    /// True only while the GameObject is active in the hierarchy and this component is enabled.
    /// </summary>
    public bool IsSelectable {
      get {
        return isActiveAndEnabled;
      }
    }

    public bool IsBackButton {
      get {
        return isBackButton;
      }
    }

    public bool IsWithinPanel {
      get {
        return ParentPanel != null;
      }
    }

    public bool HasChildren {
      get {
        return childSelectables.Length > 0;
      }
    }

    public Action<Vector3> NavigationOverrideAction {get; protected set;}

    // Selection Containment
    public Selectable ParentPanel {
      get {
        return parentPanel;
      }
    }

    public Selectable[] m_ChildComponents {
      get {
        return childSelectables;
      }
    }

    //---------------------------
    // Mono Methods
    //---------------------------
    private void Awake() {
      // iTweenBounce scales animateGO, which falls back to this object when none is assigned.
      if (!animateGO) {
        animateGO = this.gameObject;
      }

      // A Graphic is required on the same GameObject; without one, reading its color throws here.
      m_Graphic = GetComponent<Graphic>();
      defaultColor = m_Graphic.color;
      m_RectTransform = GetComponent<RectTransform>();
      animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Registration follows the enabled state, so only enabled items are listed with
    /// MenuNavigationHandler and receive navigation events.
    /// </summary>
    private void OnEnable() {
      // Add Listeners
      EventManager.AddGlobalListener<MenuNavigationEvent>(HandleOnMenuNavigation);
      // Register in MenuNavigationHandler
      MenuNavigationHandler.AddSelectable(this);
    }

    private void OnDisable() {
      // Remove Listeners
      EventManager.RemoveGlobalListener<MenuNavigationEvent>(HandleOnMenuNavigation);
      // Unregister from Navigation
      MenuNavigationHandler.RemoveSelectable(this);
    }

    //---------------------------
    // Methods
    //---------------------------
    public void Confirm(bool shouldPlaySound=true) {
      // Trigger OnClick unity events - invokes black box code from within unity
      OnClick.Invoke();

      // Play Confirm Sound
      if (shouldPlaySound) {
        PlayConfirmSound();
      }
    }

    private void PlayConfirmSound() {
      ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.MenuConfirm, 1f, 1f);
    }

    // Selection Containment
    public int GetNestedCount() {
      // Counts the parent panels up the chain; an item inside a panel that is itself inside a
      // panel returns 2.
      var parent = ParentPanel;
      var nestedCounter = 0;
      while (parent != null) {
        ++nestedCounter;
        parent = parent.ParentPanel;
      }

      return nestedCounter;
    }

    private void DisplayTooltip(bool shouldDisplay) {
      if (!tooltipGO) {
        return;
      }

      tooltipGO.SetActive(shouldDisplay);
    }

    /// <summary>
    /// By default the current alpha is kept, so a tint does not undo fades applied elsewhere.
    /// RevertGraphic passes false to restore the default alpha as well.
    /// </summary>
    private void TintGraphic(Color c, bool shouldIgnoreAlpha=true) {
      if (shouldIgnoreAlpha) {
        c.a = m_Graphic.color.a;
      }
      m_Graphic.color = c;
    }

    private void RevertGraphic() {
      TintGraphic(defaultColor, false);
    }

    public bool IsParent(Selectable s) {
      return s.ParentPanel == this;
    }

    /// <summary>
    /// Starts at s's parent, so an item is not its own ancestor. Returns true for the direct parent
    /// or for any panel higher up.
    /// </summary>
    public bool IsAncestor(Selectable s) {
      var parent = s.ParentPanel;
      while (parent != null) {
        if (parent == this) {
          return true;
        }

        parent = parent.ParentPanel;
      }

      return false;
    }

    public bool BelongsTo(MenuNavigationHandler menuNavHandler) {
      // When only one handler exists, every item belongs to it. Otherwise the item must sit under
      // that handler's transform.
      return MenuNavigationHandler.MenuNavHandlerCount == 1 ||
             this.transform.IsChildOf(menuNavHandler.transform);
    }

    public void OnPointerEnter(PointerEventData eventData) {
      if (shouldIgnoreMouse) {
        return;
      }

      //highlight it
      TintGraphic(Color.yellow);
      DisplayTooltip(true);
      if (animator) {
        TriggerAnimation(HIGHLIGHTED);
      }
      else {
        iTweenBounce();
      }
      // Lets the navigation highlight follow the mouse onto this item.
      EventManager.QueueGlobalEvent(new MenuForceHighlightEvent(this, null, this, true));
    }

    public void OnPointerExit(PointerEventData eventData) {
      if (shouldIgnoreMouse) {
        return;
      }

      RevertGraphic();
      DisplayTooltip(false);
      if (animator) {
        TriggerAnimation(NORMAL);
      }
    }

    public void OnPointerClick(PointerEventData eventData) {
      if (shouldIgnoreMouse) {
        return;
      }

      // Trigger invoke on unity events
      Confirm();
    }

    public void OnPointerUp(PointerEventData eventData) {
      if (shouldIgnoreMouse) {
        return;
      }
    }

    public void OnPointerDown(PointerEventData eventData) {
      if (shouldIgnoreMouse) {
        return;
      }
    }

    private void TriggerAnimation(string triggername) {
      // Returns without doing anything when there is no active Animator with a controller, or the
      // trigger name is empty.
      if (!animator || !animator.isActiveAndEnabled || !animator.runtimeAnimatorController || string.IsNullOrEmpty(triggername)) {
        return;
      }

      // Clears all four triggers first, so a trigger left from an earlier hover or exit cannot
      // fire after the new one.
      animator.ResetTrigger(NORMAL);
      animator.ResetTrigger(PRESSED);
      animator.ResetTrigger(HIGHLIGHTED);
      animator.ResetTrigger(DISABLED);

      animator.SetTrigger(triggername);
    }

    private void iTweenBounce(float mag=1.075f, float duration=0.3f) {
      if (!animateGO) {
        return;
      }

      // Stopping running tweens and resetting the scale to 1 keeps repeated bounces from stacking
      // up scale.
      iTween.Stop(animateGO);
      animateGO.transform.localScale = Vector3.one;
      iTween.PunchScale(animateGO, Vector3.one * mag, duration);
    }

    //---------------------------
    // Event Handlers
    //---------------------------
    private void HandleOnMenuNavigation(MenuNavigationEvent e) {
      // Every Selectable receives every navigation event, and those not targeted revert, so only
      // the target stays highlighted. Navigation shows no tooltip and fires no animator trigger.
      if (e.m_Selectable == this) {
        // Enqueue menu_nav sfx
        ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.MenuNavigate, 1f, 1f);
        // Indicate item is hovered over
        TintGraphic(Color.yellow);
        iTweenBounce();
      }
      else {
        RevertGraphic();
      }
    }

    //---------------------------
    // IComparable Methods
    //---------------------------
    public int CompareTo(Selectable s) {
      // A null item sorts after this one.
      if (s == null) {
        return -1;
      }

      // Reversed comparison, so higher priority sorts first: with this at 5 and s at 2,
      // 2.CompareTo(5) is -1 and this comes first. Ties put the higher y position first in the
      // same way.
      var retval = s.priority.CompareTo(this.priority);
      if (retval == 0) {
        retval = (s.transform.position.y * 1000).CompareTo(this.transform.position.y * 1000);
      }

      return retval;
    }
  }
}
