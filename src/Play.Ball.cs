/*
 * Moves the ball and predicts where it will go. CalcBall advances a BALL by one time step,
 * applying air drag, gravity, bounces, grass friction, curve and spin. Update_ball runs it on
 * m_ball each frame, reacts to the collision code left in m_nBallCollide, and then saves the ball
 * in m_ballSv. The wall and marker checks run inside CalcBall only for the live ball, and the
 * markers compare against m_ballSv, the previous frame's ball, so a line crossing is caught in one
 * frame. For prediction, GetLengthBallMove and GetIndexBallMove use closed-form
 * constant-deceleration formulas to turn step counts into distances and back; the
 * GetInterceptSpeed family builds on them to rate a player at pos0 as distance over ball time,
 * while GetInterceptPosAndIndex simulates a copy of the ball. CollideGoal checks posts, crossbar
 * and net for either goal by mirroring goal 1 onto goal 0.
 */
using UnityEngine;

public partial class Play : MonoBehaviour {
	/// <summary>
	/// Scores a dribble as a weighted sum of four terms, each capped at 1 except sd. For example,
	/// speed equal to speedPlayer gives sd 1, length 5 gives cd 0.5, speed2 twice speedPlayer gives
	/// ld 0.5, and an offside line gives od 1; outside both zones that is 1.25 + 0.4 + 0.25 + 0.5 =
	/// 2.4.
	/// </summary>
	private float GetDribbleSuccess(float speed, float speed2, float length, bool bOffsideLine, float speedPlayer) {
		float sd = Min(1f, speed / speedPlayer);
		float cd = Min(1f, length / 10f);
		float ld = Min(1f, speed2 / speedPlayer / 4f);
		float od = bOffsideLine ? 1f : 0f;

		// Only positive y adds a bonus, and it is small: at y = height/2 it adds 0.5 / 2 / 20 =
		// 0.0125.
		if (m_ball.pos.y > 0) {
			sd += m_ball.pos.y / PitchDimensions.height / 2f / 20f;
		}

		// The zones trade speed weight against length weight, from sd 0.75 / cd 1.4 when
		// IsDefendingThird holds, to 1 / 1.2 in the area, to 1.25 / 0.8 elsewhere.
		if (IsDefendingThird(0, m_ball.pos)) {
			return sd * 0.75f + cd * 1.4f + ld * 0.5f + od * 0.5f;
		} else if (IsArea(0, m_ball.pos)) {
			return sd * 1 + cd * 1.2f + ld * 0.5f + od * 0.5f;
		} else {
			return sd * 1.25f + cd * 0.8f + ld * 0.5f + od * 0.5f;
		}
	}

	/// <summary>
	/// Returns the whole number of steps a ball starting at s0 and slowing by sd per step needs to
	/// cover length, by solving length = s0·t − sd·t²/2. A zero s0 or sd is replaced by a kick
	/// speed for that length or by the default deceleration.
	/// </summary>
	private int GetIndexBallMove(float length, float s0, float sd) {
		if (s0 == 0) {
			s0 = GetKickSpeed((int)Min(15, length / 2.51f), 0, 0);
		}
		if (sd == 0) {
			sd = g_base.speedBallDownAir / 4000f + g_base.speedBallDownGrass / 2 / 2f;
		}

		float len = GetLengthBallMove(s0, sd);
		// If the ball would stop short (its stopping distance s0²/(2sd) is below length), the
		// result is instead sqrt(2·length/sd), which does not depend on s0.
		if (len < length) {
			return (int)Mathf.Sqrt(length * 2 / sd);
		} else {
			// Since (s0/sd)² = 2·len/sd, the smaller root is s0/sd − sqrt(2(len − length)/sd). For
			// example, s0 = 2 and sd = 1 give len = 2; length 1.5 gives 2 − 1 = 1, and indeed 2·1
			// − 0.5 = 1.5.
			return (int)(s0 / sd - Mathf.Sqrt((len - length) * 2 / sd));
		}
	}

