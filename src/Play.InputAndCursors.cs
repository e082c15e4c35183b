/*
 * Builds the per-match play state, reads the first controller each frame, drives the Everyplay
 * record and replay button, picks and times player animation motions, and places flat cursor
 * planes on the pitch. Start_header must run after m_nPlayerCount_ is known, because every
 * per-player array is sized from it. Update_input skips its read while m_bClicking_0 is set, and
 * both button handlers set it before acting. SetAnimMotion turns a player's state, touch offset
 * and kick time into a motion number, a phase and a speed factor, so that the contact frame lands
 * on timeAnimKick. The DrawCursor methods map a field position (x, y) to world (x, height, y) and
 * lay each plane flat with a -90° turn about X.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Play : MonoBehaviour
{
	//=============================================================
	//!!! instance
	void Start_header()
	{
		// Creates fresh ball records, then one team record and one formation record for each side,
		// indexed 0 and 1.
		m_ball = new BALL();
		m_ballDummy = new BALL();
		m_ballSv = new BALL();
		m_team_ = new TEAM[2];
		for (int i = 0; i < 2; i ++) m_team_[i] = new TEAM();
		
		m_formation_ = new FORMATION[2];
		for (int i = 0; i < 2; i ++) m_formation_[i] = new FORMATION();
		
		// Per-player arrays take the larger team's count as their second dimension, so counts of
		// 11 and 7 give both rows 11 slots. Only the first m_nPlayerCount_[i] entries of row i get
		// a PLAYER, and the rest stay null.
		m_player_ = new PLAYER[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
		m_sAnimation_ = new string[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
		for (int i = 0; i < 2; i ++) {
			for (int j = 0; j < m_nPlayerCount_[i]; j ++) {
				m_player_[i, j] = new PLAYER();
			}
		}
		m_posOffside_ = new Vector2[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
		
		bpValues = new int[2];
		
		m_posCursorSv_ = new Vector2[16];
		m_posScreenSv_ = new Vector2[16];
		m_posCursorSv2_ = new Vector2[16];
		
		aiState = new Autopilot();
		
		m_nLastBallTouchPlayerSv_ = new int[4];
		
		m_input_ = new INPUTDATA[2];
		for (int i = 0; i < 2; i ++) {
			m_input_[i] = new INPUTDATA();
		}
	}
	/// <summary>
	/// Shows the REC/PLAY button, its icon and its score label only while GameState.bRecorded is
	/// set, and writes GameState.nRecordStartScore into the label; the handlers below repeat the
	/// same four lines whenever the flag changes.
	/// </summary>
	void Start_input()
	{
		//Everyplay
		GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
		GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
		GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().enabled = GameState.bRecorded;
		GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().text = "" + GameState.nRecordStartScore;
		//Everyplay end
	}

    /// <summary>
    /// Reads controller 0 only when GetInputData_0() returns false and no button handler has set
    /// m_bClicking_0; m_nClicking is copied to m_nClickingSv before the new read.
    /// </summary>
    void Update_input()
    {
        //#0/1P コントローラ入力
        if ( ! GetInputData_0() && ! m_bClicking_0)
        {
            m_nClickingSv = m_nClicking;

            GetInputData(ref m_input_[0]);
            // Any non-zero nState counts as activity. secStartInput restarts only after a gap of
            // more than 30 whole seconds: with the last input at 100 and now at 140, 130 < 140, so
            // the start becomes 140; at 125 the old start is kept.
            if (m_input_[0].nState != 0)
            {
                //最新の入力時刻(UI)
                if (GameState.secLastInput + 30 < (int)Time.realtimeSinceStartup)
                {
                    GameState.secStartInput = (int)Time.realtimeSinceStartup;
                }
                GameState.secLastInput = (int)Time.realtimeSinceStartup;
            }
        }
    }
	/// <summary>
	/// Replaces the caller's INPUTDATA with a new default instance rather than clearing its fields.
	/// </summary>
	void InitInput(ref INPUTDATA input)
	{
		input = new INPUTDATA();
	}

	//!!! ButtonEvent
	//ボタン：REC(PLAY) = Everyplay
	void OnButtonRecPlay()
	{
		//押下げタイミング再生時は戻す
		if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
		// Set before anything else, so Update_input skips its controller read while this stays
		// true; a fade in progress returns before it is set.
		m_bClicking_0 = true;
		
		// && binds tighter than ||, so this means nRec == 2, or nRec == -1 with a score above 120.
		// Replay also needs platform support and a finished recording, and the flag and button are
		// cleared before PlayLastRecording starts.
		if (GameState.nRec == 2 || GameState.nRec == -1 && GameState.nRondoScore > 120)
		{
			//Everyplay
			if (Everyplay.IsRecordingSupported() && GameState.bRecorded)
			{
				GameState.bRecorded = false;
				GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
				GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
				GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().enabled = GameState.bRecorded;
				GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().text = "" + GameState.nRecordStartScore;
				Everyplay.PlayLastRecording();
			}
		}
	}
	//コントローラ：POSE
	void OnButtonPause()
	{
		//押下げタイミング再生時は戻す
		if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
		m_bClicking_0 = true;
		
		if (GameState.nRec == 2 || GameState.nRec == -1 && GameState.nRondoScore > 120)
		{
			//Everyplay
			if (Everyplay.IsRecordingSupported() && Everyplay.IsRecording())
			{
				Everyplay.StopRecording();
				// The level name comes from the score: 250 gives 250/120+1 = 3 and 250/30 % 4 + 1
				// = 1, so "LV 3-1".
				Everyplay.SetMetadata("score", GameState.nRondoScore);
				Everyplay.SetMetadata("level_name", "LV " + (GameState.nRondoScore / 120 + 1) + "-" + (GameState.nRondoScore / 30 % 4 + 1));
				GameState.bRecorded = true;
				GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
				GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
				GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().enabled = GameState.bRecorded;
				GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().text = "" + GameState.nRecordStartScore;
			}
		}
		
		// With nRec == -1 and a score above 120 both blocks run, so the button just shown is
		// hidden again and bRecorded ends false; only nRec == 2 leaves it visible. SetPause runs
		// in every call that got past the fade check.
		if (GameState.nRec == -1 && GameState.nRondoScore > 120)
		{
			GameState.bRecorded = false;
			GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
			GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = GameState.bRecorded;
			GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().enabled = GameState.bRecorded;
			GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().text = "" + GameState.nRecordStartScore;
		}
		
		SetPause();
	}
	
	//=============================================================
	//!!! アニメーション
	void SetAnimMotion(ref TEAM team, ref PLAYER player, int n, int i, float speed, float length, ref TEAM teamVtl, ref PLAYER playerVtl)
	{
		// Nearly stopped means moving under a fifth of run speed. It is measured before this
		// method changes anything and is used only at the end to choose where facing is measured
		// from.
		bool bStop = (GetLength(player.move) < g_base.speedRun / 5f);
		// The motion is reset to 0 and handed to SetAnimTrack before it is recomputed; any state
		// not handled below keeps motion 0.
		player.nAnimMotion = 0;
		SetAnimTrack(n, i, player.nAnimMotion);
		
		// Cycle length: lengthAnim1 for a state-32 player whose kick is under 500 time units away
		// (or already past) while moving below three quarters of run speed; lengthAnim2 up to run
		// speed, where the 0.0001 absorbs float error; otherwise lengthAnim3.
		if (player.nState == 32 && (player.timeAnimKick - m_time < 500) && GetLength(player.move) < g_base.speedRun * 0.75f)
		{
			player.lengthAnim = player.param.lengthAnim1;
		}
		else
		if (speed < g_base.speedRun + 0.0001f)
		{
			player.lengthAnim = player.param.lengthAnim2;
		}
		else
		{
			player.lengthAnim = player.param.lengthAnim3;
		}
		
		float g = 0f;
		// Fraction of a cycle at which the foot meets the ball; the phase maths below aims this
		// point at timeAnimKick.
		player.fAnimKickTime = 0.65f;
		
		// States 32 and 34 pick a kick motion from the touch height against player height:
		// restarts force 16; above a quarter of the height with a kicked ball, 15; above minus a
		// quarter, 14; a low, slow, flat ball, 11; otherwise 10. g becomes the direction from the
		// virtual position to the kick target.
		switch (player.nState)
		{
			case 32: case 34:
				player.nAnimMotion = 10;
				
				if (m_nMode == MODE.RESTART1 || m_nMode == MODE.RESTART2 || m_nMode == MODE.RESTART3 || m_nMode == MODE.RESTART4)
				{
					player.nAnimMotion = 16;
				}
				else if (player.vecTouch.z > player.param.height / 4f && m_ball.nKick != 0)
				{
					player.nAnimMotion = 15;
				}
				else if (player.vecTouch.z > - player.param.height / 4f)
				{
					player.nAnimMotion = 14;
				}
				else if (teamVtl.fBallSpeedNext < player.param.speedShot * 0.9f && teamVtl.fBallJumpNext < 0.005f && player.vecTouch.z < - player.param.height / 4f)
				{
					player.nAnimMotion = 11;
				}
				
				g = GetAngle(playerVtl.pos, playerVtl.posKickTo);
				break;
			case 30:
			case 36:
			case 37:
			case 41:
				// States 30, 36, 37 and 41 split on whether a slide is under way. A player with
				// nPosition 3 reaching for a ball the other side touched last, without auto-catch,
				// gets 22, 23 or 24 by touch height when the target is in the penalty area or off
				// the field. Everyone else gets 17 when standing or 21 when sliding.
				if (player.timeSliding == 0)
				{
					if (player.nPosition == 3 && m_nLastBallTouch != team.n && team.nCatchAuto != 1)
					{
						if (IsPenaltyArea(n, player.posMoveTo, 0f) || ! IsFieldArea(player.posMoveTo))
						{
							if (player.vecTouch.z < 0)
							{
								player.nAnimMotion = 22;
							}
							else if (player.vecTouch.z > player.param.height / 3f)
							{
								player.nAnimMotion = 24;
							}
							else
							{
								player.nAnimMotion = 23;
							}
						}
						else
						{
							player.nAnimMotion = 17;
						}
					}
					else
					{
						player.nAnimMotion = 17;
					}
				}
				else
				{
					if (player.nPosition == 3 && m_nLastBallTouch != team.n && team.nCatchAuto != 1)
					{
						if (IsPenaltyArea(n, player.posMoveTo, 0f) || ! IsFieldArea(player.posMoveTo))
						{
							// While sliding, the touch height is first adjusted by the team's jump
							// angle, as z·cos(−g) − y·sin(−g), and then compared with a third of
							// player height.
							g = team.angleJump;
							
							Vector3 v, v_;
							v_ = player.vecTouch;
							v.x = v_.x;
							v.y = v_.x * Mathf.Sin(-g) + v_.y * Mathf.Cos(-g);
							v.z = v_.z * Mathf.Cos(-g) - v_.y * Mathf.Sin(-g);
							if (v.z > player.param.height / 3f)
							{
								player.nAnimMotion = 24;
							}
							else
							{
								player.nAnimMotion = 23;
							}
						}
						else
						{
							player.nAnimMotion = 21;
						}
					}
					else
					{
						player.nAnimMotion = 21;
					}
				}
				
				// Replaces any g set above with the heading of the team's first predicted ball
				// velocity.
				g = GetAngle(teamVtl.ballNext_[0].vec);
				break;
		}
		
		// The virtual player's state is checked separately and overrides the motion above. States
		// 18 and 19 give 23 or 24 under the same position and area test, without the auto-catch
		// check, and 20 otherwise.
		switch (playerVtl.nState)
		{
			case 18: case 19:
				if (player.nPosition == 3 && m_nLastBallTouch != team.n)
				{
					if (IsPenaltyArea(n, player.posMoveTo, 0f) || ! IsFieldArea(player.posMoveTo))
					{
						g = team.angleJump;
						
						Vector3 v, v_;
						v_ = player.vecTouch;
						v.x = v_.x;
						v.y = v_.x * Mathf.Sin(-g) + v_.y * Mathf.Cos(-g);
						v.z = v_.z * Mathf.Cos(-g) - v_.y * Mathf.Sin(-g);
						if (v.z > player.param.height / 3f)
						{
							player.nAnimMotion = 24;
						}
						else
						{
							player.nAnimMotion = 23;
						}
					}
					else
					{
						player.nAnimMotion = 20;
					}
				}
				else
				{
					player.nAnimMotion = 20;
				}
				break;
		}
		
		// fBegin is how far past the contact point the phase lands after covering length at
		// lengthAnim per cycle; values above 0.5 are wrapped down by one. Example: fAnimTime 0.5,
		// contact 0.65, length 2 and lengthAnim 1 give 1.85 % 1 = 0.85, wrapped to −0.15. Either
		// jumping to phase 0.65 or running at (2 + 0.15)/2 = 1.075 speed makes contact land on
		// time.
		float fBegin = (player.fAnimTime - player.fAnimKickTime + (length / player.lengthAnim)) % 1f;
		if (fBegin > 0.5f) fBegin --;
		float timeAnimBegin = player.fAnimTime - fBegin;
		float spAdj = (length - fBegin * player.lengthAnim) / length;
		
		// The same calculation shifted by half a cycle gives the other contact point, which is
		// used by motions offset by ANIM_LEFT_COUNT.
		float fBegin2 = (player.fAnimTime - player.fAnimKickTime + 0.5f + (length / player.lengthAnim)) % 1f;
		if (fBegin2 > 0.5f) fBegin2 --;
		float timeAnimBegin2 = player.fAnimTime - fBegin2;
		float spAdj2 = (length - fBegin2 * player.lengthAnim) / length;
		
		float spAdjUse;
		float timeAnimUse = timeAnimBegin;
		
		// a is the signed turn from the virtual player's movement direction to g, as returned by
		// GetCalcAngle.
		float a = GetCalcAngle(g - GetAngle(playerVtl.move));
		// Picks which of the two phase solutions to use. For kick motions, a turn beyond 30° one
		// way decides the side; for 10 and 14 any sign decides it, and 16 always takes the first.
		// Otherwise the solution whose speed factor is closer to 1 wins, and motion 11 becomes 12
		// depending on which side the touch x falls.
		switch (player.nAnimMotion)
		{
			case 10: case 11: case 12: case 13: case 14: case 15: case 16:
				if (a < -Const.DEG1 * 30
					|| (player.nAnimMotion == 10 && a < 0) || (player.nAnimMotion == 14 && a < 0)
					|| (player.nAnimMotion == 23 && a > 0) || (player.nAnimMotion == 24 && a > 0)
					|| player.nAnimMotion == 16
				){
					spAdjUse = spAdj;
					timeAnimUse = timeAnimBegin;
				}
				else
				if (a > Const.DEG1 * 30
					|| (player.nAnimMotion == 10 && a > 0) || (player.nAnimMotion == 14 && a > 0)
					|| (player.nAnimMotion == 23 && a < 0) || (player.nAnimMotion == 24 && a < 0)
				){
					spAdjUse = spAdj2;
					timeAnimUse = timeAnimBegin2;
					
					player.nAnimMotion += ANIM_LEFT_COUNT;
				}
				else
				if (Mathf.Abs(1f - spAdj) < Mathf.Abs(1f - spAdj2))
				{
					if (player.nAnimMotion == 11 && player.vecTouch.x > -0.2f) player.nAnimMotion = 12;
					
					spAdjUse = spAdj;
					timeAnimUse = timeAnimBegin;
				}
				else
				{
					if (player.nAnimMotion == 11 && player.vecTouch.x < 0.2f) player.nAnimMotion = 12;
					
					spAdjUse = spAdj2;
					timeAnimUse = timeAnimBegin2;
					
					player.nAnimMotion += ANIM_LEFT_COUNT;
				}
				break;
			// Motions 17–19 choose the side by a touch x beyond ±0.3, and otherwise by speed
			// factor; a turn beyond 45° switches the motion to 18 or 19, mirrored between the two
			// sides.
			case 17: case 18: case 19:
				if (player.vecTouch.x < -0.3f)
				{
					if (a < -Const.DEG1 * 45)
					{
						player.nAnimMotion = 18;
					}
					else
					if (a > Const.DEG1 * 45)
					{
						player.nAnimMotion = 19;
					}
					
					spAdjUse = spAdj;
					timeAnimUse = timeAnimBegin;
				}
				else
				if (player.vecTouch.x > 0.3f)
				{
					if (a < -Const.DEG1 * 45)
					{
						player.nAnimMotion = 19;
					}
					else
					if (a > Const.DEG1 * 45)
					{
						player.nAnimMotion = 18;
					}
					
					spAdjUse = spAdj2;
					timeAnimUse = timeAnimBegin2;
					
					player.nAnimMotion += ANIM_LEFT_COUNT;
				}
				else
				if (Mathf.Abs(1f - spAdj) < Mathf.Abs(1f - spAdj2))
				{
					if (a < -Const.DEG1 * 45)
					{
						player.nAnimMotion = 18;
					}
					else
					if (a > Const.DEG1 * 45)
					{
						player.nAnimMotion = 19;
					}
					
					spAdjUse = spAdj;
					timeAnimUse = timeAnimBegin;
				}
				else
				{
					if (a < -Const.DEG1 * 45)
					{
						player.nAnimMotion = 19;
					}
					else
					if (a > Const.DEG1 * 45)
					{
						player.nAnimMotion = 18;
					}
					
					spAdjUse = spAdj2;
					timeAnimUse = timeAnimBegin2;
					
					player.nAnimMotion += ANIM_LEFT_COUNT;
				}
				break;
			// Motions 20 and 21 use a ±0.25 touch x threshold first and then the speed factor.
			case 20: case 21:
				if (player.vecTouch.x < -0.25f)
				{
					spAdjUse = spAdj;
					timeAnimUse = timeAnimBegin;
				}
				else
				if (player.vecTouch.x > 0.25f)
				{
					spAdjUse = spAdj2;
					timeAnimUse = timeAnimBegin2;
					
					player.nAnimMotion += ANIM_LEFT_COUNT;
				}
				else
				if (Mathf.Abs(1f - spAdj) < Mathf.Abs(1f - spAdj2))
				{
					spAdjUse = spAdj;
					timeAnimUse = timeAnimBegin;
				}
				else
				{
					spAdjUse = spAdj2;
					timeAnimUse = timeAnimBegin2;
					
					player.nAnimMotion += ANIM_LEFT_COUNT;
				}
				break;
			// Motions 22–24 pick the side by which side of the ball's path the virtual player
			// stands on.
			case 22: case 23: case 24:
				if (GetCalcAngle(GetAngle(teamVtl.ball.pos, playerVtl.pos) - GetAngle(teamVtl.ball.vec)) > 0)
				{
					spAdjUse = spAdj;
					timeAnimUse = timeAnimBegin;
				}
				else
				{
					spAdjUse = spAdj2;
					timeAnimUse = timeAnimBegin2;
					
					player.nAnimMotion += ANIM_LEFT_COUNT;
				}
				break;
			// Any other motion plays at normal speed and keeps its phase, because the next switch
			// never sets fAnimTime for it.
			default:
				spAdjUse = 1f;
				break;
		}
		// Kick motions accept a speed change of up to 25% (16 and 31 up to 50%); beyond that the
		// phase jumps to timeAnimUse and plays at speed 1. For example, a factor of 1.075 is kept
		// as the track speed, while 1.4 snaps the phase.
		switch (player.nAnimMotion)
		{
			case 10: case 11: case 12: case 13: case 14: case 15: case 25: case 26: case 27: case 28: case 29: case 30:
				if (spAdjUse < 0.75f || spAdjUse > 1.25f)
				{
					player.speedAdjustTrack = 1f;
					player.fAnimTime = timeAnimUse;
				}
				else
				{
					player.speedAdjustTrack = spAdjUse;
				}
				break;
			case 16: case 31:
				if (spAdjUse < 0.5f || spAdjUse > 1.5f)
				{
					player.speedAdjustTrack = 1f;
					player.fAnimTime = timeAnimUse;
				}
				else
				{
					player.speedAdjustTrack = spAdjUse;
				}
				break;
			default:
				player.speedAdjustTrack = spAdjUse;
				break;
		}
		
		// The window around the kick is the cycle length before and after the contact fraction,
		// divided by movement per time unit; that movement is floored at 0.0025 to avoid dividing
		// by zero. Only the start uses the speed factor. The start is at least 1 before
		// timeAnimKick, so the later divisions by their difference never divide by zero.
		player.timeAnimBegin = player.timeAnimKick - (int)Max(1f, player.lengthAnim * player.fAnimKickTime / player.speedAdjustTrack / Max(0.0025f, GetLength(playerVtl.move)));
		player.timeAnimEnd   = player.timeAnimKick + (int)   (player.lengthAnim * (1f - player.fAnimKickTime) / Max(0.0025f, GetLength(playerVtl.move)));
		
		switch (player.nState)
		{
			case 32: case 34:
				g = GetAngle(playerVtl.pos, playerVtl.posKickTo);
				if (bStop)
				{
					a = GetAngle(player.pos, playerVtl.pos);
				}
				else
				{
					a = GetAngle(player.move);
				}
				
				// angleAdjust spreads the turn from facing to target evenly over the pre-kick
				// window, per time unit, divided by 1.5.
				player.angleAdjust = GetCalcAngle(GetAngle(playerVtl.vec) - g) / (player.timeAnimKick - player.timeAnimBegin) / 1.5f;
				
				// A touch behind the player (y below −0.1), or a target more than 157.5° from the
				// approach direction, swaps the motion to 13 or 28 and cancels the turn. The
				// approach direction is the position offset when nearly stopped and the movement
				// otherwise. Motion 28 and motions not listed are left alone.
				if (player.vecTouch.y < -0.1f || Mathf.Abs(GetCalcAngle(g - a)) > Const.DEG1 * 157.5f)
				{
					switch (player.nAnimMotion)
					{
						case 28: break;
						case 10: case 11: case 12: case 14:
							player.angleAdjust = 0f;
							player.nAnimMotion = 13;
							break;
						case 25: case 26: case 27: case 29:
							player.angleAdjust = 0f;
							player.nAnimMotion = 28;
							break;
					}
				}
				
				break;
			case 30:
			case 36:
			case 37:
			case 41:
				g = GetAngle(teamVtl.ballNext_[0].vec);
				// These states turn toward the predicted ball heading with a gentler divisor of
				// 2.5.
				player.angleAdjust = GetCalcAngle(GetAngle(playerVtl.vec) - g) / (player.timeAnimKick - player.timeAnimBegin) / 2.5f;
				break;
		}
	}
	
	//=============================================================
	//!!!
	void DrawCursorArrow(int n)
	{
		// The angle from GetAngle is converted by 180/π into degrees for AngleAxis; negating it
		// and subtracting a quarter turn maps field angles to rotation about Unity's Y axis. qua0
		// lays the plane flat first, and every draw method below repeats this pair. The arrow sits
		// at the cursor, pointing away from the selected player.
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- GetAngle(m_player_[n, m_team_[n].nSel].pos, m_posCursor) - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		m_planeCursorArrow.transform.position = new Vector3(m_posCursor.x, 0.05f, m_posCursor.y);
		m_planeCursorArrow.transform.rotation = qua1 * qua0;
	}
	/// <summary>
	/// Places the move marker toward the cursor at a quarter of the player-to-cursor distance, kept
	/// between 0.5 and 5, at height 0.5 instead of the 0.05 used elsewhere.
	/// </summary>
	void DrawCursorMove_(int n)
	{
		float angle = GetAngle(m_player_[n, m_team_[n].nSel].pos, m_posCursor);
		Vector2 unit = GetUnitVector(angle);
		
		float length = Min(5f, Max(0.5f, GetLength((Vector2)m_player_[n, m_team_[n].nSel].pos, m_posCursor) / 4));
		Vector2 vecEnd = (Vector2)m_player_[n, m_team_[n].nSel].pos + unit * length;
		
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- angle - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		m_planeCursorMove.transform.position = new Vector3(vecEnd.x, 0.5f, vecEnd.y);
		m_planeCursorMove.transform.rotation = qua1 * qua0;
	}
	/// <summary>
	/// Uses the same direction as DrawCursorMove_, but places the marker at a fixed 1.5 from the
	/// player.
	/// </summary>
	void DrawCursorMove__(int n)
	{
		float angle = GetAngle(m_player_[n, m_team_[n].nSel].pos, m_posCursor);
		Vector2 unit = GetUnitVector(angle);
		
		const float length = 1f + 0.5f;
		Vector2 vecEnd = (Vector2)m_player_[n, m_team_[n].nSel].pos + unit * length;
		
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- angle - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		m_planeCursorMove.transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorMove.transform.rotation = qua1 * qua0;
	}
	/// <summary>
	/// The head sits at distance/1.51, clamped to 1..5 and then divided by 1.5, and the shaft plane
	/// is stretched along its local Y behind it. For a cursor 6.04 away: length 4 puts the head at
	/// 2.67, length2 is 1.33, the shaft centre is 1.33 + 0.83/4 ≈ 1.54, and the Y scale is 2.17.
	/// </summary>
	void DrawCursorMove(int n)
	{
		Vector2 vecMove;
		vecMove = m_posCursor;
		
		float angle = GetAngle(m_player_[n, m_team_[n].nSel].pos, vecMove);
		Vector2 unit = GetUnitVector(angle);
		
		float length = GetLength((Vector2)m_player_[n, m_team_[n].nSel].pos, vecMove) / 1.51f;
		
		Vector2 vecEnd = (Vector2)m_player_[n, m_team_[n].nSel].pos + unit * Min(5f, Max(1f, length)) / 1.5f;
		
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- angle - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		m_planeCursorMove.transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorMove.transform.rotation = qua1 * qua0;
		
		float length2 = Min(5f, Max(1f, length)) / 1.5f / 2f;
		vecEnd = (Vector2)m_player_[n, m_team_[n].nSel].pos + unit * (length2 + (length2 - 0.5f) / 4f);
		
		m_planeCursorMove2.transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorMove2.transform.rotation = qua1 * qua0;
		m_planeCursorMove2.transform.localScale = new Vector3(1f, length2 * 2f - 0.5f, 1f);
	}
	/// <summary>
	/// Reverses the move cursor: the angle runs from the cursor to the player, and the marker sits
	/// at the cursor, turned a further half turn and scaled 1.2. The shaft extends from the cursor
	/// toward the player. Its length2 is max(1.5, length)/2.25 with no upper cap, so distant
	/// cursors give long shafts.
	/// </summary>
	void DrawCursorDribbleAuto(int n)
	{
		Vector2 vecMove;
		vecMove = m_posCursor;
		
		float angle = GetAngle(vecMove, m_player_[n, m_team_[n].nSel].pos);
		Vector2 unit = GetUnitVector(angle);
		
		float length = GetLength(vecMove, (Vector2)m_player_[n, m_team_[n].nSel].pos) / 1.51f;
		
		Vector2 vecEnd = vecMove + unit * Min(5f, Max(1f, length)) / 1.5f;
		
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- angle - Const.DEG1 * 90 - Const.DEG1 * 180) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		m_planeCursorDribbleAuto.transform.position = new Vector3(vecMove.x, 0.05f, vecMove.y);
		m_planeCursorDribbleAuto.transform.rotation = qua1 * qua0;
		m_planeCursorDribbleAuto.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		
		
		float length2 = Max(1.5f, length) / 1.5f / 1.5f;
		vecEnd = vecMove + unit * (length2 + (length2 - 0.5f) / 4f);
		
		m_planeCursorDribbleAuto2.transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorDribbleAuto2.transform.rotation = qua1 * qua0;
		m_planeCursorDribbleAuto2.transform.localScale = new Vector3(1f, length2 * 2f - 0.5f, 1f);
	}
	
	/// <summary>
	/// Draws the run arrow for player i of team n along its velocity at a fixed 3.4375, using the
	/// i-th planes, so the plane arrays are indexed by player slot. The shaft works out to length2
	/// 1.71875, a centre of about 2.02 and a Y scale of 2.9375.
	/// </summary>
	void DrawCursorRun(int n, int i)
	{
		float angle = GetAngle(m_player_[n, i].vec);
		
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- angle - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		Vector2 unit;
		unit = GetUnitVector(angle);
		
		float length;
		length = 3.4375f;
		
		Vector2 vecEnd;
		vecEnd = (Vector2)m_player_[n,i].pos + unit * length;
		
		m_planeCursorRun_[i].transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorRun_[i].transform.rotation = qua1 * qua0;
		
		float length2 = Min(5f, Max(1f, length)) / 2f;
		vecEnd = (Vector2)m_player_[n,i].pos + unit * (length2 + (length2 - 0.5f) / 4f);
		
		m_planeCursorRun2_[i].transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorRun2_[i].transform.rotation = qua1 * qua0;
		m_planeCursorRun2_[i].transform.localScale = new Vector3(1f, length2 * 2f - 0.5f, 1f);
	}
	/// <summary>
	/// Points along the team's first predicted ball velocity. The distance is nSpeed·2.75/4 + 1
	/// clamped to 1..5, so nSpeed 4 gives 3.75 and nSpeed 8 caps at 5.
	/// </summary>
	void DrawCursorDribble3(int n)
	{
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- GetAngle(m_team_[n].ballNext_[0].vec) - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		Vector2 unit = GetUnitVector(GetAngle(m_team_[n].ballNext_[0].vec));
		float length = m_team_[n].inputNext_[0].nSpeed * 2.75f / 4f + 1;
		Vector2 vecEnd = (Vector2)m_player_[n, m_team_[n].nSel].pos + unit * Min(5f, Max(1f, length));
		
		m_planeCursorMove.transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorMove.transform.rotation = qua1 * qua0;
		
		float length2;
		length2 = Min(5f, Max(1f, length)) / 2f;
		vecEnd = (Vector2)m_player_[n, m_team_[n].nSel].pos + unit * (length2 + (length2 - 0.5f) / 4f);
		
		m_planeCursorMove2.transform.position = new Vector3(vecEnd.x, 0.05f, vecEnd.y);
		m_planeCursorMove2.transform.rotation = qua1 * qua0;
		m_planeCursorMove2.transform.localScale = new Vector3(1f, length2 * 2f - 0.5f, 1f);
	}
	/// <summary>
	/// Places the dribble marker along the selected player's own velocity at nSpeed·2.75/4 + 1 with
	/// no clamp, and resets its scale to 1.
	/// </summary>
	void DrawCursorDribble4(int n)
	{
		float angle = GetAngle(m_player_[n, m_team_[n].nSel].vec);
		
		//ドリブルカーソル表示
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- angle - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		Vector2 unit = GetUnitVector(angle);
		m_planeCursorDribble.transform.position = new Vector3(m_player_[n, m_team_[n].nSel].pos.x + unit.x * (m_team_[n].inputNext_[0].nSpeed * 2.75f / 4f + 1), 0.05f, m_player_[n, m_team_[n].nSel].pos.y + unit.y * (m_team_[n].inputNext_[0].nSpeed * 2.75f / 4f + 1));
		m_planeCursorDribble.transform.rotation = qua1 * qua0;
		m_planeCursorDribble.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	/// <summary>
	/// Same placement as DrawCursorDribble4, but the heading comes from the first predicted ball
	/// velocity.
	/// </summary>
	void DrawCursorDribble(int n)
	{
		Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
		Quaternion qua1 = Quaternion.AngleAxis((- GetAngle(m_team_[n].ballNext_[0].vec) - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
		
		Vector2 unit = GetUnitVector(GetAngle(m_team_[n].ballNext_[0].vec));
		m_planeCursorDribble.transform.position = new Vector3(m_player_[n, m_team_[n].nSel].pos.x + unit.x * (m_team_[n].inputNext_[0].nSpeed * 2.75f / 4f + 1), 0.05f, m_player_[n, m_team_[n].nSel].pos.y + unit.y * (m_team_[n].inputNext_[0].nSpeed * 2.75f / 4f + 1));
		m_planeCursorDribble.transform.rotation = qua1 * qua0;
		m_planeCursorDribble.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	/// <summary>
	/// Lays out one reserve marker per queued input after the first: entry i uses slot i − 1. Each
	/// is placed at half the usual distance along nDribbleAngle, where a step is π/128 so 256 steps
	/// make a full turn, and is rotated by that entry's predicted ball velocity. Slots 0–3 with no
	/// entry are hidden afterwards.
	/// </summary>
	void DrawCursorDribble2(int n)
	{
		for (int i = 1; i < m_team_[n].nNext; i ++)
		{
			m_planeCursorDribbleRv_[i - 1].GetComponent<Renderer>().enabled = true;
			
			Quaternion qua0 = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
			Quaternion qua1 = Quaternion.AngleAxis((- GetAngle(m_team_[n].ballNext_[i].vec) - Const.DEG1 * 90) * 180 / Mathf.PI, new Vector3(0f, 1f, 0f));
			
			Vector2 unit = GetUnitVector(m_team_[n].inputNext_[i].nDribbleAngle * Mathf.PI / 128f) / 2f;
			m_planeCursorDribbleRv_[i - 1].transform.position = new Vector3(m_player_[n, m_team_[n].nSel].pos.x + unit.x * (m_team_[n].inputNext_[i].nSpeed * 2.75f / 4f + 1), 0.05f, m_player_[n, m_team_[n].nSel].pos.y + unit.y * (m_team_[n].inputNext_[i].nSpeed * 2.75f / 4f + 1));
			m_planeCursorDribbleRv_[i - 1].transform.rotation = qua1 * qua0;
		}
		if (m_team_[n].nNext <= 1) m_planeCursorDribbleRv_[0].GetComponent<Renderer>().enabled = false;
		if (m_team_[n].nNext <= 2) m_planeCursorDribbleRv_[1].GetComponent<Renderer>().enabled = false;
		if (m_team_[n].nNext <= 3) m_planeCursorDribbleRv_[2].GetComponent<Renderer>().enabled = false;
		if (m_team_[n].nNext <= 4) m_planeCursorDribbleRv_[3].GetComponent<Renderer>().enabled = false;
		
		
		//スプリント
		if (m_timeDribbleDashBegin != 0)
		{
			// The sprint ring copies the main dribble marker's current transform, so
			// m_planeCursorDribble must be placed first. Its scale pulses over 250 time units, and
			// it is reset and hidden once 300 have passed.
			m_planeCursorDribble2.transform.position = m_planeCursorDribble.transform.position;
			m_planeCursorDribble2.transform.rotation = m_planeCursorDribble.transform.rotation;
			float sin = GetSinMovePos(0f, 1f, m_timeDribbleDashBegin, m_timeDribbleDashBegin + 250);
			m_planeCursorDribble2.transform.localScale = new Vector3(1f + sin * 1.5f, 1f + sin * 1.5f, 1f);
			
			if (m_timeDribbleDashBegin + 300 < m_time)
			{
				m_timeDribbleDashBegin = 0;
				m_planeCursorDribble2.GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Draws the trace, then pulses the kick-point marker from a scale of 0.75 over 400 time units;
	/// after 600, both are hidden and m_timeKickPointBegin is cleared to 0.
	/// </summary>
	void DrawCursorPoint2(int n)
	{
		DrawCursorTrace();
		
		float sin = GetSinMovePos(0f, 1.75f, m_timeKickPointBegin, m_timeKickPointBegin + 400);
		m_planeCursorPoint2.transform.localScale = new Vector3(0.75f + sin * 0.5f, 0.75f + sin * 0.5f, 1f);
		
		if (m_timeKickPointBegin + 600 < m_time)
		{
			m_timeKickPointBegin = 0;
			m_planeCursorPoint2.GetComponent<Renderer>().enabled = false;
			m_planeCursorTrace.GetComponent<Renderer>().enabled = false;
		}
	}
}
