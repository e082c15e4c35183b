/*
 * Turns each player's simulated state into the pose shown on screen. CalcPlayerAnim picks an
 * animation track from the player's speed, the direction to the ball and the current action
 * window, and advances fAnimTime. SetAnimTrack maps the track number to a clip name in
 * m_sAnimation_ and starts that clip. DrawPlayer reads the PLAYER fields to build lean rotations
 * (qTop, qBottom), the body yaw (qWorld) and a head turn (qLook), then places the mesh and sets
 * the clip time. DrawPlayer2 multiplies those rotations onto the head, spine and pelvis bones'
 * current rotations, so each call adds them again on top of whatever pose the bones already hold.
 * Angles are kept in radians and turned into degrees for Quaternion.AngleAxis.
 */
using UnityEngine;

public partial class Play : MonoBehaviour
{
    private void DrawPlayer(ref PLAYER player, int n, int i)
    {
        float angleLeanPelvis, angle, angleKick, angleAnimAdj, angle1, angle2;
        Vector2 unit;
        Quaternion qLean, qAnimAdj, q2;
        // bSlow is true when the player moves slower than a fifth of run speed.
        bool bSlow = GetLength(player.move) < g_base.speedRun / 5.0f;

        // While bStateSub_[4] is set and the player is nearly still, pelvis lean is cancelled
        // completely.
        if (player.bStateSub_[4] && bSlow)
        {
            angleLeanPelvis = 0;
        }
        else
        {
            // Lean strength is the length of vecMotionLean scaled by 16, so a length of 0.001
            // gives 0.016 radians before the per-axis gains below.
            angleLeanPelvis = GetLength(player.vecMotionLean) * 16;
        }
        if (bSlow)
        {
            // The angle is taken relative to the lean direction, so unit splits the lean into
            // parts along the facing and across it; a slow player measures from the direction to
            // the ball, a moving one from its move direction.
            angle = GetAngle(player.pos, m_ball.pos) - GetAngle(player.vecMotionLean);
        }
        else
        {
            angle = GetAngle(player.move) - GetAngle(player.vecMotionLean);
        }
        unit = GetUnitVector(angle);
        // SPEED1 picks a set of gains; the default and case 1 differ only in the Z gains (70/210
        // against 75/225). Example with the default: a lean of 0.016 and unit.y of 1 turns qTop by
        // -0.016*70 = -1.12 rad, about -64 degrees, about Z. qBottom always uses a larger gain
        // than qTop and the opposite sign about -Y, so the hips counter-rotate against the chest.
        switch (SPEED1)
        {
            default:
                player.qTop = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 70 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qTop = player.qTop * Quaternion.AngleAxis(-angleLeanPelvis * unit.x * 60 * 180 / Mathf.PI, new Vector3(0,-1,0));
                player.qBottom = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 210 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qBottom = player.qBottom * Quaternion.AngleAxis(angleLeanPelvis * unit.x * 180 * 180 / Mathf.PI, new Vector3(0,-1,0));
                break;
            case 2:
                player.qTop = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 85 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qTop = player.qTop * Quaternion.AngleAxis(-angleLeanPelvis * unit.x * 70 * 180 / Mathf.PI, new Vector3(0,-1,0));
                player.qBottom = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 240 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qBottom = player.qBottom * Quaternion.AngleAxis(angleLeanPelvis * unit.x * 195 * 180 / Mathf.PI, new Vector3(0,-1,0));
                break;
            case 3:
                player.qTop = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 65 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qTop = player.qTop * Quaternion.AngleAxis(-angleLeanPelvis * unit.x * 50 * 180 / Mathf.PI, new Vector3(0,-1,0));
                player.qBottom = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 195 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qBottom = player.qBottom * Quaternion.AngleAxis(angleLeanPelvis * unit.x * 150 * 180 / Mathf.PI, new Vector3(0,-1,0));
                break;
            case 1:
                player.qTop = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 75 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qTop = player.qTop * Quaternion.AngleAxis(-angleLeanPelvis * unit.x * 60 * 180 / Mathf.PI, new Vector3(0,-1,0));
                player.qBottom = Quaternion.AngleAxis(-angleLeanPelvis * unit.y * 225 * 180 / Mathf.PI, new Vector3(0,0,1));
                player.qBottom = player.qBottom * Quaternion.AngleAxis(angleLeanPelvis * unit.x * 180 * 180 / Mathf.PI, new Vector3(0,-1,0));
                break;
        }

        // Body yaw: a moving player faces its move direction; a slow one faces angleEye when
        // bStateSub_[0] is set, and otherwise faces the ball.
        if (!bSlow)
        {
            angle = GetAngle(player.move);
        }
        else if (player.bStateSub_[0])
        {
            angle = m_team_[n].angleEye;
        }
        else
        {
            angle = GetAngle(player.pos, m_ball.pos);
        }

        angleAnimAdj = 0;
        // From the start of an action to its kick time, the facing can be bent toward the kick
        // line posMoveTo→posKickTo.
        if (player.timeAnimBegin <= m_time && m_time <= player.timeAnimKick)
        {
            // Per SetAnimTrack, these tracks are PushKickR, PushKick, HeadingR and Heading; the
            // body faces straight down the kick line.
            if (player.nAnimMotion == 13 || player.nAnimMotion == 28 || player.nAnimMotion == 15 || player.nAnimMotion == 30)
            {
                angle = GetAngle(player.posMoveTo, player.posKickTo);
            }
            // For the R-suffixed kick tracks (10, 11, 12, 14), if the kick line lies more than a
            // quarter turn on the negative side of the facing, the facing is pulled to a quarter
            // turn from it, so that side is never farther than 90 degrees.
            if (player.nAnimMotion == 10 || player.nAnimMotion == 11 || player.nAnimMotion == 12 || player.nAnimMotion == 14)
            {
                angleKick = GetAngle(player.posMoveTo, player.posKickTo);
                if (GetCalcAngle(angleKick - angle) < -Mathf.PI / 2)
                {
                    angle = GetCalcAngle(angleKick + Mathf.PI / 2);
                }
            }
            // This mirrors the check above for the unsuffixed kick tracks, limiting the positive
            // side.
            if (player.nAnimMotion == 25 || player.nAnimMotion == 26 || player.nAnimMotion == 27 || player.nAnimMotion == 29)
            {
                angleKick = GetAngle(player.posMoveTo, player.posKickTo);
                if (GetCalcAngle(angleKick - angle) > Mathf.PI / 2)
                {
                    angle = GetCalcAngle(angleKick - Mathf.PI / 2);
                }
            }
            // angleAnimAdj grows linearly with the time since the action began. For example, 200
            // time units at an angleAdjust of 0.001 gives 0.2 rad.
            angleAnimAdj = (m_time - player.timeAnimBegin) * player.angleAdjust;
        }
        else if (player.timeAnimKick <= m_time && m_time <= player.timeAnimEnd)
        {
            if (player.nAnimMotion == 13 || player.nAnimMotion == 28 || player.nAnimMotion == 15 || player.nAnimMotion == 30)
            {
                angle = GetAngle(player.posMoveTo, player.posKickTo);
            }
            // After the kick the twist stays fixed at the value it had reached at kick time.
            angleAnimAdj = (player.timeAnimKick - player.timeAnimBegin) * player.angleAdjust;
        }
        // qLean tilts the whole body by angleLean about the horizontal axis (vecLean.y, 0,
        // -vecLean.x), which is perpendicular to vecLean once 2D x maps to Unity X and 2D y to
        // Unity Z.
        qLean = Quaternion.AngleAxis(player.angleLean * 180 / Mathf.PI, new Vector3(player.vecLean.y, 0, - player.vecLean.x));
        // Headers apply 60% of the twist to angle1 and all of it to angle2; every other motion
        // does the opposite. angle1 is reused at the end as the reference for the head turn.
        if (player.nAnimMotion == ANIM.HEAD1 || player.nAnimMotion == ANIM.HEAD2)
        {
            angle1 = angle - angleAnimAdj * 0.6f;
        }
        else
        {
            angle1 = angle - angleAnimAdj;
        }
        // A facing of π/2 gives the identity yaw, and a facing of 0 turns the body 90 degrees
        // about Y.
        qAnimAdj = Quaternion.AngleAxis(-(angle1 - Mathf.PI / 2) * 180 / Mathf.PI, new Vector3(0, 1, 0));
        if (player.nAnimMotion == ANIM.HEAD1 || player.nAnimMotion == ANIM.HEAD2)
        {
            angle2 = angle - angleAnimAdj;
        }
        else
        {
            angle2 = angle - angleAnimAdj * 0.6f;
        }
        q2 = Quaternion.AngleAxis(-(angle2 - Mathf.PI / 2) * 180 / Mathf.PI, new Vector3(0, 1, 0));
        // Tracks 10/11/14 and 25/26/29 (straight, side and volley kicks) orient the body with q2;
        // every other track uses qAnimAdj.
        if (player.nAnimTrack == 10 || player.nAnimTrack == 11 || player.nAnimTrack == 14)
        {
            player.qWorld = qLean * q2;
        }
        else if (player.nAnimTrack == 25 || player.nAnimTrack == 26 || player.nAnimTrack == 29)
        {
            player.qWorld = qLean * q2;
        }
        else
        {
            player.qWorld = qLean * qAnimAdj;
        }
        // Game pos.z is height and goes to Unity Y, lowered by 0.125; game y goes to Unity Z. When
        // m_nDispScore is 5, the mesh is dropped a further 100 units.
        if (m_nDispScore == 5)
        {
            m_meshPlayer_[n, i].transform.position = new Vector3(player.pos.x,  player.pos.z - 0.125f - 100, player.pos.y);
        }
        else
        {
            m_meshPlayer_[n, i].transform.position = new Vector3(player.pos.x,  player.pos.z - 0.125f, player.pos.y);
        }
        m_meshPlayer_[n, i].transform.rotation = player.qWorld;
        // CalcPlayerAnim keeps fAnimTime at its fractional part, so doubling it gives the clip
        // time, which Loop mode then wraps.
        m_meshPlayer_[n, i].animation[m_sAnimation_[n, i]].time = player.fAnimTime * 2;
        m_meshPlayer_[n, i].animation[m_sAnimation_[n, i]].wrapMode = WrapMode.Loop;

        // The remaining code picks where the head looks, as an absolute angle that is later made
        // relative to angle1.
        switch (player.nState)
        {
            case 46:
                // && binds tighter than ||: bSlow, or team 0 in mode 21, or team 1 in mode 22.
                if (bSlow || n == 0 && m_nMode == 21 || n == 1 && m_nMode == 22)
                {
                    // This looks toward the point GetGoalPos returns for this team.
                    angle = GetAngle(player.pos, GetGoalPos(n));
                }
                else
                {
                    angle = GetAngle(player.move);
                }
                break;
            case 30:
                // The player looks along the first queued ballNext_ vector when one exists or
                // bStateSub_[0] is set; otherwise the default rule applies.
                if (m_team_[n].nNext > 0 || player.bStateSub_[0])
                {
                    angle = GetAngle(m_team_[n].ballNext_[0].vec);
                }
                else
                {
                    goto default;
                }
                break;
            case 32:
                // While the touch point is below half the player's height, the player looks along
                // angleEye.
                if (player.vecTouch.z < player.param.height / 2)
                {
                    angle = m_team_[n].angleEye;
                }
                else
                {
                    goto default;
                }
                break;
            case 31:
                // This applies only for team 0 when nOperation is not 2 and m_nClicking is 0, and
                // it repeats the body-facing choice made earlier.
                if (GameState.nOperation != 2
                    && n == 0
                    && m_nClicking == 0)
                {
                    if (player.bStateSub_[0])
                    {
                        angle = m_team_[n].angleEye;
                    }
                    else if (bSlow)
                    {
                        angle = GetAngle(player.pos, m_ball.pos);
                    }
                    else
                    {
                        angle = GetAngle(player.move);
                    }
                }
                else
                {
                    goto default;
                }
                break;
            default:
                // The selected player of the team that touched the ball last, unless in state 28,
                // looks along the next queued ball vector, or else toward the input point (nX,
                // nY). Everyone else looks at the ball.
                if (m_nLastBallTouch == n
                    && i == m_team_[n].nSel
                    && player.nState != 28)
                {
                    if (m_team_[n].nNext > 0)
                    {
                        angle = GetAngle(m_team_[n].ballNext_[0].vec);
                    }
                    else
                    {
                        angle = GetAngle(player.pos, new Vector2(m_input_[n].nX, m_input_[n].nY));
                    }
                }
                else
                {
                    angle = GetAngle(player.pos, m_ball.pos);
                }
                break;
        }
        // In mode 0, a player with nPosition 3 on the team that did not touch last watches
        // m_posLastBallTouch. This overrides the state-based choice.
        if (m_nMode == 0 && m_nLastBallTouch != n && player.nPosition == 3)
        {
            angle = GetAngle(player.pos, m_posLastBallTouch);
        }
        // In modes 21 and 22, while the lean is under 30 degrees, the team the mode names looks at
        // its GetGoalPos point and the other team looks toward the origin. Because this step runs
        // last, it replaces every earlier result.
        if (m_nMode == 21 && player.angleLean < Mathf.PI / 6)
        {
            if (n == 0)
            {
                angle = GetAngle(player.pos, GetGoalPos(n));
            }
            else
            {
                angle = GetAngle(player.pos, Vector2.zero);
            }
        }
        else if (m_nMode == 22 && player.angleLean < Mathf.PI / 6)
        {
            if (n == 1)
            {
                angle = GetAngle(player.pos, GetGoalPos(n));
            }
            else
            {
                angle = GetAngle(player.pos, Vector2.zero);
            }
        }
        if (!bSlow && (player.nAnimTrack == 2 || player.nAnimTrack == 3))
        {
            // For BackRun/BackWalk while moving, the head angle relative to angle1 is pushed out
            // to at least a quarter turn. For example, 0.3 becomes π/2 and -0.3 or 0 becomes -π/2.
            angle = GetCalcAngle(angle - angle1);
            if (angle > 0)
            {
                if (angle < Mathf.PI / 2)
                {
                    angle = Mathf.PI / 2;
                }
            }
            else if (angle > - Mathf.PI / 2)
            {
                angle = - Mathf.PI / 2;
            }
        }
        else
        {
            // In every other case the relative angle is clamped to [-π/2, π/2]; for example, 2.0
            // becomes about 1.571.
            angle = Max(- Mathf.PI / 2, Min(Mathf.PI / 2, GetCalcAngle(angle - angle1)));
        }
        player.angleLook = angle;
        // qLook turns about the bone's X axis and is applied to the head bone in DrawPlayer2.
        player.qLook = Quaternion.AngleAxis(player.angleLook * 180 / Mathf.PI, new Vector3(1,0,0));
    }

