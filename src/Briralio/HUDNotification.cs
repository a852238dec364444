using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Briralio
{
	/// <summary>
	/// One on-screen notification slot. It is visible while the component is enabled. The owning
	/// queue polls it each frame through m_Update.
	/// </summary>
	public class HUDNotification : MonoBehaviour
	{
		/// <summary>
		/// The icon.
		/// </summary>
		[SerializeField] private Image m_icon;
		/// <summary>
		/// The text.
		/// </summary>
		[SerializeField] private Text m_text;
		/// <summary>
		/// The sub text.
		/// </summary>
		[SerializeField] private Text subText;


		/// <summary>
		/// The misc graphics.
		/// </summary>
		[Space]
		[SerializeField] private Graphic[] miscGraphics;

		/// <summary>
		/// Is performing the animation?
		/// </summary>
		private bool isInRoutine = false;

		/// <summary>
		/// The display message.
		/// </summary>
		private string displayMessage;

		/// <summary>
		/// The queued fade messages.
		/// </summary>
		private Queue<FadeMessage> targetAlpha = new Queue<FadeMessage>();


		void Awake ()
		{
			// Starts hidden, so IsDone is true until Display is called.
			enabled = false;
		}

		void OnDestroy ()
		{
		}


		/// <summary>
		/// Used by the notification queue's update method.
		/// </summary>
		/// <param name="deltaTime">Delta time.</param>
		internal void m_Update(float deltaTime)
		{
			// The queue calls this even while this GameObject is inactive. That is how a hidden
			// slot becomes active again on the frame after Display.
			SetAlpha(IsDone ? 0f : 1f);
			SetGraphicsEnabled(!IsDone);
		}

		void OnEnable ()
		{
		}

		void OnDisable ()
		{
		}


		/// <summary>
		/// Displays the message.
		/// </summary>
		/// <param name="s">Message.</param>
		/// <param name="sub">Sub text.</param>
		public void Display (string s, string sub)
		{
			displayMessage = s;
			m_text.text = displayMessage;
			subText.text = sub;
			enabled = true;
		}

		/// <summary>
		/// Displays the message with icon.
		/// </summary>
		/// <param name="s">Message.</param>
		/// <param name="sub">Sub text.</param>
		/// <param name="icon">Icon.</param>
		public void Display (string s, string sub, Sprite icon)
		{
			// The sprite is set before delegating, so the icon and the text change in the same
			// frame.
			m_icon.sprite = icon;
			Display(s, sub);
		}

		/// <summary>
		/// Hides the message.
		/// </summary>
		public void HideMessage ()
		{
			enabled = false;
		}

		/// <summary>
		/// Sets the alpha.
		/// </summary>
		/// <param name="alpha01">Alpha0 1.</param>
		private void SetAlpha (float alpha01)
		{
			alpha01 = Mathf.Clamp01(alpha01);

			Color col = Color.white;
			col = m_icon.color;
			col.a = alpha01;
			m_icon.color = col;

			col = m_text.color;
			col.a = alpha01;
			m_text.color = col;

			for (int i = 0; i < miscGraphics.Length; i++)
			{
				col = miscGraphics[i].color;
				// Background graphics never go above 0.75 alpha, even when the notification is
				// fully shown.
				col.a = Mathf.Min(alpha01, 0.75f);
				miscGraphics[i].color = col;
			}
		}

		/// <summary>
		/// Sets the graphics enabled.
		/// </summary>
		/// <param name="value">If set to <c>true</c> value.</param>
		private void SetGraphicsEnabled (bool value)
		{
			gameObject.SetActive(value);
		}


		/// <summary>
		/// Gets a value indicating whether this <see cref="Briralio.HUDNotification"/> is done.
		/// </summary>
		/// <value><c>true</c> if is done; otherwise, <c>false</c>.</value>
		public bool IsDone
		{
			get { return !enabled; }
		}

		public float CurrentAlpha
		{
			// The icon's alpha is the alpha for the whole notification.
			get { return m_icon.color.a; }
		}
	}
}
