/*
 * Turns each frame's mouse or touch input into one INPUTDATA command for the team m_nInputTeam.
 * GetInputData reads raw input for the current operation mode and sorts it into gesture flags such
 * as click, three kinds of flick, hold, jump and run. It then maps the first matching flag to a
 * state such as KICK1, KICK2, THROW, RUNKICK, RUNLONGPASS, DIVE or JUMP, together with its target
 * and power fields. A 16-slot cursor history is kept in fields, with slot 0 newest and each slot
 * holding a position, a pressed flag in .x and a time step in .y. GetInputData shifts that history
 * once at the end of each call, and GetMoveParam, GetFlickSpeed and GetFlickAngle read it to
 * measure speed and direction. Gesture progress carries across calls in fields such as
 * m_nClicking, the click times and positions, and the auto-tap pair m_bTapAuto and m_timeTapAuto.
 */
using UnityEngine;

public partial class Play : MonoBehaviour
{
	/// <summary>
	/// Value of m_nLook for which a flick1 or flick2 at the end of GetInputData switches the camera
	/// back to the view set in GameState.
	/// </summary>
	const int LOOK_PLAY_VIEW = 24;

	/// <summary>
	/// The player's own controller (#0). This device has none, so nothing is read here; a touch or
	/// click that a button took (m_bClicking_0) is let go once no finger or button is down.
	/// </summary>
	bool GetInputData_0()
	{
		if (m_bClicking_0 && !Input.GetMouseButton(0) && Input.touchCount == 0)
		{
			m_bClicking_0 = false;
		}
		// Always false, so this controller never yields a command.
		return false;
	}

	/// <summary>
	/// Turns a mouse movement, given as on a camera looking toward -y, to the way the camera looks
	/// now, so that the cursor follows the mouse on the screen.
	/// </summary>
	Vector2 GetCursorMove(Vector2 v)
	{
		Vector2 vecLook = (Vector2)m_posCameraTo - (Vector2)m_posCamera;
		// A zero look vector has no direction, so the movement passes through unrotated.
		if (vecLook == Vector2.zero)
		{
			return v;
		}
		float angle = GetAngle(vecLook) + Mathf.PI / 2;
		// Plain 2D rotation of v by the look angle plus a quarter turn.
		return new Vector2(v.x * Mathf.Cos(angle) - v.y * Mathf.Sin(angle), v.x * Mathf.Sin(angle) + v.y * Mathf.Cos(angle));
	}

