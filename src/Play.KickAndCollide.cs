/*
 * Forecasts ball and player motion by stepping copies forward in CALC_TIME increments up to
 * CALC_RANGE, then writes the chosen meeting point, catch height, touch vector and timing back to
 * the live player. The two player look-ahead methods set m_bVirtual and advance the shared m_time
 * and m_ball while they run, then put back the saved values before returning. Callers therefore
 * see live state unchanged apart from the written outputs. The remaining methods pick receive
 * points, shot outcomes, loft steps and marker assignments, and resolve two-body push vectors.
 * They also place the shared collision particle and play sounds for ball and player impacts.
 */
using UnityEngine;
using g_ = GameState;
using g_ct = PitchDimensions;

public partial class Play : MonoBehaviour
{
	#region GetSlidingPos
	/// <summary>
	/// Simulates copies of input, team and player beside the live ball, looking for a step where
	/// the player can reach the ball. On success it writes posMoveTo, heightCatch and vecTouch into
	/// playerIn, sometimes sets timeSliding, and returns true.
	/// </summary>
	bool GetSlidingPos(ref INPUTDATA inputIn, ref TEAM teamIn, ref PLAYER playerIn, int n, int i)
	{
		int k;
		bool f, f2;
		Vector2 v1, v3;
		BALL ballSv = new BALL();

		int nTimeBase;
		INPUTDATA inputC = new INPUTDATA();
		TEAM teamC = new TEAM();
		PLAYER playerC = new PLAYER();

		// Returns before anything is saved or changed, so nothing has to be restored on this path.
		if (playerIn.bStateSub_[0])
		{
			return false;
		}

		Vector2 pos = new Vector2();
		int time = 0;
		// CalcPlayer and CalcBall work on shared fields, so the virtual flag, m_ball and m_time
		// are saved here and put back after the loop.
		bool bVirtualSv = m_bVirtual;
		m_bVirtual = true;
		float height = 0;
		float ang;

		Vector3 v;
		Vector3 vecCatch = new Vector3();

		ballSv.Clone(ref m_ball);
		nTimeBase = m_time;
		inputC.Clone(ref inputIn);
		teamC.Clone(ref teamIn);
		playerC.Clone(ref playerIn);

		f = false;
		f2 = false;
		// Each pass advances the player copy and both ball copies by CALC_TIME. The field test
		// reads m_ball, while the recorded point comes from teamC.ball.
		for (k = 0; k < CALC_RANGE; k += CALC_TIME)
		{
			v1 = teamC.ball.pos;
			v3 = playerC.pos;

			CalcPlayer(ref inputC, ref teamC, ref playerC, CALC_TIME);
			CalcBall(ref m_ball, CALC_TIME, false);
			CalcBall(ref teamC.ball, CALC_TIME, false);

			// When the ball leaves the field the search ends, and a point is recorded only if none
			// was recorded earlier (time is still 0).
			if (!IsFieldArea(m_ball.pos))
			{
				if (time == 0)
				{
					pos = teamC.ball.pos;
					height = teamC.ball.pos.z;
					time = m_time;

					// Rotates the ball's offset by -ang, with ang the move heading minus π/2, so
					// the offset is in the player's own frame. For heading 0, ang is -π/2 and
					// offset (1,0) becomes (0,1).
					ang = GetCalcAngle(GetAngle(playerC.move) - Mathf.PI / 2);
					v = teamC.ball.pos - playerC.pos;
					vecCatch.x = v.x * Mathf.Cos(-ang) - v.y * Mathf.Sin(-ang);
					vecCatch.y = v.x * Mathf.Sin(-ang) + v.y * Mathf.Cos(-ang);
					vecCatch.z = v.z;

					f = true;
				}
				break;
			}
			else if (k > 1000 && m_ball.speed != 0 && m_ball.nKick == 0 && inputIn.nVAngle <= 2 && GetLength((Vector2)playerC.pos, (Vector2)m_ball.pos) < 1.0f && Mathf.Abs(GetCalcAngle(GetAngle(playerC.move) - GetAngle(m_ball.vec))) < 0.7853982f && GetLength(playerC.move) > m_ball.speed)
			{
				if (time == 0)
				{
					pos = teamC.ball.pos;
					height = teamC.ball.pos.z;
					time = m_time;

					ang = GetCalcAngle(GetAngle(playerC.move) - Mathf.PI / 2);
					v = teamC.ball.pos - playerC.pos;
					vecCatch.x = v.x * Mathf.Cos(-ang) - v.y * Mathf.Sin(-ang);
					vecCatch.y = v.x * Mathf.Sin(-ang) + v.y * Mathf.Cos(-ang);
					vecCatch.z = v.z;

					f = true;
				}
				break;
			}
			else if (!f2 && GetLength(v1, v3) >= GetLength((Vector2)teamC.ball.pos, (Vector2)playerC.pos))
			{
				f2 = true;
			}
			else if (f2 && GetLength(v1, v3) < GetLength((Vector2)teamC.ball.pos, (Vector2)playerC.pos) && teamC.ball.speed > g_base.speedRun / 4)
			{
				f2 = false;
				// Accepts the pass if the ball is within 3.5 of a point 1.5 ahead of the player.
				// For nPosition 3 inside team n's penalty area with nKick not 1, the reach is 7.5
				// when nKick > 0 and 5.5 otherwise. This branch does not break, so a later
				// accepted pass overwrites the point until the loop stops.
				if (GetLength((Vector2)teamC.ball.pos, (Vector2)playerC.pos + GetUnitVector(GetAngle(playerC.move)) * 1.5f) < 3.5f
					|| (playerC.nPosition == 3 && IsPenaltyArea(n, (Vector2)teamC.ball.pos, 0) && m_ball.nKick != 1 && GetLength((Vector2)teamC.ball.pos, (Vector2)playerC.pos + GetUnitVector(GetAngle(playerC.move)) * 1.5f) < (m_ball.nKick > 0 ? 7.5f : 5.5f)))
				{
					pos = teamC.ball.pos;
					height = teamC.ball.pos.z;
					time = m_time;

					ang = GetCalcAngle(GetAngle(playerC.move) - Mathf.PI / 2);
					v = teamC.ball.pos - playerC.pos;
					vecCatch.x = v.x * Mathf.Cos(-ang) - v.y * Mathf.Sin(-ang);
					vecCatch.y = v.x * Mathf.Sin(-ang) + v.y * Mathf.Cos(-ang);
					vecCatch.z = v.z;

					f = true;
				}
			}

			// When the player copy enters a goal, fall or catch motion, the current ball position
			// is taken and the search ends. time is reset to 0 unless the checks below set it
			// again.
			if (playerC.nState == (int)MOTION.GOAL2
				|| playerC.nState == (int)MOTION.GOAL3
				|| playerC.nState == (int)MOTION.FALL1
				|| playerC.nState == (int)MOTION.GK_CATCH)
			{
				pos = teamC.ball.pos;
				height = teamC.ball.pos.z;
				time = 0;

				ang = GetCalcAngle(GetAngle(playerC.move) - Mathf.PI / 2);
				v = teamC.ball.pos - playerC.pos;
				vecCatch.x = v.x * Mathf.Cos(-ang) - v.y * Mathf.Sin(-ang);
				vecCatch.y = v.x * Mathf.Sin(-ang) + v.y * Mathf.Cos(-ang);
				vecCatch.z = v.z;

				//転倒、転倒時のボールキャッチ・ブロック時の考慮
				if ((n != m_nLastBallTouch && playerIn.nState == (int)MOTION.FALL3)
					|| ((n != m_nLastBallTouch || playerC.nPosition == 3) && (playerIn.nState == (int)MOTION.GK_CATCH1
					|| playerIn.nState == (int)MOTION.GK_CATCH2
					|| playerIn.nState == (int)MOTION.GK_CATCH3
					|| playerIn.nState == (int)MOTION.GK_CATCH5
					|| playerIn.nState == (int)MOTION.JUMP
					)))
				{
					// For nPosition 3, the time is kept when the ball is above half the player's
					// height. It is also kept when the point is over 2 away or the player moves
					// faster than half speedRun, and the point-to-player direction differs from
					// the ball's by more than π/4.
					if (playerC.nPosition == 3)
					{
						if (playerC.param.height / 2 < height)
						{
							time = m_time;
						}
						if (GetLength(pos, (Vector2)playerIn.pos) > 2
						 || GetLength(playerC.move) > g_base.speedRun * 0.5f)
						{
							if (Mathf.Abs(GetCalcAngle(GetAngle(pos, (Vector2)playerIn.pos) - GetAngle(teamC.ball.vec))) > 0.7853982f)
							{
								time = m_time;
							}
						}
					}
					else if (Mathf.Abs(GetCalcAngle(GetAngle((Vector2)playerIn.pos, pos) - GetAngle(teamC.ballNext_[0].vec))) < Mathf.PI / 2)
					{
						time = m_time;
					}
				}

				f = true;
				break;

			}
			else if (playerC.nState == (int)MOTION.HEADER_CORNER
				|| playerC.nState == (int)MOTION.HEADER
				|| playerC.nState == (int)MOTION.HEADER_JUMP
				|| playerC.nState == (int)MOTION.HEADER_END)
			{
				break;
			}
			else
			{
				// Simulated time advances only here. Once a point is recorded, the search keeps
				// running for up to 1000 more so a later pass can replace it.
				m_time += CALC_TIME;
				if (time != 0 && m_time - time > 1000)
				{
					break;
				}
			}
		}

		if (f)
		{
			playerIn.posMoveTo = pos;
			playerIn.heightCatch = height;
			// timeSliding is written only in mode 0 and only when the ball's next heading is
			// within π/2 of the player-to-point direction. Otherwise the earlier value stays.
			if (Mathf.Abs(GetCalcAngle(GetAngle((Vector2)playerIn.pos, pos) - GetAngle(teamC.ballNext_[0].vec))) < Mathf.PI / 2 && m_nMode == 0)
			{
				playerIn.timeSliding = time;
			}
			playerIn.vecTouch = vecCatch;
		}

		// Restores the live ball, clock and virtual flag changed by the simulation.
		m_ball.Clone(ref ballSv);
		m_time = nTimeBase;
		m_bVirtual = bVirtualSv;

		return f;
	}
	#endregion

