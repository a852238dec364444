using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Briralio
{
	public class MenuNavigationHandler : MonoBehaviour
	{
		/// <summary>
		/// How many MenuNavigationHandler instances are in the current Scene?
		/// </summary>
		/// <value>The menu nav handler count.</value>
		public static int MenuNavHandlerCount { get; private set; }



		#region Singleton

		private static List<Selectable> selectables = null;

		private static List<Selectable> m_Selectables
		{
			get
			{
				if ( selectables == null )
				{
					selectables = new List<Selectable>();
				}
				return selectables;
			}
		}

		#endregion
		
		[Space]
		[SerializeField] private UIMenuNavigationSelection selectionPrefab;
		[SerializeField] private Color selectionColor = Color.yellow;

		[SerializeField] private float minDelayForNextInput = 0.01f;

		// Selection Related:
		private UIMenuNavigationSelection selectionInstance;
		private Selectable lastSelectable;
		private Selectable currentSelectable;
		private Stack<Selectable> parentSelectables;

		private List<Selectable> GetSelectablesOfCurrentRoot()
		{
			return GetSelectablesOfRoot();
		}

		private List<Selectable> GetSelectablesOfRoot()
		{
			List<Selectable> possibleSelections;
			if ( parentSelectables.Count > 0 )   // [if already within a panel]
			{
				possibleSelections = m_Selectables.FindAll( delegate ( Selectable s )
				{
					return s.IsSelectable && parentSelectables.Peek().IsParent( s );
				} );
			}
			else    // [if not already within a panel]
			{
				possibleSelections = m_Selectables.FindAll( delegate ( Selectable s )
				{
					return s.ParentPanel == null && s.IsSelectable;
				} );
			}
			return possibleSelections;
		}

		public int NestedPanelCount
		{
			get { return parentSelectables != null ? parentSelectables.Count : 0; }
		}
		public Selectable CurrentParentPanel
		{
			get
			{
				int count = NestedPanelCount;
				return count > 0 ? parentSelectables.Peek() : null;
			}
		}
		public Selectable CurrentSelection
		{
			get { return currentSelectable; }
		}

		/// <summary>
		/// The canvas component on this GameObject
		/// </summary>
		private Canvas m_Canvas;
		public InputHandler m_InputHandler { get; private set; }


		private float lastInputTime = 0f;

		const string NULL_STRING = "NULL";
		const int MAX_NESTED_PANEL_COUNT = 10;
		const float SELECTION_PIVOT_LERP_SPEED = 24f;
		const float SELECTION_POS_LERP_SPEED = 12f;


		private bool ShouldLog
		{
			get { return m_Logger.logEnabled; }
		}
		private static ILogger m_Logger = new Logger( Debug.unityLogger );
		const string LOG_TAG = "↔MenuNavigationHandler";


		/// <summary>
		/// Logging is switched off for all instances, because the logger is static; this runs on
		/// each construction, including inside the editor.
		/// </summary>
		public MenuNavigationHandler()
		{
			m_Logger.logEnabled = false;
		}

		private void Awake()
		{
			++MenuNavHandlerCount;

			m_Canvas = GetComponent<Canvas>();
			// This is only the initial capacity; the stack is not limited to it.
			parentSelectables = new Stack<Selectable>( MAX_NESTED_PANEL_COUNT );

			if ( selectables == null )
			{
				selectables = new List<Selectable>();
			}

			// Without a prefab there is no highlight graphic, but navigation still works.
			if ( selectionPrefab != null )
			{
				selectionInstance = Instantiate( selectionPrefab );

				selectionInstance.m_RectTransform.SetParent( transform, false );
				// The highlight is put last among its siblings so it draws over them; LateUpdate
				// repeats this each frame.
				selectionInstance.m_RectTransform.SetAsLastSibling();
				selectionInstance.AssignOwner( this );
				UpdateSelectionColor( selectionColor );
				UpdateSelectionInstanceStatus();
			}

			SubscribeLifetimeEvents( true );
		}
		private void Start()
		{
			// Subscribe input events to the input handler:
			SetInputHandler( GetComponent<InputHandler>() );
			UpdateSelectionInstanceStatus();
		}
		public void UpdateSelectionColor( Color newColor )
		{
			if ( !selectionInstance )
			{
				return;
			}

			// Make sure the child images of the selection are the right color:
			Image[] selectionImages = selectionInstance.GetComponentsInChildren<Image>();
			for ( int i = 0; i < selectionImages.Length; ++i )
			{
				selectionImages[i].color = newColor;
			}
		}

		private void OnDestroy()
		{
			// Decrement # of handlers:
			--MenuNavHandlerCount;

			// Unsubscribe lifetime events:
			SubscribeLifetimeEvents( false );
		}
		private void OnEnable()
		{
			SubscribeInputEvents( true );
		}
		private void OnDisable()
		{
			// The highlight is cleared first so other listeners see a null selection before input
			// stops.
			Deselect();
			SubscribeInputEvents( false );
		}
		private void LateUpdate()
		{
			if ( !currentSelectable || !selectionInstance )
			{
				return;
			}

			// Apply the Selectable's size to the selection instance:
			selectionInstance.m_RectTransform.SetSize( currentSelectable.m_RectTransform.GetSize() );

			// Apply the Selectable's pivot to the selection instance (lerped):
			selectionInstance.m_RectTransform.pivot = Vector2.Lerp( selectionInstance.m_RectTransform.pivot, currentSelectable.m_RectTransform.pivot, Time.unscaledDeltaTime * SELECTION_PIVOT_LERP_SPEED );

			// Apply the Selectable's position to the selection instance (lerped):
			selectionInstance.m_RectTransform.position = Vector3.Lerp( selectionInstance.m_RectTransform.position, currentSelectable.m_RectTransform.position, Time.unscaledDeltaTime * SELECTION_POS_LERP_SPEED );

			// Make sure the selectable renders/displays in front of everything else:
			selectionInstance.m_RectTransform.SetAsLastSibling();
		}

		#region list operations
		public static void AddSelectable( Selectable s )
		{
			if ( m_Selectables.Contains( s ) )
			{
				return;
			}

			// The shared list is static, so every handler in the scene sees the same controls. It
			// is re-sorted on each add, so index 0 and the Next/Previous order follow Selectable's
			// sort order.
			selectables.Add( s );
			selectables.Sort();

			// The event is queued, not sent at once, so handlers refresh on their next event
			// dispatch rather than inside this call.
			var evnt = new RegisterSelectableEvent( null, s );
			EventManager.QueueGlobalEvent( evnt );
		}
		public static void RemoveSelectable( Selectable s )
		{
			if ( selectables.Remove( s ) )
			{
				var evnt = new ExpungeSelectableEvent( null, s );
				EventManager.QueueGlobalEvent( evnt );
			}
		}

		private void UpdateSelectionInstanceStatus()
		{
			// Make sure to control the appearance of the selection instance:
			if ( selectionInstance )
			{
				selectionInstance.enabled = ( selectables != null && selectables.Count > 0 );
			}
		}
		#endregion

		#region event subscribers
		private void SubscribeLifetimeEvents( bool subscribe )
		{
			// Lifetime-related events:
			if ( subscribe )
			{
				EventManager.AddGlobalListener<MenuForceHighlightEvent>( HandleOnForcedHighlight );

				// Sign up for events:
				EventManager.AddGlobalListener<RegisterSelectableEvent>( HandleOnRegisterSelectable );
				EventManager.AddGlobalListener<ExpungeSelectableEvent>( HandleOnExpungeSelectable );
			}
			else
			{
				EventManager.RemoveGlobalListener<MenuForceHighlightEvent>( HandleOnForcedHighlight );

				EventManager.RemoveGlobalListener<RegisterSelectableEvent>( HandleOnRegisterSelectable );
				EventManager.RemoveGlobalListener<ExpungeSelectableEvent>( HandleOnExpungeSelectable );
			}
		}
		private void SubscribeInputEvents( bool shouldSubscribe )
		{
			// If referenced input handler doesn't exist, then don't bother subscribing because it'll just cause an error anyway:
			if ( m_InputHandler == null )
			{
				return;
			}

			if ( shouldSubscribe )
			{
				m_InputHandler.OnUp += HandleOnNavigateUp;
				m_InputHandler.OnDown += HandleOnNavigateDown;
				m_InputHandler.OnLeft += HandleOnNavigateLeft;
				m_InputHandler.OnRight += HandleOnNavigateRight;
				m_InputHandler.OnPageLeft += HandleOnPageLeft;
				m_InputHandler.OnPageRight += HandleOnPageRight;
				m_InputHandler.OnConfirm += HandleOnConfirm;
				m_InputHandler.OnCancel += HandleOnCancel;
			}
			else
			{
				m_InputHandler.OnUp -= HandleOnNavigateUp;
				m_InputHandler.OnDown -= HandleOnNavigateDown;
				m_InputHandler.OnLeft -= HandleOnNavigateLeft;
				m_InputHandler.OnRight -= HandleOnNavigateRight;
				m_InputHandler.OnPageLeft -= HandleOnPageLeft;
				m_InputHandler.OnPageRight -= HandleOnPageRight;
				m_InputHandler.OnConfirm -= HandleOnConfirm;
				m_InputHandler.OnCancel -= HandleOnCancel;
			}
		}
		#endregion

		#region selection
		public void Select( Selectable s, bool children = false )
		{
			// If parameter selectable doesn't exist, bail out:
			if ( s == null )
			{
				return;
			}

			// If parameter selectable is already selected, bail out:
			if ( s == currentSelectable )
			{
				return;
			}

			// With children set, selection drills one level down to the first selectable child; if
			// none is selectable, s itself is selected.
			if ( children )
			{
				if ( s.HasChildren )
				{
					// Try to select this Selectable's child Selectable:
					for ( int i = 0; i < s.m_ChildComponents.Length; ++i )
					{
						if ( s.m_ChildComponents[i].IsSelectable )
						{
							Select( s.m_ChildComponents[i] );
							return;
						}
					}
				}
			}

			// Apply changes
			lastSelectable = currentSelectable;
			currentSelectable = s;

			// Target is null? Then reselect last selectable:
			if ( currentSelectable == null )
			{
				currentSelectable = lastSelectable;
			}

			var evnt = new MenuNavigationEvent( this, this, currentSelectable );
			EventManager.QueueGlobalEvent( evnt );
		}

		/// <summary>
		/// "Deselect" selection, ie: Set currently selected Selectable to 'null'.
		/// </summary>
		private void Deselect()
		{
			if ( ShouldLog )
			{
				m_Logger.Log( LOG_TAG, "Deselecting...", this );
			}

			// Apply changes
			lastSelectable = currentSelectable;
			currentSelectable = null;

			UpdateSelectionInstanceStatus();

			// Dispatch event
			var evnt = new MenuNavigationEvent( this, this, currentSelectable );
			EventManager.QueueGlobalEvent( evnt );
		}

		private void EnterPanel( Selectable s, bool addToStack = true )
		{}
		/// <summary>
		/// Exits the nested panel.
		/// </summary>
		/// <param name="s">S.</param>
		private void ExitPanel( Selectable s )
		{
			// At the top level there is no panel to leave, so backing out clears the highlight.
			if ( NestedPanelCount == 0 )
			{
				Deselect();
				return;
			}

			// Only exits when s is the innermost panel; a request for an outer panel is ignored.
			if ( CurrentParentPanel == s )
			{
				ExitPanel();
			}
		}
		private void ExitPanel()
		{
			// Remove current stored parent panel:
			Selectable prevSelectChoice = null;
			// Pops panels until a selectable target is found or the stack empties. If the stack
			// was already empty, prevSelectChoice stays null and the IsSelectable check below
			// dereferences it.
			while ( NestedPanelCount > 0 && ( !prevSelectChoice || !prevSelectChoice.IsSelectable ) )
			{
				prevSelectChoice = RemoveParent();

				// Is there something stored behind this parent panel?
				if ( NestedPanelCount > 0 && CurrentParentPanel.IsSelectable )
				{
					prevSelectChoice = CurrentParentPanel;
				}
			}

			// Not selectable?
			if ( !prevSelectChoice.IsSelectable )
			{
				prevSelectChoice = null;
			}

			// Finalize result:
			FinalizeExitPanelSelection( prevSelectChoice );
		}

		private void FinalizeExitPanelSelection( Selectable s )
		{
			if ( ShouldLog )
			{
				m_Logger.Log( LOG_TAG, string.Format( "FinalizeExitPanelSelection(), determined <b>{0}</b> as next selection...", s != null ? s.name : NULL_STRING ), this );
			}

			// Finalize result:
			if ( s == null )
			{
				Select( FindSelectable( null, Vector2.zero ) );
			}
			else
			{
				// When the chosen target is still the open parent panel, its first selectable
				// child gets the highlight instead of the panel itself.
				Select( s, CurrentParentPanel == s );
			} 
		}

		private void UpdateSelectionGraphicActiveStatus( Selectable s )
		{
			if ( selectionInstance )
			{
				selectionInstance.gameObject.SetActive( s != null );
			}
		}
		#endregion

		#region input interactions


		private void Confirm( bool shouldPlaySound = true )
		{
			// If there is no selection, make one:
			if ( currentSelectable == null || !currentSelectable.IsSelectable )
			{
				Select( FindSelectable( currentSelectable, Vector2.zero ) );
			}
			else  // Selection exists, so confirm it:
			{
				if ( ShouldLog )
				{
					m_Logger.Log( LOG_TAG, string.Format( "<color=green>Confirm</color>, {0}\nCurrentParentPanel = {1}", currentSelectable, CurrentParentPanel ? CurrentParentPanel.name : NULL_STRING ), this );
				}

				// Tell selection to confirm itself:
				currentSelectable.Confirm( shouldPlaySound );
			}
		}
		private void Cancel()
		{
			if ( ShouldLog )
			{
				m_Logger.Log( LOG_TAG, string.Format( "<color=red>Cancel</color>, {0}\nCurrentParentPanel = {1}", currentSelectable, CurrentParentPanel ? CurrentParentPanel.name : NULL_STRING ), this );
			}

			// Are we within a nested panel?
			if ( NestedPanelCount > 0 )
			{
				// Play cancel sound:
				PlayCancelSound();

				// Exit nested panel:
				ExitPanel();

				// Dispatch event:
				MenuCancelEvent evnt = new MenuCancelEvent( this, this, currentSelectable );
				EventManager.QueueGlobalEvent( evnt );
			}
			else
			{
				// Do back selection:
				Selectable backChoice = FindBackSelectable();
				if ( backChoice )
				{
					// Directly confirm if the back choice matches the current selection:
					if ( currentSelectable == backChoice )
					{
						PlayCancelSound();
						Confirm( false );
					}
					// Otherwise just select the back choice:
					else
					{
						Select( backChoice );
					}
				}
				// Otherwise set the initial selection:
				else if ( currentSelectable == null || !currentSelectable.IsSelectable )
				{
					Select( FindSelectable( currentSelectable, Vector2.zero ) );
				}
			}
		}

		/// <summary>
		/// Adds a parent reference to the stack-based data structure. This is used
		/// when dealing with nested panels:
		/// </summary>
		/// <param name="s">S.</param>
		private void AddParent( Selectable s )
		{
			// A panel is pushed only once, so the stack never holds duplicates.
			if ( parentSelectables.Contains( s ) )
			{
				return;
			}

			// Add (as newest parent):
			parentSelectables.Push( s );

			if ( ShouldLog )
			{
				m_Logger.Log( LOG_TAG, string.Format( "Adding Parent Panel, <b>{0}</b>", CurrentParentPanel ? CurrentParentPanel.name : NULL_STRING ), this );
			}
		}
		private Selectable RemoveParent()
		{
			if ( NestedPanelCount == 0 )
			{
				return null;
			}

			var top = parentSelectables.Pop();

			if ( ShouldLog )
			{
				m_Logger.Log( LOG_TAG, string.Format( "Popped <b>{0}</b> off of Parent Panel stack!\nCurrent Parent Panel = <b>{1}</b>", top.name, CurrentParentPanel ? CurrentParentPanel.name : NULL_STRING ), this );
			}
			return top;
		}
		#endregion

		#region event handling
		private void HandleOnRegisterSelectable( RegisterSelectableEvent e )
		{
			UpdateSelectionInstanceStatus();

			// Auto-selects only when the first control appears; later registrations leave the
			// current highlight alone.
			if ( selectables.Count == 1 )
			{
				Select( selectables[0] );
			}
		}
		private void HandleOnExpungeSelectable( ExpungeSelectableEvent e )
		{
			UpdateSelectionInstanceStatus();

			// Any removal resets the highlight to the first remaining control, even when the
			// removed one was not selected.
			if ( selectables.Count > 0 )
			{
				Select( selectables[0] );
			}
		}
		private void HandleOnConfirm( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			Confirm();
		}

		public void HandleOnCancel( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			Cancel();
		}

		private void HandleOnNavigateUp( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			Navigate( Vector3.up );
		}
		private void HandleOnNavigateDown( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			Navigate( Vector3.down );
		}
		private void HandleOnNavigateLeft( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			Navigate( Vector3.left );
		}
		private void HandleOnNavigateRight( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			Navigate( Vector3.right );
		}
		private void HandleOnPageLeft( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			var evnt = new MenuPageFlipEvent( this, this, Vector2.left );
			EventManager.QueueGlobalEvent( evnt );
		}
		private void HandleOnPageRight( object sender, System.EventArgs e )
		{
			if ( selectables.Count == 0 )
			{
				return;
			}
			var evnt = new MenuPageFlipEvent( this, this, Vector2.right );
			EventManager.QueueGlobalEvent( evnt );
		}

		private void HandleOnForcedHighlight( MenuForceHighlightEvent e )
		{
			Select( e.m_Selectable );
		}
		#endregion

		/// <summary>
		/// Navigates directionally. Parameter decides.
		/// </summary>
		private void Navigate( Vector3 dir )
		{
			// The first directional press only places the highlight; it does not move it.
			if ( !currentSelectable && selectables.Count > 0 )
			{
				Select( selectables[0] );
				return;
			}

			// Only vertical-dominant input scrolls, moving every active Scrollbar by one visible
			// page (value += ±size). The directional search still runs afterwards.
			if ( Mathf.Abs( dir.y ) > float.Epsilon && Mathf.Abs( dir.y ) >= Mathf.Abs( dir.x ) )
			{
				Scrollbar[] scrollbars = FindObjectsOfType<Scrollbar>();

				foreach ( var s in scrollbars )
				{
					if ( ( s.isActiveAndEnabled ) )
					{
						s.value += dir.y * s.size;
					}
				}
			}

			// dir is turned into world space so the search matches the canvas's orientation.
			Select( FindSelectable( currentSelectable, transform.TransformDirection( dir ) ) );
		}
		public Selectable NextSelectable( Selectable fro )
		{
			if ( fro == null )
			{
				return selectables[0];
			}

			// IndexOf returns -1 for a control that is not in the list, which gives index 0, so an
			// unknown control wraps to the first one. Callers must not pass a non-null control
			// when the list is empty.
			int index = selectables.IndexOf( fro ) + 1;
			if ( index >= selectables.Count )
			{
				index = 0;
			}
			return selectables[index];
		}
		public Selectable PreviousSelectable( Selectable fro )
		{
			if ( fro == null )
			{
				return selectables[0];
			}
			// An unknown control gives -2 here, which also becomes the last index.
			int index = selectables.IndexOf( fro ) - 1;
			if ( index < 0 )
			{
				index = selectables.Count - 1;
			}

			return selectables[index];
		}
		
		private Vector3 GetPointOnRectEdge( RectTransform rectTransform, Vector2 dir )
		{
			if ( rectTransform == null )
			{
				return Vector3.zero;
			}

			if ( dir != Vector2.zero )
			{
				// Scales dir so its larger component is ±1, which puts the point on the rect edge
				// rather than on an inscribed circle. Example: (1,1) with a 200x100 rect gives
				// center+(100,50), the corner.
				dir /= Mathf.Max( Mathf.Abs( dir.x ), Mathf.Abs( dir.y ) );
			}
			dir = rectTransform.rect.center + Vector2.Scale( rectTransform.rect.size, dir * 0.5f );
			return dir;
		}
		private Selectable FindBackSelectable()
		{
			for ( int i = 0; i < selectables.Count; ++i )
			{
				if ( selectables[i].IsBackButton )
				{
					return selectables[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Picks the best neighbour in direction dir by scoring distance / (1e6 * dot²); a smaller
		/// score wins. Example: a control 100 units away at dot 1 scores 0.0001, one 50 away at dot
		/// 0.5 scores 0.0002, so the better-aligned control wins.
		/// </summary>
		public Selectable FindSelectable( Selectable fro, Vector2 dir )
		{
			Selectable[] selectionsArray = selectables.ToArray();
			int optionCount = selectionsArray.Length;

			if ( ShouldLog ) // DEBUG
			{
				string str = string.Format( "Possible Selections: ({0})", optionCount );

				for ( int i = 0; i < optionCount; ++i )
				{
					str += "\n\t• <i>" + selectionsArray[i].name + "</i>";
				}
				m_Logger.Log( LOG_TAG, str, this );
			}
		

			// If not currently selecting any selectable, then select the first available in the list:
			if ( fro == null )
			{
				// But first, attempt to choose the most recently selected selectable:
				if ( lastSelectable )
				{
					fro = lastSelectable;
				}
				// And if no such most recently selected selectable exists, then just return the first one:
				else if ( !lastSelectable && optionCount > 0 )
				{
					return selectionsArray[0];
				}

				// Neither of those options? Then return null...
				if ( fro == null )
				{
					return null;
				}
			}

			Selectable closestSoFar = null;
			// Tiered navigation?
			if ( optionCount > 1 )
			{
				dir.Normalize();

				// The reference point is the world-space centre of the rect, not its pivot, so
				// controls with different pivots compare fairly.
				Vector3 referencePoint = fro.m_RectTransform.TransformPoint( fro.m_RectTransform.rect.center );

				float closestDistance = float.MaxValue;
				for ( int i = 0; i < optionCount; ++i )
				{
					Selectable other = selectionsArray[i];

					// We don't want to calculate if we are on myself!
					if ( other == fro || other == null )
					{
						continue;
					}

					// Parent panel considerations:
					var numberOfParentPanels = parentSelectables.Count;
					// Only siblings inside the innermost open panel are eligible; with no panel
					// open, anything inside a panel is skipped.
					if ( 
						( ( numberOfParentPanels > 0 && !parentSelectables.Peek().IsParent( other ) ) ||  // [panels> 0] && !current has child 
						( numberOfParentPanels == 0 && other.IsWithinPanel ) ) )  // [panels == 0] && can't have child
					{
						continue;
					}

					// Make sure other Selectable is enabled/valid for selection:
					if ( !other.IsSelectable )
					{
						continue;
					}

					var otherRect = other.m_RectTransform;
					var viewDiff = ( otherRect != null ? otherRect.rect.center : Vector2.zero );
					var worldDiff = other.transform.TransformPoint( viewDiff ) - referencePoint;
					// Depth is ignored, so only screen-plane distance and angle count toward the
					// score.
					worldDiff.z = 0f;

					var distance = worldDiff.magnitude;
					worldDiff.Normalize();

					// A negative dot (behind the reference point) is not squared, so its score
					// goes negative; a zero dot (perpendicular, or dir is zero) scores 0; the
					// "tempScore > 0" test below drops both.
					var tempVal = Vector2.Dot( dir, worldDiff );
					if ( tempVal > 0 )
					{
						tempVal = Mathf.Pow( tempVal, 2 );
					}
					tempVal *= 1000000f;

					// With dir == Vector2.zero every score is 0, so no neighbour wins and the
					// result falls back to fro, or to the first entry in the list.
					var tempScore = ( tempVal == 0 ? 0 : distance / tempVal );
					if ( tempScore > 0 && tempScore < closestDistance )
					{
						closestDistance = tempScore;
						closestSoFar = other;
					}
				}
				// When nothing lies in the requested direction, the highlight stays on the origin
				// instead of jumping elsewhere.
				if ( closestSoFar == null && fro.IsSelectable )
				{
					closestSoFar = fro;
				}
			}

			// Single Selectable? (eg # of selectables=1)
			if ( closestSoFar == null && optionCount > 0 )
			{
				closestSoFar = selectionsArray[0];
			}

			return closestSoFar;
		}

		/// <summary>
		/// Sets the input handler.
		/// </summary>
		/// <param name="ih">Ih.</param>
		private void SetInputHandler( InputHandler ih )
		{
			if ( m_InputHandler == ih )
			{
				return;
			}

			// Toggling enabled runs OnDisable/OnEnable, so the old handler's events are dropped
			// and the new one's are bound; OnDisable also clears the selection.
			enabled = false;
			m_InputHandler = ih;
			UpdateSelectionColor( selectionColor );
			enabled = true;
		}

		private void PlayCancelSound()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound( SoundType.MenuCancel );
		}

		// Debug:
		[CUDLR.Command("print selectables","prints selectables for menu nav", true)]
		public static void PrintSelectables()
		{
			string line = "Selectables:";
			for ( int i = 0; i < selectables.Count; ++i )
			{
				line += "\n" + selectables[i];
			}
			CUDLR.Console.Log( line );
		}
	} // < end class
} // < end namespace
