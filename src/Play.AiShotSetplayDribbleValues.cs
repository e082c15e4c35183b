/*
 * Scores candidate kicks for the team `n` side during direct free kicks, set plays and dribbles.
 * Each situation has its own group of methods. A `Begin` method tries shots at random points
 * across the opponents' goal mouth. A per-teammate method tries passes to 48 spots around that
 * teammate, and the dribble method tries 16 directions at a given ring `r`. An `End` method turns
 * the winning candidate into an `INPUTDATA`. All of them share `aiState`: a candidate replaces the
 * stored `pos`, `nPlayer` and `nVAngle` only when its score is strictly above `aiState.fSuccess`.
 * None of these methods resets `fSuccess`, so its starting value comes from the caller, and `End`
 * must run after the scoring calls.
 */
using UnityEngine;

partial class Play : MonoBehaviour
{
	// ディレクトシュート開始位置のAi値を算出、シュート
	private void					GetAiValueDirectKickBegin(int n)
	{
		Vector2		gpos, apos;
		float		al1, al2, al3, al4, speed, speed2, speedShot, f;

		// No shot is tried when the touch vector's height is above a quarter of the kicker's
		// height and `IsPenaltyArea` holds for `Inv(n)` at the kick spot.
		if(aiState.vecTouch.z > aiState.player.param.height / 4)
		{
			if( IsPenaltyArea(Inv(n), aiState.posKick, 0f))
			{
				return;
			}
		}

		// When the touch vector's `y` is at or below -0.25, the shot speed used for intercept
		// tests drops to 75%; for example, 40 becomes 30.
		if(aiState.vecTouch.y > -0.25f)
		{
			speedShot = aiState.player.param.speedShot;
		}
		else
		{
			speedShot = aiState.player.param.speedShot * 0.75f;
		}

		gpos = GetGoalPos((n + 1) % 2);
		// `al1` is the direction the ball is currently travelling. A shot line is kept only when
		// it turns away from this direction by more than 60 degrees, or when the kick spot passes
		// `IsShotedArea`.
		al1 = GetAngle(m_ball.vec);
		// Tries five random aim points. `Random.Range` with int arguments excludes 9, so `r` runs
		// from 0 to 8. The x offset then runs from -3.5 to 3.5 in steps of 0.875: `r` = 0 gives
		// -3.5 and `r` = 4 gives the goal centre.
		for(int j = 0; j < 5; j++)
		{
			// ゴール前横ベクトル
			int r = UnityEngine.Random.Range(0, 9);
			apos = new Vector2((r - 4) * 7f / 8, 0);
			al2 = GetAngle(aiState.posKick, gpos + apos);
			if(Mathf.Abs(GetCalcAngle(al2 - al1)) > Mathf.PI / 3 || IsShotedArea(Inv(n), aiState.posKick, 0.0f))
			{
				// `speed2` becomes the lowest intercept speed over all opponents, with outfield
				// values halved so the keeper counts at full weight. For example, a keeper at 6
				// and a defender at 10 (halved to 5) give 5. With no opponents it stays at 9999.
				speed2 = 9999;
				for(int i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
				{
					// その他
					speed = GetInterceptSpeed(aiState.posPlayer_[(n + 1) % 2, i], aiState.posKick, gpos + apos, speedShot, 0);
					if(i != m_nPlayerGk_[Inv(n)])
					{
						speed /= 2;
					}
					speed2 = Min(speed2, speed);
				}
				// With `speedRun` 20, the shot needs `speed2` above 10, or above 3.5 when the kick
				// spot is in the defending third of `Inv(n)`.
				if(g_base.speedRun * 0.5f < speed2
						|| (IsDefendingThird(Inv(n), aiState.posKick) && g_base.speedRun * 0.175f < speed2))
				{
					// Multiplier applied to `speed2` before scoring: 4 inside the shooting area,
					// otherwise 3 within 22.5 of goal and 2 beyond that. For example, `speed2` 5
					// at distance 20 outside the area is scored as 15.
					if(IsShotedArea((n + 1) % 2, aiState.posKick, 0.0f))
					{
						speed = 4;
					}
					else
					{
						if(GetLength(gpos, aiState.posKick) < 22.5f)
						{
							speed = 3;
						}
						else
						{
							speed = 2;
						}
					}
					f = GetShotSuccess(speed2 * speed, g_base.speedRun2);
					if(aiState.fSuccess < f)
					{
						aiState.fSuccess = f;
						// `nDummyNone` marks the candidate as a shot rather than a pass; the `End`
						// methods turn it into `nPlayer` 0.
						aiState.nPlayer = Define.nDummyNone;
						// `al3` is the turn between the selected player's run-up (player to kick
						// spot) and the shot line; `GetVAngle` uses it with the distance to choose
						// the lift.
						al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, gpos + apos)));
						aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, gpos + apos), false, true, al3);
						al2 = GetAngle(aiState.posKick, gpos + apos);
						al4 = GetLength(aiState.posKick, gpos + apos);
						// The stored target lies 5 units past the aim point along the shot line;
						// an aim point 20 away gives a target 25 from the kick spot.
						aiState.pos = aiState.posKick + GetUnitVector(al2) * (al4 + 5);
					}
				}
			}
		}
	}
	// ディレクトシュート内容のAi値を算出
	private void					GetAiValueDirectKick(int n, int i)
	{
		// Scores passes from the kick spot to teammate `i` and keeps the best one in `aiState`.
		// Each candidate spot is tested as a ground pass. In the far band, a lob is also tried
		// when the ground pass does not set a new best.
		Vector2		ppos, posIntercept, vec;
		float		al1, al2, al3, al5, speedIntercept, speed, speed2, speedRecv, speedMove, speedKick, f, offside;
		int			j, k, cnt, cnt2, nVAngleLob;

		// Respawning players and the kicker himself are never pass targets.
		if(m_player_[n, i].bStateSub_[(int)PLAYER.SUB.RESPAWN])
		{
			return;
		}
		if(aiState.player.i == i)
		{
			return;
		}

		// A teammate on the far side of the opponents' AI offside line is dropped: below it for
		// team 0, above it for the other team. The drop applies only while both sides field more
		// than five players.
		offside = GetOffsideLineAi(Inv(n));
		if(	(n == 0 && offside > aiState.posPlayer_[n, i].y)
			|| (n != 0 && offside < aiState.posPlayer_[n, i].y))
		{
			if(Min(m_nPlayerCount2_[0], m_nPlayerCount2_[1]) > 5)
			{
				return;
			}
		}
		// The `speedRecv` expression that follows scales 0.751 of run speed by `GetIndexBallMove`
		// for the kick-to-teammate distance, giving the radius the receiver can reach.
		ppos = aiState.posPlayer_[n, i];

		// レシーブポジション
		speedRecv = g_base.speedRun * 0.751f
					* GetIndexBallMove(
							GetLength(aiState.posKick, aiState.posPlayer_[n, i]),
							0, 0);

		// Kick power index: distance / 2.5, truncated and capped at 15. For example, 20 gives 8
		// and 50 gives 15. `cnt` is reused later as the opponent loop index.
		cnt = (int)Min(15f, GetLength(aiState.posKick, ppos) / 2.5f);
		speedKick = GetKickSpeed(cnt, 0, n);
		al1 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos)));
		// The lob lift is worked out once from the straight distance to the teammate. The
		// per-opponent intercept checks for lob candidates reuse it.
		nVAngleLob = GetVAngle(GetLength(aiState.posKick, ppos), true, false, al1);
		// 16 directions in 22.5-degree steps times 3 radii (one third, two thirds and the full
		// `speedMove`) give 48 candidate spots around the teammate.
		for(j = 0; j < 16; j++)
		{
			for(k = 0; k < 3; k++)
			{
				speedMove = speedRecv;
				// When the teammate is moving faster than a quarter of run speed and the candidate
				// direction is more than 90 degrees away from that movement, the reach is reduced.
				if(g_base.speedRun / 4 < GetLength(m_player_[n, i].move)
					&& Mathf.Abs(GetCalcAngle((j * Mathf.PI / 8) - GetAngle(m_player_[n, i].move))) > Mathf.PI / 2)
				{
					speedMove -= g_base.speedRun * 250;
				}
				vec = GetUnitVector(j * Mathf.PI / 8) * speedMove * (k + 1) / 3;
				if(IsFieldArea(ppos + vec))
				{
					// `al1` is overwritten here: from this point it is the kicker's approach
					// direction to the ball, not the lob angle input used above.
					al1 = GetAngle(aiState.player.pos, aiState.posKick);
					al2 = GetAngle(aiState.posKick, ppos + vec);
					al5 = GetAngle(aiState.posKick, GetGoalPos((n + 1) % 2));
					// Short band: distance over 10 and under 25, each scaled by pitch height /
					// 104, so exactly 10 to 25 on a pitch 104 high. The spot must also lie within
					// 120 degrees of the approach direction.
					if(GetLength(aiState.posKick, ppos + vec) > 10
								 * PitchDimensions.height / 104
							&& GetLength(aiState.posKick, ppos + vec) < 25 * PitchDimensions.height / 104
							&& Mathf.Abs(GetCalcAngle(al2 - al1)) <
																2 * Mathf.PI / 3)
					{
						speed = 9999;
						speed2 = 9999;
						// For each opponent, the position is projected along its `move` for up to
						// 250 steps and its intercept speed on the pass line is found. When the
						// receiver is nearer the intercept point, that speed is raised to at least
						// run speed. `speed2` takes the lowest outfield intercept speed on a
						// follow-up shot from the spot to goal.
						for(cnt = 0; cnt < m_nPlayerCount2_[Inv(n)]; cnt++)
						{
							cnt2 = Mathf.Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, cnt]), speedKick, 0));
							speedIntercept = GetInterceptSpeed(out posIntercept, aiState.posPlayer_[(n + 1) % 2, cnt] + m_player_[(n + 1) % 2, cnt].move * cnt2, aiState.posKick, ppos + vec, 0f, 0);
							if(GetLength(ppos, posIntercept) < GetLength(aiState.posPlayer_[(n + 1) % 2, cnt], posIntercept))
							{
								speedIntercept = Max(speedIntercept, g_base.speedRun);
							}
							speed = Min(speed, speedIntercept);
							if(cnt != m_nPlayerGk_[Inv(n)])
							{
								speed2 = Min(speed2, GetInterceptSpeed(
										aiState.posPlayer_[(n + 1) % 2, cnt],
										ppos + vec,
										GetGoalPos((n + 1) % 2),
										aiState.player.param.speedShot, 0));
							}
						}
						// The final `false` scores this as a ground pass; the lob branch passes
						// `true`.
						f = GetPassSuccess(speed, speed2, al2, al5, 
								offside < (ppos + vec).y,
								aiState.posKick, ppos, vec, GetGoalPos((n + 1) % 2), (n + 1) % 2, ref aiState.posPlayer_, g_base.speedRun2,
								false);
						if(aiState.fSuccess < f)
						{
							aiState.fSuccess = f;
							aiState.nPlayer = i;
							al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos + vec)));
							aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, ppos + vec), false, false, al3);
							aiState.pos = ppos + vec;
						}
					}
					else if(GetLength(aiState.posKick, ppos + vec)
							>= 25 * PitchDimensions.height / 104
							&& Mathf.Abs(GetCalcAngle(al2 - al5)) < Mathf.PI / 3
							&& Mathf.Abs(GetCalcAngle(al2 - al1)) < 2 * Mathf.PI / 3)
					{
						// Far band: at least 25 scaled units away, within 60 degrees of the goal
						// direction `al5` and within 120 degrees of the approach.
						speed = 9999;
						speed2 = 9999;
						for(cnt = 0; cnt < m_nPlayerCount2_[Inv(n)]; cnt++)
						{
							cnt2 = Mathf.Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, cnt]), speedKick, 0));
							speedIntercept = GetInterceptSpeed(out posIntercept, aiState.posPlayer_[(n + 1) % 2, cnt] + m_player_[(n + 1) % 2, cnt].move * cnt2, aiState.posKick, ppos + vec, 0f, 0);
							if(GetLength(ppos, posIntercept) < GetLength(aiState.posPlayer_[(n + 1) % 2, cnt], posIntercept))
							{
								speedIntercept = Max(speedIntercept, g_base.speedRun);
							}
							speed = Min(speed, speedIntercept);
							if(cnt != m_nPlayerGk_[Inv(n)])
							{
								speed2 = Min(speed2,
									GetInterceptSpeed(aiState.posPlayer_[(n + 1) % 2, cnt], ppos + vec, GetGoalPos((n + 1) % 2), aiState.player.param.speedShot, 0));
							}
						}
						f = GetPassSuccess(speed, speed2, al2, al5, 
								offside < (ppos + vec).y, aiState.posKick, ppos, vec, GetGoalPos((n + 1) % 2), (n + 1) % 2, ref aiState.posPlayer_, g_base.speedRun2,
								false);
						if(aiState.fSuccess < f)
						{
							aiState.fSuccess = f;
							aiState.nPlayer = i;
							al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos + vec)));
							aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, ppos + vec), false, false, al3);
							aiState.pos = ppos + vec;
						}
						else if(aiState.vecTouch.y > -0.25f && Mathf.Abs(GetCalcAngle(al1 - al2)) < 2 * Mathf.PI / 3)
						{
							// The lob is tried only when the ground pass did not set a new best
							// and the touch vector's `y` is above -0.25. Its intercepts use
							// `nVAngleLob`, and its stored lift comes from `GetVAngle` with the
							// lob flag set.
							speed = 9999;
							speed2 = 9999;
							for(cnt = 0; cnt < m_nPlayerCount2_[Inv(n)]; cnt++)
							{
								cnt2 = Mathf.Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, cnt]), speedKick, 0));
								speedIntercept = GetInterceptSpeed(out posIntercept, aiState.posPlayer_[(n + 1) % 2, cnt] + m_player_[(n + 1) % 2, cnt].move * cnt2, aiState.posKick, ppos + vec, 0, nVAngleLob);
								if(GetLength(ppos, posIntercept) < GetLength(aiState.posPlayer_[(n + 1) % 2, cnt], posIntercept))
								{
									speedIntercept = Max(speedIntercept, g_base.speedRun);
								}
								speed = Min(speed, speedIntercept);
								if(cnt != m_nPlayerGk_[Inv(n)])
								{
									speed2 = Min(speed2, GetInterceptSpeed(
											aiState.posPlayer_[(n + 1) % 2, cnt],
											ppos + vec,
											GetGoalPos((n + 1) % 2),
											aiState.player.param.speedShot, 0));
								}
							}
							f = GetPassSuccess(
									speed,
									speed2,
									al2,
									al5, 
									(offside < (ppos + vec).y),
									aiState.posKick,
									ppos,
									vec,
									GetGoalPos((n + 1) % 2),
									(n + 1) % 2,
									ref aiState.posPlayer_,
									g_base.speedRun2,
									true);
							if(aiState.fSuccess < f)
							{
								aiState.fSuccess = f;
								aiState.nPlayer = i;
								al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos + vec)));
								aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, ppos + vec), true, false, al3);
								aiState.pos = ppos + vec;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns 0 after filling `input` for the best direct-kick candidate, or -1 when nothing
	/// should be played.
	/// </summary>
	private int						GetAiValueDirectKickEnd(ref INPUTDATA input, int n)
	{
		float		al1;

		// A shot (`nDummyNone`) is refused when the kick spot's `y` is below `height / 6`; with
		// height 104 that limit is about 17.3.
		if(aiState.nPlayer == Define.nDummyNone && aiState.posKick.y < Max(0, PitchDimensions.height / 2 - PitchDimensions.height / 3))
		{
			return -1;
		}

		// The candidate needs a score above 2; the dribble end accepts anything above 0.
		if(aiState.fSuccess > 2)
		{
			input.nX = (int)aiState.pos.x;
			input.nY = (int)aiState.pos.y;
			// Adding `PI / 16` before dividing by `PI / 8` rounds a non-negative angle to the
			// nearest of 16 sectors. For example, 0.3 rad becomes 0.496, and 0.496 / 0.393
			// truncates to sector 1, which is then offset by `IANGLE.FRONT`.
			al1 = GetAngle(aiState.posKick, aiState.pos) + Mathf.PI / 16;
			input.nIAngle = (int)(al1 / (Mathf.PI / 8)) + (int)IANGLE.FRONT;
			input.nVAngle =  aiState.nVAngle;
			if(aiState.nPlayer == Define.nDummyNone)
			{
				input.nPlayer = 0;
			}
			else
			{
				input.nPlayer = aiState.nPlayer;
			}
			// Kick strength is the distance from the kicker to the target divided by 4, capped at
			// 12. For example, 30 gives 7 and 60 gives 12.
			input.nSpeed = Min(12, (int)(GetLength((Vector2)aiState.player.pos, new Vector2(input.nX, input.nY)) / 4));
			// `nComPlay` is set to 2 for kicks, while the dribble end sets 1.
			m_team_[n].nComPlay = 2;
			return 0;
		}
		return -1;
	}
	// セットプレー開始位置のAi値を算出、シュート
	private void					GetAiValueSetplayBegin(int n)
	{
		// Shot scoring for set plays is active only in modes 15 to 18 and only when the kick
		// spot's `y` is not negative. Unlike the direct kick, it keeps shot lines within 60
		// degrees of the kicker's approach.
		Vector2		gpos, apos;
		float		al1, al2, al3, al4, f, speed, speed2, speedShot;

		if(aiState.posKick.y < 0)
		{
			return;
		}

		switch(m_nMode)
		{
			case 15:
			case 16:
			case 17:
			case 18:
				break;
			default:
				return;
		}

		if(aiState.vecTouch.y > -0.25f)
		{
			speedShot = aiState.player.param.speedShot;
		}
		else
		{
			speedShot = aiState.player.param.speedShot * 0.75f;
		}

		gpos = GetGoalPos((n + 1) % 2);
		// Here `al1` is the approach from the kicker to the kick spot, not the ball's velocity.
		al1 = GetAngle(aiState.player.pos, aiState.posKick);
		for(int j = 0; j < 5; j++)
		{
			// ゴール前横ベクトル
			int r = UnityEngine.Random.Range(0, 9);
			apos = new Vector2((r - 4) * 7f / 8, 0);
			al2 = GetAngle(aiState.posKick, gpos + apos);
			if(Mathf.Abs(GetCalcAngle(al2 - al1)) < Mathf.PI / 3  || IsShotedArea(Inv(n), aiState.posKick, 0.0f))
			{
				// その他
				speed2 = 9999;
				for(int i = 0; i < m_nPlayerCount2_[Inv(n)]; i++)
				{
					speed = GetInterceptSpeed(
									aiState.posPlayer_[(n + 1) % 2, i],
									aiState.posKick,
									gpos + apos,
									speedShot, 0);
					if(i != m_nPlayerGk_[Inv(n)])
					{
						speed /= 2;
					}
					speed2 = Min(speed2, speed);
				}
				// Once `m_time` is more than 4000 past `m_timeRestart`, the shot passes this gate
				// whatever the intercept speeds are.
				if(g_base.speedRun * 0.5f < speed2 || m_timeRestart + 4000 < m_time)
				{
					if(IsShotedArea((n + 1) % 2, aiState.posKick, 0.0f))
					{
						speed = 4;
					}
					else
					{
						if(GetLength(gpos, aiState.posKick) < 22.5f)
						{
							speed = 3;
						}
						else
						{
							speed = 2;
						}
					}
					f = GetShotSuccess(speed2 * speed, g_base.speedRun2);
					if(aiState.fSuccess < f)
					{
						aiState.fSuccess = f;
						aiState.nPlayer = Define.nDummyNone;
						al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, gpos + apos)));
						aiState.nVAngle = GetVAngle(
								GetLength(aiState.posKick, gpos + apos),
								false,
								true,
								al3);
						al2 = GetAngle(aiState.posKick, gpos + apos);
						al4 = GetLength(aiState.posKick, gpos + apos);
						aiState.pos = aiState.posKick + GetUnitVector(al2) * (al4 + 5);
					}
				}
			}
		}
	}
	// セットプレー内容のAi値を算出
	private void					GetAiValueSetplay(int n, int i)
	{
		// Scores set-play passes to teammate `i`, using the same 48-spot search as the direct kick
		// but with time-based relaxations.
		Vector2		ppos, posIntercept, vec;
		float		al1, al2, al3, al5, speedIntercept, speed, speed2, speedRecv, speedMove, speedKick, f, offside;
		int			j, k, cnt, cnt2, nVAngleLob;

		if(m_player_[n, i].bStateSub_[(int)PLAYER.SUB.RESPAWN])
		{
			return;
		}
		if(aiState.player.i == i)
		{
			return;
		}

		// Modes 17 and 18 skip passes entirely, so those modes can only produce shots from the
		// set-play `Begin` method.
		switch(m_nMode)
		{
			case 17:
			case 18:
				return;
			default:
				break;
		}

		offside = GetOffsideLineAi(Inv(n));
		if(	(n == 0 && offside > aiState.posPlayer_[n, i].y)
			|| (n != 0 && offside < aiState.posPlayer_[n, i].y))
		{
			if(Min(m_nPlayerCount2_[0], m_nPlayerCount2_[1]) > 5)
			{
				return;
			}
		}
		ppos = aiState.posPlayer_[n, i];

		// レシーブポジション
		speedRecv = g_base.speedRun * 0.751f
					* GetIndexBallMove(
							GetLength(aiState.posKick, aiState.posPlayer_[n, i]),
							0, 0);

		cnt = (int)Min(15f, GetLength(aiState.posKick, ppos) / 2.5f);
		speedKick = GetKickSpeed(cnt, 0, n);
		al1 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos)));
		nVAngleLob = GetVAngle(GetLength(aiState.posKick, ppos), true, false, al1);
		for(j = 0; j < 16; j++)
		{
			for(k = 0; k < 3; k++)
			{
				speedMove = speedRecv;
				if(g_base.speedRun / 4 < GetLength(m_player_[n, i].move)
					&& Mathf.Abs(GetCalcAngle((j * Mathf.PI / 8) - GetAngle(m_player_[n, i].move))) > Mathf.PI / 2)
				{
					speedMove -= g_base.speedRun * 250;
				}
				vec = GetUnitVector(j * Mathf.PI / 8) * speedMove * (k + 1) / 3;
				if(IsFieldArea(ppos + vec))
				{
					al1 = GetAngle(aiState.player.pos, aiState.posKick);
					al2 = GetAngle(aiState.posKick, ppos + vec);
					al5 = GetAngle(aiState.posKick, GetGoalPos((n + 1) % 2));
					// The short band accepts spots within 90 degrees of the approach, or any
					// direction once the 4000 time limit has passed.
					if(GetLength(aiState.posKick, ppos + vec) > 10
								 * PitchDimensions.height / 104
							&& GetLength(aiState.posKick, ppos + vec) < 25 * PitchDimensions.height / 104
							&& (Mathf.Abs(GetCalcAngle(al2 - al1)) < Mathf.PI / 2
							|| m_timeRestart + 4000 < m_time))
					{
						// In modes 19 and 20 short passes are not scored.
						if(m_nMode != 19 && m_nMode != 20)
						{
							speed = 9999;
							speed2 = 9999;
							for(cnt = 0; cnt < m_nPlayerCount2_[Inv(n)]; cnt++)
							{
								cnt2 = Mathf.Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, cnt]), speedKick, 0));
								speedIntercept = GetInterceptSpeed(out posIntercept, aiState.posPlayer_[(n + 1) % 2, cnt] + m_player_[(n + 1) % 2, cnt].move * cnt2, aiState.posKick, ppos + vec, 0f, 0);
								if(GetLength(ppos, posIntercept) < GetLength(aiState.posPlayer_[(n + 1) % 2, cnt], posIntercept))
								{
									speedIntercept = Max(speedIntercept, g_base.speedRun);
								}
								speed = Min(speed, speedIntercept);
								if(cnt != m_nPlayerGk_[Inv(n)])
								{
									speed2 = Min(speed2, GetInterceptSpeed(
											aiState.posPlayer_[(n + 1) % 2, cnt],
											ppos + vec,
											GetGoalPos((n + 1) % 2),
											aiState.player.param.speedShot, 0));
								}
							}
							// Short passes are scored only after the 4000 time limit has passed.
							if(m_timeRestart + 4000 < m_time)
							{
								f = GetPassSuccess(speed, speed2, al2, al5, 
										offside < (ppos + vec).y,
										aiState.posKick, ppos, vec, GetGoalPos((n + 1) % 2), (n + 1) % 2, ref aiState.posPlayer_, g_base.speedRun2,
										false);
								if(aiState.fSuccess < f)
								{
									aiState.fSuccess = f;
									aiState.nPlayer = i;
									al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos + vec)));
									aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, ppos + vec), false, false, al3);
									aiState.pos = ppos + vec;
								}
							}
						}
					}
					// This is tested independently of the short band. The bands cannot overlap,
					// because one needs a distance under 25 scaled units and the other at least
					// 25.
					if(GetLength(aiState.posKick, ppos + vec)
							>= 25 * PitchDimensions.height / 104)
					{
						// After the time limit, the far band ignores both angle conditions.
						if((Mathf.Abs(GetCalcAngle(al2 - al5)) < Mathf.PI / 3
								&& Mathf.Abs(GetCalcAngle(al2 - al1)) < 2 * Mathf.PI / 3)
								|| m_timeRestart + 4000 < m_time)
						{
							speed = 9999;
							speed2 = 9999;
							for(cnt = 0; cnt < m_nPlayerCount2_[Inv(n)]; cnt++)
							{
								cnt2 = Mathf.Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, cnt]), speedKick, 0));
								speedIntercept = GetInterceptSpeed(out posIntercept, aiState.posPlayer_[(n + 1) % 2, cnt] + m_player_[(n + 1) % 2, cnt].move * cnt2, aiState.posKick, ppos + vec, 0f, 0);
								if(GetLength(ppos, posIntercept) < GetLength(aiState.posPlayer_[(n + 1) % 2, cnt], posIntercept))
								{
									speedIntercept = Max(speedIntercept, g_base.speedRun);
								}
								speed = Min(speed, speedIntercept);
								if(cnt != m_nPlayerGk_[Inv(n)])
								{
									speed2 = Min(speed2, GetInterceptSpeed(
											aiState.posPlayer_[(n + 1) % 2, cnt],
											ppos + vec,
											GetGoalPos((n + 1) % 2),
											aiState.player.param.speedShot, 0));
								}
							}
							f = GetPassSuccess(speed, speed2, al2, al5, 
									offside < (ppos + vec).y, aiState.posKick, ppos, vec, GetGoalPos((n + 1) % 2), (n + 1) % 2, ref aiState.posPlayer_, g_base.speedRun2,
									false);
							if(aiState.fSuccess < f)
							{
								aiState.fSuccess = f;
								aiState.nPlayer = i;
								al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos + vec)));
								aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, ppos + vec), false, false, al3);
								aiState.pos = ppos + vec;
							}
							else if((aiState.vecTouch.y > -0.25f
									&& Mathf.Abs(GetCalcAngle(al1 - al2)) < 3 * Mathf.PI / 5)
									|| m_timeRestart + 4000 < m_time)
							{
								speed = 9999;
								speed2 = 9999;
								for(cnt = 0; cnt < m_nPlayerCount2_[Inv(n)]; cnt++)
								{
									cnt2 = Mathf.Min(250, GetIndexBallMove(GetLength(aiState.posKick, aiState.posPlayer_[(n + 1) % 2, cnt]), speedKick, 0));
									speedIntercept = GetInterceptSpeed(out posIntercept, aiState.posPlayer_[(n + 1) % 2, cnt] + m_player_[(n + 1) % 2, cnt].move * cnt2, aiState.posKick, ppos + vec, 0, nVAngleLob);
									if(GetLength(ppos, posIntercept) < GetLength(aiState.posPlayer_[(n + 1) % 2, cnt], posIntercept))
									{
										speedIntercept = Max(speedIntercept, g_base.speedRun);
									}
									speed = Min(speed, speedIntercept);
									if(cnt != m_nPlayerGk_[Inv(n)])
									{
										speed2 = Min(speed2, GetInterceptSpeed(
												aiState.posPlayer_[(n + 1) % 2, cnt],
												ppos + vec,
												GetGoalPos((n + 1) % 2),
												aiState.player.param.speedShot, 0));
									}
								}
								if(m_timeRestart + 4000 < m_time)
								{
									f = GetPassSuccess(
											speed,
											speed2,
											al2,
											al5, 
											(offside < (ppos + vec).y),
											aiState.posKick,
											ppos,
											vec,
											GetGoalPos((n + 1) % 2),
											(n + 1) % 2,
											ref aiState.posPlayer_,
											g_base.speedRun2,
											true);
									if(aiState.fSuccess < f)
									{
										aiState.fSuccess = f;
										aiState.nPlayer = i;
										al3 = Mathf.Abs(GetCalcAngle(GetAngle(m_player_[n, m_team_[n].nSel].pos, aiState.posKick) - GetAngle(aiState.posKick, ppos + vec)));
										aiState.nVAngle = GetVAngle(GetLength(aiState.posKick, ppos + vec), true, false, al3);
										aiState.pos = ppos + vec;
									}
								}
							}
						}
					}
				}
			}
		}
	}
	private int						GetAiValueSetplayEnd(ref INPUTDATA input, int n)
	{
		float		al1;

		// After the time limit, `input` is filled even when the score is 2 or less, using whatever
		// `aiState` currently holds.
		if(aiState.fSuccess > 2 || m_timeRestart + 4000 < m_time)
		{
			input.nX = (int)aiState.pos.x;
			input.nY = (int)aiState.pos.y;
			al1 = GetAngle(aiState.posKick, aiState.pos) + Mathf.PI / 16;
			input.nIAngle = (int)(al1 / (Mathf.PI / 8)) + (int)IANGLE.FRONT;
			input.nVAngle = aiState.nVAngle;
			if(aiState.nPlayer == Define.nDummyNone)
			{
				input.nPlayer = 0;
			}
			else
			{
				input.nPlayer = aiState.nPlayer;
			}
			input.nSpeed = Min(12, (int)(GetLength((Vector2)aiState.player.pos, new Vector2(input.nX, input.nY)) / 4));
			m_team_[n].nComPlay = 2;
			return 0;
		}
		return -1;
	}
	// ドリブル開始位置のAi値を算出
	private void					GetAiValueDribbleBegin(int n)
	{
	}
	// ドリブル内容のAi値を算出
	private void					GetAiValueDribble(int n, int r)
	{
		// Scores 16 dribble directions at ring `r`; the run length is 7 + 3r, for example 7 at `r`
		// = 0 and 13 at `r` = 2.
		Vector2		apos, gpos, vecDir, tmp, vec;
		float		al1, t, speed, speed2, af, a;
		int			c;

		// In modes 13 and 14 only ring 0 is tried.
		if(m_nMode == 13 || m_nMode == 14)
		{
			if(r > 0)
			{
				return;
			}
		}

		for(int i = 0; i < 16; i++)
		{
			// In modes 13 and 14 only one direction is allowed: 7 (157.5 degrees) when the
			// player's x is negative, or 1 (22.5 degrees) when it is positive. At x exactly 0
			// neither test skips, so all 16 directions stay.
			if((m_nMode == 13 || m_nMode == 14) && ((aiState.player.pos.x < 0 && i != 7) || (aiState.player.pos.x > 0 && i != 1)))
			{
				continue;
			}
			// When the ball moves faster than a quarter of run speed, directions more than 135
			// degrees from its travel are skipped.
			if(m_ball.speed > g_base.speedRun / 4 && Mathf.Abs(GetCalcAngle(GetAngle(m_ball.vec) - (i * Mathf.PI / 8))) > 3 * Mathf.PI / 4)
			{
				continue;
			}
			apos = aiState.posKick;
			// `tmp` is one unit shorter than `vec`; for example, at `r` = 0 they are 6 and 7 long.
			// Only `tmp` is tested against the borders.
			tmp = GetUnitVector(i * Mathf.PI / 8) * (7 + r * 3 - 1);
			vec = GetUnitVector(i * Mathf.PI / 8) * (7 + r * 3);

			// These four tests drop any direction whose shortened run crosses one of the lines
			// drawn 0.5 inside each side of the pitch.
			if(GetCrossPoint(out gpos,apos,apos + tmp,
							new Vector2(- PitchDimensions.width / 2 + 0.5f, -PitchDimensions.height / 2 + 0.5f),
							new Vector2(- PitchDimensions.width / 2 + 0.5f, PitchDimensions.height / 2 - 0.5f)))
			{
				continue;
			}
			if(GetCrossPoint(out gpos,apos,apos + tmp,
							new Vector2(PitchDimensions.width / 2 - 0.5f, -PitchDimensions.height / 2 + 0.5f),
							new Vector2(PitchDimensions.width / 2 - 0.5f, PitchDimensions.height / 2 - 0.5f)))
			{
				continue;
			}
			if(GetCrossPoint(out gpos,apos,apos + tmp,
							new Vector2(- PitchDimensions.width / 2 + 0.5f, -PitchDimensions.height / 2 + 0.5f),
							new Vector2(PitchDimensions.width / 2 - 0.5f, -PitchDimensions.height / 2 + 0.5f)))
			{
				continue;
			}
			if(GetCrossPoint(out gpos,apos,apos + tmp,
							new Vector2(- PitchDimensions.width / 2 + 0.5f, PitchDimensions.height / 2 - 0.5f),
							new Vector2(PitchDimensions.width / 2 - 0.5f,  PitchDimensions.height / 2 - 0.5f)))
			{
				continue;
			}

			// For example, `r` = 0 gives (6 / 2.51) truncated to 2, `r` = 1 gives 3 and `r` = 3
			// gives 5, clamped between 1 and 15. A ball with a nonzero `nKick` raises the index to
			// at least 2.
			c = Max(1, Min(15, (int)((7 + r * 3 - 1) / 2.51f)));
			if(m_ball.nKick != 0)
			{
				c = Max(2, c);
			}

			speed = GetDribbleSpeed(c, ref aiState.player);

			al1 = i * Mathf.PI / 8;
			vecDir = GetUnitVector(al1);

			float lengthMove = GetLengthBallMove(1500+1, speed, 0);
			
			// `speed` and `speed2` are reused here as running minima over the opponents.
			speed = 9999;
			speed2 = 9999;
			for(var j = 0; j < m_nPlayerCount2_[Inv(n)]; j++)
			{
				// Each opponent's path runs from its current position to where its `move` takes it
				// 401 steps ahead. A path that crosses the dribble line scores `t` = 0; otherwise
				// `t` is the value `GetLength` gives for the dribble end against that path.
				if(GetCrossPoint(
						out gpos,
						apos,
						apos + vecDir * lengthMove,
						m_player_[(n + 1) % 2, j].pos,
						aiState.posPlayer_[(n + 1) % 2, j] + m_player_[(n + 1) % 2, j].move * 401))
				{
					t = 0;
				}
				else
				{
					t = GetLength(
							out gpos,
							apos + vecDir * lengthMove,
							m_player_[(n + 1) % 2, j].pos, 
							aiState.posPlayer_[(n + 1) % 2, j] + m_player_[(n + 1) % 2, j].move * 401,
							true);
				}
				// Opponents within 60 degrees ahead of the dribble direction have `t` doubled.
				if(Mathf.Abs(GetCalcAngle(GetAngle(apos, aiState.posPlayer_[(n + 1) % 2, j]) - GetAngle(vecDir))) < Mathf.PI / 3)
				{
					t *= 2;
				}
				
				// The divisor matches the 1500+1 passed at the lengthMove calculation above.
				speed2 = Min(speed2, t / 1501);
				// The condition does not depend on `j`. When it fails, `speed` is forced to 0 and
				// stays there through the `Min` calls; with no opponents it stays at 9999.
				if(Mathf.Abs(GetCalcAngle(al1 - GetAngle(apos + vecDir * lengthMove, GetGoalPos(Inv(n))))) < Mathf.PI / 2
						&& r > 0
						&& IsDefendingThird(Inv(n), apos + vecDir * lengthMove))
				{
					a = GetInterceptSpeed(
							aiState.posPlayer_[(n + 1) % 2, j],
							apos + vecDir * lengthMove,
							GetGoalPos((n + 1) % 2),
							aiState.player.param.speedShot, 0);
					speed = Min(speed, a);
				}
				else
				{
					speed = 0;
				}
			}

			// `tmp` receives the point `GetLength` reports for the dribble end against the line
			// from the start to goal, and `t` is the distance from the start to that point.
			GetLength(
				out tmp,
				apos + vecDir * lengthMove,
				apos,
				GetGoalPos((n + 1) % 2),
				true);
			t = GetLength(apos, tmp);
			
			// The flag holds when the dribble end lies beyond the opponents' offside line while
			// staying more than 10 short of `height / 2`.
			af = GetDribbleSuccess(speed2, speed, t, (apos + vec).y > m_team_[Inv(n)].fOffsideLine && (apos + vec).y < PitchDimensions.height / 2 - 10, g_base.speedRun2);
			if(aiState.fSuccess < af)
			{
				aiState.fSuccess = af;
				aiState.nPlayer = m_team_[n].nSel;
				aiState.nVAngle = 0;
				aiState.pos = apos + vec;
			}
		}
	}
	// ドリブル決定
	private int						GetAiValueDribbleEnd(ref INPUTDATA input, int n)
	{
		// Any positive score is accepted here.
		if(aiState.fSuccess > 0)
		{
			input.nX = (int)aiState.pos.x;
			input.nY = (int)aiState.pos.y;
			input.nState = 1;
			// The angle is scaled so that `PI` maps to 128; for example, `PI / 2` gives 64.
			input.nDribbleAngle = (int)(GetAngle(aiState.posKick, aiState.pos) * (128 / Mathf.PI));
			input.nVAngle = 0;
			// The speed index is the distance from the player to the target divided by 2.5,
			// clamped between 1 and 15. For example, a distance of 13 gives 5.
			input.nSpeed = Max(1, Min(15, (int)(GetLength((Vector2)aiState.player.pos, aiState.pos) / 2.5f)));
			input.nPlayer = Define.nDummyNone;
			// Starting a dribble clears the team's automatic catch and automatic dribble and sets
			// `nComPlay` to 1.
			m_team_[n].nCatchAuto = Define.nDummyNone;
			m_team_[n].bDribbleAuto = false;
			m_team_[n].nComPlay = 1;
			return 0;
		}
		else
		{
			return -1;
		}
	}
	// レシーブ開始
	private void					GetAiValueReceiveBegin(int n)
	{
	}
}
