/*
 * Plays sound effects through a pool of ten 2D AudioSources parented under one GameObject that
 * survives scene loads. EnqueueSound adds requests to a pending ring buffer inherited from
 * SFXProvider, merging repeats of the same sound. PlaySound and PlayOneShotSound instead play at
 * once on a given channel. Stereo pan comes from the sound's x position as seen by the game
 * camera.
 */
using UnityEngine;

namespace Briralio
{
	public class SFXProvider_Standard : SFXProvider  {

		const int NUM_CHANNELS = 10;

		AudioSourceHandler[] audioSourceHandlers;

		GameObject _gameObject;

		struct AudioSourceHandler
		{
			public AudioSource source;
			public int priority;
		}

		const float MAX_PAN = 1f;

		public SFXProvider_Standard () {
			_gameObject = new GameObject("SFX Service");
			Object.DontDestroyOnLoad(_gameObject);
			audioSourceHandlers = new AudioSourceHandler[NUM_CHANNELS];

			for(int i = 0; i < NUM_CHANNELS; i++) {
				GameObject g = new GameObject(string.Format("Audio Source {0}", i));
				g.transform.SetParent(_gameObject.transform);
				audioSourceHandlers[i].source = g.AddComponent<AudioSource>();

				audioSourceHandlers[i].source.playOnAwake = false;
				audioSourceHandlers[i].source.spatialBlend = 0f;	//2D Sound default;
			}
		}

		public override void Cleanup ()
		{
			base.Cleanup();
			// The sources are disabled first because Object.Destroy only takes effect at the end
			// of the frame, so sound stops immediately.
			for(int i = 0; i < NUM_CHANNELS; i++)
				audioSourceHandlers[i].source.enabled = false;

			Object.Destroy(_gameObject);
		}

		#region Play Sounds

		public override void EnqueueSound (SoundType soundID, float volume = 1f, float pitch = 1f)
		{
			EnqueueSound(soundID, GameCamera.Position, volume, pitch);
		}

		public override void EnqueueSound (SoundType soundID, Vector2 position, float volume = 1f, float pitch = 1f)
		{
			if(soundID == SoundType.None)
				return;

			// A sound that is already pending merges instead of adding an entry. The loudest
			// volume wins, and pitch and position are averaged pairwise, so pitches 1, 1 then 2
			// end at 1.5.
			for(int i = head; i != tail; i = (i+1)%MAX_PENDING)
			{
				if(pending[i].id == soundID)
				{
					pending[i].volume = Mathf.Max(volume, pending[i].volume);
					pending[i].pitch = (pitch + pending[i].pitch) * 0.5f;
					pending[i].position += position;
					pending[i].position *= 0.5f;
					return;
				}
			}

			pending[tail].id = soundID;
			pending[tail].volume = volume;
			pending[tail].pitch = pitch;
			pending[tail].position = position;
			tail = (tail + 1) % MAX_PENDING;
		}

		public override void PlaySound (AudioClip clip, Vector2 position, int channel, float volume = 1f, float pitch = 1f, int priority = 1)
		{
			// Stopping first lets the new clip replace whatever the channel was playing. The
			// recorded priority is what FindOpenChannel compares later.
			audioSourceHandlers[channel].source.Stop();

			audioSourceHandlers[channel].source.clip = clip;
			audioSourceHandlers[channel].source.pitch = pitch;
			audioSourceHandlers[channel].source.volume = volume;
			SetAudioSourcePan(audioSourceHandlers[channel].source, position.x);
			audioSourceHandlers[channel].source.Play();
			audioSourceHandlers[channel].priority = priority;
		}

		public override void PlayOneShotSound (SoundType soundID, Vector2 position, float volume = 1, float pitch = 1)
		{
			// This overload always plays on channel 0, using the clip set's own volume, random
			// pitch and priority. Nothing plays if the set is missing.
			AudioClipSet cs = m_Database.GetElementAt(soundID);
			if(cs)
				PlayOneShotSound(cs.GetRandomClip(), position, 0, cs.Volume, cs.GetRandomPitch(), cs.Priority);
		}

		public override void PlayOneShotSound (AudioClip clip, Vector2 position, int channel, float volume = 1, float pitch = 1, int priority = 1)
		{
			SetAudioSourcePan(audioSourceHandlers[channel].source, position.x);
			audioSourceHandlers[channel].source.PlayOneShot(clip, volume);
		}

		#endregion

		#region Audio Source Control

		private void SetAudioSourcePan (AudioSource source, float xPos)
		{
			// Viewport x runs from 0 to 1 and maps to pan -1 to 1. So 0.75 gives 0.5, and an
			// off-screen -0.5 gives -2, which is clamped to -1. Without a camera the sound is
			// centred.
			if(GameCamera.m_Camera) {
				Vector3 camPos = GameCamera.m_Camera.WorldToViewportPoint(new Vector3(xPos, GameCamera.Position.y, GameCamera.m_Camera.nearClipPlane));
				source.panStereo = camPos.x * 2f - 1f;
			}else
				source.panStereo = 0f;

			//clamp the pan stereo value
			source.panStereo = Mathf.Max(Mathf.Min(MAX_PAN, source.panStereo), -MAX_PAN);
		}

		public override void StopSound (AudioClip clip)
		{
			for(int i = 0; i < NUM_CHANNELS; i++)
				if(audioSourceHandlers[i].source.clip == clip)
					audioSourceHandlers[i].source.Stop();
		}

		public override void StopAllSounds ()
		{
			for(int i = 0; i < NUM_CHANNELS; i++)
				audioSourceHandlers[i].source.Stop();
		}

		#endregion

		#region Channel Management

		protected override int FindOpenChannel (int priority)
		{
			// Returns the first idle channel. If all are playing, it returns the last channel
			// whose stored priority exceeds the request, or -1 if there is none. With priorities
			// 3, 1 and 5 all playing, a request of 2 picks channel 2.
			int channel = -1;

			for(int i = 0; i < NUM_CHANNELS; i++) {
				if(!audioSourceHandlers[i].source.isPlaying) {
					channel = i; 
					break;
				}
				else if(priority < audioSourceHandlers[i].priority)
					channel = i;
			}
			return channel;
		}

		#endregion
	}
}
