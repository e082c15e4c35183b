/*
 * Advances one player's state for one time step. A switch on player.nState, over case labels from
 * 27 to 47, steers the player by writing vec, speed, accelerate and posMoveTo, and moves nState to
 * another number when a timer, a distance to the ball or the input meets that case's test. Input,
 * team and player come in by ref, so every write reaches the caller. Several cases also change the
 * shared m_ball, m_bKicking, team.ball, team.ballNext_ and other entries of m_player_. Timing
 * compares m_time with stamps such as timeSwing, timePress, timeNear and timeLost. When m_bVirtual
 * is false, a second switch re-examines states 5, 6, 7 and 12: it drops them to 20 when m_ball has
 * drifted from team.ball, or sets state 7 after an IsHitPole hit on the other side's recent kick.
 */
using UnityEngine;


public partial class Play : MonoBehaviour {
    /// <summary>
    /// timeDelta is the step in m_time's units, and rates such as speed and accelerate are per unit
    /// of it, as updates like speed -= accelerate * timeDelta show. Nothing is returned; every
    /// result is written into player, team, input, or the Play fields m_ball, m_player_ and
    /// m_bKicking.
    /// </summary>
    private void CalcPlayerStay(ref Play.INPUTDATA input, ref Play.TEAM team, ref Play.PLAYER player, int timeDelta)
    {
        // Scratch locals shared by every case. C# requires each to be assigned before it is read,
        // so no value carries from one case, or one call, into another; length and vecDir in
        // particular are reused with different meanings in different cases.
        Vector2 pointD;
        Vector2 posNext;
        Vector2 posGoal;
        Vector2 posCross;
        Vector2 vecDir;
        Vector2 posTarget;
        Vector3 vecUp;
        float angle;
        float angleLeft;
        float angleRight;
        float angleMove;
        float angleBall;
        float angleDribble;
        float angleLean;
        float length;
        float lengthPrev;
        float lengthInput;
        float accelerate;
        float speedRel;
        float timeReach;
        int timeKick;
        int nSpeed;
        int nOther;
        int j;
        // nOther indexes the other side in m_team_ and m_player_: team 0 gets 1, and any nonzero
        // team number gets 0.
        if (team.n != 0)
        {
            nOther = 0;
        }
        else
        {
            nOther = 1;
        }
        // Each case handles one state number. A case may write nState several times before its
        // break, and then only the last write survives this call; for example, state 5 set in case
        // 30 can still become 18 or 20 before that case breaks.
        switch (player.nState)
        {
            case 27:
                {
                    // Branch for this team's nKickerPlayer outside PLAYON: walk to posMoveTo and
                    // brake near it. Speed is set to a quarter or half of speed1 when nearer than
                    // 2.5 or 5, and is left unchanged when 5 or more away.
                    if (this.m_nMode != MODE.PLAYON && team.nKickerPlayer == player.i)
                    {
                        length = Play.GetLength((Vector2)player.pos, player.posMoveTo);
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                        accelerate = player.param.accelerate1;
                        // Stop test. If Pow2 squares its argument, timeDelta cancels and this
                        // reads length < speed² / (2 · accelerate), the distance needed to brake
                        // from the current speed. It uses player.accelerate from the previous
                        // call, before it is reassigned below. Example: speed 0.01 and accelerate
                        // 0.0001 give 0.5, so the player stops once within 0.5. The 0.5 floor also
                        // stops a player who is already close.
                        if (length < 0.5f || length * timeDelta < Play.Pow2(player.speed * timeDelta) / (2f * player.accelerate * timeDelta))
                        {
                            player.speed = 0f;
                            // While stopped, accelerate keeps half of accelerate1. Because speed
                            // is now 0, the next call's stop test reduces to the 0.5 distance
                            // floor.
                            player.accelerate = accelerate * 0.5f;
                        }
                        else
                        {
                            if (length < 2.5f)
                            {
                                player.speed = player.param.speed1 * 0.25f;
                            }
                            else if (length < 5f)
                            {
                                player.speed = player.param.speed1 * 0.5f;
                            }
                            player.accelerate = accelerate;
                        }
                    }
                    else if (player.nPosition == 3 && (g_play.nTime == 2 || g_play.nTime == 4))
                    {
                        // In mode 17 for team 1, or mode 18 for team 0, the player goes straight
                        // to GetGoalPos_org of its own team number.
                        if (team.n == 1 && this.m_nMode == 17 || team.n == 0 && this.m_nMode == 18)
                        {
                            player.posMoveTo = GetGoalPos_org(team.n);
                        }
                        else
                        {
                            // pointD is the point to guard: GetBallStopPos of m_ball while nKick
                            // is 0, and otherwise the position of the other side's selected
                            // player.
                            if (this.m_ball.nKick == 0)
                            {
                                pointD = GetBallStopPos(ref this.m_ball);
                            }
                            else
                            {
                                pointD = (Vector2)this.m_player_[nOther, this.m_team_[nOther].nSel].pos;
                            }
                            posGoal = GetGoalPos_org(team.n);
                            // angleRight and angleLeft are the directions from pointD to the two
                            // ends of a segment widthGoal wide, centred on posGoal along x. Their
                            // mean is used as the direction vecDir.
                            angleRight = Play.GetAngle(pointD, posGoal + new Vector2(PitchDimensions.widthGoal / 2f, 0f));
                            angleLeft = Play.GetAngle(pointD, posGoal + new Vector2(-PitchDimensions.widthGoal / 2f, 0f));
                            vecDir = Play.GetUnitVector((angleRight + angleLeft) / 2f);
                            // The 100-unit ray from pointD along vecDir is crossed with that
                            // segment. If GetCrossPoint reports no crossing, posGoal itself is the
                            // anchor.
                            if (!GetCrossPoint(out posCross, pointD, pointD + vecDir * 100f, posGoal + new Vector2(PitchDimensions.widthGoal / 2f, 0f), posGoal + new Vector2(-PitchDimensions.widthGoal / 2f, 0f)))
                            {
                                posCross = posGoal;
                            }
                            // The target lies on the line from posCross toward pointD, at 2 plus a
                            // tenth of the pointD–posGoal distance. Example: pointD 30 from
                            // posGoal puts posMoveTo 5 from posCross, toward pointD.
                            player.posMoveTo = posCross + Play.GetUnitVector(Play.GetAngle(posCross, pointD)) * (2f + Play.GetLength(pointD, posGoal) / 10f);
                        }
                        length = Play.GetLength((Vector2)player.pos, player.posMoveTo);
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                        accelerate = player.param.accelerate1;
                        // Same stop test and bands as the kicker branch, except that at 5 or more
                        // away the player runs at full speed1.
                        if (length < 0.5f || length * timeDelta < Play.Pow2(player.speed * timeDelta) / (2f * player.accelerate * timeDelta))
                        {
                            player.speed = 0f;
                            player.accelerate = accelerate * 0.5f;
                        }
                        else
                        {
                            if (length < 2.5f)
                            {
                                player.speed = player.param.speed1 * 0.25f;
                            }
                            else if (length < 5f)
                            {
                                player.speed = player.param.speed1 * 0.5f;
                            }
                            else
                            {
                                player.speed = player.param.speed1;
                            }
                            player.accelerate = accelerate;
                        }
                    }
                    else if (this.m_nLastBallTouch == team.n || player.nMarker == -1 || this.m_nMode != MODE.PLAYON)
                    {
                        player.posMoveTo = this.GetZonePos(ref team, ref player, team.n, player.i);
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                        length = Play.GetLength((Vector2)player.pos, player.posMoveTo);
                        // Acceleration fades with distance d from the ball: the factor (50 -
                        // min(40, d)) / 50 runs from 1 at the ball down to 0.2 at 40 or more.
                        // Example: a ball 20 away gives 30/50 = 0.6 of accelerate1.
                        accelerate = player.param.accelerate1 * (50f - this.Min(40f, Play.GetLength((Vector2)this.m_ball.pos, (Vector2)player.pos))) / 50f;
                        if (length < 0.5f || length * timeDelta < Play.Pow2(player.speed * timeDelta) / (2f * player.accelerate * timeDelta))
                        {
                            player.speed = 0f;
                            // Unlike the other branches, a stopped player here keeps the full
                            // scaled accelerate instead of half of it.
                            player.accelerate = accelerate;
                        }
                        else
                        {
                            if (length < 2.5f)
                            {
                                player.speed = player.param.speed1 * 0.25f;
                            }
                            else if (length < 5f)
                            {
                                player.speed = player.param.speed1 * 0.5f;
                            }
                            else
                            {
                                player.speed = player.param.speed1;
                            }
                            player.accelerate = accelerate;
                        }
                    }
                    else
                    {
                        // Marking branch. nMarker indexes the tracked player of the other side,
                        // whose spot is predicted ahead by length / speed1, the time this player
                        // needs to cover the current gap at speed1.
                        if (player.nMarker == this.m_team_[nOther].nSel)
                        {
                            length = Play.GetLength((Vector2)player.pos, (Vector2)this.m_player_[nOther, player.nMarker].pos);
                            // For the other side's selected player, the guard point is pulled a
                            // quarter of the way toward the ball, (ball + 3 × predicted position)
                            // / 4, and is then shifted toward GetGoalPos of this team.
                            pointD = (Vector2)((this.m_ball.pos + (this.m_player_[nOther, player.nMarker].pos + (Vector3)this.m_player_[nOther, player.nMarker].move * length / player.param.speed1) * 3f) / 4f);
                            vecDir = Play.GetUnitVector(Play.GetAngle(pointD, GetGoalPos(team.n)));
                            // The stand-off grows with the distance d to the ball: 3 + d / (20 ×
                            // height / 104). For a PitchDimensions.height of 104 this is 3 + d /
                            // 20, so d = 20 gives 4.
                            player.posMoveTo = pointD + vecDir * (3f + Play.GetLength((Vector2)this.m_ball.pos, (Vector2)player.pos) / (20f * PitchDimensions.height / 104f));
                        }
                        else
                        {
                            length = Play.GetLength((Vector2)player.pos, (Vector2)this.m_player_[nOther, player.nMarker].pos);
                            pointD = (Vector2)this.m_player_[nOther, player.nMarker].pos + this.m_player_[nOther, player.nMarker].move * length / player.param.speed1;
                            vecDir = Play.GetUnitVector(Play.GetAngle(pointD, GetGoalPos(team.n)));
                            // Other marked players get the bare prediction, with a smaller base
                            // gap of 1.5.
                            player.posMoveTo = pointD + vecDir * (1.5f + Play.GetLength((Vector2)this.m_ball.pos, (Vector2)player.pos) / (20f * PitchDimensions.height / 104f));
                        }
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                        length = Play.GetLength((Vector2)player.pos, player.posMoveTo);
                        // Tracking a non-selected player runs at a flat three quarters of speed1
                        // once the stop test fails. Tracking the selected one uses the usual
                        // distance bands.
                        if (player.nMarker != this.m_team_[nOther].nSel)
                        {
                            accelerate = player.param.accelerate1;
                            if (length < 0.5f || length * timeDelta < Play.Pow2(player.speed * timeDelta) / (2f * player.accelerate * timeDelta))
                            {
                                player.speed = 0f;
                                player.accelerate = accelerate * 0.5f;
                            }
                            else
                            {
                                player.speed = player.param.speed1 * 0.75f;
                                player.accelerate = accelerate;
                            }
                        }
                        else
                        {
                            accelerate = player.param.accelerate1;
                            if (length < 0.5f || length * timeDelta < Play.Pow2(player.speed * timeDelta) / (2f * player.accelerate * timeDelta))
                            {
                                player.speed = 0f;
                                player.accelerate = accelerate * 0.5f;
                            }
                            else
                            {
                                if (length < 2.5f)
                                {
                                    player.speed = player.param.speed1 * 0.25f;
                                }
                                else if (length < 5f)
                                {
                                    player.speed = player.param.speed1 * 0.5f;
                                }
                                else
                                {
                                    player.speed = player.param.speed1;
                                }
                                player.accelerate = accelerate;
                            }
                        }
                        // A player past GetOffsideLine (above it for team 0, below it for team 1)
                        // drops marking. nMarker -1 sends the next call into the zone branch.
                        if (team.n == 0 && player.pos.y > this.GetOffsideLine(team.n, player.i) || team.n == 1 && player.pos.y < this.GetOffsideLine(team.n, player.i))
                        {
                            player.nMarker = -1;
                        }
                    }
                    break;
                }
            case 28:
                {
                    // The window [timeAnimEnd, timeAnimEnd + timeDelta) is one step wide, so with
                    // m_time stepping by timeDelta the jump below is set in a single call,
                    // depending on nAnimMotion.
                    if (player.timeAnimEnd <= this.m_time && this.m_time < player.timeAnimEnd + timeDelta)
                    {
                        switch (player.nAnimMotion)
                        {
                            case 10:
                            case 14:
                            case 25:
                            case 29:
                                {
                                    // Motions 10, 14, 25 and 29 get three fifths of jump1, and
                                    // motions 13 and 28 get half of it; each of them also clears
                                    // timeSliding. Other motions leave jump untouched.
                                    player.jump = player.param.jump1 * 3f / 5f;
                                    player.timeSliding = 0;
                                    break;
                                }
                            case 13:
                            case 28:
                                {
                                    player.jump = player.param.jump1 / 2f;
                                    player.timeSliding = 0;
                                    break;
                                }
                        }
                    }
                    // Slow down by accelerate per time unit while above a quarter of
                    // g_base.speedRun. Once at or below that, wait until 750 have passed since
                    // timeAnimKick, then return to state 0. Speed is not clamped, so one step can
                    // take it below the threshold.
                    if (player.speed > g_base.speedRun / 4f)
                    {
                        player.speed -= player.accelerate * timeDelta;
                    }
                    else if (this.m_time - player.timeAnimKick > 750)
                    {
                        player.nState = 0;
                    }
                    break;
                }
            case 30:
                {
                    // Hand over to state 17 when m_bVirtual is false, the other side touched last,
                    // this player is not position 3, the other side's selected player has
                    // nAnimMotion 10 or more, and that player is already nearer posMoveTo than
                    // this one.
                    if (!this.m_bVirtual && this.m_nLastBallTouch != team.n && player.nPosition != 3 && this.m_player_[nOther, this.m_team_[nOther].nSel].nAnimMotion >= 10 && Play.GetLength((Vector2)this.m_player_[nOther, this.m_team_[nOther].nSel].pos, player.posMoveTo) < Play.GetLength((Vector2)player.pos, player.posMoveTo))
                    {
                        player.nState = 17;
                        break;
                    }
                    length = Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos);
                    // timeKick sets when posNext is taken: timeSwing itself once team.ball has
                    // nKick set, 62 later when bStateSub_[5] is set without bStateSub_[0], and 125
                    // later otherwise.
                    if (team.ball.nKick != 0)
                    {
                        timeKick = team.timeSwing;
                    }
                    else if (!player.bStateSub_[0] && player.bStateSub_[5])
                    {
                        timeKick = team.timeSwing + 62;
                    }
                    else
                    {
                        timeKick = team.timeSwing + 125;
                    }
                    // posNext extrapolates team.ball linearly to timeKick; once timeKick is past,
                    // the current position is used. Example: speed 0.01 along vec with 100 left
                    // gives a point 1 ahead.
                    if (timeKick < this.m_time)
                    {
                        posNext = (Vector2)team.ball.pos;
                    }
                    else
                    {
                        posNext = (Vector2)team.ball.pos + team.ball.vec * team.ball.speed * (timeKick - this.m_time);
                    }
                    // Three angles are measured from the player-to-ball direction: to the planned
                    // next direction ballNext_[0].vec, to the player's own move, and to the ball's
                    // travel. GetCalcAngle followed by Abs keeps each one as a magnitude.
                    angle = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos) - Play.GetAngle(team.ballNext_[0].vec)));
                    angleMove = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos) - Play.GetAngle(player.move)));
                    angleBall = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos) - Play.GetAngle(team.ball.vec)));
                    // speedRel is the player's velocity component along the player-to-ball line
                    // minus the ball's component along it. It is positive when the player closes
                    // the gap and negative when the ball pulls away.
                    speedRel = Play.GetLength(player.move) * Mathf.Cos(angleMove) - team.ball.speed * Mathf.Cos(angleBall);
                    // Aim point: posNext shifted against ballNext_[0].vec by (length - rhythm2 +
                    // rhythm2 × speedRel / speed1 × cos(angle) × 0.25) × rhythm1, so the player
                    // comes at the ball from the side opposite its planned direction. Example:
                    // length 3, rhythm2 1, speedRel 0 and rhythm1 1 give a shift of 2. The shift
                    // shrinks as the player nears, and it turns negative once length drops well
                    // below rhythm2.
                    pointD = posNext - team.ballNext_[0].vec * (length - player.param.rhythm2 + player.param.rhythm2 * speedRel / player.param.speed1 * Mathf.Cos(angle) * 0.25f) * player.param.rhythm1;
                    player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, pointD));
                    // Contact test for state 5. The ball passes if it is within 0.65 of a point
                    // 0.25 ahead of the player, or if it is within lengthDribble (own last touch)
                    // or lengthDefence (other side), more than π/2 off ballNext_[0].vec, and
                    // within a quarter height of pos.z minus a quarter height. In both cases the
                    // ball must also be within half a height of pos.z, and timeKick must be past.
                    // No break follows, so the checks below can replace state 5.
                    if ((Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos + player.vec * 0.25f) < 0.65f || Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos) < (this.m_nLastBallTouch == team.n ? player.param.lengthDribble : player.param.lengthDefence) && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(team.ballNext_[0].vec) - Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos))) > Mathf.PI / 2 && Mathf.Abs(team.ball.pos.z - (player.pos.z - player.param.height / 4f)) < player.param.height / 4f) && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && timeKick < this.m_time)
                    {
                        player.nState = 5;
                    }
                    // Position-3 slide into state 18 against the other side's kick. It needs
                    // timeSliding set, bStateSub_[4] clear and speed within speedRun/6 of the move
                    // length. Then one timing or heading test must hold: m_time later than 50
                    // before timeSliding, a slow player, or a heading within π/6 of move. One
                    // reach test must also hold: m_time later than 300 before timeSliding,
                    // posMoveTo reachable within 300 at the current move, or within 400 when
                    // heightCatch exceeds height.
                    if (player.nPosition == 3 && this.m_nLastBallTouch != team.n && this.m_ball.nKick > 0 && player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && (player.timeSliding - 50 < this.m_time || player.speed < g_base.speedRun / 6f || Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.5235988f) && (player.timeSliding - 300 < this.m_time || Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 300f || player.heightCatch > player.param.height && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 400f))
                    {
                        player.nState = 18;
                        break;
                    }
                    // General slide: the same readiness tests, a heading within π/8 of move, the
                    // ball within half a height, and posMoveTo reachable within 250 at the current
                    // move. Otherwise, if m_ball has moved more than 0.25 from team.ball and its
                    // direction differs by over π/6, the plan is dropped for state 20.
                    if (player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.3926991f && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 250f)
                    {
                        player.nState = 18;
                    }
                    else if (Play.GetLength(this.m_ball.pos, team.ball.pos) > 0.25f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(this.m_ball.vec) - Play.GetAngle(team.ball.vec))) > 0.5235988f)
                    {
                        player.nState = 20;
                    }
                    break;
                }
            case 31:
                {
                    // Leave for state 4 once something is queued (nNext > 0), timeNext has
                    // arrived, and this team touched last.
                    if (team.nNext > 0 && team.timeNext <= this.m_time && this.m_nLastBallTouch == team.n)
                    {
                        player.nState = 4;
                        break;
                    }
                    length = Play.GetLength((Vector2)this.m_ball.pos, (Vector2)player.pos);
                    // timeKick works as in state 30 but without the nKick shortcut: 62 after
                    // timeSwing when bStateSub_[5] is set and bStateSub_[0] is clear, and 125
                    // otherwise.
                    if (!player.bStateSub_[0] && player.bStateSub_[5])
                    {
                        timeKick = team.timeSwing + 62;
                    }
                    else
                    {
                        timeKick = team.timeSwing + 125;
                    }
                    if (timeKick < this.m_time)
                    {
                        posNext = (Vector2)this.m_ball.pos;
                    }
                    else
                    {
                        posNext = (Vector2)this.m_ball.pos + this.m_ball.vec * this.m_ball.speed * (timeKick - this.m_time);
                    }
                    // The effective ball distance is cut when the input point (nX, nY) is far from
                    // the player: beyond 20 it is halved, and beyond 15 it is multiplied by 0.75.
                    // A smaller length passes more of the deceleration thresholds below and
                    // shortens the aim shift.
                    if (player.nState == 31)
                    {
                        lengthInput = Play.GetLength((Vector2)player.pos, new Vector2(input.nX, input.nY));
                        if (lengthInput > 20f)
                        {
                            length *= 0.5f;
                        }
                        else if (lengthInput > 15f)
                        {
                            length *= 0.75f;
                        }
                    }
                    // speedPlayerDown grows by fPlayerDownSpeedValue, which is set when state 39
                    // hands over to 31, on every call in which the ball is not faster than the
                    // player by more than 0.000625.
                    if (this.m_ball.speed < player.speed + 0.000625f)
                    {
                        team.speedPlayerDown += team.fPlayerDownSpeedValue;
                    }
                    // When the ball is slower, speedPlayerDown × timeDelta is subtracted once for
                    // each threshold the distance falls under: 2, 1.5, 1.25, 1, 0.75, 0.5 and
                    // 0.25. Example: length 0.6 is under five of them, so five steps come off.
                    // Speed is floored at 0.
                    if (this.m_ball.speed < player.speed)
                    {
                        if (length < 2f)
                        {
                            player.speed -= team.speedPlayerDown * timeDelta;
                        }
                        if (length < 1.5f)
                        {
                            player.speed -= team.speedPlayerDown * timeDelta;
                        }
                        if (length < 1.25f)
                        {
                            player.speed -= team.speedPlayerDown * timeDelta;
                        }
                        if (length < 1f)
                        {
                            player.speed -= team.speedPlayerDown * timeDelta;
                        }
                        if (length < 0.75f)
                        {
                            player.speed -= team.speedPlayerDown * timeDelta;
                        }
                        if (length < 0.5f)
                        {
                            player.speed -= team.speedPlayerDown * timeDelta;
                        }
                        if (length < 0.25f)
                        {
                            player.speed -= team.speedPlayerDown * timeDelta;
                        }
                        if (player.speed < 0f)
                        {
                            player.speed = 0f;
                        }
                    }
                    // Same aim geometry as state 30, but measured to m_ball instead of team.ball.
                    angle = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)this.m_ball.pos) - Play.GetAngle(team.ballNext_[0].vec)));
                    angleMove = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)this.m_ball.pos) - Play.GetAngle(player.move)));
                    angleBall = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)this.m_ball.pos) - Play.GetAngle(this.m_ball.vec)));
                    speedRel = Play.GetLength(player.move) * Mathf.Cos(angleMove) - this.m_ball.speed * Mathf.Cos(angleBall);
                    // With bStateSub_[0] set, the subtracted term is rhythm2 / 2 and the whole
                    // shift is scaled by 1.25. Example: length 3, rhythm2 1, speedRel 0 and
                    // rhythm1 1 give 2.5 × 1.25 = 3.125 instead of 2.
                    if (player.bStateSub_[0])
                    {
                        pointD = posNext - team.ballNext_[0].vec * (length - player.param.rhythm2 / 2f + player.param.rhythm2 * speedRel / player.param.speed1 * Mathf.Cos(angle) * 0.25f) * player.param.rhythm1 * 1.25f;
                    }
                    else
                    {
                        pointD = posNext - team.ballNext_[0].vec * (length - player.param.rhythm2 + player.param.rhythm2 * speedRel / player.param.speed1 * Mathf.Cos(angle) * 0.25f) * player.param.rhythm1;
                    }
                    player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, pointD));
                    // A drift of more than 0.25 between m_ball and team.ball ends this state with
                    // 20.
                    if (Play.GetLength(this.m_ball.pos, team.ball.pos) > 0.25f)
                    {
                        player.nState = 20;
                    }
                    break;
                }
            case 32:
                {
                    // Run-up speed: two thirds of speed1 in the RESTART modes, speed2 when
                    // fBallSpeedNext exceeds 90% of speedShot, and otherwise at least speed1.
                    if (this.m_nMode == MODE.RESTART1 || this.m_nMode == MODE.RESTART2 || this.m_nMode == MODE.RESTART3 || this.m_nMode == MODE.RESTART4)
                    {
                        player.speed = player.param.speed1 * 2f / 3f;
                    }
                    else if (team.fBallSpeedNext > player.param.speedShot * 0.9f)
                    {
                        player.speed = player.param.speed2;
                    }
                    else
                    {
                        player.speed = this.Max(player.speed, player.param.speed1);
                    }
                    // vecDir points to posKickTo. It replaces ballNext_[0].vec as the direction
                    // the aim point is shifted against.
                    vecDir = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posKickTo));
                    length = Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos);
                    // Here the lead after timeSwing is a flat 250, and bStateSub_[5] also forces
                    // the present ball position.
                    timeKick = team.timeSwing + 250;
                    if (timeKick < this.m_time || player.bStateSub_[5])
                    {
                        posNext = (Vector2)team.ball.pos;
                    }
                    else
                    {
                        posNext = (Vector2)team.ball.pos + team.ball.vec * team.ball.speed * (timeKick - this.m_time);
                    }
                    // A ball faster than speed1 is chased straight at posNext; only a slower ball
                    // gets the offset aim point.
                    if (team.ball.speed > player.param.speed1)
                    {
                        pointD = posNext;
                    }
                    else
                    {
                        angle = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos) - Play.GetAngle(vecDir)));
                        angleMove = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos) - Play.GetAngle(player.move)));
                        angleBall = Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos) - Play.GetAngle(team.ball.vec)));
                        speedRel = Play.GetLength(player.move) * Mathf.Cos(angleMove) - team.ball.speed * Mathf.Cos(angleBall);
                        // The offset uses rhythm2 / 2 or rhythm2 / 1.5 and scales by rhythm1 /
                        // 1.25 or rhythm1 / 1.5, which keeps it smaller than in states 30 and 31.
                        // Example: length 3, rhythm2 1.5, speedRel 0 and rhythm1 1 give (3 − 0.75)
                        // / 1.25 = 1.8 with bStateSub_[0], and (3 − 1) / 1.5 ≈ 1.33 without.
                        if (player.bStateSub_[0])
                        {
                            pointD = posNext - vecDir * (length - player.param.rhythm2 / 2f + player.param.rhythm2 / 2f * speedRel / player.param.speed1 * Mathf.Cos(angle) * 0.25f) * player.param.rhythm1 / 1.25f;
                        }
                        else
                        {
                            pointD = posNext - vecDir * (length - player.param.rhythm2 / 1.5f + player.param.rhythm2 / 1.5f * speedRel / player.param.speed1 * Mathf.Cos(angle) * 0.25f) * player.param.rhythm1 / 1.5f;
                        }
                    }
                    player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, pointD));
                    // Contact needs the ball within 0.5 and within half a height. In addition,
                    // either 250 must have passed since timeSwing, or the one-step predictions of
                    // ball and player must end more than 0.5 apart.
                    if (Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos) < 0.5f && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && (this.m_time - team.timeSwing > 250 || Play.GetLength((Vector2)team.ball.pos + team.ball.vec * team.ball.speed * timeDelta, (Vector2)player.pos + player.move * timeDelta) > 0.5f))
                    {
                        // With bStateSub_[0] and m_bVirtual false, the player goes to state 31 and
                        // team 0 clears m_bKicking; otherwise the contact state is 12.
                        if (!this.m_bVirtual && player.bStateSub_[0])
                        {
                            player.nState = 31;
                            if (!this.m_bVirtual && team.n == 0)
                            {
                                this.m_bKicking = false;
                            }
                        }
                        else
                        {
                            if (this.m_nMode == MODE.RESTART1 || this.m_nMode == MODE.RESTART2 || this.m_nMode == MODE.RESTART3 || this.m_nMode == MODE.RESTART4)
                            {
                                // In RESTART modes the ball is redirected toward a spot 0.15 ahead
                                // of the player along vec. The cast to Vector2 keeps only x and y,
                                // so the height component does not enter vecDir. Ball speed is set
                                // to the offset length, and jump to minus the ball's height.
                                vecDir = (Vector2)new Vector3(player.pos.x + player.vec.x * 0.15f, player.pos.y + player.vec.y * 0.15f, player.param.height * 1.1f) - (Vector2)this.m_ball.pos;
                                this.m_ball.speed = Play.GetLength(vecDir);
                                this.m_ball.vec = Play.GetUnitVector(Play.GetAngle(vecDir));
                                this.m_ball.jump = -this.m_ball.pos.z;
                            }
                            player.nState = 12;
                            break;
                        }
                    }
                    // State 19 when a slide is ready. It needs the same readiness and heading
                    // tests as the general slide, and then either the ball within half a height
                    // with posMoveTo reachable within 250, or, for position 3 against the other
                    // side, reach within 300 (or 400 with a heightCatch above height).
                    if (player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.3926991f && (Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 250f || player.nPosition == 3 && this.m_nLastBallTouch != team.n && (Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 300f || player.heightCatch > player.param.height && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 400f)))
                    {
                        player.nState = 19;
                        break;
                    }
                    // Outside RESTART modes, a drift of m_ball more than 0.5 from team.ball drops
                    // the player to state 20, and team 0 clears m_bKicking.
                    if (Play.GetLength(this.m_ball.pos, team.ball.pos) > 0.5f && this.m_nMode != MODE.RESTART1 && this.m_nMode != MODE.RESTART2 && this.m_nMode != MODE.RESTART3 && this.m_nMode != MODE.RESTART4)
                    {
                        player.nState = 20;
                        if (!this.m_bVirtual && team.n == 0)
                        {
                            this.m_bKicking = false;
                        }
                    }
                    break;
                }
            case 33:
                {
                    // Waits until timeSwing has passed, then moves to state 9.
                    if (team.timeSwing < this.m_time)
                    {
                        player.nState = 9;
                    }
                    break;
                }
            case 34:
                {
                    // A ball slower than a hundredth of speedRun counts as stopped and sends the
                    // player to state 10.
                    if (team.ball.speed < g_base.speedRun / 100f)
                    {
                        player.nState = 10;
                        break;
                    }
                    // Both distances are measured to a point one ball-direction step past
                    // posMoveTo; lengthPrev uses the ball's position one frame earlier. length >
                    // lengthPrev means the ball is now moving away from that point.
                    length = Play.GetLength((Vector2)team.ball.pos, player.posMoveTo + team.ball.vec);
                    lengthPrev = Play.GetLength((Vector2)team.ball.pos - team.ball.vec * team.ball.speed * timeDelta, player.posMoveTo + team.ball.vec);
                    if (length > lengthPrev)
                    {
                        // timeNear is refreshed on every call in which the ball approaches. The
                        // ball must keep moving away for more than 100 after that before the
                        // player switches to 32. GetSlidingPos runs only when the other side
                        // touched last, GetKickPosAndIndex always runs, and both are skipped under
                        // m_bVirtual.
                        if (this.m_time - player.timeNear > 100)
                        {
                            player.nState = 32;
                            if (!this.m_bVirtual)
                            {
                                if (this.m_nLastBallTouch != team.n)
                                {
                                    GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
                                }
                                GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
                            }
                            break;
                        }
                    }
                    else
                    {
                        player.timeNear = this.m_time;
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                    }
                    // Arrival matching. timeReach is the ball's time to posMoveTo, with ball speed
                    // floored at 0.001 so it never divides by zero. Player speed is the player's
                    // own distance over that time, capped at speed2. Example: a ball 10 away at
                    // 0.02 gives 500, so a player 5 away needs 0.01.
                    timeReach = Play.GetLength((Vector2)team.ball.pos, player.posMoveTo) / this.Max(0.001f, team.ball.speed);
                    player.speed = Play.GetLength(player.posMoveTo, (Vector2)player.pos) / this.Max(0.001f, timeReach);
                    player.speed = this.Min(player.speed, player.param.speed2);
                    // When not sliding and at ball height, the player switches to 32 early if the
                    // ball is slow (under twice speedRun) and within 7.5, or if the player is
                    // within 1.5 of posMoveTo, the latter also resetting accelerate. No break
                    // follows, so the checks below can still change the state.
                    if (player.timeSliding == 0 && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f)
                    {
                        if (team.ball.speed < g_base.speedRun * 2f && Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos) < 7.5f)
                        {
                            player.nState = 32;
                            if (!this.m_bVirtual)
                            {
                                if (this.m_nLastBallTouch != team.n)
                                {
                                    GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
                                }
                                GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
                            }
                        }
                        else if (Play.GetLength((Vector2)player.pos, player.posMoveTo) < 1.5f)
                        {
                            player.accelerate = player.param.accelerate1;
                            player.nState = 32;
                            if (!this.m_bVirtual)
                            {
                                if (this.m_nLastBallTouch != team.n)
                                {
                                    GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
                                }
                                GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
                            }
                        }
                    }
                    // Same contact test as state 32, except that the next-step prediction
                    // alternative only counts with bStateSub_[0] clear. The contact state here is
                    // 12, without the RESTART ball placement.
                    if (Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos) < 0.5f && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && (this.m_time - team.timeSwing > 250 || !player.bStateSub_[0] && Play.GetLength((Vector2)team.ball.pos + team.ball.vec * team.ball.speed * timeDelta, (Vector2)player.pos + player.move * timeDelta) > 0.5f))
                    {
                        if (!this.m_bVirtual && player.bStateSub_[0])
                        {
                            player.nState = 31;
                            if (!this.m_bVirtual && team.n == 0)
                            {
                                this.m_bKicking = false;
                            }
                        }
                        else
                        {
                            player.nState = 12;
                        }
                    }
                    // Slide readiness as in state 32 leads to 19. A drift over 0.5 leads to 20,
                    // with team 0 clearing m_bKicking.
                    if (player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.3926991f && (Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 250f || player.nPosition == 3 && this.m_nLastBallTouch != team.n && (Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 300f || player.heightCatch > player.param.height && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 400f)))
                    {
                        player.nState = 19;
                        break;
                    }
                    if (Play.GetLength(this.m_ball.pos, team.ball.pos) > 0.5f)
                    {
                        player.nState = 20;
                        if (!this.m_bVirtual && team.n == 0)
                        {
                            this.m_bKicking = false;
                        }
                    }
                    break;
                }
            case 35:
                {
                    // Commit to a dribble when nothing is queued (nNext 0), this team touched
                    // last, the ball reaches posMoveTo in under 250 at its current speed, and it
                    // is within half a height.
                    if (team.nNext == 0 && this.m_nLastBallTouch == team.n && (int)(Play.GetLength((Vector2)team.ball.pos, player.posMoveTo) / team.ball.speed) < 250 && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f)
                    {
                        // With m_nClicking equal to 1, m_posCursor replaces posMoveTo.
                        if (this.m_nClicking == 1)
                        {
                            player.posMoveTo = this.m_posCursor;
                        }
                        // Record the time elapsed since the swing, then refill team.ball from
                        // m_ball through Clone.
                        team.timeInterval_[0] = this.m_time - team.timeSwing;
                        team.ball.Clone(ref this.m_ball);
                        // angleDribble is in 256ths of a turn: 40.743664 is 128 / π, the inverse
                        // of the π / 128 used to turn it back into vec and angleEye. The int cast
                        // truncates toward zero. Near posMoveTo (under 2) the move heading and
                        // nSpeed 2 are used; otherwise the heading to posMoveTo and nSpeed =
                        // min(4, distance / 2.5), so a distance of 7 gives 2 and 12 gives 4.
                        if (Play.GetLength((Vector2)player.pos, player.posMoveTo) < 2f)
                        {
                            angleDribble = (int)(Play.GetAngle(player.move) * 40.743664f);
                            nSpeed = 2;
                        }
                        else
                        {
                            angleDribble = (int)(Play.GetAngle((Vector2)player.pos, player.posMoveTo) * 40.743664f);
                            nSpeed = this.Min(4, (int)(Play.GetLength((Vector2)player.pos, player.posMoveTo) / 2.5f));
                        }
                        input.nDribbleAngle = (int)angleDribble;
                        input.nSpeed = nSpeed;
                        team.ballNext_[0].vec = Play.GetUnitVector(angleDribble * Mathf.PI / 128f);
                        // After a kick, input.nSpeed is raised to at least 2. GetDribbleSpeed
                        // still receives the local nSpeed, so the raise affects only input.
                        if (this.m_ball.nKick != 0)
                        {
                            input.nSpeed = this.Max(2, input.nSpeed);
                        }
                        team.ballNext_[0].speed = GetDribbleSpeed(nSpeed, ref player);
                        team.ballNext_[0].drive = 0f;
                        team.ballNext_[0].timeKick = 0;
                        team.ballNext_[0].jump = BALL.JUMP;
                        team.inputNext_[0].Clone(ref input);
                        player.posKickTo = player.posMoveTo;
                        team.angleEye = angleDribble * Mathf.PI / 128f;
                        // nNext is 0 on this path, so this caps ballNext_[0].speed at 1.5 ×
                        // speedRun.
                        team.ballNext_[0].speed = this.Min(g_base.speedRun * 1.5f, team.ballNext_[team.nNext].speed);
                        player.accelerate = player.param.accelerate1;
                        player.speed = player.param.speed1;
                        // Enter state 30 at speed1 with sliding cleared. When m_bVirtual is false,
                        // slide and kick positions are then computed for the new plan.
                        player.nState = 30;
                        player.timeSliding = 0;
                        if (!this.m_bVirtual)
                        {
                            GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
                            GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
                        }
                    }
                    else if (team.ball.speed < g_base.speedRun / 100f)
                    {
                        player.nState = 31;
                    }
                    else
                    {
                        // Same approach logic as state 34. After 100 of moving away, own-team
                        // possession goes to 31 at speed1, and the other side's to 20.
                        length = Play.GetLength((Vector2)team.ball.pos, player.posMoveTo + team.ball.vec);
                        lengthPrev = Play.GetLength((Vector2)team.ball.pos - team.ball.vec * team.ball.speed * timeDelta, player.posMoveTo + team.ball.vec);
                        if (length > lengthPrev)
                        {
                            if (this.m_time - player.timeNear > 100)
                            {
                                if (this.m_nLastBallTouch == team.n)
                                {
                                    player.accelerate = player.param.accelerate1;
                                    player.speed = player.param.speed1;
                                    player.nState = 31;
                                }
                                else
                                {
                                    player.nState = 20;
                                }
                                break;
                            }
                        }
                        else
                        {
                            player.timeNear = this.m_time;
                            player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                        }
                        player.accelerate = player.param.accelerate1;
                        // Arrival speed here is based on m_ball rather than team.ball and is
                        // capped at speed1, not speed2.
                        timeReach = Play.GetLength(player.posMoveTo, (Vector2)this.m_ball.pos) / this.Max(0.001f, this.m_ball.speed);
                        player.speed = Play.GetLength(player.posMoveTo, (Vector2)player.pos) / this.Max(0.001f, timeReach);
                        player.speed = this.Min(player.speed, player.param.speed1);
                    }
                    break;
                }
            case 36:
                {
                    // Same handover to 17 as in state 30.
                    if (!this.m_bVirtual && this.m_nLastBallTouch != team.n && player.nPosition != 3 && this.m_player_[nOther, this.m_team_[nOther].nSel].nAnimMotion >= 10 && Play.GetLength((Vector2)this.m_player_[nOther, this.m_team_[nOther].nSel].pos, player.posMoveTo) < Play.GetLength((Vector2)player.pos, player.posMoveTo))
                    {
                        player.nState = 17;
                        break;
                    }
                    // On a stopped ball, or a ball moving away from posMoveTo for more than 100,
                    // the player clears timeSliding, refills team.ball from m_ball, and returns to
                    // state 30 with a new kick position.
                    if (team.ball.speed < g_base.speedRun / 100f)
                    {
                        player.timeSliding = 0;
                        team.ball.Clone(ref this.m_ball);
                        player.nState = 30;
                        if (!this.m_bVirtual)
                        {
                            GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
                        }
                        break;
                    }
                    length = Play.GetLength((Vector2)team.ball.pos, player.posMoveTo);
                    lengthPrev = Play.GetLength((Vector2)team.ball.pos - team.ball.vec * team.ball.speed * timeDelta, player.posMoveTo);
                    if (length > lengthPrev)
                    {
                        if (this.m_time - player.timeNear > 100)
                        {
                            player.timeSliding = 0;
                            team.ball.Clone(ref this.m_ball);
                            player.nState = 30;
                            if (!this.m_bVirtual)
                            {
                                GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
                            }
                            break;
                        }
                    }
                    else
                    {
                        player.timeNear = this.m_time;
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                    }
                    // Within 1 of posMoveTo the player runs at speed1 unless m_ball has nKick 2.
                    // Otherwise arrival matching applies as in state 34, capped at half speed1
                    // when the other side touched last with nKick 2, and at speed1 in other cases.
                    if (Play.GetLength((Vector2)team.ball.pos, player.posMoveTo) < 1f && this.m_ball.nKick != 2)
                    {
                        player.speed = player.param.speed1;
                    }
                    else
                    {
                        timeReach = Play.GetLength(player.posMoveTo, (Vector2)team.ball.pos) / this.Max(0.001f, team.ball.speed);
                        player.speed = Play.GetLength(player.posMoveTo, (Vector2)player.pos) / this.Max(0.001f, timeReach);
                        if (this.m_nLastBallTouch != team.n && this.m_ball.nKick == 2)
                        {
                            player.speed = this.Min(player.speed, player.param.speed1 * 0.5f);
                        }
                        else
                        {
                            player.speed = this.Min(player.speed, player.param.speed1);
                        }
                    }
                    // Position 3 against nKick 2: with the ball within lengthDefence and at ball
                    // height, the player faces it at speed1 and goes straight to state 5.
                    if (player.nPosition == 3 && this.m_ball.nKick == 2 && Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos) < player.param.lengthDefence && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f)
                    {
                        player.speed = player.param.speed1;
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos));
                        player.nState = 5;
                        break;
                    }
                    // Contact test as in state 30 without the timeKick condition. On success the
                    // player faces the ball at speed1 and stops at state 5.
                    if ((Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos + player.vec * 0.25f) < 0.65f || Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos) < (this.m_nLastBallTouch == team.n ? player.param.lengthDribble : player.param.lengthDefence) && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(team.ballNext_[0].vec) - Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos))) > Mathf.PI / 2 && Mathf.Abs(team.ball.pos.z - (player.pos.z - player.param.height / 4f)) < player.param.height / 4f) && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f)
                    {
                        player.speed = player.param.speed1;
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos));
                        player.nState = 5;
                        break;
                    }
                    // Position-3 slide test as in state 30 minus the speed-match term. State 18 is
                    // set only when nCatchAuto is not 1, but the case ends here either way.
                    if (player.nPosition == 3 && this.m_nLastBallTouch != team.n && this.m_ball.nKick > 0 && player.timeSliding != 0 && !player.bStateSub_[4] && (player.timeSliding - 50 < this.m_time || player.speed < g_base.speedRun / 6f || Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.5235988f) && (player.timeSliding - 300 < this.m_time || Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 300f || player.heightCatch > player.param.height && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 400f))
                    {
                        if (team.nCatchAuto != 1)
                        {
                            player.nState = 18;
                        }
                        break;
                    }
                    // General slide, limited here to players who are not position 3 or whose team
                    // touched last.
                    if ((player.nPosition != 3 || this.m_nLastBallTouch == team.n) && player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.3926991f && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 250f)
                    {
                        player.nState = 18;
                        break;
                    }
                    if (Play.GetLength(this.m_ball.pos, team.ball.pos) > 0.25f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(this.m_ball.vec) - Play.GetAngle(team.ball.vec))) > 0.5235988f)
                    {
                        player.nState = 20;
                    }
                    break;
                }
            case 37:
                {
                    length = Play.GetLength((Vector2)player.pos, player.posMoveTo);
                    // Here the player is tested, not the ball. lengthPrev uses the player's
                    // position one frame back, so length > lengthPrev means it is moving away from
                    // posMoveTo. This only counts once 300 have passed since the swing.
                    lengthPrev = Play.GetLength((Vector2)player.pos - player.move * timeDelta, player.posMoveTo);
                    if (this.m_time - team.timeSwing > 300 && length > lengthPrev)
                    {
                        if (this.m_time - player.timeNear > 100)
                        {
                            player.nState = 20;
                            break;
                        }
                    }
                    else
                    {
                        player.timeNear = this.m_time;
                    }
                    // Heading is refreshed toward posMoveTo only after 75 have passed since
                    // timePress; before that the player keeps its current vec.
                    if (this.m_time - team.timePress > 75)
                    {
                        player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, player.posMoveTo));
                    }
                    // The contact, position-3 slide and general slide tests follow state 30's,
                    // without its timeKick condition.
                    if ((Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos + player.vec * 0.25f) < 0.65f || Play.GetLength((Vector2)team.ball.pos, (Vector2)player.pos) < (this.m_nLastBallTouch == team.n ? player.param.lengthDribble : player.param.lengthDefence) && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(team.ballNext_[0].vec) - Play.GetAngle((Vector2)player.pos, (Vector2)team.ball.pos))) > Mathf.PI / 2 && Mathf.Abs(team.ball.pos.z - (player.pos.z - player.param.height / 4f)) < player.param.height / 4f) && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f)
                    {
                        player.nState = 5;
                        break;
                    }
                    if (player.nPosition == 3 && this.m_nLastBallTouch != team.n && this.m_ball.nKick > 0 && player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && (player.timeSliding - 50 < this.m_time || player.speed < g_base.speedRun / 6f || Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.5235988f) && (player.timeSliding - 300 < this.m_time || Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 300f || player.heightCatch > player.param.height && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 400f))
                    {
                        player.nState = 18;
                        break;
                    }
                    if (player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.3926991f && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 250f)
                    {
                        player.nState = 18;
                    }
                    break;
                }
            case 38:
                {
                    length = Play.GetLength((Vector2)team.ball.pos, player.posMoveTo);
                    lengthPrev = Play.GetLength((Vector2)team.ball.pos - team.ball.vec * team.ball.speed * timeDelta, player.posMoveTo);
                    // Once 300 have passed since timePress, a ball moving away from posMoveTo for
                    // more than 100 restarts timePress, clears nNext and moves the player to 39.
                    if (this.m_time - team.timePress > 300 && length > lengthPrev)
                    {
                        if (this.m_time - player.timeNear > 100)
                        {
                            team.timePress = this.m_time;
                            team.nNext = 0;
                            player.nState = 39;
                            break;
                        }
                    }
                    else
                    {
                        player.timeNear = this.m_time;
                    }
                    if (player.nPosition == 3 && this.m_nLastBallTouch != team.n)
                    {
                        // Position 3 against the other side. vecUp comes from GetUnitVector with
                        // the heading of vecLean (just set to move) and π/2 − angleLean, giving
                        // three probe points: pos, and pos ± vecUp × height/4. A ball within 0.75
                        // of any of them means state 6.
                        player.vecLean = player.move;
                        vecUp = Play.GetUnitVector(Play.GetAngle(player.vecLean), Mathf.PI / 2 - player.angleLean);
                        if (Play.GetLength(this.m_ball.pos, player.pos) < 0.75f || Play.GetLength(this.m_ball.pos, player.pos + vecUp * player.param.height * 2f / 8f) < 0.75f || Play.GetLength(this.m_ball.pos, player.pos - vecUp * player.param.height * 2f / 8f) < 0.75f)
                        {
                            player.nState = 6;
                            break;
                        }
                        // Higher touch: the player moves within π/2 of ballNext_[0].vec, vecTouch
                        // is longer than a quarter height, and the ball is within 0.75 of the
                        // 3/8-height probe. A fast ball (over 90% of speedShot) or a click within
                        // 200 gives state 7, otherwise 6.
                        if (Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.move) - Play.GetAngle(team.ballNext_[0].vec))) < Mathf.PI / 2 && Play.GetLength(player.vecTouch) > player.param.height * 2f / 8f && Play.GetLength(this.m_ball.pos, player.pos + vecUp * player.param.height * 3f / 8f) < 0.75f)
                        {
                            if (this.m_ball.speed > player.param.speedShot * 0.9f || this.m_time - team.timeClick < 200)
                            {
                                player.nState = 7;
                            }
                            else
                            {
                                player.nState = 6;
                            }
                            break;
                        }
                        // angleLean = min(π/2, atan2(horizontal length of vecTouch, vecTouch.z)),
                        // the tilt of vecTouch from the z axis; equal horizontal and z parts give
                        // π/4. It only ever grows here, and each increase resets angleLeanMove.
                        angleLean = this.Min(Mathf.PI / 2, Mathf.Atan2(Play.GetLength((Vector2)player.vecTouch), player.vecTouch.z));
                        if (player.angleLean < angleLean)
                        {
                            player.angleLean = angleLean;
                            player.angleLeanMove = 0f;
                        }
                    }
                    else
                    {
                        // Other players probe along the heading of move at height 0.18: the ball
                        // within 0.6 of pos itself, or within 0.45 of points a quarter and three
                        // eighths of a height ahead.
                        vecUp = Play.GetUnitVector(Play.GetAngle(player.move));
                        if (Play.GetLength(this.m_ball.pos, player.pos) < 0.6f || Play.GetLength(this.m_ball.pos, new Vector3(player.pos.x, player.pos.y, 0.18f) + vecUp * player.param.height * 2f / 8f) < 0.45f || Play.GetLength(this.m_ball.pos, new Vector3(player.pos.x, player.pos.y, 0.18f) + vecUp * player.param.height * 3f / 8f) < 0.45f)
                        {
                            player.nState = 6;
                            break;
                        }
                        if (Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.move) - Play.GetAngle(team.ballNext_[0].vec))) < Mathf.PI / 2 && Play.GetLength((Vector2)player.vecTouch) > player.param.height * 2f / 8f && Play.GetLength(this.m_ball.pos, new Vector3(player.pos.x, player.pos.y, 0.18f) + vecUp * player.param.height * 3f / 8f) < 0.45f)
                        {
                            if (this.m_ball.speed > player.param.speedShot * 0.9f || this.m_time - team.timeClick < 200)
                            {
                                player.nState = 7;
                            }
                            else
                            {
                                player.nState = 6;
                            }
                            break;
                        }
                    }
                    // After 300 since timePress with no lean, the player gives up: speed1, nNext
                    // cleared, then 31 for own possession or 20 otherwise.
                    if (this.m_time - team.timePress > 300 && player.angleLean == 0f)
                    {
                        player.speed = player.param.speed1;
                        team.nNext = 0;
                        if (this.m_nLastBallTouch == team.n)
                        {
                            player.nState = 31;
                        }
                        else
                        {
                            player.nState = 20;
                        }
                    }
                    break;
                }
            case 39:
                {
                    // After 250 since timePress with no lean, the player faces m_ball's direction,
                    // pos.z goes to half height, and the state-31 deceleration resets.
                    // fPlayerDownSpeedValue, from GetPlayerDSpeed scaled by timeDelta / 16,
                    // becomes the per-call growth of speedPlayerDown there.
                    if (this.m_time - team.timePress > 250 && player.angleLean == 0f)
                    {
                        player.vec = this.m_ball.vec;
                        player.pos.z = player.param.height / 2f;
                        team.speedPlayerDown = 0f;
                        team.fPlayerDownSpeedValue = GetPlayerDSpeed(player.speed, this.m_ball.speed) * timeDelta / 16f;
                        if (this.m_nLastBallTouch == team.n)
                        {
                            player.nState = 31;
                        }
                        else
                        {
                            player.nState = 20;
                        }
                    }
                    break;
                }
            case 40:
                {
                    length = Play.GetLength((Vector2)team.ball.pos, player.posMoveTo);
                    lengthPrev = Play.GetLength((Vector2)team.ball.pos - team.ball.vec * team.ball.speed * timeDelta, player.posMoveTo);
                    // Unlike state 38, the moving-away exit needs a nonzero angleLean and has no
                    // 300 wait. It goes to 39, and team 0 clears m_bKicking.
                    if (player.angleLean != 0f && length > lengthPrev)
                    {
                        if (this.m_time - player.timeNear > 100)
                        {
                            team.timePress = this.m_time;
                            team.nNext = 0;
                            player.nState = 39;
                            if (!this.m_bVirtual && team.n == 0)
                            {
                                this.m_bKicking = false;
                            }
                            break;
                        }
                    }
                    else
                    {
                        player.timeNear = this.m_time;
                    }
                    if (player.nPosition == 3 && this.m_nLastBallTouch != team.n)
                    {
                        player.vecLean = player.move;
                        vecUp = Play.GetUnitVector(Play.GetAngle(player.vecLean), Mathf.PI / 2 - player.angleLean);
                        // The probes mirror state 38 with distances 0.675, 0.45 and 0.45 (and 0.5
                        // for the higher touch), and they lead to 12 instead of 6.
                        if (Play.GetLength(this.m_ball.pos, player.pos) < 0.675f || Play.GetLength(this.m_ball.pos, player.pos + vecUp * player.param.height * 2f / 8f) < 0.45f || Play.GetLength(this.m_ball.pos, player.pos + vecUp * player.param.height * 3f / 8f) < 0.45f)
                        {
                            player.nState = 12;
                            break;
                        }
                        if (Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.move) - Play.GetAngle(team.ballNext_[0].vec))) < Mathf.PI / 2 && Play.GetLength(player.vecTouch) > player.param.height * 2f / 8f && Play.GetLength(this.m_ball.pos, player.pos + vecUp * player.param.height * 3f / 8f) < 0.5f)
                        {
                            if (this.m_ball.speed > player.param.speedShot * 0.9f || this.m_time - team.timeClick < 200)
                            {
                                player.nState = 7;
                            }
                            else
                            {
                                player.nState = 12;
                            }
                            break;
                        }
                    }
                    else
                    {
                        vecUp = Play.GetUnitVector(Play.GetAngle(player.move));
                        if (Play.GetLength(this.m_ball.pos, player.pos) < 0.675f || Play.GetLength(this.m_ball.pos, new Vector3(player.pos.x, player.pos.y, 0.18f) + vecUp * player.param.height * 2f / 8f) < 0.45f || Play.GetLength(this.m_ball.pos, new Vector3(player.pos.x, player.pos.y, 0.18f) + vecUp * player.param.height * 3f / 8f) < 0.45f)
                        {
                            // Contact more than 200 after timePress also multiplies fBallSpeedNext
                            // by 0.75.
                            player.nState = 12;
                            if (this.m_time - team.timePress > 200)
                            {
                                team.fBallSpeedNext *= 0.75f;
                            }
                            break;
                        }
                        if (Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.move) - Play.GetAngle(team.ballNext_[0].vec))) < Mathf.PI / 2 && Play.GetLength((Vector2)player.vecTouch) > player.param.height * 2f / 8f && Play.GetLength(this.m_ball.pos, new Vector3(player.pos.x, player.pos.y, 0.18f) + vecUp * player.param.height * 3f / 8f) < 0.45f)
                        {
                            if (this.m_ball.speed > player.param.speedShot * 0.9f || this.m_time - team.timeClick < 200)
                            {
                                player.nState = 7;
                            }
                            else
                            {
                                player.nState = 12;
                            }
                            if (this.m_time - team.timePress > 200)
                            {
                                team.fBallSpeedNext *= 0.75f;
                            }
                            break;
                        }
                    }
                    // The timeout here is 350. As in state 38, the player leaves for 31 or 20, and
                    // team 0 also clears m_bKicking.
                    if (this.m_time - team.timePress > 350 && player.angleLean == 0f)
                    {
                        player.speed = player.param.speed1;
                        team.nNext = 0;
                        if (this.m_nLastBallTouch == team.n)
                        {
                            player.nState = 31;
                        }
                        else
                        {
                            player.nState = 20;
                        }
                        if (!this.m_bVirtual && team.n == 0)
                        {
                            this.m_bKicking = false;
                        }
                    }
                    break;
                }
            case 41:
                {
                    // Wait 750 after timeLost, or 500 when bStateSub_[10] is clear.
                    if (this.m_time - player.timeLost > 750 || !player.bStateSub_[10] && this.m_time - player.timeLost > 500)
                    {
                        // For the selected player, each of the first m_nPlayerCount2_[team.n]
                        // teammates in state 43 is first returned to 0, so within this call at
                        // most this player ends in 43. It takes 43 only when IsFieldArea is true
                        // for the ball, the other side touched last, and bStateSub_[8] is clear.
                        if (team.nSel == player.i)
                        {
                            for (j = 0; j < this.m_nPlayerCount2_[team.n]; j++)
                            {
                                if (this.m_player_[team.n, j].nState == 43)
                                {
                                    this.m_player_[team.n, j].nState = 0;
                                }
                            }
                            if (!IsFieldArea((Vector2)this.m_ball.pos) || this.m_nLastBallTouch == team.n || player.bStateSub_[8])
                            {
                                player.nState = 0;
                            }
                            else
                            {
                                player.nState = 43;
                            }
                        }
                        else
                        {
                            player.nState = 0;
                        }
                        // bStateSub_[10] is cleared whichever state follows.
                        player.bStateSub_[10] = false;
                    }
                    break;
                }
            case 43:
                {
                    // posTarget starts at the input point. In modes 18 and 17, when m_nRestart is
                    // not this team, only its y is replaced by the y of GetGoalPos(0) or
                    // GetGoalPos(1).
                    posTarget = new Vector2(input.nX, input.nY);
                    if (this.m_nMode == 18 && this.m_nRestart != team.n)
                    {
                        posTarget.y = GetGoalPos(0).y;
                    }
                    else if (this.m_nMode == 17 && this.m_nRestart != team.n)
                    {
                        posTarget.y = GetGoalPos(1).y;
                    }
                    else if (this.m_nMode != MODE.PLAYON && this.m_nMode != MODE.RESTART1 && this.m_nMode != MODE.RESTART2 && this.m_nMode != MODE.RESTART3 && this.m_nMode != MODE.RESTART4 && this.m_nRestart != team.n && Play.GetLength((Vector2)this.m_ball.pos, (Vector2)player.pos) < PitchDimensions.lengthFreeKick)
                    {
                        posTarget = GetFarPos((Vector2)this.m_ball.pos, (Vector2)player.pos, posTarget, PitchDimensions.lengthFreeKick + 1f);
                    }
                    player.vec = Play.GetUnitVector(Play.GetAngle((Vector2)player.pos, posTarget));
                    length = Play.GetLength((Vector2)player.pos, posTarget);
                    // nMSpeed of 0 or below steers to posTarget with the usual braking test and
                    // distance bands.
                    if (input.nMSpeed <= 1)
                    {
                        if (input.nMSpeed <= 0)
                        {
                            accelerate = player.param.accelerate1;
                            if (length < 0.5f || length * timeDelta < Play.Pow2(player.speed * timeDelta) / (2f * player.accelerate * timeDelta))
                            {
                                player.speed = 0f;
                                player.accelerate = accelerate * 0.5f;
                            }
                            else
                            {
                                if (length < 2.5f)
                                {
                                    player.speed = player.param.speed1 * 0.25f;
                                }
                                else if (length < 5f)
                                {
                                    player.speed = player.param.speed1 * 0.5f;
                                }
                                else
                                {
                                    player.speed = player.param.speed1;
                                }
                                player.accelerate = accelerate;
                            }
                        }
                        else
                        {
                            // nMAngle counts sixteenths of a turn offset by 8: 8 is angle 0 and 12
                            // is π/2. The player runs at the mean of speed2 and speed3 while
                            // posTarget lies within 2π/3 of that angle, and stands otherwise.
                            angle = (input.nMAngle - 8) * 0.3926991f;
                            if (Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, posTarget) - angle)) <= 2.0943952f)
                            {
                                player.speed = (player.param.speed2 + player.param.speed3) / 2f;
                            }
                            else
                            {
                                player.speed = 0f;
                            }
                            player.accelerate = player.param.accelerate1;
                        }
                    }
                    else
                    {
                        // An nMSpeed of 2 or more uses the same angle rule, but with accelerate2.
                        angle = (input.nMAngle - 8) * 0.3926991f;
                        if (Mathf.Abs(Play.GetCalcAngle(Play.GetAngle((Vector2)player.pos, posTarget) - angle)) <= 2.0943952f)
                        {
                            player.speed = (player.param.speed2 + player.param.speed3) / 2f;
                        }
                        else
                        {
                            player.speed = 0f;
                        }
                        player.accelerate = player.param.accelerate2;
                    }
                    // Player and m_ball are both projected 250 ahead along their current motion.
                    // If they meet within 0.75 and at ball height, input is rewritten toward
                    // m_posCursor: nState 1, nDrive and nVAngle 0, dribble angle in 256ths of a
                    // turn, nSpeed = distance / 2.5 clamped to 1..15, nPlayer -1, nCatchAuto -1
                    // and bDribbleAuto false.
                    pointD = (Vector2)player.pos + player.move * 250f;
                    posNext = (Vector2)this.m_ball.pos + this.m_ball.vec * this.m_ball.speed * 250f;
                    if (Play.GetLength(pointD, posNext) < 0.75f && Mathf.Abs(this.m_ball.pos.z - player.pos.z) < player.param.height / 2f)
                    {
                        input.nX = (int)this.m_posCursor.x;
                        input.nY = (int)this.m_posCursor.y;
                        input.nDrive = 0;
                        input.nState = 1;
                        input.nDribbleAngle = (int)(Play.GetAngle((Vector2)player.pos, this.m_posCursor) * 40.743664f);
                        input.nVAngle = 0;
                        input.nSpeed = this.Max(1, this.Min(15, (int)(Play.GetLength((Vector2)player.pos, this.m_posCursor) / 2.5f)));
                        input.nPlayer = -1;
                        team.nCatchAuto = -1;
                        team.bDribbleAuto = false;
                    }
                    // nCatchAuto may just have been set to -1 above, so after an input rewrite the
                    // position-3 slide is not blocked by the nCatchAuto != 1 test.
                    if (player.nPosition == 3 && this.m_nLastBallTouch != team.n && this.m_ball.nKick > 0 && player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && (player.timeSliding - 50 < this.m_time || player.speed < g_base.speedRun / 6f || Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.5235988f) && (player.timeSliding - 300 < this.m_time || Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 300f || player.heightCatch > player.param.height && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 400f))
                    {
                        if (team.nCatchAuto != 1)
                        {
                            player.nState = 18;
                        }
                    }
                    else if (player.timeSliding != 0 && !player.bStateSub_[4] && Mathf.Abs(player.speed - Play.GetLength(player.move)) < g_base.speedRun / 6f && Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(player.vec) - Play.GetAngle(player.move))) < 0.3926991f && Mathf.Abs(team.ball.pos.z - player.pos.z) < player.param.height / 2f && Play.GetLength((Vector2)player.pos, player.posMoveTo) < Play.GetLength(player.move) * 250f)
                    {
                        player.nState = 18;
                    }
                    break;
                }
            case 44:
            case 45:
                {
                    // State 45 also decays speed by a fiftieth of accelerate1 per time unit and
                    // returns to 0 below a fifth of speedRun.
                    if (player.nState == 45)
                    {
                        player.speed -= player.param.accelerate1 / 50f * timeDelta;
                        if (player.speed < g_base.speedRun / 5f)
                        {
                            player.nState = 0;
                        }
                    }
                    // Within 1.5 of a side of the warm-up area (m_widthWarmup by m_heightWarmup,
                    // centred on 0) and heading outward, vec snaps to the axis along that side,
                    // keeping its sign there, and the state becomes 24. Both edges can fire in one
                    // call, and the later one wins.
                    if (player.pos.x < -this.m_widthWarmup / 2f + 1.5f && player.vec.x < 0f || player.pos.x > this.m_widthWarmup / 2f - 1.5f && player.vec.x > 0f)
                    {
                        if (player.vec.y > 0f)
                        {
                            player.vec = new Vector2(0f, 1f);
                        }
                        else
                        {
                            player.vec = new Vector2(0f, -1f);
                        }
                        player.nState = 24;
                    }
                    if (player.pos.y < -this.m_heightWarmup / 2f + 1.5f && player.vec.y < 0f || player.pos.y > this.m_heightWarmup / 2f - 1.5f && player.vec.y > 0f)
                    {
                        if (player.vec.x > 0f)
                        {
                            player.vec = new Vector2(1f, 0f);
                        }
                        else
                        {
                            player.vec = new Vector2(-1f, 0f);
                        }
                        player.nState = 24;
                    }
                    // A last touch by the other side overrides all of this with state 0.
                    if (this.m_nLastBallTouch != team.n)
                    {
                        player.nState = 0;
                    }
                    break;
                }
            case 46:
                {
                    // The player returns to 0 once move slows below a tenth of speedRun.
                    if (Play.GetLength(player.move) < g_base.speedRun / 10f)
                    {
                        player.nState = 0;
                    }
                    break;
                }
            case 47:
                {
                    // When bStateSub_[4] clears, the animation goes back to motion 0 through
                    // SetAnimTrack and the state to 0.
                    if (!player.bStateSub_[4])
                    {
                        player.nAnimMotion = 0;
                        this.SetAnimTrack(team.n, player.i, player.nAnimMotion);
                        player.nState = 0;
                    }
                    break;
                }
        }
        // Second pass when m_bVirtual is false. It acts on whatever nState now holds, whether set
        // by the switch above or already held on entry.
        if (!this.m_bVirtual)
        {
            switch (player.nState)
            {
                case 5:
                case 6:
                case 7:
                    {
                        // A state-5 player whose team.ball has drifted more than 0.25 from m_ball
                        // drops to 20.
                        if (player.nState == 5 && Play.GetLength(this.m_ball.pos, team.ball.pos) > 0.25f)
                        {
                            player.nState = 20;
                            break;
                        }
                        // Deflection check when the other side touched last and m_ball has nKick
                        // set within 1000 of its timeKick. A new BALL is filled from m_ball by
                        // Clone and passed by ref to IsHitPole, with the player's position and
                        // height and a length of 0.75, or 1 when nKick is 2.
                        if (this.m_nLastBallTouch != team.n && this.m_ball.nKick != 0 && this.m_time - this.m_ball.timeKick < 1000)
                        {
                            Play.BALL ball = new Play.BALL();
                            ball.Clone(ref this.m_ball);
                            if (this.m_ball.nKick != 2)
                            {
                                length = 0.75f;
                            }
                            else
                            {
                                length = 1f;
                            }
                            // Deflect when IsHitPole is true and m_ball.vec differs by more than
                            // π/16 from the reverse of the test ball's vec, provided the kick is
                            // under 300 old or the player is not position 3.
                            if (IsHitPole(ref ball, (Vector2)player.pos, player.param.height, length) && (Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(this.m_ball.vec) - Play.GetAngle(-ball.vec))) > 0.19634955f && this.m_time - this.m_ball.timeKick < 300 || Mathf.Abs(Play.GetCalcAngle(Play.GetAngle(this.m_ball.vec) - Play.GetAngle(-ball.vec))) > 0.19634955f && player.nPosition != 3))
                            {
                                // The player gets a third of jump1, CollidePlayer2 runs and the
                                // state becomes 7. The test ball's direction, with a quarter of
                                // its speed (0.15 for position 3), seeds ballNext_[0].
                                player.jump = player.param.jump1 / 3f;
                                this.CollidePlayer2(ref player);
                                player.nState = 7;
                                team.ballNext_[0].vec = ball.vec;
                                team.ballNext_[0].speed = ball.speed;
                                if (player.nPosition != 3)
                                {
                                    team.ballNext_[0].speed = team.ballNext_[0].speed * 0.25f;
                                }
                                else
                                {
                                    team.ballNext_[0].speed = team.ballNext_[0].speed * 0.15f;
                                }
                            }
                        }
                        break;
                    }
                case 12:
                    {
                        // Outside the RESTART modes, state 12 falls to 20 once m_ball drifts more
                        // than 0.25 from team.ball.
                        if (this.m_nMode != MODE.RESTART1 && this.m_nMode != MODE.RESTART2 && this.m_nMode != MODE.RESTART3 && this.m_nMode != MODE.RESTART4 && Play.GetLength(this.m_ball.pos, team.ball.pos) > 0.25f)
                        {
                            player.nState = 20;
                        }
                        break;
                    }
            }
        }
    }
}