	/// <summary>
	/// Returns the speed a player at pos0 needs to reach the ball on its way from pos1 to pos2, as
	/// distance over ball steps. 9999 is the "no limit" value, and the smallest candidate wins. A
	/// negative nVAngle means a dribble, and a positive one means a lofted ball whose high middle
	/// leg is handled separately.
	/// </summary>
	private float GetInterceptSpeed(Vector2 pos0, Vector2 pos1, Vector2 pos2, float speedShot, int nVAngle) {
		Vector2 pos;

		int nIndex;
		float speed;
		float speed2;
		if (nVAngle < 0) {
			// Dribble steps are taken from distance / 2.51 and clamped to 1..15, with at least 2
			// while m_ball.nKick is set.
			nIndex = Max(1, Min(15, (int)(GetLength(pos1, pos2) / 2.51f)));
			if (m_ball.nKick != 0) {
				nIndex = Max(2, nIndex);
			}
			speed = GetDribbleSpeed(nIndex, ref aiState.player);
			// Index 1501 makes GetLengthBallMove return the full stopping distance unless the ball
			// is still moving after 1501 steps, so for a dribble pos2 becomes the point where the
			// dribbled ball stops.
			pos2 = pos1 + GetUnitVector(GetAngle(pos1, pos2)) * GetLengthBallMove(1501, speed, 0);
		} else {
			nIndex = (int)Min(15, GetLength(pos1, pos2) / 2.5f);
			speed = GetKickSpeed(nIndex, speedShot, 1);
		}

		speed2 = 9999;

		if (nVAngle > 0) {
			float ball_s0 = GetBallJumpSpeed(nIndex, nVAngle);
			// h is the peak height from v²/(2g). A peak at or below 1.75 leaves the ball treated
			// as a ground pass.
			float h = ball_s0 * ball_s0 / g_base.speedBallFall / 2;
			if (h > 1.75f) {
				Vector2 pos2Sv = pos2;
				Vector2 vec = GetUnitVector(GetAngle(pos1, pos2));
				// Index at which the rising ball passes 1.75. pos2 is moved to that ground point,
				// so the shared checks below cover only the low first leg, using the air
				// deceleration speedBallDownAir/4000.
				nIndex = GetIndexBallMove(1.75f, ball_s0, g_base.speedBallFall);
				pos2 = pos1 + vec * GetLengthBallMove(nIndex, speed, g_base.speedBallDownAir / 4000f);

				// The time to the peak plus the drop of h − 1.75 gives when the ball comes back
				// down to 1.75; posDown is where that happens.
				nIndex = (int)(ball_s0 / g_base.speedBallFall) + GetIndexBallMove(h - 1.75f, 0, g_base.speedBallFall);
				Vector2 posDown = pos1 + vec * GetLengthBallMove(nIndex, speed, g_base.speedBallDownAir / 4000f);

				// If the original target lies before posDown, the second leg would run backwards,
				// so its end is pushed out to posDown.
				if (GetLength(pos1, pos2Sv) < GetLength(pos1, posDown)) {
					pos2Sv = posDown;
				}

				nIndex = GetIndexBallMove(GetLength(pos1, posDown), speed, 0);
				h = GetLength(pos0, pos2Sv, posDown);
				// Within 1 of the leg, the distance is cut tenfold, so a nearby player needs a far
				// lower speed.
				if (h < 1)
					h /= 10;
				speed2 = Min(speed2, h / nIndex);

				nIndex = GetIndexBallMove(GetLength(pos1, pos2Sv), speed, 0);
				h = GetLength(pos0, posDown, pos2Sv);
				if (h < 1)
					h /= 10;
				speed2 = Min(speed2, h / nIndex);
			}
		}

		// pos is the point the four-argument GetLength picks on pos1–pos2 for pos0. The first
		// metre of the gap is free, and n is floored at 0.001 to avoid dividing by zero.
		float len = GetLength(out pos, pos0, pos1, pos2, true);
		int n = GetIndexBallMove(GetLength(pos1, pos), speed, 0);
		speed2 = Min(speed2, Max(0, GetLength(pos0, pos) - 1) / Max(0.001f, n));

		// A meeting point at the kick spot itself cancels every candidate, the lofted ones
		// included, because it comes after them.
		if (pos == pos1) {
			speed2 = 9999;
		}

		// When pos lies strictly inside the leg, the ball's own average speed over pos1–pos2 is
		// also a cap.
		if (pos != pos1 && pos != pos2) {
			n = GetIndexBallMove(GetLength(pos1, pos2), speed, 0);
			speed2 = Min(speed2, GetLength(pos1, pos2) / Max(0.001f, n));
		}

		return speed2;
	}

	/// <summary>
	/// Same split as the overload above, but each low leg goes to GetInterceptSpeedLow, and pos
	/// returns that leg's meeting point. The rise and fall points here use the default deceleration
	/// (sd 0), not the air one.
	/// </summary>
	private float GetInterceptSpeed(out Vector2 pos, Vector2 pos0, Vector2 pos1, Vector2 pos2, float speedShot, int nVAngle) {
		float speed;
		if (nVAngle > 0) {
			int n = (int)Min(15, GetLength(pos1, pos2) / 2.5f);
			float speedBall = GetKickSpeed(n, speedShot, 1);
			float ball_s0 = GetBallJumpSpeed(n, nVAngle);
			float h = ball_s0 * ball_s0 / g_base.speedBallFall / 2;
			if (h > 1.75f) {
				Vector2 pos2Sv = pos2;
				Vector2 vec = GetUnitVector(GetAngle(pos1, pos2));
				int nIndex = GetIndexBallMove(1.75f, ball_s0, g_base.speedBallFall);
				pos2 = pos1 + vec * GetLengthBallMove(nIndex, speedBall, 0);

				nIndex = (int)(ball_s0 / g_base.speedBallFall) + GetIndexBallMove(h - 1.75f, 0, g_base.speedBallFall);
				Vector2 posDown = pos1 + vec * GetLengthBallMove(nIndex, speedBall, 0);

				if (GetLength(pos1, pos2Sv) < GetLength(pos1, posDown)) {
					pos2Sv = posDown;
				}

				speed = GetInterceptSpeedLow(out pos, pos0, pos1, pos2, speedShot);
				// A meeting at the kick spot returns before the second leg, so pos stays pos1.
				if (pos == pos1) {
					return speed;
				}
				// The second call overwrites pos, so pos is the second leg's point even when the
				// first leg gave the lower speed.
				speed = Min(speed, GetInterceptSpeedLow(out pos, pos0, posDown, pos2Sv, speedShot));
			} else {
				speed = GetInterceptSpeedLow(out pos, pos0, pos1, pos2, speedShot);
			}
		} else {
			speed = GetInterceptSpeedLow(out pos, pos0, pos1, pos2, speedShot);
		}
		return speed;
	}

