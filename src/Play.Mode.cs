/*
 * Runs the match's mode state machine. Each frame, Update_mode asks CheckRestart for a next mode,
 * works out which team restarts (m_nRestart), where (m_posRestart) and when (m_timeRestart). Once
 * that time has passed and the game is not paused, it commits the change and resets the ball,
 * formations, selected players, cursors, inputs and player states to suit the new mode.
 * m_nModeNext stays -1 while nothing is pending. While a mode is pending, CheckRestart is not
 * called again, so the chosen restart is kept until it is committed. CheckFoul runs only in mode
 * 0, and the offside flags and positions set by CheckOffside are read back by CheckRestart.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Play : MonoBehaviour
{	void Update_mode()
	{	int nPlayer;
		
		// Only search for a restart when none is pending, so a pending restart keeps its delay and
		// position until the commit block below takes it.
		if(m_nModeNext == -1)
		{	m_nModeNext = CheckRestart();
			
			// During the warm-up any restart except 19 and 20 becomes RETRY after 2000 ms, one
			// attempt is used up, and nTime is set to STAGEFAILED so this branch cannot fire again.
			if(m_nModeNext != -1 && g_play.nTime == PLAY.WARMUPIN && m_nModeNext != 19 && m_nModeNext != 20 && m_nPoint != PLAY.CLEAR)
			{	m_timeRestart = m_time + 2000;
				m_nModeNext = MODE.RETRY;
				
				if(g_play.nTime != PLAY.STAGEFAILED)
				{	--GameState.Attempt;
				}
				
				g_play.nTime = PLAY.STAGEFAILED;
			}
			
			// Restart position and team are computed only from the listed current modes; from any
			// other mode, m_posRestart and m_nRestart keep whatever was set before, including a
			// foul position chosen inside CheckRestart.
			if(m_nModeNext != -1)
			{	switch(m_nMode)
				{	case 0:
					case 21:
					case 22:
					case 27:
					case 28:
					case 29:
					case 23:
					case 25:
					case 26:
						// Modes 27 to 29 restart at once, and the others wait 1500 ms. For
						// example, at m_time 10000 in mode 0 the restart fires once m_time passes
						// 11500.
						m_timeRestart = m_time;
						
						if(m_nMode != 27 && m_nMode != 28 && m_nMode != 29)
						{	m_timeRestart += 1500;
						}
						
						switch(m_nModeNext)
						{	case 1:
								
								m_nRestart = 0;
								// m_nRestart is the restarting team, 0 or 1, and indexes m_team_.
								// Cases 1 to 4 put the restart on the side line at x = ±width/2,
								// at the ball's current y.
								m_posRestart = new Vector2(-PitchDimensions.width / 2, m_ball.pos.y);
								break;
							case 2:
								
								m_nRestart = 0;
								m_posRestart = new Vector2(PitchDimensions.width / 2, m_ball.pos.y);
								break;
							case 3:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(PitchDimensions.width / 2, m_ball.pos.y);
								break;
							case 4:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(-PitchDimensions.width / 2, m_ball.pos.y);
								break;
							case 5:
								
								m_nRestart = 0;
								// Cases 5 to 8 use the goal-area corners: team 0's at +y and team
								// 1's at -y.
								m_posRestart = new Vector2(-PitchDimensions.widthGoalArea / 2, PitchDimensions.height / 2 - PitchDimensions.heightGoalArea);
								break;
							case 6:
								
								m_nRestart = 0;
								m_posRestart = new Vector2(PitchDimensions.widthGoalArea / 2, PitchDimensions.height / 2 - PitchDimensions.heightGoalArea);
								break;
							case 7:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(PitchDimensions.widthGoalArea / 2, -(PitchDimensions.height / 2 - PitchDimensions.heightGoalArea));
								break;
							case 8:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(-PitchDimensions.widthGoalArea / 2, -(PitchDimensions.height / 2 - PitchDimensions.heightGoalArea));
								break;
							case 9:
								
								m_nRestart = 0;
								// Cases 9 to 12 use the pitch corners, pulled 0.75 units in along
								// both axes.
								m_posRestart = new Vector2(-PitchDimensions.width / 2 + 0.75f, -PitchDimensions.height / 2 + 0.75f);
								break;
							case 10:
								
								m_nRestart = 0;
								m_posRestart = new Vector2(PitchDimensions.width / 2 - 0.75f, -PitchDimensions.height / 2 + 0.75f);
								break;
							case 11:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(PitchDimensions.width / 2 - 0.75f, PitchDimensions.height / 2 - 0.75f);
								break;
							case 12:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(-PitchDimensions.width / 2 + 0.75f, PitchDimensions.height / 2 - 0.75f);
								break;
							case 13:
							case 21:
							case 23:
							case 25:
								
								m_nRestart = 0;
								m_posRestart = new Vector2(0, 0);
								break;
							case 14:
							case 22:
							case 26:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(0, 0);
								break;
							case 17:
								
								m_nRestart = 0;
								// Cases 17 and 18 use the point lengthPenaltySpot in from the end
								// line, at -y for team 0 and +y for team 1.
								m_posRestart = new Vector2(0, -(PitchDimensions.height / 2 - PitchDimensions.lengthPenaltySpot));
								break;
							case 18:
								
								m_nRestart = 1;
								m_posRestart = new Vector2(0, PitchDimensions.height / 2 - PitchDimensions.lengthPenaltySpot);
								break;
							case 19:
								
								m_nRestart = 0;
								Vector2 vecGoal = GetUnitVector(GetAngle(GetGoalPos(0), (Vector2)m_ball.pos));
								m_posRestart = (Vector2)m_ball.pos + vecGoal * 4;
								// The restart point is 4 units past the ball on the line from team
								// 0's goal through it, then clamped into the penalty-area box at
								// the +y end.
								m_posRestart = new Vector2(Mathf.Max(-PitchDimensions.widthPenaltyArea / 2, Mathf.Min(PitchDimensions.widthPenaltyArea / 2, m_posRestart.x)), Mathf.Min(PitchDimensions.height / 2, Mathf.Max(PitchDimensions.height / 2 - PitchDimensions.heightPenaltyArea, m_posRestart.y)));
								// Overrides the 1500 ms delay set above, so modes 19 and 20 are
								// committed on the next frame that passes the timing check.
								m_timeRestart = m_time;
								break;
							case 20:
								
								m_nRestart = 1;
								vecGoal = GetUnitVector(GetAngle(GetGoalPos(1), (Vector2)m_ball.pos));
								m_posRestart = (Vector2)m_ball.pos + vecGoal * 4;
								// Mirrors case 19 for team 1, clamping into the penalty-area box
								// at the -y end. For example, with a widthPenaltyArea of 40, an x
								// of 30 is clamped to 20.
								m_posRestart = new Vector2(Mathf.Max(-PitchDimensions.widthPenaltyArea / 2, Mathf.Min(PitchDimensions.widthPenaltyArea / 2, m_posRestart.x)), Mathf.Max(-PitchDimensions.height / 2, Mathf.Min(-(PitchDimensions.height / 2 - PitchDimensions.heightPenaltyArea), m_posRestart.y)));
								m_timeRestart = m_time;
								break;
						}
						break;
				}
			}
		}
		
		// The commit needs a pending mode, a delay that has strictly passed, and no pause; a pause
		// holds the restart without losing it.
		if(m_nModeNext != -1 && m_timeRestart < m_time && GameState.nPause == 0)
		{	m_nLastBallTouch = m_nRestart;
			
			switch(m_nMode)
			{	case 13:
				case 14:
				case 15:
				case 16:
				case 21:
				case 22:
				case 27:
				case 28:
					break;
				case 23:
				case 25:
				case 26:
					// When leaving modes 23, 25 or 26 with nTime 1, 3 or 5, the play clock, the
					// added time and the displayed time are cleared before the new mode starts.
					switch(g_play.nTime)
					{	case 1:
						case 3:
						case 5:
							m_timePlay = 0;
							m_timeAdditional = 0;
							m_nDispTime = 0;
							break;
					}
					break;
			}
			
			// Returning to mode 0 from any other mode restores the m_nLook camera over 1500 ms.
			if(m_nMode != 0 && m_nModeNext == 0)
			{	ChangeCamera(m_nLook, GameState.nLookAngle, 1500, true);
			}
			
			m_nAdvantage = -1;
			
			m_nMode = m_nModeNext;
			m_nModeNext = -1;
			// CheckRestart measures each mode's waits, such as 500, 2000 or 4000 ms, from this
			// stamp.
			m_timeChangeMode = m_time;
			
			if(m_ball.nKick == -1)
			{	m_ball.nKick = 0;
			}
			
			
			m_team_[0].nNext = 0;
			m_team_[1].nNext = 0;
			
			
			// Collect, wait for finalizers, then collect again, so objects released by finalizers
			// are also freed. This runs on every mode change.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			
			switch(m_nMode)
			{	case 21:
				case 22:
					break;
				case 23:
				case 25:
				case 26:
					// The DrawScore argument depends on nTime: 1 gives 2, 3 gives no call, and any
					// other value gives 1.
					if(g_play.nTime == 1)
						DrawScore(2);
					else if(g_play.nTime != 3)
						DrawScore(1);
					SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("13001015566", 0.15f);
					break;
				case 13:
				case 14:
					DrawScore(0);
					break;
				case 15:
				case 16:
					break;
				case 27:
					// Mode 27 moves nTime from 2 to 3, or from 4 to 9 with the end time set. For
					// example, m_nDispTime 50 gives nEndTime 45 + 45 = 90.
					switch(g_play.nTime)
					{	case 2:
							g_play.nTime = 3;
							break;
						case 4:
							g_play.nEndTime = 45 + Min(45, m_nDispTime);
							g_play.nTime = 9;
							break;
					}
					break;
				case 29:
                case 28:
                    // Only a score above the stored top score is reported, and the callback
                    // ignores the result. The top score is raised with Max just below.
                    if (GameState.nTopRondoScore < GameState.nRondoScore)
                    {
                        Social.ReportScore(GameState.nRondoScore, "YOUR_LEADERBOARD_ID", (bool success) => {
                        });
                    }
					SetTodayRondoScore(GameState.nRondoScore);
                    SingletonMonoBehaviour<GameManager>.Instance.WriteRondoScore();
                    GameState.nTopRondoScore = Max(GameState.nTopRondoScore, GameState.nRondoScore);
                    GameState.nLastRondoScore = GameState.nRondoScore;
                    
                    // Recording is stopped when nRec is 2, or when nRec is -1 and the score is
                    // above 120. It is stopped only if recording is supported and active.
                    if (GameState.nRec == 2 || (GameState.nRec == -1 && GameState.nRondoScore > 120))
                    {
                        if (Everyplay.IsRecordingSupported())
                        {
                            if (Everyplay.IsRecording())
                            {
                                Everyplay.StopRecording();
                                Everyplay.SetMetadata("score", GameState.nRondoScore);
                                // The level label is built from the score. For example, 150 gives
                                // 150/120+1 = 2 and 150/30%4+1 = 2, so the label is "LV 2-2".
                                Everyplay.SetMetadata("level_name", "LV " + (GameState.nRondoScore / 120 + 1) + "-" + (GameState.nRondoScore / 30 % 4 + 1));
                                
                                GameState.bRecorded = true;
                                GameObject.Find("cvsRT/btnRecPlay").GetComponent<Image>().enabled = GameState.bRecorded;
                                GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<Image>().enabled = GameState.bRecorded;
                                GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().enabled = GameState.bRecorded;
                                GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().text = "" + GameState.nRecordStartScore;
                            }
                        }
                    }
                    // This runs after the block above, so when nRec is -1 and the score is above
                    // 120, the button ends up hidden and bRecorded false, even if the block above
                    // had just shown it.
                    if (GameState.nRec == -1 && GameState.nRondoScore > 120)
                    {
                        GameState.bRecorded = false;
                        GameObject.Find("cvsRT/btnRecPlay").GetComponent<Image>().enabled = GameState.bRecorded;
                        GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<Image>().enabled = GameState.bRecorded;
                        GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().enabled = GameState.bRecorded;
                        GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<Text>().text = "" + GameState.nRecordStartScore;
                    }

					SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(4000);
					DrawScore(4);

					// The coroutine is started by its string name, so renaming coSetPopUpMsg
					// breaks this call without a compile error.
					StartCoroutine("coSetPopUpMsg", false);
					break;
			}

			// Keeps a copy of the ball in m_ballDummy before the cases below replace m_ball with a
			// new BALL.
			m_ballDummy.Clone(ref m_ball);
			int nSlot;
			int nIndex;
			int nTeam;
			
			// nTeam is the restarting team, and Inv(nTeam) is its opponent throughout the rest of
			// the commit.
			nTeam = m_nRestart;
			
			switch(m_nMode)
			{	case 1:
				case 4:
					
					m_ball = new BALL();
					// The ball height comes from the currently selected player's height times
					// HEADHEIGHT, and the restarting player is chosen only on the next line. The
					// 9999 limit lets GetNearPlayer pick from any distance.
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, m_player_[m_nRestart, m_team_[m_nRestart].nSel].param.height * POS.HEADHEIGHT);
					m_team_[nTeam].nSel = GetNearPlayer(ref m_team_[nTeam], ref m_player_, m_posRestart, 9999);
					m_team_[nTeam].nFormation = 1;
					m_team_[Inv(nTeam)].nFormation = 0;
					
					ChangeCamera(8, GameState.nLookAngle, 1250, true);
					break;
				case 2:
				case 3:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, m_player_[m_nRestart, m_team_[m_nRestart].nSel].param.height * POS.HEADHEIGHT);
					m_team_[nTeam].nSel = GetNearPlayer(ref m_team_[nTeam], ref m_player_, m_posRestart, 9999);
					m_team_[nTeam].nFormation = 1;
					m_team_[Inv(nTeam)].nFormation = 0;
					
					ChangeCamera(9, GameState.nLookAngle, 1250, true);
					break;
				case 5:
				case 8:
				case 19:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					// Cases 5 to 8, 19 and 20 hand the ball to the team's goalkeeper, as recorded
					// in m_nPlayerGk_.
					m_team_[nTeam].nSel = m_nPlayerGk_[nTeam];
					m_team_[nTeam].nFormation = 1;
					m_team_[Inv(nTeam)].nFormation = 0;
							
					ChangeCamera(10, GameState.nLookAngle, 1250, true);
					break;
				case 6:
				case 7:
				case 20:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					m_team_[nTeam].nSel = m_nPlayerGk_[nTeam];
					m_team_[nTeam].nFormation = 1;
					m_team_[Inv(nTeam)].nFormation = 0;
							
					ChangeCamera(11, GameState.nLookAngle, 1250, true);
					break;
				case 9:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					// Selects player min(count-1, 3). For example, 11 players gives 3 and 3
					// players gives 2.
					m_team_[nTeam].nSel = Min(m_nPlayerCount2_[nTeam] - 1, 3);
					m_team_[nTeam].nFormation = 2;
					m_team_[Inv(nTeam)].nFormation = 0;
					
					ChangeCamera(12, GameState.nLookAngle, 1250, true);
					break;
				case 10:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					m_team_[nTeam].nSel = Min(m_nPlayerCount2_[nTeam] - 1, 3);
					m_team_[nTeam].nFormation = 3;
					m_team_[Inv(nTeam)].nFormation = 0;
					
					ChangeCamera(13, GameState.nLookAngle, 1250, true);
					break;
				case 12:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					// Cases 11 and 12 change the selected player of the opponent, Inv(nTeam),
					// while the formation change goes to nTeam.
					m_team_[Inv(nTeam)].nSel = Min(m_nPlayerCount2_[Inv(nTeam)] - 1, 3);
					m_team_[nTeam].nFormation = 2;
					m_team_[Inv(nTeam)].nFormation = 0;
					
					ChangeCamera(12, GameState.nLookAngle, 1250, true);
					break;
				case 11:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					m_team_[Inv(nTeam)].nSel = Min(m_nPlayerCount2_[Inv(nTeam)] - 1, 3);
					m_team_[nTeam].nFormation = 3;
					m_team_[Inv(nTeam)].nFormation = 0;
					
					ChangeCamera(13, GameState.nLookAngle, 1250, true);
					break;
				case 21:
					
					// Mode 21 credits a goal to the team opposite m_nRestart and keeps the current
					// ball.
					++g_play.nGoal_[Inv(nTeam)];
					
					DrawScore(0);
					
					ChangeCamera(LOOK.GOAL1, GameState.nLookAngle, 2500, true);
					break;
				case 23:
				case 25:
					if(m_nMode == 25)
					{	
						m_ball = new BALL();
						m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					}
					
					m_team_[0].nSel = 0;
					m_team_[1].nSel = 0;
					m_team_[0].nFormation = 1;
					
					// When nStadium is 0 or below, team 1 uses formation 0; otherwise it uses
					// formation 1, the same as team 0.
					if(GameState.nStadium <= 0)
					{	m_team_[1].nFormation = 0;
					}
					else
					{	m_team_[1].nFormation = 1;
					}
					
					ChangeCamera(14, GameState.nLookAngle, 1250, true);
					break;
				case 22:
					
					++g_play.nGoal_[Inv(nTeam)];
					
					DrawScore(0);
					
					ChangeCamera(23, GameState.nLookAngle, 2500, true);
					break;
				case 26:
					if(m_nMode == 26)
					{	
						m_ball = new BALL();
						m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					}
					
					m_team_[0].nSel = 0;
					m_team_[1].nSel = 0;
					
					if(GameState.nStadium <= 0)
					{	m_team_[0].nFormation = 0;
					}
					else
					{	m_team_[0].nFormation = 1;
					}
					
					m_team_[1].nFormation = 1;
					
					ChangeCamera(15, GameState.nLookAngle, 1250, true);
					break;

				case 13:
					m_team_[0].nFormation = 1;
					
					if(GameState.nStadium <= 0)
					{	m_team_[1].nFormation = 0;
					}
					else
					{	m_team_[1].nFormation = 1;
					}
					
					ChangeCamera(14, GameState.nLookAngle, 1250, true);
					break;
				case 14:
					if(GameState.nStadium <= 0)
					{	m_team_[0].nFormation = 0;
					}
					else
					{	m_team_[0].nFormation = 1;
					}
					
					m_team_[1].nFormation = 1;
					
					ChangeCamera(15, GameState.nLookAngle, 1250, true);
					break;
				case 15:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					m_team_[0].nSel = GetNearPlayer(ref m_team_[0], ref m_player_, m_posRestart, 9999);
					m_team_[0].nFormation = 0;
					m_team_[1].nFormation = 0;
					
					ChangeCamera(16, GameState.nLookAngle, 1250, true);
					
					// The foul counter rises only while m_nFoul is 0. m_nFoul is set back to -1
					// further down in this commit.
					if(m_nFoul == 0)
					{	++g_play.nFoul_[1];
					}
					break;
				case 17:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					m_team_[0].nSel = 0;
					m_team_[0].nFormation = 0;
					m_team_[1].nSel = m_nPlayerGk_[1];
					m_team_[1].nFormation = 0;
					
					ChangeCamera(18, GameState.nLookAngle, 1250, true);
					
					if(m_nFoul == 0)
					{	++g_play.nFoul_[1];
					}
					break;
				case 16:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					
					// Team 1's taker is player min(count-1, 3) when the restart is at +y and team
					// 1 has more than 5 players. Otherwise it is the player nearest the restart
					// point.
					if(m_posRestart.y > 0 && m_nPlayerCount2_[1] > 5)
					{	m_team_[1].nSel = Min(m_nPlayerCount2_[1] - 1, 3);
					}
					else
					{	m_team_[1].nSel = GetNearPlayer(ref m_team_[1], ref m_player_, m_posRestart, 9999);
					}
					
					m_team_[0].nFormation = 0;
					m_team_[1].nFormation = 0;
					
					ChangeCamera(17, GameState.nLookAngle, 1250, true);
					
					if(m_nFoul == 0)
					{	++g_play.nFoul_[0];
					}
					break;
				case 18:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(m_posRestart.x, m_posRestart.y, g_base.fBallSize / 2);
					m_team_[0].nSel = m_nPlayerGk_[0];
					m_team_[0].nFormation = 0;
					m_team_[1].nSel = 0;
					m_team_[1].nFormation = 0;
					
					ChangeCamera(19, GameState.nLookAngle, 1250, true);
					
					if(m_nFoul == 0)
					{	++g_play.nFoul_[0];
					}
					break;
				case 28:
				case 29:
					
					m_ball = new BALL();
					m_ball.pos = new Vector3(0, 0, g_base.fBallSize / 2);
					// With nOperation 2, the cursor is left where it was.
					if(GameState.nOperation != 2)
					{	m_posCursor = m_ball.pos;
					}
					
					ChangeCamera(27, GameState.nLookAngle, 4000, true);
					break;
			}
			
			
			switch(m_nMode)
			{	case 1:
				case 2:
				case 3:
				case 4:
				case 19:
				case 20:
					
					// In these modes the restarting team holds the ball, so bCatching is set and
					// the ball's speed is zeroed. Every other mode clears bCatching for both
					// teams.
					m_team_[nTeam].bCatching = true;
					m_ball.speed = 0;
					break;
				default:
					m_team_[0].bCatching = false;
					m_team_[1].bCatching = false;
					break;
			}
			
			Vector2 posCursor = new Vector2();
			switch(m_nMode)
			{	case 9:
				case 10:
				case 11:
				case 12:
					// Weights the point one third to the restart and two thirds to the opponent's
					// goal. For example, a restart at (30,-50) and a goal at (0,60) give (10,
					// 23.3), which is truncated to (10, 23) below.
					posCursor = (m_posRestart + GetGoalPos(Inv(nTeam)) * 2)/3;
					break;
				case 5:
				case 6:
				case 7:
				case 8:
				case 19:
				case 20:
					posCursor = GetGoalPos(nTeam) * 0.2f;
					break;
				case 1:
				case 4:
					posCursor = new Vector2(-5, m_ball.pos.y);
					break;
				case 2:
				case 3:
					posCursor = new Vector2(5, m_ball.pos.y);
					break;
				case 13:
				case 14:
					posCursor = GetGoalPos(Inv(nTeam)) * 0.2f;
					break;
				case 15:
				case 16:
					// Inside the area given by IsArea, the cursor is a third of the sum of the two
					// points; otherwise it is their midpoint.
					if(IsArea(nTeam, m_posRestart))
						posCursor = (m_posRestart + GetGoalPos(Inv(nTeam)))/3;
					else
						posCursor = (m_posRestart + GetGoalPos(Inv(nTeam)))/2;
					break;
				case 17:
				case 18:
					posCursor = GetGoalPos(Inv(nTeam)) * 1.1f;
					break;
			}
			// Modes not listed leave posCursor at zero and skip the update; a computed point of
			// exactly (0,0) is skipped in the same way.
			if(posCursor != default(Vector2))
			{
				// Team 0 under nOperation 2 keeps its own cursor; in every other case the cursor
				// and the look cursor move to the computed point.
				if(nTeam != 0 || GameState.nOperation != 2)
				{
					// The cast truncates toward zero, so -2.7 becomes -2.
					m_posCursor.x = (int)posCursor.x;
					m_posCursor.y = (int)posCursor.y;
					m_posLookCursor = m_posCursor;
					ChangeCamera(m_nLook, GameState.nLookAngle, 1500, true);
				}
			}
			
			
			m_nLastBallTouch = nTeam;
			m_timeLastBallTouch = m_time;
			m_nLastBallTouchPlayer = m_team_[nTeam].nSel;
			
			// The four saved last-touch slots are cleared only when team 0 takes the restart.
			if(m_nLastBallTouch == 0)for(nSlot=0;nSlot<4;++nSlot)
			{	m_nLastBallTouchPlayerSv_[nSlot] = 0;
			}
			
			m_nFoul = -1;
			for(nPlayer=0;nPlayer<m_nPlayerCount2_[0];++nPlayer)
			{	if(m_player_[0, nPlayer].nState != 43 || m_nClicking == 0)
				{	m_player_[0, nPlayer].nState = 0;
				}
				
				m_player_[0, nPlayer].bStateSub_[1] = false;
				
				m_player_[0, nPlayer].timeAnimBegin = 0;
				m_player_[0, nPlayer].nAnimMotion = 0;
				SetAnimTrack(0, nPlayer, m_player_[0, nPlayer].nAnimMotion);
			}
			m_input_[0].nState = (int)INPUT.NONE;
			m_input_[0].nMSpeed = 0;
			// Both input structures get the same cursor, whichever team restarts.
			m_input_[0].nX = (int)m_posCursor.x;
			m_input_[0].nY = (int)m_posCursor.y;
			m_team_[0].bDribbleAuto = false;
			
			for(nPlayer=0;nPlayer<m_nPlayerCount2_[1];++nPlayer)
			{	m_player_[1, nPlayer].nState = 0;
				
				m_player_[1, nPlayer].bStateSub_[1] = false;
				
				m_player_[1, nPlayer].timeAnimBegin = 0;
				m_player_[1, nPlayer].nAnimMotion = 0;
				SetAnimTrack(1, nPlayer, m_player_[1, nPlayer].nAnimMotion);
			}
			m_input_[1].nState = (int)INPUT.NONE;
			m_input_[1].nMSpeed = 0;
			m_input_[1].nX = (int)m_posCursor.x;
			m_input_[1].nY = (int)m_posCursor.y;
			m_team_[1].bDribbleAuto = false;
			
			// The restarting team's selected player becomes its kicker, and the opponent is given
			// no kicker (-1).
			m_team_[nTeam].nKickerPlayer = m_team_[nTeam].nSel;
			m_team_[Inv(nTeam)].nKickerPlayer = -1;
			
			
			// In set-piece modes, a ball more than 20 units from the taker sets m_bQuick; this
			// block only sets it and never clears it.
			if(GetLength(m_ball.pos, m_player_[nTeam, m_team_[nTeam].nSel].pos) > 20)
			{	switch(m_nMode)
				{	case 1:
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
						m_bQuick = true;
						break;
				}
			}
			
			
			switch(m_nMode)
			{	case 28:
				case 27:
				case 29:
					// In modes 27 to 29, every player not in state 46 is put into state 25, and
					// both teams lose their kicker.
					for(nIndex=0;nIndex<m_nPlayerCount2_[0];++nIndex)
					{	if(m_player_[0, nIndex].nState != 46)
						{	m_player_[0, nIndex].nState = 25;
						}
						m_team_[0].nKickerPlayer = -1;
					}
					for(nIndex=0;nIndex<m_nPlayerCount2_[1];++nIndex)
					{	if(m_player_[1, nIndex].nState != 46)
						{	m_player_[1, nIndex].nState = 25;
						}
						m_team_[1].nKickerPlayer = -1;
					}
					break;
				case 13:
					// Modes 13 and 14 reset all 16 saved cursor slots: the first array to zero and
					// the second to (0,16).
					for(nIndex=0;nIndex<16;++nIndex)
					{	m_posCursorSv_[nIndex] = new Vector2();
						m_posCursorSv2_[nIndex] = new Vector2(0, 16);
					}
					break;
				case 14:
					for(nIndex=0;nIndex<16;++nIndex)
					{	m_posCursorSv_[nIndex] = new Vector2();
						m_posCursorSv2_[nIndex] = new Vector2(0, 16);
					}
					break;
			}
		}
		
		
		// Runs every frame in mode 0, including frames where a restart is already pending.
		if(m_nMode == 0)
		{	CheckFoul();
		}
	}
	/// <summary>
	/// For team n, flags each player who stands on the same side (sign of y) as the opposing team's
	/// offside line and further from the centre. Each flagged player's position is stored in
	/// m_posOffside_, and every other player is unflagged. The method returns true if any player is
	/// flagged. For example, with the line at -20, a player at y -25 is flagged and one at -15 is
	/// not. A line of 0 flags nobody.
	/// </summary>
	bool CheckOffside(int n)
	{	int nPlayer;
		bool bRet = false;
		
		for(nPlayer=0;nPlayer<m_nPlayerCount2_[n];++nPlayer)
		{	if(m_team_[Inv(n)].fOffsideLine < 0 && m_player_[n, nPlayer].pos.y < 0 || m_team_[Inv(n)].fOffsideLine > 0 && m_player_[n, nPlayer].pos.y > 0)
			{	if(Mathf.Abs(m_team_[Inv(n)].fOffsideLine) < Mathf.Abs(m_player_[n, nPlayer].pos.y))
				{	m_player_[n, nPlayer].bStateSub_[1] = true;
					m_posOffside_[n, nPlayer] = m_player_[n, nPlayer].pos;
					bRet = true;
				}
				else
				{	m_player_[n, nPlayer].bStateSub_[1] = false;
				}
			}
			else
			{	m_player_[n, nPlayer].bStateSub_[1] = false;
			}
		}
		return bRet;
	}
	/// <summary>
	/// For each team's selected player in state 38 or 40 with motion 20 or 35, once 250 ms have
	/// passed since timeAnimKick, finds an opponent within 0.75 units of the point half of vec
	/// ahead. An opponent who is not already leaning is knocked off balance: his jump becomes half
	/// of jump1 and his sliding timer is reset. This does not set m_nFoul.
	/// </summary>
	void CheckFoul()
	{	int nNear, nTeam;
		int nSel;
		
		for(nTeam=0;nTeam<2;++nTeam)
		{	nSel = m_team_[nTeam].nSel;
			
			if(m_player_[nTeam, nSel].nState == 38 || m_player_[nTeam, nSel].nState == 40)
			{	if(m_player_[nTeam, nSel].nAnimMotion == 20 || m_player_[nTeam, nSel].nAnimMotion == 35)
				{	if(m_player_[nTeam, nSel].timeAnimKick + 250 < m_time)
					{	nNear = GetNearPlayer(ref m_team_[Inv(nTeam)], ref m_player_, (Vector2)m_player_[nTeam, nSel].pos + 0.5f * m_player_[nTeam, nSel].vec, 0.75f);
						if(nNear != -1)
						{	if(m_player_[Inv(nTeam), nNear].angleLean == 0)
							{	m_player_[Inv(nTeam), nNear].jump = m_player_[Inv(nTeam), nNear].param.jump1 / 2;
								m_player_[Inv(nTeam), nNear].timeSliding = 0;
								// The lean direction comes from the difference between the two
								// players' move vectors, and the lean speed starts small.
								m_player_[Inv(nTeam), nNear].vecLean = GetUnitVector(GetAngle(m_player_[Inv(nTeam), nNear].move - m_player_[nTeam, nSel].move));
								m_player_[Inv(nTeam), nNear].angleLeanMove = 0.0032724924f;
							}
						}
					}
				}
			}
			
			
		}
	}
	/// <summary>
	/// Returns the next mode, or -1 for none. In mode 0 it checks the ball against the warm-up
	/// bounds and resolves any running advantage; after that, each mode's timer can choose the next
	/// mode.
	/// </summary>
	int CheckRestart()
	{	int nSel;
		int nNext, nTrack, nGoals;
		int nTeam;
		
		bool[] bRestFoul = new bool[2] {false, false};
		
		nNext = -1;
		
		if(m_nMode == 0)
		{	if(m_nPoint != PLAY.CLEAR)
			{	if(m_ball.vec.x < 0 && m_ball.pos.x < -m_widthWarmup / 2 - g_base.fBallSize / 2)
				{	nNext = MODE.RETRY;
				}
				else if(m_ball.vec.x > 0 && m_ball.pos.x > m_widthWarmup / 2 + g_base.fBallSize / 2)
				{	nNext = MODE.RETRY;
				}
				if(m_ball.pos.y < -m_heightWarmup / 2 - g_base.fBallSize / 2)
				{	nNext = MODE.RETRY;
				}
				else if(m_ball.pos.y > m_heightWarmup / 2 + g_base.fBallSize / 2)
				{	nNext = MODE.RETRY;
				}
			}
			
			// Advantage ends when the advantaged team's selected player enters state 5, 6, 7 or
			// 12, unless bStateSub_[2] is set.
			if(m_nAdvantage != -1)
			{	nTeam = m_nAdvantage;
				nSel = m_team_[nTeam].nSel;
				if(!m_player_[nTeam, nSel].bStateSub_[2])
				{	if(m_player_[nTeam, nSel].nState == 5 || m_player_[nTeam, nSel].nState == 6 || m_player_[nTeam, nSel].nState == 7 || m_player_[nTeam, nSel].nState == 12)
					{	m_nAdvantage = -1;
					}
				}
			}
			
			if(m_nAdvantage != -1)
			{	if(nNext != -1 && m_nFoul == 0)
				{	switch(nNext)
					{	case 1:
						case 2:
						case 5:
						case 6:
						case 9:
						case 10:
						case 19:
						case 22:
							bRestFoul[0] = true;
							break;
						case 3:
						case 4:
						case 7:
						case 8:
						case 11:
						case 12:
						case 20:
						case 21:
							bRestFoul[1] = true;
							break;
					}
				}
				
				// nTeam is now the side opposite the advantaged team.
				nTeam = Inv(m_nAdvantage);
				nSel = m_team_[nTeam].nSel;
				if(m_player_[nTeam, nSel].nState == 5 || m_player_[nTeam, nSel].nState == 6 || m_player_[nTeam, nSel].nState == 7 || m_player_[nTeam, nSel].nState == 12 || bRestFoul[nTeam])
				{	if(m_nFoul == 0)
					{	m_timeRestart = m_time + 500;
						// If m_posRestart is in nTeam's penalty area, the restart becomes a
						// penalty (18 for team 0, 17 for team 1) and the position is moved to the
						// spot. Otherwise it becomes mode 16 or 15 at the current position.
						if(IsPenaltyArea(nTeam, m_posRestart, 0f))
						{	if(nTeam == 0)
							{	nNext = 18;
								m_posRestart = new Vector2(0, PitchDimensions.height / 2 - PitchDimensions.lengthPenaltySpot);
							}
							else
							{	nNext = 17;
								m_posRestart = new Vector2(0, -(PitchDimensions.height / 2 - PitchDimensions.lengthPenaltySpot));
							}
						}
						else if(nTeam == 0)
						{	nNext = 16;
						}
						else
						{	nNext = 15;
						}
						m_nAdvantage = -1;
					}
					else if(m_nFoul == 1 && m_player_[nTeam, nSel].bStateSub_[1])
					{	m_timeRestart = m_time + 500;
						// With m_nFoul 1, the restart uses the position that CheckOffside stored
						// for this player.
						m_posRestart = m_posOffside_[nTeam, nSel];
						if(nTeam == 0)
						{	nNext = 16;
						}
						else
						{	nNext = 15;
						}
						
						m_nAdvantage = -1;
					}
				}
				
				// When m_timeAdvantage has passed, the foul restart is applied as above if m_nFoul
				// is 0. The advantage is cleared whatever the value of m_nFoul.
				if(m_timeAdvantage < m_time)
				{	if(m_nFoul == 0)
					{	m_timeRestart = m_time + 500;
						if(IsPenaltyArea(nTeam, m_posRestart, 0f))
						{	if(nTeam == 0)
							{	nNext = 18;
								m_posRestart = new Vector2(0, PitchDimensions.height / 2 - PitchDimensions.lengthPenaltySpot);
							}
							else
							{	nNext = 17;
								m_posRestart = new Vector2(0, -(PitchDimensions.height / 2 - PitchDimensions.lengthPenaltySpot));
							}
						}
						else if(nTeam == 0)
						{	nNext = 16;
						}
						else
						{	nNext = 15;
						}
					}
					m_nAdvantage = -1;
				}
			}
		}
		
		switch(m_nMode)
		{	case 21:
				if(m_timeChangeMode + 2000 < m_time)
				{	if(g_play.nGoal_[1] > (GameState.nRound < 5 ? 1 : 2))
					{	nNext = 29;
						if(g_play.nTime >= 4)
							g_play.nEndTime = 45 + Min(45, m_nDispTime);
						else
							g_play.nEndTime = Min(45, m_nDispTime);
						g_play.nTime = 9;
					}
					else
					{	nNext = 25;
						
						// The track base is 1, 3 or 5, taken from the tens digit of the score mod
						// 3, and the goal-count parity decides whether to add one. For example,
						// score 47 gives base 3; with 2 goals and nTime 3, (2+1)%2 = 1 gives track
						// 4.
						nTrack = (GameState.nScore / 10 % 3) * 2 + 1;
						nGoals = g_play.nGoal_[0] + g_play.nGoal_[1];
						
						SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("BoxyKu Future City Loop " + (nTrack + (nGoals + (g_play.nTime == 3 || g_play.nTime == 4 ? 1 : 0)) % 2), 2000, 0.75f);
					}
				}
				break;
			case 22:
				break;
			case 23:
				if(m_timeChangeMode < m_time)
				{	nNext = 25;
				}
				break;
			case 25:
				if(CheckKickoff() && m_timeChangeMode + 500 < m_time)
				{	nNext = 13;
				}
				break;
			case 26:
				if(CheckKickoff() && m_timeChangeMode + 2000 < m_time)
				{	nNext = 14;
				}
				break;
			case 27:
				if(g_play.nTime == 3 && m_timeChangeMode + 4000 < m_time)
				{	nNext = 28;
				}
				// Mode 27 falls through to mode 28's checks, so when nTime is 9 that block can
				// also set nNext to 29.
				goto case 28;
			case 28:
				if(g_play.nTime == 9)
				{	if(m_timeChangeMode + 4000 < m_time)
					{	nNext = 29;
					}
				}
				else if(IsZonePos() && !m_bClosing)
				{	SingletonMonoBehaviour<GameManager>.Instance.WriteConfig();
					g_play.nTime = 3;
					SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("scenePlay" + (GameState.nStadium + 1), 0.5f, 0);
					m_bClosing = true;
				}
				break;
			case 29:
				break;
		}
		
		return nNext;
	}
	void LateUpdate_mode()
	{	
	}
	bool CheckKickoff()
	{	
		return IsZonePos();
	}
}
