/*
 * Computer-player decision helpers that score candidate actions: receiving runs, shots and passes
 * from a set kick, meeting a kicked ball, and forward runs. Most follow a Begin / per-candidate /
 * End pattern that shares the aiState record. Candidate methods compare their score with
 * aiState.fSuccess and, when they win, overwrite fSuccess, nPlayer, nVAngle and pos. The End
 * methods turn the stored winner into an INPUTDATA and return 0, or return -1 when nothing
 * qualified. The kicked-ball path keeps the lowest value instead of the highest, so its Begin
 * seeds fSuccess high rather than low.
 */
using UnityEngine;

public partial class Play : MonoBehaviour {

    /// <summary>
    /// Tries 16 directions around aiState.posKick, 22.5 degrees apart, for a dribble of length 6 +
    /// 3r. For example, r = 1 tests a length of 9 and stores a target 10 out. Opponent clearance,
    /// shot pressure near goal and forward progress are scored together through GetDribbleSuccess.
    /// The best direction is kept in aiState for GetAiValueReceiveEnd.
    /// </summary>
    void GetAiValueReceive(int n, int r)
    {
        Vector2 pos, vec, vec2, vecTemp, pos1, pos2;
        float angle, angle1, angle2, angleTemp, lengthMove, speed, score, interceptSpeed;
        int index, i;

        for (index = 0; index < 16; index++)
        {
            pos = aiState.posKick;

            // vec is the tested reach and vec2 is one unit longer. The edge check uses vec, but
            // the stored target is pos + vec2.
            vec = GetUnitVector(index * Mathf.PI / 8) * (7 + r * 3 - 1);
            vec2 = GetUnitVector(index * Mathf.PI / 8) * (7 + r * 3);

            // A direction is scored only if the ray from the kick spot crosses none of the four
            // lines set 0.5 inside the pitch edges. Any direction that would leave the field is
            // skipped.
            if (!GetCrossPoint(out pos1, pos, pos + vec
                , new Vector2(-PitchDimensions.width / 2 + 0.5f, -PitchDimensions.height / 2 + 0.5f)
                , new Vector2(-PitchDimensions.width / 2 + 0.5f, PitchDimensions.height / 2 - 0.5f))
             && !GetCrossPoint(out pos1, pos, pos + vec
                , new Vector2(PitchDimensions.width / 2 - 0.5f, -PitchDimensions.height / 2 + 0.5f)
                , new Vector2(PitchDimensions.width / 2 - 0.5f, PitchDimensions.height / 2 - 0.5f))
             && !GetCrossPoint(out pos1, pos, pos + vec
                , new Vector2(-PitchDimensions.width / 2 + 0.5f, -PitchDimensions.height / 2 + 0.5f)
                , new Vector2(PitchDimensions.width / 2 - 0.5f, -PitchDimensions.height / 2 + 0.5f))
             && !GetCrossPoint(out pos1, pos, pos + vec
                , new Vector2(-PitchDimensions.width / 2 + 0.5f, PitchDimensions.height / 2 - 0.5f)
                , new Vector2(PitchDimensions.width / 2 - 0.5f, PitchDimensions.height / 2 - 0.5f)))
            {
                // Roll speed is (6 + 3r) / 2.51 truncated and clamped to 1..15. For r = 0 that is
                // 6 / 2.51 = 2.39, so 2. For r = 2 it is 12 / 2.51 = 4.78, so 4. If the ball is
                // already kicked, the value is raised to at least 2.
                int speedRoll = Max(1, Min(15, (int)((7 + r * 3 - 1) / 2.51f)));
                if (m_ball.nKick != 0)
                {
                    speedRoll = Max(2, speedRoll);
                }
                speed = GetDribbleSpeed(speedRoll, ref aiState.player);

                angle = index * Mathf.PI / 8;
                vecTemp = GetUnitVector(angle);

                // The distance the ball covers over time index 1501 at this speed. It fixes the
                // dribble end point used for every opponent check below.
                lengthMove = GetLengthBallMove(1501, speed, 0f);

                // Both start at 9999 so the first opponent's value replaces them through Min. With
                // no opponents they stay at 9999.
                angle1 = 9999f;
                angle2 = 9999f;
                for (i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
                {
                    // The opponent's path runs from his current position to his stored position
                    // plus his move times 401. If the dribble segment crosses that path, his
                    // clearance is 0. Otherwise it is the distance from the dribble end point to
                    // the path.
                    if (GetCrossPoint(out pos1, pos, pos + vecTemp * lengthMove
                        , m_player_[(n + 1) % 2, i].pos, aiState.posPlayer_[(n + 1) % 2, i] + m_player_[(n + 1) % 2, i].move * 401f))
                    {
                        angleTemp = 0f;
                    }
                    else
                    {
                        angleTemp = GetLength(out pos2, pos + vecTemp * lengthMove, m_player_[(n + 1) % 2, i].pos, aiState.posPlayer_[(n + 1) % 2, i] + m_player_[(n + 1) % 2, i].move * 401f, true);
                    }

                    // An opponent lying within 60 degrees of the dribble direction counts double,
                    // so his clearance is taken less seriously than one behind.
                    if (Mathf.Abs(GetCalcAngle(GetAngle(pos, aiState.posPlayer_[(n + 1) % 2, i]) - GetAngle(vecTemp))) < Mathf.PI / 3f)
                    {
                        angleTemp *= 2f;
                    }

                    // The smallest clearance over all opponents, divided by 1501 to put it per
                    // time unit.
                    angle2 = Min(angle2, angleTemp / 1501f);

                    // The condition does not depend on the opponent. Either angle1 becomes the
                    // minimum shot-interception speed over all opponents, or it is 0. The first
                    // case needs the end point heading within 90 degrees of the goal, r > 0, and
                    // the point in the opposing defending third.
                    if (Mathf.Abs(GetCalcAngle(angle - GetAngle(pos + vecTemp * lengthMove, GetGoalPos(Inv(n))))) < Mathf.PI / 2f && r > 0 && IsDefendingThird(Inv(n), (pos + vecTemp * lengthMove)))
                    {
                        interceptSpeed = GetInterceptSpeed(aiState.posPlayer_[(n + 1) % 2, i], (pos + vecTemp * lengthMove), GetGoalPos((n + 1) % 2), aiState.player.param.speedShot, 0);
                        angle1 = Min(angle1, interceptSpeed);
                    }
                    else
                    {
                        angle1 = 0f;
                    }
                }

                // Projects the end point onto the line from the kick spot to the goal. angleTemp
                // is then how far along that line the dribble gets.
                GetLength(out pos1, pos + vecTemp * lengthMove, pos, GetGoalPos((n + 1) % 2), true);
                angleTemp = GetLength(pos, pos1);
                // The offside flag is true when the target lies beyond the opposing offside line
                // but more than 10 short of the far end of the pitch.
                score = GetDribbleSuccess(angle2, angle1, angleTemp, (pos + vec2).y > m_team_[Inv(n)].fOffsideLine && (pos + vec2).y < PitchDimensions.height / 2 - 10f, g_base.speedRun2);
                if (aiState.fSuccess < score)
                {
                    aiState.fSuccess = score;
                    // The receiver is always the currently selected player. nVAngle 0 marks a
                    // ground move.
                    aiState.nPlayer = m_team_[n].nSel;
                    aiState.nVAngle = 0;
                    aiState.pos = pos + vec2;
                }
            }
        }
    }

    int GetAiValueReceiveEnd(ref INPUTDATA input, int n)
    {
        // Only a positive score counts as a choice. With fSuccess still at its starting value,
        // nothing is written and -1 is returned.
        if (aiState.fSuccess > 0f)
        {
            Vector2 pos = aiState.pos;
            input.nX = (int)pos.x;
            input.nY = (int)pos.y;
            input.nState = (int)STATE_INPUT.RECEIVE;
            // The radian angle is scaled by 40.743664, so a full turn of 2π maps to about 256
            // input units. The same scale is used for every nDribbleAngle here.
            input.nDribbleAngle = (int)(GetAngle(aiState.posKick, pos) * 40.743664f);
            input.nVAngle = (int)VANGLE.LOW;
            // Speed is the distance from the player to the target divided by 2.5, clamped to
            // 1..15. For example, a distance of 20 gives 8.
            input.nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)aiState.player.pos, pos) / 2.5f)));
            // nDummyNone as the player leaves the receiver to the input side, and the automatic
            // catch and dribble flags are cleared so they do not override the run.
            input.nPlayer = Define.nDummyNone;
            m_team_[n].nCatchAuto = Define.nDummyNone;
            m_team_[n].bDribbleAuto = false;

            m_team_[n].nComPlay = 1;
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Seeds the set-kick search with a possible shot before passes are scored by
    /// GetAiValueReserve. It acts only when aiState.nPlayer is nDummyNone, and on a win it leaves
    /// nPlayer at nDummyNone to mark the choice as a shot.
    /// </summary>
    void GetAiValueReserveBegin(int n)
    {
        // Kicks from a spot with negative y are never shot.
        if (aiState.posKick.y < 0)
        {
            return;
        }

        // Only modes 0, 15, 16, 17 and 18 allow a shot.
        if (m_nMode != 15 && m_nMode != 16 && m_nMode != 17 && m_nMode != 18 && m_nMode != 0)
        {
            return;
        }

        Vector2 posGoal, pos;
        float angle, angle2, angle3, angle4, angle5, speed;

        // When the touch vector points back by more than 0.25 in y, shot speed drops to 75
        // percent.
        if (aiState.vecTouch.y > -0.25f)
        {
            speed = aiState.player.param.speedShot;
        }
        else
        {
            speed = aiState.player.param.speedShot * 0.75f;
        }

        posGoal = GetGoalPos((n + 1) % 2);
        // angle2 is the direction from the kicker to the ball, the line of his run-up. It is used
        // to limit how far the shot may turn.
        angle2 = GetAngle(aiState.player.pos, aiState.posKick);

        switch (aiState.nPlayer)
        {
            case Define.nDummyNone:
                {
                    float score;
                    int index;

                    {
                        for (index = 0; index < 5; index++)
                        {
                            // Random.Range with int bounds excludes the top value, so index2 is
                            // 0..8. The aim offset is then -3.5..3.5 across the goal in steps of
                            // 0.875. Five random aims are tried per call.
                            int index2 = UnityEngine.Random.Range(0, 9);
                            pos = new Vector2((index2 - 4) * 0.875f, 0);
                            angle = GetAngle(aiState.posKick, posGoal + pos);
                            // An aim is scored if it turns less than 120 degrees from the run-up,
                            // or if the kick spot lies in the shooting area.
                            if (Mathf.Abs(GetCalcAngle(angle - angle2)) < Mathf.PI / 1.5f || IsShotedArea(Inv(n), aiState.posKick, 0.0f))
                            {
                                float angle1, angleTemp;
                                int i;

                                angle1 = 9999f;
                                for (i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
                                {
                                    angleTemp = GetInterceptSpeed(aiState.posPlayer_[(n + 1) % 2, i], aiState.posKick, posGoal + pos, speed, 0);

                                    // Outfield interception speeds are halved and the goalkeeper's
                                    // is not. A field player must therefore be twice as slow to
                                    // rate as the same threat.
                                    if (i != m_nPlayerGk_[Inv(n)])
                                    {
                                        angleTemp /= 2f;
                                    }

                                    angle1 = Min(angle1, angleTemp);
                                }

                                // The multiplier rewards closeness: 4 inside the shooting area, 3
                                // within 22.5 of the goal, and 2 otherwise.
                                if (IsShotedArea((n + 1) % 2, aiState.posKick, 0.0f))
                                {
                                    angle4 = 4f;
                                }
                                else if (GetLength(posGoal, aiState.posKick) < 22.5f)
                                {
                                    angle4 = 3f;
                                }
                                else
                                {
                                    angle4 = 2f;
                                }

                                score = GetShotSuccess(angle1 * angle4, g_base.speedRun2);
                                if (aiState.fSuccess < score)
                                {
                                    aiState.fSuccess = score;

                                    aiState.nPlayer = Define.nDummyNone;

                                    angle3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, posGoal + pos)));
                                    aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, posGoal + pos), false, true, angle3);

                                    angle = GetAngle(aiState.posKick, posGoal + pos);
                                    angle5 = GetLength(aiState.posKick, posGoal + pos);
                                    // The stored target lies 5 units beyond the aim point on the
                                    // same line, so the shot is struck through the goal mouth.
                                    aiState.pos = aiState.posKick + GetUnitVector(angle) * (angle5 + 5);
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Scores passes to the teammate already in aiState.nPlayer, so the caller must set it first.
    /// Nothing happens when it is nDummyNone, including after GetAiValueReserveBegin chose a shot.
    /// Sixteen directions around the receiver are tried at a reach scaled by q: (q + 1) / 3 of the
    /// full reach.
    /// </summary>
    void GetAiValueReserve(int n, int q)
    {
        Vector2 pos, pos2, vec;
        float angle, angle2, angle3, angle5, angle6, distance, angleTemp, timeTemp, speed;

        // The opposing offside line as the AI sees it. A pass target beyond it sets the offside
        // flag passed to GetPassSuccess.
        float offsideLine = GetOffsideLineAi(Inv(n));

        int nPlayer = aiState.nPlayer;

        if (nPlayer != Define.nDummyNone)
        {
            pos = aiState.posPlayer_[n, nPlayer];
            // Full reach is 0.751 of run speed times the ball's travel time to the receiver, which
            // is roughly how far he can run while the ball arrives.
            distance = g_base.speedRun * 0.751f * GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[n, nPlayer]), 0f, 0f);


            int index, i;
            // A roll speed from the kick distance divided by 2.5, capped at 15. It feeds the ball
            // travel times used for opponent prediction.
            int speedRoll = (int)Min(15f, GetLength(aiState.posKick, pos) / 2.5f);
            speed = GetKickSpeed(speedRoll, 0f, n);

            angle5 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, pos)));
            // The lob height for a pass to the receiver's current spot. It is reused by the lob
            // branch below.
            int vAngle = GetVAngle(GetLength(aiState.posKick, pos), true, false, angle5);

            for (index = 0; index < 16; index++)
            {
                angle = distance;
                // If the receiver moves faster than a quarter of run speed and the direction
                // points more than 90 degrees away from his motion, the reach is cut by speedRun ×
                // 250. Turning back costs reach.
                if (g_base.speedRun / 4F < GetLength(m_player_[n, nPlayer].move)
                 && Mathf.Abs(GetCalcAngle(index * Mathf.PI / 8 - GetAngle(m_player_[n, nPlayer].move))) > Mathf.PI / 2)
                {
                    angle -= g_base.speedRun * 250f;
                }

                vec = GetUnitVector(index * Mathf.PI / 8) * angle * (q + 1) / 3f;
                if (IsFieldArea(pos + vec))
                {
                    float angle1, angleTemp2;

                    angle1 = GetAngle(aiState.player.pos, aiState.posKick);
                    angle2 = GetAngle(aiState.posKick, pos + vec);
                    angle3 = GetAngle(aiState.posKick, GetGoalPos((n + 1) % 2));

                    // Short passes are those under 25 × height / 104, which is 25 on a 104-long
                    // pitch. They need to turn less than 90 degrees from the run-up, unless play
                    // has stalled.
                    if (GetLength(aiState.posKick, pos + vec) < 25f * PitchDimensions.height / 104F)
                    {
                        // Stalled means open play (mode 0) with the dribble timer above 6000, or a
                        // restart more than 4000 ago. Either lets any direction through.
                        if (Mathf.Abs(GetCalcAngle(angle2 - angle1)) < Mathf.PI / 2 || ((m_nMode == 0 && m_timeComPlayDribble > 6000 || m_nMode != 0 && m_timeRestart + 4000 < m_time)))
                        {
                            angle5 = 9999.999f;
                            angle6 = 9999.999f;
                            for (i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
                            {
                                // Each opponent is moved along his motion for the ball's travel
                                // time to him, capped at 250, before the interception is computed.
                                timeTemp = Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, i]), speed, 0f));

                                angleTemp = GetInterceptSpeed(out pos2, (aiState.posPlayer_[(n + 1) % 2, i] + m_player_[(n + 1) % 2, i].move * (float)timeTemp), aiState.posKick, (pos + vec), 0f, 0);
                                // If the receiver is closer than the opponent to the interception
                                // point, the opponent's speed is floored at run speed. An opponent
                                // who arrives second is rated harmless.
                                if (GetLength(pos, pos2) < GetLength(aiState.posPlayer_[(n + 1) % 2, i], pos2))
                                {
                                    angleTemp = Max(angleTemp, g_base.speedRun);
                                }

                                angle5 = Min(angle5, angleTemp);

                                // angle6 tracks the slowest threat to a shot from the target
                                // point. The goalkeeper is left out.
                                if (i != m_nPlayerGk_[Inv(n)])
                                {
                                    angle6 = Min(angle6, GetInterceptSpeed(aiState.posPlayer_[(n + 1) % 2, i], (pos + vec), GetGoalPos((n + 1) % 2), aiState.player.param.speedShot, 0));
                                }
                            }

                            angleTemp2 = GetPassSuccess(angle5, angle6, angle2, angle3, (offsideLine < (pos + vec).y), aiState.posKick, pos, vec, GetGoalPos((n + 1) % 2), (n + 1) % 2, ref aiState.posPlayer_, g_base.speedRun2, false);
                            if (aiState.fSuccess < angleTemp2)
                            {
                                aiState.fSuccess = angleTemp2;
                                aiState.nPlayer = nPlayer;

                                angle5 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, (pos + vec))));
                                aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, (pos + vec)), false, false, angle5);
                                aiState.pos = pos + vec;
                            }
                            // A short target is finished here. The long-pass test below could not
                            // pass for the same length anyway.
                            continue;
                        }
                    }

                    if (GetLength(aiState.posKick, pos + vec) >= 25f * PitchDimensions.height / 104F)
                    {
                        // Long passes must point within 60 degrees of the goal direction and
                        // within 120 degrees of the run-up, unless play has stalled.
                        if ((Mathf.Abs(GetCalcAngle(angle2 - angle3)) < Mathf.PI / 3 && Mathf.Abs(GetCalcAngle(angle2 - angle1)) < Mathf.PI / 1.5f) || ((m_nMode == 0 && m_timeComPlayDribble > 6000 || m_nMode != 0 && m_timeRestart + 4000 < m_time)))
                        {
                            angle5 = 9999.999f;
                            angle6 = 9999.999f;
                            for (i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
                            {
                                timeTemp = Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, i]), speed, 0f));

                                angleTemp = GetInterceptSpeed(out pos2, (aiState.posPlayer_[(n + 1) % 2, i] + m_player_[(n + 1) % 2, i].move * (float)timeTemp), aiState.posKick, (pos + vec), 0f, 0);
                                if (GetLength(pos, pos2) < GetLength(aiState.posPlayer_[(n + 1) % 2, i], pos2))
                                {
                                    angleTemp = Max(angleTemp, g_base.speedRun);
                                }

                                angle5 = Min(angle5, angleTemp);

                                if (i != m_nPlayerGk_[Inv(n)])
                                {
                                    angle6 = Min(angle6, GetInterceptSpeed(aiState.posPlayer_[(n + 1) % 2, i], (pos + vec), GetGoalPos((n + 1) % 2), aiState.player.param.speedShot, 0));
                                }
                            }

                            angleTemp2 = GetPassSuccess(angle5, angle6, angle2, angle3, (offsideLine < (pos + vec).y), aiState.posKick, pos, vec, GetGoalPos((n + 1) % 2), (n + 1) % 2, ref aiState.posPlayer_, g_base.speedRun2, false);
                            if (aiState.fSuccess < angleTemp2)
                            {
                                aiState.fSuccess = angleTemp2;
                                aiState.nPlayer = nPlayer;

                                angle5 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, (pos + vec))));
                                aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, (pos + vec)), false, false, angle5);
                                aiState.pos = pos + vec;
                            }
                            else if (aiState.vecTouch.y > -0.25f)
                            {
                                angle5 = 9999.999f;
                                angle6 = 9999.999f;
                                for (i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
                                {
                                    angleTemp = GetInterceptSpeed(out pos2, aiState.posPlayer_[(n + 1) % 2, i], aiState.posKick, (pos + vec), 0f, vAngle);
                                    if (GetLength(pos, pos2) < GetLength(aiState.posPlayer_[(n + 1) % 2, i], pos2))
                                    {
                                        angleTemp = Max(angleTemp, g_base.speedRun);
                                    }

                                    angle5 = Min(angle5, angleTemp);

                                    if (i != m_nPlayerGk_[Inv(n)])
                                    {
                                        angle6 = Min(angle6, GetInterceptSpeed(aiState.posPlayer_[(n + 1) % 2, i], (pos + vec), GetGoalPos((n + 1) % 2), aiState.player.param.speedShot, 0));
                                    }
                                }

                                angleTemp2 = GetPassSuccess(angle5, angle6, angle2, angle3, (offsideLine < (pos + vec).y), aiState.posKick, pos, vec, GetGoalPos((n + 1) % 2), (n + 1) % 2, ref aiState.posPlayer_, g_base.speedRun2, true);
                                if (aiState.fSuccess < angleTemp2)
                                {
                                    aiState.fSuccess = angleTemp2;
                                    aiState.nPlayer = nPlayer;

                                    angle5 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, (pos + vec))));
                                    // The lob is stored with its high-kick VAngle. Ground passes
                                    // above pass false here.
                                    aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, (pos + vec)), true, false, angle5);
                                    aiState.pos = pos + vec;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    int GetAiValueReserveEnd(ref INPUTDATA input, int n)
    {
        // Turns the stored pass or shot into a PASS input. It returns -1 when no candidate scored
        // above 0.
        if (aiState.fSuccess > 0f)
        {
            Vector2 pos;
            float angle, distance;
            int index;

            pos = aiState.pos;

            angle = GetAngle(aiState.posKick, pos);
            // The aim gets a random twist of -3..3 steps of π/576, about ±0.016 radians at most.
            // The distance is kept, so only the direction changes.
            angle += (UnityEngine.Random.Range(0, 7) - 3) * Mathf.PI / 72f / 8f;
            distance = GetLength(aiState.posKick, pos);
            pos = aiState.posKick + GetUnitVector(angle) * distance;

            input.nX = (int)pos.x;
            input.nY = (int)pos.y;
            input.nState = (int)STATE_INPUT.PASS;
            input.nDribbleAngle = (int)(GetAngle(aiState.posKick, pos) * 40.743664f);

            int speed;
            // Speed is 0.17 per unit of distance, truncated. For example, 30 units give 5. High
            // kicks above MEDIUM get one more step.
            speed = (int)(GetLength(aiState.posKick, pos) * 0.17f);
            if (aiState.nVAngle > (int)VANGLE.MEDIUM)
            {
                speed++;
            }
            input.nVAngle = aiState.nVAngle;
            input.nSpeed = speed;

            // Adding π/16 before dividing by π/8 rounds the angle to the nearest of 16 sectors.
            // The sectors are counted from IANGLE.FRONT. For example, 0.3 radians gives (0.3 +
            // 0.196) / 0.393 = 1.26, so sector 1.
            angle = GetAngle(aiState.posKick, pos) + Mathf.PI / 16f;
            index = (int)(angle / (Mathf.PI / 8f)) + (int)IANGLE.FRONT;
            input.nIAngle = index;
            // A shot carries nDummyNone in aiState and is sent as player 0.
            if (aiState.nPlayer == Define.nDummyNone)
            {
                input.nPlayer = 0;
            }
            else
            {
                input.nPlayer = aiState.nPlayer;
            }

            m_team_[n].nComPlay = 0;

            // After the kick decision the camera is switched with a 1500 value, while nComPlay 0
            // leaves computer play mode.
            ChangeCamera(m_nLook, GameState.nLookAngle, 1500);

            return 0;
        }

        return -1;
    }

    bool GetComInputDataReserve(int n)
    {
        // The kick chosen before is set up again from where the player now runs in to kick,
        // state 32 (SHOOT).
        return SetAiStateKick(ref m_input_[n], n, 32);
    }

    bool GetComInputDataReserve2(int n)
    {
        // As GetComInputDataReserve, for a first-time kick of the moving ball, state 34 (KEEPER).
        return SetAiStateKick(ref m_input_[n], n, 34);
    }

    bool GetComInputDataKicked(int n)
    {
        return true;
    }

    void GetAiValueKickedBegin(int n)
    {
        // The kicked-ball search keeps the smallest required speed, so it starts above any real
        // value.
        aiState.fSuccess = 9999f;
    }

    /// <summary>
    /// Rates how fast player i must run to meet the ball on its current path. The lowest value wins
    /// in aiState.
    /// </summary>
    void GetAiValueKicked(int n, int i)
    {
        // Players with either of these sub-states are never chosen.
        if (m_player_[n, i].bStateSub_[(int)STATE_SUB.DESIGNATED_FLOOR])
        {
            return;
        }

        if (m_player_[n, i].bStateSub_[(int)STATE_SUB.AVOIDING])
        {
            return;
        }

        int j;
        float angle, angle1, angle2, angleTemp;
        Vector2 pos;

        // j is the time index and pos the point where the player can first reach the ball at
        // speedRun2.
        GetInterceptPosAndIndex(out j, out pos, ref m_ball, n, m_player_[n, i].pos, g_base.speedRun2, m_player_[n, i].move);

        // The opposing selected player is heading to posMoveTo. If that spot is more than 2 units
        // nearer the ball than our meeting point, and he needs less than run speed to get there in
        // time, player i is skipped. The skip does not apply when nKick is 2.
        angle = GetLength((Vector2)m_ball.pos, m_player_[Inv(n), m_team_[Inv(n)].nSel].posMoveTo);
        angle1 = GetLength((Vector2)m_player_[Inv(n), m_team_[Inv(n)].nSel].pos, m_player_[Inv(n), m_team_[Inv(n)].nSel].posMoveTo);
        if (angle + 2f < GetLength((Vector2)m_ball.pos, pos)
         && angle1 / Max(0.001f, GetIndexBallMove(angle, m_ball.speed, 0f)) < g_base.speedRun
         && m_ball.nKick != 2)
        {
            return;
        }

        angle = GetLength((Vector2)m_player_[n, i].pos, pos);
        // Required speed is the distance minus 0.75 of reach, not below 0, over the time left (j -
        // m_time). For example, 10.75 units and 20 ticks give 0.5.
        angle2 = Max(0f, angle - 0.75f) / (j - m_time);

        // For nKick 2, position 3 players have their value halved, making them preferred.
        // Otherwise it is doubled, making them less likely.
        if (m_ball.nKick == 2)
        {
            if (m_player_[n, i].nPosition == 3)
            {
                angle2 *= 0.5f;
            }
        }
        else
        {
            if (m_player_[n, i].nPosition == 3)
            {
                angle2 *= 2f;
            }
        }

        angleTemp = angle2;
        if (aiState.fSuccess > angleTemp)
        {
            aiState.fSuccess = angleTemp;
            aiState.nPlayer = i;
            aiState.nVAngle = 0;
            aiState.pos = pos;
        }
    }

    /// <summary>
    /// Finishes the kicked-ball search. A ball stopping within 7.5 of the team's own goal goes to
    /// the player nearest that goal. Other balls are given up when the best required speed exceeds
    /// twice run speed. Returns 0 even when the goalkeeper test below writes no input.
    /// </summary>
    int GetAiValueKickedEnd(ref INPUTDATA input, int n)
    {
        Vector2 pos;
        float angle, angle1, angle2;
        int nPlayer;
        bool bStateDef;

        pos = GetBallStopPos(ref m_ball);


        if (GetLength(GetGoalPos(n), pos) < 7.5f)
        {
            nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, GetGoalPos(n), 9999f);
            // The nearest-to-goal player replaces the chosen one only if the chosen one needs more
            // than a quarter of run speed. He then goes to his own meeting point.
            if (aiState.nPlayer != nPlayer
             && aiState.fSuccess > g_base.speedRun / 4f)
            {
                Vector2 posTemp;
                int timeTemp;

                GetInterceptPosAndIndex(out timeTemp, out posTemp, ref m_ball, n, m_player_[n, nPlayer].pos, g_base.speedRun2, m_player_[n, nPlayer].move);

                aiState.nPlayer = nPlayer;
                aiState.nVAngle = 0;
                aiState.pos = posTemp;
            }
        }
        else
        {
            if (aiState.fSuccess > g_base.speedRun * 2f)
            {
                return -1;
            }
        }


        bStateDef = true;
        // On an nKick 2 ball, no receive is written if the keeper is within 0.5 of the ball's
        // path. None is written either if the cursor points more than 90 degrees away from where
        // the path passes him.
        if (m_ball.nKick == 2)
        {
            angle = GetLength(out pos, m_player_[n, m_nPlayerGk_[n]].pos, m_ball.pos, GetBallStopPos(ref m_ball), false);
            angle1 = GetAngle(m_player_[n, m_nPlayerGk_[n]].pos, pos);
            angle2 = GetAngle(m_player_[n, m_nPlayerGk_[n]].pos, m_posCursor);
            if (angle < 0.5f || Mathf.Abs(GetCalcAngle(angle1 - angle2)) > Mathf.PI / 2)
            {
                bStateDef = false;
            }
        }

        if (bStateDef)
        {
            SetComInputReceive(ref input, n, aiState.nPlayer, aiState.pos);
        }

        return 0;
    }

    /// <summary>
    /// The receive input that sends player nPlayer toward posTo to meet the ball.
    /// </summary>
    void SetComInputReceive(ref INPUTDATA input, int n, int nPlayer, Vector2 posTo)
    {
        // The target is always 10 units from the player toward posTo, not posTo itself. The speed
        // below is therefore always 10 / 2.5 = 4.
        Vector2 pos = (Vector2)m_player_[n, nPlayer].pos + GetUnitVector(GetAngle(m_player_[n, nPlayer].pos, posTo)) * 10f;
        input.nX = (int)pos.x;
        input.nY = (int)pos.y;
        input.nState = (int)STATE_INPUT.RECEIVE;
        input.nDribbleAngle = (int)(GetAngle(m_player_[n, nPlayer].pos, pos) * 40.743664f);
        input.nVAngle = (int)VANGLE.LOW;
        input.nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)m_player_[n, nPlayer].pos, pos) / 2.5f)));
        input.nPlayer = nPlayer;
        m_team_[n].nCatchAuto = Define.nDummyNone;
        m_team_[n].bDribbleAuto = false;

        // nComPlay 1 marks computer play as running, as in GetAiValueReceiveEnd.
        m_team_[n].nComPlay = 1;
    }

    /// <summary>
    /// The opponent has the ball at his feet, or no one was found for his kick: the free defender
    /// who can meet the ball first goes at it, with the receive that GetAiValueKickedEnd writes.
    /// </summary>
    void GetComInputDataDribbled(ref INPUTDATA input, int n)
    {
        Vector2 pos, posMeet;
        int i, time, timeMeet, nPlayer;

        nPlayer = Define.nDummyNone;
        timeMeet = 0;
        posMeet = new Vector2();
        // Keeps the player with the earliest meeting time. On a tie the lower index stays.
        for (i = 0; i < m_nPlayerCount2_[n]; i++)
        {
            // The same players as in GetAiValueKicked stay out.
            if (m_player_[n, i].bStateSub_[(int)STATE_SUB.DESIGNATED_FLOOR] || m_player_[n, i].bStateSub_[(int)STATE_SUB.AVOIDING])
            {
                continue;
            }

            GetInterceptPosAndIndex(out time, out pos, ref m_ball, n, m_player_[n, i].pos, g_base.speedRun2, m_player_[n, i].move);
            if (nPlayer == Define.nDummyNone || time < timeMeet)
            {
                nPlayer = i;
                timeMeet = time;
                posMeet = pos;
            }
        }

        // With no eligible player, the input is left as it was.
        if (nPlayer == Define.nDummyNone)
        {
            return;
        }

        SetComInputReceive(ref input, n, nPlayer, posMeet);
    }

    /// <summary>
    /// The opponent restarts play: the defenders are given the random marking input that the
    /// kicked branch of MakeComInputData draws, as a dribble or kick would be dropped by InputMain
    /// in the ready modes. It is drawn at every decision, since InputMain drops all input in the
    /// first 1000 and a restart can come before that; the marks only count once play is on.
    /// </summary>
    void GetComInputDataSetplayed(ref INPUTDATA input, int n)
    {
        SetComInputMarking(ref input, n);
    }

    /// <summary>
    /// Looks for a teammate to make a forward run into open space. It is tried on one call in four
    /// on average: Range(0, 4) gives 0..3 and only 0 goes on.
    /// </summary>
    int GetAiValueRunEnd(ref INPUTDATA input, int n)
    {
        if (UnityEngine.Random.Range(0, 4) != 0)
        {
            return -1;
        }

        int i, nPlayerDef, nPlayerOff, nPlayer;
        bool bFound;
        Vector2 pos, pos2;


        bFound = false;
        pos = new Vector2();
        pos2 = new Vector2();
        nPlayer = -1;

        // Ball wide right (x above 12 × height / 104) and short of the attacking zone: test points
        // on the right touchline 10, 15, 20 and 25 ahead of the selected player.
        if (m_ball.pos.x > 12F * PitchDimensions.height / 104F
         && m_ball.pos.y < Max(0, PitchDimensions.height / 2 - 35F * PitchDimensions.height / 104F))
        {
            for (i = 10; i < 30; i += 5)
            {
                pos = new Vector2(PitchDimensions.width / 2, m_player_[n, m_team_[n].nSel].pos.y + i);
                nPlayerDef = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                nPlayerOff = GetNearPlayer(ref m_team_[Inv(n)], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 9999f);
                pos2 = m_player_[n, nPlayer].pos;
                // A point is taken when no teammate and no opponent is within 7.5 × height / 104.
                // Also, the nearest teammate at any range must not be the selected player and must
                // lie behind the point.
                if (nPlayerDef == Define.nDummyNone
                 && nPlayerOff == Define.nDummyNone
                 && nPlayer != m_team_[n].nSel
                 && pos.y > pos2.y)
                {
                    bFound = true;
                    break;
                }
            }
        }
        else if (m_ball.pos.x < -12F * PitchDimensions.height / 104F
              && m_ball.pos.y < Max(0, PitchDimensions.height / 2 - 35F * PitchDimensions.height / 104F))
        {
            for (i = 10; i < 30; i += 5)
            {
                pos = new Vector2(-PitchDimensions.width / 2, m_player_[n, m_team_[n].nSel].pos.y + i);
                nPlayerDef = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                nPlayerOff = GetNearPlayer(ref m_team_[Inv(n)], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 9999f);
                pos2 = m_player_[n, nPlayer].pos;
                if (nPlayerDef == Define.nDummyNone
                 && nPlayerOff == Define.nDummyNone
                 && nPlayer != m_team_[n].nSel
                 && pos.y > pos2.y)
                {
                    bFound = true;
                    break;
                }
            }
        }
        else if (-12F * PitchDimensions.height / 104F < m_ball.pos.x
              && m_ball.pos.x < 12F * PitchDimensions.height / 104F
              && m_ball.pos.y < Max(0, PitchDimensions.height / 2 - 35F * PitchDimensions.height / 104F))
        {

            // Ball central: the run goes to the right touchline when the selected player is left
            // of the ball, otherwise to the left, at offsets -10..5 from his y.
            if (m_player_[n, m_team_[n].nSel].pos.x < m_ball.pos.x)
            {
                for (i = -10; i < 10; i += 5)
                {
                    pos = new Vector2(PitchDimensions.width / 2, m_player_[n, m_team_[n].nSel].pos.y + i);
                    nPlayerDef = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                    nPlayerOff = GetNearPlayer(ref m_team_[Inv(n)], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                    nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 9999f);
                    pos2 = m_player_[n, nPlayer].pos;
                    if (nPlayerDef == Define.nDummyNone
                     && nPlayerOff == Define.nDummyNone
                     && nPlayer != m_team_[n].nSel
                     && pos.y > pos2.y)
                    {
                        bFound = true;
                        break;
                    }
                }
            }
            else
            {
                for (i = -10; i < 10; i += 5)
                {
                    pos = new Vector2(-PitchDimensions.width / 2, m_player_[n, m_team_[n].nSel].pos.y + i);
                    nPlayerDef = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                    nPlayerOff = GetNearPlayer(ref m_team_[Inv(n)], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                    nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 9999f);
                    pos2 = m_player_[n, nPlayer].pos;
                    if (nPlayerDef == Define.nDummyNone
                     && nPlayerOff == Define.nDummyNone
                     && nPlayer != m_team_[n].nSel
                     && pos.y > pos2.y)
                    {
                        bFound = true;
                        break;
                    }
                }
            }
        }
        else if (m_ball.pos.y > m_team_[Inv(n)].fOffsideLine - 20f * PitchDimensions.height / 104f)
        {
            for (i = 5; i <= 20; i += 5)
            {
                pos = new Vector2(i, m_team_[Inv(n)].fOffsideLine + 5f * PitchDimensions.height / 104f);
                pos2 = new Vector2(i, m_team_[Inv(n)].fOffsideLine - 5f * PitchDimensions.height / 104f);
                nPlayerDef = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                // Here nPlayerOff is a teammate: the nearest one within 15 of the mirror point 5
                // short of the line. It must be the same player who is nearest to the target
                // overall.
                nPlayerOff = GetNearPlayer(ref m_team_[n], ref m_player_, pos2, 15f * PitchDimensions.height / 104f);
                nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 9999f);
                pos2 = m_player_[n, nPlayer].pos;
                // The runner must not be the selected player, must not be in state 44, and must
                // still be onside.
                if (nPlayerDef == Define.nDummyNone
                 && nPlayerOff == nPlayer
                 && nPlayer != m_team_[n].nSel
                 && m_player_[n, nPlayer].nState != 44
                 && pos2.y < m_team_[Inv(n)].fOffsideLine)
                {
                    bFound = true;
                    break;
                }

                pos = new Vector2(-i, m_team_[Inv(n)].fOffsideLine + 5f * PitchDimensions.height / 104f);
                pos2 = new Vector2(-i, m_team_[Inv(n)].fOffsideLine - 5f * PitchDimensions.height / 104f);
                nPlayerDef = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 7.5f * PitchDimensions.height / 104f);
                nPlayerOff = GetNearPlayer(ref m_team_[n], ref m_player_, pos2, 15f * PitchDimensions.height / 104f);
                nPlayer = GetNearPlayer(ref m_team_[n], ref m_player_, pos, 9999f);
                pos2 = m_player_[n, nPlayer].pos;
                if (nPlayerDef == Define.nDummyNone
                 && nPlayerOff == nPlayer
                 && nPlayer != m_team_[n].nSel
                 && m_player_[n, nPlayer].nState != 44
                 && pos2.y < m_team_[Inv(n)].fOffsideLine)
                {
                    bFound = true;
                    break;
                }
            }
        }

        // The run is sent only for a non-position-3 player more than 10 × height / 104 from the
        // ball and at least 2.5 behind the offside line.
        if (bFound && m_player_[n, nPlayer].nPosition != 3 && GetLength(m_player_[n, nPlayer].pos, m_ball.pos) > 10f * PitchDimensions.height / 104f && m_team_[Inv(n)].fOffsideLine - 2.5f > m_player_[n, nPlayer].pos.y)
        {
            input.nX = (int)pos.x;
            input.nY = (int)pos.y;
            input.nPlayer = nPlayer;
            input.nState = (int)STATE_INPUT.RUN;
            input.nDribbleAngle = (int)(GetAngle(pos2, pos) * 40.743664f);

            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Returns 6 × score + 7, since the other four terms are fixed at 1. Score is the interception
    /// speed over player speed over 1.75, capped at 1, plus an optional 0.25 bonus. For example,
    /// speed = 0.875 × speedPlayer gives 0.5 and a result of 10. The range is 7 to 14.5.
    /// </summary>
    float GetShotSuccess(float speed, float speedPlayer)
    {
        float score, score1, score2, score3, score4, angleTemp;

        score = Min(1f, speed / speedPlayer / 1.75f);
        // Compares the ball's heading with the line from the kick spot to GetGoalPos(0).
        angleTemp = Mathf.Abs(GetCalcAngle(GetAngle(m_ball.vec) - GetAngle(aiState.posKick, GetGoalPos(0))));
        if (m_ball.speed > 0)
        {
            // A moving ball gets the bonus if it is unkicked and heading within 60 degrees of the
            // goal line, or kicked and more than 22.5 degrees off it.
            if (m_ball.nKick == 0 && angleTemp < Mathf.PI / 3
             || m_ball.nKick != 0 && angleTemp > Mathf.PI / 8)
            {
                score += 0.25f;
            }
        }

        score1 = 1f;
        score2 = 1f;
        score3 = 1f;
        score4 = 1f;

        angleTemp =
                  score * 6f
                 + score1 * 3.5f
                 + score2 * 2f
                 + score3 * 0.5f
                 + score4 * 1f;
        return angleTemp;
    }

    /// <summary>
    /// Scores a pass target (pos + vec). It mixes interception safety (speed), progress toward
    /// goal, shot room at the target (speed2), the nearest opponent's chase speed, and the run's
    /// component toward goal. n is the opposing team. A return of 0 rules the pass out.
    /// </summary>
    float GetPassSuccess(float speed, float speed2, float angle2, float angle3, bool bOffsideLine, Vector2 posKick, Vector2 pos, Vector2 vec, Vector2 posGoal, int n, ref Vector2[,] posPlayer_, float speedPlayer, bool bLob)
    {
        float score, score1, score1_2, score2, score4;
        // Kicks from this penalty-area test, with margin -5 × height / 104, are never passes.
        if (IsPenaltyArea(0, posKick, -5f * PitchDimensions.height / 104f))
        {
            return 0f;
        }

        Vector2 pos1;
        int timeTemp, i;
        float angle, angle1;
        // If interception speed is under speedRun2, the pass is kept only in the attacking zone,
        // and only above speedRun × (0.65 - y / (8 × height)). For example, y = 30 on a 104 pitch
        // gives a threshold of speedRun × 0.614.
        if (g_base.speedRun2 > speed)
        {
            if ((pos + vec).y > Max(0, PitchDimensions.height / 2 - 35f))
            {
                angle = (pos + vec).y / PitchDimensions.height / 2F / 4f;
                if ((g_base.speedRun * (0.65f - angle)) > speed)
                {
                    return 0f;
                }
            }
            else
            {
                return 0f;
            }
        }

        score = Min(1f, speed / speedPlayer / 1.5f);


        GetLength(out pos1, (pos + vec), posKick, posGoal, false);
        // Signed distance along the kick-to-goal line, positive when the target's foot lies at
        // higher y than the kick, divided by height. It is clamped to ±1 and mapped to 0..1. For
        // example, 26 ahead on a 104 pitch gives 0.25, so 0.625.
        score1 = 0.5f + Max(-1f, Min(1f, GetLength(posKick, pos1) * (posKick.y < pos1.y ? 1f : -1f) / PitchDimensions.height / 2f * 2f)) / 2f;

        if ((pos + vec).y > Max(0, PitchDimensions.height / 2 - 35f))
        {
            score1_2 = Min(1f, speed2 / speedPlayer);
        }
        else
        {
            score1_2 = 0f;
        }

        // score2 is the nearest opponent's distance to the target per ball-travel tick, over
        // player speed. timeTemp is at least 1, so a zero travel time cannot divide by 0.
        i = GetNearPlayer(n, ref posPlayer_, (pos + vec), 9999f);
        timeTemp = Max(1, GetIndexBallMove(GetLength(posKick, (pos + vec)), 0f, 0f));
        angle = GetLength(posPlayer_[n, i], (pos + vec)) / timeTemp;
        score2 = Min(1f, angle / speedPlayer);
        if (bOffsideLine)
        {
            score2 = 1f;
        }

        angle1 = GetAngle((pos + vec), posGoal);
        // Rotating vec by -angle1 gives x·cos(angle1) + y·sin(angle1) as the new x. That is the
        // run's component along the direction from the target to the goal, which is then taken per
        // tick.
        angle = vec.x * Mathf.Cos(-angle1) - vec.y * Mathf.Sin(-angle1);
        angle1 = vec.x * Mathf.Sin(-angle1) + vec.y * Mathf.Cos(-angle1);
        pos1.x = angle;
        pos1.y = angle1;
        angle = pos1.x / timeTemp;
        score4 = Min(1f, angle / speedPlayer);


        // From deep kick spots the attacking terms are zeroed and safety and progress are weighted
        // 1.5 times.
        if (posKick.y < Max(0, PitchDimensions.height / 2 - 35f))
        {
            score1_2 = 0f;
            score2 = 0f;
            score4 = 0f;
            score *= 1.5f;
            score1 *= 1.5f;
        }

        // When the dribble has run long, or run past 3000 with the opposing selected player ahead
        // of a kick in the negative-y half, a safety-heavy blend is used. This skips the bonuses
        // below.
        if (m_timeComPlayDribble > 6000
         || (m_timeComPlayDribble > 3000
          && m_player_[n, m_team_[n].nSel].pos.y > posKick.y
          && posKick.y < 0))
        {
            return
                       score * 6f
                     + score1 * 0.5f
                     + score1_2 * 1.5f
                     + score2 * 1.5f
                     + score4 * 1.5f;
        }

        // A loose, rolling ball moving within 90 degrees of the pass direction adds 0.25.
        if (m_ball.nKick == 0 && m_ball.speed > 0)
        {
            angle = Mathf.Abs(GetCalcAngle(GetAngle(m_ball.vec) - angle2));
            if (angle < Mathf.PI / 2)
            {
                score += 0.25f;
            }
        }

        if ((pos + vec).y > 0)
        {
            // Targets at positive y add y / (4 × height). For example, y = 26 on a 104 pitch adds
            // 0.0625.
            score += ((pos + vec).y / PitchDimensions.height / 2f / 2f);
        }

        // Lobs in open play (mode 0) are scaled by 0.7, so an equal ground pass wins.
        return
                  (score * 3f
                 + score1 * 3.5f
                 + score1_2 * 1.5f
                 + score2 * 1f
                 + score4 * 1f) * (bLob && m_nMode == 0 ? 0.7f : 1f);
    }
}
