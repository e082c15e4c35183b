/*
 * Drives a looping on-screen gesture demo with three Image objects: m_uiShade, whose transform is
 * moved, and m_uiFinger and m_uiFinger2, which are only shown and hidden. Each coroutine hides all
 * three and waits, then repeats a cycle. In each cycle it places the shade at height 0.35 and
 * shows m_uiFinger, drops the shade to 0.05 and swaps to m_uiFinger2 with the shade visible, and
 * slides the shade in a straight line to a target. It then lifts the shade back to 0.35, swaps
 * back, hides the images, starts coShowStartText and pauses 3 s. Targets are either fixed world
 * points or fractions of half of m_widthWarmup and m_heightWarmup, with a 2D point's y used as
 * world z. None of the loops has an exit, so a coroutine runs until it is stopped from outside.
 */
using UnityEngine;
using System.Collections;


using UnityEngine.UI;

public partial class Play
	: MonoBehaviour
{
	/// <summary>
	/// Fixed-coordinate cycle after a 4 s delay: the shade slides along x 0 from z 6 to z -5 over
	/// 800 ms.
	/// </summary>
	IEnumerator coMoveRondoFinger1()
	{
		// All three Images start hidden, so nothing shows during the opening delay; the loop then
		// enables them step by step.
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;

		yield return new WaitForSeconds(4.0f);

		while(true)
		{
			Vector3 pos1;

			pos1 = new Vector3(0.0f, 0.35f, 6.0f);
			m_uiShade.transform.position = pos1;

			// One frame passes between moving the shade and showing m_uiFinger, so the move and
			// the Image change happen on separate frames.
			yield return null;


			m_uiFinger.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.5f);


			// Lowering to y 0.05 keeps x and z, so the shade drops straight down before the slide.
			pos1 = new Vector3(0.0f, 0.05f, 6.0f);
			m_uiShade.transform.position = pos1;

			yield return null;
			
			// The shade is made visible only now, once it sits at the lower height. m_uiFinger and
			// m_uiFinger2 swap at the same moment, so only one finger Image is enabled at a time.
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;

			yield return new WaitForSeconds(0.05f);
			

			// The slide starts from the shade's current position, read back from the transform,
			// which here equals the point set just above.
			pos1 = m_uiShade.transform.position;
			Vector3 pos2 = new Vector3(0.0f, 0.05f, -5.0f);
			int span = 800;
			
			// time is the end of the slide in whole milliseconds of Time.time; for example, at
			// Time.time 10.0 with span 800 it is 10800.
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				// f falls from 1 toward 0 as the end nears, so the blend starts at pos1 and
				// approaches pos2. At Time.time 10.4 in the example, f is 400/800 = 0.5 and the
				// shade sits at z 0.5, midway between 6 and -5. The loop ends once the end time is
				// reached, so the last frame can leave f slightly above 0.
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);

				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);

			
			// The lift point is set explicitly from pos2's x and z, which also puts the shade
			// exactly over the target even if the last interpolated frame stopped short of it.
			pos1 = new Vector3(0.0f, 0.35f, -5.0f);
			m_uiShade.transform.position = pos1;

			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;


			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;

			// coShowStartText is started by name with argument true and is not waited on. It runs
			// alongside the 3 s pause, and a new instance starts every cycle. The name is resolved
			// at runtime, so renaming that method breaks this call without a compile error.
			StartCoroutine("coShowStartText", true);
			

			yield return new WaitForSeconds(3.0f);
		}
	}
	
	/// <summary>
	/// Two-stroke cycle after a 2 s delay: a vertical slide at x -0.8·width over 800 ms, then a
	/// 1.25 s hold with the shade still down, then a horizontal slide over 550 ms ending at
	/// (0.55·width, -0.3·height).
	/// </summary>
	IEnumerator coMoveRondoFinger2()
	{
		// The half-sizes are read once before the loop, so later changes to m_widthWarmup or
		// m_heightWarmup are not seen. With m_widthWarmup 10, width is 5 and a factor of 0.8 gives
		// x -4.
		float width = m_widthWarmup / 2.0f;
		float height = m_heightWarmup / 2.0f;
		
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
		
		yield return new WaitForSeconds(2.0f);

		while(true)
		{
			Vector3 pos1;
			Vector3 pos2;
			
			Vector2 point1 = new Vector2(-width * 0.8f, height * 0.25f);
			Vector2 point2 = new Vector2(-width * 0.8f, -height * 0.25f);
			int span = 800;            
			
			// The 2D point's y becomes world z, and world y is the fixed raised height 0.35 used
			// before lowering.
			pos1 = new Vector3(point1.x, 0.35f, point1.y);
			m_uiShade.transform.position = pos1;

			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.5f);
			
			pos1 = new Vector3(pos1.x, 0.05f, pos1.z);
			m_uiShade.transform.position = pos1;
			yield return null;
			                      
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			m_uiShade.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.05f);
			
			pos1 = m_uiShade.transform.position;
			pos2 = new Vector3(point2.x, 0.05f, point2.y);
			
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(1.25f);

			// The second slide starts from the shade's current position, where the first slide
			// ended, with no lift between the two strokes.
			span = 550;
			point1 = new Vector2(-width * 0.55f, -height * 0.3f);
			point2 = new Vector2(width * 0.55f, -height * 0.3f);
			
			pos1 = m_uiShade.transform.position;
			pos2 = new Vector3(point2.x, 0.05f, point2.y);
			
			time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);
			
			
			// The shade is lifted at pos2's x and z, the end of the second slide.
			pos1 = new Vector3(pos2.x, 0.35f, pos2.z);
			m_uiShade.transform.position = pos1;

			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			
			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;

			StartCoroutine("coShowStartText", true);
			
			
			yield return new WaitForSeconds(3.0f);
		}
	}
	
	/// <summary>
	/// Cycle after a 2 s delay with two steps. First comes a stationary step at (-0.8·width, 0),
	/// with the shade visible for 0.2 s and no slide, followed by a 1.25 s gap with everything
	/// hidden. Then comes a full lower-slide-lift from (-0.55·width, -0.3·height) to (0.55·width,
	/// -0.3·height) over 550 ms.
	/// </summary>
	IEnumerator coMoveRondoFinger3()
	{
		float width = m_widthWarmup / 2.0f;
		float height = m_heightWarmup / 2.0f;
		
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
		
		yield return new WaitForSeconds(2.0f);
		
		while(true)
		{						
			Vector3 pos1;
			Vector3 pos2;

			Vector2 point1 = new Vector2(-width * 0.8f, height * 0.0f);
			Vector2 point2 = new Vector2(-width * 0.8f, height * 0.00f);
			int span = 1400;
			
			pos1 = new Vector3(point1.x, 0.35f, point1.y);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			yield return new WaitForSeconds(0.4f);
			
			pos1 = new Vector3(pos1.x, 0.05f, pos1.z);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			m_uiShade.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.2f);
			
			// The shade is hidden here without being moved back to height 0.35, and m_uiFinger
			// then shows for 0.4 s.
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.4f);
			m_uiFinger.GetComponent<Image>().enabled = false;
			
			yield return new WaitForSeconds(1.25f);
			
			
			
			
			point1 = new Vector2(-width * 0.55f, -height * 0.3f);
			point2 = new Vector2(width * 0.55f, -height * 0.3f);
			span = 550;
			
			// The second stroke places the shade fresh at point1's raised position, unlike
			// coMoveRondoFinger2, which continues from where the previous slide ended.
			pos1 = new Vector3(point1.x, 0.35f, point1.y);
			
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.5f);
			
			pos1 = new Vector3(pos1.x, 0.05f, pos1.z);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.05f);
			
			
			pos1 = m_uiShade.transform.position;
			pos2 = new Vector3(point2.x, 0.05f, point2.y);
			
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			
			yield return new WaitForSeconds(0.075f);
			
			
			pos1 = new Vector3(pos2.x, 0.35f, pos2.z);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			
			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;

			StartCoroutine("coShowStartText", true);

			yield return new WaitForSeconds(3.0f);
		}
	}



	/// <summary>
	/// Same timings and points as coMoveRondoFinger1: a 4 s delay, then an 800 ms slide along x 0
	/// from z 6 to z -5.
	/// </summary>
	IEnumerator coMoveRondoFinger1_()
	{
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
		
		yield return new WaitForSeconds(4.0f);
		
		while(true)
		{
			Vector3 pos1;

			pos1 = new Vector3(0.0f, 0.35f, 6.0f);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.5f);
			
			
			pos1 = new Vector3(0.0f, 0.05f, 6.0f);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.05f);
			
			
			pos1 = m_uiShade.transform.position;
			Vector3 pos2 = new Vector3(0.0f, 0.05f, -5.0f);
			int span = 800;
			
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);
			
			
			pos1 = new Vector3(0.0f, 0.35f, -5.0f);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			
			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;

			StartCoroutine("coShowStartText", true);
			
			yield return new WaitForSeconds(3.0f);
		}
	}
	
	/// <summary>
	/// Fixed-coordinate cycle after a 2 s delay with a longer track, from z 13 to z -9 along x 0
	/// over 1000 ms. The shade therefore covers 22 units at 22 units per second.
	/// </summary>
	IEnumerator coMoveRondoFinger2_()
	{
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
		
		yield return new WaitForSeconds(2.0f);
		
		while(true)
		{			
			Vector3 pos1;
			
			pos1 = new Vector3(0.0f, 0.35f, 13.0f);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.5f);
			
			
			pos1 = new Vector3(0.0f, 0.05f, 13.0f);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.05f);
			pos1 = m_uiShade.transform.position;
			
			
			Vector3 pos2 = new Vector3(0.0f, 0.05f, -9.0f);
			int span = 1000;
			
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);
			
			pos1 = new Vector3(0.0f, 0.35f, -9.0f);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;
			StartCoroutine("coShowStartText", true);

			yield return new WaitForSeconds(3.0f);
		}
	}
	
	/// <summary>
	/// Two slides per cycle after a 2 s delay. The first is a diagonal from (-0.875·width,
	/// 0.875·height) to (0.5·width, -0.5·height) over 1100 ms, followed by a 0.75 s gap after
	/// m_uiFinger is hidden. The second is a 350 ms slide left from (0, -0.5·height) to
	/// (-0.8·width, -0.5·height). coShowStartText starts only after the second slide.
	/// </summary>
	IEnumerator coMoveRondoFinger3_()
	{
		float width = m_widthWarmup / 2.0f;
		float height = m_heightWarmup / 2.0f;
		
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
		
		yield return new WaitForSeconds(2.0f);
		
		while(true)
		{						
			Vector3 pos1;
			Vector3 pos2;
			
			Vector2 point1 = new Vector2(-width * 0.875f, height * 0.875f);
			Vector2 point2 = new Vector2(width * 0.5f, -height * 0.5f);
			int span = 1100;
			
			pos1 = new Vector3(point1.x, 0.35f, point1.y);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.5f);
			
			pos1 = new Vector3(pos1.x, 0.05f, pos1.z);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.05f);
			
			pos1 = m_uiShade.transform.position;
			pos2 = new Vector3(point2.x, 0.05f, point2.y);
			
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);
			
			
			pos1 = new Vector3(pos2.x, 0.35f, pos2.z);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			
			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;

			yield return new WaitForSeconds(0.75f);
			
			
			
			// Multiplying by 0.0f gives x 0 whatever the width, so this stroke starts at the
			// horizontal centre.
			point1 = new Vector2(width * 0.0f, -height * 0.5f);
			point2 = new Vector2(-width * 0.8f, -height * 0.5f);
			span = 350;
			
			pos1 = new Vector3(point1.x, 0.35f, point1.y);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.5f);
			
			pos1 = new Vector3(pos1.x, 0.05f, pos1.z);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.05f);
			
			pos1 = m_uiShade.transform.position;
			pos2 = new Vector3(point2.x, 0.05f, point2.y);
			
			time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);
			
			pos1 = new Vector3(pos2.x, 0.35f, pos2.z);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.5f);
			m_uiFinger.GetComponent<Image>().enabled = false;

			StartCoroutine("coShowStartText", true);
			yield return new WaitForSeconds(3.0f);
		}
	}

	
	/// <summary>
	/// Fixed-coordinate cycle after a 4 s delay whose slide is diagonal, from (-0.75, z 6) to
	/// (-2.75, z -6) over 800 ms. Halfway, f 0.5 gives (-1.75, 0.05, 0).
	/// </summary>
	IEnumerator coMoveRondoFinger4()
	{
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
		
		yield return new WaitForSeconds(4.0f);
		
		while(true)
		{			
			Vector3 pos1 = new Vector3(-0.75f, 0.35f, 6.0f);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.5f);
			
			
			pos1 = new Vector3(-0.75f, 0.05f, 6.0f);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.05f);
						
			pos1 = m_uiShade.transform.position;
			Vector3 pos2 = new Vector3(-2.75f, 0.05f, -6.0f);
			int span = 800;
			
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);
			
			
			// The lift point repeats pos2's x and z as literals, so both must be changed together.
			pos1 = new Vector3(-2.75f, 0.35f, -6.0f);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;
			StartCoroutine("coShowStartText", true);

			yield return new WaitForSeconds(3.0f);
		}
	}
	
	/// <summary>
	/// Single slide per cycle after a 2 s delay, from (-0.32·width, 0.55·height) to (-0.86·width,
	/// 0.1·height) over 900 ms. With m_widthWarmup 10 and m_heightWarmup 20, that runs from x -1.6
	/// to -4.3 and from z 5.5 to 1.0.
	/// </summary>
	IEnumerator coMoveRondoFinger4_()
	{
		float width = m_widthWarmup / 2.0f;
		float height = m_heightWarmup / 2.0f;
		
		m_uiShade.GetComponent<Image>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
		
		yield return new WaitForSeconds(2.0f);
		
		while(true)
		{						
			Vector3 pos1;
			Vector3 pos2;
			
			Vector2 point1 = new Vector2(-width * 0.32f, height * 0.55f);
			Vector2 point2 = new Vector2(-width * 0.86f, height * 0.1f);
			int span = 900;
			
			pos1 = new Vector3(point1.x, 0.35f, point1.y);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiFinger.GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(0.5f);
			
			pos1 = new Vector3(pos1.x, 0.05f, pos1.z);
			m_uiShade.transform.position = pos1;
			yield return null;
			
			
			m_uiShade.GetComponent<Image>().enabled = true;
			m_uiFinger.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = true;
			
			yield return new WaitForSeconds(0.05f);
			
			pos1 = m_uiShade.transform.position;
			pos2 = new Vector3(point2.x, 0.05f, point2.y);
			
			int time = (int)(Time.time * 1000) + span;
			while((int)(Time.time * 1000) < time)
			{
				float f = (float)(time - (int)(Time.time * 1000)) / span;
				m_uiShade.transform.position = pos1 * f + pos2 * (1.0f - f);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(0.075f);
			
			
			// The lift point reuses pos2's x and z, so editing point2 moves both the slide target
			// and the lift point.
			pos1 = new Vector3(pos2.x, 0.35f, pos2.z);
			m_uiShade.transform.position = pos1;
			
			yield return null;
			
			m_uiShade.GetComponent<Image>().enabled = false;
			m_uiFinger2.GetComponent<Image>().enabled = false;
			m_uiFinger.GetComponent<Image>().enabled = true;
			
			
			yield return new WaitForSeconds(0.5f);
			
			m_uiFinger.GetComponent<Image>().enabled = false;
			StartCoroutine("coShowStartText", true);

			yield return new WaitForSeconds(3.0f);
		}
	}
}