	#region GetKickPosAndIndex
	/// <summary>
	/// Simulates until the player copy reaches a catch, goal, fall or acrobat motion, which counts
	/// as success. It then writes timeAnimKick and either the touch point or teamIn.angleJump.
	/// nWait holds back the copied input for that long before it applies.
	/// </summary>
	bool GetKickPosAndIndex(ref INPUTDATA inputIn, ref TEAM teamIn, ref PLAYER playerIn, int n, int i, int nWait = 0)
	{
		if (playerIn.bStateSub_[(int)PLAYER.SUB.RESPAWN])
		{
			return false;
		}

		int k;
		bool f;

		INPUTDATA inputC = new INPUTDATA();
		TEAM teamC = new TEAM();
		PLAYER playerC = new PLAYER();
		BALL ballSv = new BALL();
		ballSv.Clone(ref m_ball);

		int nTimeBase = m_time;
		inputC.Clone(ref inputIn);
		teamC.Clone(ref teamIn);
		// The team's ball copy is taken from the live ball, so both simulated balls start
		// together.
		teamC.ball.Clone(ref m_ball);
		playerC.Clone(ref playerIn);

		f = false;

		bool bVirtualSv;
		float ang;
		Vector3 v;
		float l = 0.001f;
		// lMax keeps the peak move length, and l adds move length times CALC_TIME each step; both
		// are passed to SetAnimMotion.
		float lMax = GetLength(playerC.move);

		bVirtualSv = m_bVirtual;
		m_bVirtual = true;

		// The copy's input state is cleared until k passes nWait, then the original input is
		// restored. Zeroing nWait makes this happen once.
		if (nWait != 0)
		{
			inputC.nState = 0;
		}

		for (k = 0; k < CALC_RANGE; k += CALC_TIME)
		{
			if (nWait != 0 && k > nWait)
			{
				inputC.Clone(ref inputIn);
				nWait = 0;
			}

			CalcPlayer(ref inputC, ref teamC, ref playerC, CALC_TIME);
			CalcBall(ref m_ball, CALC_TIME, false);
			CalcBall(ref teamC.ball, CALC_TIME, false);

			lMax = Max(lMax, GetLength(playerC.move));
			l += GetLength(playerC.move) * CALC_TIME;

			if (playerC.nState == (int)MOTION.GK_CATCH
				|| playerC.nState == (int)MOTION.GOAL2
				|| playerC.nState == (int)MOTION.GOAL3
				|| playerC.nState == (int)MOTION.FALL1
				|| playerC.nState == (int)MOTION.ACROBAT_START
				|| playerC.nState == (int)MOTION.ACROBAT_JUMP)
			{
				f = true;
				break;
			}
			else if (playerC.nState == (int)MOTION.HEADER_END)
			{
				break;
			}
			else
			{
				// Leaving the field ends the search unless teamIn.bCatching is set.
				if (!teamIn.bCatching && !IsFieldArea(m_ball.pos))
				{
					break;
				}

				m_time += CALC_TIME;
			}
		}

		// With no slide time, the touch point comes from wherever the simulation stopped, even
		// when nothing was found. Otherwise angleJump is atan2(horizontal distance, height
		// difference), an angle from vertical: distance 1 and height 1 give π/4.
		if (playerIn.timeSliding == 0)
		{
			playerIn.posMoveTo = teamC.ball.pos;
			playerIn.heightCatch = teamC.ball.pos.z;
			ang = GetCalcAngle(GetAngle(playerC.move) - Mathf.PI / 2);
			v = teamC.ball.pos - playerC.pos;
			playerIn.vecTouch.x = v.x * Mathf.Cos(-ang) - v.y * Mathf.Sin(-ang);
			playerIn.vecTouch.y = v.x * Mathf.Sin(-ang) + v.y * Mathf.Cos(-ang);
			playerIn.vecTouch.z = v.z;
		}
		else
		{
			teamIn.angleJump = Mathf.Atan2(GetLength((Vector2)playerC.pos, (Vector2)teamC.ball.pos), teamC.ball.pos.z - playerC.pos.z);
		}

		if (playerC.nState == (int)MOTION.ACROBAT_START
			|| playerC.nState == (int)MOTION.ACROBAT_JUMP)
		{
			// Acrobat motions get at least 100 after the base time. If the loop ran out, k is the
			// first value at or past CALC_RANGE.
			playerIn.timeAnimKick = nTimeBase + Max(k, 100);
		}
		else
		{
			playerIn.timeAnimKick = nTimeBase + k;
		}

		// GOAL3 and FALL1 count as success but do not start a kick animation.
		if (f && playerC.nState != (int)MOTION.GOAL3 && playerC.nState != (int)MOTION.FALL1)
		{
			SetAnimMotion(ref teamIn, ref playerIn, n, i, lMax, l, ref teamC, ref playerC);
		}

		m_bVirtual = bVirtualSv;
		m_ball.Clone(ref ballSv);
		m_time = nTimeBase;

		return f;
	}
	#endregion


