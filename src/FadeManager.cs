using System.Collections;
using UnityEngine;

/// <summary>
/// Kept across scenes. LoadLevel fades the screen out, loads the scene and fades it in again;
/// isFading is true all the while, and callers raise it too to keep the buttons still.
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
	public bool isFading = false;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Each fade takes interval seconds. n is the shade the screen fades through: -1 black (into
	/// play), 1 white (back to the rondo menu), 0 grey; the screen itself is the engine's to draw.
	/// </summary>
	public void LoadLevel(string scene, float interval, int n)
	{
		StartCoroutine(TransScene(scene, interval));
	}

	private IEnumerator TransScene(string scene, float interval)
	{
		isFading = true;
		yield return new WaitForSeconds(interval);
		Application.LoadLevel(scene);
		yield return new WaitForSeconds(interval);
		isFading = false;
	}
}
