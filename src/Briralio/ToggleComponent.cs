/*
 * Toggle control. It passes a requested on or off value to an assigned callback and then raises
 * OnToggle. The stored state and the displayed sprite change only through UpdateToggle. Toggle()
 * asks for the opposite of the stored state, so repeated calls keep requesting the same value
 * until something calls UpdateToggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Briralio {
  public class ToggleComponent : MonoBehaviour {
    //---------------------------
    // Public Events
    //---------------------------
    public event EventHandler OnToggle;

    //---------------------------
    // Internal Association
    //---------------------------
    private Action<bool> myTask;

    //---------------------------
    // Private Data
    //---------------------------
    [SerializeField] private Text toggleText;
    [SerializeField] private Image toggleImage;

    [Space]
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;

    private bool isOn = true;

    //---------------------------
    // Methods
    //---------------------------
    public void Toggle() {
      Toggle(!isOn);
    }

    /// <summary>
    /// The callback is optional; OnToggle is raised whether or not one is set.
    /// </summary>
    public void Toggle(bool value) {
      if (myTask != null) {
        myTask(value);
      }

      OnToggle.Fire(this, EventArgs.Empty);
    }

    public void UpdateText(string s) {
      toggleText.text = s;
    }

    /// <summary>
    /// Sets only the state and sprite; it neither calls the callback nor raises OnToggle.
    /// </summary>
    public void UpdateToggle(bool value) {
      isOn = value;

      toggleImage.sprite = (value) ? onSprite : offSprite;
    }

    public void UpdateTask(Action<bool> t) {
      myTask = t;
    }
  }
}