	/// <summary>
	/// Where the player meets the moving ball, as ChangeReceiveTarget2 finds it, and the team-mate
	/// who stands nearest that point. The way the ball goes on after it (vecBall) does not move the
	/// point.
	/// </summary>
	bool ChangeReceiveTarget(ref PLAYER player, Vector2 vecBall, out Vector3 posCatch, out int nReceivePlayer, bool bSpeed2)
	{
		int timeCatch;
		nReceivePlayer = -1;
		if (!ChangeReceiveTarget2(ref player, out posCatch, out timeCatch, bSpeed2))
		{
			return false;
		}
		// The nearest player is searched in the team of player.n within radius 9999.
		nReceivePlayer = GetNearPlayer(ref m_team_[player.n], ref m_player_, posCatch, 9999);
		return true;
	}

	/// <summary>
	/// speedNeed is the distance to the ball's position times 16 over the elapsed time, with
	/// elapsed time floored at 16. For distance 8 after 32 elapsed it is 8*16/32 = 4. A step counts
	/// as reachable when speedNeed drops below speedRun, or speedRun2 when bSpeed2 is set.
	/// </summary>
	bool ChangeReceiveTarget2(ref PLAYER player, out Vector3 posOut, out int timeOut, bool bSpeed2)
	{
		float speedNeed, speedNeedOld;
		bool re;
		BALL ball = new BALL();


		posOut = new Vector3();
		timeOut = 0;

		ball.Clone(ref m_ball);
		re = false;


		int k;
		int timeElapsed = 0;

		speedNeed = GetLength((Vector2)player.pos, (Vector2)ball.pos) * 16 / Max(16, timeElapsed);

		for (k = 0; k < CALC_RANGE; k += CALC_TIME)
		{
			if (ball.speed <= 0)
			{
				break;
			}

			speedNeedOld = speedNeed;

			CalcBall(ref ball, CALC_TIME, false);

			speedNeed = GetLength((Vector2)player.pos, (Vector2)ball.pos) * 16 / Max(16, timeElapsed);

			if (bSpeed2)
			{
				if (speedNeed < g_base.speedRun2)
				{
					posOut = ball.pos;
					timeOut = m_time + k;
					re = true;
					break;
				}
			}
			else if (speedNeed < g_base.speedRun)
			{
				posOut = ball.pos;
				timeOut = m_time + k;
				re = true;
				break;
			}
			// For nPosition 3, the first scan also stops when the needed speed starts rising or
			// the ball leaves the field. In the off-field case the point is pulled back 1.5 along
			// the ball's direction.
			if (speedNeedOld < speedNeed && player.nPosition == 3)
			{
				posOut = ball.pos;
				timeOut = m_time + k;
				re = true;
				break;
			}
			else if (player.nPosition == 3 && !IsFieldArea(ball.pos))
			{
				posOut = ball.pos - (Vector3)ball.vec * 1.5f;
				timeOut = m_time + k;
				re = true;
				break;
			}

			timeElapsed += CALC_TIME;
		}

		// The second scan continues the ball copy from where the first left it, with elapsed time
		// reset to 0. A hit here overwrites posOut and adds its k to timeOut. If the ball has
		// already stopped, the scan ends at once.
		timeElapsed = 0;
		speedNeed = GetLength((Vector2)player.pos, (Vector2)ball.pos) * 16 / Max(16, timeElapsed);

		for (k = 0; k < CALC_RANGE; k += CALC_TIME)
		{
			if (ball.speed <= 0)
			{
				break;
			}

			speedNeedOld = speedNeed;

			CalcBall(ref ball, CALC_TIME, false);

			speedNeed = GetLength((Vector2)player.pos, (Vector2)ball.pos) * 16 / Max(16, timeElapsed);

			if (bSpeed2)
			{
				if (speedNeed < g_base.speedRun2)
				{
					posOut = ball.pos;
					timeOut += k;
					re = true;
					break;
				}
			}
			else if (speedNeed < g_base.speedRun)
			{
				posOut = ball.pos;
				timeOut += k;
				re = true;
				break;
			}
			// A rising need ends this scan for any position, but only nPosition 3 records the
			// point.
			if (speedNeedOld < speedNeed)
			{
				if (player.nPosition == 3)
				{
					posOut = ball.pos;
					timeOut += k;
					re = true;
				}
				break;
			}

			timeElapsed += CALC_TIME;
		}

		//ボールが落下位置にたどり着くより先に選手の高さを下回った場合は落下位置まで移動する
		if (re && ball.pos.z > player.param.height)
		{
			for (k = 0; k < CALC_RANGE; k += CALC_TIME)
			{
				if (ball.pos.z <= player.param.height)
				{
					break;
				}

				CalcBall(ref ball, CALC_TIME, false);

			}

			if (IsFieldArea(ball.pos))
			{
				posOut = ball.pos;
				timeOut += k;
			}
		}

		return re;
	}

