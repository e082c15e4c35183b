/*
 * Builds computer-controlled input for side n of a football match. MakeComInputData does one of
 * two things. If a search is in progress, it advances it: m_nAiCalc picks the search and
 * m_nAiIndex counts its steps (a Begin step, candidate evaluations, then an End step that writes
 * the chosen input). Otherwise, at most every 400 units of m_time, it picks a new search from the
 * selected player's state and from which side touched the ball last. Each search starts through
 * SetAiStateKick, which runs GetKickPosAndIndex to simulate the player's approach and fills
 * aiState with the touch point, the touch time and projected player positions. The shot and pass
 * steps keep their best option in aiState, and GetAiValueKickEnd turns it into input fields and
 * sets nComPlay so that a reserve search follows.
 */
using UnityEngine;

public partial class Play : MonoBehaviour {

    void MakeComInputData(ref INPUTDATA input, int n)
    {
        // Step trace for a per-player search with m_nPlayerCount2_[n] = 5: m_nAiIndex 0 runs
        // Begin, 1 to 5 evaluate players 0 to 4, and 6 runs End. An End result of 0 or -1 fails
        // this > 0 test, so the next call falls through to a fresh decision.
        if (m_nAiCalc > 0) {
            if (m_nAiIndex == 0) {
                // The best score is cleared only at step 0, so Begin and every evaluation step
                // compete against one running maximum kept in aiState.
                aiState.fSuccess = 0.0f;
            }
            switch (m_nAiCalc) {
                case    1: {
                    if (m_nAiIndex == 0) {
                        GetAiValueKickBegin(n);
                    }
                    else if (m_nAiIndex < m_nPlayerCount2_[n]+1) {
                        GetAiValueKick(n, m_nAiIndex-1);
                    }
                    else {
                        m_nAiCalc = GetAiValueKickEnd(ref input, n);
                    }
                    // This test also runs on Begin and evaluation steps, where m_nAiCalc is still
                    // 1, so m_bAiFailure is cleared on each of them and stays true only after a
                    // failed End.
                    if (m_nAiCalc == -1) {
                        m_bAiFailure = true;
                        if (GetComInputDataDribble(n)) {
                            // Switching to search 5 with index 0 and returning skips the increment
                            // at the end, so the next call starts the dribble search at its Begin
                            // step.
                            m_nAiCalc = 5;
                            m_nAiIndex = 0;
                            return;
                        }
                    }
                    else {
                        m_bAiFailure = false;
                    }
                    break;
                }
                case    2: {
                    if (m_nAiIndex == 0) {
                        GetAiValueDirectKickBegin(n);
                    }
                    else if (m_nAiIndex < m_nPlayerCount2_[n]+1) {
                        GetAiValueDirectKick(n, m_nAiIndex-1);
                    }
                    else {
                        m_nAiCalc = GetAiValueDirectKickEnd(ref input, n);
                    }
                    // Unlike search 1, a failed direct kick whose receive fallback also fails
                    // clears m_bAiFailure again, while m_nAiCalc stays -1.
                    if (m_nAiCalc == -1) {
                        m_bAiFailure = true;
                        if (GetComInputDataReceive(n)) {
                            m_nAiCalc = 6;
                            m_nAiIndex = 0;
                            return;
                        }
                        m_bAiFailure = false;
                    }
                    break;
                }
                case    3: {
                    if (m_nAiIndex == 0) {
                        GetAiValueSetplayBegin(n);
                    }
                    else if (m_nAiIndex < m_nPlayerCount2_[n]+1) {
                        GetAiValueSetplay(n, m_nAiIndex-1);
                    }
                    else {
                        m_nAiCalc = GetAiValueSetplayEnd(ref input, n);
                    }
                    break;
                }
                case    4: {
                    if (m_nAiIndex == 0) {
                        GetAiValueReserveBegin(n);
                    }
                    else if (m_nAiIndex < 4) {
                        GetAiValueReserve(n, m_nAiIndex-1);
                    }
                    else {
                        m_nAiCalc = GetAiValueReserveEnd(ref input, n);
                    }
                    break;
                }
                case    5: {
                    if (m_nAiIndex == 0) {
                        GetAiValueDribbleBegin(n);
                    }
                    else if (m_nAiIndex < 4) {
                        GetAiValueDribble(n, m_nAiIndex-1);
                    }
                    else {
                        m_nAiCalc = GetAiValueDribbleEnd(ref input, n);
                    }
                    break;
                }
                case    6: {
                    if (m_nAiIndex == 0) {
                        GetAiValueReceiveBegin(n);
                    }
                    else if (m_nAiIndex < 4) {
                        GetAiValueReceive(n, m_nAiIndex-1);
                    }
                    else {
                        m_nAiCalc = GetAiValueReceiveEnd(ref input, n);
                    }
                    break;
                }
                case    7: {
                    if (m_nAiIndex == 0) {
                        GetAiValueKickedBegin(n);
                    }
                    else if (m_nAiIndex < m_nPlayerCount2_[n]+1) {
                        GetAiValueKicked(n, m_nAiIndex-1);
                    }
                    else {
                        m_nAiCalc = GetAiValueKickedEnd(ref input, n);
                    }
                    // After a failed search against a ball kicked by the other side, the player
                    // falls back to the GetComInputDataDribbled response. This is skipped if he is
                    // in state 38 or 39, has the KEEPER sub-state, or is position 3 leaning more
                    // than PI/6 (30 degrees), the same lean test used before search 7 is started.
                    if (m_nAiCalc == -1 && m_player_[n, m_team_[n].nSel].nState != 38 && m_player_[n, m_team_[n].nSel].nState != 39 && !m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYER.SUB.KEEPER] && !(m_player_[n, m_team_[n].nSel].nPosition == 3 && m_player_[n, m_team_[n].nSel].angleLean > 0.50f*Mathf.PI/3.0f)) {
                        GetComInputDataDribbled(ref input, n);
                    }
                    break;
                }
            }
            // The index also advances after End; each search started in this file resets it to 0,
            // so that extra count is not used as a step.
            m_nAiIndex++;
            return;
        }
        // Counts how long this side has kept the ball in open play with no kick in flight. Any
        // other situation resets it. It gates dribbling in GetComInputDataKicking (4000), receiving
        // in GetComInputDataDirectKicking (6000) and backward passes in GetAiValueKick and
        // GetAiValueReserve (6000).
        if (m_nMode == 0 && m_nLastBallTouch == n && m_ball.nKick == 0) {
            m_timeComPlayDribble += m_timeDelta;
        }
        else {
            m_timeComPlayDribble = 0;
        }
        // Decisions wait until m_time reaches m_timeComPlay, but a stored time 4000 or more ahead
        // of m_time is not waited for. With the stamp set 400 ahead below, a side decides at most
        // once per 400 units of m_time.
        if (m_time < m_timeComPlay && Mathf.Abs(m_timeComPlay - m_time) < 4000) {
            return;
        }
        // No new decisions are made once the stage has ended or failed; a search already running
        // still finishes its steps above, because that branch comes first.
        if (g_play.nTime == PLAY.STAGEEND || g_play.nTime == PLAY.STAGEFAILED) {
            return;
        }
        