	/// <summary>
	/// Single-leg form of the check above. The ball speed comes from GetKickSpeed for this leg's
	/// own length, so for the second leg of a lofted ball it is not the original kick speed.
	/// </summary>
	private float GetInterceptSpeedLow(out Vector2 pos, Vector2 pos0, Vector2 pos1, Vector2 pos2, float speedShot) {
		int n = (int)Min(15, GetLength(pos1, pos2) / 2.5f);
		float speedBall = GetKickSpeed(n, speedShot, 1);

		float speed = 9999;

		float len = GetLength(out pos, pos0, pos1, pos2, true);
		int nTime = GetIndexBallMove(GetLength(pos1, pos), speedBall, 0);
		speed = Min(speed, Max(0, GetLength(pos0, pos) - 1) / Max(0.001f, nTime));

		if (pos == pos1) {
			speed = 9999;
		}

		if (pos != pos1 && pos != pos2) {
			nTime = GetIndexBallMove(GetLength(pos1, pos2), speedBall, 0);
			speed = Min(speed, GetLength(pos1, pos2) / Max(0.001f, nTime));
		}

		return speed;
	}

	/// <summary>
	/// Runs a copy of the ball ahead in CALC_TIME steps to the first point a player running at speed
	/// can reach, a stopped ball included. index is the time of that meeting, as m_time counts it;
	/// a ball out of reach within CALC_RANGE gives where it is then.
	/// </summary>
	private void GetInterceptPosAndIndex(out int index, out Vector2 pos, ref BALL ball, int n, Vector3 posPlayer, float speed, Vector2 move) {
		// Simulating a clone leaves the caller's ball untouched, and bIsGoal false keeps CalcBall
		// from setting collision flags or running wall checks.
		BALL b = new BALL();
		b.Clone(ref ball);

		int k;
		for (k = CALC_TIME; k < CALC_RANGE; k += CALC_TIME) {
			CalcBall(ref b, CALC_TIME, false);
			// The player first drifts along his movement for the ball's time, capped at 250, as the
			// opponents do in GetAiValueKick. He reaches 0.75, as GetAiValueKicked allows, and only
			// a ball below his height (twice his centre).
			Vector2 posRun = (Vector2)posPlayer + move * Min(250, k);
			if (Max(0, GetLength(posRun, (Vector2)b.pos) - 0.75f) <= speed * k && Mathf.Abs(b.pos.z - posPlayer.z) < posPlayer.z) {
				break;
			}
		}
		// With no break, k ends at the first multiple of CALC_TIME at or past CALC_RANGE, which is
		// what the summary calls out of reach.
		index = m_time + k;
		pos = b.pos;
	}

	private void Start_ball() {
		//ボール初期化
		m_ball.pos.x = 0;
		m_ball.pos.y = 0;
		// The ball starts resting on the ground: z equal to its radius is the contact height
		// CalcBall tests.
		m_ball.pos.z = g_base.fBallSize / 2f;
		m_ball.jump = 0;
		// The heading points opposite to 22.5°, and speed 0 keeps the ball still until kicked.
		m_ball.vec = -GetUnitVector(22.5f / 180f * Mathf.PI);
		m_ball.speed = 0;
	}

	private void Update_ball() {
		// CalcBall sets m_nBallCollide: 1 for a hard bounce and 2 for a wall. CollideGoal sets 4
		// for a post or crossbar; all three are set only outside virtual mode.
		CalcBall(ref m_ball, m_timeDelta, true);

		if (m_nBallCollide != 0) {
			CollideBall();
		}

		// A wall or post hit ends the kick state, but a ground bounce (1) keeps it.
		if (m_nBallCollide == 2 || m_nBallCollide == 4) {
			m_ball.nKick = 0;
		}
		// The flag is cleared every frame, so a code never carries over into the next update.
		m_nBallCollide = 0;

		if (g_play.nTime != PLAY.STAGEEND) {
			CheckThroughBall();
		}

		// Saved last, so that on the next frame the marker checks see this frame's position as the
		// one before.
		m_ballSv.Clone2(ref m_ball); // 前Updateのボールを記録
	}

