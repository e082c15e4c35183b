/*
 * Bounces the ball off a pole or the crossbar, detects a ball passed between two team-1 players,
 * and runs the camera and per-frame drawing for Play. IsHitCrossBar turns the ball into a frame
 * where the bar becomes a pole and reuses IsHitPole. CheckThroughBall links team-1 pairs through
 * nPosition, knocks players over, and leaves m_posThroughBall for coShowThroughText. ChangeCamera
 * snapshots the old look and camera with start and end times. SetCameraPos, called from
 * Start_camera and each Update_camera, blends from that snapshot toward the view GetCameraPos
 * computes. Update_draw places players, ball, shadow and team-0 cursors each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class Play : MonoBehaviour {
	//--------------------------------------
	//
	//  IsHitCrossBar
	//  CrossBarに当たったか
	//
	//--------------------------------------
	private bool IsHitCrossBar( ref Play.BALL ball, Vector2 pos ) {
		// Recasts the crossbar as a pole for IsHitPole. In ball2 the ground plane is (-height, y)
		// and the ball's x becomes ball2.pos.z. The length test in IsHitPole therefore keeps x
		// within widthGoal/2 + 0.06 either side, with a bar radius of 0.06.
		Play.BALL ball2 = new BALL();
		ball2.pos.x = -ball.pos.z;
		ball2.pos.y = ball.pos.y;
		ball2.pos.z = ball.pos.x;
		// Velocity is rebuilt in the same frame: ball2.vec times speed gives (-jump, vec.y*speed),
		// and the x part of the ground motion rides in ball2.jump. ball2.vec is not rescaled to
		// unit length.
		ball2.vec.x = -ball.jump / ball.speed;
		ball2.vec.y = ball.vec.y;
		ball2.jump = ball.vec.x * ball.speed;
		ball2.speed = ball.speed;
		//
		bool bHit = IsHitPole(ref ball2, pos, PitchDimensions.widthGoal / 2f + 0.06f, 0.06f);
		//
		if(bHit){
			// Exact inverse of the mapping above, applied only on a hit. IsHitPole changes only
			// ball2's pos.x, pos.y and vec. The bounce therefore lands in ball.pos.z, ball.pos.y,
			// ball.jump and ball.vec.y, while ball.pos.x, ball.vec.x and speed come back as they
			// were.
			ball.pos.x = ball2.pos.z;
			ball.pos.y = ball2.pos.y;
			ball.pos.z = -ball2.pos.x;
			ball.vec.x = ball2.jump / ball2.speed;
			ball.vec.y = ball2.vec.y;
			ball.jump = -ball2.vec.x * ball2.speed;
			ball.speed = ball2.speed;
		}
		//
		return bHit;
	}

	//--------------------------------------
	//
	//  IsHitPole
	//  かんぬきに当たったか
	//
	//--------------------------------------
	private bool IsHitPole( ref Play.BALL ball, Vector2 pos, float length, float radius ) {
		// rv is the centre distance at contact: pole radius plus ball radius. vecN is the heading
		// turned a quarter turn, used to lay a segment 2*rv wide across the pole centre pos.
		float rv = radius + g_base.fBallSize / 2f;
		Vector2 vecN;
		vecN.x = -ball.vec.y;
		vecN.y = ball.vec.x;
		Vector2 pos2;
		// Works only while the ball's pos.z lies within ±length. GetCrossPoint then tests the path
		// from the ball to 10 vec ahead against that cross segment and gives their meeting point
		// in pos2.
		if (ball.pos.z > -length && ball.pos.z < length) {
			if(GetCrossPoint(out pos2,
										 (Vector2)ball.pos, (Vector2)ball.pos + ball.vec * 10f, 
					pos + vecN * rv, pos - vecN * rv)){
				// A hit needs either the next step's position (pos + vec*speed) within rv of the
				// centre, or a step that straddles pos2 with both ends nearer to pos2 than one
				// step length.
				if(GetLength((Vector2)ball.pos + ball.vec * ball.speed, pos) < rv || 
					(GetLength((Vector2)ball.pos,pos2) < ball.speed && 
					GetLength((Vector2)ball.pos + ball.vec * ball.speed,pos2) < ball.speed)){
					// 角度計算
					// 交点からの距離
					float length2 = Mathf.Sqrt(Pow2(rv) - Pow2(GetLength(pos, pos2)));
					// pos4 and pos5 are those two contact points, length2 ahead of and behind pos2
					// along vec.
					Vector2 pos4;
					pos4.x = pos2.x + length2 * ball.vec.x;
					pos4.y = pos2.y + length2 * ball.vec.y;
					Vector2 pos5;
					pos5.x = pos2.x - length2 * ball.vec.x;
					pos5.y = pos2.y - length2 * ball.vec.y;
					float angle;
					float angle2;
					float angle3 = GetAngle(ball.vec);
					// Keeps pos5 when the angle from pos5 to pos4 lies closer to the heading
					// angle3 than the reverse angle does; otherwise pos4 stays.
					if(Mathf.Abs(GetCalcAngle(angle3 - GetAngle(pos5, pos4)))<Mathf.Abs(GetCalcAngle(angle3 - GetAngle(pos4, pos5))))pos4 = pos5;
					// 鉛直線→衝突点をかすめない角度の衝突点方向
					angle2 = GetCalcAngle(GetAngle(pos, (Vector2)ball.pos) + Mathf.PI / 2f);
					// 反射するぶん回頭
					angle = GetCalcAngle(angle2 - (GetAngle(ball.vec) - angle2));
					// The new heading mirrors the old one across the tangent angle2: angle =
					// 2*angle2 - heading. Example: angle2 π/2 and heading 0 give π, a straight
					// rebound. Only direction and position change, to the chosen contact point;
					// speed is left alone.
					vecN = GetUnitVector(angle);
					ball.vec.x = vecN.x;
					ball.vec.y = vecN.y;
					ball.pos.x = pos4.x;
					ball.pos.y = pos4.y;
					//---
					return true;
				}
			}
		}
		//---
		return false;
	}

	//------------------------------------------------------------------------------------
	//
	// CheckThroughBall
	// スローボール チェック
	//
	//------------------------------------------------------------------------------------
	private void CheckThroughBall(){
		// Acts only on team 1 and uses each team-1 player's nPosition as the index of its partner,
		// -1 meaning none. The first block checks pairs stored on earlier calls and the second
		// loop stores new ones, so a pair found now is first checked on the next call.
		int nj, nj2;
		// check die ball
		if( m_ball.nKick == 0 )return;
		if( m_ball.speed == 0f )return;
		// man is having ball?
		if( m_nLastBallTouch != 0 )return;
		//
		if( m_timeThroughBallBegin != 0 ){
			// Once a through ball has begun, each linked, standing team-1 player is measured
			// against the ball with the three-point GetLength over the player and partner
			// positions.
			for(nj=0;nj<m_nPlayerCount2_[1];nj++){
				if(m_player_[1,nj].nPosition == -1)continue;
				// 寝転んでいる場合→影響を受けない
				if(m_player_[1,nj].bStateSub_[4])continue;
						float f2 = GetLength( (Vector2)m_ball.pos, (Vector2)m_player_[1,nj].pos,
						(Vector2)m_player_[1, m_player_[1,nj].nPosition].pos);
						// Inside the band 1 < f2 < 3 a player is knocked over once. The fixed
						// angleLeanMove value marks that this has happened, and nPosition = -1
						// drops the player from the pairs.
						if(1f < f2 && f2 < 3f){
							if(m_player_[1,nj].angleLeanMove != 0.0032724924f ) {
								// The fire effect and sound start only when the ball has moved
								// since the last one, so players knocked at one ball position
								// share a single effect. m_posThroughBall is also where
								// coShowThroughText places its text.
								if(m_posThroughBall != (Vector2)m_ball.pos ){
									m_posThroughBall = (Vector2)m_ball.pos;
									m_posBallFire = m_ball.pos;
									StartCoroutine("coShowBallFire");
									SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Explosives-IntoTheLilt", 0.75f);
								}
								m_player_[1,nj].jump = m_player_[1,nj].param.jump1/2f;
								m_player_[1,nj].timeSliding = 0;
								// The knocked player gets half of jump1 and a lean along the unit
								// vector of player minus ball.
								m_player_[1,nj].vecLean = GetUnitVector(
									GetAngle((Vector2)(m_player_[1,nj].pos - m_ball.pos)));
								
								m_player_[1,nj].angleLeanMove = 0.0032724924f;
								
								m_player_[1,nj].nPosition = -1;
							}
							// The through message starts only once, the first time any linked
							// player is in the band, and records that time.
							if(m_timeThroughBall == 0){
								// 横切りメッセージ表示
								m_timeThroughBall = m_time;
								StartCoroutine("coShowThroughText");
							}
						}
					}
			}
		// スルーボール関連
		for(nj=0;nj<m_nPlayerCount2_[1];nj++){
			// Each unordered pair of team-1 players is visited once, since only nj < nj2 passes. A
			// pair counts when the line between them crosses the ball's last 2*vec of travel while
			// the ball is below 1.25 and moving.
			for(nj2=1;nj2<m_nPlayerCount2_[1];nj2++){
				if(nj<nj2){
					Vector2 pos;
					if(GetCrossPoint(out pos,
						(Vector2)m_player_[1,nj].pos,(Vector2)m_player_[1,nj2].pos,
							(Vector2)m_ball.pos-m_ball.vec*2f,(Vector2)m_ball.pos) &&
								m_ball.pos.z < 1.25f && m_ball.speed != 0f){
						//-----
						float f1 = GetLength( (Vector2)m_player_[1,nj].pos, 
							(Vector2)m_ballSv.pos, (Vector2)m_ball.pos );
						// f1 and f2 measure each player against the ball's move from m_ballSv.pos
						// to m_ball.pos.
						float f2 = GetLength( (Vector2)m_player_[1,nj2].pos, 
							(Vector2)m_ballSv.pos, (Vector2)m_ball.pos );
						//-----
						if( m_timeThroughBallBegin == 0 ){
							// The first pair sets the start time, links both players to each other
							// and stores the larger of their two distances.
							m_timeThroughBallBegin = m_time;
							m_player_[1,nj].nPosition = nj2;
							m_player_[1,nj2].nPosition = nj;
							m_lengthThroughBall = Max(f1,f2);
						}else{
							// Later pairs relink a player only if its distance beats the stored
							// one, which then keeps the smallest pair maximum. Example: a first
							// pair at 2 and 4 stores 4; a later pair at 1 and 3 relinks both and
							// stores 3.
							if( m_lengthThroughBall > f1 )m_player_[1,nj].nPosition = nj2;
							if( m_lengthThroughBall > f2 )m_player_[1,nj2].nPosition = nj;
							m_lengthThroughBall = Min(m_lengthThroughBall, Max(f1,f2));
						}
					}
				}
			}
		}
	}

	//------------------------------------------------------------------------------------
	//
	// Start_camera
	// カメラを開始する
	//
	//------------------------------------------------------------------------------------
	private void Start_camera(){
		// 斜め視点はやめる
		GameState.bLookAngle = false;
		//
		if( GameState.nLookAngle == 1 ){
			// Both handled angles open on look 27, the whole-square view in GetCameraPos. The
			// buttons show nLookL+1 and LookVertical+1. For angle 1 the L button shows txtLook and
			// the V button txtLookBk, with sprites 0 and 3 of the guiPlay sheet.
			m_nLook = 27;
			GameObject.Find("cvsRT/btnLookL/txtLook").GetComponent<Text>().text = ""+(GameState.nLookL+1);
			GameObject.Find("cvsRT/btnLookL/txtLookBk").GetComponent<Text>().text = ""+(GameState.nLookL+1);
			GameObject.Find("cvsRT/btnLookV/txtLook").GetComponent<Text>().text = ""+(GameState.LookVertical+1);
			GameObject.Find("cvsRT/btnLookV/txtLookBk").GetComponent<Text>().text = ""+(GameState.LookVertical+1);
			GameObject.Find("cvsRT/btnLookL/txtLook").GetComponent<Text>().enabled = true;
			GameObject.Find("cvsRT/btnLookL/txtLookBk").GetComponent<Text>().enabled = false;
			GameObject.Find("cvsRT/btnLookV/txtLook").GetComponent<Text>().enabled = false;
			GameObject.Find("cvsRT/btnLookV/txtLookBk").GetComponent<Text>().enabled = true;
			Sprite[] s = Resources.LoadAll<Sprite>("guiPlay");
			GameObject.Find("cvsRT/btnLookL").GetComponent<Image>().sprite = s[0];
			GameObject.Find("cvsRT/btnLookV").GetComponent<Image>().sprite = s[3];
		}else if( GameState.nLookAngle == 0 ){
			// Angle 0 mirrors this: V shows txtLook and L shows txtLookBk, with sprites 2 and 1.
			// For any other angle neither branch runs and m_nLook keeps its value.
			m_nLook = 27;
			GameObject.Find("cvsRT/btnLookL/txtLook").GetComponent<Text>().text = ""+(GameState.nLookL+1);
			GameObject.Find("cvsRT/btnLookL/txtLookBk").GetComponent<Text>().text = ""+(GameState.nLookL+1);
			GameObject.Find("cvsRT/btnLookV/txtLook").GetComponent<Text>().text = ""+(GameState.LookVertical+1);
			GameObject.Find("cvsRT/btnLookV/txtLookBk").GetComponent<Text>().text = ""+(GameState.LookVertical+1);
			GameObject.Find("cvsRT/btnLookL/txtLook").GetComponent<Text>().enabled = false;
			GameObject.Find("cvsRT/btnLookL/txtLookBk").GetComponent<Text>().enabled = true;
			GameObject.Find("cvsRT/btnLookV/txtLook").GetComponent<Text>().enabled = true;
			GameObject.Find("cvsRT/btnLookV/txtLookBk").GetComponent<Text>().enabled = false;
			Sprite[] s = Resources.LoadAll<Sprite>("guiPlay");
			GameObject.Find("cvsRT/btnLookV").GetComponent<Image>().sprite = s[2];
			GameObject.Find("cvsRT/btnLookL").GetComponent<Image>().sprite = s[1];
		}
		//---
		SetCameraPos();
	}

	//------------------------------------------------------------------------------------
	//
	// Update_camera
	// カメラを更新する
	//
	//------------------------------------------------------------------------------------
	private void Update_camera(){
		// 自身が操作している選手(たいていはボール付き)をカメラで追尾
		Vector3 pos = new Vector3(m_posCamera.x, m_posCamera.z, m_posCamera.y);
	    // Internal positions keep height in z while Unity keeps it in y, so y and z swap. The
	    // transform takes m_posCamera before SetCameraPos runs below, so this call's result shows
	    // on the next one.
	    m_cameraMain.transform.position = pos;
		// キックをリターンした場合
		if( m_nLastBallTouch != 0 )m_bKicking = false;
		if( m_bKickingSv != m_bKicking){
			m_bKickingSv = m_bKicking;
		}
		// 操作対象が変わればカメラも変わる
		if( m_nSelSv != m_team_[0].nSel ){
			m_nSelSv = m_team_[0].nSel;
			// Keeps the same look and angle, but ChangeCamera snapshots the current camera and
			// blends from it over 1500 instead of jumping to the new player.
			ChangeCamera(m_nLook, GameState.nLookAngle, 1500);
		}
		// キックする者が変わればカメラも変わる
		if( m_nLastBallTouchSv != m_nLastBallTouch ){
			m_nLastBallTouchSv = m_nLastBallTouch;
			ChangeCamera(m_nLook, GameState.nLookAngle, 1500);
		}
		//----
		SetCameraPos();
		//----
		// ゴール前に行けば背後の注目ゴールに向く
		if( m_nMode == 0 ){
			if( m_bLookGoal ){
				// ゴールから離れていくと向かなくなる
				if(!IsPenaltyArea(0,(Vector2)m_ball.pos, 17.5f)){
					m_bLookGoal = false;
					ChangeCamera(m_nLook, GameState.nLookAngle, 1500);
				}
			}else{
				if( IsArea(0,(Vector2)m_ball.pos)){
					Vector2 pos2 = GetBallStopPos(ref m_ball);
					if(IsPenaltyArea(0,pos2,7.5f)){
						m_bLookGoal = true;
						ChangeCamera(m_nLook, GameState.nLookAngle, 1500);
					}
				}
			}
		}else{
			m_bLookGoal = false;
		}
		// 赤青モードで触った人にカメラを向ける
		if( m_timeLastBallTouch == m_time
			&& GameState.nOperation == 0 && m_ball.nKick > 0 
				&& m_nClicking == 0 
					&& m_player_[0,m_team_[0].nSel].nState == 43 
						&& m_nLastBallTouch != 0 
							&& m_nMode == 0 ){
						// Runs only on the frame of the touch (m_timeLastBallTouch == m_time), so
						// reselection happens at most once per touch.
						if( m_ball.nKick > 0 ){
							// 操作対象者
							int n;
							// ディフェンダーの先を計算し、
							// 最も近い者にカメラを向ける
							Vector2 vec = GetUnitVector(GetAngle( m_player_[1,m_team_[1].nSel].posMoveTo, GetGoalPos(0)));
							// The target lies 5 beyond team 1's selected player's posMoveTo, along
							// the unit vector from GetAngle(posMoveTo, GetGoalPos(0)). 9999 is
							// passed as the limit.
							n = GetNearPlayer( ref m_team_[0], ref m_player_, 
									m_player_[1,m_team_[1].nSel].posMoveTo + vec * 5f, 9999f );
										if( n != -1 ){
											if( m_team_[0].nSel != n ){
												// The old selection drops back to state 0 before the
												// switch, so it leaves state 43.
												m_player_[0,m_team_[0].nSel].nState = 0;
												m_team_[0].nSel = n;
											}
										}
						}
					}
		}
	//--------------------------------------
	//
	// ChangeCamera
	// カメラ視点変更
	//
	//--------------------------------------
	private void ChangeCamera(int nLook, int nLookAngle, int nTime) {
		// With b false the angle passed in is used as is.
		ChangeCamera( nLook, nLookAngle, nTime, false );
	}
	private void ChangeCamera(int nLook, int nLookAngle, int nTime, bool b) {
		// 横長では傍観視点はできるだけ避ける
		if( nLookAngle == 1){
			// With b set, angle 1 is replaced by 0 for modes 5 to 8 and 15 to 20, but only in
			// stadium 4 or on a portrait screen.
			if( GameState.nStadium == 4 || Screen.width < Screen.height ){
			 	// キック系
				// 傍観視点が良い場面
				if(b)switch(m_nMode){
					case 5:
					case 6:
					case 7:
					case 8:
					case 15:
					case 16:
					case 17:
					case 18:
					case 19:
					case 20:
						nLookAngle = 0;
					break;
				}
			}
		}
		//----------
		m_nLookOld = m_nLook;
		// The old look and angle are what SetCameraPos blends from. The old angle is read from
		// GameState before it is overwritten.
		m_nLookAngleOld = GameState.nLookAngle;
		m_nLook = nLook;
		GameState.nLookAngle = nLookAngle;
		// 終了時間
		m_timeLook = m_time + Max(0, nTime - 4000);
		m_timeLookEnd = m_time + nTime;

		// Snapshot of the camera for the second blend in SetCameraPos, on the same timing.
		m_posCameraOld = m_posCamera;
		m_posCameraOldTo = m_posCameraTo;
		m_timeCamera = m_time + Max(0, nTime - 4000);
		m_timeCameraEnd = m_time + nTime;
	}

	//--------------------------------------
	//
	// SetCameraPos
	// カメラセット
	//
	//--------------------------------------
	private void SetCameraPos() {
		// ゴール中継か
		bool bGoalBroadCast = false;
		if( m_nMode != 0 ){
			switch( m_nMode ){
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
				bGoalBroadCast = true;
				break;
			}
		}

		// posOrg is team 0's goal when the goal view is on and team 0 did not make the last touch.
		// Otherwise it is the selected team-0 player's ground position, at height 0.
		Vector3 posOrg;

		// ゴール前の場合、ボールのある側を振り返る
		if( m_nLastBallTouch != 0 && m_bLookGoal)
			posOrg = (Vector3)GetGoalPos(0);
		else posOrg = (Vector3)(Vector2)m_player_[0,m_team_[0].nSel].pos;

		// 視点位置オフセット
		Vector3 posTo;
		// The ball goes to GetCameraPos as posBall; bLookAngle, when set, forces angle 1.
		posTo = m_ball.pos;
		GetCameraPos(ref m_posCamera, ref m_posCameraTo, m_nLook,
			GameState.bLookAngle?1:GameState.nLookAngle, posOrg, posTo);

		// First blend, between looks. The old look is recomputed on each call from the same posOrg
		// and ball, so both ends follow play. t = 1 - remaining/duration; example: m_timeLook
		// 1000, m_timeLookEnd 2500 and m_time 1750 give t = 0.5.
		if(m_time < m_timeLookEnd){
			Vector3 posCameraOld = new Vector3();
			Vector3 posCameraOldTo = new Vector3();
			GetCameraPos(ref posCameraOld, ref posCameraOldTo, m_nLookOld,
				m_nLookAngleOld, posOrg, posTo);

			if( m_time < m_timeLook ){
				m_posCamera = posCameraOld;
				m_posCameraTo = posCameraOldTo;
			}else{
				m_posCamera = GetSinMovePos(ref posCameraOld,ref m_posCamera, 
					1f - (m_timeLookEnd - m_time) / (float)(m_timeLookEnd - m_timeLook));
				m_posCameraTo = GetSinMovePos(ref posCameraOldTo, ref m_posCameraTo, 
					1f - (m_timeLookEnd - m_time) / (float)(m_timeLookEnd - m_timeLook));
			}
		}
		// Second blend, from the fixed snapshot taken in ChangeCamera toward the result so far. It
		// runs after the first, so the camera eases out from where it stood at the change.
		if(m_time < m_timeCamera){
			m_posCamera = m_posCameraOld;
			m_posCameraTo = m_posCameraOldTo;
		}else if(m_time < m_timeCameraEnd){
			m_posCamera = GetSinMovePos(ref m_posCameraOld,ref m_posCamera, 
				1f - (m_timeCameraEnd - m_time) / (float)(m_timeCameraEnd - m_timeCamera));
			m_posCameraTo = GetSinMovePos(ref m_posCameraOldTo, ref m_posCameraTo, 
				1f - (m_timeCameraEnd - m_time) / (float)(m_timeCameraEnd - m_timeCamera));
		}
	}
	//--------------------------------------
	//
	// GetCameraPos
	// Camera position of a look
	//
	//--------------------------------------
	private void GetCameraPos(ref Vector3 pos, ref Vector3 posTo, int nLook, int nLookAngle, Vector3 posOrg, Vector3 posBall) {
		// pos and posTo keep the ground plane in x and y and height in z, as m_posCamera does.
		Vector2 posLook;
		float f;
		switch( nLook ){
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
			// The goal and shot looks stand 7.5 up at m_posCameraShot, set by the kick. _SHOT11
			// follows the ball from there.
			pos = new Vector3(m_posCameraShot.x, m_posCameraShot.y, 7.5f);
			if( nLook == 25 )posTo = posBall;
			else posTo = (Vector3)m_posCameraShotTo;
			// Shot looks return early, so nLookAngle, posOrg and the warm-up size play no part.
			return;
		case 27:
			// The result look takes in the whole square.
			posLook = Vector2.zero;
			f = 1f;
			break;
		case 0:
		case 1:
		case 2:
		case 3:
			// Look1 to Look4 watch the player and the last tapped point, drawn halfway to the
			// centre so that the square stays in view. Each step stands a quarter farther off.
			posLook = ((Vector2)posOrg + m_posLookCursor) / 4f;
			f = 1f + nLook * 0.25f;
			break;
		default:
			// LookAlt1 to LookAlt4 and the set pieces watch the ball in the same way.
			posLook = (Vector2)posBall / 2f;
			// Looks 4 to 7 give 1, 1.25, 1.5 and 1.75; 8 and above give 1.
			f = (nLook < 8) ? 1f + (nLook - 4) * 0.25f : 1f;
			break;
		}
		// nLookAngle 0 looks along y and 1 along x. The camera stands on +y or -x, so that team 0
		// attacks up or across the screen; m_bLookReverse turns it round.
		Vector2 vec = GetUnitVector(Mathf.PI / 2f + nLookAngle * Mathf.PI / 2f + (m_bLookReverse ? Mathf.PI : 0f));
		// Height and distance grow with the longer side of the square. A tilted view shows more
		// ground beyond its aim than before it, so the aim moves a little toward the camera.
		f *= Max(m_widthWarmup, m_heightWarmup);
		// Example: look 2 gives f = 1.5, and a longer side of 40 makes it 60. The aim then sits 12
		// and the camera 48 along vec from posLook, 60 high.
		posTo = (Vector3)(posLook + vec * f * 0.2f);
		pos = (Vector3)(posLook + vec * f * 0.8f);
		pos.z = f;
	}
	//------------------------------------------------------------------------------------
	//
	// Start_draw
	// 描画の開始
	//
	//------------------------------------------------------------------------------------
	private void Start_draw(){
		//---- 操作 
		if( GameState.nSound != 2){
			// The music button is greyed, with its mark shown, unless nSound is 2.
			GameObject.Find("cvsScore_4/btnMusic/Text").GetComponent<Text>().color=new Color32(191,191,191,255);
			GameObject.Find("cvsScore_4/btnMusic/txtMark").GetComponent<Text>().enabled = true;
		}else{
			GameObject.Find("cvsScore_4/btnMusic/Text").GetComponent<Text>().color=new Color32(255,255,255,255);
			GameObject.Find("cvsScore_4/btnMusic/txtMark").GetComponent<Text>().enabled = false;
		}
		//----
		GameObject.Find("cvsScore_4/btnTrace/imgTrace").GetComponent<Image>().enabled = (GameState.nTrace == 1);
		// The trace button image and the trace canvas both follow nTrace == 1. The record mark
		// shows unless nRec is 2 and Everyplay reports recording support.
		GameObject.Find("cvsTrace").GetComponent<Canvas>().enabled = (GameState.nTrace == 1);
		// 動画が使えない場合はバツ印
		GameObject.Find("cvsScore_4/btnRec/txtMark").GetComponent<Text>().enabled = !(GameState.nRec == 2 && Everyplay.IsRecordingSupported());
		//
		m_uiPoint.GetComponent<Text>().enabled = false;
		// Every point message, the warm-up texts and both finger images start hidden; coroutines
		// and draw code turn them on later.
		m_uiPointStart.GetComponent<Text>().enabled = false;
		m_uiPointStart2.GetComponent<Text>().enabled = false;
		m_uiPointStart3.GetComponent<Text>().enabled = false;
		m_uiPointStart4.GetComponent<Text>().enabled = false;
		m_uiPointTry.GetComponent<Text>().enabled = false;
		m_uiPointClear.GetComponent<Text>().enabled = false;
		m_uiPointClear2.GetComponent<Text>().enabled = false;
		m_uiPointClear3.GetComponent<Text>().enabled = false;
		m_uiPointClear4.GetComponent<Text>().enabled = false;
		m_uiPointMiss.GetComponent<Text>().enabled = false;
		m_uiPointThrough.GetComponent<Text>().enabled = false;
		m_uiWarmupMsg.GetComponent<Text>().enabled = false;
		GameObject.Find("cvsWarmup/txtStage").GetComponent<Text>().enabled = false;
		m_uiFinger.GetComponent<Image>().enabled = false;
		m_uiFinger2.GetComponent<Image>().enabled = false;

	}

	//------------------------------------------------------------------------------------
	//
	// Update_draw
	// Update the drawing
	//
	//------------------------------------------------------------------------------------
	private void Update_draw(){
		int n, i;
		bool b;
		// Players taking part. DrawPlayer2 follows in LateUpdate_draw, once the animation has
		// posed the bones.
		for(n=0;n<2;n++){
			// Each team draws m_nPlayerCount2_ players; the run cursors below count
			// m_nPlayerCount_[0] instead.
			for(i=0;i<m_nPlayerCount2_[n];i++){
				DrawPlayer(ref m_player_[n,i], n, i);
			}
		}
		// The ball and its shadow.
		DrawBall(ref m_ball);
		DrawBallSd(ref m_ball);
		//---- Cursors of team 0, the team played by hand
		// The arrow stands in for the hidden mouse pointer. It is turned in every mode, because
		// a kick point copies its rotation.
		m_planeCursorArrow.renderer.enabled = (GameState.nOperation == 2);
		DrawCursorArrow(0);
		// The selected player running to the cursor (state 43).
		b = (m_player_[0,m_team_[0].nSel].nState == 43);
		m_planeCursorMove.renderer.enabled = b;
		m_planeCursorMove2.renderer.enabled = b;
		if(b)DrawCursorMove(0);
		// Queued dribble touches: the first one here, the rest and the sprint in
		// DrawCursorDribble2.
		b = (m_team_[0].nNext > 0);
		m_planeCursorDribble.renderer.enabled = b;
		if(b)DrawCursorDribble(0);
		// DrawCursorDribble2 is called on every frame, whatever nNext is.
		DrawCursorDribble2(0);
		// The automatic dribble after a tap.
		b = m_team_[0].bDribbleAuto;
		m_planeCursorDribbleAuto.renderer.enabled = b;
		m_planeCursorDribbleAuto2.renderer.enabled = b;
		if(b)DrawCursorDribbleAuto(0);
		// Runs into space. Every run cursor is set, so those of players left out stay hidden.
		for(i=0;i<m_nPlayerCount_[0];i++){
			b = (m_player_[0,i].nState == PLAYER.STATE.MOVENEXTCAM);
			m_planeCursorRun_[i].renderer.enabled = b;
			m_planeCursorRun2_[i].renderer.enabled = b;
			if(b)DrawCursorRun(0, i);
		}
		// The kick point, with the finger's stroke when the trace is on. DrawCursorPoint2 hides
		// both after 600.
		if( m_timeKickPointBegin != 0 ){
			// Only switched on here; this method never hides them.
			m_planeCursorPoint2.renderer.enabled = true;
			m_planeCursorTrace.renderer.enabled = (GameState.nTrace == 1);
			DrawCursorPoint2(0);
		}
	}

	//--------------------------------------
	//
	// DrawTFinger
	//
	//--------------------------------------
	private IEnumerator coDrawTFinger() {
		m_uiTFinger.GetComponent<Image>().enabled = true;
		// Shows m_uiTFinger for 0.2 s of scaled game time.
		yield return new WaitForSeconds(0.2f);
		m_uiTFinger.GetComponent<Image>().enabled = false;
	}
	//--------------------------------------
	//
	// ShowThroughText
	// 横切り文字
	//
	//--------------------------------------
	private IEnumerator coShowThroughText() {
		float f;
		// Scales by the shorter screen side over 768; for example, 1536 on the short side gives 2.
		if( Screen.height < Screen.width )
		f = Screen.height/768f;
		else f = Screen.width/768f;
		m_uiPointThrough.transform.localScale = new Vector3(f,f,f);
		// For 2000 ms of Time.time the text follows m_posThroughBall each frame, projected from
		// 3.25 above the ground so it tracks the moving camera, and is then hidden.
		int timeEnd = (int)(Time.time * 1000f) + 2000;
		while((int)(Time.time * 1000f) < timeEnd ){
			Vector3 pos;
			pos = Camera.main.WorldToScreenPoint(new Vector3(m_posThroughBall.x, 3.25f, m_posThroughBall.y));
			m_uiPointThrough.transform.position = new Vector3(pos.x,pos.y,0f);
			m_uiPointThrough.GetComponent<Text>().enabled = true;
			yield return null;
		}
		m_uiPointThrough.GetComponent<Text>().enabled = false;
	}
	//--------------------------------------
	//
	// ShowClearText
	// クリア文字
	//
	//--------------------------------------
	private IEnumerator coShowClearText() {
		for(;;){
			// Waits until the through text is gone, so the two never show together.
			if( !m_uiPointThrough.GetComponent<Text>().enabled )break;
			yield return null;
		}
		// Scores divisible by 120, including 0, show Clear4. Others cycle by tens: 10 shows Clear,
		// 20 Clear2, 30 Clear3, 40 Clear again. Scores 1 to 9 give -1 and show nothing.
		if(GameState.nRondoScore % 120 == 0)m_uiPointClear4.GetComponent<Text>().enabled = true;
		else
		switch((GameState.nRondoScore/10-1)%3){
		case 0:	m_uiPointClear.GetComponent<Text>().enabled = true;	break;
		case 1:	m_uiPointClear2.GetComponent<Text>().enabled = true;break;
		case 2:	m_uiPointClear3.GetComponent<Text>().enabled = true;break;
		}
	}
	//--------------------------------------
	//
	// DrawCursorTrace
	// カーソル軌跡
	//
	//--------------------------------------
	void DrawCursorTrace() {
		// Stretches one flat plane from m_posClick to m_posCursor. p steps l/2 back from the
		// cursor along angle a. The plane is laid flat by q2, turned about the vertical by -a -
		// π/2 in degrees, scaled to l along its local y, and placed 0.05 above the ground.
		float a = GetAngle(m_posClick, m_posCursor);
		float l;
		Vector2 vec;
		Vector2 p;
		Quaternion q2 = Quaternion.AngleAxis(-90f,new Vector3(1f,0f,0f));
		Quaternion q;
		q = Quaternion.AngleAxis(Mathf.Rad2Deg * (-a - Mathf.PI / 2f),new Vector3(0f,1f,0f));
		vec = GetUnitVector(a);
		l = GetLength(m_posClick,m_posCursor);
		p = m_posCursor - vec * ( l / 2f );
		m_planeCursorTrace.transform.position = new Vector3(p.x, 0.05f, p.y);
		m_planeCursorTrace.transform.rotation = q * q2;
		m_planeCursorTrace.transform.localScale = new Vector3(1f, l, 1f);
	}
	//--------------------------------------
	//
	// DrawBall
	// ボールの表示
	//
	//--------------------------------------
	private void DrawBall(ref Play.BALL ball) {
		// 表示位置
		// リーグ記録モード
		if( m_nDispScore == 5 ){
			// Score mode 5 hides the ball 100 below the pitch; the shadow does the same.
			m_meshBall.transform.position = new Vector3(ball.pos.x, ball.pos.z - 100f, ball.pos.y);
		}else{
			m_meshBall.transform.position = new Vector3(ball.pos.x, ball.pos.z, ball.pos.y);
		}
		//
		m_meshBall.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);
		// ボール方向回転
		Vector3 vecAxis = GetUnitVector(GetAngle(ball.vec) + Mathf.PI / 2f, Mathf.PI / 2f * Mathf.Min(1f, Mathf.Max(-1f, ball.curve * 100f / Mathf.Max(0.001f,Mathf.Abs(ball.drive)))));
		// The spin axis lies flat and square to the heading when there is no curve. It tilts up by
		// π/2 times curve*100/|drive|, clamped to ±1, with |drive| floored at 0.001. Example:
		// curve 0.005 with drive 1 tilts it π/4. The axis is put in Unity order and negated before
		// rolling by angleRoll.
		m_meshBall.transform.rotation = Quaternion.AngleAxis(ball.angleRoll * Mathf.Rad2Deg, -new Vector3(vecAxis.x, vecAxis.z, vecAxis.y));
		// パーティクル
		float f;
		var ps = m_particleBallAir.GetComponent<ParticleSystem>();
		// The trail grows with speed: alpha = min(1, speed/speedRun*0.15)*0.65. It is zero while
		// the last-touching team is catching or the ball is still. Example: 4 times speedRun gives
		// 0.6, so alpha 0.39; it is full at about 6.7 times.
		if(m_team_[m_nLastBallTouch].bCatching || m_ball.speed == 0f){
			f = 0f;
		}else{
			f = Mathf.Min(1f, m_ball.speed / g_base.speedRun * 0.15f);
		}
		ps.startColor = new Color (ps.startColor.r, ps.startColor.g, ps.startColor.b, f*0.65f); 
	}
	//--------------------------------------
	//
	// DrawBallSd
	// ボールの表示
	//
	//--------------------------------------
	void DrawBallSd( ref Play.BALL ball ) {
		Quaternion q = Quaternion.AngleAxis(0f,new Vector3(1f,0f,0f));
		// リーグ記録モード
		if( m_nDispScore == 5 ){
			// The shadow keeps the ball's ground position at a fixed height of minus half the ball
			// size, however high the ball flies, and is never rotated.
			m_meshBallSd.transform.position = new Vector3(ball.pos.x, (-g_base.fBallSize / 2f) - 100f, ball.pos.y);
		}else{
			m_meshBallSd.transform.position = new Vector3(ball.pos.x, -g_base.fBallSize / 2f, ball.pos.y);
		}
		//
		m_meshBallSd.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		m_meshBallSd.transform.rotation = q;
		// パーティクル
		float f;
		var ps = m_particleBallAirSd.GetComponent<ParticleSystem>();
		// The shadow trail uses the same speed rule capped at 0.5, without the 0.65 factor; at 4
		// times speedRun it reaches the cap.
		if(m_team_[m_nLastBallTouch].bCatching || m_ball.speed == 0f){
			f = 0f;
		}else{
			f = Mathf.Min(0.5f, m_ball.speed / g_base.speedRun * 0.15f);
		}
		ps.startColor = new Color (ps.startColor.r, ps.startColor.g, ps.startColor.b, f); 
	}
}
