/*
 * Geometry, pitch-area and timing helpers for the Play component, plus the routine that sets up
 * each restart. Team 0's goal mouth, penalty box and defending third lie at positive y, and team
 * 1's lie at negative y; every area helper mirrors this by branching on n. The positioning code
 * reads shared player, team, ball and touch-history state to pick a target point or a formation
 * code, and relies on the static angle and length helpers. Start_mode resets the mode fields. On
 * round-start phases it also launches tutorial coroutines, may show an interstitial ad, and moves
 * g_play.nTime to 1.
 */
using UnityEngine;
using g_ = GameState;
using g_ct = PitchDimensions;

public partial class Play : MonoBehaviour
{
	/// <summary>
	/// Refreshes the team's offside line. The -1 player index has no effect because GetOffsideLine
	/// reads only the team index.
	/// </summary>
	void CalcTeam(ref TEAM team)
	{
		team.fOffsideLine = GetOffsideLine(team.n, -1);
	}
	//=============================================================================
	float GetOffsideLine(int n, int nPlayer){

		// 52/104 reduces to one half, so the line sits on the team's goal line: with height 104 it
		// is 52 for team 0 and -52 for team 1.
		if (n == 0) {
			return 52f * g_ct.height / 104;
		} else {
			return -52f * g_ct.height / 104;
		}
	}
	//=============================================================================
	Vector2 GetGoalPos_org(int n){
		// Centre of the goal line at x = 0, with team 0 at +height/2.
		if (n == 0) {
			return new Vector2 (0, g_ct.height / 2);
		} else {
			return new Vector2 (0, -g_ct.height / 2);
		}
	}
	//=============================================================================
	Vector2 GetGoalPos_dribbled(int n){
		//チェインドリブル
		if (n == 1 && m_nPlayerCount2_[Inv(n)] > 2 && m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[2] && m_nLastBallTouchPlayerSv_[1] == m_nLastBallTouchPlayerSv_[3]) {
			// Chain-dribble case, only for team 1 while team 0 has more than two players. When the
			// last-touch history repeats the same pair ([0]==[2] and [1]==[3]), the target is the
			// team 0 player stored in slot 0.
			return (Vector2)m_player_[0 , m_nLastBallTouchPlayerSv_[0]].pos;
		}

		Vector2 pos;
		pos = new Vector2();
		Vector2 posAdjust;
		int nCount = 0;
		// Sums team 0's positions to form their centroid; nCount ends equal to
		// m_nPlayerCount2_[0].
		for (int i = 0 ; i < m_nPlayerCount2_[0] ; i++) {
			pos = pos + new Vector2(m_player_[0,i].pos.x, m_player_[0,i].pos.y);
			nCount++;
		}

		// When team 1's selected player has a marker (nMarker other than -1), the target is the
		// midpoint between team 0's centroid and that team 0 player.
		if (n == 1 && m_player_[1 , m_team_[n].nSel].nMarker != -1) {
			return ((pos/nCount) + (Vector2)m_player_[0 , m_player_[1 , m_team_[n].nSel].nMarker].pos)/2;
		}

		//ゴール側ベクトル取得
		posAdjust = GetUnitVector(GetAngle((Vector2)m_ball.pos, pos/nCount));
		// Otherwise the centroid is pushed away from the ball by a quarter of the warm-up size per
		// axis. For example, ball (0,0) and centroid (0,10) give angle π/2 and unit vector (0,1),
		// so the result is (0, 10 + m_heightWarmup/4).
		return new Vector2(pos.x/nCount + posAdjust.x * m_widthWarmup/4, pos.y/nCount + posAdjust.y * m_heightWarmup/4);
	}
	//=============================================================================
	Vector2 GetGoalPos(int n){
		//チェインドリブル
		if (n == 1 && m_nPlayerCount2_[Inv(n)] > 2 && m_nLastBallTouchPlayerSv_[0] == m_nLastBallTouchPlayerSv_[2] && m_nLastBallTouchPlayerSv_[1] == m_nLastBallTouchPlayerSv_[3]) {
			// Same chain-dribble shortcut as GetGoalPos_dribbled. This variant has no marker
			// midpoint step, so every other case goes straight to the offset away from the ball.
			return (Vector2)m_player_[0 , m_nLastBallTouchPlayerSv_[0]].pos;
		}

		Vector2 pos;
		pos = new Vector2();
		Vector2 posAdjust;
		int nCount = 0;
		for (int i = 0 ; i < m_nPlayerCount2_[0] ; i++) {
			pos = pos + new Vector2(m_player_[0,i].pos.x, m_player_[0,i].pos.y);
			nCount++;
		}

		//ベクトル取得
  		posAdjust = GetUnitVector(GetAngle((Vector2)m_ball.pos, pos/nCount));
		// Both axes use the same unit vector but different scales, so the offset traces an ellipse
		// when the warm-up width and height differ.
		return new Vector2(pos.x/nCount + posAdjust.x * m_widthWarmup / 4, pos.y/nCount + posAdjust.y * m_heightWarmup/4);
	}
	//=============================================================================
	bool ChangeOfenceState(int n, bool bOfence){

		if( bOfence ){
			if( m_nPlayerCount2_[n] == 5 ){
				if( IsArea(n, (Vector2)m_ball.pos) ){
					// With five players and the ball in the team's own half, formation 1 is the
					// default. The flank threshold scales with pitch width: for width 70 the ball
					// counts as left below x = -22 and right above 22, and only the listed nSel
					// values switch to a flank code.
					m_team_[n].nFormation = 1;
					//左サイド
					if (m_ball.pos.x < -22 * g_ct.width / 70) {
						if (m_team_[n].nSel == 1) {
							m_team_[n].nFormation = 12;
						} else if (m_team_[n].nSel == 3) {
							m_team_[n].nFormation = 13;
						}
					} else if (m_ball.pos.x > 22 * g_ct.width / 70) {
						if (m_team_[n].nSel == 2) {
							m_team_[n].nFormation = 6;
						} else if (m_team_[n].nSel == 3) {
							m_team_[n].nFormation = 7;
						}
					}
				}else{
					// Ball in the other half: the same flank test applies with different nSel/code
					// pairs. A central ball inside the opponent's defending third (Inv(n)) picks
					// 16 or 10 by the sign of x; otherwise 1 remains.
					m_team_[n].nFormation = 1;
					//左サイド
					if( m_ball.pos.x < -22 * g_ct.width / 70 ){
						if (m_team_[n].nSel == 0) {
							m_team_[n].nFormation = 15;
						} else if (m_team_[n].nSel == 1) {
							m_team_[n].nFormation = 14;
						}
					}
					//右サイド
					else if( m_ball.pos.x > 22 * g_ct.width / 70 ){
						if (m_team_[n].nSel == 0) {
							m_team_[n].nFormation = 9;
						} else if (m_team_[n].nSel == 2) {
							m_team_[n].nFormation = 8;
						}
					}
					//DFエリア
					else if (IsDefendingThird(Inv(n), (Vector2)m_ball.pos)) {
						//左サイド
						if( m_ball.pos.x < 0 ){
							m_team_[n].nFormation = 16;
						}else{
							m_team_[n].nFormation = 10;
						}
					}
				}
			}
			else{
				// 左サイド
				if (m_ball.pos.x < -22 * g_ct.width / 70) {
					// Team sizes other than five only distinguish the flanks; a central ball
					// leaves the previous nFormation untouched.
					m_team_[n].nFormation = 2;
				}
				// 右サイド
				else if (m_ball.pos.x > 22 * g_ct.width / 70) {
					m_team_[n].nFormation = 3;
				}
			}
		}else{
			//DFエリア
			if (IsDefendingThird(n, (Vector2)m_ball.pos)) {
					//左サイド
					if( m_ball.pos.x < 0 ){
						// Defending side: inside the team's own defending third the code is 18 for
						// x < 0 and 19 otherwise (x = 0 counts as right); anywhere else it resets
						// to 0.
						m_team_[n].nFormation = 18;
					}else{
						m_team_[n].nFormation = 19;
					}
			}
			//通常
			else {
				m_team_[n].nFormation = 0;
			}
		}

		// The return value depends only on m_nMode, not on the formation chosen above. Modes 1–23
		// and 25–29 return false, while 0, 24, anything from 30 up and negative modes return true.
		switch (m_nMode) {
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
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
			return false;
		}
		return true;
	}
	//=============================================================================
	bool IsArea(int n, Vector2 pos){

		// Half-pitch test: team 0 owns y > 0 and team 1 owns y < 0, so y = 0 belongs to neither.
		if( n == 0 ){
			if(0 < pos.y){
				return true;
			}
		}else{
			if(0 > pos.y){
				return true;
			}
		}
		return false;
	}
	//=============================================================================
	bool IsFieldArea(Vector2 pos){
		// Uses strict bounds against the warm-up dimensions rather than PitchDimensions, so points
		// on the border count as outside.
		if (-m_widthWarmup / 2 < pos.x && pos.x < m_widthWarmup / 2 &&
			-m_heightWarmup / 2 < pos.y && pos.y < m_heightWarmup / 2) {
			return true;
		}
		return false;
	}
	//=============================================================================
	bool IsPenaltyArea(int n, Vector2 pos, float fAdjust){

		//ペナルティエリアの範囲確認 
		if( n == 0 ){
			// Team 0's box hangs from the goal line at +height/2. fAdjust widens it by fAdjust/2
			// on each side and deepens it by fAdjust, while the goal line itself stays exclusive.
			if(-g_ct.widthPenaltyArea/2 - fAdjust/2 < pos.x && 
				 pos.x < g_ct.widthPenaltyArea/2 + fAdjust/2 &&
				 g_ct.height/2 - g_ct.heightPenaltyArea - fAdjust < pos.y && 
				 pos.y < g_ct.height/2){
				return true;
			}
		}else{
			// Mirror for team 1: the inner bound -(height/2 - heightPenaltyArea) + fAdjust grows
			// with fAdjust the same way, and y = -height/2 is excluded.
			if(-g_ct.widthPenaltyArea/2 - fAdjust/2 < pos.x && 
				 pos.x < g_ct.widthPenaltyArea/2 + fAdjust/2 &&
				 -(g_ct.height/2 - g_ct.heightPenaltyArea) + fAdjust > pos.y && 
				 pos.y > -g_ct.height/2){
				return true;
			}
		}
		return false;
	}
	//=============================================================================
	bool IsGoalArea(int n, Vector2 pos, float fAdjust){

		//GKゴールエリアの範囲確認 
		if( n == 0 ){
			// Same shape as IsPenaltyArea but with the goal-area sizes, so a negative fAdjust
			// shrinks the box.
			if(-g_ct.widthGoalArea/2 - fAdjust/2 < pos.x && 
				 pos.x < g_ct.widthGoalArea/2 + fAdjust/2 &&
				 g_ct.height/2 - g_ct.heightGoalArea - fAdjust < pos.y && 
				 pos.y < g_ct.height/2){
				return true;
			}
		}else{
			if(-g_ct.widthGoalArea/2 - fAdjust/2 < pos.x && 
				 pos.x < g_ct.widthGoalArea/2 + fAdjust/2 &&
				 -(g_ct.height/2 - g_ct.heightGoalArea) + fAdjust > pos.y && 
				 pos.y > -g_ct.height/2){
				return true;
			}
		}
		return false;
	}
	//=============================================================================
	bool IsDefendingThird(int n, Vector2 pos){

		//ディフェンダーの攻撃禁止エリアの範囲確認 
		if( n == 0 ){
			// Depth is 27 scaled by (1 + height/104)/2, subtracted from the half-height and
			// clamped at 0. Height 104 puts the line at y = 25; height 80 puts it at about 40 -
			// 23.88 = 16.12. Max(0, float) resolves to the float overload.
			if(Max(0, g_ct.height/2 - 27.0f*(1f - (1f - g_ct.height/104f)/2)) < pos.y){
				return true;
			}
		}else{
			// Team 1 uses the same line negated, so on a 104-high pitch its third is y below -25.
			if(-Max(0, g_ct.height/2 - 27.0f*(1f - (1f - g_ct.height/104f)/2)) > pos.y){
				return true;
			}
		}
		return false;
	}
	//----------------------------------------------------
	int Inv(int n)
	{
		// Swaps team index 0 and 1. Other values wrap modulo 2, so 2 maps to 1 and 3 maps to 0.
		return (n + 1) % 2;
	}
	//----------------------------------------------------
	int Min(int n1, int n2)
	{
		if (n1 < n2) return n1;
		return n2;
	}
	//----------------------------------------------------
	int Max(int n1, int n2)
	{
		if (n1 > n2) return n1;
		return n2;
	}
	//----------------------------------------------------
	float Min(float f1, float f2)
	{
		if (f1 < f2) return f1;
		return f2;
	}
	//----------------------------------------------------
	float Max(float f1, float f2)
	{
		if (f1 > f2) return f1;
		return f2;
	}
	//----------------------------------------------------
	static Vector2 GetUnitVector(float angle)           // 単位ベクトル取得
	{
		Vector2 v;
		// Angle is in radians, measured from +x toward +y, and the result always has length 1.
		v.x = Mathf.Cos(angle);
		v.y = Mathf.Sin(angle);
		return v;
	}
	//----------------------------------------------------
	static Vector3 GetUnitVector(float angleXY, float angleXZ)           // 単位ベクトル取得
	{
		Vector3 v;
		// angleXY is the heading in the x-y plane and angleXZ the lift toward z. angleXZ = 0 gives
		// the flat unit vector with z = 0; angleXZ = π/2 gives (0,0,1).
		v.x = Mathf.Cos(angleXZ) * Mathf.Cos(angleXY);
		v.y = Mathf.Cos(angleXZ) * Mathf.Sin(angleXY);
		v.z = Mathf.Sin(angleXZ);
		return v;
	}
	//----------------------------------------------------
	static float GetAngle(Vector2 point)
	{
		// Atan2 returns radians in -π..π, and the zero vector yields 0.
		return Mathf.Atan2(point.y, point.x);
	}
	//----------------------------------------------------
	static float GetAngle(Vector2 center, Vector2 point)
	{
		// Gives the direction from center to point, so GetAngle(ball, centroid) in the goal
		// helpers points away from the ball.
		return Mathf.Atan2(point.y - center.y, point.x - center.x);
	}
	//----------------------------------------------------
	static float GetLength(Vector2 v)
	{
		// Pow with exponent 0.5 is the square root.
		return Mathf.Pow(v.x * v.x + v.y * v.y, 0.5f);
	}
	//----------------------------------------------------
	static float GetLength(Vector3 v)
	{
		return Mathf.Pow(v.x * v.x + v.y * v.y + v.z * v.z, 0.5f);
	}
	//----------------------------------------------------
	static float GetLength(Vector2 p1, Vector2 p2)
	{
		return Mathf.Pow((p2.x - p1.x) * (p2.x - p1.x) + (p2.y - p1.y) * (p2.y - p1.y), 0.5f);
	}
	//----------------------------------------------------
	static float GetLength(Vector3 p1, Vector3 p2)
	{
		return Mathf.Pow((p2.x - p1.x) * (p2.x - p1.x) + (p2.y - p1.y) * (p2.y - p1.y) + (p2.z - p1.z) * (p2.z - p1.z), 0.5f);
	}
	//----------------------------------------------------
	static float GetLength(out Vector2 pos, Vector2 pos0, Vector2 pos1, Vector2 pos2, bool bScope)
	{
		// The line through pos1 and pos2 is written as ax + by + c = 0, with vecNormal as its unit
		// normal.
		float a = pos2.y - pos1.y;
		float b = pos1.x - pos2.x;
		float c = -(a * pos1.x + b * pos1.y);
		float d = Mathf.Sqrt(Pow2(pos2.x - pos1.x) + Pow2(pos2.y - pos1.y));
		float t;
		Vector2 vecNormal;

		// When pos1 and pos2 coincide there is no line; the method returns 9999 with pos set to
		// pos1.
		if (d == 0) {
			pos = pos1;
			return 9999;
		}

		// (a, b) equals -d times this normal, so the dot product tested next works out to -d.
		vecNormal.x = -(pos2.y - pos1.y) / d;
		vecNormal.y = (pos2.x - pos1.x) / d;

		if ((a * vecNormal.x + b * vecNormal.y) == 0) {
			pos = pos1;
			return 9999;
		}
		// t is the signed distance from pos0 along the normal, so pos becomes the foot of the
		// perpendicular. For pos1 (0,0), pos2 (10,0) and pos0 (3,4), t = -4 and the foot is (3,0).
		t = -(a * pos0.x + b * pos0.y + c) / (a * vecNormal.x + b * vecNormal.y);

		pos.x = pos0.x + t*vecNormal.x;
		pos.y = pos0.y + t*vecNormal.y;

		// With bScope the foot is clamped to the segment: if it lies farther from either end than
		// the segment is long, it snaps to the nearer end. For example, pos0 (15,4) snaps to pos2
		// and returns about 6.40.
		if (bScope) {
			if (GetLength(pos1, pos2) < GetLength(pos1, pos) ||
				(GetLength(pos1, pos2) < GetLength(pos, pos2))) {
				if (GetLength(pos1, pos) < GetLength(pos, pos2)) {
					pos = pos1;
				} else {
					pos = pos2;
				}
			}
		}

		return GetLength(pos0, pos);
	}
	//----------------------------------------------------
	static float GetLength(Vector2 posP, Vector2 posA, Vector2 posB)   				// 点と線の距離取得
	{
		// Distance to the infinite line, unlike the scoped overload. For posA (0,0), posB (10,0)
		// and posP (3,4), the coefficients are A = 0, B = 10, C = 0 and D = 10, giving 4.
		float A = posA.y - posB.y;
		float B = posB.x - posA.x;
		float C = -B * posA.y + -A * posA.x;
		float D = Mathf.Sqrt(Pow2(A) + Pow2(B));
		// Coincident points return 0 rather than a distance to either point.
		if (D == 0) {
			return 0;
		}
		float L = Mathf.Abs((A*posP.x + B*posP.y + C) / D);
		return L;
	}
	//-----------------------------------------------------------------------------------
	static float Pow2(float f){
		return f * f;
	}