	/// <summary>
	/// Turns a kick speed and loft step into a launch speed. z is a height from sin of twice the
	/// loft angle, and the result is speedBallFall*sqrt(2z/speedBallFall), which equals
	/// sqrt(2*speedBallFall*z). The sign of z is kept. nVAngle 1 gives z = 0 and jump 0.
	/// </summary>
	float GetBallJumpSpeed(int nSpeed, int nVAngle)
	{
		float z = nSpeed / 0.4f * Mathf.Sin((nVAngle - 1) * 0.016362462f * 2);
		float jump;

		if (z < 0)
		{
			jump = -1 * g_base.speedBallFall * Mathf.Sqrt(-2 * z / g_base.speedBallFall);
		}
		else
		{
			jump = g_base.speedBallFall * Mathf.Sqrt(2 * z / g_base.speedBallFall);
		}

		return jump;
	}

	float GetInputCurve(ref INPUTDATA input, ref PLAYER player, out float drive)
	{
		float ang;
		float angInput;
		float len;
		float len2;
		float ang1;
		float ang2;
		float driveU;
		Vector2 curveVector;
		int nCurve = input.nCurve;
		int nDrive = input.nDrive;

		// nCurve 8 gives angle 0, and each step away turns it by 0.3926991 rad. The unit vector at
		// that angle is subtracted from the target to form a second aim point.
		angInput = (nCurve - 8) * 0.3926991f;
		curveVector = GetUnitVector(angInput);
		len = GetLength((Vector2)player.pos, new Vector2(input.nX, input.nY));
		len2 = GetLength((Vector2)player.pos, new Vector2(input.nX, input.nY) - curveVector);
		ang1 = GetAngle((Vector2)player.pos, new Vector2(input.nX, input.nY));
		ang2 = GetAngle((Vector2)player.pos, new Vector2(input.nX, input.nY) - curveVector);

		driveU = 0;
		// Each drive step adds 0.1 less a term that grows with i, floored at 0. nDrive 0 leaves
		// driveU at 0, so both the curve and drive come out 0.
		for (int i = 0; i < nDrive; i++)
		{
			driveU += Max(0, 0.1f - Pow2(i) * 0.002f / 16f);
		}
		ang = 0;
		drive = 0;
		// The sign of the curve follows which side the shifted aim point lies on. Its size is (1 -
		// |len-len2|)*driveU/750.
		if (GetCalcAngle(ang1 - ang2) > 0)
		{
			ang = (1.0f - Mathf.Abs(len - len2)) * driveU / 750.0f;
		}
		else
		{
			ang = -(1.0f - Mathf.Abs(len - len2)) * driveU / 750.0f;
		}
		// drive is positive when the shifted aim point is nearer the player than the target.
		if (len > len2)
		{
			drive = Mathf.Abs(len - len2) * driveU / 9;
		}
		else
		{
			drive = -Mathf.Abs(len - len2) * driveU / 9;
		}
		// Values above 0.0005 are capped, while negative values pass through unchanged.
		return Min(0.0005f, ang);
	}

