/*
 * Advances one player by one step of a state machine: each case of player.nState reads the input,
 * sets the player's target, speed and acceleration, and moves nState on to a follow-up state; some
 * cases chain into others with goto. The touch cases (PASS, SLIDING, LASTCHANCE, DRAGIN, DRAGPASS)
 * queue requested balls in team.ballNext_, team.inputNext_ and team.timeInterval_, indexed by
 * team.nNext. RECEIVE/TRAP and THROW then use that queue and the prepared kick values to set
 * m_ball. Ball contacts also update the shared last-touch record, the rondo score in GameState and
 * the stage UI. When m_bVirtual is set, those shared side effects and the kick position lookups
 * are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public partial class Play : MonoBehaviour {
    /// <summary>
    /// timeDelta only scales the deceleration stored in team.fPlayerDownSpeedValue. input is passed
    /// by ref because several cases raise input.nSpeed in place before queueing it.
    /// </summary>
    private void CalcPlayerAction(
	ref INPUTDATA input
    , ref TEAM team
    , ref PLAYER player
    , int timeDelta
    ){
	// nInv is the other team's index; a team.n of 0 gives 1, and any other value gives 0.
	int nInv = team.n == 0 ? 1 : 0;
	float n;
	float length;
	Vector2 vecBall;
	Vector2 posReceiveNext;
	Vector3 vecBallTouch;
	Vector3 posCatch;
	bool bTouch;
	bool bKickOn;
	int i, j, k, l, m;
	float angle, r;
	int nReceivePlayer;

	// Most cases end by writing a new nState, so each call performs one transition and the next
	// call acts on the state chosen here.
	switch(player.nState){
	case PLAYER.STATE.IDLE:
	    // Only the designated set-piece kicker is positioned here. Every other idle player, and
	    // any player during MODE.PLAYON, just switches to RUN with accelerate1.
	    if(m_nMode != MODE.PLAYON && team.nKickerPlayer == player.i){
		float angleOffset = 0;
		// The restart modes leave angleOffset at 0, so the kicker lines up straight behind the
		// ball. The other listed modes subtract angleOffset from the aim angle.
		switch(m_nMode){
		case MODE.RESTART1: case MODE.RESTART4:
		    break;
		case MODE.RESTART2: case MODE.RESTART3:
		    break;
		case MODE.FREEKICK1:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK2:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK3:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK4:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK5:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK6:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK7:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK8:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK9:
		case MODE.FREEKICK11:
		case MODE.FREEKICK13:
		case MODE.FREEKICK15:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.FREEKICK10:
		case MODE.FREEKICK12:
		case MODE.FREEKICK16:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.KICKOFF1:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.KICKOFF2:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.CORNER1:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.CORNER2:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.CORNER3:
		    angleOffset = 0.8975979f;
		    break;
		case MODE.CORNER4:
		    angleOffset = 0.8975979f;
		    break;
		}
		// The kicker stands behind the ball, facing the target direction shifted by angleOffset.
		// His distance is at least 2.5, or an eighth of the distance to the target: 5 for a target
		// 40 away.
		angle = GetAngle(m_ball.pos, new Vector2(input.nX, input.nY)) - angleOffset;
		vecBall = GetUnitVector(angle);
		length = GetLength((Vector2)m_ball.pos, new Vector2(input.nX, input.nY));
		player.posMoveTo = (Vector2)m_ball.pos - vecBall * Max(2.5f, length * 0.125f);
		// posMoveTo.x is clamped to plus or minus widthWallArea/2, so the kicker is never sent
		// past the side wall area; y is not clamped.
		if(player.posMoveTo.x < -PitchDimensions.widthWallArea / 2f){
		    player.posMoveTo = new Vector2(-PitchDimensions.widthWallArea / 2f, player.posMoveTo.y);
		}
		else if(player.posMoveTo.x > PitchDimensions.widthWallArea / 2f){
		    player.posMoveTo = new Vector2(PitchDimensions.widthWallArea / 2f, player.posMoveTo.y);
		}
		// A kicker already within 10 of his spot moves at speed1; a longer way uses speed2.
		if(GetLength((Vector2)player.pos, player.posMoveTo) < 10){
		    player.speed = player.param.speed1;
		}else{
		    player.speed = player.param.speed2;
		}
	    }
	    player.accelerate = player.param.accelerate1;
	    player.nState = PLAYER.STATE.RUN;
	    break;

	case PLAYER.STATE.MOVESHOTCAM:
	    // MOVESHOTCAM empties the team's request queue and stops the player before handing over to
	    // MOVEINCAM.
	    team.nNext = 0;
	    player.accelerate = player.param.accelerate1;
	    player.speed = 0;
	    player.nState = PLAYER.STATE.MOVEINCAM;
	    break;

	case PLAYER.STATE.MOVEFULLSIZECAM:
	case PLAYER.STATE.MOVEHALFSIZECAM:
        // At stage start, when nRunToSpace is 1 and the score is exactly 30+120+30, moving the
        // player stops the finger coroutines and hides the arrow canvas and both finger images.
        if(g_play.nTime == PLAY.STAGESTART
        && GameState.nRunToSpace == 1
        && GameState.nRondoScore == 30 + 120 + 30
        ){
		StopCoroutine("coMoveRondoFinger5");
		StopCoroutine("coDrawFinger");
		GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;
        }
	    if(player.nState == PLAYER.STATE.MOVEFULLSIZECAM){
		// nDribbleAngle uses 256 steps per full turn: 64 gives PI/2 and 128 gives PI. An nMSpeed
		// below 8 picks the slower speed1.
		angle = input.nDribbleAngle * PI / 128f;
		player.vec = GetUnitVector(angle);
		if(input.nMSpeed < 8){
		    player.speed = player.param.speed1;
		}else{
		    player.speed = player.param.speed2;
		}
	    }else{
		// The half-size variant reuses a direction and speed already stored on the team instead of
		// reading the input.
		player.vec = team.vecPlayerNext;
		player.speed = team.speedPlayerNext;
	    }
	    player.accelerate = player.param.accelerate2;
	    player.nState = PLAYER.STATE.MOVENEXTCAM;
	    break;

	case PLAYER.STATE.PASS:
	    if(!m_bVirtual){
		// SEND records whether the ball was last touched by this player's own team when the pass
		// was requested.
		player.bStateSub_[PLAYER.FLAGSUB.SEND] = m_nLastBallTouch == team.n;
	    }
	    if(!m_bVirtual && team.n == 0){
		m_bKicking = false;
	    }
	    // An nNext at or past RECIEVE.NUM wraps back to slot 0 before the slot is written, so the
	    // index stays in range.
	    if(team.nNext >= RECIEVE.NUM){
		team.nNext = 0;
	    }
	    // timeInterval_ stores the gap since the previous click. A gap longer than RECIEVE.TIME
	    // discards the chain and starts again at slot 0.
	    team.timeInterval_[team.nNext] = m_time - team.timeClick;
	    team.timeClick   = m_time;
	    if(team.timeInterval_[team.nNext] > RECIEVE.TIME){
		team.nNext = 0;
	    }
	    team.ballNext_[team.nNext].vec = GetUnitVector(input.nDribbleAngle * PI / 128f);
	    // While the ball is still travelling from a kick (nKick nonzero), the requested dribble
	    // speed is raised to at least 2.
	    if(m_ball.nKick != 0){
		input.nSpeed = Max(2, input.nSpeed);
	    }
	    team.ballNext_[team.nNext].speed = GetDribbleSpeed(input.nSpeed, ref player);
	    team.ballNext_[team.nNext].drive = input.nDrive;
	    team.ballNext_[team.nNext].timeKick = 0;
	    team.ballNext_[team.nNext].jump = BALL.JUMP;
	    team.inputNext_[team.nNext].Clone(ref input);
	    team.angleEye = input.nDribbleAngle * PI / 128f;
	    // The new direction is compared with the previous request, or with the ball's heading for
	    // slot 0. Only a turn of more than PI/6 opens a new slot; a smaller change overwrites the
	    // current one. Example: ball heading 0, request at 0.7 rad; 0.7 exceeds 0.52, so nNext
	    // goes from 0 to 1 when m_nClicking is at most 1.
	    angle = (team.nNext == 0 ? GetAngle(m_ball.vec)
		: GetAngle(team.ballNext_[team.nNext - 1].vec)
	    );
	    if(Mathf.Abs(GetCalcAngle(angle - GetAngle(team.ballNext_[team.nNext].vec))) > PI / 6f){
		if(m_nClicking <= 1){
		    team.nNext++;
		}
		if(m_bTapAuto){
		    team.nNext = 0;
		}
		// nNext is capped at RECIEVE.NUM here; the wrap at the top of the case turns that value
		// back into 0 on the next request.
		team.nNext = Min(RECIEVE.NUM, team.nNext);
	    }
	    // A second queued direction right after STANDUP makes the player a CHASECOVER chaser and
	    // leaves the case.
	    if(team.nNext == 2 && team.nOldState == PLAYER.STATE.STANDUP){
		team.nOldState = PLAYER.STATE.IDLE;
		player.accelerate = player.param.accelerate1;
		player.timeSliding = 0;
		player.timeNear = m_time;
		player.nState = PLAYER.STATE.CHASECOVER;
		break;
	    }
	    // Two queued directions, a sliding state or a double click by team 0 send the player
	    // running hard (speed2, accelerate2) to the kick position. team.ball is refreshed from
	    // m_ball before the kick position lookup.
	    if(team.nNext == 2 || player.nState == PLAYER.STATE.SLIDING
	    || (team.n == 0 && m_nClicking == 2)
	    ){
		team.timeSwing = m_time;
		team.ball.Clone(ref m_ball);
		player.accelerate = player.param.accelerate2;
		player.speed = player.param.speed2;
		player.timeSliding = 0;
		player.nState = PLAYER.STATE.RUNTO;
		if(!m_bVirtual){
		    GetKickPosAndIndex(ref team.inputNext_[0], ref team, ref player, team.n, player.i, KICK.TIME_NONE);
		}
	    }
	    // With more than one pending direction, the player keeps running to the ball. With exactly
	    // one, RUNIMPACT is chosen and team.timeNext is pushed back: by the first click gap when
	    // that gap was short, or by 200 while the last scheduled time is still recent. Otherwise
	    // control falls into the SLIDING case.
	    if(team.nNext > 1){
		player.timeSliding = 0;
		player.nState = PLAYER.STATE.RUNTO;
		team.ball.Clone(ref m_ball);
		break;
	    }else if(team.nNext == 1 && team.timeInterval_[0] < RECIEVE.TIME){
		team.timeNext += team.timeInterval_[0];
		player.nState = PLAYER.STATE.RUNIMPACT;
		break;
	    }else if(team.nNext == 1 && m_time - team.timeNext < RECIEVE.TIME){
		team.timeNext += 200;
		player.nState = PLAYER.STATE.RUNIMPACT;
		break;
	    }
	    team.ball.Clone(ref m_ball);
	    // After the goto, nState is still PASS, so the SLIDING setup below takes its slower
	    // speed1/accelerate1 branch unless team 0 double clicked.
	    goto case PLAYER.STATE.SLIDING;

	case PLAYER.STATE.SLIDING:
	    if(!m_bVirtual){
		player.bStateSub_[PLAYER.FLAGSUB.SEND] = m_nLastBallTouch == team.n;
	    }
	    if(!m_bVirtual && team.n == 0){
		m_bKicking = false;
	    }

	    team.timeSwing = m_time;
	    if(player.nState == PLAYER.STATE.SLIDING || (team.n == 0 && m_nClicking == 2)){
		player.accelerate = player.param.accelerate2;
		player.speed = player.param.speed2;
	    }else{
		player.accelerate = player.param.accelerate1;
		player.speed = player.param.speed1;
	    }
	    player.timeSliding = 0;
	    player.nState = PLAYER.STATE.RUNTO;
	    if(!m_bVirtual){
		if(m_nLastBallTouch != team.n){
		    // A sliding position is looked up only when the other team touched the ball last; the
		    // kick position is looked up in every case.
		    GetSlidingPos(ref team.inputNext_[0], ref team, ref player, team.n, player.i);
		}
		GetKickPosAndIndex(ref team.inputNext_[0], ref team, ref player, team.n, player.i, KICK.TIME_NONE);
	    
		// The ball snapshot is rotated into a frame aligned with the first queued direction. A
		// vector at the queued angle θ, rotated by -(θ - PI/2), ends at PI/2, so y is how far
		// ahead along the pass the ball lies and x is its sideways offset.
		angle = GetCalcAngle(GetAngle(team.ballNext_[0].vec) - PI / 2f);
		vecBall = team.ball.pos - player.pos;
		posReceiveNext.x = vecBall.x * Mathf.Cos(-angle) - vecBall.y * Mathf.Sin(-angle);
		posReceiveNext.y = vecBall.x * Mathf.Sin(-angle) + vecBall.y * Mathf.Cos(-angle);
		// BALLINTIME is set and the kick position recomputed in two cases. The first is a ball
		// less than 0.25 ahead with the pass within 45 degrees of its heading. The second is a
		// quick first click asking for a turn of more than 45 degrees.
		if((posReceiveNext.y < 0.25f && Mathf.Abs(GetCalcAngle(GetAngle(m_ball.vec) - GetAngle(team.ballNext_[0].vec))) < PI / 4f)
		|| (team.timeInterval_[0] < RECIEVE.TIME && Mathf.Abs(GetCalcAngle(GetAngle(m_ball.vec) - GetAngle(team.ballNext_[0].vec))) > PI / 4f)
		){
		    player.bStateSub_[PLAYER.FLAGSUB.BALLINTIME] = true;
		    GetKickPosAndIndex(ref team.inputNext_[0], ref team, ref player, team.n, player.i, KICK.TIME_NONE);
		}
	    }
	    // For team 1, once m_nLook is above 3, the camera returns to the configured view: nLookL
	    // when nLookAngle is 1, otherwise LookVertical.
	    if(team.n == 1 && m_nLook > 3){
		if(GameState.nLookAngle == 1){
		    ChangeCamera(GameState.nLookL, GameState.nLookAngle, DURATION_CHANGECAMERA);
		}else{
		    ChangeCamera(GameState.LookVertical, GameState.nLookAngle, DURATION_CHANGECAMERA);
		}
	    }
	    break;

	case PLAYER.STATE.RECEIVE:
	case PLAYER.STATE.HARDRECEIVE:
	case PLAYER.STATE.TRAP:
	    player.timeSliding = 0;
	    l = 0;
	    // l marks a hard contact: the ball was kicked and the player's motion differs from the
	    // ball's velocity by more than g_base.speedRun. Such a contact keeps the full jump and
	    // gains 10% speed below.
	    if(m_ball.nKick != 0 && GetLength(player.move - m_ball.vec * m_ball.speed) > g_base.speedRun){
		l = 1;
	    }
	    bTouch = false;
	    // bTouch is true when this team already had the ball, so the contact is a pass arriving
	    // rather than a change of possession.
	    if(m_nLastBallTouch == team.n){
		bTouch = true;
	    }
	    ChangeOfenceState(team.n, true);
	    ChangeOfenceState(nInv, false);

	    if(!m_bVirtual){
		// A double click that ends with the other team's ball being taken is downgraded to a
		// single click.
		if(m_nClicking == 2 && !bTouch){
		    m_nClicking = 1;
		    m_nTest = 4;
		}
		SetModePlayon(team.n);
		team.nKickerPlayer = -1;
		m_team_[Inv(team.n)].nKickerPlayer = -1;
	    }

	    if(!m_bVirtual){
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("dribble");
		m_timeThroughBallBegin = 0;
		m_lengthThroughBall = 0;
		for(i = 0; i < TEAM.NUM; i++){
		    for(j = 0; j < m_nPlayerCount2_[i]; j++){
			m_player_[i,j].nPosition = -1;
		    }
		}
		// Score and stage logic runs only while the stage is neither ended nor failed. Team 1
		// touching again with its last toucher fails the stage unless it is already cleared, with
		// a restart 2000 later in MODE.RETRY.
		if(g_play.nTime != PLAY.STAGEEND && g_play.nTime != PLAY.STAGEFAILED){
		    if(team.n == 1){
			if(m_nLastBallTouch == 1 && m_nLastBallTouchPlayer == player.i){
                if(m_nPoint != PLAY.CLEAR){
				m_timeRestart = m_time + 2000;
				m_nModeNext = MODE.RETRY;
				g_play.nTime = PLAY.STAGEFAILED;
			    }
			}
		    }else if(team.n == 0){
			// A team-0 touch by a different player than the last team-0 toucher counts as a pass.
			// After a through ball, the score jumps to the next multiple of ten (23 becomes 30);
			// otherwise it rises by one.
			if(m_nLastBallTouch == 0 && m_nLastBallTouchPlayer != player.i){
			    if(m_timeThroughBall != 0){
				GameState.nRondoScore = GameState.nRondoScore / 10 * 10 + 10;
			    }else{
				GameState.nRondoScore++;
			    }
			    // Each multiple of ten ends the stage as cleared. The success time is extended by
			    // 1500 at multiples of 120 and by 1000 at other multiples of 30: 120 adds 1500, 60
			    // adds 1000, and 40 adds nothing.
			    if(GameState.nRondoScore % 10 == 0){
				g_play.nTime = PLAY.STAGEEND;
				m_timeSuccess = m_time;
				if(GameState.nRondoScore % 120 == 0){
				    m_timeSuccess += 1500;
				}else if(GameState.nRondoScore % 30 == 0){
				    m_timeSuccess += 1000;
				}
				m_nPoint = PLAY.CLEAR;
				m_nPointPlayer = player.i;
				m_timePoint = m_time;
				StartCoroutine("coShowClearText");
			    }
			    DrawScore(0);
			}
		    }
		    m_timeThroughBall = 0;
		}

		m_nLastBallTouch = team.n;
		m_nLastBallTouchPlayer = player.i;
		m_timeLastBallTouch = m_time;
		m_posLastBallTouch = m_ball.pos;
		// m_nLastBallTouchPlayerSv_ holds the last four distinct team-0 touchers, newest at index
		// 0. It shifts only when the toucher changes, so repeated touches by one player are stored
		// once.
		if(m_nLastBallTouch == 0 && m_nLastBallTouchPlayerSv_[0] != m_nLastBallTouchPlayer){
		    for(i = 3; i >= 1; i--){
			m_nLastBallTouchPlayerSv_[i] = m_nLastBallTouchPlayerSv_[i - 1];
		    }
		    m_nLastBallTouchPlayerSv_[0] = m_nLastBallTouchPlayer;
		    // A new toucher one below the previous one (with 0 wrapping to 3, the +4 form) is a
		    // step one way; one above (3 wrapping to 0) is a step the other way. m_nRotate counts
		    // steps while they keep one direction and resets to 0 when it flips. Example: previous
		    // 0, new 3 matches 0 - 1 + 4, so a nonnegative m_nRotate rises by one.
		    if(m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] - 1
		    || m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] - 1 + 4
		    ){
			if(m_nRotate < 0){
			    m_nRotate = 0;
			}else{
			    m_nRotate++;
			}
		    }else if(m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] + 1
		    || m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] + 1 - 4
		    ){
			if(m_nRotate > 0){
			    m_nRotate = 0;
			}else{
			    m_nRotate--;
			}
		    }
		}
	    }

	    // vecTouch is the ball offset rotated into the player's running frame, using the same
	    // rotation as posReceiveNext; the height is copied unchanged.
	    angle = GetCalcAngle(GetAngle(player.move) - PI / 2f);
	    vecBallTouch = m_ball.pos - player.pos;
	    player.vecTouch.x = vecBallTouch.x * Mathf.Cos(-angle) - vecBallTouch.y * Mathf.Sin(-angle);
	    player.vecTouch.y = vecBallTouch.x * Mathf.Sin(-angle) + vecBallTouch.y * Mathf.Cos(-angle);
	    player.vecTouch.z = vecBallTouch.z;

	    n = m_ball.speed;
	    m_ball.vec = team.ballNext_[0].vec;
	    // A ball below fBallSize or a hard contact keeps the queued jump; a higher ball gets half
	    // of it.
	    if(l != 0 || m_ball.pos.z < g_base.fBallSize){
		m_ball.jump = team.ballNext_[0].jump;
	    }else{
		m_ball.jump = team.ballNext_[0].jump / 2f;
	    }
	    // Only running against the pass slows the ball, because Min(0, ...) ignores a positive
	    // cosine. Example: a player moving at 0.1 exactly opposite a pass with drive 1 removes 0.1
	    // × 0.6 = 0.06, while moving along the pass leaves the queued speed unchanged.
	    angle = Mathf.Abs(GetCalcAngle(GetAngle(player.move) - GetAngle(team.ballNext_[0].vec)));
	    if(team.ballNext_[0].drive == 1f){
		m_ball.speed = team.ballNext_[0].speed + Min(0, GetLength(player.move) * Mathf.Cos(angle) * 0.6f);
	    }else{
		m_ball.speed = team.ballNext_[0].speed + Min(0, GetLength(player.move) * Mathf.Cos(angle) * 0.4f);
	    }
	    // A hard receive within 45 degrees of the player's run never leaves the ball slower than
	    // the player.
	    if(angle < PI / 4f && player.nState == PLAYER.STATE.HARDRECEIVE){
		m_ball.speed = Max(m_ball.speed, GetLength(player.move));
	    }
	    if(l != 0){
		m_ball.speed *= 1.1f;
		// A hard trap keeps at least half of the incoming speed saved in n.
		if(player.nState == PLAYER.STATE.TRAP){
		    m_ball.speed = Max(m_ball.speed, n / 2);
		}
	    }
	    // A pass met high, with the player above half his height, is damped to 75% unless it is a
	    // hard receive.
	    if(bTouch && m_ball.nKick == 1 && player.pos.z > GetPlayerHeight(ref player) / 2f){
		if(player.nState != PLAYER.STATE.HARDRECEIVE){
		    m_ball.speed *= 0.75f;
		}
	    }

	    angle = GetCalcAngle(GetAngle(team.ballNext_[0].vec) - PI / 2f);
	    vecBall = team.ball.pos - player.pos;
	    posReceiveNext.x = vecBall.x * Mathf.Cos(-angle) - vecBall.y * Mathf.Sin(-angle);
	    posReceiveNext.y = vecBall.x * Mathf.Sin(-angle) + vecBall.y * Mathf.Cos(-angle);

	    m_ball.curve = 0;
	    m_ball.drive = 0;
	    // TRAP leaves nKick at 1, so the ball still counts as kicked; the other receive states
	    // clear it.
	    if(player.nState == PLAYER.STATE.TRAP){
		m_ball.nKick = 1;
	    }else{
		m_ball.nKick = 0;
	    }
	    if(!m_bVirtual){
		m_ball.timeKick = m_time;
	    }
	    if(!m_bVirtual){
		m_nBallCollide = 3;
	    }
	    team.ball.Clone(ref m_ball);
	    // With more directions queued, the queue moves down one slot and the next touch is due one
	    // stored interval later; otherwise it is due at once. nNext then drops by one, never below
	    // 0.
	    if(team.nNext > 1){
		for(i = 0; i < RECIEVE.NUM; i++){
		    team.ballNext_[i].Clone(ref team.ballNext_[i + 1]);
		    team.timeInterval_[i] = team.timeInterval_[i + 1];
		    team.inputNext_[i].Clone(ref team.inputNext_[i + 1]);
		}
		team.timeNext = m_time + team.timeInterval_[0];
	    }else{
		team.timeNext = m_time;
	    }
	    team.nNext--;
	    team.nNext = Max(0, team.nNext);
	    if(m_nLook > 3){
		if(GameState.nLookAngle == 1){
		    ChangeCamera(GameState.nLookL, GameState.nLookAngle, DURATION_CHANGECAMERA);
		}else{
		    ChangeCamera(GameState.LookVertical, GameState.nLookAngle, DURATION_CHANGECAMERA);
		}
	    }
	    // The first touch at STAGESTART moves the stage to WARMUPIN, hides the start texts and
	    // stops the finger coroutine named after the score. Below 40, a score of 30 stops
	    // coMoveRondoFinger4 and other scores stop coMoveRondoFinger(score/10 % 3 + 1): 0 gives 1,
	    // 10 gives 2 and 20 gives 3.
	    if(m_timeSuccess == 0){
            switch(g_play.nTime){
            case PLAY.STAGESTART:
		g_play.nTime = PLAY.WARMUPIN;
		StopCoroutine("coShowStageText");
		StopCoroutine("coShowStartText");
		m_uiWarmupMsg.GetComponent<Text>().enabled = false;
		GameObject.Find("cvsWarmup/txtStage").GetComponent<Text>().enabled = false;
		m_uiPointStart.GetComponent<Text>().enabled = false;
		m_uiPointStart2.GetComponent<Text>().enabled = false;
		m_uiPointStart3.GetComponent<Text>().enabled = false;
		m_uiPointStart4.GetComponent<Text>().enabled = false;
		m_uiPointTry.GetComponent<Text>().enabled = false;
		if(GameState.nRondoScore < 40){
		    if(GameState.nRondoScore == 30){
			StopCoroutine("coMoveRondoFinger4");
		    }else{
			StopCoroutine("coMoveRondoFinger" + (GameState.nRondoScore / 10 % 3 + 1));
		    }
		    StopCoroutine("coDrawFinger");
		    GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = false;
		    m_uiFinger.GetComponent<Image>().enabled = false;
		    m_uiFinger2.GetComponent<Image>().enabled = false;
		}else if(GameState.nRondoScore < 170){
		    if(GameState.nRondoScore == 30 + 120){
			StopCoroutine("coMoveRondoFinger4_");
		    }else if(GameState.nRondoScore == 30 + 120 + 10){
			StopCoroutine("coMoveRondoFinger4__");
		    }else{
			StopCoroutine("coMoveRondoFinger" + (GameState.nRondoScore / 10 % 3 + 1) + "_");
		    }
		    StopCoroutine("coDrawFinger");
		    GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = false;
		    m_uiFinger.GetComponent<Image>().enabled = false;
		    m_uiFinger2.GetComponent<Image>().enabled = false;
		}else if(GameState.nRunToSpace == 1 && GameState.nRondoScore == 30 + 120 + 30){
		    StopCoroutine("coMoveRondoFinger5");
		    StopCoroutine("coDrawFinger");
		    GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = false;
		    m_uiFinger.GetComponent<Image>().enabled = false;
		    m_uiFinger2.GetComponent<Image>().enabled = false;
		}
		break;
            case PLAY.STAGEEND:
		break;
	    }
	}
	// A set-piece kicker who receives his own team's ball goes IDLE. When both teams field more
	// than two players, the team-mate nearest his posMoveTo becomes the selected player, runs at
	// the ball and inherits that target. With fewer players, the kicker role is simply dropped.
	if(player.i == team.nKickerPlayer && m_nLastBallTouch == team.n){
	    if(Min(m_nPlayerCount2_[0], m_nPlayerCount2_[1]) > 2){
		player.nState = PLAYER.STATE.IDLE;
		j = GetNearPlayer(ref m_team_[team.n], ref m_player_, player.posMoveTo, 9999);
		m_player_[team.n,j].nState = PLAYER.STATE.RUNIMPACT;
		m_player_[team.n,j].vec = GetUnitVector(GetAngle(m_player_[team.n,j].pos, GetBallStopPos(ref m_ball)));
		m_player_[team.n,j].speed = Min(m_ball.speed * 0.9f, player.speed);
		team.speedPlayerDown = 0;
		team.fPlayerDownSpeedValue = GetPlayerDSpeed(m_player_[team.n,j].speed, m_ball.speed) * timeDelta;

		team.nSel = j;
		m_player_[team.n,team.nSel].posMoveTo = player.posMoveTo;
		break;
	    }else{
		team.nKickerPlayer = -1;
	    }
	}
	// TRAP and HARDRECEIVE hold the ball; the other states chase it. The further ahead the ball
	// lies along the pass, the faster the chase: below -0.2 uses 60% of ball speed, rising to 90%
	// below 0.4, each capped at speed1. From 0.4 on, the speed is left unchanged.
	if(player.nState == PLAYER.STATE.TRAP || player.nState == PLAYER.STATE.HARDRECEIVE){
	    team.timePress = m_time;
	    team.nNext = 0;
	    player.nState = PLAYER.STATE.HOLD;
	}else{
	    player.vec = m_ball.vec;
	    if(posReceiveNext.y < -0.2f){
		player.speed = Min(m_ball.speed * 0.6f, player.param.speed1);
	    }else if(posReceiveNext.y < 0f){
		player.speed = Min(m_ball.speed * 0.7f, player.param.speed1);
	    }else if(posReceiveNext.y < 0.2f){
		player.speed = Min(m_ball.speed * 0.8f, player.param.speed1);
	    }else if(posReceiveNext.y < 0.4f){
		player.speed = Min(m_ball.speed * 0.9f, player.param.speed1);
	    }
	    team.speedPlayerDown = 0;
	    team.fPlayerDownSpeedValue = GetPlayerDSpeed(player.speed, m_ball.speed) * timeDelta;
	    player.nState = PLAYER.STATE.RUNIMPACT;
	}
	break;

	case PLAYER.STATE.LASTCHANCE:
        if(!m_bVirtual){
    		player.bStateSub_[PLAYER.FLAGSUB.SEND] = m_nLastBallTouch == team.n;
    	}
        if(!m_bVirtual && team.n == 0){
    		m_bKicking = false;
    	}

        player.accelerate = player.param.accelerate1;
        player.speed = player.param.speed1;
        vecBall = GetUnitVector(input.nDribbleAngle * PI / 128f);
        // The request becomes DRAGIN when ChangeReceiveTarget returns false, nPosition is not 3
        // and the other team touched last. Otherwise the player chases posCatch and the request is
        // queued as in PASS, except that every request advances nNext without the 30-degree check.
        if(!ChangeReceiveTarget(ref player, vecBall, out posCatch, out nReceivePlayer, true)
        && player.nPosition != 3 && m_nLastBallTouch != team.n
        ){
            player.nState = PLAYER.STATE.DRAGIN;
        }else{
            player.posMoveTo = posCatch;
            player.heightCatch = posCatch.z;
            team.timeInterval_[team.nNext] = m_time - team.timeClick;
            team.timeClick = m_time;
            if(team.timeInterval_[team.nNext] > RECIEVE.TIME){
                team.nNext = 0;
            }
            team.ballNext_[team.nNext].vec = GetUnitVector(input.nDribbleAngle * PI / 128f);
            if(m_ball.nKick != 0){
                input.nSpeed = Max(2, input.nSpeed);
            }
            team.ballNext_[team.nNext].speed = GetDribbleSpeed(input.nSpeed, ref player);
            team.ballNext_[team.nNext].drive = input.nDrive;
            team.ballNext_[team.nNext].timeKick = 0;
            team.ballNext_[team.nNext].jump = BALL.JUMP;
            team.inputNext_[team.nNext].Clone(ref input);
            team.angleEye = input.nDribbleAngle * PI / 128f;
            if(m_nClicking <= 1){
                team.nNext++;
            }
            if(m_bTapAuto){
                team.nNext = 0;
            }
            team.nNext = Min(RECIEVE.NUM, team.nNext);
            team.timeSwing = m_time;
            team.ball.Clone(ref m_ball);
            player.accelerate = player.param.accelerate1;
            player.speed = player.param.speed1;
            player.timeSliding = 0;
            player.timeNear = m_time;
            player.nState = PLAYER.STATE.CHASECOVER;
            if(!m_bVirtual){
                GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
                GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
            }
        }
        break;

	case PLAYER.STATE.DRAGIN:
        if(!m_bVirtual && team.n == 0){
    		m_bKicking = false;
    	}

        team.timeClick   = m_time;
        team.nNext = 0;
        // DRAGIN replaces the whole queue with one request in slot 0 and faces the player along
        // it, then continues into DRAGPASS.
        team.ballNext_[0].vec = GetUnitVector(input.nDribbleAngle * PI / 128f);
        if(m_ball.nKick != 0){
            input.nSpeed = Max(2, input.nSpeed);
        }
        team.ballNext_[0].speed = GetDribbleSpeed(input.nSpeed, ref player);
        team.ballNext_[0].drive = input.nDrive;
        team.ballNext_[0].timeKick = 0;
        team.inputNext_[0].Clone(ref input);
        team.angleEye = input.nDribbleAngle * PI / 128f;
        player.vec = GetUnitVector(input.nDribbleAngle * PI / 128f);
        goto case PLAYER.STATE.DRAGPASS;

        case PLAYER.STATE.DRAGPASS:
        if(!m_bVirtual && team.n == 0){
    		m_bKicking = false;
    	}

        player.vec = team.ballNext_[0].vec;
        team.nNext = 0;
        team.timePress = m_time;
        team.timeSwing = m_time;
        // The ball is placed `length` ahead of the player along the queued direction, 1.5 by
        // default. If the opposing selected player is running or chasing, length is the distance
        // to that player's target. Otherwise it is the distance to the ball's stop point (when
        // that is within 5 of the ball) or to where the player's line crosses the ball's path.
        // Each value is clamped to 0.5..3, so 4.2 gives 3.
        length = 1.5f;
        if(!m_bVirtual){
            switch(m_player_[nInv, m_team_[nInv].nSel].nState){
                case PLAYER.STATE.RUNTO:
                case PLAYER.STATE.SHOOT:
                case PLAYER.STATE.CHASECOVER:
                case PLAYER.STATE.FULLCHASECOVER:
                length = Max(0.5f, Min(3f, GetLength((Vector2)player.pos, m_player_[nInv,m_team_[nInv].nSel].posMoveTo)));
                break;

                default:
                vecBall = GetBallStopPos(ref m_ball);
                if(GetLength((Vector2)m_ball.pos, vecBall) < 5f){
                    length = Max(0.5f, Min(3f, GetLength((Vector2)player.pos, vecBall)));
                }else if(GetCrossPoint(out posReceiveNext, m_ball.pos, vecBall, player.pos, (Vector2)player.pos + player.vec * 100f)){
                    length = Max(0.5f, Min(3f, GetLength((Vector2)player.pos, posReceiveNext)));
                }
                break;
            }
        }
        player.posMoveTo = (Vector2)player.pos + team.ballNext_[team.nNext].vec * length;
        // team.ball is set at that spot with speed 0, so the dragged ball is a resting target.
        team.ball.pos = player.pos + (Vector3)team.ballNext_[team.nNext].vec * length;
        team.ball.speed = 0;
        team.ballNext_[0].jump = BALL.JUMP;
        player.accelerate = player.param.accelerate1;
        player.speed = player.param.speed1;
        player.timeSliding = 0;
        player.nState = PLAYER.STATE.DRAGGING;
        if(!m_bVirtual){
            GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
            GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
        }
	    break;

	case PLAYER.STATE.KICK:
    case PLAYER.STATE.KICK2:
	    // l keeps KICK or KICK2 for the later check that stops KICK2 from changing the camera.
	    // nIAngle uses 16 steps per turn: 8 gives angleEye 0, 0 gives -PI and 12 gives PI/2.
	    l = player.nState;
	    i = input.nIAngle;
	    team.angleEye = (i - 8) * PI / 8f;
        goto case PLAYER.STATE.SHOT;

	case PLAYER.STATE.SHOT2:
	    i = input.nIAngle;
	    team.angleEye = (i - 8) * PI / 8f;
	    goto case PLAYER.STATE.SHOT;

	case PLAYER.STATE.SHOT:
	case PLAYER.STATE.SHOT3:
	    if(!m_bVirtual){
		player.bStateSub_[PLAYER.FLAGSUB.SEND] = m_nLastBallTouch == team.n;
	    }
	    team.nNext = 0;
	    team.ball.Clone(ref m_ball);
	    // j is the kick power level, nSpeed+1 kept within 1..13: nSpeed 5 gives 6, 20 gives 13,
	    // and a negative value gives 1. The restart modes cap it at 4.
	    j = Max(1, Min(12, input.nSpeed) + 1);
	    m = Max(0, input.nVAngle);
	    player.accelerate = Max(player.accelerate, player.param.accelerate1);
	    player.posKickTo = new Vector2(input.nX, input.nY);
	    if(m_nMode == MODE.RESTART1 || m_nMode == MODE.RESTART2 || m_nMode == MODE.RESTART3 || m_nMode == MODE.RESTART4){
		j = Min(4, j);
	    }
	    team.fBallJumpNext = GetBallJumpSpeed(j, m);
	    // A team-0 kick from the negative half aimed beyond -(height/2 - 2), or the mirrored
	    // team-1 kick, outside the restart modes, sets KEEPER and power level 15. For a height of
	    // 100, the bound is 48.
	    if(((team.n == 0 && input.nY < -(int)(PitchDimensions.height / 2f - 2) && player.pos.y < 0)
	    || (team.n == 1 && input.nY > (int)(PitchDimensions.height / 2f - 2) && player.pos.y > 0))
	    && m_nMode != MODE.RESTART1 && m_nMode != MODE.RESTART2 && m_nMode != MODE.RESTART3 && m_nMode != MODE.RESTART4
	    ){
		j = 15;
		player.bStateSub_[PLAYER.FLAGSUB.KEEPER] = true;
	    }else{
		player.bStateSub_[PLAYER.FLAGSUB.KEEPER] = false;
	    }
	    team.fBallSpeedNext = GetKickSpeed(j, player.param.speedShot, team.n);
	    team.fBallCurveNext = GetInputCurve(ref input, ref player, out team.fBallDriveNext);
	    // SHOT2 and SHOT3 move to KEEPER; every other state reaching this case goes to SHOOT in
	    // the else branch.
	    if(player.nState == PLAYER.STATE.SHOT3 || player.nState == PLAYER.STATE.SHOT2){
		player.timeSliding = 0;
		player.nState = PLAYER.STATE.KEEPER;
		if(!m_bVirtual){
		    GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
		    bTouch = GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
		    if(bTouch == true && player.bStateSub_[PLAYER.FLAGSUB.KEEPER] == false){
			// When a kick point was found and KEEPER is off, power is limited by distance to one
			// level per 4 plus one. Example: posMoveTo 20 from posKickTo gives k = 5 and i = 6, so
			// a level-10 kick drops to 6, while a lower j is kept.
			k = Min(12, (int)(GetLength(player.posMoveTo, player.posKickTo) / 4f));
			i = Max(1, Min(12, k) + 1);
			if(i < j){
			    j = i;
			    team.fBallSpeedNext = GetKickSpeed(i, player.param.speedShot, team.n);
			    team.fBallJumpNext = GetBallJumpSpeed(j, m);
			}
		    }
		    if(player.bStateSub_[PLAYER.FLAGSUB.KEEPER]){
			if(team.n == 0 && m_nLook != LOOK.AREA21){
			    // The shot camera is used only if the current view already faces roughly along the
			    // shot: within 90 degrees for team 0 and within 72 degrees for team 1. Team 0's
			    // camera sits 27.5 behind the kick spot facing the cursor; team 1's sits 16 out
			    // from the goal position facing the kick spot. The switch lasts until the kick
			    // animation, and at least 400.
			    angle = GetAngle(m_posCameraTo, m_posCamera) - PI;
			    r = GetAngle(player.posMoveTo, GetGoalPos(Inv(team.n)));
			    if(Mathf.Abs(GetCalcAngle(angle - r)) < PI / 2f){
				vecBall = GetUnitVector(GetAngle(player.posMoveTo, m_posCursor));
				m_posCameraShot = player.posMoveTo - vecBall * 27.5f;
				m_posCameraShotTo = m_posCursor;
				if(bTouch){
				    ChangeCamera(LOOK.AREA21, GameState.nLookAngle,
					Max(400, player.timeAnimKick - m_time)
				    );
				}
			    }
			}else if(team.n == 1 && m_nLook != LOOK.GOAL1){
			    angle = GetAngle(m_posCameraTo, m_posCamera) - PI;
			    r = GetAngle(GetGoalPos(Inv(team.n)), player.posMoveTo);
			    if(Mathf.Abs(GetCalcAngle(angle - r)) < PI / 5f * 2f){
				vecBall = GetUnitVector(GetAngle(GetGoalPos(Inv(team.n)), player.posMoveTo));
				m_posCameraShot = GetGoalPos(Inv(team.n)) - vecBall * 16f;
				m_posCameraShotTo = player.posMoveTo;
				if(bTouch){
				    ChangeCamera(LOOK.GOAL1, GameState.nLookAngle,
                        Max(400, player.timeAnimKick - m_time)
				    );
				}
			    }
			}
			// If neither shot view is active, the configured view plus 4 is used instead.
			if(m_nLook != LOOK.AREA21 && m_nLook != LOOK.GOAL1 && bTouch){
			    if(GameState.nLookAngle == 1){
				ChangeCamera(GameState.nLookL + 4, GameState.nLookAngle,
                                Max(400, player.timeAnimKick - m_time)
				);
			    }else{
				ChangeCamera(GameState.LookVertical + 4, GameState.nLookAngle,
                                Max(400, player.timeAnimKick - m_time)
				);
			    }
			}
		    }
		    // Headers are capped at power level 7.
		    if(player.nAnimMotion == ANIM.HEAD1 || player.nAnimMotion == ANIM.HEAD2){
			j = Min(7, j);
			team.fBallSpeedNext = GetKickSpeed(j, player.param.speedShot, team.n);
		    }
		}
	    }else{
		// A ball moving under twice run speed within 4 of the player is marked BALLINTIME when it
		// is within 2, or when it lies more than 90 degrees off the kick direction.
		if(team.ball.speed < g_base.speedRun * 2
		&& GetLength((Vector2)player.pos, (Vector2)team.ball.pos) < 4f
		){
		    if(GetLength((Vector2)player.pos, (Vector2)team.ball.pos) < 2f
		    || Mathf.Abs(GetCalcAngle(GetAngle(player.pos, player.posKickTo) - GetAngle(player.pos, team.ball.pos)))
			> PI / 2f
		    ){
			player.bStateSub_[PLAYER.FLAGSUB.BALLINTIME] = true;
		    }
		}
		team.timeSwing = m_time;
		player.timeSliding = 0;
		l = player.nState;
		player.nState = PLAYER.STATE.SHOOT;
		if(!m_bVirtual){
		    GetSlidingPos(ref input, ref team, ref player, team.n, player.i);
		    bTouch = GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_NONE);
		    // For a KEEPER shot at a resting ball with the kick animation due within
		    // KICK.TIME_KICK1TO3, the kick position is recomputed with that timing. If the kick
		    // then falls within KICK.LIMIT_KICK4, the player switches to SHOOT2 and leaves the
		    // case after the camera setup.
		    if(bTouch == true
		    && player.bStateSub_[PLAYER.FLAGSUB.KEEPER] == true
		    && m_ball.nKick == 0
		    && player.timeAnimKick - m_time < KICK.TIME_KICK1TO3
		    ){
			bKickOn = GetKickPosAndIndex(ref input, ref team, ref player, team.n, player.i, KICK.TIME_KICK1TO3);
			if(player.timeAnimKick - m_time < KICK.LIMIT_KICK4){
			    team.timeSwing = m_time;
			    player.nState = PLAYER.STATE.SHOOT2;
			    player.bStateSub_[PLAYER.FLAGSUB.BALLINTIME] = false;
			    if(team.n == 0 && m_nLook != LOOK.AREA21){
				angle = GetAngle(m_posCameraTo, m_posCamera) - PI;
				r = GetAngle(player.posMoveTo, GetGoalPos(Inv(team.n)));
				if(Mathf.Abs(GetCalcAngle(angle - r)) < PI / 2f){
				    vecBall = GetUnitVector(GetAngle(player.posMoveTo, m_posCursor));
				    m_posCameraShot = player.posMoveTo - vecBall * 27.5f;
				    m_posCameraShotTo = m_posCursor;
				    if(bTouch){
					ChangeCamera(LOOK.AREA21, GameState.nLookAngle,
					    Max(400, player.timeAnimKick - m_time)
					);
				    }
				}
			    }else if(team.n == 1 && m_nLook != LOOK.GOAL1){
				angle = GetAngle(m_posCameraTo, m_posCamera) - PI;
				r = GetAngle(GetGoalPos(Inv(team.n)), player.posMoveTo);
				if(Mathf.Abs(GetCalcAngle(angle - r)) < PI / 5f * 2f){
				    vecBall = GetUnitVector(GetAngle(GetGoalPos(Inv(team.n)),player.posMoveTo));
				    m_posCameraShot = GetGoalPos(Inv(team.n)) - vecBall * 16f;
				    m_posCameraShotTo = player.posMoveTo;
				    if(bTouch){
					ChangeCamera(LOOK.GOAL1, GameState.nLookAngle,
					    Max(400, player.timeAnimKick - m_time)
					);
				    }
				}
			    }
			    if(m_nLook != LOOK.AREA21 && m_nLook != LOOK.GOAL1 && bTouch){
				if(GameState.nLookAngle == 1){
				    ChangeCamera(GameState.nLookL + 4, GameState.nLookAngle,
					Max(400, player.timeAnimKick - m_time)
				    );
				}else{
				    ChangeCamera(GameState.LookVertical + 4, GameState.nLookAngle,
					Max(400, player.timeAnimKick - m_time)
				    );
				}
			    }
			    break;
			}
		    }
		    if(bTouch == true && player.bStateSub_[PLAYER.FLAGSUB.KEEPER] == false){
			k = Min(12, (int)(GetLength(player.posMoveTo, player.posKickTo) / 4f));
			i = Max(1, Min(12, k) + 1);
			if(i < j){
			    j = i;
			    team.fBallSpeedNext = GetKickSpeed(i, player.param.speedShot, team.n);
			    team.fBallJumpNext = GetBallJumpSpeed(j, m);
			}
		    }
		    // KICK2 kicks skip this camera change.
		    if(player.bStateSub_[PLAYER.FLAGSUB.KEEPER] && l != PLAYER.STATE.KICK2){
            if(team.n == 0 && m_nLook != LOOK.AREA21){
                angle = GetAngle(m_posCameraTo, m_posCamera) - PI;
                r = GetAngle(player.posMoveTo, GetGoalPos(Inv(team.n)));
                if(Mathf.Abs(GetCalcAngle(angle - r)) < PI / 2f){
                    vecBall = GetUnitVector(GetAngle(player.posMoveTo, m_posCursor));
                    m_posCameraShot = player.posMoveTo - vecBall * 27.5f;
                    m_posCameraShotTo = m_posCursor;
                    if(bTouch){
                        ChangeCamera(LOOK.AREA21, GameState.nLookAngle,
                            Max(400, player.timeAnimKick - m_time)
                        );
                    }
                }
            }else if(team.n == 1 && m_nLook != LOOK.GOAL1){
                angle = GetAngle(m_posCameraTo, m_posCamera) - PI;
                r = GetAngle(GetGoalPos(Inv(team.n)), player.posMoveTo);
                if(Mathf.Abs(GetCalcAngle(angle - r)) < PI / 5f * 2f){
                    vecBall = GetUnitVector(GetAngle(GetGoalPos(Inv(team.n)), player.posMoveTo));
                    m_posCameraShot = GetGoalPos(Inv(team.n)) - vecBall * 16f;
                    m_posCameraShotTo = player.posMoveTo;
                    if(bTouch){
                    ChangeCamera(LOOK.GOAL1, GameState.nLookAngle,
                        Max(400, player.timeAnimKick - m_time)
                        );
                    }
                }
            }
            if(m_nLook != LOOK.AREA21 && m_nLook != LOOK.GOAL1 && bTouch){
                if(GameState.nLookAngle == 1){
                    ChangeCamera(GameState.nLookL + 4, GameState.nLookAngle,
                        Max(400, player.timeAnimKick - m_time)
                    );
                }else{
                    ChangeCamera(GameState.LookVertical + 4, GameState.nLookAngle,
                        Max(400, player.timeAnimKick - m_time)
                    );
                }
            }
		    }
		    if(player.nAnimMotion == ANIM.HEAD1||player.nAnimMotion == ANIM.HEAD2){
			j = Min(7, j);
			team.fBallSpeedNext = GetKickSpeed(j, player.param.speedShot, team.n);
		    }
		}
		break;
	    }
	    break;

	// THROW releases the ball: m_ball takes the speed, jump, curve and drive prepared in the SHOT
	// and KICK cases, and a receiver is chosen and given the target.
	case PLAYER.STATE.THROW:
	    if(!m_bVirtual && team.n == 0){
		m_bKicking = false;
	    }
	    team.bCatching = false;
	    ChangeOfenceState(team.n, true);
	    ChangeOfenceState(nInv, false);
	    if(!m_bVirtual){
		if(player.bStateSub_[PLAYER.FLAGSUB.KEEPER]){
		    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("lobkick");
		}else if(player.nAnimMotion == ANIM.HEAD1 || player.nAnimMotion == ANIM.HEAD2){
		    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("head");
		}else if(g_base.speedBallFall * Mathf.Sqrt(2 / g_base.speedBallFall) < team.fBallJumpNext){
		    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("lobkick");
		}else if(m_ball.nKick != 0){
		    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("directkick");
		}else{
		    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("kick");
		}

		m_timeThroughBallBegin = 0;
		m_lengthThroughBall = 0;
		for(i = 0; i < TEAM.NUM; i++){
		    for(j = 0; j < m_nPlayerCount2_[i]; j++){
			m_player_[i,j].nPosition = -1;
		    }
		}
		if(g_play.nTime != PLAY.STAGEEND && g_play.nTime != PLAY.STAGEFAILED){
		    if(team.n == 1){
			// Any release by team 1 fails the stage unless it is already cleared; the receive case
			// also requires the same player.
			if(m_nPoint != PLAY.CLEAR){
			    m_timeRestart = m_time + 2000;
			    m_nModeNext = MODE.RETRY;
			    g_play.nTime = PLAY.STAGEFAILED;
			}
		    }else if(team.n == 0){
			if(m_nLastBallTouch == 0 && m_nLastBallTouchPlayer != player.i){
			    if(m_timeThroughBall != 0){
				// After a through ball, the score is set one below the next multiple of ten and
				// the increment below completes it: 23 becomes 29, then 30.
				GameState.nRondoScore = GameState.nRondoScore / 10 * 10 + 10 - 1;
			    }
			    GameState.nRondoScore++;
			    if(GameState.nRondoScore % 10 == 0){
				g_play.nTime = PLAY.STAGEEND;
				m_timeSuccess = m_time;
				if(GameState.nRondoScore % 120 == 0){
				    m_timeSuccess += 1500;
				}else if(GameState.nRondoScore % 30 == 0){
				    m_timeSuccess += 1000;
				}
				m_nPoint = PLAY.CLEAR;
				m_nPointPlayer = player.i;
				m_timePoint = m_time;
				StartCoroutine("coShowClearText");
			    }
			    DrawScore(0);
			}
		    }
		    m_timeThroughBall = 0;
		}

		m_nLastBallTouch = team.n;
		m_nLastBallTouchPlayer = player.i;
		m_timeLastBallTouch = m_time;
		m_posLastBallTouch = m_ball.pos;
		if(m_nLastBallTouch == 0 && m_nLastBallTouchPlayerSv_[0] != m_nLastBallTouchPlayer){
		    for(i = 3; i >= 1; i--){
			m_nLastBallTouchPlayerSv_[i] = m_nLastBallTouchPlayerSv_[i - 1];
		    }
		    m_nLastBallTouchPlayerSv_[0] = m_nLastBallTouchPlayer;
		    if(m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] - 1
		    || m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] - 1 + 4
		    ){
			if(m_nRotate < 0){
			    m_nRotate = 0;
			}else{
			    m_nRotate++;
			}
		    }else if(m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] + 1
		    || m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[1] + 1 - 4
		    ){
			if(m_nRotate > 0){
			    m_nRotate = 0;
			}else{
			    m_nRotate--;
			}
		    }
		}
	    }


	    bTouch = false;
	    // In the restart modes, the ball is moved to the player's head, POS.HEAD ahead along his
	    // facing at height × POS.HEADHEIGHT. bTouch then keeps m_nBallCollide from being set
	    // below.
	    if(m_nMode == MODE.RESTART1 || m_nMode == MODE.RESTART2
	    || m_nMode == MODE.RESTART3 || m_nMode == MODE.RESTART4
	    ){
		m_ball.pos = new Vector3(
		    player.pos.x + player.vec.x * POS.HEAD,
		    player.pos.y + player.vec.y * POS.HEAD,
		    player.param.height * POS.HEADHEIGHT
		);
		bTouch = true;
	    }
	    if(!m_bVirtual){
		if(m_timeSuccess == 0){
            switch(g_play.nTime){
            case PLAY.STAGESTART:
		g_play.nTime = PLAY.WARMUPIN;
		StopCoroutine("coShowStageText");
		StopCoroutine("coShowStartText");
		m_uiWarmupMsg.GetComponent<Text>().enabled = false;
		GameObject.Find("cvsWarmup/txtStage").GetComponent<Text>().enabled = false;
		m_uiPointStart.GetComponent<Text>().enabled = false;
		m_uiPointStart2.GetComponent<Text>().enabled = false;
		m_uiPointStart3.GetComponent<Text>().enabled = false;
		m_uiPointStart4.GetComponent<Text>().enabled = false;
		m_uiPointTry.GetComponent<Text>().enabled = false;
		if(GameState.nRondoScore < 40){
		    if(GameState.nRondoScore == 30){
			StopCoroutine("coMoveRondoFinger4");
		    }else{
			StopCoroutine("coMoveRondoFinger" + (GameState.nRondoScore / 10 % 3 + 1));
		    }
		    StopCoroutine("coDrawFinger");
		    GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = false;
		    m_uiFinger.GetComponent<Image>().enabled = false;
		    m_uiFinger2.GetComponent<Image>().enabled = false;
		}else if(GameState.nRondoScore < 170){
		    if(GameState.nRondoScore == 30 + 120){
			StopCoroutine("coMoveRondoFinger4_");
		    }else if(GameState.nRondoScore == 30 + 120 + 10){
			StopCoroutine("coMoveRondoFinger4__");
		    }else{
			StopCoroutine("coMoveRondoFinger" + (GameState.nRondoScore / 10 % 3 + 1) + "_");
		    }
		    StopCoroutine("coDrawFinger");
		    GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = false;
		    m_uiFinger.GetComponent<Image>().enabled = false;
		    m_uiFinger2.GetComponent<Image>().enabled = false;
		}else if(GameState.nRunToSpace == 1 && GameState.nRondoScore == 30 + 120 + 30){
		    StopCoroutine("coMoveRondoFinger5");
		    StopCoroutine("coDrawFinger");
		    GameObject.Find("cvsArrow").GetComponent<Canvas>().enabled = false;
		    m_uiFinger.GetComponent<Image>().enabled = false;
		    m_uiFinger2.GetComponent<Image>().enabled = false;
		}
		break;
            case PLAY.STAGEEND:
		break;
		}
	    }
		SetModePlayon(team.n);
		// A kicker designation on either team that is not this player clears both teams' kicker
		// fields.
		if((team.nKickerPlayer != -1 && team.nKickerPlayer != player.i)
		|| m_team_[Inv(team.n)].nKickerPlayer != -1
		){
		    team.nKickerPlayer = -1;
		    m_team_[Inv(team.n)].nKickerPlayer = -1;
		}
	    }

	    angle = GetAngle(m_ball.pos, player.posKickTo);
	    m_ball.vec = GetUnitVector(angle);
	    m_ball.jump = team.fBallJumpNext;
	    // Kicking against one's own run (more than 135 degrees, with movement above 0.0025) costs
	    // 5% speed; a ball already travelling from a kick gains 5%.
	    if(GetLength(player.move) > 0.0025f
	    && Mathf.Abs(GetCalcAngle(GetAngle(player.move) - angle)) > PI * 3f / 4
	    ){
		team.fBallSpeedNext *= 0.95f;
	    }
	    if(m_ball.nKick != 0){
		team.fBallSpeedNext *= 1.05f;
	    }
	    // Ground speed is the kick speed times the cosine of the launch angle of (speed, 3/4
	    // jump). Example: speed 4 and jump 3 give (4, 2.25), a cosine of about 0.872 and a ground
	    // speed of about 3.49.
	    angle = GetAngle(
	    new Vector2(team.fBallSpeedNext, m_ball.jump * 3 / 4)
	    );
	    m_ball.speed = team.fBallSpeedNext * Mathf.Cos(angle);
	    // At a rondo score of exactly 130, the ball is slowed to 87.5%.
	    if(GameState.nRondoScore == 130){
		m_ball.speed *= 0.875f;
	    }

	    // Curve gains the angle between the ball direction and the run, clamped to plus or minus
	    // PI/2 and divided by 6400; PI/2 adds about 0.000245.
	    angle = Min(PI / 2, Max(-PI / 2
		, GetCalcAngle(GetAngle(m_ball.vec) - GetAngle(player.move))
	    ));
	    m_ball.curve = team.fBallCurveNext + angle / 400 / 16;
	    m_ball.drive = team.fBallDriveNext;
	    // KEEPER kicks use nKick 2 and reset the other team's nCatchAuto; other kicks use nKick 1.
	    if(player.bStateSub_[PLAYER.FLAGSUB.KEEPER]){
		m_ball.nKick = 2;
		m_team_[Inv(team.n)].nCatchAuto = 0;
	    }else{
		m_ball.nKick = 1;
	    }
	    if(!m_bVirtual){
		m_ball.timeKick = m_time;
	    }

	    // The final direction comes from GetReceiveTarget. For a KEEPER kick within 5 of the
	    // opponent goal position, an angle more than 90 degrees off the direction from the origin
	    // to that goal is replaced by that direction.
	    posReceiveNext = GetReceiveTarget(ref player, out angle);
	    if(player.bStateSub_[PLAYER.FLAGSUB.KEEPER]
	    && GetLength((Vector2)m_ball.pos, GetGoalPos(Inv(team.n))) < 5f
	    ){
		r = GetAngle(Vector2.zero, GetGoalPos(Inv(team.n)));
		if(Mathf.Abs(GetCalcAngle(angle - r)) > PI / 2f){
		    angle = r;
		}
	    }
	    m_ball.vec = GetUnitVector(angle);
	    if(!m_bVirtual && !bTouch){
		m_nBallCollide = 3;
	    }
	    team.ball.Clone(ref m_ball);

	    // The receiver is the team-mate nearest the target, or the kicker himself for a KEEPER
	    // kick landing in IsArea(Inv(team.n)). The loop gives each player a state: the
	    // kicker-receiver gets RUNIMPACT or POSITIONING, another receiver gets GETTO except in
	    // that area case, and the kicker otherwise gets POSITIONING. The rest become IDLE, except
	    // STAND, FULLCHASECOVER, KEEPER3 and TURN, which are kept, and MOVENEXTCAM, which becomes
	    // DRIBBLE.
	    j = GetNearPlayer(ref team, ref m_player_, posReceiveNext, 9999);
	    if(player.bStateSub_[PLAYER.FLAGSUB.KEEPER]
	    && IsArea(Inv(team.n), posReceiveNext)
	    ){
		j = player.i;
	    }
	    for(i = 0; i < m_nPlayerCount2_[team.n]; i++){
		if(i == j && player.i == j){
		    if(player.bStateSub_[PLAYER.FLAGSUB.KEEPER] && IsArea(Inv(team.n), posReceiveNext)){
			m_player_[team.n,i].nState = PLAYER.STATE.POSITIONING;
		    }else{
			m_player_[team.n,i].nState = PLAYER.STATE.RUNIMPACT;
		    }
		}else if(i == j){
		    if(!player.bStateSub_[PLAYER.FLAGSUB.KEEPER] || !IsArea(Inv(team.n), posReceiveNext)){
			m_player_[team.n,i].nState = PLAYER.STATE.GETTO;
		    }
		}else if(i == player.i){
		    m_player_[team.n,i].nState = PLAYER.STATE.POSITIONING;
		}else{
		    switch(m_player_[team.n,i].nState){
		    case PLAYER.STATE.STAND:
		    case PLAYER.STATE.FULLCHASECOVER:
		    case PLAYER.STATE.KEEPER3:
		    case PLAYER.STATE.TURN:
			break;
		    case PLAYER.STATE.MOVENEXTCAM:
			m_player_[team.n,i].nState = PLAYER.STATE.DRIBBLE;
			break;
		    default:
			m_player_[team.n,i].nState = PLAYER.STATE.IDLE;
			break;
		    }
		}
	    }
	    team.nSel = j;
	    m_player_[team.n,j].posMoveTo = posReceiveNext;
	    if(m_nLook == LOOK.AREA21){
		ChangeCamera(LOOK.DRIBBLE, GameState.nLookAngle, 1250);
	    }

	    // m_nPoint shows the next pass number within the current ten, so a score of 23 gives 4.
	    if(!m_bVirtual && team.n == 0 && g_play.nTime != PLAY.STAGEEND){
		m_nPoint = GameState.nRondoScore % 10 + 1;
		m_nPointPlayer = m_nLastBallTouchPlayer;
		m_timePoint = m_timeLastBallTouch;
	    }
	    bTouch = false;
	    bKickOn = false;
	    // IsShotsOnGoal sets two flags from the ball state, and they feed this team's shot and
	    // shot-on-goal counters.
	    IsShotsOnGoal(ref bTouch, ref bKickOn, ref m_ball, team.n);
	    if(bTouch){
		g_play.nShot_[team.n]++;
	    }
	    if(bKickOn){
		g_play.nSog_[team.n]++;
	    }
	    break;

	case PLAYER.STATE.POSITIONING:
	// The player turns 45 degrees toward the side where the ball lies, using a quarter of
	// accelerate1, and then waits in TURN.
	if(GetCalcAngle(GetAngle(player.pos, m_ball.pos) - GetAngle(player.vec)) < 0){
		player.vec = GetUnitVector(GetAngle(player.vec) - PI / 4);
	    }else{
		player.vec = GetUnitVector(GetAngle(player.vec) + PI / 4);
	    }
	    player.accelerate = player.param.accelerate1 / 4f;
	    player.nState = PLAYER.STATE.TURN;
	    break;

	case PLAYER.STATE.DRIBBLE:
	    player.accelerate = player.param.accelerate1;
	    player.nState = PLAYER.STATE.DRAG;
	    break;

	case PLAYER.STATE.GETTO:
	    if(!m_bVirtual && team.n == 0){
		m_bKicking = false;
	    }
	    team.ball.Clone(ref m_ball);
	    player.nState = PLAYER.STATE.STANDUP;
	    break;

	case PLAYER.STATE.CHASECOVER2:
	    team.timePress = m_time;
	    team.ballNext_[0].speed *= 0.75f;
	    // Within 0.5 of the snapshot ball, the player faces his own target instead of the queued
	    // direction.
	    n = GetLength(m_ball.pos, team.ball.pos);
	    if(n > 0.5f){
		player.vec = team.ballNext_[0].vec;
	    }else{
		player.vec = GetUnitVector(GetAngle(player.pos,player.posMoveTo));
	    }
	    player.timeSliding = 0;
	    player.nState = PLAYER.STATE.STAND;
	    // An nPosition-3 player whose side did not touch last, with a target inside IsPenaltyArea
	    // for his team or outside the field, gets a lean and a jump. The lean rate is the lean
	    // still missing up to atan2(horizontal reach, height), capped at PI/2, spread over the
	    // time left until timeSliding. Without a sliding position the rate halves, and a catch
	    // above 3/4 of his height gets no lean.
	    if(player.nPosition == 3 && m_nLastBallTouch != team.n){
		if(IsPenaltyArea(team.n, player.posMoveTo, 0f) || !IsFieldArea(player.posMoveTo)){
		    if(!m_bVirtual){
			if(GetSlidingPos(ref input, ref team, ref player, team.n, player.i)){
			    angle = Min(PI / 2, Mathf.Atan2(GetLength((Vector2)player.vecTouch), player.vecTouch.z));
			    player.angleLeanMove = Max(0, angle - player.angleLean)
				/ (player.timeSliding - m_time);
			}else{
			    player.angleLeanMove /= 2;
			}
			if(player.heightCatch > player.param.height * 3f / 4){
			    player.angleLeanMove = 0;
			}
		    }

		    // Jump strength follows catch height: below a quarter of his height gives jump1/8,
		    // below half gives jump1/2, and anything higher gives full jump1.
		    if(player.heightCatch < player.param.height / 4){
			player.jump = player.param.jump1 / 8;
		    }else if(player.heightCatch < player.param.height / 2){
			player.jump = player.param.jump1 / 2;
		    }else{
			player.jump = player.param.jump1;
		    }
		    if(!m_bVirtual){
			CollidePlayer2(ref player);
		    }
		}
	    }
	    break;

	case PLAYER.STATE.CHASECOVER1:
	    // Unlike CHASECOVER2, this case empties the queue, refreshes team.ball, moves to
	    // FULLCHASECOVER and applies the jump and lean without the area check.
	    team.nNext = 0;
	    team.timePress = m_time;
	    n = GetLength(m_ball.pos, team.ball.pos);
	    if(n > 0.5f){
		player.vec = team.ballNext_[0].vec;
	    }else{
		player.vec = GetUnitVector(GetAngle(player.pos, player.posMoveTo));
	    }
	    team.ball.Clone(ref m_ball);
	    player.timeSliding = 0;
	    player.nState = PLAYER.STATE.FULLCHASECOVER;
	    if(player.nPosition == 3 && m_nLastBallTouch != team.n){
		if(player.heightCatch < player.param.height / 4){
		    player.jump = player.param.jump1 / 8;
		}else if(player.heightCatch < player.param.height / 2){
		    player.jump = player.param.jump1 / 2;
		}else{
		    player.jump = player.param.jump1;
		}
		if(!m_bVirtual){
		    CollidePlayer2(ref player);
		    if(GetSlidingPos(ref input, ref team, ref player, team.n, player.i)){
			angle = Min(PI / 2, Mathf.Atan2(GetLength((Vector2)player.vecTouch), player.vecTouch.z));
			player.angleLeanMove = Max(0, angle - player.angleLean)
			    / (player.timeSliding - m_time);
		    }else{
			 player.angleLeanMove /= 2;
		    }
		    if(player.heightCatch > player.param.height * 3f / 4){
			player.angleLeanMove = 0;
		    }
		}
	    }
	    break;

	case PLAYER.STATE.KEEPER2:
	    if(!m_bVirtual && team.n == 0){
		m_bKicking = false;
	    }
	    team.nNext = 0;
	    player.speed = 0;
	    // The player stops with half of accelerate1. Outside virtual runs, timeLost is stamped and
	    // automatic dribbling is turned off.
	    player.accelerate = player.param.accelerate1 / 2;
	    team.timePress = m_time;
	    player.nState = PLAYER.STATE.KEEPER3;
	    if(!m_bVirtual){
		player.timeLost = m_time;
		team.bDribbleAuto = false;
	    }
	    break;

	case PLAYER.STATE.RELEASED:
	    // RELEASED stops the player with a twentieth of accelerate1, clears the marker, STOP and
	    // BALLINTIME, and moves on to RELEASED2.
	    player.speed  = 0;
	    player.accelerate = player.param.accelerate1 / 20;
	    player.nMarker = -1;
	    player.bStateSub_[PLAYER.FLAGSUB.STOP] = false;
	    player.bStateSub_[PLAYER.FLAGSUB.BALLINTIME] = false;
	    team.bDribbleAuto = false;
	    player.nState = PLAYER.STATE.RELEASED2;
	    break;
	}
    }
}