	//-----------------------------------------------------------------------------------
	static float GetCalcAngle(float angle)	//-3.14~3.14 // 角度調整
	{
		// Wraps into [-π, π) by whole turns: 3π/2 becomes -π/2, and π itself becomes -π.
		while (angle < -Mathf.PI) {
			angle += Mathf.PI * 2;
		}
		while (angle >= Mathf.PI) {
			angle -= Mathf.PI * 2;
		}
		return angle;
	}
	//-----------------------------------------------------------------------------------
	float GetCalcAngle2(float angle)	//0~6.28 // 角度調整
	{
		// Wraps into [0, 2π): -π/2 becomes 3π/2.
		while (angle < 0) {
			angle += Mathf.PI * 2;
		}
		while (angle >= Mathf.PI * 2) {
			angle -= Mathf.PI * 2;
		}
		return angle;
	}
	//-----------------------------------------------------------------------------------
	Quaternion Quaternion_Translation(float f1, float f2, float f3)
	{
		// Packs the values into x, y and z with w = 0, which is a pure quaternion rather than a
		// rotation.
		return new Quaternion(f1, f2, f3, 0.0f);
	}
	//-----------------------------------------------------------------------------------
	bool GetCrossPoint(out Vector2 pos, Vector2 pos11, Vector2 pos12, Vector2 pos21, Vector2 pos22)
	{
		// Segment intersection by parameters: a runs along pos11→pos12 and b along pos21→pos22,
		// and both are accepted in [0,1], so touching ends count. For (0,0)-(2,0) against
		// (1,-1)-(1,1), x = 4, a = b = 0.5, and the point is (1,0).
		Vector2 vector10 = pos11 - pos21;
		Vector2 vector11 = pos12 - pos11;
		Vector2 vector20 = pos22 - pos21;
		float x = vector11.x * vector20.y - vector11.y * vector20.x;

		// Zero-length segments and parallel or collinear ones (x = 0) fall through to a false
		// result with pos at (0,0).
		if ((pos11 != pos12) && (pos21 != pos22) && x != 0)
		{
			float a = (vector10.y * vector20.x - vector10.x * vector20.y) / x;
			float b = (vector10.y * vector11.x - vector10.x * vector11.y) / x;

			if (a >= 0 && a <= 1 && 
				b >= 0 && b <= 1)
			{
				pos.x = vector11.x * a + pos11.x;
				pos.y = vector11.y * a + pos11.y;
				return true;
			}
		}
		pos.x = 0;
		pos.y = 0;

		return false;
	}
	//-----------------------------------------------------------------------------------
	Vector3 GetSinMovePos(ref Vector3 posStart, ref Vector3 posEnd, float fRatio)
	{
		// Eases in and out: fRatio 0, 0.5 and 1 give rates 0, 0.5 and 1, with a flat slope at both
		// ends. The ref vectors are only read.
		float fRate = (Mathf.Sin(Mathf.PI * (-0.5f + fRatio)) + 1) / 2;
		return posStart + (posEnd - posStart) * fRate;
	}
	//-----------------------------------------------------------------------------------
	Vector3 GetSinMovePos2(ref Vector3 posStart, ref Vector3 posEnd, float fRatio)
	{
		// Maps the rising quarter of a sine onto 0.5..1, so fRatio 0 already gives the midpoint
		// and fRatio 1 gives the end.
		float fRate = (Mathf.Sin(Mathf.PI * fRatio / 2f) + 1) / 2;
		return posStart + (posEnd - posStart) * fRate;
	}
	//-----------------------------------------------------------------------------------
	float GetSinMovePos(float fStart, float fEnd, int timeStart, int timeEnd)
	{
		// Past timeEnd, or when timeEnd is 0, the end value is returned outright. Before
		// timeStart, f is negative and the result lies on the far side of fStart.
		if (m_time > timeEnd || timeEnd == 0) {
			return fEnd;
		}
		float fRate;
		float f;
		f = (float)(m_time - timeStart) / (timeEnd - timeStart);
		// Ease-out quarter sine on m_time: going from 0 to 100, halfway through gives sin(π/4) ≈
		// 0.707, so about 70.7.
		fRate = Mathf.Sin(Mathf.PI * (0.5f * f));
		return fStart + (fEnd - fStart) * fRate;
	}
	//-----------------------------------------------------------------------------------
	float GetSinMovePos2(float fStart, float fEnd, int timeStart, int timeEnd)
	{
		// Same curve clocked by Time.time in whole milliseconds, so timeStart and timeEnd must be
		// given in that unit.
		int time = (int)(Time.time * 1000);
		if (time > timeEnd || timeEnd == 0) {
			return fEnd;
		}
		float fRate;
		float f;
		f = (float)(time - timeStart) / (timeEnd - timeStart);
		fRate = Mathf.Sin(Mathf.PI * (0.5f * f));
		return fStart + (fEnd - fStart) * fRate;
	}
	//-----------------------------------------------------------------------------------
	Vector3 IntersectRayPlane2(Ray ray, Plane plane) {
		float distanceOrigin;

		// Solves dot(normal, p) + distance = 0 along the ray, following Unity's Plane convention.
		// The plane is unbounded, and a negative distanceOrigin gives a point behind the ray
		// origin.
		distanceOrigin =
			(-plane.distance - Vector3.Dot(plane.normal, ray.origin)) / Vector3.Dot(plane.normal, ray.direction);
		return ray.origin + distanceOrigin * ray.direction;
	}
	//-----------------------------------------------------------------------------------
	//交点計算
	float Det(Vector3 a, Vector3 b, Vector3 c) {
		// Scalar triple product a·(b×c), which is the determinant with the three vectors as
		// columns.
		return a.x * b.y * c.z + a.y * b.z * c.x + a.z * b.x * c.y - a.x * b.z * c.y - a.y * b.x * c.z - a.z * b.y * c.x;
	}
	//-----------------------------------------------------------------------------------
	//平面上の交点計算
	bool IntersectRayPlane(out Vector3 pos, Ray ray, Vector3 v0, Vector3 v1, Vector3 v2) {
		pos = new Vector3();
		Vector3 a = v1 - v0;
		Vector3 b = v2 - v0;

		// Cramer's rule for origin + t·dir = v0 + u·a + v·b. Only a positive determinant passes,
		// so the triangle is hit from one winding side only, and parallel rays (0) are rejected.
		float inv = Det(a, b, -ray.direction);
		if (inv > 0.0f) {
			float u = Det(ray.origin - v0, b, -ray.direction) / inv;
			float v;
			float t;
			if (u >= 0 && u <= 1) {
				v = Det(a, ray.origin - v0, -ray.direction) / inv;

				// u, v ≥ 0 with u + v ≤ 1 keeps the hit inside triangle v0, v1, v2. t is measured
				// in units of direction, which IsThroughPlane normalises.
				if (v >= 0 && u + v <= 1) {
					t = Det(a, b, ray.origin - v0) / inv;
					pos = ray.origin + ray.direction * t;
					return true;
				}
			}
		}

		return false;
	}