	/// <summary>
	/// Always returns true. Fields of input such as nState are overwritten only when a gesture is
	/// decided, so a caller's STAND or RUN survives, and at the end those states just get the
	/// cursor as their target.
	/// </summary>
	bool GetInputData(ref INPUTDATA input)
	{
		bool bClick;
		bool bFlick1;
		bool bFlick2;
		bool bFlick3;
		bool bFlickHold;
		bool bEdgeing;

		bool bJump;
		bool bRunDown;
		bool bRunUp;

		bool bKick;
		bool bShot;
		float fv;

		float f;
		float f2;
		float f3;
		float f4;

		float speedb;
		float a;
		float a2;
		float a3;
		float speedFlick;

		Vector2 v;
		Vector2 v3;

		Vector3	v3t;
		Plane	plane;

		Ray	ray;

		int i;
		int j;
		int k;

		int nTouch;
		int timeSum;
		int sz;
		int nMoveAngle;
		int nMoveSpeed;
		int nPlayer;
		int nReceive;

		// id picks the team in m_team_ and the row in m_player_.
		int id = m_nInputTeam;

		bClick = false;
		bFlick1 = false;
		bFlick2 = false;
		bFlick3 = false;
		bFlickHold = false;
		bEdgeing = false;

		bJump	= false;
		bRunDown	= false;
		bRunUp	= false;

		fv = 0.0f;

		v.x = 0.0f;
		v.y = 0.0f;

		input.nOperation		= GameState.nOperation;

		if (GameState.nOperation == OP_WINDOWS)
		{
			// Mouse deltas are negated and doubled, then turned into ground coordinates so the
			// ground cursor tracks the screen motion.
			v.x = -Input.GetAxis("Mouse X") * 2.0f;
			v.y = -Input.GetAxis("Mouse Y") * 2.0f;

			v = GetCursorMove(v);

			m_posCursor	+= v;
			// m_posMove is cursor distance per time unit; a zero step is zeroed instead of
			// divided.
			if (m_timeDelta != 0)
			{
				m_posMove.x = v.x / m_timeDelta;
				m_posMove.y = v.y / m_timeDelta;
			}
			else
			{
				m_posMove.x = 0.0f;
				m_posMove.y = 0.0f;
			}

			// Else-if chain: only one button event is handled per frame, with middle before right
			// and right before left.
			if (Input.GetMouseButtonDown(2))
			{
				bJump = true;
			}
			else if (Input.GetMouseButtonDown(1))
			{
				bRunDown = true;
			}
			else if (Input.GetMouseButtonUp(1))
			{
				bRunUp = true;
			}
			else if (Input.GetMouseButtonDown(0))
			{
				// A press counts only once more than 50 time units have passed since the last
				// release, the same delay the release handling below waits for.
				if (m_timeUpBegin + 50 < m_time)
				{
					bClick = true;

					if (m_nClicking == 0)
					{
						m_nClicking = 1;
					}

					m_nClickPlayer = GetNearPlayer(ref m_team_[id], ref m_player_, m_posCursor, 9999);
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				m_timeUpBegin = m_time;
			}
			else if (m_nClicking == 1)
			{
				if (m_nLastBallTouch != 0 &&
					m_posMove.x == 0.0f &&
					m_posMove.y == 0.0f &&
					m_time - m_timeClick > 125)
				{
					if (m_time - m_timeClick > 400 ||
						GetLength(m_posClick, m_posCursor) > 2.5f)
					{
						m_nClicking = 2;
						bFlickHold = true;
					}
				}
			}

			if (!Input.GetMouseButton(0))
			{
				// A release is acted on only once more than 50 units have passed since button up;
				// m_timeUpBegin 0 means nothing is pending.
				if (m_timeUpBegin != 0 &&
					m_timeUpBegin + 50 < m_time)
				{
					m_timeUpBegin = 0;

					sz = 0;
					v3 = new Vector2();
					timeSum = 0;
					// Finds the newest pressed slot and overwrites the sz unpressed slots before
					// it with evenly spaced pressed points, so GetFlickSpeed, which stops at the
					// first unpressed slot, still sees the release motion. Example: slots 0 and 1
					// unpressed, slot 2 pressed gives sz 2 and v3 = (cursor − Sv[2]) / 3, so slots
					// 0 and 1 become cursor − v3 and cursor − 2·v3. With no pressed slot at all,
					// all 16 slots become the cursor with a time step of 0.
					for (k = 0; k < 16; k++)
					{
						if (m_posCursorSv2_[k].x == 1.0f)
						{
							v3 = (m_posCursor - m_posCursorSv_[k]) / (sz + 1);
							// The time from slot k to now: the steps of the newer slots and this
							// frame's.
							timeSum = m_timeDelta;
							for (j = 0; j < sz; j++)
							{
								timeSum += (int)m_posCursorSv2_[j].y;
							}
							timeSum /= sz + 1;
							break;
						}

						sz++;
					}

					for (j = 0; j < sz; j++)
					{
						m_posCursorSv_[j] = m_posCursor - v3 * (j + 1);
						m_posCursorSv2_[j] = new Vector2(1.0f, timeSum);
					}

					m_posMove.x = 0.0f;
					m_posMove.y = 0.0f;

					f = GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor);
					f2 = GetLength(m_posClick, m_posCursor);
					// A long, quick drag (more than 3.5 from the click, pressed 125–1000 units)
					// with the ball untouched is flick2.
					if (f2 > 3.5f &&
						m_time - m_timeClick > 125 &&
						m_nLastBallTouch == 0 &&
						m_time - m_timeClick < 1000)
					{
						bFlick2 = true;
					}
					else if (m_nClicking != 2 ||
							 m_time - m_timeClick < 400)
					{
						bFlick1 = true;
					}

					m_nClicking = 0;
				}
			}

			if (bClick)
			{
				ChangeCamera(m_nLook, GameState.nLookAngle, 600);
			}
		}
		else if (GameState.nOperation == OP_ANDROID)
		{
			// Auto-tap arms once 400 units pass after m_timeTapAuto was stamped by a flick1 below,
			// provided no finger is down and team 0's nNext is 0.
			if (m_timeTapAuto != 0 &&
				Input.touchCount == 0 &&
				m_timeTapAuto + 400 < m_time &&
				m_team_[0].nNext == 0)
			{
				m_bTapAuto	= true;
				m_timeTapAuto = 0;
			}

			if (m_bTapAuto &&
				Input.touchCount == 0)
			{
				// An armed auto-tap with no finger down is dropped unless the ball is still
				// untouched in free kick, kickoff or slide mode.
				if (m_nLastBallTouch != 0 ||
					(m_nMode != GAME.MODE_PLAY_FREEKICK &&
					 m_nMode != GAME.MODE_NOPLAY_KICKOFF &&
					 m_nMode != GAME.MODE_NOPLAY_SLIDE))
				{
					m_bTapAuto	= false;
					m_timeTapAuto = 0;
				}
			}

			// Two fingers within 125 units of the press, more than 2.5 apart on the ground, make a
			// jump.
			if (Input.touchCount == 2 &&
				m_time - m_timeClick < 125 &&
				!m_bJumping)
			{
				Vector3 v0;
				Vector3 v1;
				// Ground plane y = 0, with its normal pointing up.
				plane = new Plane(new Vector3(0.0f, 1.0f, 0.0f), 0.0f);
	    		Ray	ray0 = Camera.main.ScreenPointToRay(Input.touches[0].position);
	    		Ray ray1 = Camera.main.ScreenPointToRay(Input.touches[1].position);

				// Only rays pointing downward meet the ground, so touches aimed at or above the
				// horizon are ignored.
				if (ray0.direction.y < 0.0f)
				{
					if (ray1.direction.y < 0.0f)
					{
						v0 = IntersectRayPlane2(ray0, plane);
						v1 = IntersectRayPlane2(ray1, plane);

						if (GetLength(new Vector2(v0.x, v0.z), new Vector2(v1.x, v1.z)) > 2.5f)
						{
							bJump = true;
						}
					}
				}
			}

			if (bJump)
			{
				m_bJumping = true;
				// The cursor is put back to this point when the fingers lift.
				m_posJumpClick = m_posCursor;

				m_nClicking = 0;
			}
			else if ((Input.touchCount > 0 ||
					  m_bTapAuto) &&
					 !m_bJumping)
			{
				nTouch = 0;

				if (Input.touchCount > 0)
				{
					// The screen point is projected onto the ground; world x and z become cursor x
					// and y.
					ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					if (ray.direction.y < 0.0f)
					{
						plane = new Plane(new Vector3(0.0f, 1.0f, 0.0f), 0.0f);
						v3t = IntersectRayPlane2(ray, plane);

						m_posCursor = new Vector2(v3t.x, v3t.z);
					}
				}

				if (Input.touchCount > 0 &&
				    Input.GetTouch(nTouch).phase == TouchPhase.Began)
				{
					if (m_timeUpBegin + 50 < m_time)
					{
						bClick = true;

						m_nClicking = 1;
						m_bEdgeing = false;

						m_nClickPlayer	= GetNearPlayer(ref m_team_[id], ref m_player_, m_posCursor, 9999);
						// m_nClickPlayer2 is the player that a hold's DIVE uses on this platform.
						m_nClickPlayer2	= m_nClickPlayer;

						m_bTapAuto = false;
						m_timeTapAuto = 0;
					}
				}
				else if (Input.touchCount > 0 &&
					    (Input.GetTouch(nTouch).phase == TouchPhase.Ended ||
					     Input.GetTouch(nTouch).phase == TouchPhase.Canceled))
				{
					m_timeUpBegin = m_time;
					m_bEdgeing = IsEdge(Input.mousePosition);
				}
				else if (m_nClicking == 1)
				{
					// m_timeClick equal to m_timeClickRaw means the gesture has not been re-armed.
					// Once the finger moves more than 2.5 away, the first drag direction is stored
					// once, with -9999 meaning unset.
					if (m_timeClick == m_timeClickRaw &&
						m_angleInput == -9999 &&
						GetLength(m_posClick, m_posCursor) > 2.5f)
					{
						m_angleInput = GetAngle(m_posClick, m_posCursor);
					}

					// With the ball touched, moving faster than half run speed over the last 125
					// units after 250 units pressed turns into a hold.
					if (m_nLastBallTouch != 0)
					{
						if (m_ball.nKick != 2 &&
							m_time - m_timeClickRaw > 250 &&
							GetFlickSpeed(125) > g_base.speedRun * 0.5f)
						{
							m_nClicking = 2;
							bFlickHold = true;
						}
					}
					else if (m_timeClick == m_timeClickRaw &&
							 m_angleInput != -9999 &&
							 m_time - m_timeClickRaw > 250 &&
							 Mathf.Abs(GetCalcAngle(m_angleInput - GetFlickAngle(125))) > Mathf.PI * 0.5f)
					{
						m_nClicking = 2;
						bFlick1 = true;
					}
					else if (m_timeClick == m_timeClickRaw &&
							 m_ball.nKick == 0)
					{
						if (m_time - m_timeClickRaw > 250 &&
							GetFlickSpeed(125) < g_base.speedRun * 5.0123f / 3)
						{
							m_nClicking = 2;
							bFlick1 = true;
						}
						else if (m_time - m_timeClick > 500 &&
								 GetFlickSpeed(125) < g_base.speedRun * 5.0123f / 2)
						{
							m_nClicking = 2;
							bFlick1 = true;
						}
					}
					else if (m_time - m_timeClickRaw > 250 &&
							 GetFlickSpeed(125) < g_base.speedRun * 5.0123f)
					{
						m_nClicking = 2;
						bFlick1 = true;
					}
				}
				else if (m_nClicking == 2)
				{
					// Re-arming restarts m_timeClick, so m_timeClick differs from m_timeClickRaw
					// and a later fast release becomes flick3.
					if (m_nLastBallTouch == 0)
					{
						speedFlick = GetFlickSpeed(125);
						if ((m_time - m_timeClickRaw > 250 &&
							 speedFlick < g_base.speedRun * 5.0123f &&
							 m_time - m_timeClick > 501) ||
							speedFlick > g_base.speedRun * 5.0123f)
						{
							m_nClicking = 1;
							m_timeClick = m_time;
						}
					}
				}
				else if (m_nLastBallTouch == 0 &&
						 m_time - m_timeClick > 501)
				{
					m_nClicking = 1;
					m_timeClick = m_time;
				}

				if (bClick)
				{
					ChangeCamera(m_nLook, GameState.nLookAngle, 600);
				}
			}
			else if (Input.touchCount == 0)
			{
				if (m_bJumping)
				{
					// Ending a jump restores the cursor saved when it began.
					m_posCursor = m_posJumpClick;
					m_bJumping = false;
				}
				else if (m_timeUpBegin != 0 &&
						 m_timeUpBegin + 50 < m_time &&
						 !m_bJumping)
				{
					m_timeUpBegin = 0;

					// Edge flag recorded when the finger lifted.
					bEdgeing = m_bEdgeing;
					if (m_bRuning)
					{
						bRunUp = true;
					}

					f = GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor);
					f2 = GetLength(m_posClick, m_posCursor);

					m_fTest = f2 / (m_time - m_timeClick) / g_base.speedRun;

					// Flick speed threshold, scaled by the warm-up area: small areas use 1.75× run
					// speed, medium 1.5×, wide but short 1.75×, large 2×.
					if (m_widthWarmup <= PitchDimensions.width * 0.575f)
					{
						speedb = g_base.speedRun * 1.75f;
					}
					else if (m_widthWarmup <= PitchDimensions.width * 0.8f)
					{
						speedb = g_base.speedRun * 1.5f;
					}
					else if (m_heightWarmup < PitchDimensions.height * 0.5f)
					{
						speedb = g_base.speedRun * 1.75f;
					}
					else
					{
						speedb = g_base.speedRun * 2.0f;
					}

					// Push distance grows with the square of the flick speed, then is clamped per
					// area tier; for a small area a raw 8 becomes 5 and a raw 1 becomes 1.5.
					f = Mathf.Pow(GetFlickSpeed(125), 2.0f) /
						(g_base.speedBallDownAir / 12.5f);

					if (m_widthWarmup <= PitchDimensions.width * 0.575f)
					{
						f = Max(1.5f, Min(5.0f, f));
					}
					else if (m_widthWarmup <= PitchDimensions.width * 0.8f)
					{
						f = Max(1.5f, Min(4.0f, f));
					}
					else if (m_heightWarmup < PitchDimensions.height * 0.5f)
					{
						f = Max(2.0f, Min(5.0f, f));
					}
					else
					{
						f = Max(2.5f, Min(6.0f, f));
					}

					// A fast flick must travel more than 3 from the raw press, last over 125 units
					// and beat speedb over 125 units and 1.75·speedb over 150.
					if (GetLength(m_posClickRaw, m_posCursor) > 3.0f &&
						m_time - m_timeClickRaw > 125 &&
						GetFlickSpeed(125) > speedb &&
						GetFlickSpeed(150) > speedb * 1.75f)
					{
						if (!m_bRuning)
						{
							if (m_nClicking == 2 ||
								m_timeClick != m_timeClickRaw)
							{
								// Held or re-armed gestures give flick3; a single fresh drag gives
								// flick2.
								bFlick3 = true;
							}
							else
							{
								bFlick2 = true;
							}

							// The target is pushed ahead along the flick direction by the clamped
							// distance.
							m_posCursor = m_posCursor + GetUnitVector(GetFlickAngle(125)) * f;

							m_bTapAuto = false;
							m_timeTapAuto = 0;
						}
					}
					else if (!m_bRuning)
					{
						if (GetLength(m_posClick, m_posCursor) > 2.5f)
						{
							m_bTapAuto	= true;
							m_timeTapAuto = 0;
						}

						bFlick1 = true;
					}

					m_nClicking = 0;
					m_bRuning = false;
				}
			}
		}