        m_timeComPlay = m_time + 400;
        // When the other side's selected player is in state 32 and his kick falls before the next
        // decision, this side's decision is pushed to just after that kick. The delay is 50 units
        // per reaction step, and the step count grows as this side's selected GameState speed stat
        // falls.
        if (m_nLastBallTouch != n && m_nMode == 0 && m_player_[Inv(n), m_team_[Inv(n)].nSel].nState == 32 && m_player_[Inv(n), m_team_[Inv(n)].nSel].timeAnimKick < m_timeComPlay) {
            // Worked values: a stat of 5 or more gives 0, so 50 units after the kick. A stat of 2
            // gives 3, tripled to 9 without the BREAK sub-state, so 500 units. A stat of 0 gives
            // 5, times 4 = 20, so 1050 units. With BREAK set the multiplier is skipped, so a stat
            // of 2 waits 200 units.
            int nSpeed = Mathf.Max(0, 5 - GameState.player_[n, m_team_[n].nSel].nSpeed);
            if (!m_player_[Inv(n), m_team_[Inv(n)].nSel].bStateSub_[(int)PLAYER.SUB.BREAK]) {
                if (nSpeed >= 4) {
                    nSpeed *= 4;
                }
                else if (nSpeed >= 3) {
                    nSpeed *= 3;
                }
                else if (nSpeed >= 1) {
                    nSpeed *= 2;
                }
            }
            m_timeComPlay = m_player_[Inv(n), m_team_[Inv(n)].nSel].timeAnimKick + (nSpeed+1)*50;
            return;
        }
        
