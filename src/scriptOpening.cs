/*
 * Shrinks the resolution by 1.5 on screens with either side at least 1920 pixels, divides the
 * shared GameState scale values by the same factor, then loads sceneRondo after a quarter second.
 */
using UnityEngine;
using System.Collections;
using g_ = GameState;

public class scriptOpening : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        float fDevide = 1.5f;
        if(Screen.width >= 1920 || Screen.height >= 1920)
        {
            // For example, 2560x1440 becomes 1706x960 fullscreen, because the int casts truncate,
            // with a preferred refresh rate of 15.
            Screen.SetResolution((int)(Screen.width / fDevide), (int)(Screen.height / fDevide), true, 15);
            g_.DotsPerMeter /= fDevide;
            g_.DotsPerMeterSecondary /= fDevide;
            g_.fScale /= fDevide;
        }

        StartCoroutine("StartScene");
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    IEnumerator StartScene()
    {
        yield return new WaitForSeconds(0.25f);

        Application.LoadLevel("sceneRondo");
    }
}