	//
	// ボールアップデート
	//
	private void CalcBall(ref BALL ball, int timeDelta, bool bIsGoal) {
		// direction is the velocity angle from straight down, so sin is the horizontal share and
		// cos the vertical share of the drag term.
		float direction = Mathf.Atan2(ball.speed, -ball.jump);
		ball.speed -= ball.speed * Pow2(g_base.speedBallDownAir) * timeDelta * Mathf.Sin(direction);
		// Curve decays by a fixed factor per call, whatever timeDelta is, and by a further 1.015
		// each call while on the ground.
		ball.curve /= (1 + 0.0005f);

		if (ball.pos.z <= g_base.fBallSize / 2) {
			// Only a fall faster than ten steps of gravity bounces. A slower fall is stopped dead,
			// so the ball settles instead of bouncing forever.
			if (ball.jump < -g_base.speedBallFall * timeDelta * 10) {
				if (bIsGoal && !m_bVirtual) {
					m_nBallCollide = 1;
				}
				// Spin is set from ground speed at impact. The rebound keeps fBallBoundRatio of
				// the fall speed, and ground speed loses the new jump times fBallSkidRatio.
				ball.drive = ball.speed * timeDelta * 7.5f / 16f;
				ball.jump = -ball.jump * g_base.fBallBoundRatio;
				ball.speed -= ball.jump * g_base.fBallSkidRatio;
			} else if (ball.jump < 0) {
				ball.jump = 0;
			}

			ball.pos.z = g_base.fBallSize / 2;
			ball.speed -= g_base.speedBallDownGrass * timeDelta;
			ball.curve /= (1 + 0.015f);
			// Below this speed, drive follows speed directly (rolling); above it, drive decays
			// slowly.
			if (ball.speed < 95 / 16f / 1000f) {
				ball.drive = ball.speed * 5f / 1.45f;
			} else {
				ball.drive /= (1 + 0.002f);
			}
		}
		// Friction and skid can overshoot below zero, so speed is clamped here.
		if (ball.speed < 0) {
			ball.speed = 0;
		}

		ball.jump += ball.jump * Pow2(g_base.speedBallDownAir) * timeDelta * Mathf.Cos(direction);
		ball.jump -= g_base.speedBallFall * timeDelta;
		if (ball.pos.z > 0.5f) {
			// Drive pulls the ball down only while it is higher than 0.5.
			ball.jump -= ball.drive / 2000f / 16f;
		}

		ball.vec = GetUnitVector(GetAngle(ball.vec) + ball.curve * timeDelta);
		Vector3 posOld = ball.pos;
		ball.pos.x += ball.vec.x * ball.speed * timeDelta;
		ball.pos.y += ball.vec.y * ball.speed * timeDelta;
		ball.pos.z += ball.jump * timeDelta;

		// ボールの回転角度を計算
		if (Mathf.Abs(ball.curve * 100) < Mathf.Abs(ball.drive)) {
			ball.angleRoll += ball.drive * timeDelta;
		} else {
			ball.angleRoll += ball.curve * 100 * timeDelta;
		}

		// 角度を0から2πの範囲に調整
		if (ball.angleRoll < 0) {
			ball.angleRoll += Mathf.PI * 2;
		}
		if (ball.angleRoll > Mathf.PI * 2) {
			ball.angleRoll -= Mathf.PI * 2;
		}

		// Wall and marker checks run only for the live ball. The markers also need the last touch
		// to be team 0 and the stage to be neither ended nor failed.
		if (bIsGoal) {
			CollideStudium(ref ball);

			if (m_nLastBallTouch == 0 && g_play.nTime != PLAY.STAGEEND && g_play.nTime != PLAY.STAGEFAILED) {
				CollideRondoMarker(ref ball);
			}
		}
	}

