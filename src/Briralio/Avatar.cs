/*
 * Draws an entity's sprite with a mirrored reflection copy, optional ground and reflection sprite
 * masks, and a short flash or punch effect. Awake builds the masks, a two-state machine (idle and
 * flash) and the reflection clone, then records the sprite's starting scale and color as defaults.
 * The owner drives it by calling m_Update each frame, which first advances the state machine, then
 * re-sorts by position when on the default layer, and finally copies the sort order onto the
 * reflection and the mask ranges. Color, scale and sprite changes go through this class so the
 * reflection stays in step with the main sprite.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Briralio
{
	public class Avatar : MonoBehaviour
	{
		[UnityEngine.Serialization.FormerlySerializedAs("renderer")]
		[Header("Graphic MUST be a child")]
		[SerializeField]
		private SpriteRenderer spriteRenderer = null;

		[Header("Ground/Water Mask")]
		[SerializeField]
		private SpriteMask maskPrefab = null;
		[SerializeField]
		private SpriteMask reflectionMaskPrefab = null;
		private SpriteMask maskInstance;
		private SpriteMask reflectionMaskInstance;
		public const float MASK_OFFSET = -0.1f; // hard coded offset set to what is visually in the scene

		[Header("Reflection Ground/Water Mask")]
		[SerializeField]
		private bool shouldReflectionFlipY = true;
		[SerializeField]
		private Vector3 reflectionPosOffset = Vector3.zero;
		private SpriteRenderer reflectionRenderer;

		private Vector2 punchScale;
		private Color defaultColor;
		private Color reflectionColor;
		private Color defaultReflectionColor;
		private Color flashColor;
		private Color portraitColor;
		/// <summary>
		/// Taken from the sprite's local x scale, so the graphic is assumed to be scaled uniformly.
		/// </summary>
		private float defaultScaleMultiplier;
		/// <summary>
		/// Set by UpdateScale; ScaleMultiplier multiplies it with the default, so 1 keeps the
		/// authored size.
		/// </summary>
		private float scaleAdjustMultiplier = 1;
		/// <summary>
		/// Seconds spent in the flash state, restarted at 0 by FlashColor and PunchScale.
		/// </summary>
		private float lerp;

		private FSM<float> fsm;
		private Dictionary<int, FSMState<float>> fsmStateLookup;

		private const int DEFAULT_LAYER_ID = 0;
		private const string DEFAULT_LAYER_NAME = "Default";
		private const string REFLECTION_LAYER_NAME = "Reflection/Default";

		public Entity m_Entity { get; private set; }
		public SpriteRenderer m_SpriteRenderer => spriteRenderer;
		public Color DefaultColor => defaultColor;
		public Color PortraitColor => portraitColor;
		public float DefaultScaleMultiplier => defaultScaleMultiplier;
		private float ScaleMultiplier => defaultScaleMultiplier * scaleAdjustMultiplier;

		private void Awake()
		{
			m_Entity = GetComponent<Entity>();

			// Masks and the reflection are built before the defaults are read, and the reflection
			// is cloned from the sprite renderer as it was authored.
			SetupMasks();
			SetupFSM();
			SetupReflections();

			defaultScaleMultiplier = m_SpriteRenderer.transform.localScale.x;
			defaultColor = m_SpriteRenderer.color;

			// The component stays disabled until SetAlpha or AddAlpha is given a positive amount,
			// and enabling it runs OnEnable, which turns the sprite renderer on.
			enabled = false;
		}

		private void OnDestroy()
		{
		}

		private void OnEnable()
		{
			spriteRenderer.enabled = true;
			UpdateReflectionEnabled();
		}

		private void OnDisable()
		{
			spriteRenderer.enabled = false;
			UpdateReflectionEnabled();
		}

		#region Internal(Entity)

		private void SetupFSM()
		{
			fsm = new FSM<float>();
			fsmStateLookup = new Dictionary<int, FSMState<float>>();

			// Key 0 is the idle state and key 1 the flash state; FlashColor, PunchScale and
			// FlashState_Update refer to them by these keys.
			fsmStateLookup.Add(0, new FSMState<float>(IdleState_Update));
			fsmStateLookup.Add(1, new FSMState<float>(FlashState_Update));

			fsm.PushState(fsmStateLookup[0]);
		}

		private void SetupMasks()
		{
			if (maskPrefab)
			{
				maskInstance = Instantiate<SpriteMask>(maskPrefab, transform);
				// Both masks sit a tenth of a unit below the pivot, at local position (0, -0.1,
				// 0).
				maskInstance.transform.localPosition = Vector3.up * MASK_OFFSET;
			}

			if (reflectionMaskPrefab)
			{
				reflectionMaskInstance = Instantiate<SpriteMask>(reflectionMaskPrefab, transform);
				reflectionMaskInstance.transform.localPosition = Vector3.up * MASK_OFFSET;
			}

			SetMasksEnabled(StageManager.ShouldAlwaysUseMasks);

		}

		private void SetupReflections()
		{
			// Cloning the renderer duplicates its GameObject as a second child, so the reflection
			// starts with the same sprite, material and local placement before the offset is
			// added.
			reflectionRenderer = Instantiate<SpriteRenderer>(m_SpriteRenderer, transform);
			reflectionRenderer.transform.name = "Reflection";
			reflectionRenderer.flipY = shouldReflectionFlipY;
			reflectionRenderer.transform.localPosition += reflectionPosOffset;
			reflectionRenderer.sortingLayerName = REFLECTION_LAYER_NAME;
			reflectionRenderer.transform.localScale = Vector3.one;

			// The reflection starts fully transparent; UpdateReflectionColor sets its real alpha
			// every frame.
			reflectionColor = new Color(1, 1, 1, 0);
			defaultReflectionColor = Color.white;
		}

		private int GetAdditionalSortOrderAdjustments()
		{
			if (!m_Entity)
				return 0;

			int result = 0;
			Actor actor = m_Entity as Actor;
			if (actor && actor.lastThrower)
				result += 10;

			return result;
		}

		internal void m_Update(float deltaTime)
		{
			fsm.m_Update(deltaTime);

			int sortingOrder = spriteRenderer.sortingOrder;
			bool defaultLayer = IsOnDefaultLayer();
			// Sorting follows position only on the default layer; on any other layer the order
			// given to SetSortingLayer or SetSortingLayerName is kept.
			if (defaultLayer)
			{
				sortingOrder = TransformExtensions.CalculateSortingOrder(transform) + GetAdditionalSortOrderAdjustments();
				spriteRenderer.sortingOrder = sortingOrder;
			}

			if (reflectionRenderer)
			{
				UpdateReflectionEnabled();
				if(defaultLayer)
					reflectionRenderer.sortingOrder = sortingOrder;

				reflectionRenderer.flipX = spriteRenderer.flipX;
				if (m_Entity)
				{
					// The reflection is moved down by the entity's height above ground, so it
					// stays on the ground while the sprite rises. For example, a y offset of 0.5
					// puts it at local y -0.5 plus reflectionPosOffset.
					reflectionRenderer.transform.localPosition = Vector3.up * -m_Entity.GetYOffset();
					reflectionRenderer.transform.localPosition += reflectionPosOffset;
					// Negating the rotation mirrors any tilt of the sprite in the reflection.
					reflectionRenderer.transform.localEulerAngles = -spriteRenderer.transform.localEulerAngles;
				}
			}

			if (maskInstance)
			{
				// The mask range brackets the sprite's own order, from two below to one above. For
				// example, order 50 gives back 48 and front 51.
				maskInstance.backSortingOrder = spriteRenderer.sortingOrder - 2;
				maskInstance.frontSortingOrder = spriteRenderer.sortingOrder + 1;
			}

			if(reflectionMaskInstance)
            {
				reflectionMaskInstance.backSortingOrder = reflectionRenderer.sortingOrder - 2;
				reflectionMaskInstance.frontSortingOrder = reflectionRenderer.sortingOrder + 1;
			}
		}

		private void UpdateReflectionEnabled()
		{
			if (!reflectionRenderer)
				return;

			UpdateReflectionColor();
			// The reflection shows only while this component is enabled, the entity has entered
			// the stage, the sprite is visible and the sprite is on the default layer.
			reflectionRenderer.enabled = enabled && m_Entity.HasEnteredStage && spriteRenderer.enabled && IsOnDefaultLayer();
		}

		private void UpdateReflectionColor()
		{
			if (!m_SpriteRenderer || !m_Entity)
				return;

			// The reflection is hidden once it sits higher than the sprite's top.
			if(reflectionRenderer.transform.localPosition.y > m_SpriteRenderer.transform.localPosition.y + m_Entity.GetHeight())
            {
				reflectionColor.a = 0;
			}
			else
            {
				// Mathf.Lerp clamps its factor, so the alpha fades with height: a y offset of 0
				// gives full alpha, 1 gives 0.7, and about 3.33 or more gives 0.
				reflectionColor.a = defaultReflectionColor.a * Mathf.Lerp(1, 0, m_Entity.GetYOffset() * .3f);
			}
			

			reflectionRenderer.color = reflectionColor;
		}

		private void IdleState_Update(float deltaTime)
		{

		}

		private void FlashState_Update(float deltaTime)
		{
			this.lerp += deltaTime;

			// Because the scale factor is 3 times lerp, the scale settles after a third of a
			// second while the color takes the full second to return to default.
			SetScale(Vector2.Lerp(punchScale, Vector3.one * ScaleMultiplier, 3 * lerp));
			SetColor(Color.Lerp(flashColor, defaultColor, lerp));

			// At one second both values snap to their defaults so no rounding is left behind, and
			// the state is popped back to idle.
			if (this.lerp >= 1)
			{
				SetColor(defaultColor);
				SetScale(Vector2.one * ScaleMultiplier);

				fsm.PopState(1);
			}
		}

		internal void UpdateSprite(Sprite sprite)
		{
			spriteRenderer.sprite = sprite;
			// The reflection always shows the same frame as the main sprite.
			reflectionRenderer.sprite = sprite;

			UpdateReflectionEnabled();
		}

		internal void UpdateScale(float scale)
		{
			scaleAdjustMultiplier = scale;
			// Scales the sprite uniformly. For example, a default of 2 with scale 1.5 gives a
			// local scale of 3, and the reflection copies it.
			spriteRenderer.transform.localScale = Vector3.one * ScaleMultiplier;
			reflectionRenderer.transform.localScale = spriteRenderer.transform.localScale;
		}

		internal void ResetSortingLayerID()
		{
			// Going back to layer 0 brings back position-based sorting and lets the reflection
			// show again.
			SetSortingLayer(DEFAULT_LAYER_ID);
		}

		internal void SetSortingLayerName(string s, int order = 0)
		{
			spriteRenderer.sortingLayerName = s;
			spriteRenderer.sortingOrder = order;
		}

		internal void SetSortingLayer(int id, int order = 0)
		{
			spriteRenderer.sortingLayerID = id;
			spriteRenderer.sortingOrder = order;
		}

		public void SetDefaultColor(Color c)
		{
			defaultColor = c;
			portraitColor = c;
			SetColor(c);
		}

		public void SetDefaultColor(Color defaultColor, Color portraitColor)
		{
			this.defaultColor = defaultColor;
			this.portraitColor = portraitColor;
			SetColor(defaultColor);
		}

		internal void FlashColor(Color c)
		{
			flashColor = c;
			// The flash settles the scale from where it stands, so it neither shrinks nor
			// re-punches the sprite.
			punchScale = m_SpriteRenderer.transform.localScale;
			lerp = 0;
			SetColor(c);

			// The state is pushed only when flash is not already on top, so a repeated flash
			// restarts the timer without stacking states.
			if (fsm.Peek() != fsmStateLookup[1])
				fsm.PushState(fsmStateLookup[1]);
		}

		internal void PunchScale(float scale, Color c)
		{
			flashColor = c;
			// For example, a multiplier of 1 and scale 0.3 start at 1.3, and FlashState_Update
			// eases this back to 1.
			punchScale = Vector3.one * (ScaleMultiplier + scale);
			lerp = 0;
			SetScale(punchScale);

			if (fsm.Peek() != fsmStateLookup[1])
				fsm.PushState(fsmStateLookup[1]);
		}

		internal void SetScale(Vector2 scale)
		{
			m_SpriteRenderer.transform.localScale = scale;
		}

		internal void SetColor(Color c)
		{
			m_SpriteRenderer.color = c;
			// The full color, alpha included, goes to the reflection here; UpdateReflectionColor
			// later replaces only its alpha.
			reflectionColor = c;
			if(reflectionRenderer)
				reflectionRenderer.color = reflectionColor;
		}

		internal void SetAlpha(float a)
		{
			// A positive alpha re-enables a hidden avatar, but zero or a negative alpha does not
			// disable it.
			if(a > 0 && !enabled)
            {
				enabled = true;
            }

			Color c = new Color(m_SpriteRenderer.color.r, m_SpriteRenderer.color.g, m_SpriteRenderer.color.b, a);
			SetColor(c);
		}

		internal void AddAlpha(float a)
		{
			if (a > 0 && !enabled)
			{
				enabled = true;
			}

			// The alpha is added to the current value, so 0.4 plus 0.3 gives 0.7; this method does
			// not clamp it.
			Color c = new Color(m_SpriteRenderer.color.r, m_SpriteRenderer.color.g, m_SpriteRenderer.color.b, m_SpriteRenderer.color.a + a);
			SetColor(c);
		}

		internal void SetMasksEnabled(bool value)
		{
			if (maskInstance)
				maskInstance.enabled = value;

			if (reflectionMaskInstance)
				reflectionMaskInstance.enabled = value;
		}

		private bool IsOnDefaultLayer() => spriteRenderer.sortingLayerID == DEFAULT_LAYER_ID;
		#endregion
	}
}