    private void DrawPlayer2(ref PLAYER player, int n, int i)
    {
        // Multiplying on the right applies each offset in the bone's own frame, on top of the
        // rotation the bone holds when this runs.
        m_boneHead_[n, i].transform.rotation =  m_boneHead_[n, i].transform.rotation * player.qLook;
        m_boneSpine1_[n, i].transform.rotation =  m_boneSpine1_[n, i].transform.rotation * player.qTop;
        m_bonePelvis_[n, i].transform.rotation =  m_bonePelvis_[n, i].transform.rotation * player.qBottom;

        //顔
        if (GameState.player_[GameState.nTeam_[n], i].nMesh != 0)
        {
            m_meshFace_[n, i].transform.position = m_boneHead_[n, i].transform.position;
            // The face follows the head bone, turned 90 degrees about Z.
            m_meshFace_[n, i].transform.rotation = m_boneHead_[n, i].transform.rotation * Quaternion.AngleAxis(90, new Vector3(0,0,1));
        }
    }

    private void CalcPlayerAnim(ref TEAM team, ref PLAYER player, int timeDelta)
    {
        float angle, angle2, fLengthMove;
        int nAnimMotion;
        bool bSlow = GetLength(player.move) < g_base.speedRun / 5.0f;

        if (player.timeAnimBegin <= m_time && m_time <= player.timeAnimKick)
        {
            // For motions 23, 24, 38 and 39, a moving player sets up a lean toward the touch point
            // before the kick.
            if (player.nAnimMotion == 23 || player.nAnimMotion == 38 || player.nAnimMotion == 24 || player.nAnimMotion == 39)
            {
                if (! bSlow)
                {
                    player.vecLean = player.move;
                    // The target lean is atan2(GetLength(vecTouch), vecTouch.z), capped at π/2.
                    // The rate spreads the remaining lean over the time left until the kick, with
                    // at least 1 as the divisor. For example, a target of 0.785 and a current lean
                    // of 0.2 with 100 units left gives about 0.00585 per unit.
                    angle = Mathf.Min(Mathf.PI / 2, Mathf.Atan2(GetLength(player.vecTouch), player.vecTouch.z));
                    player.angleLeanMove = Max(0, angle - player.angleLean) / Max(1, player.timeAnimKick - m_time);
                }
            }
        }
        else if (player.timeAnimKick <= m_time && m_time <= player.timeAnimEnd)
        {
            // After the kick, any track speed scaling is reset to normal.
            player.speedAdjustTrack = 1;
        }

        fLengthMove = GetLength(player.move);

        //アニメーション制御
        if (player.nAnimMotion < 10)
        {
            if (player.timeAnimEnd < m_time)
            {
                // Stride length is picked only once the last action has ended. An airborne or
                // strongly leaning player gets 5; otherwise the length steps up at 0.75 of run
                // speed and again at run speed, with a small tolerance so exactly run speed counts
                // as the middle band.
                if (player.pos.z > player.param.height / 2 || Mathf.Abs(player.angleLean) > Mathf.PI / 6)
                {
                    player.lengthAnim = 5;
                }
                else if (fLengthMove < g_base.speedRun * 0.75f)
                {
                    player.lengthAnim = player.param.lengthAnim1;
                }
                else if (fLengthMove < g_base.speedRun + 0.0001f)
                {
                    player.lengthAnim = player.param.lengthAnim2;
                }
                else
                {
                    player.lengthAnim = player.param.lengthAnim3;
                }
            }
            if (player.nState == 27)
            {
                // State 27 re-picks its motion only in the step that crosses a multiple of 500.
                // For example, m_time 1010 with a delta of 16 gives 10 <= 16.
                if (m_time % 500 <= m_timeDelta)
                {
                    if (bSlow)
                    {
                        angle = GetAngle(player.pos, m_ball.pos);
                    }
                    else
                    {
                        angle = GetAngle(player.move);
                    }
                    angle2 = GetAngle(player.pos, m_ball.pos);
                    // Faster than 0.4 of run speed → Run. Facing within 45 degrees of the ball →
                    // Walk. Beyond 135 degrees → BackWalk. Outside mode 0 → Run. Otherwise the
                    // sign of the difference picks SideStepR or SideStep.
                    if (GetLength(player.move) > g_base.speedRun * 0.4f)
                    {
                        player.nAnimMotion = 0;
                    }
                    else if (Mathf.Abs(GetCalcAngle(angle - angle2)) < Mathf.PI / 4)
                    {
                        player.nAnimMotion = 1;
                    }
                    else if (Mathf.Abs(GetCalcAngle(angle - angle2)) > Mathf.PI * 3 / 4)
                    {
                        player.nAnimMotion = 3;
                    }
                    else if (m_nMode != 0)
                    {
                        player.nAnimMotion = 0;
                    }
                    else if (GetCalcAngle(angle - angle2) < 0)
                    {
                        player.nAnimMotion = 7;
                    }
                    else
                    {
                        player.nAnimMotion = 8;
                    }
                }
            }
            else
            {
                // Within 6 units of the ball, states 43 and 35 get defensive footwork; all other
                // cases fall back to Run.
                if (GetLength(player.pos, m_ball.pos) < 6)
                {
                    if (player.nState == 43 || player.nState == 35)
                    {
                        if (bSlow)
                        {
                            angle = GetAngle(player.pos, m_ball.pos);
                        }
                        else
                        {
                            angle = GetAngle(player.move);
                        }
                        // The reference direction is normally from the player to the ball. It is
                        // taken from posMoveTo instead only when the ball is not slow, the state
                        // is not 43, and the two directions to the ball are within 135 degrees of
                        // each other.
                        if (team.ball.speed < g_base.speedRun / 2 || player.nState == 43 || Mathf.Abs(GetCalcAngle(GetAngle(player.pos, m_ball.pos) - GetAngle(player.posMoveTo, m_ball.pos))) > Mathf.PI * 3 / 4)
                        {
                            angle2 = GetAngle(player.pos, m_ball.pos);
                        }
                        else
                        {
                            angle2 = GetAngle(player.posMoveTo, m_ball.pos);
                        }
                        // Buckets by relative angle: within 45 degrees → Defence; beyond 150 →
                        // BackRun; below -72 → SideStepR; above 72 → SideStep. Between 45 and 72
                        // degrees on either side, the final test picks the bucket: a difference of
                        // 0.9 gives 2.47 → DefenceL, and -0.9 gives 0.67 → DefenceR.
                        if (Mathf.Abs(GetCalcAngle(angle - angle2)) < Mathf.PI / 4)
                        {
                            player.nAnimMotion = 4;
                        }
                        else if (Mathf.Abs(GetCalcAngle(angle - angle2)) > Mathf.PI * 5 / 6)
                        {
                            player.nAnimMotion = 2;
                        }
                        else if (GetCalcAngle(angle - angle2) < - Mathf.PI * 2 / 5)
                        {
                            player.nAnimMotion = 7;
                        }
                        else if (GetCalcAngle(angle - angle2) > Mathf.PI * 2 / 5)
                        {
                            player.nAnimMotion = 8;
                        }
                        else if (GetCalcAngle(angle + Mathf.PI / 2 - angle2) < Mathf.PI / 2)
                        {
                            player.nAnimMotion = 5;
                        }
                        else
                        {
                            player.nAnimMotion = 6;
                        }
                    }
                    else
                    {
                        player.nAnimMotion = 0;
                    }
                }
                else
                {
                    player.nAnimMotion = 0;
                }
            }
            // SetAnimTrack returns early when the track is unchanged, so calling it every step
            // does not restart the clip.
            SetAnimTrack(team.n, player.i, player.nAnimMotion);
        }
        else
        {
            // An action track keeps playing through its window. The dribble motions (17–19, 32–34)
            // qualify here only while the touch point is low; otherwise they are caught by the
            // kick-to-end branch.
            if (player.timeAnimBegin <= m_time && m_time <= player.timeAnimEnd
                && (player.vecTouch.z < player.param.height / 2
                || (player.nAnimMotion != 17 && player.nAnimMotion != 18 && player.nAnimMotion != 19 && player.nAnimMotion != 32 && player.nAnimMotion != 33 && player.nAnimMotion != 34)))
            {
                if (player.nAnimMotion == 23 || player.nAnimMotion == 38 || player.nAnimMotion == 24 || player.nAnimMotion == 39)
                {
                    player.lengthAnim = player.param.lengthAnim3;
                }
                SetAnimTrack(team.n, player.i, player.nAnimMotion);
            }
            else if (player.timeAnimKick <= m_time && m_time <= player.timeAnimEnd)
            {
                if (player.nAnimMotion == 23 || player.nAnimMotion == 38 || player.nAnimMotion == 24 || player.nAnimMotion == 39)
                {
                    player.lengthAnim = player.param.lengthAnim3;
                }
                SetAnimTrack(team.n, player.i, player.nAnimMotion);
            }
            else if (m_time > player.timeAnimEnd)
            {
                // Once the action window has passed, the player returns to Run.
                player.nAnimMotion = 0;
                SetAnimTrack(team.n, player.i, player.nAnimMotion);
            }
            else if (GetLength(player.pos, m_ball.pos) < 6)
            {
                // Before an action starts, a player near the ball shows defensive footwork. This
                // is skipped when this team touched last and its selected index matches the last
                // toucher.
                if (m_nLastBallTouch != team.n || m_nLastBallTouchPlayer != team.nSel)
                {
                    if (bSlow)
                    {
                        angle = GetAngle(player.pos, m_ball.pos);
                    }
                    else
                    {
                        angle = GetAngle(player.move);
                    }
                    if (team.ball.speed < g_base.speedRun / 2 || Mathf.Abs(GetCalcAngle(GetAngle(player.pos, m_ball.pos) - GetAngle(player.posMoveTo, m_ball.pos))) > Mathf.PI * 3 / 4)
                    {
                        angle2 = GetAngle(player.pos, m_ball.pos);
                    }
                    else
                    {
                        angle2 = GetAngle(player.posMoveTo, m_ball.pos);
                    }
                    if (Mathf.Abs(GetCalcAngle(angle - angle2)) < Mathf.PI / 4)
                    {
                        nAnimMotion = 4;
                    }
                    else if (Mathf.Abs(GetCalcAngle(angle - angle2)) > Mathf.PI * 5 / 6)
                    {
                        nAnimMotion = 2;
                    }
                    else if (GetCalcAngle(angle - angle2) < - Mathf.PI * 2 / 5)
                    {
                        nAnimMotion = 7;
                    }
                    else if (GetCalcAngle(angle - angle2) > Mathf.PI * 2 / 5)
                    {
                        nAnimMotion = 8;
                    }
                    else if (GetCalcAngle(angle + Mathf.PI / 2 - angle2) < Mathf.PI / 2)
                    {
                        nAnimMotion = 5;
                    }
                    else
                    {
                        nAnimMotion = 6;
                    }
                    // Only the shown track changes here; player.nAnimMotion keeps its action
                    // number.
                    SetAnimTrack(team.n, player.i, nAnimMotion);
                }
            }
        }

        // The clip rate in cycles per time unit is speed divided by stride length, times the track
        // scale. For example, a speed of 0.01 with a lengthAnim of 2 gives 0.005; over 16 units
        // that is 0.08 of a cycle.
        fLengthMove /= player.lengthAnim;
        fLengthMove *= player.speedAdjustTrack;

        //スライディングだった場合は足音を出す
        if (player.nAnimMotion == 20 || player.nAnimMotion == 35)
        {
            // The sound plays only in the step that reaches the kick time, not on every step of the
            // slide.
            if (player.timeAnimKick <= m_time && m_time - player.timeAnimKick < m_timeDelta)
            {
                AudioManager.Instance.PlaySE("sliding");
            }
        }

        // In these cases the action's end time is pushed back by each step instead of advancing
        // the clip, which holds the pose and keeps the action window open.
        if ((player.nState == 38 || player.nState == 40) && player.timeAnimKick < m_time)
        {
            player.timeAnimEnd += timeDelta;
        }
        else if (player.nPosition == 3 && player.angleLean > Mathf.PI / 6)
        {
            player.timeAnimEnd += timeDelta;
        }
        else if (player.nState == 39 && player.timeAnimKick < m_time)
        {
            player.timeAnimEnd += timeDelta;
        }
        else
        {
            player.fAnimTime += fLengthMove * timeDelta;
        }
        // Dropping the integer part keeps a non-negative fAnimTime in [0, 1); for example, 1.3
        // becomes 0.3.
        player.fAnimTime -= (int)player.fAnimTime;
    }

