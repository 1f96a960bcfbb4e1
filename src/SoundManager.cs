using UnityEngine;

namespace Dordevel
{
	public static class SoundManager
	{
		/// <summary>
		/// Plays the clip "Sounds/<name>" from Resources on a new AudioSource.
		/// </summary>
		public static AudioSource Play(string name, bool loop)
		{
			AudioSource source = new GameObject(name).AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>("Sounds/" + name);
			source.loop = loop;
			source.Play();
			return source;
		}
	}
}