        // This side touched the ball last, so the selected player's state picks the action.
        // m_team_[n].nComPlay == 2, set by GetAiValueKickEnd after a kick was chosen, diverts a
        // branch to a reserve search (4) when GetComInputDataReserve succeeds, and is cleared
        // either way so it is acted on once.
        if (m_nLastBallTouch == n) {
            if (m_nMode == 0) {
                int nState = m_player_[n, m_team_[n].nSel].nState;
                if (nState == 32 || nState == 40) {
                    if (m_time - aiState.timeKick < 200 && 600 < m_time - aiState.timeKick) {
                        if (m_team_[n].nComPlay == 2) {
                            if (GetComInputDataReserve(n)) {
                                m_nAiCalc = 4;
                                m_nAiIndex = 0;
                            }
                            m_team_[n].nComPlay = 0;
                            return;
                        }
                        GetComInputDataKicking(ref input, n);
                        return;
                    }
                    return;
                }
                if (nState == 30 && m_team_[n].nComPlay != 2 && m_time - aiState.timeKick < 200 && 600 < m_time - aiState.timeKick) {
                }
                else if (nState == 27 || nState == 30 || nState == 31) {
                    if (m_team_[n].nComPlay == 2) {
                        if (GetComInputDataReserve(n)) {
                            m_nAiCalc = 4;
                            m_nAiIndex = 0;
                        }
                        m_team_[n].nComPlay = 0;
                        return;
                    }
                    // GetAiValueRunEnd returning -1 hands over to a kick-or-dribble choice; any
                    // other result ends the decision without a new search.
                    if (GetAiValueRunEnd(ref input, n) == -1) {
                        GetComInputDataDribbling(ref input, n);
                        return;
                    }
                    return;
                }
                else if (nState == 36 && m_team_[n].nComPlay != 2 && m_time - aiState.timeKick < 200 && 600 < m_time - aiState.timeKick) {
                    ;
                }
                else if (nState == 35 || nState == 36) {
                    if (m_team_[n].nComPlay == 2) {
                        if (GetComInputDataReserve2(n)) {
                            m_nAiCalc = 4;
                            m_nAiIndex = 0;
                        }
                        m_team_[n].nComPlay = 0;
                    }
                    else {
                        GetComInputDataReceiving(ref input, n);
                    }
                    return;
                }
                else if (nState == 34) {
                    if (m_time - aiState.timeKick < 200 && 600 < m_time - aiState.timeKick) {
                        if (m_team_[n].nComPlay == 2) {
                            if (GetComInputDataReserve(n)) {
                                m_nAiCalc = 4;
                                m_nAiIndex = 0;
                            }
                            m_team_[n].nComPlay = 0;
                            return;
                        }
                        GetComInputDataDirectKicking(ref input, n);
                    }
                    return;
                }
            }
            else {
                // Outside open play (m_nMode not 0), only state 27 of the selected player leads to
                // a set-play decision.
                int nState = m_player_[n, m_team_[n].nSel].nState;
                if (nState == 27) {
                    if (m_team_[n].nComPlay == 2) {
                        if (GetComInputDataReserve(n)) {
                            m_nAiCalc = 4;
                            m_nAiIndex = 0;
                        }
                        m_team_[n].nComPlay = 0;
                        return;
                    }
                    GetComInputDataSetPlaying(ref input, n);
                }
            }
        }
        else {
            // The other side touched the ball last, so any pending reserve flag of this side is
            // dropped.
            m_team_[n].nComPlay = 0;
            if (m_nMode == 0) {
                // An in-flight kick faster than a quarter of run speed starts the kicked search.
                // The exception is a rondo scored over 120 against more than two opponents, with
                // saved last-touch entries 0 and 2, and 1 and 3, both matching. Every other case
                // falls to the dribbled response.
                if (m_ball.nKick != 0 && m_ball.speed > g_base.speedRun/4.0f &&
                    (GameState.nRondoScore <= 120 || m_nPlayerCount2_[Inv(n)] <= 2 || m_nLastBallTouchPlayerSv_[0] != m_nLastBallTouchPlayerSv_[2] || m_nLastBallTouchPlayerSv_[1] != m_nLastBallTouchPlayerSv_[3])) {
                    if (GetComInputDataKicked(n)) {
                        // Search 7 is not started while the selected player respawns or is
                        // position 3 leaning PI/6 or more; a true result from
                        // GetComInputDataKicked alone is not enough.
                        if ((m_player_[n, m_team_[n].nSel].nPosition != 3 || m_player_[n, m_team_[n].nSel].angleLean < 0.50f*Mathf.PI/3.0f) && !m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYER.SUB.RESPAWN]) {
                            m_nAiCalc = 7;
                            m_nAiIndex = 0;
                            // Marking input is written once per ball touch: m_timeMarking
                            // remembers the touch time it was last written for.
                            if (m_timeMarking != m_timeLastBallTouch) {
                                m_timeMarking = m_timeLastBallTouch;
                                SetComInputMarking(ref input, n);
                            }
                        }
                    }
                }
                else {
                    // Players in state 38 or 39, with the KEEPER sub-state or respawning, get no
                    // dribbled response.
                    if (m_player_[n, m_team_[n].nSel].nState != 38 && m_player_[n, m_team_[n].nSel].nState != 39 && !m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYER.SUB.KEEPER] && !m_player_[n, m_team_[n].nSel].bStateSub_[(int)PLAYER.SUB.RESPAWN]) {
                        GetComInputDataDribbled(ref input, n);
                    }
                }
            }
            else {
                GetComInputDataSetplayed(ref input, n);
            }
        }
    }

    /// <summary>
    /// Starts from a simulated kick approach. The kick search runs unless the approach would leave
    /// the kicker facing away from goal with space ahead, in which case dribbling is tried instead.
    /// </summary>
    void GetComInputDataKicking(ref INPUTDATA input, int n)
    {
        if (GetComInputDataKick(n)) {
            float fAngle1 = GetAngle(aiState.player.pos, aiState.posKick);
            float fAngle2 = GetAngle(aiState.posKick, GetGoalPos(Inv(n)));
            // Three conditions together divert to dribbling. The approach direction and the
            // touch-to-goal direction differ by more than 90 degrees. GetNearPlayer returns
            // Define.nDummyNone for opponents within 5.0 of the point 2.5 ahead toward goal.
            // Possession has lasted under 4000. If the dribble cannot be simulated either, no
            // search starts.
            if (Mathf.Abs(GetCalcAngle(fAngle1-fAngle2)) > 0.50f*Mathf.PI && GetNearPlayer(ref m_team_[Inv(n)], ref m_player_, aiState.posKick+GetUnitVector(fAngle2)*2.5f, 5.0f) == Define.nDummyNone && m_timeComPlayDribble < 4000) {
                if (GetComInputDataDribble(n)) {
                    m_nAiCalc = 5;
                    m_nAiIndex = 0;
                }
            }
            else {
                m_nAiCalc = 1;
                m_nAiIndex = 0;
            }
        }
        else {
            // The kick approach could not be simulated (a respawning player, or a run that never
            // reaches a touch state), so dribbling is tried.
            if (GetComInputDataDribble(n)) {
                m_nAiCalc = 5;
                m_nAiIndex = 0;
            }
        }
    }

    /// <summary>
    /// The random marking input: each value is the opponent a defender marks.
    /// </summary>
    void SetComInputMarking(ref INPUTDATA input, int n)
    {
        // Random.Range with int arguments excludes its upper bound. With two opponents each field
        // is one of -1, 0 or 1; with five, one of 0 to 4. Only sides facing two or fewer opponents
        // can draw -1.
        input.nState = 3;
        input.nPlayer = Define.nDummyNone;
        if (m_nPlayerCount2_[Inv(n)] <= 2) {
            input.nVAngle = UnityEngine.Random.Range(-1, m_nPlayerCount2_[Inv(n)]);
            input.nSpeed = UnityEngine.Random.Range(-1, m_nPlayerCount2_[Inv(n)]);
            input.nCurve = UnityEngine.Random.Range(-1, m_nPlayerCount2_[Inv(n)]);
            input.nDrive = UnityEngine.Random.Range(-1, m_nPlayerCount2_[Inv(n)]);
            input.nIAngle = UnityEngine.Random.Range(-1, m_nPlayerCount2_[Inv(n)]);
        }
        else {
            input.nVAngle = UnityEngine.Random.Range(0, m_nPlayerCount2_[Inv(n)]);
            input.nSpeed = UnityEngine.Random.Range(0, m_nPlayerCount2_[Inv(n)]);
            input.nCurve = UnityEngine.Random.Range(0, m_nPlayerCount2_[Inv(n)]);
            input.nDrive = UnityEngine.Random.Range(0, m_nPlayerCount2_[Inv(n)]);
            input.nIAngle = UnityEngine.Random.Range(0, m_nPlayerCount2_[Inv(n)]);
        }
    }

    bool GetComInputDataKick(int n)
    {
        // A kick input runs the player in to kick, state 32 (SHOOT).
        return SetAiStateKick(ref m_input_[n], n, 32);
    }

    /// <summary>
    /// Chooses between a kick and a dribble by chance, weighted by pace. When the player or the
    /// ball moves faster than half run speed, the kick path is taken two times in three; otherwise
    /// one time in three. A failed previous search (m_bAiFailure) or the ball passing the opponent
    /// IsGoalArea test with margin 4.0 forces the kick path, while m_nAiCalc == -1 forces
    /// dribbling.
    /// </summary>
    void GetComInputDataDribbling(ref INPUTDATA input, int n)
    {
        if (GetLength(m_player_[n, m_team_[n].nSel].move) > g_base.speedRun/2.0f
            || m_ball.speed > g_base.speedRun/2.0f
        ) {
            if (m_nAiCalc != -1
                && (m_bAiFailure || UnityEngine.Random.Range(0, 3) != 0 || IsGoalArea(Inv(n), m_ball.pos, 4.0f))
            ) {
                GetComInputDataKicking(ref input, n);
            }
            else {
                if (GetComInputDataDribble(n)) {
                    m_nAiCalc = 5;
                    m_nAiIndex = 0;
                }
            }
        }
        else {
            if (m_nAiCalc != -1
                && (m_bAiFailure || UnityEngine.Random.Range(0, 3) == 0 || IsGoalArea(Inv(n), m_ball.pos, 4.0f))
            ) {
                GetComInputDataKicking(ref input, n);
            }
            else {
                if (GetComInputDataDribble(n)) {
                    m_nAiCalc = 5;
                    m_nAiIndex = 0;
                }
            }
        }
    }

    bool GetComInputDataDribble(int n)
    {
        // A dribble input runs the player in to touch the ball, state 30 (RUNTO).
        return SetAiStateKick(ref m_input_[n], n, 30);
    }

    /// <summary>
    /// True when pos lies in a box 40.32 wide and 16.5 deep, the penalty area's size, at the
    /// positive-y end for n == 0 and at the negative-y end otherwise. fAdjust widens the box by
    /// fAdjust/2 on each side and deepens it by fAdjust toward midfield. The Max keeps its inner
    /// edge from crossing y = 0. Example with height 104 and fAdjust 0: side 0 covers -20.16 &lt; x
    /// &lt; 20.16 and 35.5 &lt; y &lt; 52.
    /// </summary>
    bool IsShotedArea(int n, Vector2 pos, float fAdjust)
    {
        if (n == 0) {
            if (-20.16f - fAdjust/2.0f < pos.x && pos.x < 20.16f + fAdjust/2.0f
                && Mathf.Max(0.0f, PitchDimensions.height/2.0f - 16.5f) - fAdjust < pos.y && pos.y < PitchDimensions.height/2.0f) {
                return true;
            }
        }
        else {
            if (-20.16f - fAdjust/2.0f < pos.x && pos.x < 20.16f + fAdjust/2.0f
                && -Mathf.Max(0.0f, PitchDimensions.height/2.0f - 16.5f) + fAdjust > pos.y && pos.y > -PitchDimensions.height/2.0f) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same chance scheme as dribbling, for a ball being received. When the player's move target
    /// lies in the side-0 box, the first-time kick path is taken three times in four; otherwise one
    /// time in four. m_bAiFailure forces that path and m_nAiCalc == -1 rules it out.
    /// </summary>
    void GetComInputDataReceiving(ref INPUTDATA input, int n)
    {
        if (IsShotedArea(0, m_player_[n, m_team_[n].nSel].posMoveTo, 0.0f)) {
            if (m_nAiCalc != -1
                && (m_bAiFailure || UnityEngine.Random.Range(0, 4) != 0)
            ) {
                GetComInputDataDirectKicking(ref input, n);
            }
            else {
                if (GetComInputDataReceive(n)) {
                    m_nAiCalc = 6;
                    m_nAiIndex = 0;
                }
            }
        }
        else {
            if (m_nAiCalc != -1
                && (m_bAiFailure || UnityEngine.Random.Range(0, 4) == 0)
            ) {
                GetComInputDataDirectKicking(ref input, n);
            }
            else {
                if (GetComInputDataReceive(n)) {
                    m_nAiCalc = 6;
                    m_nAiIndex = 0;
                }
            }
        }
    }

    bool GetComInputDataReceive(int n)
    {
        // A dribble input while receiving makes the player meet the moving ball, state 36
        // (CHASECOVER).
        return SetAiStateKick(ref m_input_[n], n, 36);
    }

    /// <summary>
    /// Counterpart of GetComInputDataKicking for a ball met while receiving. It starts first-time
    /// kick search 2, or receive search 6 when the player would face away from goal with space
    /// ahead and possession has lasted under 6000.
    /// </summary>
    void GetComInputDataDirectKicking(ref INPUTDATA input, int n)
    {
        if (GetComInputDataDirectKick(n)) {
            float fAngle1 = GetAngle(aiState.player.pos, aiState.posKick);
            float fAngle2 = GetAngle(aiState.posKick, GetGoalPos(Inv(n)));
            if (Mathf.Abs(GetCalcAngle(fAngle1-fAngle2)) > 0.50f*Mathf.PI && GetNearPlayer(ref m_team_[Inv(n)], ref m_player_, aiState.posKick+GetUnitVector(fAngle2)*2.5f, 5.0f) == Define.nDummyNone && m_timeComPlayDribble < 6000) {
                if (GetComInputDataReceive(n)) {
                    m_nAiCalc = 6;
                    m_nAiIndex = 0;
                }
            }
            else {
                m_nAiCalc = 2;
                m_nAiIndex = 0;
            }
        }
        else {
            if (GetComInputDataReceive(n)) {
                m_nAiCalc = 6;
                m_nAiIndex = 0;
            }
        }
    }

    bool GetComInputDataDirectKick(int n)
    {
        // A kick input while receiving kicks the moving ball first time, state 34 (KEEPER).
        return SetAiStateKick(ref m_input_[n], n, 34);
    }

    /// <summary>
    /// Modes 13 and 14 skip the set-play search and take the dribble approach; every other set-play
    /// mode runs search 3. The set-play approach is simulated from the caller's input, the others
    /// from m_input_[n].
    /// </summary>
    void GetComInputDataSetPlaying(ref INPUTDATA input, int n)
    {
        if (m_nMode == 13 || m_nMode == 14) {
            if (GetComInputDataDribble(n)) {
                m_nAiCalc = 5;
                m_nAiIndex = 0;
            }
        }
        else {
            if (GetComInputDataSetplay(ref input, n)) {
                m_nAiCalc = 3;
                m_nAiIndex = 0;
            }
        }
    }

    bool GetComInputDataSetplay(ref INPUTDATA input, int n)
    {
        // The kicker runs in from his spot to kick, state 32 (SHOOT).
        return SetAiStateKick(ref input, n, 32);
    }


    /// <summary>
    /// Simulates the player's approach in nState on copies of input, team and player, stepping
    /// CALC_TIME at a time up to CALC_RANGE. It succeeds when the copy reaches state 12, 5, 6, 7,
    /// 18 or 19, and stops early without success at state 20. It outputs the ball position at the
    /// stop, the ball's offset from the player turned with his movement direction, and the stop
    /// time.
    /// </summary>
    bool GetKickPosAndIndex(out int time, out Vector2 pos, out Vector3 vecTouch, ref INPUTDATA inputIn, ref TEAM teamIn, ref PLAYER playerIn, int n, int i, int nState)
    {
        // A respawning player is not simulated; the outputs are zeroed because out parameters must
        // be assigned before returning.
        if (playerIn.bStateSub_[(int)PLAYER.SUB.RESPAWN]) {
            time = 0;
            pos = new Vector2();
            vecTouch = new Vector3();
            return false;
        }
        int k;
        bool bSuccess;

        INPUTDATA input = new INPUTDATA();
        TEAM team = new TEAM();
        PLAYER player = new PLAYER();
        BALL  ball = new BALL();
        // The simulation advances the shared m_ball and m_time, so both are saved here and
        // restored at the end; any return added after this point must restore them as well.
        ball.Clone(ref m_ball);
        int timeBackup = m_time;

        input.Clone(ref inputIn);
        team.Clone(ref teamIn);
        team.ball.Clone(ref m_ball);
        player.Clone(ref playerIn);

        // The copy is primed as if a kick were about to be taken: target from the input's nX and
        // nY, ball speed from GetKickSpeed index 4, no jump or curve, swing starting now, and at
        // least accelerate1 acceleration.
        team.nNext = 0;
        player.accelerate = Max(player.accelerate, player.param.accelerate1);
        player.posKickTo.x = inputIn.nX;
        player.posKickTo.y = inputIn.nY;
        
        team.fBallJumpNext = 0.0f;
        team.fBallSpeedNext = GetKickSpeed(4, 0.0f, n);
        team.fBallCurveNext = 0.0f;

        team.timeSwing = m_time;

        player.timeSliding = 0;

        player.nState = nState;

        bSuccess = false;
        
        float fLength = 0.001f;
        float fSpeed = GetLength(player.move);

        bool bVirtual = m_bVirtual;
        // m_bVirtual is raised for the simulated steps and later put back to its previous value,
        // not forced to false.
        m_bVirtual = true;

        pos = new Vector2();
        vecTouch = new Vector3();
        time = m_time;
        
        for (k = 0; k < CALC_RANGE; k += CALC_TIME) {
            CalcPlayer(ref input, ref team, ref player, CALC_TIME);
            // m_ball is stepped alongside team.ball so the shared ball keeps pace with m_time,
            // which also advances inside the loop; team.ball gives the touch position.
            CalcBall(ref m_ball, CALC_TIME, false);
            CalcBall(ref team.ball, CALC_TIME, false);
            fSpeed = Max(fSpeed, GetLength(player.move));
            fLength += GetLength(player.move) * CALC_TIME;

            if (player.nState == 12 || player.nState == 5 || player.nState == 6 || player.nState == 7 || player.nState == 18 || player.nState == 19) {
                bSuccess = true;
                break;
            }
            else if (player.nState == 20) {
                break;
            }
            // m_time advances only after the state checks. At a break, k is the offset before the
            // step that reached the stop state; after a full run it is the first multiple of
            // CALC_TIME not below CALC_RANGE.
            m_time += CALC_TIME;
        }
        pos = team.ball.pos;
        // Rotating the ball offset by minus (movement angle less a quarter turn) turns the
        // movement direction onto one fixed axis. The searches read the result through
        // aiState.vecTouch.y, where values above -0.25 allow full shot speed.
        float fAngle = GetCalcAngle(GetAngle(player.move) - Mathf.PI/2.0f);
        Vector3 vecResult = team.ball.pos - player.pos;
        vecTouch.x = vecResult.x * Mathf.Cos(-fAngle) - vecResult.y * Mathf.Sin(-fAngle);
        vecTouch.y = vecResult.x * Mathf.Sin(-fAngle) + vecResult.y * Mathf.Cos(-fAngle);
        vecTouch.z = vecResult.z;

        // States 18 and 19 report a touch time at least 1600 after the start: a stop at k = 400
        // gives 1600, and one at k = 2000 gives 2000.
        if (player.nState == 18 || player.nState == 19) {
            time = timeBackup + Max(k, 1600);
        }
        else {
            time = timeBackup + k;
        }

        m_bVirtual = bVirtual;
        m_ball.Clone(ref ball);
        m_time = timeBackup;
        return bSuccess;
    }

    /// <summary>
    /// Runs the selected player ahead in nState and, when he reaches the ball, sets aiState for
    /// the searches: him, where and when he touches it, and every player carried along his
    /// movement to that time. aiState.nPlayer is left alone for the reserve step.
    /// </summary>
    bool SetAiStateKick(ref INPUTDATA input, int n, int nState)
    {
        int time;
        Vector2 pos;
        Vector3 vecTouch;
        if (!GetKickPosAndIndex(out time, out pos, out vecTouch, ref input, ref m_team_[n], ref m_player_[n, m_team_[n].nSel], n, m_team_[n].nSel, nState)) {
            return false;
        }
        aiState.player.Clone(ref m_player_[n, m_team_[n].nSel]);
        aiState.posKick = pos;
        aiState.vecTouch = vecTouch;
        aiState.timeKick = time;
        for (int k = 0; k < 2; k++) {
            for (int i = 0; i < m_nPlayerCount2_[k]; i++) {
                // The projection is linear: position plus velocity times the time ahead. With move
                // (0.01, 0) and a touch 500 units ahead, a player at (3, 4) is placed at (8, 4); z
                // is dropped by the Vector2 cast.
                aiState.posPlayer_[k, i] = (Vector2)m_player_[k, i].pos + m_player_[k, i].move * (time - m_time);
            }
        }
        return true;
    }

    /// <summary>
    /// Shot step of the kick search: it tries five random aim points across the goal and keeps the
    /// one whose weakest interception margin scores best.
    /// </summary>
    void GetAiValueKickBegin(int n)
    {
        float fBallSpeed;
        // A touch with vecTouch.y at -0.25 or below (ball behind the line of the run) cuts shot
        // speed to 75%.
        if (aiState.vecTouch.y > -0.25f) {
            fBallSpeed = aiState.player.param.speedShot;
        }
        else {
            fBallSpeed = aiState.player.param.speedShot * 0.75f;
        }
        
        Vector2 posGoal;
        Vector2 vecAim;
        float fAngle;
        float fAngle2;
        float fAngle3;
        float fLength;
        float fSpeed;
        float fSpeed2;
        
        posGoal = GetGoalPos(Inv(n));
        fAngle = GetAngle(aiState.player.pos, aiState.posKick);

        for (int j = 0; j < 5; j++) {
            // index 0 to 8 gives x offsets from -3.5 to +3.5 in steps of 0.875; with five draws,
            // the same offset can be tried more than once.
            int index = UnityEngine.Random.Range(0, 9);
            vecAim = new Vector2((index-4)*0.875f, 0.0f);
            fAngle2 = GetAngle(aiState.posKick, posGoal+vecAim);
        
            // Aims within 60 degrees of the approach direction are considered anywhere; from
            // inside the opponent's box, any aim is.
            if (Mathf.Abs(GetCalcAngle(fAngle2-fAngle)) < Mathf.PI/3.0f || IsShotedArea(Inv(n), aiState.posKick, 0.0f)) {
                fSpeed2 = 9999.0f;
                // fSpeed2 keeps the minimum GetInterceptSpeed over opponents, with every
                // non-goalkeeper value halved first; 9999 stands when there are no opponents.
                for (int i = 0; i < m_nPlayerCount2_[Inv(n)]; i++) {
                    fSpeed = GetInterceptSpeed(aiState.posPlayer_[Inv(n), i], aiState.posKick, posGoal+vecAim, fBallSpeed, 0);
                    if (i != m_nPlayerGk_[Inv(n)]) {
                        fSpeed /= 2.0f;
                    }
                    fSpeed2 = Min(fSpeed2, fSpeed);
                }

                // The shot passes when that minimum exceeds half of run speed, or 17.5% of run
                // speed where IsDefendingThird holds for the opponent side at the touch point.
                // Example with speedRun 10: the threshold is 5, or 1.75.
                if (g_base.speedRun*5.0f/10.0f < fSpeed2 || (IsDefendingThird(Inv(n), aiState.posKick) && g_base.speedRun*17.5f/100.0f < fSpeed2)) {
                    // The margin is weighted 4 inside the box, 3 within 22.5 of goal and 2
                    // elsewhere before GetShotSuccess scores it.
                    if (IsShotedArea(Inv(n), aiState.posKick, 0.0f)) {
                        fAngle3 = 4.0f;
                    }
                    else if (GetLength(posGoal, aiState.posKick) < 45.0f/2.0f) {
                        fAngle3 = 3.0f;
                    }
                    else {
                        fAngle3 = 2.0f;
                    }
                    float fSuccess;
                    fSuccess = GetShotSuccess(fSpeed2*fAngle3, g_base.speedRun2);
                    if (aiState.fSuccess < fSuccess) {
                        aiState.fSuccess = fSuccess;
                        // Define.nDummyNone in aiState.nPlayer marks the best option as a shot;
                        // GetAiValueKickEnd reads it that way.
                        aiState.nPlayer = Define.nDummyNone;
                        fAngle3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, posGoal+vecAim)));
                        aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, posGoal+vecAim), false, true, fAngle3);
                        fAngle2 = GetAngle(aiState.posKick, posGoal+vecAim);
                        fLength = GetLength(aiState.posKick, posGoal+vecAim);
                        // The target is stretched 5.0 past the aim point along the shot line.
                        aiState.pos = aiState.posKick + GetUnitVector(fAngle2) * (fLength+5.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pass step for teammate i: it tries 16 directions times 3 lead distances around his projected
    /// position and keeps any target that beats aiState.fSuccess.
    /// </summary>
    void GetAiValueKick(int n, int i)
    {
        if (m_player_[n, i].bStateSub_[(int)PLAYER.SUB.RESPAWN]) {
            return;
        }
        // The kicker himself is not a pass target.
        if (aiState.player.i == i) {
            return;
        }
        // Teammates projected past the line returned by GetOffsideLineAi are skipped only when
        // both sides have more than five players.
        float fOffsideLine = GetOffsideLineAi(Inv(n));
        if ((n == 0 && fOffsideLine > aiState.posPlayer_[n, i].y)
            || (n != 0 && fOffsideLine < aiState.posPlayer_[n, i].y)) {
            if (Min(m_nPlayerCount2_[0], m_nPlayerCount2_[1]) > 5) {
                return;
            }
        }
        
        // A position 3 teammate is skipped when the touch point passes the IsArea test for the
        // opponent side.
        if (m_player_[n, i].nPosition == 3) {
            if (IsArea(Inv(n), aiState.posKick)) {
                return;
            }
        }
        
        Vector2 posPlayer_ = aiState.posPlayer_[n, i];
        float fLength = g_base.speedRun*75.1f/100.0f * GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[n, i]), 0.0f, 0.0f);
        Vector2 posKickLength;
        // The kick-speed index grows with pass length, one step per 2.5, capped at 15; a pass of
        // length 20 gives index 8.
        int index = (int)Mathf.Min(15, GetLength(aiState.posKick, posPlayer_)/2.5f);
        float fBallSpeed = GetKickSpeed(index, 0.0f, n);

        float fAngle;
        float fAngle2;
        float fAngle3;
        fAngle2 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, aiState.posPlayer_[n, i])));
        int nVAngle = GetVAngle(GetLength(aiState.posKick, aiState.posPlayer_[n, i]), true, false, fAngle2);

        // Directions are k*PI/8 (22.5 degrees apart); j = 0, 1, 2 give leads of half, one and one
        // and a half times the reach.
        for (int k = 0; k < 16; k++) {
            for (int j = 0; j < 3; j++) {
                fAngle2 = k * Mathf.PI/8.0f;
                posKickLength = GetUnitVector(fAngle2);
                fAngle = fLength;
                // A lead set against the teammate's run (over 90 degrees from it while he moves
                // faster than a quarter of run speed) is shortened by speedRun*250.
                if (GetLength(m_player_[n, i].move) > g_base.speedRun*2.5f/10.0f && Mathf.Abs(GetCalcAngle(k*Mathf.PI/8.0f-GetAngle(m_player_[n, i].move))) > Mathf.PI/2.0f) {
                    fAngle -= g_base.speedRun*250.0f;
                }
                posKickLength *= fAngle * (1+j)/2.0f;
                if (IsFieldArea(posPlayer_+posKickLength)) {
                    fAngle = GetAngle(aiState.player.pos, aiState.posKick);
                    fAngle2 = GetAngle(aiState.posKick, posPlayer_+posKickLength);
                    fAngle3 = GetAngle(aiState.posKick, GetGoalPos(Inv(n)));
                    // Short passes run from 10 to 25 at pitch height 104, scaled with height. They
                    // must go within 90 degrees of the approach direction unless possession has
                    // passed 6000, which admits backward passes.
                    if (GetLength(aiState.posKick, posPlayer_+posKickLength) > 10.0f*PitchDimensions.height/104.0f && GetLength(aiState.posKick, posPlayer_+posKickLength) < 25.0f*PitchDimensions.height/104.0f) {
                        if (Mathf.Abs(GetCalcAngle(fAngle2-fAngle)) < Mathf.PI/2.0f || m_timeComPlayDribble > 6000) {
                            float fDelta = 9999.0f;
                            float fDelta2 = 9999.0f;
                            // For each opponent, he is moved along his current velocity for the
                            // ball's travel time (capped at 250), and his intercept speed on the
                            // pass line is found. It is floored at run speed when the teammate is
                            // nearer the intercept point. fDelta keeps the minimum; fDelta2 keeps
                            // the minimum threat to a shot from the target, goalkeeper excluded.
                            for (int n2 = 0; n2 < m_nPlayerCount2_[Inv(n)]; n2++) {
                                float fSpeed2;
                                int ind2 = Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[Inv(n), n2]), fBallSpeed, 0.0f));
                                Vector2 posOpponent = (aiState.posPlayer_[Inv(n), n2]+m_player_[Inv(n), n2].move*ind2);
                                Vector2 posResult;
                                fSpeed2 = GetInterceptSpeed(out posResult, posOpponent, aiState.posKick, posPlayer_+posKickLength, 0.0f, 0);
                                if (GetLength(posPlayer_, posResult) < GetLength(aiState.posPlayer_[Inv(n), n2], posResult)) {
                                    fSpeed2 = Max(fSpeed2, g_base.speedRun);
                                }
                                fDelta = Min(fDelta, fSpeed2);
                                if (n2 != m_nPlayerGk_[Inv(n)]) {
                                    fDelta2 = Min(fDelta2, GetInterceptSpeed(aiState.posPlayer_[Inv(n), n2], posPlayer_+posKickLength, GetGoalPos(Inv(n)), aiState.player.param.speedShot, 0));
                                }
                            }
                            float fSuccess;
                            fSuccess = GetPassSuccess(fDelta, fDelta2, fAngle2, fAngle3, fOffsideLine < (posPlayer_+posKickLength).y, aiState.posKick, posPlayer_, posKickLength, GetGoalPos(Inv(n)), Inv(n), ref aiState.posPlayer_, g_base.speedRun2, false);
                            if (aiState.fSuccess < fSuccess) {
                                aiState.fSuccess = fSuccess;
                                aiState.nPlayer = i;
                                fAngle = GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, posPlayer_+posKickLength));
                                fAngle = Mathf.Abs(fAngle);
                                aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, posPlayer_+posKickLength), false, false, fAngle);
                                aiState.pos = posPlayer_+posKickLength;
                            }
                        }
                    }
                    else if (GetLength(aiState.posKick, posPlayer_+posKickLength) >= 25.0f*PitchDimensions.height/104.0f && Mathf.Abs(GetCalcAngle(fAngle2-fAngle3)) < Mathf.PI/3.0f && Mathf.Abs(GetCalcAngle(fAngle2-fAngle)) < Mathf.PI*2.0f/3.0f) {
                            // Long passes (25 or more at height 104) must point within 60 degrees
                            // of the goal direction and within 120 degrees of the approach; they
                            // are scored the same way as short passes.
                            float fDelta = 9999.0f;
                            float fDelta2 = 9999.0f;
                            for (int n2 = 0; n2 < m_nPlayerCount2_[Inv(n)]; n2++) {
                                float fSpeed2;
                                int ind2 = Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[Inv(n), n2]), fBallSpeed, 0.0f));
                                Vector2 posOpponent = (aiState.posPlayer_[Inv(n), n2]+m_player_[Inv(n), n2].move*ind2);
                                Vector2 posResult;
                                fSpeed2 = GetInterceptSpeed(out posResult, posOpponent, aiState.posKick, posPlayer_+posKickLength, 0.0f, 0);
                                if (GetLength(posPlayer_, posResult) < GetLength(aiState.posPlayer_[Inv(n), n2], posResult)) {
                                    fSpeed2 = Max(fSpeed2, g_base.speedRun);
                                }
                                fDelta = Min(fDelta, fSpeed2);
                                if (n2 != m_nPlayerGk_[Inv(n)]) {
                                    fDelta2 = Min(fDelta2, GetInterceptSpeed(aiState.posPlayer_[Inv(n), n2], posPlayer_+posKickLength, GetGoalPos(Inv(n)), aiState.player.param.speedShot, 0));
                                }
                            }
                            float fSuccess;
                            fSuccess = GetPassSuccess(fDelta, fDelta2, fAngle2, fAngle3, fOffsideLine < (posPlayer_+posKickLength).y, aiState.posKick, posPlayer_, posKickLength, GetGoalPos(Inv(n)), Inv(n), ref aiState.posPlayer_, g_base.speedRun2, false);
                            if (aiState.fSuccess < fSuccess) {
                                aiState.fSuccess = fSuccess;
                                aiState.nPlayer = i;
                                fAngle = GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, posPlayer_+posKickLength));
                                fAngle = Mathf.Abs(fAngle);
                                aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, posPlayer_+posKickLength), false, false, fAngle);
                                aiState.pos = posPlayer_+posKickLength;
                            }
                            else if (aiState.vecTouch.y > -0.25f && Mathf.Abs(GetCalcAngle(fAngle-fAngle2)) < Mathf.PI*3.0f/5.0f && Mathf.Abs(GetCalcAngle(fAngle-fAngle2)) > Mathf.PI*3.0f/10.0f) {
                                fDelta = 9999.0f;
                                fDelta2 = 9999.0f;
                                for (int n2 = 0; n2 < m_nPlayerCount2_[Inv(n)]; n2++) {
                                    float fSpeed2;
                                    Vector2 posResult;
                                    fSpeed2 = GetInterceptSpeed(out posResult, aiState.posPlayer_[Inv(n), n2], aiState.posKick, posPlayer_+posKickLength, 0.0f, nVAngle);
                                    if (GetLength(posPlayer_, posResult) < GetLength(aiState.posPlayer_[Inv(n), n2], posResult)) {
                                        fSpeed2 = Max(fSpeed2, g_base.speedRun);
                                    }
                                    fDelta = Min(fDelta, fSpeed2);
                                    if (n2 != m_nPlayerGk_[Inv(n)]) {
                                        fDelta2 = Min(fDelta2, GetInterceptSpeed(aiState.posPlayer_[Inv(n), n2], posPlayer_+posKickLength, GetGoalPos(Inv(n)), aiState.player.param.speedShot, 0));
                                    }
                                }
                                fSuccess = GetPassSuccess(fDelta, fDelta2, fAngle2, fAngle3, fOffsideLine < (posPlayer_+posKickLength).y, aiState.posKick, posPlayer_, posKickLength, GetGoalPos(Inv(n)), Inv(n), ref aiState.posPlayer_, g_base.speedRun2, true);
                                if (aiState.fSuccess < fSuccess) {
                                    aiState.fSuccess = fSuccess;
                                    aiState.nPlayer = i;
                                    fAngle = GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, posPlayer_+posKickLength));
                                    fAngle = Mathf.Abs(fAngle);
                                    aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, posPlayer_+posKickLength), true, false, fAngle);
                                    aiState.pos = posPlayer_+posKickLength;
                                }
                            }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns +height/2 for side 0 and -height/2 otherwise, so +52 or -52 at height 104; the pass
    /// step drops teammates projected beyond it.
    /// </summary>
    float GetOffsideLineAi(int n)
    {
        if (n == 0) {
            return 52.0f*PitchDimensions.height/104.0f;
        }
        else {
            return -52.0f*PitchDimensions.height/104.0f;
        }
    }

    int GetAiValueKickEnd(ref INPUTDATA input, int n)
    {
        // A shot is refused when the touch point's y is below height/6, that is 17.33 at height
        // 104, whatever its score.
        if (aiState.nPlayer == Define.nDummyNone && aiState.posKick.y < Mathf.Max(0.0f, PitchDimensions.height/2.0f-PitchDimensions.height/3.0f)) {
            return -1;
        }
        // Only a best score above 2.0 becomes input; anything else reports failure, so
        // MakeComInputData can fall back to dribbling.
        if (aiState.fSuccess > 2.0f) {
            Vector2 pos = aiState.pos;
            input.nX = (int)pos.x;
            input.nY = (int)pos.y;
            // The direction is rounded to the nearest of 16 sectors by adding half a sector (11.25
            // degrees) before truncating. An angle of 0.30 rad becomes 0.496, times 16/(2*PI) is
            // 1.26, so sector 1, then offset by IANGLE.FRONT.
            float fAngle = GetAngle(aiState.posKick, pos) + 360.0f/16.0f/2.0f*Mathf.Deg2Rad;
            input.nIAngle = (int)(fAngle / (2.0f*Mathf.PI) * 16.0f) + (int)IANGLE.FRONT;
            input.nVAngle = aiState.nVAngle;
            if (aiState.nPlayer == Define.nDummyNone) {
                // A shot has no receiver, so player index 0 is written.
                input.nPlayer = 0;
            } else {
                input.nPlayer = aiState.nPlayer;
            }
            // Speed grows one step per 4.0 of distance from the kicker to the truncated target,
            // capped at 12: a target 30 away gives 7, and one 60 away gives 12.
            input.nSpeed = Min(12, (int)(GetLength((Vector2)aiState.player.pos, new Vector2(input.nX,input.nY))/4.0f));
            // nComPlay 2 makes the next decision in MakeComInputData run the reserve step for this
            // side.
            m_team_[n].nComPlay = 2;
            return 0;
        } else {
            return -1;
        }
    }
}
