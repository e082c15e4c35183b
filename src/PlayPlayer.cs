using UnityEngine;
using g_ = GameState;
using g_ct = PitchDimensions;

public partial class Play : MonoBehaviour {
	/// <summary>
	/// Updates the player(called from UpdatePlayerAll(), and called by CreatePlayerAll() and UpdateGamePlayer_Curve())
	/// </summary>
	/// <param name="player">Player.</param>
	/// <param name="n">N.</param>
	/// <param name="i">The index.</param>
	private void UpdatePlayer(ref PLAYER player, int n, int i, int nUp) {
		// Body height 身長
		player.param.height = 1.75f;

		// Decide the body type of the character from physical values. 身体タイプ	
		player.param.jump1 = 0.17f / 64.0f;

		// Speed フィールド上走行速度＝スピード
		int nSpeed, nFactorSpeed;
		nSpeed = g_.player_[g_.nTeam_[n], i].nSpeed;	// decided with the same index as the field player's one
	
		// The stored speed read above is always overwritten: side 0 uses 1 and side 1 uses -13
		// before any stage change.
		if (n == 0) {
			nSpeed = 1;
		} else {
			nSpeed = -13;
		}

		// Modify for MC tool
		if (n == 1) {
			// The same mixed-radix decoding of nRondoScore as SetRondoStage, so both must change
			// together.
			int nStage = g_.nRondoScore / (4 * 3 * 10);
			int nSubStage = g_.nRondoScore / (3 * 10) % 4;
			int nRound = g_.nRondoScore / 10 % 3;
			if ((nStage == 0) && (nSubStage == 1)) {
				if (nRound == 0) {
					nSpeed = -23;
				} else if (nRound == 1) {
					nSpeed = -23;
				} else if (nRound == 2) {
					nSpeed = -18;
				}
			}

			// Position 3 on side 1 overrides the sub-stage-based speed for stages 0 to 2; later
			// stages keep -13.
			if (player.nPosition == 3) {
				switch (nStage) {
				case 0: nSpeed = -23; break;
				case 1: nSpeed = -20; break;
				case 2: nSpeed = -17; break;
				}
			}
		}

		nFactorSpeed = nSpeed;
		nFactorSpeed += nUp;
		player.param.speed1 = 280f / 64000;
		player.param.speed2 = 300f / 64000;
		player.param.speed3 = 320f / 64000;
		// Each step of the factor shifts speed by 2.5%; a factor of -13 gives 1 - 0.325 = 0.675 of
		// base, and any factor at or below -40 makes speed zero or negative.
		player.param.speed1 *= 1.0f + 0.025f * nFactorSpeed;
		player.param.speed2 *= 1.0f + 0.025f * nFactorSpeed;
		player.param.speed3 *= 1.0f + 0.025f * nFactorSpeed;

		// Stride length LENGTH of PLAYER using ANIM フィールド上の走るアニメに使用するストライド長
		player.param.lengthAnim1 = 2.20f;
		player.param.lengthAnim2 = 2.225f;
		player.param.lengthAnim3 = 2.25f;
		
		int nLengthAnim;
		nLengthAnim = g_.player_[g_.nTeam_[n], i].nLengthAnim;	// decided with the same index as the field player's one
		if (n == 1) {
			nLengthAnim = -13;
		}
		nFactorSpeed = nLengthAnim;
		nFactorSpeed += nUp;
		// Stride scales by 0.5% per step around 1.025; a factor of -13 gives 0.96.
		player.param.lengthAnim1 *= 1.025f + 0.005f * nFactorSpeed;
		player.param.lengthAnim2 *= 1.025f + 0.005f * nFactorSpeed;
		player.param.lengthAnim3 *= 1.025f + 0.005f * nFactorSpeed;

		// Rhythm PLAYER
		player.param.rhythm1 = 0.65f;
		player.param.rhythm2 = 0.70f * 2.0f;
		
		// Acceleration フィールド上走行加速度＝加速
		int nAccelerate, nFactorAccelerate;
		nAccelerate = g_.player_[g_.nTeam_[n], i].nAccelerate;	// decided with the same index as the field player's one
		if (n == 1) {
			nAccelerate = -13;
		}
		nFactorAccelerate = nAccelerate;
		nFactorAccelerate += nUp;
		player.param.accelerate1 = 2.578125e-05f;
		player.param.accelerate2 = 2.9296874e-05f;
		// Acceleration is 1.4 times base at factor 0; at -13 it is 1.075 times.
		player.param.accelerate1 *= 1.4f + 0.025f * nFactorAccelerate;
		player.param.accelerate2 *= 1.4f + 0.025f * nFactorAccelerate;

		// Speed while leading 走行速度＝ドリブル
		int nDribble, nFactorDribble;
		nDribble = g_.player_[g_.nTeam_[n], i].nDribble;	// decided with the same index as the field player's one
		if (n == 1) {
			nDribble = -13;
		}
		nFactorDribble = nDribble;
		nFactorDribble += nUp;
	
		player.param.speedDribble1 = 270f / 64000;
		player.param.speedDribble2 = 270f / 64000;
		// Dribble speed changes 1.65% per step; a factor of -13 gives about 0.79 of base.
		player.param.speedDribble1 *= 1.0f + 0.0165f * nFactorDribble;
		player.param.speedDribble2 *= 1.0f + 0.0165f * nFactorDribble;

		// Length used for dribble / defence
		int nSpeedDF;
		// Dribble and defence reach reuse the stored speed stat, not a separate one, at 5% per
		// step; -13 gives 0.35.
		nSpeedDF = g_.player_[g_.nTeam_[n], i].nSpeed;	// decided with the same index as the field player's one
		if (n == 1) {
			nSpeedDF = -13;
		}
		nFactorDribble = nSpeedDF;
		nFactorDribble += nUp;
		player.param.lengthDribble = 1.0f;
		player.param.lengthDefence = 1.0f;
		player.param.lengthDribble *= 1.0f + 0.05f * nFactorDribble;
		player.param.lengthDefence *= 1.0f + 0.05f * nFactorDribble;

		// Speed of kicked ball
		int nShot, nFactorShot;
		nShot = g_.player_[g_.nTeam_[n], i].nShot;	// decided with the same index as the field player's one
		if (n == 1) {
			nShot = -13;
		}
		nFactorShot = nShot;
		nFactorShot += nUp;
		// Kick speed comes from GetKickSpeed and is then scaled 2.5% per shot step.
		player.param.speedShot = GetKickSpeed(8, 0.0f, n);
		player.param.speedShot *= 1.0f + 0.025f * nFactorShot;

		// Speed of track adjustment
		player.speedAdjustTrack = 1.0f;

		// Anim's length of the player selected state
		player.lengthAnim = player.param.lengthAnim2;
	}
	/// <summary>
	/// Calculates the player.
	/// </summary>
	/// <param name="input">Input.</param>
	/// <param name="team">Team.</param>
	/// <param name="player">Player.</param>
	/// <param name="timeDelta">Time delta.</param>
	private void CalcPlayer(ref INPUTDATA input, ref TEAM team, ref PLAYER player, int timeDelta) {
		// Actions run repeatedly until the state reaches 27 or more; CalcPlayerAction must raise
		// nState on some path or this loop never ends.
		while (player.nState < 27) {
			// "PS_ANIM's value is 27". Doing final calculation until it exceeds
			CalcPlayerAction(ref input, ref team, ref player, timeDelta);
		}

		// Final calculation
		CalcPlayerStay(ref input, ref team, ref player, timeDelta);
		
		// Physics calcution
		CalcPlayerPhysics(ref team, ref player, timeDelta);

		// Virtual(bVirtual is true in case of calc)
		if (m_bVirtual == false) {
			// Animation is skipped during virtual calculation so that predictive runs do not
			// change what is shown.
			CalcPlayerAnim(ref team, ref player, timeDelta);
		}
	}
	/// <summary>
	/// Collides the studium.
	/// </summary>
	/// <returns><c>true</c>, if studium was collided, <c>false</c> otherwise.</returns>
	/// <param name="player">Player.</param>
	private bool CollideStudium(ref PLAYER player) {
		// In time states 1, 3 and 9 no wall check is done and players may stand outside the area.
		switch (g_play.nTime) {
		case 1:
		case 3:
		case 9:
			return false;
		}

		bool bColide = false;
		
		if (player.pos.x < -g_ct.widthWallArea / 2) {
			// The overshoot past the wall is mirrored back inside; a single bounce assumes the
			// overshoot is less than the area width.
			player.pos.Set(-g_ct.widthWallArea / 2 - (player.pos.x + g_ct.widthWallArea / 2), player.pos.y, player.pos.z);
			bColide = true;
			player.move.x *= -1.0f;
		}
		else if (player.pos.x > g_ct.widthWallArea / 2) {
			player.pos.Set(g_ct.widthWallArea / 2 - (player.pos.x - g_ct.widthWallArea / 2), player.pos.y, player.pos.z);
			bColide = true;
			player.move.x *= -1.0f;
		}

		if (player.pos.y < -g_ct.heightWallArea / 2) {
			player.pos.Set(player.pos.x, -g_ct.heightWallArea / 2 - (player.pos.y + g_ct.heightWallArea / 2), player.pos.z);
			bColide = true;
			player.move.y *= -1.0f;
		}
		else if (player.pos.y > g_ct.heightWallArea / 2) {
			player.pos.Set(player.pos.x, g_ct.heightWallArea / 2 - (player.pos.y - g_ct.heightWallArea / 2), player.pos.z);
			bColide = true;
			player.move.y *= -1.0f;
		}
		
		if (bColide) {
			// Any bounce on either axis halves the whole movement vector, once per call.
			player.move *= 0.5f;
		}

		return bColide;
	}
	/// <summary>
	/// Gets the height of the player.
	/// </summary>
	/// <returns>The player height.</returns>
	/// <param name="player">Player.</param>
	private float GetPlayerHeight(ref PLAYER player) {
		float fHeight;
		// A lean past 45 degrees treats the player as lying down, at a third of full height.
		if (Mathf.Abs(player.angleLean) > Mathf.PI / 4) {
			fHeight = player.param.height / 3;
		} else {
			fHeight = player.param.height;
			// Motions 20 and 35 only lower the height while their animation time window covers the
			// current time.
			if ((player.timeAnimBegin <= m_time) && (m_time <= player.timeAnimEnd)) {
				switch (player.nAnimMotion) {
				case 20:
				case 35:
					fHeight = player.param.height * 2 / 3;	// under
					break;
				}
			}
		}
		return fHeight;
	}
	/// <summary>
	/// Sets the players up for the round: who takes part (SetRondoStage), their stats, roles and
	/// rondo spots, kit and first animation. Players left out of the round are hidden.
	/// </summary>
	private void Start_player() {
		SetRondoStage();
		for (int n = 0; n < 2; n++) {
			for (int i = 0; i < m_nPlayerCount_[n]; i++) {
				PLAYER player = m_player_[n, i];
				player.n = n;
				player.i = i;
				UpdatePlayer(ref m_player_[n, i], n, i, 0);
				player.nPosition = m_formation_[n].nPosition_[i];
				for (int k = 0; k < 20; k++) {
					player.posPosition_[k] = m_formation_[n].posPosition_[i, k];
				}
				// The rondo table gives each spot at twice its distance from the centre of the
				// square.
				player.posPosition_[0] = GetRondoFormation(ref m_team_[n], ref m_player_[n, i], n, i) / 2f;
				player.pos = new Vector3(player.posPosition_[0].x, player.posPosition_[0].y, player.param.height / 2f);
				player.posMoveTo = player.posPosition_[0];
				player.vec = GetUnitVector(GetAngle(player.posPosition_[0], Vector2.zero));
				player.nMarker = -1;
				player.param.nMesh = g_.player_[g_.nTeam_[n], i].nMesh;
				player.param.nNumber = i + 1;
				// The kit the team wears picks the column of the texture atlas.
				player.param.nTexture = m_team_[n].param.bHome ? g_.team_[g_.nTeam_[n]].nColor_1 : g_.team_[g_.nTeam_[n]].nColor_2;
				Texture texture = m_meshPlayer2_[n, i].renderer.material.mainTexture;
				SetPlayerTexture(n, i, ref texture);
				player.nAnimTrack = -1;
				SetAnimTrack(n, i, 0);
				if (i >= m_nPlayerCount2_[n]) {
					m_meshPlayer_[n, i].SetActive(false);
					if (m_meshFace_[n, i] != null) {
						m_meshFace_[n, i].SetActive(false);
					}
				}
			}
		}
	}
	/// <summary>
	/// Each frame: both teams' commands, then every player taking part, then the players who run
	/// into each other. Each team's own copy of the ball moves on as the ball does, as in the
	/// look-ahead of GetKickPosAndIndex, so that a ball that was played differently shows as a gap.
	/// </summary>
	private void Update_player() {
		int n, i, k, j;
		Vector2 mv1, mv2;
		for (n = 0; n < 2; n++) {
			InputMain(ref m_input_[n], n);
		}
		for (n = 0; n < 2; n++) {
			for (i = 0; i < m_nPlayerCount2_[n]; i++) {
				CalcPlayer(ref m_input_[n], ref m_team_[n], ref m_player_[n, i], m_timeDelta);
			}
		}
		for (n = 0; n < 2; n++) {
			CalcBall(ref m_team_[n].ball, m_timeDelta, false);
		}
		for (n = 0; n < 2; n++) {
			for (i = 0; i < m_nPlayerCount2_[n]; i++) {
				for (k = n; k < 2; k++) {
					for (j = (k == n ? i + 1 : 0); j < m_nPlayerCount2_[k]; j++) {
						if (GetCollideVector(out mv1, out mv2, (Vector2)m_player_[n, i].pos, (Vector2)m_player_[k, j].pos, m_player_[n, i].move, m_player_[k, j].move, 1f, 1f)) {
							m_player_[n, i].move = mv1;
							m_player_[k, j].move = mv2;
							// GetCollideVector pushes them apart over half a second; the bump shows and
							// sounds once in that time.
							if (m_time - m_player_[n, i].timeTumble > 500 && m_time - m_player_[k, j].timeTumble > 500) {
								CollidePlayer(ref m_player_[n, i], ref m_player_[k, j]);
								m_player_[n, i].timeTumble = m_time;
								m_player_[k, j].timeTumble = m_time;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Moves the player. His movement turns toward vec at speed by at most accelerate each ms and
	/// carries him; a jump falls back under the ball's gravity to half his height, where his body
	/// centre stands. A lean grows by angleLeanMove until he lies on the ground: then he is
	/// released (bStateSub_[4]) and gets up a second later.
	/// </summary>
	private void CalcPlayerPhysics(ref TEAM team, ref PLAYER player, int timeDelta) {
		Vector2 vecDiff = player.vec * player.speed - player.move;
		float length = GetLength(vecDiff);
		if (length > player.accelerate * timeDelta) {
			vecDiff = vecDiff / length * player.accelerate * timeDelta;
		}
		player.move += vecDiff;
		// The body leans with the change of movement.
		player.vecMotionLean = vecDiff;
		player.pos.x += player.move.x * timeDelta;
		player.pos.y += player.move.y * timeDelta;

		if (player.jump != 0 || player.pos.z > player.param.height / 2) {
			player.pos.z += player.jump * timeDelta;
			player.jump -= g_base.speedBallFall * timeDelta;
			if (player.pos.z <= player.param.height / 2) {
				player.pos.z = player.param.height / 2;
				player.jump = 0;
			}
		}

		if (player.angleLeanMove != 0) {
			player.angleLean += player.angleLeanMove * timeDelta;
			if (player.angleLean >= Mathf.PI / 2) {
				player.angleLean = Mathf.PI / 2;
				player.angleLeanMove = 0;
				player.bStateSub_[4] = true;
				player.timeTumble = m_time;
				player.nState = PLAYER.STATE.RELEASED;
			}
		} else if (player.angleLean > 0 && (!player.bStateSub_[4] || player.timeTumble + 1000 < m_time)) {
			// Getting up takes half a second.
			player.angleLean = Max(0, player.angleLean - Mathf.PI / 1000f * timeDelta);
			if (player.angleLean == 0) {
				player.bStateSub_[4] = false;
			}
		}

		CollideStudium(ref player);
	}
}
