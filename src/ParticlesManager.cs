using UnityEngine;
using System.Collections;

/// <summary>
/// Sends a coin or experience icon from a point in the shop to its counter (CameraManager's
/// endHolderForCoins / endHolderForExp) and removes it on arrival; holds the level-up particles.
/// </summary>
public class ParticlesManager : MonoBehaviour {

	public GameObject coinsParticle;
	public GameObject expParticle;
	public ParticleSystem levelUpParticles;
	public float durationOfLerp = 0.8f;

	public void LerpParticle (Transform from, Transform to, string kind, int amount) {
		GameObject prefab = kind == "Coins" ? coinsParticle : expParticle;
		GameObject particle = Instantiate (prefab, from.position, Quaternion.identity);
		particle.SetActive (true);
		StartCoroutine (Lerp (particle.transform, from.position, to));
	}

	IEnumerator Lerp (Transform particle, Vector3 start, Transform to) {
		float t = 0f;
		while (t < 1f) {
			t = Mathf.Min (1f, t + Time.deltaTime / durationOfLerp);
			particle.position = Vector3.Lerp (start, to.position, t);
			yield return null;
		}
		Destroy (particle.gameObject);
	}
}