    private void SetAnimTrack(int n, int i, int nTrack)
    {
        // The adjustment reset for track 0 runs before the early return, so it happens even when
        // track 0 is already playing.
        if (nTrack == 0)
        {
            m_player_[n, i].angleAdjust = 0;
            m_player_[n, i].speedAdjustTrack = 1;
        }
        if (m_player_[n, i].nAnimTrack == nTrack)
        {
            return;
        }
        switch (nTrack)
        {
            // Default shares the Run case, so numbers with no clip of their own (such as 22–24)
            // play Run but are still stored in nAnimTrack.
            default:
            case 0:
                m_sAnimation_[n, i] = "Run";
                break;
            case 1:
                m_sAnimation_[n, i] = "Walk";
                break;
            case 2:
                m_sAnimation_[n, i] = "BackRun";
                break;
            case 3:
                m_sAnimation_[n, i] = "BackWalk";
                break;
            case 4:
                m_sAnimation_[n, i] = "Defence";
                break;
            case 5:
                m_sAnimation_[n, i] = "DefenceR";
                break;
            case 6:
                m_sAnimation_[n, i] = "DefenceL";
                break;
            case 7:
                m_sAnimation_[n, i] = "SideStepR";
                break;
            case 8:
                m_sAnimation_[n, i] = "SideStep";
                break;
            case 9:
                m_sAnimation_[n, i] = "Charged";
                break;
            case 10:
                // Tracks 10–21 use R-suffixed clips and 25–36 the unsuffixed counterparts, 15
                // numbers apart.
                m_sAnimation_[n, i] = "KickR";
                break;
            case 11:
                m_sAnimation_[n, i] = "SideKickR";
                break;
            case 12:
                m_sAnimation_[n, i] = "OutsideKickR";
                break;
            case 13:
                m_sAnimation_[n, i] = "PushKickR";
                break;
            case 14:
                m_sAnimation_[n, i] = "VolleyKickR";
                break;
            case 15:
                m_sAnimation_[n, i] = "HeadingR";
                break;
            case 16:
                m_sAnimation_[n, i] = "ThrowinR";
                break;
            case 17:
                m_sAnimation_[n, i] = "DribbleR";
                break;
            case 18:
                m_sAnimation_[n, i] = "SideDribbleR";
                break;
            case 19:
                m_sAnimation_[n, i] = "OutsideDribbleR";
                break;
            case 20:
                m_sAnimation_[n, i] = "SlidingR";
                break;
            case 21:
                m_sAnimation_[n, i] = "ShortSlidingR";
                break;
            case 25:
                m_sAnimation_[n, i] = "Kick";
                break;
            case 26:
                m_sAnimation_[n, i] = "SideKick";
                break;
            case 27:
                m_sAnimation_[n, i] = "OutsideKick";
                break;
            case 28:
                m_sAnimation_[n, i] = "PushKick";
                break;
            case 29:
                m_sAnimation_[n, i] = "VolleyKick";
                break;
            case 30:
                m_sAnimation_[n, i] = "Heading";
                break;
            case 31:
                m_sAnimation_[n, i] = "Throwin";
                break;
            case 32:
                m_sAnimation_[n, i] = "Dribble";
                break;
            case 33:
                m_sAnimation_[n, i] = "SideDribble";
                break;
            case 34:
                m_sAnimation_[n, i] = "OutsideDribble";
                break;
            case 35:
                m_sAnimation_[n, i] = "Sliding";
                break;
            case 36:
                m_sAnimation_[n, i] = "ShortSliding";
                break;
        }
        // This writes nAnimTrack into m_player_[n, i] itself, not into the PLAYER a caller holds
        // by ref.
        m_meshPlayer_[n, i].animation.Play(m_sAnimation_[n, i]);
        m_player_[n, i].nAnimTrack = nTrack;
    }
}