	//-----------------------------------------------------------------------------------
	bool IsThroughPlane(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3, ref Vector3 pos4, ref Vector3 pos11, ref Vector3 pos22)
	{
		Vector3 pos;
		Plane plane = new Plane();
		// The plane comes from the first three corners only; pos4 is used just for the second
		// triangle.
		plane.Set3Points(pos1, pos2, pos3);

		// If both endpoints are on one side of the plane, the segment cannot cross it and the
		// triangle tests are skipped.
		if (plane.SameSide(pos11, pos22)) {
			return false;
		}

		Vector3 direction = pos22 - pos11;
		direction.Normalize();
		Ray ray = new Ray(pos11, direction);
		// The quad is tested as triangles (1,2,3) and (1,3,4), so the corners have to be given in
		// order around its edge.
		if (IntersectRayPlane(out pos, ray, pos1, pos2, pos3)) {
			return true;
		}
		if (IntersectRayPlane(out pos, ray, pos1, pos3, pos4)){
			return true;
		}
		return false;
	}

	//-----------------------------------------------------------------------------------
	void SetTextureUv(ref GameObject oj, Vector2 size, Vector2 pos)
	{
		// Replaces the four UVs with a rectangle of size size at pos, in the corner order used
		// below, which must match the mesh's vertex order. Reading MeshFilter.mesh gives this
		// object its own mesh instance.
		MeshFilter filter = oj.gameObject.GetComponent<MeshFilter>();
		Vector2[] uv_ = new Vector2[4];
		
		uv_[0] = new Vector2(pos.x, pos.y);
		uv_[1] = new Vector2(pos.x + size.x, pos.y + size.y);
		uv_[2] = new Vector2(pos.x + size.x, pos.y);
		uv_[3] = new Vector2(pos.x, pos.y + size.y);
		
		filter.mesh.uv = uv_;
	}
	//-----------------------------------------------------------------------------------
	void SetTextureNo(ref GameObject oj, int n)
	{
		// Selects column n of a 32-cell-wide grid at v = 0.126, so n = 3 starts at u = 3/32 ≈
		// 0.094.
		SetTextureUv(ref oj, new Vector2(1f / 32, 1f / 32), new Vector2((1f / 32) * n, 0.126f));
	}
	//-----------------------------------------------------------------------------------
	void SetTextureNo2(ref GameObject oj, int n)
	{
		// Same row shifted ten cells, so n = 0 starts at u = 10/32.
		SetTextureUv(ref oj, new Vector2(1f / 32, 1f / 32), new Vector2((1f / 32) * (n + 10), 0.126f));
	}
	//-----------------------------------------------------------------------------------
	void SetTextureNo(ref GameObject oj10, ref GameObject oj01, int n)
	{
		if (n < 0) {
			n = 0;
		}
		if (n > 99) {
			n = 99;
		}
		// Clamped to 0..99, then split into tens and units: 47 sets oj10 to column 4 and oj01 to
		// column 7, while 5 gives 0 and 5.
		SetTextureUv(ref oj10, new Vector2(1f / 32, 1f / 32), new Vector2((1f / 32) * (n / 10), 0.126f));
		SetTextureUv(ref oj01, new Vector2(1f / 32, 1f / 32), new Vector2((1f / 32) * (n % 10), 0.126f));
	}
	//-----------------------------------------------------------------------------------
	void SetTextureNo(ref GameObject oj, ref GameObject oj10, ref GameObject oj01, int n)
	{
		if (n < 0) {
			n = 0;
		}
		if (n > 99) {
			n = 99;
		}
		// Below 10 only the single object shows; from 10 up the two-digit pair replaces it, so
		// exactly one of the two displays is visible.
		if (n < 10) {
			SetTextureUv(ref oj, new Vector2(1f / 32, 1f / 32), new Vector2((1f / 32) * n, 0.126f));
			oj.renderer.enabled = true;
			oj10.renderer.enabled = false;
			oj01.renderer.enabled = false;
		} else {
			SetTextureUv(ref oj10, new Vector2(1f / 32, 1f / 32), new Vector2((1f / 32) * (n / 10), 0.126f));
			SetTextureUv(ref oj01, new Vector2(1f / 32, 1f / 32), new Vector2((1f / 32) * (n % 10), 0.126f));
			oj.renderer.enabled = false;
			oj10.renderer.enabled = true;
			oj01.renderer.enabled = true;
		}
	}
	//-----------------------------------------------------------------------------------
	bool IsTapButton(ref GameObject oj, Vector2 pos, bool bTop)
	{
		// Maps the world position to pixels at Screen.height per unit, with the origin at screen
		// centre. With H = 1000, W = 1600, x = 0 and localScale.x = 0.2, the accepted x range is
		// 700 to 900.
		if (pos.x > (Screen.height * (oj.transform.position.x + 0.5f * Screen.width / Screen.height) - (Screen.height * oj.transform.localScale.x / 2))) {
			if (pos.x < (Screen.height * (oj.transform.position.x + 0.5f * Screen.width / Screen.height) + (Screen.height * oj.transform.localScale.x / 2))) {
				if (pos.y > (Screen.height * (oj.transform.position.y + 0.5f) - (Screen.height * oj.transform.localScale.y / 2))) {
					// bTop drops the upper limit, so any point above the bottom edge within the
					// horizontal span counts.
					if (bTop || (pos.y < (Screen.height * (oj.transform.position.y + 0.5f) + (Screen.height * oj.transform.localScale.y / 2)))) {
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Resets play state to mode 15 with no foul, no advantage and restart timers at m_time, then
	/// branches on g_play.nTime. A value of 1 pauses, draws score view 5 and starts music; 3 or 7
	/// run the round-start sequence and leave nTime at 1.
	/// </summary>
	void Start_mode(){
		m_nMode = 15;
		m_nFoul = 0;
		m_nModeNext = 15;
		m_timeRestart = m_time;
		m_nRestart = 0;
		m_timeChangeMode = m_time;
		m_nAdvantage = -1;

		if (g_play.nTime == 1) {
			g_.nPause = 1;
			DrawScore(5);
			// Track index from the score: 150 gives 150/30 = 5, ×30 = 150, /10 = 15, %6 = 3, +1 =
			// 4, with integer truncation at each step.
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("BoxyKu Future City Loop " + (g_.nRondoScore / 30 * 30 / 10 % 6 + 1) , 1000, 1f);
		}
		else if (g_play.nTime == 3 || g_play.nTime == 7) {
			// The rondo score encodes stage, mode and level: 150 gives stage 1, mode 5 % 4 = 1 and
			// level 15 % 3 = 0.
			int nStage = g_.nRondoScore / 120;
			int nMode = g_.nRondoScore / 30 % 4;
			int nLevel = g_.nRondoScore / 10 % 3;
			if (nLevel == 0) {
				StartCoroutine("coShowStageText");
			}
			// The empty branches match the tutorial cases handled below, so those cases skip the
			// start text.
			if (nStage == 0 && nMode == 0) {
			}
			else if (nStage == 0 && nMode == 1 && nLevel == 0) {
			}
			else if (nStage == 1 && nMode == 0) {
			}
			else if (nStage == 1 && nMode == 1 && nLevel == 0) {
			}
			else if ( nStage == 1 && nMode == 1 && nLevel == 1 ) {
			}
			else if ( g_.nRunToSpace == 1 && g_.nRondoScore == 180 ) {
			}
			else {
				StartCoroutine("coShowStartText", false);
			}

			// 初心者モードのアドバイス指示
			// ドリブル
			if (nStage == 0 && nMode == 0) {
				// StartCoroutine with a string looks up a method of that name on this component,
				// so these names must match exactly. Levels 0–2 pick finger routines 1–3, and
				// stage 1 adds a trailing underscore.
				StartCoroutine("coMoveRondoFinger" + (nLevel + 1));
				StartCoroutine("coDrawFinger");
			}
			// ロングパス
			else if (nStage == 0 && nMode == 1 && nLevel == 0) {
				StartCoroutine("coMoveRondoFinger4");
				StartCoroutine("coDrawFinger");
			}
			// ドリブル
			else if (nStage == 1 && nMode == 0) {
				StartCoroutine("coMoveRondoFinger" + (nLevel + 1) + "_");
				StartCoroutine("coDrawFinger");
			}
			// ロングパス
			else if (nStage == 1 && nMode == 1 && nLevel == 0) {
				StartCoroutine("coMoveRondoFinger4_");
				StartCoroutine("coDrawFinger");
			}
			// シュートパス
			else if (nStage == 1 && nMode == 1 && nLevel == 1) {
				StartCoroutine("coMoveRondoFinger4__");
				StartCoroutine("coDrawFinger");
			}
			// １分ごとパス
			else if (g_.nRunToSpace == 1 && g_.nRondoScore == 180 ) {
				StartCoroutine("coMoveRondoFinger5");
				StartCoroutine("coDrawFinger");
			}

			// 広告の表示制御
			if (g_.nRemoveAds != 1) {
				if (g_.AdSlotPrimary > 0 || g_.AdSlotSecondary > 0) {
					if (g_.nRondoScore > 120 && g_play.nTime != 7) {
						// Ads wait until Max(AdSlotPrimary, AdSlotSecondary) seconds have passed since secStartInput.
						// Showing a Unity ad pushes secStartInput 30 seconds ahead, which holds
						// back the next ad.
						if (g_.secStartInput + Max(g_.AdSlotPrimary, g_.AdSlotSecondary) < (int)Time.realtimeSinceStartup) {
							// The primary slot is used when there is no secondary slot, when the
							// score is below 240, or on two of three random draws. Otherwise
							// AdColony is tried if it has a video ready.
							if (g_.AdSlotPrimary > 0 &&
								(g_.AdSlotSecondary == 0 ||
  							 (g_.nRondoScore < 240 || UnityEngine.Random.Range(0, 3) != 0))) {
								// １はunityAds or applovin
								if( UnityEngine.Random.Range(0, 2) != 0 ){
									if (AppLovin.HasPreloadedInterstitial()) {
										AppLovin.ShowInterstitial();
										SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(0);
									} else if (UnityEngine.Advertisements.Advertisement.isReady()) {
										UnityEngine.Advertisements.Advertisement.Show();
										g_.secStartInput = (int)Time.realtimeSinceStartup + 30;
									}
								}else{
									if (UnityEngine.Advertisements.Advertisement.isReady()) {
										UnityEngine.Advertisements.Advertisement.Show();
										g_.secStartInput = (int)Time.realtimeSinceStartup + 30;
									} else if (AppLovin.HasPreloadedInterstitial()) {
										AppLovin.ShowInterstitial();
										SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(0);
									} 
								}
							} else if ( g_.AdSlotSecondary > 0 && AdColony.IsVideoAvailable(g_.sAdColonyZone)) {
								// ２はAdColony
								SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(0);
								AdColony.ShowVideoAd(g_.sAdColonyZone);
							} else if (g_.AdSlotPrimary > 0) {
								if (AppLovin.HasPreloadedInterstitial()) {
									AppLovin.ShowInterstitial();
									SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(0);
								} else if(UnityEngine.Advertisements.Advertisement.isReady()) {
									UnityEngine.Advertisements.Advertisement.Show();
									g_.secStartInput = (int)Time.realtimeSinceStartup + 30;
								} 
							}
						}
					}
				}
			}

			// Runs after any ad call, so the round starts with last touch 0 and nTime 1. A later
			// Start_mode therefore takes the nTime 1 branch.
			m_nLastBallTouch = 0;
			g_play.nTime = 1;

			DrawScore(0);
		}
	}
	//--------------------------------------------
	// 今日のロンド記録の更新
	//--------------------------------------------
	void SetTodayRondoScore(int nRondoScore){
		int nTemp;

		// A score equal to any stored entry is ignored, so duplicates never appear, and a score
		// not above the third entry changes nothing.
		if (g_.nTodayRondoScore_[0] != nRondoScore && 
		    g_.nTodayRondoScore_[1] != nRondoScore && 
		    g_.nTodayRondoScore_[2] != nRondoScore) {
			// Relies on the three entries already being in descending order. For example,
			// [50,30,10] with 40 replaces 10, swaps past 30 and stops at 50, giving [50,40,30].
			if (g_.nTodayRondoScore_[2] < nRondoScore) {
				g_.nTodayRondoScore_[2] = nRondoScore;
				if (g_.nTodayRondoScore_[1] < g_.nTodayRondoScore_[2]) {
					nTemp = g_.nTodayRondoScore_[1];
					g_.nTodayRondoScore_[1] = g_.nTodayRondoScore_[2];
					g_.nTodayRondoScore_[2] = nTemp;
					if (g_.nTodayRondoScore_[0] < g_.nTodayRondoScore_[1]) {
						nTemp = g_.nTodayRondoScore_[0];
						g_.nTodayRondoScore_[0] = g_.nTodayRondoScore_[1];
						g_.nTodayRondoScore_[1] = nTemp;
					}
				}
			}
		}


	}
}