	private void CollideStudium(ref BALL ball) {
		// timeKick −1 marks a ball that went over a wall, and after that no wall check runs for
		// it.
		if (ball.timeKick == -1) {
			return;
		}

		if (ball.pos.x < -PitchDimensions.widthWallArea / 2) {
			if (ball.pos.z < PitchDimensions.lengthWallArea) {
				if (!m_bVirtual) {
					m_nBallCollide = 2;
				}
				// The overshoot is mirrored back inside. For example, 0.3 past the
				// −widthWallArea/2 wall puts x at 0.3 inside it. A ball at or above lengthWallArea
				// in z is not reflected but marked as over.
				ball.pos = new Vector3(-PitchDimensions.widthWallArea / 2 - (ball.pos.x + PitchDimensions.widthWallArea / 2), ball.pos.y, ball.pos.z);
				ball.vec.x *= -1;
			} else {
				ball.timeKick = -1;
			}
		} else if (ball.pos.x > PitchDimensions.widthWallArea / 2) {
			if (ball.pos.z < PitchDimensions.lengthWallArea) {
				if (!m_bVirtual) {
					m_nBallCollide = 2;
				}
				ball.pos = new Vector3(PitchDimensions.widthWallArea / 2 - (ball.pos.x - PitchDimensions.widthWallArea / 2), ball.pos.y, ball.pos.z);
				ball.vec.x *= -1;
			} else {
				ball.timeKick = -1;
			}
		}

		if (ball.pos.y < -PitchDimensions.heightWallArea / 2) {
			if (ball.pos.z < PitchDimensions.lengthWallArea) {
				if (!m_bVirtual) {
					m_nBallCollide = 2;
				}
				ball.pos = new Vector3(ball.pos.x, -PitchDimensions.heightWallArea / 2 - (ball.pos.y + PitchDimensions.heightWallArea / 2), ball.pos.z);
				ball.vec.y *= -1;
			} else {
				ball.timeKick = -1;
			}
		} else if (ball.pos.y > PitchDimensions.heightWallArea / 2) {
			if (ball.pos.z < PitchDimensions.lengthWallArea) {
				if (!m_bVirtual) {
					m_nBallCollide = 2;
				}
				ball.pos = new Vector3(ball.pos.x, PitchDimensions.heightWallArea / 2 - (ball.pos.y - PitchDimensions.heightWallArea / 2), ball.pos.z);
				ball.vec.y *= -1;
			} else {
				ball.timeKick = -1;
			}
		}

		// The slowdown and the copy into both teams' balls depend on the shared flag, which is set
		// only outside virtual mode.
		if (m_nBallCollide == 2) {
			ball.speed *= 0.75f;
			m_team_[0].ball.Clone(ref ball);
			m_team_[1].ball.Clone(ref ball);
		}
	}

	private void CollideRondoMarker(ref BALL ball) {
		bool hitFlag = false;

		// A hit counts only on the frame the ball crosses out, since m_ballSv, the previous
		// frame's ball, must still be inside.
		if (ball.pos.x < -m_widthWarmup / 2 && !(m_ballSv.pos.x < -m_widthWarmup / 2)) {
			// Below nRondoScore 240 every crossing is a hit and reflects. From 240 on, only a ball
			// under 0.5 hits, and a kicked ball (nKick set) is slowed and copied to both teams but
			// passes through.
			if (ball.pos.z < 0.5f || GameState.nRondoScore < 240) {
				hitFlag = true;
				if (ball.nKick == 0 || GameState.nRondoScore < 240) {
					ball.pos = new Vector3(-m_widthWarmup / 2 - (ball.pos.x + m_widthWarmup / 2), ball.pos.y, ball.pos.z);
					ball.vec.x *= -1;
				}
			}
		} else if (ball.pos.x > m_widthWarmup / 2 && !(m_ballSv.pos.x > m_widthWarmup / 2)) {
			if (ball.pos.z < 0.5f || GameState.nRondoScore < 240) {
				hitFlag = true;
				if (ball.nKick == 0 || GameState.nRondoScore < 240) {
					ball.pos = new Vector3(m_widthWarmup / 2 - (ball.pos.x - m_widthWarmup / 2), ball.pos.y, ball.pos.z);
					ball.vec.x *= -1;
				}
			}
		}

		if (ball.pos.y < -m_heightWarmup / 2 && !(m_ballSv.pos.y < -m_heightWarmup / 2)) {
			if (ball.pos.z < 0.5f || GameState.nRondoScore < 240) {
				hitFlag = true;
				if (ball.nKick == 0 || GameState.nRondoScore < 240) {
					ball.pos = new Vector3(ball.pos.x, -m_heightWarmup / 2 - (ball.pos.y + m_heightWarmup / 2), ball.pos.z);
					ball.vec.y *= -1;
				}
			}
		} else if (ball.pos.y > m_heightWarmup / 2 && !(m_ballSv.pos.y > m_heightWarmup / 2)) {
			if (ball.pos.z < 0.5f || GameState.nRondoScore < 240) {
				hitFlag = true;
				if (ball.nKick == 0 || GameState.nRondoScore < 240) {
					ball.pos = new Vector3(ball.pos.x, m_heightWarmup / 2 - (ball.pos.y - m_heightWarmup / 2), ball.pos.z);
					ball.vec.y *= -1;
				}
			}
		}

		if (hitFlag) {
			ball.speed *= 0.75f;
			m_team_[0].ball.Clone(ref ball);
			m_team_[1].ball.Clone(ref ball);
		}
	}

