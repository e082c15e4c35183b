using UnityEngine;
using System.Linq;
using ZDatabase.V3;
using ZDatabase.Path;
using Parse;
using m_Team = ZDatabase.V3.TeamData;
using m_Player = ZDatabase.V3.PlayerData;
using m_Schedule = ZDatabase.V3.Schedule;
using m_Coach = ZDatabase.V3.CoachData;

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
			int nCup = g_.nRondoScore / (4 * 3 * 10);
			int nIteration = g_.nRondoScore / (3 * 10) % 4;
			int nPenalty = g_.nRondoScore / 10 % 3;
			if ((nCup == 0) && (nIteration == 1)) {
				if (nPenalty == 0) {
					nSpeed = -23;
				} else if (nPenalty == 1) {
					nSpeed = -23;
				} else if (nPenalty == 2) {
					nSpeed = -18;
				}
			}

			// Position 3 on side 1 overrides the iteration-based speed for cups 0 to 2; later cups
			// keep -13.
			if (player.nPosition == 3) {
				switch (nCup) {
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
}
