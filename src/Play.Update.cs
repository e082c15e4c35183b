/*
 * Runs the per-frame game loop and the warmup-level picker. Update clamps the frame time and adds
 * it to the game clock. When not paused it runs input, AI, team, player, ball and mode updates in
 * that order, refreshes the match-clock text, then draws and moves the camera. After a success it
 * stops any recording and reloads the stadium scene. Looping coroutines animate a tutorial hand:
 * they move m_uiShade as a world-space anchor, and coDrawFinger projects that anchor to the screen
 * each frame to place and scale m_uiFinger.
 */
using UnityEngine;
using g_ = GameState;
using System.Collections;

public partial class Play : MonoBehaviour {
    IEnumerator coMoveRondoFinger4__() {
        // Half extents of the warmup area; the two drag points below are fractions of these, e.g.
        // point1 sits at 5% across and 95% up the half-width and half-height.
        float width = m_widthWarmup / 2;
        float height = m_heightWarmup / 2;
        // All three hand images start hidden so nothing shows during the initial two-second wait.
        m_uiShade.GetComponent<UnityEngine.UI.Image>().enabled = false;
        m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = false;
        m_uiFinger2.GetComponent<UnityEngine.UI.Image>().enabled = false;
        yield return new WaitForSeconds(2);
        while(true) {
            Vector2 point1 = new Vector2(width * 0.05f, height * 0.95f);
            Vector2 point2 = new Vector2(-width * 0.15f, -height * 0.45f);
            int span = 1100;
            // The 2D point maps to world (x, height, y); height 0.35 is the raised hand and 0.05
            // below is the pressed one.
            Vector3 pos1 = new Vector3(point1.x, 0.35f, point1.y);
            m_uiShade.transform.position = pos1;
            // Waiting one frame lets coDrawFinger move m_uiFinger onto the new anchor before it is
            // made visible.
            yield return null;
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = true;
            yield return new WaitForSeconds(0.5f);
            pos1 = new Vector3(pos1.x, 0.05f, pos1.z);
            m_uiShade.transform.position = pos1;
            yield return null;
            m_uiShade.GetComponent<UnityEngine.UI.Image>().enabled = true;
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = false;
            // While pressed, the shade and m_uiFinger2 show instead of m_uiFinger, which
            // coDrawFinger keeps positioning even while hidden.
            m_uiFinger2.GetComponent<UnityEngine.UI.Image>().enabled = true;
            yield return new WaitForSeconds(0.05f);
            pos1 = m_uiShade.transform.position;
            Vector3 pos2 = new Vector3(point2.x, 0.05f, point2.y);
            // Drag deadline in whole milliseconds from game start; span is the drag length, 1100
            // ms here.
            int time = (int)(Time.time * 1000) + span;
            while ((int)(Time.time * 1000) < time) {
                // t falls from 1 toward 0 as the deadline nears, so the blend moves from pos1 to
                // pos2; e.g. with 550 ms left of 1100, t is 0.5, the midpoint.
                float t = (float)(time - (int)(Time.time * 1000)) / span;
                m_uiShade.transform.position = pos1 * t + pos2 * (1 - t);
                yield return null;
            }
            yield return new WaitForSeconds(0.075f);
            // The loop can stop short of t = 0, so the end point is set exactly here, lifted back
            // to 0.35.
            pos1 = new Vector3(pos2.x, 0.35f, pos2.z);
            m_uiShade.transform.position = pos1;
            yield return null;
            m_uiShade.GetComponent<UnityEngine.UI.Image>().enabled = false;
            m_uiFinger2.GetComponent<UnityEngine.UI.Image>().enabled = false;
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = true;
            yield return new WaitForSeconds(0.5f);
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = false;
            // Started by name with argument true; this runs alongside the loop, and the 3-second
            // wait that follows spaces the repeats.
            StartCoroutine("coShowStartText", true);
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// Same press, drag and release cycle as coMoveRondoFinger4__, but with fixed world points, a
    /// 4-second first delay and a 600 ms drag.
    /// </summary>
    IEnumerator coMoveRondoFinger5() {
        m_uiShade.GetComponent<UnityEngine.UI.Image>().enabled = false;
        m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = false;
        m_uiFinger2.GetComponent<UnityEngine.UI.Image>().enabled = false;
        yield return new WaitForSeconds(4);
        while(true) {
            Vector3 pos1 = new Vector3(-1, 0.35f, -6.15f);
            m_uiShade.transform.position = pos1;
            yield return null;
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = true;
            yield return new WaitForSeconds(0.5f);
            pos1 = new Vector3(-1, 0.05f, -6.15f);
            m_uiShade.transform.position = pos1;
            yield return null;
            m_uiShade.GetComponent<UnityEngine.UI.Image>().enabled = true;
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = false;
            m_uiFinger2.GetComponent<UnityEngine.UI.Image>().enabled = true;
            yield return new WaitForSeconds(0.05f);
            pos1 = m_uiShade.transform.position;
            Vector3 pos2 = new Vector3(-7, 0.05f, -4.25f);
            int span = 600;
            int time = (int)(Time.time * 1000) + span;
            while ((int)(Time.time * 1000) < time) {
                float t = (float)(time - (int)(Time.time * 1000)) / span;
                m_uiShade.transform.position = pos1 * t + pos2 * (1 - t);
                yield return null;
            }
            yield return new WaitForSeconds(0.075f);
            pos1 = new Vector3(-7, 0.35f, -4.25f);
            m_uiShade.transform.position = pos1;
            yield return null;
            m_uiShade.GetComponent<UnityEngine.UI.Image>().enabled = false;
            m_uiFinger2.GetComponent<UnityEngine.UI.Image>().enabled = false;
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = true;
            yield return new WaitForSeconds(0.5f);
            m_uiFinger.GetComponent<UnityEngine.UI.Image>().enabled = false;
            StartCoroutine("coShowStartText", true);
            yield return new WaitForSeconds(3);
        }
    }

    IEnumerator coDrawFinger() {
        // Skips the first frame, so the first placement happens on the frame after the coroutine
        // starts.
        yield return null;
        while(true) {
            Vector3 pos3 = Camera.main.WorldToScreenPoint(m_uiShade.transform.position);
            float scale;
            // Base scale uses the shorter screen side against 768 px; e.g. 1024x768 gives 1.0.
            if (Screen.height < Screen.width) {
                scale = (float)Screen.height / 768;
            } else {
                scale = (float)Screen.width / 768;
            }
            m_uiFinger.transform.position = new Vector3(pos3.x, pos3.y, 0);
            // 25.4 * Screen.height / Screen.dpi is the screen height in millimetres, so the hand
            // grows on physically smaller screens; e.g. 768 px at 160 dpi is about 122 mm, giving
            // 240/122 ≈ 1.97 times the base scale.
            scale = 240 / (25.4f * Screen.height / Screen.dpi) * scale;
            // Screens with either side of 1920 px or more get the result cut by a further 1.5.
            if (Screen.width >= 1920 || Screen.height >= 1920) {
                scale /= 1.5f;
            }
            m_uiFinger.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
    }

    void FixedUpdate() {
    }

    void Update() {
        // Escape maps to the menu in score displays 3 and 5 and to abort in display 4; the early
        // return skips the rest of that frame.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (m_nDispScore == 3 || m_nDispScore == 5) {
                OnButtonMenu();
                return;
            }
            if (m_nDispScore == 4) {
                OnButtonAbort();
                return;
            }
        }
        // Frame time is clamped to 1..48 ms, so a 100 ms hitch counts as 48 and a sub-millisecond
        // frame as 1. At pause level 2 and above the clock and frame counter freeze.
        if (g_.nPause <= 1) {
            m_timeDelta = Max(1, Min(48, (int)(Time.deltaTime * 1000)));
            m_time += m_timeDelta;
            ++m_index;
        } else {
            m_timeDelta = 0;
        }
        // At pause level 1 the clock still runs, but only GetInputData_0 is called and the
        // simulation does not advance.
        if (g_.nPause > 0 || m_timeDelta == 0) {
            GetInputData_0();
        } else {
            Update_input();
            Update_ai();
            switch(m_nMode) {
            case 0:
                m_timePlay += m_timeDelta;
                // In mode 0 play time also builds up in the timeBp_ slot indexed by
                // m_nLastBallTouch; modes not listed here, such as 13 and 14, stop the clock.
                g_play.timeBp_[m_nLastBallTouch] += m_timeDelta;
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
                m_timePlay += m_timeDelta;
                // Additional time builds up only once 6000 ms of game time have passed since
                // m_timeRestart.
                if (m_timeRestart + 6000 < m_time) {
                    m_timeAdditional += m_timeDelta;
                }
                break;
            }
            {
                // Maps play time onto a 90-minute display over g_.nPlayTime real minutes. With
                // nPlayTime 2, 60000 ms gives 45, plus 1 gives 46; the +1 makes any started time
                // read at least 1.
                int disp = (int)(m_timePlay / 1000.0f * 90.0f / (60.0f * g_.nPlayTime));
                if (m_timePlay != 0) {
                    disp += 1;
                }
                // The text lookup and string build happen only when the shown minute changes.
                if (disp != m_nDispTime) {
                    m_nDispTime = disp;
                    string s;
                    // g_play.nTime 1 to 3 label the first half, 4 and 9 the second; any other
                    // value blanks the clock, e.g. "1st 46'".
                    switch (g_play.nTime) {
                    case 1:
                        s = "1st " + m_nDispTime + "'";
                        break;
                    case 2:
                        s = "1st " + m_nDispTime + "'";
                        break;
                    case 3:
                        s = "1st " + m_nDispTime + "'";
                        break;
                    case 4:
                        s = "2nd " + m_nDispTime + "'";
                        break;
                    case 9:
                        s = "2nd " + m_nDispTime + "'";
                        break;
                    default:
                        s = string.Empty;
                        break;
                    }
                    GameObject.Find("cvsLT/txtTime").GetComponent<UnityEngine.UI.Text>().text = s;
                }
            }
            Update_team();
            Update_player();

            if (m_bQuick) {
                // In quick mode Update_player runs a second time this frame, moving players at
                // double pace while the condition holds; && binds before ||.
                if (g_play.nTime == 3 && m_nMode != 14 || g_play.nTime == 9 || m_nMode != 0) {
                    Update_player();
                    if (m_nMode != 0) {
                        // Quick mode ends once the kicker of team 0, or of team 1 when team 0 has
                        // none, is within 10 units of its move target.
                        if (m_team_[0].nKickerPlayer != -1) {
                            if (GetLength((Vector2)m_player_[0, m_team_[0].nKickerPlayer].pos, m_player_[0, m_team_[0].nKickerPlayer].posMoveTo) < 10) {
                                m_bQuick = false;
                            }
                        } else {
                            if (m_team_[1].nKickerPlayer != -1) {
                                if (GetLength((Vector2)m_player_[1, m_team_[1].nKickerPlayer].pos, m_player_[1, m_team_[1].nKickerPlayer].posMoveTo) < 10) {
                                    m_bQuick = false;
                                }
                            }
                        }
                    }
                } else {
                    m_bQuick = false;
                }
            }

            Update_ball();
            Update_mode();
        }
        Update_draw();
        Update_camera();

        // 1500 ms after a success in nTime 3, recording stops when g_.nRec is 2, or when it is -1
        // and the score is above 120.
        if (m_timeSuccess != 0 && m_timeSuccess + 1500 < m_time && g_play.nTime == 3) {
            if (g_.nRec == 2 || g_.nRec == -1 && g_.nRondoScore > 120) {
                if (Everyplay.IsRecordingSupported() && Everyplay.IsRecording()) {
                    Everyplay.StopRecording();
                    Everyplay.SetMetadata("score", g_.nRondoScore);
                    // Level label from the score: 150 gives 150/120+1 = 2 and 150/30%4+1 = 2, so
                    // "LV 2-2".
                    Everyplay.SetMetadata("level_name", "LV " + (g_.nRondoScore / 120 + 1) + "-" + (g_.nRondoScore / 30 % 4 + 1));
                    g_.bRecorded = true;
                    GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
                    GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
                    GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().enabled = g_.bRecorded;
                    GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRecordStartScore;
                }
            }
            if (g_.nRec == -1 && g_.nRondoScore > 120) {
                // m_time / m_index is the average clamped frame time in integer ms; under 20 ms
                // (above about 50 fps) keeps recording on with nRec 2, otherwise it is turned off
                // and the replay button hidden.
                if (m_time / m_index < 20) {
                    g_.nRec = 2;
                } else {
                    g_.nRec = 0;
                    g_.bRecorded = false;
                    GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
                    GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
                    GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().enabled = g_.bRecorded;
                    GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRecordStartScore;
                }
            }
            // After 2500 ms the success state clears and the stadium scene reloads; the state is
            // reset first so this block does not run again.
            if (m_timeSuccess + 2500 < m_time) {
                m_timeSuccess = 0;
                // A score that is an exact multiple of 30, the start of a step, resets the attempt
                // count to 5.
                if (g_.nRondoScore % 30 == 0) {
                    g_.Attempt = 5;
                }
                g_play.nTime = 3;
                // The music track cycles with the score: 150 gives 150/10%6+1 = 4.
                AudioManager.Instance.PlayBGM("BoxyKu Future City Loop " + (g_.nRondoScore / 10 % 6 + 1), 1000, 1);
                FadeManager.Instance.LoadLevel("scenePlay" + (g_.nStadium + 1), 0.5f, -1);
            }
        }
    }

    void LateUpdate() {
        LateUpdate_draw();
        // m_posCameraTo keeps height in z and depth in y, so they are swapped into Unity's y-up
        // order here.
        m_cameraMain.transform.LookAt(new Vector3(m_posCameraTo.x, m_posCameraTo.z, m_posCameraTo.y));
    }

    void OnButtonWarmup1_1() {
        // Clicks during a scene fade are ignored.
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) {
            return;
        }
        // Each world spans 120 points in four 30-point steps; the first step of the world is
        // always selectable.
        int score = m_nWorldWarmup * 120;
        g_.nRondoScore = score;
        DrawWarmupSel();
    }