	#region GetReceiveTarget

	/// <summary>
	/// Steps a ball copy until it stops, or until it is at or below player height and at least as
	/// far as posKickTo. The aim point returned lies on the line toward posKickTo at the distance
	/// travelled.
	/// </summary>
	Vector2 GetReceiveTarget(ref PLAYER player, out float angle)
	{
		int k;
		BALL ball = new BALL();
		ball.Clone(ref m_ball);
		float length = GetLength((Vector2)ball.pos, player.posKickTo);
		float angleKickTo, angleBall;
		bool bInField = IsFieldArea(ball.pos);

		for (k = 0; k < CALC_RANGE; k += CALC_TIME)
		{
			if (ball.speed <= 0
				|| (ball.pos.z <= player.param.height && GetLength((Vector2)ball.pos, (Vector2)m_ball.pos) >= length))
			{
				break;
			}

			// A ball that starts outside the field is tracked until it enters. After that, leaving
			// the field returns the exit point at once, except when nKick is 2.
			if (!bInField)
			{
				bInField = IsFieldArea(ball.pos);
			}
			else if (m_ball.nKick != 2 && !IsFieldArea(ball.pos))
			{
				angle = GetAngle((Vector2)m_ball.pos, player.posKickTo);
				return ball.pos;
			}

			CalcBall(ref ball, CALC_TIME, false);
		}

		length = GetLength((Vector2)m_ball.pos, (Vector2)ball.pos);
		angleKickTo = GetAngle((Vector2)m_ball.pos, player.posKickTo);
		angleBall = GetAngle((Vector2)m_ball.pos, (Vector2)ball.pos);
		// The ball's direction is mirrored about the kick-to direction: kick-to at 0 and ball at
		// 0.2 give angle -0.2.
		angle = GetCalcAngle(angleKickTo - (angleBall - angleKickTo));
		return (Vector2)m_ball.pos + GetUnitVector(GetCalcAngle(angleKickTo)) * length;
	}

