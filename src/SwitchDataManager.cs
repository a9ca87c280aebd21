/*
 * Declares serializable volume settings that default music and effects to 0.5; the component
 * itself is destroyed in Awake.
 */
using System;
using UnityEngine;

public class SwitchDataManager : MonoBehaviour
{
	public static SwitchDataManager instance = null;

	private void Awake()
	{
		Destroy (this);
	}

	[System.Serializable]
	public class SwitchVolumeSettings
	{
		public float musicVolume;
		public float sfxVolume;

		public SwitchVolumeSettings()
		{
			musicVolume = 0.5f;
			sfxVolume = 0.5f;
		}
	}
}
