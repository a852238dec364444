/*
 * A pause menu whose open or closed state is the component's own enabled flag. Opening it
 * refreshes the labels, queues a PauseEvent, pauses the music and shows activateGO. Closing it
 * hides activateGO, queues a ResumeEvent, resumes the music and puts the panels back to the normal
 * menu. A menu-toggle event flips the state, while game-over and stage-complete events can only
 * close it. Input-device events rewrite the player labels, and every listener added in Awake is
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Briralio {
public class UIPauseMenu : MonoBehaviour {
	/// <summary>
	/// Shown by OnEnable and hidden by OnDisable, so it follows the menu's open state.
	/// </summary>
	[Header ("Must not be this GameObject!")]
	[SerializeField] private GameObject activateGO;

	[Space]
	[SerializeField] private GameObject normalMenuGO;
	[SerializeField] private GameObject quitConfirmGO;

	[Space]
	[SerializeField] private Text continuesText;
	[SerializeField] private Text stageText;
	[SerializeField] private Text gameModeText;
	[Space]
	[SerializeField] Text[] playerTexts;

	private void Awake () {
		EventManager.AddGlobalListener<GameOverEvent>      (HandleOnGameOver);
		EventManager.AddGlobalListener<StageCompleteEvent> (HandleStageClear);
		EventManager.AddGlobalListener<MenuToggleEvent>    (HandleOnMenuToggle);

		EventManager.AddGlobalListener<ResetInputDevicesEvent>  (HandleOnResetInputDevices);
		EventManager.AddGlobalListener<AssignInputDeviceEvent>  (HandleOnAssignInputDevices);
		EventManager.AddGlobalListener<UnassignInputDeviceEvent>(HandleOnUnassignInputDevices);

		// Disabling during Awake keeps OnEnable from running at load, so the game starts unpaused
		// with the menu closed.
		enabled = false;
	}

	private void OnDestroy () {
		EventManager.RemoveGlobalListener<GameOverEvent>      (HandleOnGameOver);
		EventManager.RemoveGlobalListener<StageCompleteEvent> (HandleStageClear);
		EventManager.RemoveGlobalListener<MenuToggleEvent>    (HandleOnMenuToggle);

		EventManager.RemoveGlobalListener<ResetInputDevicesEvent>  (HandleOnResetInputDevices);
		EventManager.RemoveGlobalListener<AssignInputDeviceEvent>  (HandleOnAssignInputDevices);
		EventManager.RemoveGlobalListener<UnassignInputDeviceEvent>(HandleOnUnassignInputDevices);
	}

	private void OnEnable () {
		UpdateTexts ();

		EventManager.QueueGlobalEvent (new PauseEvent  (this, 0f));
		ServiceLocator<MusicProvider>.GetService ().PauseMusic ();

		activateGO.SetActive (true);
	}

	private void OnDisable () {
		activateGO.SetActive (false);

		EventManager.QueueGlobalEvent (new ResumeEvent (this, 0f));
		ServiceLocator<MusicProvider>.GetService ().ResumeMusic ();

		// Resetting the panels on close means a reopened menu always shows the normal panel, never
		// a leftover quit prompt.
		ExitQuitConfirmation ();
	}
	
	public void Resume () {
		enabled = false;
	}

	public void ExitQuitConfirmation () {
		quitConfirmGO.SetActive (false);
		normalMenuGO.SetActive (true);
	}

	public void EnterQuitConfirmation () {
		normalMenuGO.SetActive (false);
		quitConfirmGO.SetActive (true);
	}

	public void ReturnToTitleScreen () {
		EventManager.QueueGlobalEvent (new GameAbortedEvent (this, 0f));
		// The component stays enabled here, so OnDisable never runs; the resume has to be queued
		// by hand before the scene change.
		EventManager.QueueGlobalEvent (new ResumeEvent (this, 0f));
		EventManager.QueueGlobalEvent (new QuerySceneChangeEvent (this, SceneID.Title, 0f));
	}

	public void ResetInputDevices () {
		EventManager.QueueGlobalEvent (new ResetInputDevicesEvent (this, 0f));
		// The reset is queued first and the menu is closed afterwards.
		Resume ();
	}

	private void ToggleEnabled () {
		enabled = !enabled;
	}

	private void HandleOnGameOver (GameOverEvent e) {
		// The guard lets these events close an open menu but never open a closed one, unlike
		// HandleOnMenuToggle, which flips either way.
		if (enabled) {
			ToggleEnabled ();
		}
	}

	private void HandleOnMenuToggle (GameEvent e) {
		ToggleEnabled ();
	}

	private void HandleOnResetInputDevices (GameEvent e) {
		UpdateTexts ();
	}

	private void HandleOnAssignInputDevices (GameEvent e) {
		UpdateTexts ();
	}

	private void HandleOnUnassignInputDevices (GameEvent e) {
		UpdateTexts ();
	}
	private void HandleStageClear (StageCompleteEvent e) {
		if (enabled) {
			ToggleEnabled ();
		}
	}

	private void UpdateTexts () {
		continuesText.text = string.Format ("Continues x{0}", PlayerManager.Continues);
		stageText.text     = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;

		// Only these three modes hide the label, and nothing here turns it back on; the text is
		// still written below even when the label is hidden.
		switch (m_GameMode) {
			case GameMode.Demo:
			case GameMode.Onslaught:
			case GameMode.Duel:
				gameModeText.enabled = false;
				break;
		}
		gameModeText.text = m_GameMode.GetLocalizedText ();

		// Only the first LocalPlayerCount labels are written, so playerTexts needs at least that
		// many entries; any extra labels keep their old text. With two players the labels read
		// "P1" and "P2", each followed by its device name in italics.
		for (int i = 0; i < PlayerManager.LocalPlayerCount; i++) {
			playerTexts[i].text = string.Format ("<b>P{0}</b>\n<i>{1}</i>", (i+1).ToString (), PlayerManager.Players[i].inputDevice.Name);
		}
	}

	private GameMode m_GameMode {
		get {
			return GameManager.m_GameMode;
		}
	}
}
}