		// Keeps cursor coordinates, and so nX and nY after truncation, in −128..127.
		m_posCursor.x = Max(-128.0f, Min(127.0f, m_posCursor.x));
		m_posCursor.y = Max(-128.0f, Min(127.0f, m_posCursor.y));

		// Only the first true flag in this chain produces a command.
		if (bJump)
		{
			input.nState = STATE.JUMP;
			input.nX = (int)m_posCursor.x;
			input.nY = (int)m_posCursor.y;
		}
		else if (bRunDown)
		{
			m_bRuning = true;
			m_posRunClick = m_posCursor;
		}
		else if (bRunUp)
		{
			nPlayer = GetNearPlayer(ref m_team_[id], ref m_player_, m_posRunClick, 9999);
			// A short run drag (under 4) dives only on Windows; on Android it sends nothing.
			if (GetLength(m_posRunClick, m_posCursor) < 4.0f)
			{
				if (GameState.nOperation == OP_WINDOWS)
				{
					input.nState = STATE.DIVE;
					input.nX = (int)m_posCursor.x;
					input.nY = (int)m_posCursor.y;
					input.nPlayer = nPlayer;
				}
			}
			else if (GameState.nRunToSpace != 0 &&
					 nPlayer != m_nPlayerGk_[id])
			{
				input.nState = STATE.RUNLONGPASS;
				// Direction sector: angle plus π/8 in steps of π/8, offset by 8; angle 0 gives 9.
				f = GetAngle(m_posRunClick, m_posCursor) + Mathf.PI / 8;
				input.nIAngle = (int)(f / (Mathf.PI / 8)) + 8;
				input.nX = (int)(m_posCursor.x);
				input.nY = (int)(m_posCursor.y);
				// Radians to a 256-step circle: π/2 gives 64.
				input.nDribbleAngle = (int)(GetAngle(m_posRunClick, m_posCursor) * 180 / Mathf.PI * (256 / 360.0f));
				input.nVAngle =	0;
				input.nSpeed = 15;
				input.nPlayer = nPlayer;
			}
		}
		else if (bClick)
		{
			// Each new press resets the history to unpressed slots with a step of 16, so flick
			// measures start from this press.
			for (i = 0; i < 16; i++)
			{
				m_posCursorSv2_[i] = new Vector2(0.0f, 16.0f);
			}
			m_posCursorOut = new Vector2();

			// The previous click is kept for the double-tap test in flick1.
			m_timeClickSv2 = m_timeClick;
			m_posClickSv2 = m_posClick;

			m_timeClick = m_time;
			m_posClick = m_posCursor;

			m_posClickRaw = m_posCursor;
			m_timeClickRaw = m_time;

			m_angleInput = -9999;

			// Flick anchor: the ball while it is slower than run speed, else the selected player.
			if (m_ball.speed < g_base.speedRun)
			{
				m_posPlayerClick = m_ball.pos;
			}
			else
			{
				m_posPlayerClick = m_player_[id, m_team_[id].nSel].pos;
			}

			if (m_nLastBallTouch == id)
			{
				m_posPlayerClick2 = m_player_[id, m_team_[id].nSel].pos;
			}
			else
			{
				nPlayer = GetNearPlayer(ref m_team_[id], ref m_player_, m_posClick, 9999);
				m_posPlayerClick2 = m_player_[id, nPlayer].pos;
			}

			tapped = false;

			input.nState = STATE.KICK1;
		}
		else if (bFlick2 || bFlick3)
		{
			if (bFlick3)
			{
				m_posPlayerClick = m_player_[id, m_team_[id].nSel].pos;
				// flick3 puts the click one fifth of the way from the selected player toward the
				// cursor: player (0,0) and cursor (10,0) give (2,0).
				m_posClick = ((Vector2)m_player_[id, m_team_[id].nSel].pos * 4 + m_posCursor) / 5;

				m_timeClickRaw = m_timeClick;
				tapped = false;
			}

			f2 = Mathf.Abs(GetCalcAngle(GetAngle(m_posPlayerClick, m_posClick) - GetAngle(m_posPlayerClick, m_posCursor)));
			f3 = GetLength(out v3, m_posPlayerClick, m_posClick, m_posCursor, REALLINE.YES);
			f = GetLength(m_posClick, v3);
			f4 = GetLength(v3, m_posCursor);

			// RUNKICK needs a fresh flick2 with our own ball touch, the cursor within 7.5 of v3
			// and nearer to it than the click, v3 more than 2 from the click, and a turn of over
			// 90° seen from the anchor.
			if (m_nLastBallTouch == id &&
				!bFlick3 &&
				f > 2.0f &&
				f4 < 7.5f &&
				f3 < 3.0f &&
				f2 > Mathf.PI * 0.5f &&
				f > f4)
			{
				input.nState = STATE.RUNKICK;
				f2 = GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor) + Mathf.PI / 8;
				input.nIAngle = (int)(f2 / (Mathf.PI / 8)) + 8;
				input.nX = (int)(m_posCursor.x);
				input.nY = (int)(m_posCursor.y);
				input.nDribbleAngle = (int)(GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor) * 180 / Mathf.PI * (256 / 360.0f));
				input.nVAngle =	0;
				// Power from drag length: 10 / 2.51 ≈ 3.98 truncates to 3, capped at 15.
				input.nSpeed = (int)Min(15, f / 2.51f);
			}
			else if (m_nLastBallTouch == id)
			{
				bKick = false;

				nPlayer = GetNearPlayer(ref m_team_[0], ref m_player_, m_posClick, 9999);
				nReceive = GetNearPlayer(ref m_team_[0], ref m_player_, m_posClick, 2.5f);

				f  = GetLength(m_posClick, m_posCursor);
				f2 = GetLength(m_posClick, (Vector2)m_player_[0, m_team_[0].nSel].pos);
				f3 = GetLength((Vector2)m_player_[0, m_team_[0].nSel].pos, m_posClick, m_posCursor);
				f4 = GetLength((Vector2)m_player_[0, nPlayer].pos, m_posClick, m_posCursor);

				a  = GetAngle(m_posClick, m_posCursor);
				a2 = GetAngle(m_player_[0, m_team_[0].nSel].pos, m_posCursor);
				a3 = GetAngle(m_player_[0, m_team_[0].nSel].pos, m_posClick);

				// Decides between kicking with the selected player and a run-to-space pass to the
				// player nearest the click.
				if (nPlayer == m_team_[0].nSel)
				{
					bKick = true;
				}
				else
				{
					// A receiver within 2.5 of the click, with run-to-space on, is weighed by
					// angle and by line distances f3 and f4.
					if (nReceive != -1 &&
						GameState.nRunToSpace != 0 &&
						!bFlick3 &&
						(m_nMode != GAME.MODE_NOPLAY_SLIDE ||
						 !(GetLength(m_ball.pos, m_player_[0, nReceive].pos) < 5.0f)))
					{
						fv = GetLength((Vector2)m_player_[0, nReceive].pos, m_posClick);
						if (Mathf.Abs(GetCalcAngle(a2 - a3)) > Mathf.PI * 0.5f &&
							f3 < 4.0f)
						{
							bKick = true;
						}
						else
						{
							if (fv < 1.0f)
							{
								bKick = false;
							}
							else if (f3 < 3.0f)
							{
								bKick = true;
							}
							else if (f4 < f3)
							{
								bKick = false;
							}
							else
							{
								bKick = true;
							}
						}
					}
					else if (f2 < 6.0f)
					{
						bKick = true;
					}
					else if (Mathf.Abs(GetCalcAngle(a - a2)) < Mathf.PI * 0.25f)
					{
						bKick = true;
					}
					else if (f3 < f4)
					{
						bKick = true;
					}
				}

				if (bKick)
				{
					m_bKicking = true;

					// bKick is reused to mark a flick that ends on the far side of the anchor,
					// more than 90° round and nearer the anchor than the click; GetVAngle gets it.
					bKick = false;
					f2 = Mathf.Abs(GetCalcAngle(GetAngle(m_posPlayerClick, m_posClick) - GetAngle(m_posPlayerClick, m_posCursor)));

					if (Mathf.PI * 0.5f < f2 &&
						GetLength(m_posPlayerClick, m_posCursor) + 1 < GetLength(m_posClick, m_posCursor))
					{
						bKick = true;
					}

					bShot = false;

					// In slide mode the kick becomes a THROW with an open target, nPlayer -1.
					if (m_nMode == GAME.MODE_NOPLAY_SLIDE)
					{
						input.nState = STATE.THROW;
						input.nX = (int)(m_posCursor.x);
						input.nY = (int)(m_posCursor.y);
						input.nDrive = 0;
						input.nDribbleAngle = (int)(GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor) * 180 / Mathf.PI * (256 / 360.0f));
						input.nVAngle =	0;
						input.nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor) / 2.51f)));
						input.nPlayer = -1;
						m_team_[id].nCatchAuto = -1;
						m_team_[id].bDribbleAuto = true;
					}
					else
					{
						input.nState = STATE.KICK2;
						input.nX = (int)(m_posCursor.x);
						input.nY = (int)(m_posCursor.y);

						f = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[id, m_team_[id].nSel].pos, m_ball.pos) - GetAngle(m_ball.pos, m_posCursor)));

						input.nVAngle = GetVAngle(GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor), bKick, bShot, f);
						// Below a rondo score of 120, that flick's vertical angle is cut to a
						// third.
						if (GameState.nRondoScore < 120 && bKick)
						{
							input.nVAngle /= 3;
						}
						// Power is the distance over 4, capped at 12: a distance of 30 gives 7.
						input.nSpeed = Min(12, (int)(GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor) / 4));
						GetMoveParam(out nMoveAngle, out nMoveSpeed, false);
						input.nCurve	= nMoveAngle;
						input.nDrive	= 0;

						f = GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor) + Mathf.PI / 8;
						input.nIAngle = (int)(f / (Mathf.PI / 8)) + 8;

						// A longer camera change than the 600 used on a press.
						ChangeCamera(m_nLook, GameState.nLookAngle, 1500);
					}
				}
				else if (GameState.nRunToSpace != 0 &&
						 nPlayer != m_nPlayerGk_[id])
				{
					input.nState = STATE.RUNLONGPASS;
					f = GetAngle(m_posClick, m_posCursor) + Mathf.PI / 8;
					input.nIAngle = (int)(f / (Mathf.PI / 8)) + 8;
					input.nX = (int)(m_posCursor.x);
					input.nY = (int)(m_posCursor.y);
					input.nDribbleAngle = (int)(GetAngle(m_posClick, m_posCursor) * 180 / Mathf.PI * (256 / 360.0f));
					input.nVAngle =	0;
					input.nSpeed = 15;
					input.nPlayer = nPlayer;
				}
			}
			else
			{
				// Without our own ball touch: flick3 passes from the selected player, other flicks
				// to the player nearest the click.
				if (bFlick3)
				{
					nPlayer = m_team_[id].nSel;
				}
				else
				{
					nPlayer = GetNearPlayer(ref m_team_[0], ref m_player_, m_posClick, 9999);
				}

				bKick = true;
				// When m_ball.nKick is 2, the throw is dropped if the cursor lies more than 90°
				// away from v3 as seen from the keeper.
				if (m_ball.nKick == 2)
				{
					f = GetLength(out v3, (Vector2)m_player_[id, m_nPlayerGk_[id]].pos, (Vector2)m_ball.pos, GetBallStopPos(ref m_ball), REALLINE.NO);
					a  = GetAngle(m_player_[id, m_nPlayerGk_[id]].pos, v3);
					a2 = GetAngle(m_player_[id, m_nPlayerGk_[id]].pos, m_posCursor);

					if (Mathf.Abs(GetCalcAngle(a - a2)) > Mathf.PI * 0.5f)
					{
						bKick = false;
					}
				}

				if (bKick)
				{
					input.nState = STATE.THROW;
					input.nX = (int)(m_posCursor.x);
					input.nY = (int)(m_posCursor.y);
					input.nDrive =	0;
					input.nDribbleAngle = (int)(GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor) * 180 / Mathf.PI * (256 / 360.0f));
					input.nVAngle =	0;
					// Power is distance / 2.51 clamped to 1..15: 2 gives 1 and 50 gives 15.
					input.nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor) / 2.51f)));
					input.nPlayer = (m_ball.nKick == 2 ? m_nPlayerGk_[id] : nPlayer);
					m_team_[id].nCatchAuto = -1;
					m_team_[id].bDribbleAuto = true;

					// A soft pass aimed within π/8 of a moving ball's direction gets at least
					// power 3.
					if (input.nSpeed < 3 &&
						m_ball.speed > g_base.speedRun / 4)
					{
						a3 = GetCalcAngle(GetAngle(m_ball.vec) - GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor));
						if (Mathf.Abs(a3) < Mathf.PI / 8)
						{
							input.nSpeed = 3;
						}
					}
				}
			}

			// After a run-to-space pass the cursor goes back to the last m_posUp; any other
			// command stores the cursor there.
			if (input.nState == STATE.RUNLONGPASS)
			{
				m_posCursor = m_posUp;
			}
			else
			{
				m_posUp = m_posCursor;
			}
		}
		else if (bFlick1)
		{
			m_posUp = m_posCursor;

			// A tap acts when we touched the ball last or within 400 units of the press.
			if (m_nLastBallTouch == id ||
				m_time - m_timeClick < 400)
			{
				bKick = true;
				if (m_ball.nKick == 2)
				{
					f = GetLength(out v3, (Vector2)m_player_[id, m_nPlayerGk_[id]].pos, (Vector2)m_ball.pos, GetBallStopPos(ref m_ball), REALLINE.NO);
					a  = GetAngle(m_player_[id, m_nPlayerGk_[id]].pos, v3);
					a2 = GetAngle(m_player_[id, m_nPlayerGk_[id]].pos, m_posCursor);

					if (Mathf.Abs(GetCalcAngle(a - a2)) > Mathf.PI * 0.5f)
					{
						bKick = false;
					}
				}

				// An auto-tap landing within 2.5 of the selected player is cancelled, and the
				// gesture is reset.
				if (m_bTapAuto &&
					GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor) < 2.5f)
				{
					bKick = false;
					m_bTapAuto = false;
					m_timeTapAuto = 0;
					m_nClicking = 0;
				}

				if (bKick)
				{
					tapped = true;

					input.nState = STATE.THROW;
					input.nX = (int)(m_posCursor.x);
					input.nY = (int)(m_posCursor.y);
					input.nDrive =	0;
					input.nDribbleAngle = (int)(GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor) * 180 / Mathf.PI * (256 / 360.0f));
					input.nVAngle =	0;
					input.nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)m_player_[id, m_team_[id].nSel].pos, m_posCursor) / 2.51f)));
					input.nPlayer = -1;
					m_team_[id].nCatchAuto = -1;
					// A tap that came from a hold turns dribble-auto off.
					m_team_[id].bDribbleAuto = (m_nClicking == 2 ? false : true);

					if (input.nSpeed < 3 &&
						m_ball.speed > g_base.speedRun / 4)
					{
						a3 = GetCalcAngle(GetAngle(m_ball.vec) - GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor));
						if (Mathf.Abs(a3) < Mathf.PI / 8)
						{
							input.nSpeed = 3;
						}
					}

					// Two taps within 400 units and 4 apart, with our ball, make a DOUBLEKICK and
					// arm the auto-tap.
					if (m_nLastBallTouch == id &&
						m_timeClick - m_timeClickSv2 < 400 &&
						GetLength(m_posClick, m_posClickSv2) < 4)
					{
						input.nState = STATE.DOUBLEKICK;

						if (m_nLastBallTouch == id &&
							Input.touchCount == 0)
						{
							m_bTapAuto = true;
							m_timeTapAuto = 0;
						}
					}

					if (m_nLastBallTouch == id && Input.touchCount == 0)
					{
						// Stamps the time that arms the auto-tap 400 units later, when no finger
						// is down.
						m_timeTapAuto = m_time;
					}
				}

				m_posLookCursor = m_posCursor;
				// A release at the screen edge pushes the look point 10 further along the
				// player-to-cursor direction.
				if (bEdgeing && m_nMode != GAME.MODE_NOPLAY_KICKOFF)
				{
					m_posLookCursor += GetUnitVector(GetAngle(m_player_[id, m_team_[id].nSel].pos, m_posCursor)) * 10;
				}
			}
		}
		else if (m_nClicking >= 1)
		{
			if (m_nLastBallTouch == id)
			{
				timeSum = 0;
				sz = 0;
				for (i = 0; i < 8; i++)
				{
					if (m_posCursorSv2_[i].x != 1.0f)
					{
						break;
					}

					timeSum += (int)m_posCursorSv2_[i].y;
					if (timeSum > 500)
					{
						break;
					}

					sz++;
				}
			}
			else if (bFlickHold)
			{
				// A hold without our ball touch dives toward the cursor with the player picked on
				// press.
				input.nState = STATE.DIVE;
				input.nX = (int)(m_posCursor.x);
				input.nY = (int)(m_posCursor.y);
				if (GameState.nOperation == OP_ANDROID)
				{
					input.nPlayer = m_nClickPlayer2;
				}
				else
				{
					input.nPlayer = m_nClickPlayer;
				}
			}
		}

		if (input.nState == STATE.STAND ||
			input.nState == STATE.RUN)
		{
			input.nX = (int)(m_posCursor.x);
			input.nY = (int)(m_posCursor.y);
		}

		if (bFlick1 || bFlick2)
		{
			if (m_nLook == LOOK_PLAY_VIEW)
			{
				if (GameState.nLookAngle == 1)
				{
					ChangeCamera(GameState.nLookL, GameState.nLookAngle, DURATION_CHANGECAMERA);
				}
				else
				{
					ChangeCamera(GameState.LookVertical, GameState.nLookAngle, DURATION_CHANGECAMERA);
				}
			}
		}

		// Shifts the history one slot older, dropping slot 15, then stores this frame in slot 0.
		for (k = 15; k >= 1; k--)
		{
			m_posCursorSv_[k] = m_posCursorSv_[k - 1];
			m_posScreenSv_[k] = m_posScreenSv_[k - 1];
			m_posCursorSv2_[k] = m_posCursorSv2_[k - 1];
		}

		m_posCursorSv_[0] = new Vector2(m_posCursor.x, m_posCursor.y);
		m_posScreenSv_[0] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		// The pressed flag marks slots taken while a gesture is active; flick measures read only
		// these.
		if (m_nClicking > 0)
		{
			m_posCursorSv2_[0] = new Vector2(1.0f, m_timeDelta);
		}
		else
		{
			m_posCursorSv2_[0] = new Vector2(0.0f, m_timeDelta);
		}

		GetMoveParam(out nMoveAngle, out nMoveSpeed, false);
		input.nMAngle	= nMoveAngle;
		input.nMSpeed	= nMoveSpeed;

		input.nOperation		= GameState.nOperation;

		return true;
	}

	/// <summary>
	/// Picks the fastest single history segment within roughly the last 192 time units. It returns
	/// its direction as a sector index and its speed as fSpeed·48, capped at 15. With bDrag,
	/// pressed samples are ignored.
	/// </summary>
	void GetMoveParam(out int nAngle, out int nSpeed, bool bDrag)
	{
		float fSpeed = 0.0f;
		float fSpeed2;
		float fAngle = 0.0f;
		int timeSum = 0;

		// Each j measures the segment from slot j+1 to slot j, so the angle is the direction of
		// travel. With no motion nAngle is 8 and nSpeed 0; fSpeed 0.2 gives 9.6, which becomes 9.
		for (int j = 0; j < 15; j++)
		{
			if (bDrag && m_posCursorSv2_[j].x == 1.0f)
			{
				continue;
			}

			timeSum += (int)m_posCursorSv2_[j].y;
			if (timeSum > 192)
			{
				break;
			}

			fSpeed2 = GetLength(m_posCursorSv_[j + 1], m_posCursorSv_[j]) / m_posCursorSv2_[j].y;
			if (fSpeed < fSpeed2)
			{
				fSpeed = fSpeed2;
				fAngle = GetAngle(m_posCursorSv_[j + 1], m_posCursorSv_[j]) + Mathf.PI / 8;
			}
		}

		nAngle = (int)(fAngle / (Mathf.PI / 8)) + 8;
		nSpeed = (int)(Min(15, fSpeed * 16 * 3));
	}

	/// <summary>
	/// Average speed over the newest unbroken run of pressed slots, stopping at the first segment
	/// that takes the sum past timeLast. With steps of 16 and timeLast 125 it sums 8 segments over
	/// 128 units; it returns 0 when slot 0 or 1 is unpressed.
	/// </summary>
	float GetFlickSpeed(int timeLast)
	{
		float fLength = 0.0f;
		float fSpeed = 0.0f;
		int timeSum = 0;

		for (int j = 0; j < 15; j++)
		{
			if (m_posCursorSv2_[j    ].x != 1.0f ||
				m_posCursorSv2_[j + 1].x != 1.0f)
			{
				break;
			}

			timeSum += (int)m_posCursorSv2_[j].y;
			fLength += GetLength(m_posCursorSv_[j + 1], m_posCursorSv_[j]);

			if (timeSum > timeLast)
			{
				break;
			}
		}

		if (timeSum != 0)
		{
			fSpeed = fLength / timeSum;
		}

		return fSpeed;
	}

	/// <summary>
	/// Angle from an older pressed position to the cursor, skipping unpressed slots. It walks back
	/// until the summed steps pass timeLast; with no pressed slot it measures from the cursor to
	/// itself.
	/// </summary>
	float GetFlickAngle(int timeLast)
	{
		Vector2 pos = m_posCursor;
		int timeSum = 0;

		for (int k = 0; k < 16; k++)
		{
			if (m_posCursorSv2_[k].x != 1.0f)
			{
				continue;
			}

			timeSum += (int)m_posCursorSv2_[k].y;
			pos = m_posCursorSv_[k];

			if (timeSum > timeLast)
			{
				break;
			}
		}

		return GetAngle(pos, m_posCursor);
	}

	/// <summary>
	/// True when the screen point lies within 60 units of any screen edge, after scaling pixels by
	/// GameState.DotsPerMeter.
	/// </summary>
	bool IsEdge(Vector2 pos)
	{
		if (pos.x / GameState.DotsPerMeter < 60.0f ||
			(Screen.width - pos.x) / GameState.DotsPerMeter < 60.0f ||
			pos.y / GameState.DotsPerMeter < 60.0f ||
			(Screen.height - pos.y) / GameState.DotsPerMeter < 60.0f)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True within 200 scaled units of the screen bottom, since screen y grows upward.
	/// </summary>
	bool IsUnder(Vector2 pos)
	{
		if (pos.y / GameState.DotsPerMeter < 200.0f)
		{
			return true;
		}

		return false;
	}
}
