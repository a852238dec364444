using System;
using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	/// <summary>
	/// Continue prompt under a player's HUD. It opens once the player is dead with no lives left;
	/// the player's confirm press spends a continue and revives (Player.Continue). When the
	/// countdown runs out, or no continues are left, it closes and asks whether the game is over.
	/// </summary>
	public class UIContinue : MonoBehaviour
	{
		private const float DURATION = 10f;

		[SerializeField] private GameObject activateGO;
		[SerializeField] private Text countdownText;

		private Player player;
		private InputHandler inputHandler;
		private float timer = DURATION;
		private bool hasExpired;

		void Awake ()
		{
			activateGO.SetActive(false);
		}

		void OnDestroy ()
		{
			if (inputHandler)
			{
				inputHandler.OnConfirm -= InputHandler_OnConfirm;
			}
		}

		public void SetTargetActor (Actor a)
		{
			player = a as Player;
			inputHandler = a.GetComponent<InputHandler>();
			if (inputHandler)
			{
				inputHandler.OnConfirm += InputHandler_OnConfirm;
			}
		}

		void Update ()
		{
			// A player still in the game resets the prompt for the next time it runs out of lives.
			if (!player || player.IsAlive || player.Lives >= 0)
			{
				timer = DURATION;
				hasExpired = false;
				activateGO.SetActive(false);
				return;
			}

			if (hasExpired)
			{
				return;
			}

			timer -= Time.deltaTime;
			countdownText.text = string.Format("Continue? {0}", Mathf.CeilToInt(timer));
			activateGO.SetActive(true);

			if (timer <= 0f || PlayerSingleton.Continues <= 0)
			{
				hasExpired = true;
				activateGO.SetActive(false);
				EventManager.QueueGlobalEvent(new GameOverCheckEvent(this, 0f));
			}
		}

		private void InputHandler_OnConfirm (object sender, EventArgs e)
		{
			if (activateGO.activeSelf)
			{
				player.Continue();
			}
		}
	}
}