	private void CollideShotMarker(ref BALL ball) {
		bool hitFlag = false;

		if (ball.pos.x < -m_widthWarmup / 2 && !(m_ballSv.pos.x < -m_widthWarmup / 2)) {
			if (ball.pos.z < 0.5f || GameState.nRondoScore < 240) {
				hitFlag = true;
				if (ball.nKick == 0 || GameState.nRondoScore < 240) {
					ball.pos = new Vector3(-m_widthWarmup / 2 - (ball.pos.x + m_widthWarmup / 2), ball.pos.y, ball.pos.z);
					ball.vec.x *= -1;
				}
			}
		} else if (ball.pos.x > m_widthWarmup / 2 && !(m_ballSv.pos.x > m_widthWarmup / 2)) {
			if (ball.pos.z < 0.5f || GameState.nRondoScore < 240) {
				hitFlag = true;
				if (ball.nKick == 0 || GameState.nRondoScore < 240) {
					ball.pos = new Vector3(m_widthWarmup / 2 - (ball.pos.x - m_widthWarmup / 2), ball.pos.y, ball.pos.z);
					ball.vec.x *= -1;
				}
			}
		}

		// Unlike the side lines, this line is crossed upward, from below −height/2 +
		// m_heightWarmup, and the ball is set onto the line instead of mirrored.
		if (ball.pos.y > -PitchDimensions.height / 2 + m_heightWarmup && m_ballSv.pos.y < -PitchDimensions.height / 2 + m_heightWarmup) {
			if (ball.pos.z < 0.5f || GameState.nRondoScore < 240) {
				hitFlag = true;
				if (ball.nKick == 0 || GameState.nRondoScore < 240) {
					ball.pos = new Vector3(ball.pos.x, -PitchDimensions.height / 2 + m_heightWarmup, ball.pos.z);
					ball.vec.y *= -1;
				}
			}
		}

		if (hitFlag) {
			ball.speed *= 0.75f;
			m_team_[0].ball.Clone(ref ball);
			m_team_[1].ball.Clone(ref ball);
		}
	}

	private void CollideGoal(ref BALL ball, int n, Vector3 posOld) {
		bool hitPoleFlag = false;

		// Goal 1 is turned half a turn onto goal 0 so one set of checks serves both. The matching
		// flip at the end must always run, or the ball is left mirrored.
		if (n == 1) {
			posOld.x *= -1;
			posOld.y *= -1;

			ball.pos.x *= -1;
			ball.pos.y *= -1;
			ball.vec.x *= -1;
			ball.vec.y *= -1;
		}

		// Post and net checks run only within widthGoal·0.75 of the goal position.
		if (GetLength(GetGoalPos(0), (Vector2)ball.pos) < PitchDimensions.widthGoal / 2 * 1.5f) {
			if (IsHitGoalPost(ref ball, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2 - 0.06f, 0.06f))
				|| IsHitGoalPost(ref ball, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2 + 0.06f, 0.06f))) {
				if (!m_bVirtual) {
					m_nBallCollide = 4;
				}
				hitPoleFlag = true;
			} else if (IsHitCrossBar(ref ball, GetGoalPos(0) + new Vector2(-PitchDimensions.lengthGoal - 0.06f, 0.06f))) {
				if (!m_bVirtual) {
					m_nBallCollide = 4;
				}
				hitPoleFlag = true;
			}

