/*
 * Passes the game's visible moments on to whoever gives feedback for them. CloudEffect reports
 * when a cloud effect starts and stops and CloudLightningCollision when lightning strikes; the
 * matching events reach AudioManager and CameraShake. When resources are collected from a tile,
 * startWindEffect shows the wind effect prefab there, if the scene sets one.
 */
using UnityEngine;

public class FeedbackManager : Singleton<FeedbackManager> {
	public delegate void CloudEffectHandler(Transform cloud, CloudType cloudType);
	public delegate void CloudLightningHandler(GameObject lightning);

	public event CloudEffectHandler IsCloudEffectStart;
	public event CloudEffectHandler IsCloudEffectStop;
	public event CloudLightningHandler IsCloudEffectLightning;

	[SerializeField]
	private GameObject windEffect;

	/// <summary>
	/// A cloud's effect (rain, lightning, ...) started: raises IsCloudEffectStart.
	/// </summary>
	public void OnCloudEffectStart(Transform cloud, CloudType cloudType) {
		if (IsCloudEffectStart != null) {
			IsCloudEffectStart(cloud, cloudType);
		}
	}

	/// <summary>
	/// A cloud's effect stopped, its action finished or was cancelled: raises IsCloudEffectStop.
	/// </summary>
	public void OnCloudEffectStop(Transform cloud, CloudType cloudType) {
		if (IsCloudEffectStop != null) {
			IsCloudEffectStop(cloud, cloudType);
		}
	}

	/// <summary>
	/// A lightning particle hit something: raises IsCloudEffectLightning with that object.
	/// </summary>
	public void OnCloudEffectLightning(GameObject lightning) {
		if (IsCloudEffectLightning != null) {
			IsCloudEffectLightning(lightning);
		}
	}

	/// <summary>
	/// Resources were collected from tile: places an instance of the wind effect prefab on it.
	/// Without a prefab it only logs.
	/// </summary>
	public void startWindEffect(Transform tile, int amount) {
		DebugLog("Wind effect for " + amount + " resources at " + tile.position);
		if (windEffect != null) {
			Instantiate(windEffect, tile.position, Quaternion.identity);
		}
	}
}
