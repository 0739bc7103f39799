// Stand-in for UnityEngine's AudioClip and AudioSource (the engine cannot be had here): no sound,
// only whether a source is playing. A clip plays for its length in game time (forever when
// looping) or until Stop; a disabled or inactive source cannot play, and disabling it stops it.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		AudioClip()
		{
		}

		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length => (float)samples / frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		public bool loop;
		AudioClip playing;
		float playStart;

		public AudioClip clip
		{
			get => m_audioClip;
			set => m_audioClip = value;
		}

		public bool isPlaying => playing != null && (loop || Time.time - playStart < playing.length);

		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			playing = m_audioClip;
			playStart = Time.time;
		}

		public void Stop() => playing = null;

		void OnDisable() => Stop();
	}
}