    void OnButtonWarmup1_2() {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) {
            return;
        }
        int score = m_nWorldWarmup * 120;
        // Later steps need a top score at least that high; e.g. world 1 with top 150 allows 150
        // but not 180.
        if (g_.nTopRondoScore >= score + 30) {
            g_.nRondoScore = score + 30;
            DrawWarmupSel();
        }
    }

    void OnButtonWarmup1_3() {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) {
            return;
        }
        int score = m_nWorldWarmup * 120;
        if (g_.nTopRondoScore >= score + 60) {
            g_.nRondoScore = score + 60;
            DrawWarmupSel();
        }
    }

    void OnButtonWarmup1_4() {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) {
            return;
        }
        int score = m_nWorldWarmup * 120;
        if (g_.nTopRondoScore >= score + 90) {
            g_.nRondoScore = score + 90;
            DrawWarmupSel();
        }
    }

    void DrawWarmupSel() {
        DrawWarmup1Sel();
    }

    /// <summary>
    /// Refreshes the picker for world m_nWorldWarmup. Next shows while the world is below
    /// g_.nTopRondoScore / 120 (top 250 allows worlds 0 and 1 to advance). A step is locked when
    /// the top score is below its start. The selected step is the 30-point range holding
    /// g_.nRondoScore: 155 in world 1 selects btn_2 (150 to 179), and the play button shows
    /// 155/30*30 = 150.
    /// </summary>
    void DrawWarmup1Sel() {
        int score = m_nWorldWarmup * 120;
        GameObject.Find("cvsWarmup_1/btnPrev").GetComponent<UnityEngine.UI.Image>().enabled = m_nWorldWarmup > 0;
        GameObject.Find("cvsWarmup_1/btnPrev/Text").GetComponent<UnityEngine.UI.Text>().enabled = m_nWorldWarmup > 0;
        GameObject.Find("cvsWarmup_1/btnNext").GetComponent<UnityEngine.UI.Image>().enabled = m_nWorldWarmup < g_.nTopRondoScore / 120;
        GameObject.Find("cvsWarmup_1/btnNext/Text").GetComponent<UnityEngine.UI.Text>().enabled = m_nWorldWarmup < g_.nTopRondoScore / 120;
        GameObject.Find("cvsWarmup_1/btn_1/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score;
        GameObject.Find("cvsWarmup_1/btn_2/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score + 30;
        GameObject.Find("cvsWarmup_1/btn_3/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score + 60;
        GameObject.Find("cvsWarmup_1/btn_4/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score + 90;
        GameObject.Find("cvsWarmup_1/btn_1/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score <= g_.nRondoScore && g_.nRondoScore < score + 30;
        GameObject.Find("cvsWarmup_1/btn_2/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score + 30 <= g_.nRondoScore && g_.nRondoScore < score + 60;
        GameObject.Find("cvsWarmup_1/btn_3/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score + 60 <= g_.nRondoScore && g_.nRondoScore < score + 90;
        GameObject.Find("cvsWarmup_1/btn_4/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score + 90 <= g_.nRondoScore && g_.nRondoScore < score + 120;
        GameObject.Find("cvsWarmup_1/btn_1/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + (score / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_1/btn_2/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + ((score + 30) / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_1/btn_3/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + ((score + 60) / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_1/btn_4/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + ((score + 90) / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_1/btnPlay/txtScore").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRondoScore / 30 * 30;
    }

    /// <summary>
    /// Same refresh as DrawWarmup1Sel, applied to the cvsWarmup_2 canvas.
    /// </summary>
    void DrawWarmup2Sel() {
        int score = m_nWorldWarmup * 120;
        GameObject.Find("cvsWarmup_2/btnPrev").GetComponent<UnityEngine.UI.Image>().enabled = m_nWorldWarmup > 0;
        GameObject.Find("cvsWarmup_2/btnPrev/Text").GetComponent<UnityEngine.UI.Text>().enabled = m_nWorldWarmup > 0;
        GameObject.Find("cvsWarmup_2/btnNext").GetComponent<UnityEngine.UI.Image>().enabled = m_nWorldWarmup < g_.nTopRondoScore / 120;
        GameObject.Find("cvsWarmup_2/btnNext/Text").GetComponent<UnityEngine.UI.Text>().enabled = m_nWorldWarmup < g_.nTopRondoScore / 120;
        GameObject.Find("cvsWarmup_2/btn_1/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score;
        GameObject.Find("cvsWarmup_2/btn_2/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score + 30;
        GameObject.Find("cvsWarmup_2/btn_3/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score + 60;
        GameObject.Find("cvsWarmup_2/btn_4/imgLock").GetComponent<UnityEngine.UI.Image>().enabled = g_.nTopRondoScore < score + 90;
        GameObject.Find("cvsWarmup_2/btn_1/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score <= g_.nRondoScore && g_.nRondoScore < score + 30;
        GameObject.Find("cvsWarmup_2/btn_2/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score + 30 <= g_.nRondoScore && g_.nRondoScore < score + 60;
        GameObject.Find("cvsWarmup_2/btn_3/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score + 60 <= g_.nRondoScore && g_.nRondoScore < score + 90;
        GameObject.Find("cvsWarmup_2/btn_4/panelSel").GetComponent<UnityEngine.UI.Image>().enabled = score + 90 <= g_.nRondoScore && g_.nRondoScore < score + 120;
        GameObject.Find("cvsWarmup_2/btn_1/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + (score / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_2/btn_2/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + ((score + 30) / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_2/btn_3/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + ((score + 60) / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_2/btn_4/Text").GetComponent<UnityEngine.UI.Text>().text = "" + (score / 120 + 1) + "-" + ((score + 90) / 30 % 4 + 1);
        GameObject.Find("cvsWarmup_2/btnPlay/txtScore").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRondoScore / 30 * 30;
    }

    void Start_ai() {
    }

    void Update_ai() {
        // Computer input for side 1 is produced only when fully unpaused.
        if (g_.nPause == 0) {
            MakeComInputData(ref m_input_[1], 1);
        }
    }

    /// <summary>
    /// Comparison for sorting Autopilot entries by fSuccess, highest first.
    /// </summary>
    static int Compare(Autopilot a, Autopilot b) {
        return b.fSuccess.CompareTo(a.fSuccess);
    }
}
