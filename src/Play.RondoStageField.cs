/*
 * Chooses the size of the rondo practice field from GameState.nRondoScore and, for certain score
 * bands, turns on tutorial arrow images over the field. The score is split into a stage (every 120
 * points), a type (every 30 points, cycling through 4) and a subType (every 10 points, cycling
 * through 3). These three values select one branch, which sets the width and height passed by
 * reference as multiples of PitchDimensions.width. Some branches also enable the cvsArrow canvas
 * and stretch, rotate and place swipe, drag or run arrows in world space. Before branching, the
 * method stores the shade and finger objects in fields and scales the finger to the physical
 * screen size, so the scene must contain the cvsArrow and cvsPoint hierarchies.
 */
using UnityEngine;
using g_ = GameState;
using g_ct = PitchDimensions;
using UnityEngine.UI;

public partial class Play : MonoBehaviour 
{
    /// <summary>
    /// Returns the field size through width and height, both as fractions of PitchDimensions.width
    /// (W below). For any non-negative score, subType is 0, 1 or 2 and the last else covers every
    /// remaining case, so every path assigns both values.
    /// </summary>
    private void GetRondoStageField(ref float width, ref float height)
    {
        // Example: score 185 gives stage 1 (185/120), type 2 (185/30 = 6, 6 % 4) and subType 0 (18
        // % 3). Each 10 points moves to the next subType, each 30 to the next type, and the type
        // pattern repeats every 120.
        int stage = g_.nRondoScore / 120;
        int type = g_.nRondoScore / 30 % 4;
        int subType = g_.nRondoScore / 10 % 3;

        // These fields are set for every score, not only tutorial bands. GameObject.Find only
        // returns active objects and gives null otherwise, so these paths must be active for the
        // finger scaling below.
        m_uiShade = GameObject.Find("cvsArrow/imgShade");
        m_uiFinger = GameObject.Find("cvsPoint/imgFinger");
        m_uiFinger2 = GameObject.Find("cvsPoint/imgFinger/imgFinger2");

        float scale;
        // Starts from the shorter screen side measured in 768-pixel units.
        if (Screen.height < Screen.width) scale = Screen.height / 768f;
        else scale = Screen.width / 768f;
        // 25.4 * Screen.height / Screen.dpi is the screen height in millimetres, so this
        // multiplies by 240 mm over that height. Example: a 1080x1920 portrait screen at 480 dpi
        // gives 1080/768 = 1.406, a height of 101.6 mm, 240/101.6 = 2.362, and scale ≈ 3.32.
        scale = 240f / (25.4f * Screen.height / Screen.dpi) * scale;
        // The same example reaches 1920 pixels, so the finger ends at 3.32 / 1.5 ≈ 2.21.
        if (Screen.width >= 1920 || Screen.height >= 1920) scale /= 1.5f;
        m_uiFinger.transform.localScale = new Vector3(scale, scale, scale);

        // Stage 0 covers scores 0 to 119.
        if (stage == 0)
        {
            // Scores 0 to 29, with one arrow layout for each 10-point subType.
            if (type == 0)
            {
                // The arrow canvas must be enabled, or the images switched on below are not drawn.
                GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = true;
                GameObject uiSwipe = GameObject.Find("cvsArrow/imgSwipe");
                GameObject uiSwipe2 = GameObject.Find("cvsArrow/imgSwipe2");
                GameObject uiDrag = GameObject.Find("cvsArrow/imgDrag");
                GameObject uiDrag2 = GameObject.Find("cvsArrow/imgDrag2");
                GameObject uiDrag3 = GameObject.Find("cvsArrow/imgDrag3");
                GameObject uiRun = GameObject.Find("cvsArrow/imgRun");
                GameObject uiLSwipe = GameObject.Find("cvsArrow/imgLSwipe");
                GameObject uiSwipeH = GameObject.Find("cvsArrow/imgSwipe/imgSwipeH");
                GameObject uiSwipe2H = GameObject.Find("cvsArrow/imgSwipe2/imgSwipeH2");
                GameObject uiDragH = GameObject.Find("cvsArrow/imgDrag/imgDragH");
                GameObject uiDrag2H = GameObject.Find("cvsArrow/imgDrag2/imgDragH2");
                GameObject uiDrag3H = GameObject.Find("cvsArrow/imgDrag3/imgDragH3");
                GameObject uiRunH = GameObject.Find("cvsArrow/imgRun/imgRunH");
                GameObject uiLSwipeH = GameObject.Find("cvsArrow/imgLSwipe/imgLSwipeH");

                if (subType == 0)
                {
                    // Scores 0 to 9 use a narrow field, 0.4·W wide and 0.8·W deep.
                    width = g_ct.width * 0.4f;
                    height = g_ct.width * 0.8f;

                    uiSwipe.GetComponent<Image>().enabled = true;
                    // The second scale value (here 6) stretches the arrow along its local y to set
                    // its length, while x stays at 1.25 for every arrow.
                    uiSwipe.transform.localScale = new Vector3(1.25f, 6, 1);
                    // The *= composes with the image's current rotation instead of replacing it,
                    // so the final direction depends on the rotation the image had before this
                    // call.
                    uiSwipe.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                    // This is a world position: y of 0.05 lifts it just above y = 0, and z =
                    // 0.4W*0.1 = 0.04W for this field.
                    uiSwipe.transform.position = new Vector3(0, 0.05f, height / 2 * 0.1f);
                    uiSwipeH.GetComponent<Image>().enabled = true;
                    // The head child gets a y scale of 1/6 to cancel the parent's stretch, so only
                    // the shaft gets longer and the head keeps its shape.
                    uiSwipeH.transform.localScale = new Vector3(1, 1 / uiSwipe.transform.localScale.y, 1);

                    uiRun.GetComponent<Image>().enabled = true;
                    uiRun.transform.localScale = new Vector3(1.25f, 2, 1);
                    uiRun.transform.rotation *= Quaternion.AngleAxis(90, new Vector3(0, 0, 1));
                    // Both x and z come from height, not width: x = 0.4W*0.25 = 0.1W and z =
                    // -0.4W*0.4 = -0.16W.
                    uiRun.transform.position = new Vector3(height / 2 * 0.25f, 0.05f, -height / 2 * 0.4f);
                    uiRunH.GetComponent<Image>().enabled = true;
                    uiRunH.transform.localScale = new Vector3(1, 1 / uiRun.transform.localScale.y, 1);
                }
                else if (subType == 1)
                {
                    // Scores 10 to 19 use a 0.7·W square with drag, swipe and run arrows.
                    width = g_ct.width * 0.7f;
                    height = g_ct.width * 0.7f;

                    uiDrag.GetComponent<Image>().enabled = true;
                    uiDrag.transform.localScale = new Vector3(1.25f, 3.5f, 1);
                    uiDrag.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                    // Placed near the left edge, at x = -0.35W*0.8 = -0.28W.
                    uiDrag.transform.position = new Vector3(-width / 2 * 0.8f, 0.05f, height / 2 * 0.05f);
                    uiDragH.GetComponent<Image>().enabled = true;
                    uiDragH.transform.localScale = new Vector3(1, 1 / uiDrag.transform.localScale.y, 1);

                    uiSwipe.GetComponent<Image>().enabled = true;
                    uiSwipe.transform.localScale = new Vector3(1.25f, 7, 1);
                    uiSwipe.transform.rotation *= Quaternion.AngleAxis(-90, new Vector3(0, 0, 1));
                    uiSwipe.transform.position = new Vector3(0, 0.05f, -height / 2 * 0.3f);
                    uiSwipeH.GetComponent<Image>().enabled = true;
                    uiSwipeH.transform.localScale = new Vector3(1, 1 / uiSwipe.transform.localScale.y, 1);

                    uiRun.GetComponent<Image>().enabled = true;
                    uiRun.transform.localScale = new Vector3(1.25f, 2.5f, 1);
                    uiRun.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                    uiRun.transform.position = new Vector3(height / 2 * 0.7f, 0.05f, -height / 2 * 0.05f);
                    uiRunH.GetComponent<Image>().enabled = true;
                    uiRunH.transform.localScale = new Vector3(1, 1 / uiRun.transform.localScale.y, 1);
                }
                else if (subType == 2)
                {
                    // Scores 20 to 29 use the same square size and the same swipe and run
                    // placements as subType 1.
                    width = g_ct.width * 0.7f;
                    height = g_ct.width * 0.7f;

                    uiDrag2.GetComponent<Image>().enabled = false;
                    uiDrag2.transform.localScale = new Vector3(1.25f, 0.5f, 1);
                    uiDrag2.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                    uiDrag2.transform.position = new Vector3(-width / 2 * 0.8f, 0.05f, height / 2 * 0);
                    uiDrag2H.GetComponent<Image>().enabled = true;
                    uiDrag2H.transform.localScale = new Vector3(1, 1 / uiDrag2.transform.localScale.y, 1);

                    uiSwipe.GetComponent<Image>().enabled = true;
                    uiSwipe.transform.localScale = new Vector3(1.25f, 7, 1);
                    uiSwipe.transform.rotation *= Quaternion.AngleAxis(-90, new Vector3(0, 0, 1));
                    uiSwipe.transform.position = new Vector3(0, 0.05f, -height / 2 * 0.3f);
                    uiSwipeH.GetComponent<Image>().enabled = true;
                    uiSwipeH.transform.localScale = new Vector3(1, 1 / uiSwipe.transform.localScale.y, 1);

                    uiRun.GetComponent<Image>().enabled = true;
                    uiRun.transform.localScale = new Vector3(1.25f, 2.5f, 1);
                    uiRun.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                    uiRun.transform.position = new Vector3(height / 2 * 0.7f, 0.05f, -height / 2 * 0.05f);
                    uiRunH.GetComponent<Image>().enabled = true;
                    uiRunH.transform.localScale = new Vector3(1, 1 / uiRun.transform.localScale.y, 1);
                }
            }
            else if (type == 1 && subType == 0)
            {
                // Only scores 30 to 39 in stage 0 get this single swipe arrow, on a 0.8·W square.
                GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = true;
                GameObject uiSwipe = GameObject.Find("cvsArrow/imgSwipe");
                GameObject uiSwipeH = GameObject.Find("cvsArrow/imgSwipe/imgSwipeH");

                width = g_ct.width * 0.8f;
                height = g_ct.width * 0.8f;

                uiSwipe.GetComponent<Image>().enabled = true;
                uiSwipe.transform.localScale = new Vector3(1.25f, 6, 1);
                // 170 degrees instead of 180 tilts the arrow slightly, and x = -0.8W/16 = -0.05W.
                uiSwipe.transform.rotation *= Quaternion.AngleAxis(170, new Vector3(0, 0, 1));
                uiSwipe.transform.position = new Vector3(-width / 16, 0.05f, height / 2 * 0);
                uiSwipeH.GetComponent<Image>().enabled = true;
                uiSwipeH.transform.localScale = new Vector3(1, 1 / uiSwipe.transform.localScale.y, 1);
            }
            else
            {
                // Scores 40 to 119 get a plain 0.7·W square with no arrows.
                width = g_ct.width * 0.7f;
                height = g_ct.width * 0.7f;
            }
        }
        else if (stage == 1 && type == 0)
        {
            // Scores 120 to 149. Their subType 0 repeats the layout of scores 0 to 9.
            GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = true;
            GameObject uiSwipe = GameObject.Find("cvsArrow/imgSwipe");
            GameObject uiSwipe2 = GameObject.Find("cvsArrow/imgSwipe2");
            GameObject uiDrag = GameObject.Find("cvsArrow/imgDrag");
            GameObject uiRun = GameObject.Find("cvsArrow/imgRun");
            GameObject uiLSwipe = GameObject.Find("cvsArrow/imgLSwipe");
            GameObject uiSwipeH = GameObject.Find("cvsArrow/imgSwipe/imgSwipeH");
            GameObject uiSwipe2H = GameObject.Find("cvsArrow/imgSwipe2/imgSwipeH2");
            GameObject uiDragH = GameObject.Find("cvsArrow/imgDrag/imgDragH");
            GameObject uiRunH = GameObject.Find("cvsArrow/imgRun/imgRunH");
            GameObject uiLSwipeH = GameObject.Find("cvsArrow/imgLSwipe/imgLSwipeH");

            if (subType == 0)
            {
                width = g_ct.width * 0.4f;
                height = g_ct.width * 0.8f;

                uiSwipe.GetComponent<Image>().enabled = true;
                uiSwipe.transform.localScale = new Vector3(1.25f, 6, 1);
                uiSwipe.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                uiSwipe.transform.position = new Vector3(0, 0.05f, height / 2 * 0.1f);
                uiSwipeH.GetComponent<Image>().enabled = true;
                uiSwipeH.transform.localScale = new Vector3(1, 1 / uiSwipe.transform.localScale.y, 1);

                uiRun.GetComponent<Image>().enabled = true;
                uiRun.transform.localScale = new Vector3(1.25f, 2, 1);
                uiRun.transform.rotation *= Quaternion.AngleAxis(90, new Vector3(0, 0, 1));
                uiRun.transform.position = new Vector3(height / 2 * 0.25f, 0.05f, -height / 2 * 0.4f);
                uiRunH.GetComponent<Image>().enabled = true;
                uiRunH.transform.localScale = new Vector3(1, 1 / uiRun.transform.localScale.y, 1);
            }
            else if (subType == 1)
            {
                // Scores 130 to 139 keep the narrow field, but the longer imgLSwipe (length 11.5)
                // replaces the plain swipe, and the run arrow moves back to z = -0.4W*0.75 =
                // -0.3W.
                width = g_ct.width * 0.4f;
                height = g_ct.width * 0.8f;

                uiLSwipe.GetComponent<Image>().enabled = true;
                uiLSwipe.transform.localScale = new Vector3(1.25f, 11.5f, 1);
                uiLSwipe.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                uiLSwipe.transform.position = new Vector3(width * 0, 0.05f, height / 2 * 0.175f);
                uiLSwipeH.GetComponent<Image>().enabled = true;
                uiLSwipeH.transform.localScale = new Vector3(1, 1 / uiLSwipe.transform.localScale.y, 1);

                uiRun.GetComponent<Image>().enabled = true;
                uiRun.transform.localScale = new Vector3(1.25f, 2, 1);
                uiRun.transform.rotation *= Quaternion.AngleAxis(90, new Vector3(0, 0, 1));
                uiRun.transform.position = new Vector3(height / 2 * 0.25f, 0.05f, -height / 2 * 0.75f);
                uiRunH.GetComponent<Image>().enabled = true;
                uiRunH.transform.localScale = new Vector3(1, 1 / uiRun.transform.localScale.y, 1);
            }
            else if (subType == 2)
            {
                // Scores 140 to 149 use a 0.7·W square with three arrows. The run arrow's x is
                // again taken from height: -0.35W*0.9 = -0.315W.
                width = g_ct.width * 0.7f;
                height = g_ct.width * 0.7f;

                uiLSwipe.GetComponent<Image>().enabled = true;
                uiLSwipe.transform.localScale = new Vector3(1.25f, 12, 1);
                uiLSwipe.transform.rotation *= Quaternion.AngleAxis(225, new Vector3(0, 0, 1));
                uiLSwipe.transform.position = new Vector3(-width / 2 * 0.25f, 0.05f, height / 2 * 0.25f);
                uiLSwipeH.GetComponent<Image>().enabled = true;
                uiLSwipeH.transform.localScale = new Vector3(1, 1 / uiLSwipe.transform.localScale.y, 1);

                uiSwipe.GetComponent<Image>().enabled = true;
                uiSwipe.transform.localScale = new Vector3(1.25f, 5, 1);
                uiSwipe.transform.rotation *= Quaternion.AngleAxis(90, new Vector3(0, 0, 1));
                uiSwipe.transform.position = new Vector3(-width / 2 * 0.3f, 0.05f, -height / 2 * 0.5f);
                uiSwipeH.GetComponent<Image>().enabled = true;
                uiSwipeH.transform.localScale = new Vector3(1, 1 / uiSwipe.transform.localScale.y, 1);

                uiRun.GetComponent<Image>().enabled = true;
                uiRun.transform.localScale = new Vector3(1.25f, 2, 1);
                uiRun.transform.rotation *= Quaternion.AngleAxis(180, new Vector3(0, 0, 1));
                uiRun.transform.position = new Vector3(-height / 2 * 0.9f, 0.05f, -height / 2 * 0.25f);
                uiRunH.GetComponent<Image>().enabled = true;
                uiRunH.transform.localScale = new Vector3(1, 1 / uiRun.transform.localScale.y, 1);
            }
        }
        else if (stage == 1 && type == 1 && subType == 0)
        {
            // Scores 150 to 159. These lookups and the finger scale repeat the ones at the top
            // with the same inputs.
            m_uiShade = GameObject.Find("cvsArrow/imgShade");
            m_uiFinger = GameObject.Find("cvsPoint/imgFinger");
            m_uiFinger2 = GameObject.Find("cvsPoint/imgFinger/imgFinger2");

            if (Screen.height < Screen.width) scale = Screen.height / 768f;
            else scale = Screen.width / 768f;
            scale = 240f / (25.4f * Screen.height / Screen.dpi) * scale;
            if (Screen.width >= 1920 || Screen.height >= 1920) scale /= 1.5f;
            m_uiFinger.transform.localScale = new Vector3(scale, scale, scale);

            GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = true;
            GameObject uiSwipe = GameObject.Find("cvsArrow/imgSwipe");
            GameObject uiSwipeH = GameObject.Find("cvsArrow/imgSwipe/imgSwipeH");

            // Starts as a 0.825·W square, the same base the last branch uses for subType 0.
            width = g_ct.width * 0.825f;
            height = g_ct.width * 0.825f;

            // Height grows by 1.225 and width shrinks by its reciprocal (10/12.25), which keeps
            // the area: 0.825W becomes 1.011W deep and 0.673W wide.
            height *= 1.225f;
            width *= (10f / 12.25f);
            // Min receives that width and 0.7·W·10/12.25 ≈ 0.571W, the same bound the last branch
            // uses for elongated fields.
            width = Min(width, g_ct.width * 0.7f * (10f / 12.25f));

            uiSwipe.GetComponent<Image>().enabled = true;
            uiSwipe.transform.localScale = new Vector3(1.25f, 5, 1);
            uiSwipe.transform.rotation *= Quaternion.AngleAxis(146, new Vector3(0, 0, 1));
            // The position uses the stretched width and height, so it has to come after the resize
            // above.
            uiSwipe.transform.position = new Vector3(-width / 2 * 0.565f, 0.05f, height / 2 * 0.325f);
            uiSwipeH.GetComponent<Image>().enabled = true;
            uiSwipeH.transform.localScale = new Vector3(1, 1 / uiSwipe.transform.localScale.y, 1);
        }
        else if (stage == 1 && type == 1 && subType == 1)
        {
            // Scores 160 to 169 follow the same steps, starting from a 0.7125·W square.
            m_uiShade = GameObject.Find("cvsArrow/imgShade");
            m_uiFinger = GameObject.Find("cvsPoint/imgFinger");
            m_uiFinger2 = GameObject.Find("cvsPoint/imgFinger/imgFinger2");

            if (Screen.height < Screen.width) scale = Screen.height / 768f;
            else scale = Screen.width / 768f;
            scale = 240f / (25.4f * Screen.height / Screen.dpi) * scale;
            if (Screen.width >= 1920 || Screen.height >= 1920) scale /= 1.5f;
            m_uiFinger.transform.localScale = new Vector3(scale, scale, scale);

            GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = true;
            GameObject uiLSwipe = GameObject.Find("cvsArrow/imgLSwipe");
            GameObject uiLSwipeH = GameObject.Find("cvsArrow/imgLSwipe/imgLSwipeH");

            width = g_ct.width * 0.7125f;
            height = g_ct.width * 0.7125f;

            height *= 1.225f;
            width *= (10f / 12.25f);
            // The bound here is 0.65·W·10/12.25 ≈ 0.531W, while the stretched width is
            // 0.7125W/1.225 ≈ 0.582W.
            width = Min(width, g_ct.width * 0.65f * (10f / 12.25f));

            uiLSwipe.GetComponent<Image>().enabled = true;
            uiLSwipe.transform.localScale = new Vector3(1.25f, 12, 1);
            uiLSwipe.transform.rotation *= Quaternion.AngleAxis(175, new Vector3(0, 0, 1));
            uiLSwipe.transform.position = new Vector3(-width / 2 * 0.07f, 0.05f, height / 2 * 0.3f);
            uiLSwipeH.GetComponent<Image>().enabled = true;
            uiLSwipeH.transform.localScale = new Vector3(1, 1 / uiLSwipe.transform.localScale.y, 1);
        }
        else
        {
            // All other scores, including 170 to 179 and every score from stage 2 on, take a
            // square side chosen only by subType: 0.825, 0.7125 or 0.6 of W.
            if (subType == 0)
            {
                width = g_ct.width * 0.825f;
                height = g_ct.width * 0.825f;
            }
            else if (subType == 1)
            {
                width = g_ct.width * 0.7125f;
                height = g_ct.width * 0.7125f;
            }
            else if (subType == 2)
            {
                width = g_ct.width * 0.6f;
                height = g_ct.width * 0.6f;
            }
            // Type 1 fields, and type 2 fields in every eighth stage, are elongated the same way
            // as above. Example: score 900 gives stage 7, type 2 and subType 0, so its 0.825W
            // square becomes 1.011W deep and 0.673W wide before Min.
            if (type == 1 || (stage % 8 == 7 && type == 2))
            {
                height *= 1.225f;
                width *= (10f / 12.25f);
                width = Min(width, g_ct.width * 0.7f * (10f / 12.25f));
            }
            // Run tutorial only shows when g_.nRunToSpace is 1 and the score is in 180 to 189. It
            // overrides the square size computed above with 0.7; stage 1 type 2 is never
            // elongated, so no earlier stretch is lost.
            if (g_.nRunToSpace == 1 && stage == 1 && type == 2 && subType == 0)
            {
                GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = true;
                GameObject uiRun = GameObject.Find("cvsArrow/imgRun");
                GameObject uiRunH = GameObject.Find("cvsArrow/imgRun/imgRunH");

                width = g_ct.width * 0.7f;
                height = g_ct.width * 0.7f;

                uiRun.GetComponent<Image>().enabled = true;
                uiRun.transform.localScale = new Vector3(1.25f, 4, 1);
                // Like the other arrows, the 72.5 degrees is composed onto the current rotation.
                // The position gives x = -0.7W/8 ≈ -0.0875W and z = -0.7W/4.5 ≈ -0.156W.
                uiRun.transform.rotation *= Quaternion.AngleAxis(72.5f, new Vector3(0, 0, 1));
                uiRun.transform.position = new Vector3(-width / 8f, 0.05f, -height / 4.5f);
                uiRunH.GetComponent<Image>().enabled = true;
                // The head is counter-scaled by 1/4 to match this arrow's length of 4.
                uiRunH.transform.localScale = new Vector3(1, 1 / uiRun.transform.localScale.y, 1);
            }
        }
    }

}
