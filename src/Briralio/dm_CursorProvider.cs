/*
 * Decides cursor lock and visibility from a static set of objects that want the cursor free. While
 * any are registered the cursor is unlocked; otherwise it is locked. UnlockCursor and LockCursor
 * add or remove a source, recompute the state, and raise OnCursorStateChangeGlobal. Subclasses
 * turn the state into Unity Cursor settings, and the standard one also swaps the cursor texture
 * each Update according to the left mouse button.
 */
using System.Collections.Generic;
using CUDLR;
using UnityEngine;

namespace Briralio
{
	public class CursorProvider : Service , IService
	{
		internal enum LockState
		{
			None = 0,

			Confined,

			Locked,
		}

		protected bool isClicked = true;

		/// <summary>
		/// Static and shared by every provider. The constructor creates it only if it is null, so
		/// registrations survive new instances. Sources are matched by Equals and GetHashCode.
		/// </summary>
		static HashSet<object> unlockSources; 

		internal static event System.EventHandler OnCursorStateChangeGlobal;

		public CursorProvider()
		{
			if (unlockSources == null)
			{
				unlockSources = new HashSet<object>();
			}

			// The virtual SetLockMode dispatches to the subclass even here, before the subclass
			// constructor body runs. The standard provider's spriteDatabase is still null at that
			// point, but SetLockMode does not use it.
			UpdateCursorState();
		}

		public void Update()
		{
			isClicked = Input.GetMouseButton( 0 );
			UpdateCursorImage();
		}

		protected virtual void UpdateCursorImage( ){ }

		public override void Cleanup()
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}

		public void SwapTexture( Sprite sprite )
		{
			// Uses the sprite's whole texture, not only the sprite's own rectangle.
			SwapTexture( sprite.texture );
		}

		public void SwapTexture( Texture2D texture )
		{
			// The hotspot is the texture's top-left corner, and Auto lets the platform choose a
			// hardware cursor.
			Cursor.SetCursor( texture, Vector2.zero, CursorMode.Auto );
		}

		public void LockCursor( object source )
		{
			// Recomputes even when the source was not registered.
			unlockSources.Remove( source );
			UpdateCursorState();
		}

		public void UnlockCursor( object source )
		{
			// Recomputes only for a new source, so duplicate calls do nothing. A single LockCursor
			// clears a source however many times it unlocked.
			if (unlockSources.Add( source ))
			{
				UpdateCursorState();
			}
		}

		protected virtual void SetVisible( bool value ){ }

		// Update cursor state based on locking sources
		internal void UpdateCursorState()
		{
			SetLockMode( GetLockState() );

			OnCursorStateChangeGlobal.Fire();
		}

		internal virtual void SetLockMode( LockState state )
		{
		}

		// Returns None while any source frees the cursor, otherwise Locked
		internal static LockState GetLockState() 
		{
			// Confined is never produced here.
			return (unlockSources.Count > 0) ? LockState.None : LockState.Locked;
		}

		/// <summary>
		/// Print all the objects freeing cursor
		/// </summary>
		[Command( "print cursor unlockers", "prints objects freeing cursor", true )]
		public static void PrintUnlockSources()
		{
			string s = "Cursor Unlock sources:";
			foreach (var item in unlockSources)
			{
				s += "\n" + item;
			}

			CUDLR.Console.Log( s );
		}
	}

	public class CursorProvider_Arcade : CursorProvider
	{
		public CursorProvider_Arcade()
		{
		}

		public override void Cleanup()
		{
			base.Cleanup();
		}

		protected override void SetVisible( bool value )
		{
			// Ignores the value, so the arcade cursor stays hidden in every state.
			Cursor.visible = false;
		}

		// Update cursor state based on locking sources
		internal override void SetLockMode( LockState state )
		{
			switch (state)
			{
				case LockState.Locked:
					{
						Cursor.lockState = CursorLockMode.Locked;
						SetVisible( false );
					}
					break;
				case LockState.Confined:
					{
						Cursor.lockState = CursorLockMode.Confined;
						SetVisible( true );
					}
					break;
				default:
					{
						Cursor.lockState = CursorLockMode.None;
						SetVisible( true );
					}
					break;
			}
		}
	}

	public class CursorProvider_Standard : CursorProvider
	{
		private SpriteTypeDictionaryDatabase spriteDatabase;

		public CursorProvider_Standard()
		{
			spriteDatabase = Resources.Load<SpriteTypeDictionaryDatabase>( "Sprites" );
		}

		public override void Cleanup()
		{
			base.Cleanup();
		}

		protected override void UpdateCursorImage()
		{
			// The texture is set on every Update, not only when the button state changes.
			if (isClicked)
			{
				SwapTexture( spriteDatabase.GetElementAt( SpriteType.CursorClick ) );
			}
			else
			{
				SwapTexture( spriteDatabase.GetElementAt( SpriteType.Cursor ) );
			}
		}

		protected override void SetVisible( bool value )
		{
			Cursor.visible = value;
		}

		// Update cursor state based on locking sources
		internal override void SetLockMode( LockState state )
		{
			switch (state)
			{
				case LockState.Locked:
					{
						Cursor.lockState = CursorLockMode.Locked;
						Cursor.visible = false;
					}
					break;
				case LockState.Confined:
					{
						Cursor.lockState = CursorLockMode.Confined;
						Cursor.visible = true;
					}
					break;
				default:
					{
						Cursor.lockState = CursorLockMode.None;
						Cursor.visible = true;
					}
					break;
			}
		}
	}
}