    /// <summary>
    /// Assigns a marker to defend against the opposing team.
    /// <p>Defending works by tracking closeness to pitch centre and closeness to the attacker with the ball.</p>
    /// </summary>
    /// <param name="n">The team to defend (therfore the opposing team is the attacking team)</param>
	void SetMarker(int n, float lengthMin)
	{
		int i, j, k, m;
		float angle1, angle2;
		bool f;
		bool[] bCheck = new bool[m_nPlayerCount2_[Inv(n)]];



		// Players in RESPAWN keep their previous nMarker.
		for (i = 0; i < m_nPlayerCount2_[n]; i++)
		{
			if (m_player_[n, i].bStateSub_[(int)PLAYER.SUB.RESPAWN])
			{
				continue;
			}

			m_player_[n, i].nMarker = -1;
		}

		// When m_input_[n].nPlayer is not -1, every non-respawning marker stays -1.
		if (m_input_[n].nPlayer != -1)
		{
			return;
		}

		// The team-n player nearest the opposing selected player is left out of the marking
		// passes. Only the leftover pass below can assign it.
		int nNearCarrier = GetNearPlayer2(ref m_team_[n], ref m_player_, m_player_[Inv(n), m_team_[Inv(n)].nSel].pos, 9999f);
		if (nNearCarrier == -1)
		{
			return;
		}

		Vector2 posFirstMarked = new Vector2();
		Vector2 center = new Vector2();

		k = 0;
		// center is the mean position of team-n players without sub-state 8, and k counts them.
		for (j = 0; j < m_nPlayerCount2_[n]; j++)
		{
			if (m_player_[n, j].bStateSub_[8])
			{
				continue;
			}

			center += (Vector2)m_player_[n, j].pos;
			k++;
		}
		if (k != 0)
		{
			center /= k;
		}

		for (i = 0; i < m_nPlayerCount2_[n]; i++)
		{
			if (m_player_[n, i].bStateSub_[8])
			{
				continue;
			}

			if (nNearCarrier == i)
			{
				continue;
			}


			// Slots 0 to 4 read their target index from nVAngle, nSpeed, nCurve, nDrive and
			// nIAngle. Later slots also read nIAngle.
			switch (i)
			{
				case 0:
					m = m_input_[n].nVAngle;
					break;
				case 1:
					m = m_input_[n].nSpeed;
					break;
				case 2:
					m = m_input_[n].nCurve;
					break;
				case 3:
					m = m_input_[n].nDrive;
					break;
				case 4:
					m = m_input_[n].nIAngle;
					break;
				default:
					m = m_input_[n].nIAngle;
					break;
			}


			if (m < 0)
			{
				continue;//指定しない
			}
			if (m == m_team_[Inv(n)].nSel)
			{
				continue;//ボールを持つ選手だった場合
			}


			// A target already held by an earlier slot is skipped.
			f = false;
			for (j = 0; j < i; j++)
			{
				if (m_player_[n, j].bStateSub_[(int)PLAYER.SUB.RESPAWN])
				{
					continue;
				}
				if (m_player_[n, j].bStateSub_[8])
				{
					continue;
				}

				if (nNearCarrier == j)
				{
					continue;
				}

				if (m_player_[n, j].nMarker == m)
				{
					f = true;
					break;
				}
			}

			if (f)
			{
				continue;//これより前にマーカー当てられている場合
			}



			//対象選手
			if (posFirstMarked == default(Vector2))
			{
				posFirstMarked = m_player_[Inv(n), m].pos;
				m_player_[n, i].nMarker = m;

			}
			else if (k != 0)
			{
				angle1 = GetAngle(center, posFirstMarked);
				angle2 = GetAngle(center, (Vector2)m_player_[Inv(n), m].pos);

				if (!(Mathf.Abs(GetCalcAngle(angle1 - angle2)) < 2.0734513f || k <= 2))
				{
					continue;
				}

				j = GetNearPlayer2(ref m_team_[n], ref m_player_, m_player_[Inv(n), m].pos, 9999f);
				if (j != -1)
				{
					if (m_player_[n, j].nMarker == -1 && nNearCarrier != j)
					{
						m_player_[n, j].nMarker = m;

					}
					else if (m_player_[n, j].nMarker != m && m_player_[n, i].nMarker == -1)
					{
						m_player_[n, i].nMarker = m;

					}
				}
			}
		}



		//余った選手を特殊処理
		{
			// Runs only when nRondoScore % 120 is 90 to 119. For example, 210 gives 90 and runs,
			// while 200 gives 80 and does not.
			if (g_.nRondoScore % 120 >= 90)
			{
				for (i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
				{
					if (m_player_[Inv(n), i].bStateSub_[8])
					{
						continue;
					}

					f = false;
					for (j = 0; j < m_nPlayerCount2_[n]; j++)
					{
						if (m_player_[n, j].bStateSub_[8])
						{
							continue;
						}

						if (nNearCarrier == j)
						{
							continue;
						}


						if (m_player_[n, j].nMarker == i)
						{
							f = true;
						}
					}

					if (f)
					{
						continue;//当てられている場合
					}

					center = new Vector2();

					k = 0;
					for (j = 0; j < m_nPlayerCount2_[n]; j++)
					{
						if (m_player_[n, j].bStateSub_[8])
						{
							continue;
						}

						center += (Vector2)m_player_[n, j].pos;
						k++;
					}
					if (k != 0)
					{
						center /= k;
						angle1 = GetAngle((Vector2)m_player_[Inv(n), m_team_[Inv(n)].nSel].pos, center);
						angle2 = GetAngle(center, (Vector2)m_player_[Inv(n), i].pos);


						// An unmarked opponent whose direction from center differs by more than
						// 1.0367256 rad from the carrier-to-center direction is given to
						// nNearCarrier. Only the first such opponent is assigned.
						if (Mathf.Abs(GetCalcAngle(angle1 - angle2)) > 1.0367256f)
						{
							m_player_[n, nNearCarrier].nMarker = i;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Assigns a marker to defend against the team with the ball. Currently only compatible with the Team with index = 1
	/// </summary>
	/// <param name="n">The team to defend (therfore the opposing team is the attacking team)</param>
	void SetMarker2(int n, float lengthMin)
	{
		int i, j;
		bool[] bCheck = new bool[m_nPlayerCount2_[Inv(n)]];
		int len = m_nPlayerCount2_[n];
		for (i = 0; i < len; i++)
		{
			m_player_[n, i].nMarker = -1;
		}

		// After clearing, only team 1 with nPlayer -1 continues, and its slot 1 gets marker 1.
		if (m_input_[n].nPlayer != -1 || n != 1)
		{
			return;
		}

		int nNearCarrier = GetNearPlayer2(ref m_team_[n], ref m_player_, m_player_[Inv(n), m_team_[Inv(n)].nSel].pos, 9999f);
		m_player_[n, 1].nMarker = 1;
	}


	#endregion


	#region GetCollideVector
	/// <summary>
	/// Works only when the bodies are closer than 0.75 and their next positions would be closer
	/// still. In every other case it returns false with zero outputs.
	/// </summary>
	bool GetCollideVector(out Vector2 mvOut1, out Vector2 mvOut2, Vector2 pos1, Vector2 pos2, Vector2 mv1, Vector2 mv2, float m1, float m2)
	{
		mvOut1 = new Vector2(); mvOut2 = new Vector2();
		int i;
		float length = GetLength(pos1, pos2);
		if (length > 0.75f)
		{
			return false;
		}
		if (length <= GetLength(pos1 + mv1, pos2 + mv2))
		{
			return false;
		}

		float angC = GetAngle(pos1, pos2);
		float dist1, dist2;
		// The faster body's velocity relative to the slower is split around the axis angC. The
		// perpendicular part, scaled by 0.8, goes to mvOut1, and the along-axis part, scaled by
		// 0.2, goes to mvOut2. Both are then offset by the slower body's move.
		if (GetLength(mv1) < GetLength(mv2))
		{
			dist1 = GetLength(mv2 - mv1) * Mathf.Sin(angC - GetAngle(mv2 - mv1)) * 0.8f;
			dist2 = GetLength(mv2 - mv1) * Mathf.Cos(angC - GetAngle(mv2 - mv1)) * 0.2f;
			mvOut1 = GetUnitVector(angC - Mathf.PI / 2) * dist1;
			mvOut2 = GetUnitVector(angC) * dist2;

			// The parts are doubled at most 4 times while their sum times 500 is below 1.5 -
			// length. At length 0.5, that means while the sum is under 0.002.
			for (i = 0; i < 4 && GetLength(mvOut1 + mvOut2) * 500 < 1.5f - length; i++)
			{
				mvOut1 *= 2; mvOut2 *= 2;
			}
			mvOut1 = mvOut1 + mv1; mvOut2 = mvOut2 + mv1;
		}
		else
		{
			dist1 = GetLength(mv1 - mv2) * Mathf.Sin(angC - GetAngle(mv1 - mv2)) * 0.8f;
			dist2 = GetLength(mv1 - mv2) * Mathf.Cos(angC - GetAngle(mv1 - mv2)) * 0.2f;
			mvOut1 = GetUnitVector(angC - Mathf.PI / 2) * dist1;
			mvOut2 = GetUnitVector(angC) * dist2;

			for (i = 0; i < 4 && GetLength(mvOut1 + mvOut2) * 500 < 1.5f - length; i++)
			{
				mvOut1 *= 2; mvOut2 *= 2;
			}
			mvOut1 = mvOut1 + mv2; mvOut2 = mvOut2 + mv2;
		}

		return true;
	}
	#endregion


	#region IsShotsOnGoal

	/// <summary>
	/// Steps a ball copy until it stops or leaves the field. The segment across the field edge is
	/// tested against two planes at y = height/2. The flags are only ever set to true, so callers
	/// must clear them first.
	/// </summary>
	void IsShotsOnGoal(ref bool bShot, ref bool bSog, ref BALL ballIn, int n)
	{
		int k;
		Vector3 p01, p02, p03, p04;
		Vector3 p3, p4;

		BALL ball = new BALL();
		ball.Clone(ref ballIn);

		for (k = 0; k < CALC_RANGE; k += CALC_TIME)
		{
			if (ball.speed <= 0)
			{
				break;
			}

			p3 = ball.pos;
			CalcBall(ref ball, CALC_TIME, false);

			if (!IsFieldArea(ball.pos))
			{
				p4 = ball.pos;

				// Mirroring x and y for team 0 lets both teams be tested against the same goal
				// planes.
				if (n == 0)
				{
					p3.x *= -1;
					p3.y *= -1;
					p4.x *= -1;
					p4.y *= -1;
				}

				//バー下枠
				p01 = new Vector3(g_ct.widthGoal / 2 * 2, g_ct.height / 2, g_ct.lengthGoal * 3);
				p02 = new Vector3(-g_ct.widthGoal / 2 * 2, g_ct.height / 2, g_ct.lengthGoal * 3);
				p03 = new Vector3(-g_ct.widthGoal / 2 * 2, g_ct.height / 2, 0);
				p04 = new Vector3(g_ct.widthGoal / 2 * 2, g_ct.height / 2, 0);
				if (IsThroughPlane(ref p01, ref p02, ref p03, ref p04, ref p3, ref p4))
				{
					bShot = true;
				}

				//バー裏
				p01 = new Vector3(g_ct.widthGoal / 2, g_ct.height / 2, g_ct.lengthGoal);
				p02 = new Vector3(-g_ct.widthGoal / 2, g_ct.height / 2, g_ct.lengthGoal);
				p03 = new Vector3(-g_ct.widthGoal / 2, g_ct.height / 2, 0);
				p04 = new Vector3(g_ct.widthGoal / 2, g_ct.height / 2, 0);
				if (IsThroughPlane(ref p01, ref p02, ref p03, ref p04, ref p3, ref p4))
				{
					bSog = true;
				}
				break;
			}
		}
	}
	#endregion


	#region CollideBall
	/// <summary>
	/// Places and plays the collision particle based on how much the ball's velocity changed from
	/// m_ballSv. Nothing happens in modes 1-4, 19 and 20, or when the change is zero.
	/// </summary>
	void CollideBall()
	{
		if (m_nMode == 1
				|| m_nMode == 2
				|| m_nMode == 3
				|| m_nMode == 4
				|| m_nMode == 19
				|| m_nMode == 20)
		{
			return;
		}

		float length, varBright;
		ParticleSystem particle;

		Vector3 vecTouch = new Vector3(
			m_ball.vec.x,
			m_ball.vec.y,
			m_ball.jump) * m_ball.speed
				- new Vector3(
			m_ballSv.vec.x,
			m_ballSv.vec.y,
			m_ballSv.jump) * m_ballSv.speed;
		length = GetLength(vecTouch);
		if (length > 0)
		{
			Vector3 vecTouchNormal = vecTouch / length;
			Vector3 p;

			particle = m_particleCollide.GetComponent<ParticleSystem>();
			p = m_ball.pos - vecTouchNormal * g_base.fBallSize / 2;
			// Simulation z is height, so it goes to the particle's y axis.
			particle.transform.position = new Vector3(p.x, p.z, p.y);

			if (m_ball.speed == 0)
			{
				varBright = 0;
			}
			else
			{
				// For a change equal to speedRun, brightness is 0.15, giving size 1.35 and alpha
				// 0.135. When m_nBallCollide is 1 the brightness is doubled, so it can reach 2.
				varBright = Min(1, (length / g_base.speedRun * 0.15f));
			}

			if (m_nBallCollide == 1)
			{
				varBright *= 2;
			}

			particle.startSize = (0.75f + varBright) * 1.5f;
			particle.startColor = new Color(particle.startColor.r, particle.startColor.g, particle.startColor.b, varBright * 0.9f);

			particle.Play();
		}
	}

	void CollidePlayer(ref PLAYER player1, ref PLAYER player2)
	{
		float brightness;
		Vector3 posCenter = (player1.pos + player2.pos) / 2;
		Vector3 movingDiff = new Vector3(
			player1.move.x,
			player1.move.y,
			player1.jump) - new Vector3(
			player2.move.x,
			player2.move.y,
			player2.jump);
		float length = GetLength(movingDiff);

		// Brightness is based on relative motion between the two players, capped at 1 before the
		// factor of 5. The tumble sound plays on every call.
		brightness = Min(1, length / g_base.speedRun * 0.15f) * 5;

		ParticleSystem particle = m_particleCollide.GetComponent<ParticleSystem>();
		particle.transform.position = new Vector3(posCenter.x, posCenter.z, posCenter.y);
		particle.startSize = (0.75f + brightness) * 1.5f;
		particle.startColor = new Color(particle.startColor.r, particle.startColor.g, particle.startColor.b, brightness * 0.9f);

		particle.Play();

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("tumble", 1);
	}

	#endregion


	#region CollidePlayer2
	void CollidePlayer2(ref PLAYER player)
	{
		float brightness;
		Vector3 posCenter = new Vector3(player.pos.x, player.pos.y, 0);
		float jump = Mathf.Abs(player.jump);

		// The particle sits on the ground under the player. Brightness uses |jump|, but the sound
		// needs the signed jump to exceed jump1/10.
		brightness = Min(1, jump / g_base.speedRun * 0.15f) * 6;

		ParticleSystem particle = m_particleCollide.GetComponent<ParticleSystem>();
		particle.transform.position = new Vector3(posCenter.x, posCenter.z, posCenter.y);
		particle.startSize = (0.75f + brightness) * 1.5f;
		particle.startColor = new Color(particle.startColor.r, particle.startColor.g, particle.startColor.b, brightness * 0.9f);

		particle.Play();

		if (player.jump > player.param.jump1 / 10)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("tumble", 1);
		}
	}
	#endregion


	#region GetVAngle

	/// <summary>
	/// Chooses a loft angle in radians from the mode and kick, then converts it to an integer step.
	/// In the default mode, a lob takes at least 0.09817477 from its band and then times 1.5. A
	/// shot uses its own table, and is also multiplied by 1.5 when bLob is set.
	/// </summary>
	int GetVAngle(float length, bool bLob, bool bShot, float angleKick)
	{
		float angle = 0.049087387f;

		switch (m_nMode)
		{
			case 19:
			case 20:
				if (bLob || length > 40)
				{
					angle = 0.19634955f;
				}
				break;

			case 1:
			case 2:
			case 3:
			case 4:
				if (bLob)
				{

					angle = 0.1308997f;
				}
				else
				{
					angle = 0.09817477f;
				}
				break;

			default:
				if (bLob || bShot)
				{

					if (bShot)
					{
						if (angleKick < 0.3926991f)
						{//22.5以下
							angle = 0.049087387f;
						}
						else if (angleKick < 1.1780972f)
						{//90-22.5以下
							angle = 0.06544985f;
						}
						else if (angleKick < 2.7488937f)
						{//180-22.5以下
							angle = 0.07479983f;
						}
						else
						{//180-22.5以上
							angle = 0.06544985f;
						}
					}
					else
					{
						if (angleKick < 0.3926991f)
						{//22.5以下
							angle = 0.06544985f;
						}
						else if (angleKick < 1.1780972f)
						{//90-22.5以下
							angle = 0.09817477f;
						}
						else if (angleKick < 2.7488937f)
						{//180-22.5以下
							angle = 0.1308997f;
						}
						else
						{//180-22.5以上
							angle = 0.06544985f;
						}

						if (bLob)
						{
							angle = Max(angle, 0.09817477f);
						}
					}

					if (bLob)
					{
						angle *= 1.5f;
					}
				}
				break;
		}



		// The angle minus 0.01308997 is clamped to [0, 0.2517994], divided by 0.016362462 and
		// truncated, so the result is at most 15. The default 0.049087387 gives 2. A lob with
		// angleKick 0.2 gives 0.147262 and step 8.
		return (int)(Max(0, Min(0.2517994f, angle - 0.01308997f)) / 0.016362462f);
	}

	#endregion
}