			Vector3 a, b, c, d;
			Vector3 posOldSv = posOld;
			Vector3 posSv = ball.pos;
			a = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, PitchDimensions.lengthGoal);
			b = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, PitchDimensions.lengthGoal);
			c = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, 0);
			d = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, 0);
			// The ball crossed the goal-mouth plane (y = height/2, between the posts, z up to
			// lengthGoal). The goal is credited to the last toucher, and the fire effect plays
			// only on first entry with no kick state.
			if (IsThroughPlane(ref a, ref b, ref c, ref d, ref posOldSv, ref posSv)) {
				if (ball.nInGoal_[n] == 0 && ball.nKick == 0) {
					m_posBallFire = ball.pos;
					if (n == 1) {
						m_posBallFire.x *= -1;
						m_posBallFire.y *= -1;
					}
					StartCoroutine("coShowBallFire");
				}

				ball.nInGoal_[n] = 1;
				m_nScoreTeam = m_nLastBallTouch;
				m_nScorePlayer = m_nLastBallTouchPlayer;
			}
			a = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, PitchDimensions.lengthGoal);
			b = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, PitchDimensions.lengthGoal);
			c = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, 0);
			d = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, 0);
			// The planes are tested in order, and each later hit overwrites nInGoal_: 2 and 3 are
			// the x = ±widthGoal/2 sides, 4 is the plane at y = height/2 + heightGoal, and 5 is
			// the z = lengthGoal top. These also clear nKick.
			if (IsThroughPlane(ref a, ref b, ref c, ref d, ref posOldSv, ref posSv)) {
				ball.nInGoal_[n] = 2; ball.nKick = 0;
			}
			a = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, PitchDimensions.lengthGoal);
			b = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, PitchDimensions.lengthGoal);
			c = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, 0);
			d = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, 0);
			if (IsThroughPlane(ref a, ref b, ref c, ref d, ref posOldSv, ref posSv)) {
				ball.nInGoal_[n] = 3; ball.nKick = 0;
			}
			a = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, PitchDimensions.lengthGoal);
			b = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, PitchDimensions.lengthGoal);
			c = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, 0);
			d = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, 0);
			if (IsThroughPlane(ref a, ref b, ref c, ref d, ref posOldSv, ref posSv)) {
				ball.nInGoal_[n] = 4; ball.nKick = 0;
			}
			a = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, PitchDimensions.lengthGoal);
			b = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2 + PitchDimensions.heightGoal, PitchDimensions.lengthGoal);
			c = new Vector3(-PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, PitchDimensions.lengthGoal);
			d = new Vector3(PitchDimensions.widthGoal / 2, PitchDimensions.height / 2, PitchDimensions.lengthGoal);
			if (IsThroughPlane(ref a, ref b, ref c, ref d, ref posOldSv, ref posSv)) {
				ball.nInGoal_[n] = 5; ball.nKick = 0;
			}
		}

		// 90° is the "no deflection" value; any other angle is the net surface direction that the
		// code below bounces off.
		float angle = 90 / 180f * Mathf.PI;

		if (ball.nInGoal_[n] == 1) {
			// A ball back out in front of the mouth is no longer in the goal.
			if (ball.pos.y < PitchDimensions.height / 2) {
				ball.nInGoal_[n] = 0;
			} else {
				// Outside the box past its far end or sides, the surface angle is averaged from
				// the angles to two goal corners.
				if (ball.pos.y > PitchDimensions.height / 2 + PitchDimensions.heightGoal && ball.pos.x < -PitchDimensions.widthGoal / 2) {
					angle = (GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, 0)))
						+ GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal)))) / 2;
				} else if (ball.pos.y > PitchDimensions.height / 2 + PitchDimensions.heightGoal && ball.pos.x > PitchDimensions.widthGoal / 2) {
					angle = (GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal)))
						+ GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, 0)))) / 2;
				} else if (ball.pos.y > PitchDimensions.height / 2 + PitchDimensions.heightGoal) {
					angle = (GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, 0)))
						+ GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, 0)))) / 2;
				} else if (ball.pos.x < -PitchDimensions.widthGoal / 2) {
					angle = (GetCalcAngle(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, 0)))
						+ GetCalcAngle(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal)))) / 2;
				} else if (ball.pos.x > PitchDimensions.widthGoal / 2) {
					angle = (GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, 0)))
						+ GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal)))) / 2;
				} else {
					angle = 90 / 180f * Mathf.PI;
				}

				// The first deflection of a kicked ball clears nKick and plays the fire effect at
				// its unmirrored position.
				if (angle != 90 / 180f * Mathf.PI && ball.nKick != 0) {
					ball.nKick = 0;
					m_posBallFire = ball.pos;
					if (n == 1) {
						m_posBallFire.x *= -1;
						m_posBallFire.y *= -1;
					}
					StartCoroutine("coShowBallFire");
				}
			}
		}
		if (ball.nInGoal_[n] == 2) {
			// States 2 to 5 reset once the ball leaves the box, and otherwise take that wall's
			// angle; state 5 never sets one.
			if (ball.pos.x > PitchDimensions.widthGoal / 2 || ball.pos.y < PitchDimensions.height / 2 || ball.pos.y > PitchDimensions.height / 2 + PitchDimensions.heightGoal || ball.pos.z > PitchDimensions.lengthGoal) {
				ball.nInGoal_[n] = 0;
			} else {
				angle = (GetCalcAngle(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, 0)))
					+ GetCalcAngle(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal)))) / 2;
			}
		}
		if (ball.nInGoal_[n] == 3) {
			if (ball.pos.x < -PitchDimensions.widthGoal / 2 || ball.pos.y < PitchDimensions.height / 2 || ball.pos.y > PitchDimensions.height / 2 + PitchDimensions.heightGoal || ball.pos.z > PitchDimensions.lengthGoal) {
				ball.nInGoal_[n] = 0;
			} else {
				angle = (GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, 0)))
					+ GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal)))) / 2;
			}
		}
		if (ball.nInGoal_[n] == 4) {
			if (ball.pos.y > PitchDimensions.height / 2 + PitchDimensions.heightGoal || ball.pos.x < -PitchDimensions.widthGoal / 2 || ball.pos.x > PitchDimensions.widthGoal / 2 || ball.pos.z > PitchDimensions.lengthGoal) {
				ball.nInGoal_[n] = 0;
			} else {
				angle = (GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal * 2)))
					+ GetCalcAngle2(GetAngle(ball.pos, GetGoalPos(0) + new Vector2(-PitchDimensions.widthGoal / 2, PitchDimensions.lengthGoal * 2)))) / 2;
			}
		}
		if (ball.nInGoal_[n] == 5) {
			if (ball.pos.z > PitchDimensions.lengthGoal || ball.pos.x < -PitchDimensions.widthGoal / 2 || ball.pos.x > PitchDimensions.widthGoal / 2 || ball.pos.y < PitchDimensions.height / 2 || ball.pos.y > PitchDimensions.height / 2 + PitchDimensions.heightGoal) {
				ball.nInGoal_[n] = 0;
			}
		}

		if (ball.nInGoal_[n] != 0 && angle != 90 / 180f * Mathf.PI) {
			float rev = GetCalcAngle(angle + Mathf.PI);
			float ballAngle = GetCalcAngle(GetAngle(ball.vec));
			float ang = GetCalcAngle(rev - ballAngle);

			// With |ang| under 90°, the velocity is split along and across the surface. The along
			// part keeps 0.9 and the across part 0.85 for the mouth or 0.75 for other walls. A
			// nearly zero across part reverses its direction.
			if (Mathf.Abs(ang) < 90 / 180f * Mathf.PI) {
				Vector2 v1 = GetUnitVector(rev - 90 / 180f * Mathf.PI) * ball.speed * Mathf.Sin(ang) * 0.9f;
				Vector2 v2;
				if (ball.nInGoal_[n] == 1) {
					v2 = GetUnitVector(rev) * ball.speed * Mathf.Cos(ang) * 0.85f;
				} else {
					v2 = GetUnitVector(rev) * ball.speed * Mathf.Cos(ang) * 0.75f;
				}
				ball.vec = GetUnitVector(GetAngle(v1 + v2));
				ball.speed = GetLength(v1 + v2);

				if (GetLength(v2) < 10f / 16 / 1000f) {
					ball.vec = GetUnitVector(GetAngle(-v2));
				}

				if (ball.pos.z <= PitchDimensions.lengthGoal) {
					// The lift shrinks as the ball goes deeper in y past height/2 + heightGoal.
					// For example, 1 past gives fall/3, and 3 or more past gives the full fall
					// value.
					ball.jump += g_base.speedBallFall / Mathf.Max(1f, 4f - (ball.pos.y - (PitchDimensions.height / 2 + PitchDimensions.heightGoal)));
				}

			} else {
				// Otherwise only the direction is rebuilt, and speed gets a small fixed boost.
				Vector2 v1 = GetUnitVector(-rev - 90 / 180f * Mathf.PI) * ball.speed * Mathf.Sin(ang);
				Vector2 v2 = GetUnitVector(rev) * ball.speed * Mathf.Cos(ang);
				ball.vec = GetUnitVector(GetAngle(v1 + v2));

				ball.speed += 12f / 16 / 1000 / 16;
			}
		}

		if (ball.nInGoal_[n] != 0 && ball.pos.z > PitchDimensions.lengthGoal) {
			// Above lengthGoal inside a goal state, an extra downward pull grows near the top. For
			// example, 0.5 above gives fall/3.5, and 3 or more above gives the full value.
			ball.jump -= g_base.speedBallFall / Mathf.Max(1f, 4f - (ball.pos.z - PitchDimensions.lengthGoal));
		}

		if (hitPoleFlag) {
			// A post or crossbar halves speed and ends the kick. In mode 0 the camera switches,
			// using nLookL when nLookAngle is 1 and LookVertical otherwise.
			ball.speed *= 0.5f;
			ball.nKick = 0;

			if (m_nMode == 0) {
				if (GameState.nLookAngle == 1) {
					ChangeCamera(GameState.nLookL, GameState.nLookAngle, DURATION_CHANGECAMERA);
				} else {
					ChangeCamera(GameState.LookVertical, GameState.nLookAngle, DURATION_CHANGECAMERA);
				}
			}
		}

		if (n == 1) {
			posOld.x *= -1;
			posOld.y *= -1;

			ball.pos.x *= -1;
			ball.pos.y *= -1;
			ball.vec.x *= -1;
			ball.vec.y *= -1;
		}
	}

	/// <summary>
	/// Distance after index steps with speed falling by sd each step: the mean of start and end
	/// speed times the step count. For example, s0 = 2, sd = 1 and index 1 give (2 + 1)·1/2 = 1.5.
	/// If the ball would stop before index steps, the full stopping distance is returned.
	/// </summary>
	private float GetLengthBallMove(int index, float s0, float sd) {
		if (sd == 0) {
			sd = g_base.speedBallDownAir / 4000f + g_base.speedBallDownGrass / 2 / 2f;
		}

		if (s0 / sd < index) {
			return GetLengthBallMove(s0, sd);
		} else {
			return (s0 + (s0 - index * sd)) * index / 2f;
		}
	}

	/// <summary>
	/// Full stopping distance s0²/(2sd). For example, s0 = 2 and sd = 1 give 2.
	/// </summary>
	private float GetLengthBallMove(float s0, float sd) {
		if (sd == 0) {
			sd = g_base.speedBallDownAir / 4000f + g_base.speedBallDownGrass / 2 / 2f;
		}

		return s0 * (s0 / sd) / 2f;
	}

	private bool IsHitGoalPost(ref BALL ball, Vector2 pos) {
		// The same 0.06 offset that CollideGoal adds to post positions is added to lengthGoal
		// here.
		return IsHitPole(ref ball, pos, PitchDimensions.lengthGoal + 0.06f, 0.06f);
	}
}
