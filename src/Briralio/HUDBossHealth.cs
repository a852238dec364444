/*
 * Keeps one boss health bar per boss Actor. A bar is created from the prefab the first time a
 * BossAppearEvent for that boss asks it to appear, and it is stored in bossLookup for the life of
 * the HUD. Later events for a known boss only enable or disable that boss's own bar. Other events
 * end by enabling every stored bar and the extra graphics when any boss is registered, or hiding
 * them all when none is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Briralio {
  public class HUDBossHealth : MonoBehaviour {
    //---------------------------
    // Editor Data
    //---------------------------
    [SerializeField] private HUDHealth bossHealthPrefab;

    [SerializeField] private Graphic[] miscGraphics;

    //---------------------------
    // Internal Associations
    //---------------------------
    private Dictionary<Actor, HUDHealth> bossLookup = new Dictionary<Actor, HUDHealth>();

    //---------------------------
    // Mono Methods
    //---------------------------
    private void Awake() {
      EventManager.AddGlobalListener<BossAppearEvent>(HandleBossAppear);

      UpdateDisplay(false);
    }

    private void OnDestroy() {
      UpdateDisplay(false);

      EventManager.RemoveGlobalListener<BossAppearEvent>(HandleBossAppear);
    }

    //---------------------------
    // Methods
    //---------------------------
    private void UpdateDisplay(bool isVisible) {
      foreach(var kvp in bossLookup) {
        kvp.Value.enabled = isVisible;
      }

      for (int i = 0; i < miscGraphics.Length; i++) {
        miscGraphics[i].enabled = isVisible;
      }
    }

    /// <summary>
    /// A known boss returns early, so the shared graphics are left as they are. An unknown boss
    /// with ShouldAppear false creates no bar, but it still runs the visibility refresh below, as
    /// does an event with no boss.
    /// </summary>
    private void HandleBossAppear(BossAppearEvent e) {
      if (e.Boss) {
        HUDHealth uiHUDHealth;

        // try to find existing value
        if (bossLookup.TryGetValue(e.Boss, out uiHUDHealth)) {
          uiHUDHealth.enabled = e.ShouldAppear;
          return;
        }
        // if boss does not exist, instantiate prefab
        else if (e.ShouldAppear) {
          var newHUDHealth = Instantiate(bossHealthPrefab, transform, false);
          newHUDHealth.SetTargetActor(e.Boss);
          bossLookup.Add(e.Boss, newHUDHealth);
        }
      }

      UpdateDisplay(bossLookup.Count > 0);
    }
  }
}
