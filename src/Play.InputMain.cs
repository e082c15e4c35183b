/*
 * Turns one team's pending input record into player state changes for a two-team ball game.
 * InputMain is the entry point: it drops input during the opening time and score-dependent lead-in
 * windows, and runs the first-input and screen-recording start for team 0. It may plant an
 * automatic goalkeeper move in battle mode, then filters the command by the current match mode and
 * dispatches it to one of the Input* handlers. The handlers share the per-team selection
 * (m_team_[n].nSel), the last-touch fields and team 0's cursor and kick-point visuals. Those
 * fields decide which player is switched and into which PLAYERSTATE. The remaining helpers pick
 * players by distance and angle, or derive target positions around a centre point.
 */
using UnityEngine;
using g_ = GameState;
using g_ct = PitchDimensions;

public partial class Play : MonoBehaviour
{
    /// <summary>
    /// n is the team index; only team 0 gets the lead-in gating, the first-input and recording
    /// logic, and the cursor bookkeeping. On a normal pass the command is consumed by the reset at
    /// the end. An early return leaves input.nState as it was unless the branch clears it first.
    /// </summary>
    private void InputMain(ref INPUTDATA input, int n)
    {
        {
            // For either team, everything before m_time 1000 is discarded, and the tap-auto flag
            // and its timer are reset, so no automatic tap carries over into play.
            if (m_time < 1000)
            {
                input.nState = (int)INPUT.NONE;
                m_bTapAuto = false;
                m_timeTapAuto = 0;
                return;
            }
            {
                // For team 0 below score 240, the rondo score picks a lead-in rule. Before m_time
                // 5000 all input is dropped. After that, until the first accepted input, only the
                // listed command kind passes. For example, at score 120 a kick with nVAngle above
                // MEDIUM is dropped, while a lower kick passes and then sets m_bFirstInput in the
                // block below. Scores not listed fall to default and are not gated.
                if (n == 0 && g_.nRondoScore < 240)
                {
                    switch (g_.nRondoScore)
                    {
                        default:
                            break;
                        case 0:
                            if (m_time < 5000 || (!m_bFirstInput && input.nState != (int)INPUT.BALLKICK))
                            {
                                input.nState = (int)INPUT.NONE;
                                return;
                            }
                            break;
                        case 10:
                        case 20:
                            if (m_time < 5000 || (!m_bFirstInput && input.nState != (int)INPUT.BALLDRIBBLE))
                            {
                                input.nState = (int)INPUT.NONE;
                                return;
                            }
                            break;
                        case 120:
                            if (m_time < 5000 || (!m_bFirstInput && (input.nState != (int)INPUT.BALLKICK || input.nVAngle > (int)VANGLE.MEDIUM)))
                            {
                                input.nState = (int)INPUT.NONE;
                                return;
                            }
                            break;
                        case 130:
                        case 140:
                            if (m_time < 5000 || (!m_bFirstInput && (input.nState != (int)INPUT.BALLKICK || input.nVAngle <= (int)VANGLE.MEDIUM)))
                            {
                                input.nState = (int)INPUT.NONE;
                                return;
                            }
                            break;
                    }
                }
                // Runs only until team 0's first dribble, joystick dribble, kick or run. It comes
                // after the gate above, so the gated command itself is the one that sets
                // m_bFirstInput and hides the point-try text.
                if (n == 0 && !m_bFirstInput && m_time > 1000)
                {
                    switch (input.nState)
                    {
                        default:
                            break;
                        case (int)INPUT.BALLDRIBBLE:
                        case (int)INPUT.BALLDRIBBLEJOY:
                        case (int)INPUT.BALLKICK:
                        case (int)INPUT.PLAYRUN:
                            m_bFirstInput = true;
                            m_uiPointTry.GetComponent<UnityEngine.UI.Text>().enabled = false;
                            // Recording starts only from score 30 up, and only when nRec is 2, or
                            // nRec is -1 with the score at least 120, and when recording is
                            // supported and not already running.
                            if (g_.nRondoScore >= 30)
                            {
                                if (g_.nRec == 2 || (g_.nRec == -1 && g_.nRondoScore >= 120))
                                {
                                    if (Everyplay.IsRecordingSupported() && !Everyplay.IsRecording())
                                    {
                                        // bRecorded is cleared first, so the three enabled
                                        // assignments below hide the replay button, its image and
                                        // its score text. The text still gets the start score for
                                        // when it is shown again.
                                        g_.bRecorded = false;
                                        g_.nRecordStartScore = g_.nRondoScore;
                                        GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
                                        GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
                                        GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().enabled = g_.bRecorded;
                                        GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRecordStartScore;

                                        Everyplay.StartRecording();
                                    }
                                }
                            }

                            break;
                    }
                }

                // In battle mode, when the other team touched last, the ball is kicked and no
                // auto-catch is running for team n, this team's goalkeeper gets an automatic move.
                // It is skipped while he is diving.
                if (m_nMode == MODE.BATTLE)
                {
                    if (m_nLastBallTouch != n && m_ball.nKick == (int)TOUCH.TEAM && m_team_[n].nCatchAuto == 0)
                    {
                        if (!m_player_[n, m_nPlayerGk_[n]].bStateSub_[(int)PLAYERSTATESUB.DIVE])
                        {
                            // GetLength fills posMove with a point on the ball's path from its
                            // position to where it stops, taken relative to the keeper's position
                            // (REALLINE.YES).
                            Vector2 posStop = GetBallStopPos(ref m_ball);
                            Vector2 posMove, pos1, pos2;
                            Vector2 pos = m_player_[n, m_nPlayerGk_[n]].pos;
                            float angle;
                            GetLength(out posMove, pos, m_ball.pos, posStop, REALLINE.YES);

                            angle = GetAngle(pos, posMove);
                            {
                                Vector2 v;
                                v = GetUnitVector(angle);
                                // If a short ray from the keeper toward posMove crosses the goal
                                // line between the two posts, the target is replaced by a post. It
                                // is the left post when the keeper-to-left-post segment crosses
                                // the segment from the ball to that crossing, otherwise the right
                                // post.
                                if (GetCrossPoint(out pos1, pos, pos + v * 10, GetGoalPos(n) + new Vector2(-g_ct.widthGoal / 2, 0), GetGoalPos(n) + new Vector2(g_ct.widthGoal / 2, 0)))
                                {
                                    if (GetCrossPoint(out pos2, pos, GetGoalPos(n) + new Vector2(-g_ct.widthGoal / 2, 0), m_ball.pos, pos1))
                                    {
                                        posMove = GetGoalPos(n) + new Vector2(-g_ct.widthGoal / 2, 0);
                                    }
                                    else
                                    {
                                        posMove = GetGoalPos(n) + new Vector2(g_ct.widthGoal / 2, 0);
                                    }
                                }
                            }

                            // The move is written into m_input_[n] as a dribble with nPlayer -1,
                            // so InputDribble picks the player. Angle and speed are measured from
                            // the currently selected player, not from the keeper.
                            m_input_[n].nState = (int)INPUT.BALLDRIBBLE;
                            m_input_[n].nX = (int)(posMove.x);
                            m_input_[n].nY = (int)(posMove.y);
                            m_input_[n].nDrive = 0;
                            m_input_[n].nDribbleAngle = (int)(GetAngle(m_player_[n, m_team_[n].nSel].pos, posMove) * 256f / (2f * Mathf.PI));
                            m_input_[n].nVAngle = 0;
                            m_input_[n].nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)m_player_[n, m_team_[n].nSel].pos, posMove) / 2.51f)));
                            m_input_[n].nPlayer = -1;
                            // A nonzero nCatchAuto blocks this block from planting another move
                            // for the same team.
                            m_team_[n].nCatchAuto = 1;
                            m_team_[n].bDribbleAuto = false;
                        }
                    }
                }

                // A jump bypasses all mode filtering and is always handled.
                if (input.nState != (int)INPUT.BALLJUMP)
                {
                    switch (m_nMode)
                    {
                        // In these set-piece modes every non-jump command returns at once,
                        // unhandled and not cleared.
                        case MODE.PENALTY_SHOOT:
                        case MODE.THROW_SHOOT:
                        case MODE.CORNER:
                        case MODE.FREEKICK:
                        case MODE.KICKOFF:
                            return;
                        case MODE.GOALKICK:
                        case MODE.PENALTY_CHANCE:
                        case MODE.PENALTY_SHOOT_NEXT:
                        case MODE.PENALTY_PRE:
                        case MODE.PENALTY_SHOOT_READY:
                            {
                                // The team that touched last may not kick here, and may not
                                // dribble in the three penalty-preparation modes. The other team
                                // may neither dribble nor kick. Such commands return uncleared;
                                // everything else falls through to the dispatch.
                                if (m_nLastBallTouch == n)
                                {
                                    switch (input.nState)
                                    {
                                        case (int)INPUT.BALLKICK:
                                            return;
                                        case (int)INPUT.BALLDRIBBLE:
                                        case (int)INPUT.BALLDRIBBLEJOY:
                                            {
                                                if (m_nMode == MODE.PENALTY_SHOOT_NEXT || m_nMode == MODE.PENALTY_PRE || m_nMode == MODE.PENALTY_SHOOT_READY)
                                                {
                                                    return;
                                                }
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    switch (input.nState)
                                    {
                                        case (int)INPUT.BALLDRIBBLE:
                                        case (int)INPUT.BALLDRIBBLEJOY:
                                        case (int)INPUT.BALLKICK:
                                            return;
                                    }
                                }

                                break;
                            }
                        case MODE.BATTLE_READY:
                        case MODE.THROWIN_READY:
                            {
                                // While getting ready, only the team that touched last may dribble
                                // or kick; the other team's attempt is cleared to NONE.
                                if (m_nLastBallTouch != n)
                                {
                                    switch (input.nState)
                                    {
                                        case (int)INPUT.BALLDRIBBLE:
                                        case (int)INPUT.BALLDRIBBLEJOY:
                                        case (int)INPUT.BALLKICK:
                                            {
                                                input.nState = (int)INPUT.NONE;
                                                return;
                                            }
                                    }
                                }

                                break;
                            }
                        case MODE.FK:
                        case MODE.CORNER2:
                        case MODE.THROWIN:
                        case MODE.GOAL:
                        case MODE.HALFTIME_END:
                        case MODE.NEXT:
                        case MODE.NEXT_OT:
                        case MODE.TIMEOVER:
                        case MODE.KICKOFF_START:
                        case MODE.KICKOFF_END:
                        case MODE.HALFTIME:
                        case MODE.CORNER2_READY:
                        case MODE.FK_READY:
                        case MODE.OT:
                        case MODE.GOAL_END:
                        case MODE.OT_END:
                            {
                                // In these modes the team that touched last cannot dribble or
                                // select a player (returned uncleared), though it can still kick.
                                // The other team's dribbles and kicks are cleared to NONE.
                                if (m_nLastBallTouch == n)
                                {
                                    switch (input.nState)
                                    {
                                        case (int)INPUT.BALLDRIBBLE:
                                        case (int)INPUT.BALLDRIBBLEJOY:
                                        case (int)INPUT.PLAYERSELL:
                                            return;
                                    }
                                }
                                else
                                {
                                    switch (input.nState)
                                    {
                                        case (int)INPUT.BALLDRIBBLE:
                                        case (int)INPUT.BALLDRIBBLEJOY:
                                        case (int)INPUT.BALLKICK:
                                            {
                                                input.nState = (int)INPUT.NONE;
                                                return;
                                            }
                                    }
                                }

                                break;
                            }
                    }

                }
                switch (input.nState)
                {
                    case (int)INPUT.BALLDRIBBLE:
                        {
                            // When team 0 has the ball and the screen is untouched with no
                            // automatic tap, the cursor and time are stored as the reference that
                            // throttles joystick dribbles.
                            if (m_nLastBallTouch == 0 && Input.touchCount == 0 && !m_bTapAuto)
                            {
                                m_posCursorAuto = m_posCursor;
                                m_timeCursorAuto = m_time;
                            }
                            InputDribble(ref input, n);
                            break;
                        }

                    case (int)INPUT.BALLDRIBBLEJOY:
                        {
                            // A joystick dribble is applied only when the cursor has moved more
                            // than 4 from the stored reference or more than 400 time units have
                            // passed. For example, with the reference at time 1000, a move of 3 at
                            // time 1350 is skipped; the same move at 1401 goes through and resets
                            // the reference. nNext is cleared either way.
                            m_team_[n].nNext = 0;
                            if (GetLength(m_posCursor, m_posCursorAuto) > 4 || (m_timeCursorAuto + 400) < m_time)
                            {
                                InputDribble(ref input, n);
                                m_posCursorAuto = m_posCursor;
                                m_timeCursorAuto = m_time;

                            }
                            break;
                        }

                    case (int)INPUT.BALLKICK:
                        {
                            InputKick(ref input, n);
                            // A kick ends any automatic dribble for the team.
                            m_team_[n].bDribbleAuto = false;
                            break;
                        }

                    case (int)INPUT.BALLCANCEL:
                        {
                            InputKickCancel(n);
                            break;
                        }

                    case (int)INPUT.PLAYERSELL:
                        {
                            // With no player named, selection is skipped. If the other team has
                            // the ball, a marker is set instead via SetMarker with 10.
                            if (input.nPlayer != -1)
                            {
                                InputSellect(ref input, n);
                            }
                            if (m_nLastBallTouch != n && input.nPlayer == -1)
                            {
                                SetMarker(n, 10);
                            }
                            break;
                        }

                    case (int)INPUT.BALLFAKE:
                        {
                            // Both fakes cancel automatic dribbling even when they do nothing
                            // else, because the fake itself runs only for the team that touched
                            // the ball last.
                            m_team_[n].bDribbleAuto = false;
                            if (m_nLastBallTouch == n)
                            {
                                InputFake(n);
                            }
                            break;
                        }

                    case (int)INPUT.BALLDRIBBLEFAKE:
                        {
                            m_team_[n].bDribbleAuto = false;
                            if (m_nLastBallTouch == n)
                            {
                                InputDribbleFake(n);
                            }
                            break;
                        }

                    case (int)INPUT.BALLJUMP:
                        {
                            InputJump(n);
                            break;
                        }

                    case (int)INPUT.PLAYRUN:
                        {
                            InputRun(ref input, n);
                            break;
                        }
                }
            }
        }

        // Clearing the state here makes each command act on a single pass only.
        input.nState = (int)INPUT.NONE;
    }

    /// <summary>
    /// Starts or redirects a dribble toward (input.nX, input.nY). Any dash timing and the selected
    /// player's fake flags are cleared first. The method settles which player carries it out,
    /// switching the selection if needed, then sets that player's state from the ball's ownership
    /// and speed.
    /// </summary>
    private void InputDribble(ref INPUTDATA input, int n)
    {
        m_timeDribbleDashBegin = 0;
        m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYERSTATESUB.FAKE] = false;
        m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYERSTATESUB.DRIBBLEFAKE] = false;
        {
            int nPlayer;

            bool bKickerBall = false;
            // Outside battle mode, a team with a designated kicker in one of these restart or
            // transition modes hands the dribble to the kicker. The list matches the modes gated
            // in InputMain, plus the two ready modes.
            if (m_nMode != MODE.BATTLE)
            {
                if (m_team_[n].nKickerPlayer != -1)
                {
                    switch (m_nMode)
                    {
                        case MODE.FK:
                        case MODE.CORNER2:
                        case MODE.THROWIN:
                        case MODE.GOAL:
                        case MODE.HALFTIME_END:
                        case MODE.NEXT:
                        case MODE.NEXT_OT:
                        case MODE.TIMEOVER:
                        case MODE.KICKOFF_START:
                        case MODE.KICKOFF_END:
                        case MODE.HALFTIME:
                        case MODE.CORNER2_READY:
                        case MODE.FK_READY:
                        case MODE.OT:
                        case MODE.GOAL_END:
                        case MODE.OT_END:
                        case MODE.BATTLE_READY:
                        case MODE.THROWIN_READY:
                            {
                                bKickerBall = true;
                                break;
                            }
                    }
                }
            }

            // An explicit nPlayer wins; otherwise the kicker, when the mode calls for one, or else
            // the player GetNearAnglePlayer picks.
            if (input.nPlayer != -1)
            {
                nPlayer = input.nPlayer;
            }
            else
            {
                if (bKickerBall)
                {
                    nPlayer = m_team_[n].nKickerPlayer;
                }
                else
                {
                    nPlayer = GetNearAnglePlayer(ref input, n);
                }
            }
            // On a switch, the old player is set to STOP unless he is in DRIBBLE_ALL, PASS, SHOOT
            // or BREAK; the FEEL cases do the same as default.
            if (m_team_[n].nSel != nPlayer)
            {
                switch (m_player_[n, m_team_[n].nSel].nState)
                {
                    case (int)PLAYERSTATE.DRIBBLE_ALL:
                    case (int)PLAYERSTATE.PASS:
                    case (int)PLAYERSTATE.SHOOT:
                    case (int)PLAYERSTATE.BREAK:
                        {
                            break;
                        }
                    case (int)PLAYERSTATE.FEEL:
                    case (int)PLAYERSTATE.FEEL2:
                        {
                            m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.STOP;
                            break;
                        }
                    default:
                        {
                            m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.STOP;
                            break;
                        }
                }
                m_team_[n].nSel = nPlayer;
                m_team_[n].nNext = 0;
                // The angle is stored in 256 steps per full turn, angle * 256 / 2π, so a quarter
                // turn (π/2) gives 64. It is recomputed for the new player because the incoming
                // value was measured from the old one.
                input.nDribbleAngle = (int)(GetAngle(m_player_[n, m_team_[n].nSel].pos, new Vector2(input.nX, input.nY)) * 256f / (2f * Mathf.PI));
                // Speed is the distance divided by 2.51, truncated and clamped to 1..15. A
                // distance of 10 gives 3.98, so 3; a distance of 1 gives 0, raised to 1; a
                // distance of 50 gives 19, capped at 15.
                input.nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)m_player_[n, nPlayer].pos, new Vector2(input.nX, input.nY)) / 2.51f)));
                input.nVAngle = 0;
            }


            // The state is then set for the selected player. Kick-related states are left alone,
            // and FEEL states change to RUN. BREAK is kept only while his team has the ball.
            switch (m_player_[n, m_team_[n].nSel].nState)
            {
                case (int)PLAYERSTATE.DRIBBLE_ALL:
                case (int)PLAYERSTATE.PASS:
                case (int)PLAYERSTATE.SHOOT:
                    {
                        break;
                    }
                case (int)PLAYERSTATE.FEEL:
                case (int)PLAYERSTATE.FEEL2:
                    {
                        m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.RUN;
                        break;
                    }
                case (int)PLAYERSTATE.BREAK:
                    {
                        if (m_nLastBallTouch == n)
                        {
                            break;
                        }
                        goto default;
                    }

                default:
                    {
                        // He dribbles when he himself touched the ball last, or when the ball
                        // moves slower than a quarter of g_base.speedRun. Otherwise he runs, so he
                        // chases a moving ball before taking it.
                        if (m_nLastBallTouch == n && m_nLastBallTouchPlayer == nPlayer)
                        {
                            m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.DRIBBLE;
                        }
                        else
                        {
                            if (m_ball.speed < g_base.speedRun / 4)
                            {
                                m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.DRIBBLE;
                            }
                            else
                            {
                                m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.RUN;
                            }
                        }
                        break;
                    }
            }

        }
    }

    /// <summary>
    /// Makes input.nPlayer the selection, then resets the team's players who are not in
    /// DRIBBLE_ALL, PASS, SHOOT or BREAK. The selected one gets NEXTJUMP unless flagged CONTROLED,
    /// and every other reset player gets STAND.
    /// </summary>
    private void InputSellect(ref INPUTDATA input, int n)
    {
        m_team_[n].nSel = input.nPlayer;
        for (int i = 0; i < m_nPlayerCount2_[n]; i++)
        {
            switch (m_player_[n, i].nState)
            {
                case (int)PLAYERSTATE.DRIBBLE_ALL:
                case (int)PLAYERSTATE.PASS:
                case (int)PLAYERSTATE.SHOOT:
                case (int)PLAYERSTATE.BREAK:
                    {
                        break;
                    }
                default:
                    {
                        if (i == m_team_[n].nSel && !m_player_[n, i].bStateSub_[(int)PLAYERSTATESUB.CONTROLED])
                        {
                            // Before the selected player takes NEXTJUMP, every SHOOT_WAIT teammate
                            // is set back to STAND, including those in kick states that the outer
                            // loop skips.
                            for (int j = 0; j < m_nPlayerCount2_[n]; j++)
                            {
                                if (m_player_[n, j].nState == (int)PLAYERSTATE.SHOOT_WAIT)
                                {
                                    m_player_[n, j].nState = (int)PLAYERSTATE.STAND;
                                }
                            }
                            m_player_[n, i].nState = (int)PLAYERSTATE.NEXTJUMP;
                        }
                        else
                        {
                            m_player_[n, i].nState = (int)PLAYERSTATE.STAND;
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// The selected player jumps, when he stands on the ground.
    /// </summary>
    private void InputJump(int n)
    {
        // A height at or below half the player's param.height counts as on the ground. A press
        // while higher up is dropped, not queued.
        if (m_player_[n, m_team_[n].nSel].pos.z <= m_player_[n, m_team_[n].nSel].param.height / 2)
        {
            m_player_[n, m_team_[n].nSel].jump = m_player_[n, m_team_[n].nSel].param.jump1;
        }
    }

    /// <summary>
    /// input.nPlayer is used directly as an index, so it must name a valid player of team n; -1 is
    /// not handled here.
    /// </summary>
    private void InputRun(ref INPUTDATA input, int n)
    {
        int nPlayer = input.nPlayer;
        switch (m_player_[n, nPlayer].nState)
        {
            case (int)PLAYERSTATE.DRIBBLE_ALL:
            case (int)PLAYERSTATE.PASS:
            case (int)PLAYERSTATE.SHOOT:
                {
                    break;
                }
            default:
                {
                    // With the ball, the runner switches to RUNBALL. Without it he stands and
                    // marks the opponent nearest (nX, nY). Passing 9999 makes GetNearPlayer always
                    // return an index, never -1.
                    if (m_nLastBallTouch == n)
                    {
                        m_player_[n, nPlayer].nState = (int)PLAYERSTATE.RUNBALL;
                    }
                    else
                    {
                        m_player_[n, nPlayer].nMarker = GetNearPlayer(ref m_team_[Inv(n)], ref m_player_, new Vector2(input.nX, input.nY), 9999);
                        m_player_[n, nPlayer].nState = (int)PLAYERSTATE.STAND;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Starts a kick for the selected player. The fake flags are cleared; from FEEL he goes to
    /// FEEL_SHOOT, and from any state other than DRIBBLE_ALL, PASS, SHOOT or BREAK he goes to GET.
    /// </summary>
    private void InputKick(ref INPUTDATA input, int n)
    {
        m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYERSTATESUB.FAKE] = false;
        m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYERSTATESUB.DRIBBLEFAKE] = false;
        switch (m_player_[n, m_team_[n].nSel].nState)
        {
            case (int)PLAYERSTATE.DRIBBLE_ALL:
            case (int)PLAYERSTATE.PASS:
            case (int)PLAYERSTATE.SHOOT:
            case (int)PLAYERSTATE.BREAK:
                {
                    break;
                }
            case (int)PLAYERSTATE.FEEL:
                {
                    m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.FEEL_SHOOT;

                    // For team 0 the kick-point start time is recorded. The second cursor plane is
                    // placed at the cursor, whose y becomes world z at height 0.5, turned like the
                    // cursor arrow.
                    if (n == 0)
                    {
                        m_timeKickPointBegin = m_time;
                        m_planeCursorPoint2.transform.position = new Vector3(m_posCursor.x, 0.5f, m_posCursor.y);
                        m_planeCursorPoint2.transform.rotation = m_planeCursorArrow.transform.rotation;
                    }
                    break;
                }
            default:
                {
                    m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.GET;

                    if (n == 0)
                    {
                        m_timeKickPointBegin = m_time;
                        m_planeCursorPoint2.transform.position = new Vector3(m_posCursor.x, 0.5f, m_posCursor.y);
                        m_planeCursorPoint2.transform.rotation = m_planeCursorArrow.transform.rotation;
                    }

                    break;
                }
        }
    }

    private void InputKickCancel(int n)
    {
        // A cancel acts only in GET5 or PASS and turns that state into CANCEL. Team 0's kick-point
        // timer, second cursor plane and kicking flag are reset with it.
        if (m_player_[n, m_team_[n].nSel].nState == (int)PLAYERSTATE.GET5 || m_player_[n, m_team_[n].nSel].nState == (int)PLAYERSTATE.PASS)
        {
            if (n == 0)
            {
                m_timeKickPointBegin = 0;
                m_planeCursorPoint2.renderer.enabled = false;
            }

            if (n == 0)
            {
                m_bKicking = false;
            }
            m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.CANCEL;
        }
    }

    /// <summary>
    /// Marks a kick fake and clears team 0's kick-point visuals. The FAKE flag is set even when the
    /// state stays, as it does in DRIBBLE_ALL or SHOOT; any other state becomes GET.
    /// </summary>
    private void InputFake(int n)
    {
        if (n == 0)
        {
            m_timeKickPointBegin = 0;
            m_planeCursorPoint2.renderer.enabled = false;
        }

        m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYERSTATESUB.FAKE] = true;
        switch (m_player_[n, m_team_[n].nSel].nState)
        {
            case (int)PLAYERSTATE.DRIBBLE_ALL:
            case (int)PLAYERSTATE.SHOOT:
                {
                    break;
                }

            default:
                {
                    m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.GET;
                    break;
                }
        }

    }

    /// <summary>
    /// Clears the dash timer, sets FAKE and clears DRIBBLEFAKE, then puts the selected player into
    /// DRIBBLE unless he is in DRIBBLE_ALL, PASS or BREAK.
    /// </summary>
    private void InputDribbleFake(int n)
    {
        m_timeDribbleDashBegin = 0;

        m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYERSTATESUB.FAKE] = true;
        m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYERSTATESUB.DRIBBLEFAKE] = false;
        switch (m_player_[n, m_team_[n].nSel].nState)
        {
            case (int)PLAYERSTATE.DRIBBLE_ALL:
            case (int)PLAYERSTATE.PASS:
            case (int)PLAYERSTATE.BREAK:
                {
                    break;
                }

            default:
                {
                    m_player_[n, m_team_[n].nSel].nState = (int)PLAYERSTATE.DRIBBLE;
                    break;
                }
        }
    }

    /// <summary>
    /// Returns the player of team nearest point, strictly closer than fLength. When team touched
    /// the ball last, its kicker is skipped. Ties go to the lower index because the comparison is
    /// strict.
    /// </summary>
    private int GetNearPlayer(ref TEAM team, ref PLAYER[,] player_, Vector2 point, float fLength)
    {
        int nPlayer;
        float f;

        float f2 = fLength;
        // 9999 is a special value: the result starts at 0 instead of -1, so a player index is
        // always returned, even when every candidate is skipped. Any other fLength returns -1 when
        // nobody is closer.
        if (fLength == 9999f)
        {
            nPlayer = 0;
        }
        else
        {
            nPlayer = -1;
        }
        for (int i = 0; i < m_nPlayerCount2_[team.n]; i++)
        {
            if (team.nKickerPlayer == i && m_nLastBallTouch == team.n)
            {
                continue;
            }
            f = GetLength(point, (Vector2)player_[team.n, i].pos);
            if (f < f2)
            {
                nPlayer = i;
                f2 = f;
            }
        }


        return nPlayer;
    }

    /// <summary>
    /// Like GetNearPlayer, but players flagged CONTROLED are also skipped, and -1 comes back when
    /// nobody qualifies, whatever fLength is.
    /// </summary>
    private int GetNearPlayer2(ref TEAM team, ref PLAYER[,] player_, Vector2 point, float fLength)
    {
        int nPlayer;
        float f;

        float f2 = fLength;
        nPlayer = -1;
        for (int i = 0; i < m_nPlayerCount2_[team.n]; i++)
        {
            if (m_player_[team.n, i].bStateSub_[(int)PLAYERSTATESUB.CONTROLED])
            {
                continue;
            }
            if (team.nKickerPlayer == i && m_nLastBallTouch == team.n)
            {
                continue;
            }
            f = GetLength(point, (Vector2)player_[team.n, i].pos);
            if (f < f2)
            {
                nPlayer = i;
                f2 = f;
            }
        }


        return nPlayer;
    }

    /// <summary>
    /// Works on a separate table of positions instead of the player records, with no kicker or
    /// control exclusions. It returns -1 when no position lies closer than fLength.
    /// </summary>
    private int GetNearPlayer(int n, ref Vector2[,] posPlayer_, Vector2 point, float fLength)
    {
        int i, nPlayer;
        float f;

        float f2 = fLength;
        nPlayer = -1;
        for (i = 0; i < m_nPlayerCount2_[n]; i++)
        {
            f = GetLength(point, posPlayer_[n, i]);
            if (f < f2)
            {
                nPlayer = i;
                f2 = f;
            }
        }


        return nPlayer;
    }

    /// <summary>
    /// Returns the nearest team member within fLength of pos that lies on the side toward
    /// GetGoalPos(team.n). A player exactly at pos is skipped, as is the kicker while the team has
    /// the ball.
    /// </summary>
    private int GetNearDefensePlayer(ref TEAM team, ref PLAYER[,] player_, Vector2 pos, float fLength)
    {
        int nPlayer;
        float f, f3;

        float angleGoal = GetAngle(pos, GetGoalPos(team.n));
        f3 = fLength;
        nPlayer = -1;
        {
            float f2;
            for (int i = 0; i < m_nPlayerCount2_[team.n]; i++)
            {
                if (team.nKickerPlayer == i && m_nLastBallTouch == team.n)
                {
                    continue;
                }
                if (pos == (Vector2)player_[team.n, i].pos)
                {
                    continue;
                }
                f2 = GetAngle(pos, player_[team.n, i].pos);
                // 2.09439516 is 2π/3, so players more than 120 degrees away from the direction of
                // the goal, seen from pos, are left out.
                if (Mathf.Abs(GetCalcAngle(angleGoal - f2)) > 2.09439516f)
                {
                    continue;
                }
                f = GetLength(pos, (Vector2)player_[team.n, i].pos);
                if (f < f3)
                {
                    nPlayer = i;
                    f3 = f;
                }
            }
        }

        return nPlayer;
    }

    /// <summary>
    /// Picks a target from posZone that keeps clear of posCenter, for a player at posPlayer, with
    /// length as the distance to hold. f is the player-to-zone distance, f2 the centre-to-player
    /// distance, f3 the direction from the centre to the player and f4 the direction from the
    /// player to the zone.
    /// </summary>
    private Vector2 GetFarPos(Vector2 posCenter, Vector2 posPlayer, Vector2 posZone, float length)
    {
        Vector2 pos;
        float f = GetLength(posPlayer, posZone);
        float f2 = GetLength(posCenter, posPlayer);
        float f3 = GetAngle(posCenter, posPlayer);
        float f4 = GetAngle(posPlayer, posZone);
        // 2.7488937 is 7π/8. When the zone lies almost straight back toward the centre and nearer
        // the player than the centre is, the target becomes the point length from the centre
        // toward the zone. For example, with centre (0,0), player (10,0), zone (3,0) and length 5,
        // f is 7 and f2 is 10, so the result is (5,0).
        if (Mathf.Abs(GetCalcAngle(f3 - f4)) > 2.7488937f && f < f2)
        {
            pos = posCenter + GetUnitVector(GetAngle(posCenter, posZone)) * length;
        }
        else if (GetCalcAngle(f3 - f4) > Mathf.PI / 2)
        {
            // When the zone is more than a quarter turn off to either side, the player is sent
            // length away along a direction turned from f3. The turn grows with f2 / length, in
            // the opposite sense for each side.
            pos = posPlayer + GetUnitVector(f3 - Mathf.PI / 2 * f2 / length) * length;
        }
        else if (GetCalcAngle(f3 - f4) < -Mathf.PI / 2)
        {
            pos = posPlayer + GetUnitVector(f3 + Mathf.PI / 2 * f2 / length) * length;
        }
        else if (GetLength(posCenter, posZone) < length)
        {
            pos = posCenter + GetUnitVector(GetAngle(posCenter, posZone)) * length;
        }
        else
        {
            pos = posZone;
        }

        return pos;
    }

    /// <summary>
    /// Casts a segment 100 long from posCenter toward posZone. It is tested against the left side,
    /// the right side and then the top edge y = lengthY of a box lengthX either side of the centre,
    /// and the first crossing found is used. With no crossing, posZone is returned unchanged.
    /// </summary>
    private Vector2 GetFarPos2(Vector2 posCenter, Vector2 posPlayer, Vector2 posZone, float lengthX, float lengthY)
    {
        Vector2 posCross1, posCross2;
        Vector2 v = GetUnitVector(GetAngle(posCenter, posZone));
        if (GetCrossPoint(out posCross1, posCenter + new Vector2(-lengthX, 0), posCenter + new Vector2(-lengthX, lengthY), posCenter, posCenter + v * 100))
        { posCross2 = posCross1; }
        else if (GetCrossPoint(out posCross1, posCenter + new Vector2(+lengthX, 0), posCenter + new Vector2(+lengthX, lengthY), posCenter, posCenter + v * 100))
        { posCross2 = posCross1; }
        else if (GetCrossPoint(out posCross1, posCenter + new Vector2(-lengthX, lengthY), posCenter + new Vector2(lengthX, lengthY), posCenter, posCenter + v * 100))
        { posCross2 = posCross1; }
        else { return posZone; }

        {
            // The result lies beyond the crossing along the same direction, by the player's
            // distance from that crossing.
            float f = GetLength(posPlayer, posCross2);

            return posCross2 + v * f;
        }
    }

    /// <summary>
    /// All zone positions come from the rondo layout, whatever the team or player.
    /// </summary>
    private Vector2 GetZonePos(ref TEAM team, ref PLAYER player, int n, int i)
    {
        return GetZoneRondoPos(ref team, ref player, n, i);
    }

    /// <summary>
    /// True once every player taking part stands within a metre of his zone position.
    /// </summary>
    private bool IsZonePos()
    {
        for (int n = 0; n < 2; n++)
        {
            for (int i = 0; i < m_nPlayerCount2_[n]; i++)
            {
                // The check stops at the first player more than 1 from his zone and covers both
                // teams, 0 and 1.
                if (GetLength((Vector2)m_player_[n, i].pos, GetZonePos(ref m_team_[n], ref m_player_[n, i], n, i)) > 1f)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The player to answer a dribble toward (nX, nY): the one nearest the ball among those who
    /// stand behind it, within 120 degrees of the way back from that point, so that he carries it
    /// on without turning round. With nobody there, the nearest player.
    /// </summary>
    private int GetNearAnglePlayer(ref INPUTDATA input, int n)
    {
        Vector2 posBall = m_ball.pos;
        // angleBack points from the target through the ball, so it points away from the target.
        // For example, with target (20,0) and ball (10,0), a player at (5,0) lies along it and is
        // kept. A player at (15,0) lies between ball and target and is skipped, unless he is
        // within 1 of the ball.
        float angleBack = GetAngle(new Vector2(input.nX, input.nY), posBall);
        // This fallback uses the 9999 value, so it is always a valid index, and it skips the
        // kicker while the team has the ball. The loop below does not skip the kicker and replaces
        // the fallback whenever any player passes the angle test.
        int nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, posBall, 9999);
        float f, f2 = 9999f;
        for (int i = 0; i < m_nPlayerCount2_[n]; i++)
        {
            f = GetLength(posBall, (Vector2)m_player_[n, i].pos);
            // A player at the ball stands behind it whichever way it goes.
            if (f > 1f && Mathf.Abs(GetCalcAngle(angleBack - GetAngle(posBall, m_player_[n, i].pos))) > 2.09439516f)
            {
                continue;
            }
            if (f < f2)
            {
                nPlayer = i;
                f2 = f;
            }
        }
        return nPlayer;
    }
}
