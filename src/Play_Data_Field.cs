/*
 * Computes where players should stand and how fast players and the ball move, for the Play
 * component. SetFormation fills a team's base positions; GetRondoFormation and GetZoneRondoPos
 * give per-player targets during rondo drills, chosen from the shared g_.nRondoScore and the
 * per-side player counts in m_nPlayerCount2_. GetWallPos places free-kick wall members on an arc
 * around the ball. GetDribbleSpeed and GetDribbleDashSpeed split a speed level at 3 between two
 * player parameters. GetKickSpeed and GetPlayerDSpeed turn kick levels into ball speeds and
 * slowdowns, and GetBallStopPos projects a moving ball to where it comes to rest, cut at the pitch
 * edge.
 */
using UnityEngine;
using g_ = GameState;
using g_ct = PitchDimensions;

public partial class Play : MonoBehaviour
{
	/// <summary>
	/// フォーメーションを設定する。 The team's shape nFormation sets forwards, midfielders and
	/// defenders in rows (0: 4-4-2, 1: 4-3-3, 2: 3-5-2) with the keeper last, each numbered by its
	/// ID_POSITION, every spot of posPosition_ at the row's place. Side 0 defends the +y goal.
	/// </summary>
	void SetFormation( ref FORMATION formation, int nFormation, int n )
	{
		// Each row of nRow_ sums to 10, so after the loop i is 10 and the keeper slot at index 10
		// follows directly.
		int[,] nRow_ = new int[3, 3] { { 2, 4, 4 }, { 3, 3, 4 }, { 2, 5, 3 } };
		// Mirrors every y so the two sides stand in opposite halves; any n other than 0 takes the
		// -1 side.
		float fSide = ( n == 0 ) ? 1f : -1f;
		Vector2 pos;
		int i = 0;
		for ( int nPosition = 0; nPosition < 3; nPosition++ ) {
			// Row 0 sits nearest the centre line and row 2 furthest back, since y grows with
			// nPosition below.
			int nCount = nRow_[ nFormation % 3, nPosition ];
			for ( int j = 0; j < nCount; j++, i++ ) {
				formation.nPosition_[i] = nPosition;
				// Spreads the row evenly across the width: with nCount 4, x is -0.375, -0.125,
				// 0.125 and 0.375 of width. Depth is 0.1, 0.25 and 0.4 of height for rows 0, 1 and
				// 2.
				pos = new Vector2( g_ct.width * ( ( j + 0.5f ) / nCount - 0.5f ), fSide * g_ct.height * ( 0.1f + 0.15f * nPosition ) );
				// All 20 slots of the second index get the same point, so later lookups by that
				// index start from one base spot.
				for ( int k = 0; k < 20; k++ ) formation.posPosition_[i, k] = pos;
			}
		}
		// Position code 3 marks the keeper, outside the 0 to 2 row codes set above.
		formation.nPosition_[10] = 3;
		// The keeper stands 2 units in from the end line on the same side as the back row.
		pos = new Vector2( 0f, fSide * ( g_ct.height / 2 - 2f ) );
		for ( int k = 0; k < 20; k++ ) formation.posPosition_[10, k] = pos;
	}

	/// <summary>
	/// ロンドフォーメーションを取得。
	/// </summary>
	/// <returns></returns>
	Vector2 GetRondoFormation( ref TEAM team, ref PLAYER player, int n, int i )
	{
		int nRondo, nWeek, nWeekTime;
		Vector2 pos;

		// Splits the score into steps: nRondo counts 120-point blocks, nWeek the 30-point step
		// inside one, and nWeekTime the 10-point step inside a week. Score 155 gives nRondo 1,
		// nWeek 1, nWeekTime 0.
		nRondo = g_.nRondoScore/120;
		nWeek = g_.nRondoScore/30%4;
		nWeekTime = g_.nRondoScore/10%3;

		// Any side, count or index that no case below matches returns the origin.
		pos = new Vector2( 0.0f, 0.0f );

		if ( nRondo == 0 ) {
			// 1week
			if ( nWeek == 0 ) {
				// Side 0 positions scale with the warm-up area size; side 1 positions in the later
				// branches use fixed units instead.
				if ( n == 0 ) {
					switch ( nWeekTime ) {
					case 0:
						switch ( i ) {
						case 0:	pos = new Vector2(     0.0f,  m_heightWarmup * 0.70f );	break;
						case 1:	pos = new Vector2( +m_widthWarmup * 0.80f, -m_heightWarmup * 0.40f );	break;
						}
						break;
					case 1:
						switch ( i ) {
						case 0:	pos = new Vector2( -m_widthWarmup * 0.80f,  +m_heightWarmup * 0.7f );	break;
						case 1:	pos = new Vector2( +m_widthWarmup * 0.70f, +m_heightWarmup * 0.10f );	break;
						}
						break;
					case 2:
						switch ( i ) {
						case 0:	pos = new Vector2( -m_widthWarmup * 0.80f,  +m_heightWarmup * 0.7f );	break;
						case 1:	pos = new Vector2( +m_widthWarmup * 0.70f, +m_heightWarmup * 0.10f );	break;
						}
						break;
					}
				} else {
					switch ( nWeekTime ) {
					case 0:
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.60f, +m_heightWarmup * 0.10f );	break;
						case 1: pos = new Vector2( +m_widthWarmup * 0.60f, +m_heightWarmup * 0.10f );	break;
						case 2: pos = new Vector2( 0.0f, -m_heightWarmup * 0.70f );	break;
						}
						break;
					case 1:
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.20f, -m_heightWarmup * 0.7f );	break;
						case 1: pos = new Vector2( -m_widthWarmup * 0.20f,  m_heightWarmup * 0.2f );	break;
						}
						break;
					case 2:
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.20f, -m_heightWarmup * 0.7f );	break;
						case 1: pos = new Vector2( -m_widthWarmup * 0.20f,  m_heightWarmup * 0.2f );	break;
						}
						break;
					}
				}
			} else {
				// After the first week the layout follows how many players the side has rather
				// than the time step.
				if ( n == 0 ) {
					switch ( m_nPlayerCount2_[0] ) {
					case 2:
						switch ( i ) {
						case 0: pos = new Vector2( 0.0f,  m_heightWarmup * 0.75f );	break;
						case 1: pos = new Vector2( 0.0f, -m_heightWarmup * 0.75f );	break;
						}
						break;
					case 3:
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
						case 1: pos = new Vector2( -m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
						case 2: pos = new Vector2( +m_widthWarmup * 0.8f, 0.0f );	break;
						}
						break;
					case 4:
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
						case 1: pos = new Vector2( -m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
						case 2: pos = new Vector2( +m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
						case 3: pos = new Vector2( +m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
						}
						break;
					case 5:
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.725f,  m_heightWarmup * 0.45f );	break;
						case 1: pos = new Vector2( +m_widthWarmup * 0.15f,  m_heightWarmup * 0.8f );	break;
						case 2: pos = new Vector2( +m_widthWarmup * 0.75f,  0.0f );	break;
						case 3: pos = new Vector2( +m_widthWarmup * 0.15f,  -m_heightWarmup * 0.8f );	break;
						case 4: pos = new Vector2( -m_widthWarmup * 0.725f, -m_heightWarmup * 0.45f );	break;
						}
						break;
					}
				} else {
					switch ( m_nPlayerCount2_[1] ) {
					case 1:
						// The check below runs for every i, so at nWeek 1, nWeekTime 0 all side-1
						// players of a one-player side get (-35, 0), overriding the centre spot.
						if ( i == 0 ) {
							pos = new Vector2( 0.0f, 0.0f );
						}
						// -35, 0
						if ( nRondo == 0 && nWeek == 1 && nWeekTime == 0 ) {
							pos = new Vector2( -35.0f, 0.0f );
						}
						break;
					case 2:
						// A square warm-up area uses a layout that rotates with nWeekTime; a
						// non-square one keeps a fixed pair.
						if ( m_widthWarmup == m_heightWarmup ) {
							switch ( nWeekTime ) {
							case 0:
								switch ( i ) {
								case 0:
									// When the player's bStateSub_[8] flag is set, weeks 2 and 3
									// use their own spots; otherwise the plain rotating pair
									// applies.
									if ( player.bStateSub_[8] && nWeek == 2 ) {
										pos.x = -7f;
										pos.y = +7f;
									} else if ( player.bStateSub_[8] && nWeek == 3) {
										pos.x = 0f;
										pos.y = -8f;
									} else {
										pos.x = 0f;
										pos.y = -4f;
									}
									break;
								case 1:
									if ( player.bStateSub_[8] && nWeek == 2 ) {
										pos.x = +7f;
										pos.y = -7f;
									} else {
										pos.x = 0f;
										pos.y = +4f;
									}
									break;
								}
								break;
							case 1:
								switch ( i ) {
								case 0:
									if ( player.bStateSub_[8] && nWeek == 2 ) {
										pos.x = 0f;
										pos.y = -4f;
									} else if ( player.bStateSub_[8] && nWeek == 3 ) {
										pos.x = 9f;
										pos.y = 0;
									} else {
										pos.x = -3f;
										pos.y = -3f;
									}
									break;
								case 1:
									if ( player.bStateSub_[8] && nWeek == 2 ) {
										pos.x = 0f;
										pos.y = -24f;
									} else {
										pos.x = 3f;
										pos.y = 3f;
									}
									break;
								}
								break;
							case 2:
								switch ( i ) {
								case 0:
									if ( player.bStateSub_[8] && nWeek == 2 ) {
										pos.x = 9f;
										pos.y = 0;
									} else {
										pos.x = -4f;
										pos.y = 0;
									}
									break;
								case 1:
									pos.x = 4f;
									pos.y = 0;
									break;
								}
								break;
							}
						} else {
							switch ( i ) {
							case 0: pos = new Vector2( 0.0f, 4f );	break;
							case 1: pos = new Vector2( 0.0f, -4f );	break;
							}
						}
						break;
					case 3:
						switch ( i ) {
						case 0: pos = new Vector2( -5f, -3.5f );	break;
						case 1: pos = new Vector2( 5f, -3.5f );	break;
						case 2: pos = new Vector2( 0f, 6f );	break;
						}
						break;
					case 4:
						switch ( i ) {
						case 0: pos = new Vector2( -4f, -4f );	break;
						case 1: pos = new Vector2( 4f, -4f );	break;
						case 2: pos = new Vector2( 4f, 4f );	break;
						case 3: pos = new Vector2( -4f, 4f );	break;
						}
						break;
					case 5:
						switch ( i ) {
						case 0: pos = new Vector2( -4f, -4f );	break;
						case 1: pos = new Vector2( 4f, -4f );	break;
						case 2: pos = new Vector2( 4f, 4f );	break;
						case 3: pos = new Vector2( -4f, 4f );	break;
						case 4: pos = new Vector2( -6f, 0 );	break;
						}
						break;
					}
				}
			}
		} else if ( nRondo == 1 && nWeek == 0 ) {
			// The first week of the second block has its own script, taking precedence over the
			// count-based layouts below.
			if ( n == 0 ) {
				switch ( nWeekTime ) {
				case 0:
					switch ( i ) {
					case 0: pos = new Vector2(         0.0f, +m_heightWarmup * 0.70f );	break;
					case 1: pos = new Vector2( +m_widthWarmup * 0.80f, -m_heightWarmup * 0.4f );	break;
					}
					break;
				case 1:
					switch ( i ) {
					case 0: pos = new Vector2(             0.0f, +m_heightWarmup * 0.70f );	break;
					case 1: pos = new Vector2( +m_widthWarmup * 0.80f, -m_heightWarmup * 0.75f );	break;
					}
					break;
				case 2:
					switch ( i ) {
					case 0: pos = new Vector2( -m_widthWarmup * 0.75f, +m_heightWarmup * 0.75f );	break;
					case 1: pos = new Vector2( +m_widthWarmup * 0.70f, -m_heightWarmup * 0.5f );	break;
					case 2: pos = new Vector2( -m_widthWarmup * 0.90f, -m_heightWarmup * 0.1f );	break;
					}
					break;
				}
			} else {
				switch ( nWeekTime ) {
				case 0:
					switch ( i ) {
					case 0: pos = new Vector2( -m_widthWarmup * 0.60f, +m_heightWarmup * 0.10f );	break;
					case 1: pos = new Vector2( +m_widthWarmup * 0.60f, +m_heightWarmup * 0.10f );	break;
					case 2: pos = new Vector2( 0.0f, -m_heightWarmup * 0.70f );	break;
					}
					break;
				case 1:
					switch ( i ) {
					case 0: pos = new Vector2( -m_widthWarmup * 0.975f, -m_heightWarmup * 0.30f );	break;
					case 1: pos = new Vector2( +m_widthWarmup * 0.975f, -m_heightWarmup * 0.30f );	break;
					case 2: pos = new Vector2( -m_widthWarmup * 0.975f, -m_heightWarmup * 0.45f );	break;
					case 3: pos = new Vector2( +m_widthWarmup * 0.975f, -m_heightWarmup * 0.45f );	break;
					case 4: pos = new Vector2( 0, m_heightWarmup * 0.1f );	break;
					}
					break;
				case 2:
					switch ( i ) {
					case 0: pos = new Vector2( -m_widthWarmup * 0.35f, +m_heightWarmup * 0.35f );	break;
					case 1: pos = new Vector2( -m_widthWarmup * 0.85f, +m_heightWarmup * 0.20f );	break;
					case 2: pos = new Vector2( -m_widthWarmup * 0.60f, +m_heightWarmup * 0.20f );	break;
					case 3: pos = new Vector2( -m_widthWarmup * 0.20f, +m_heightWarmup * 0.60f );	break;
					case 4: pos = new Vector2( -m_widthWarmup * 0.40f, -m_heightWarmup * 1.00f );	break;
					}
					break;
				}
			}
		} else if ( n == 0 ) {
			
			// From here on side 0's layout depends only on its own count and on nRondo, not on the
			// score's 10-point steps.
			switch( m_nPlayerCount2_[0] )
			{
			case 2:
				// Only odd nRondo values have a case; even values leave both players at the
				// origin.
				switch ( nRondo % 8 ) {
				case 1:
				case 7:
					switch ( i ) {
					case 0: pos = new Vector2(     0.0f,  m_heightWarmup * 0.8f );	break;
					case 1: pos = new Vector2(     0.0f, -m_heightWarmup * 0.8f );	break;
					}
					break;
				case 3:
					switch ( i ) {
					case 0: pos = new Vector2( -m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
					case 1: pos = new Vector2(  m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
					}
					break;
				case 5:
					switch ( i ) {
					case 0: pos = new Vector2( -m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
					case 1: pos = new Vector2(  m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
					}
					break;
				}
				break;
			case 3:
				// Every fourth block flips the triangle between two orientations by week; the
				// other blocks use a third and fourth shape.
				if ( nRondo % 4 == 2 ) {
					if ( nWeek == 0 || nWeek == 3 ) {
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
						case 1: pos = new Vector2( -m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
						case 2: pos = new Vector2(  m_widthWarmup * 0.8f, 0.0f );	break;
						}
					} else {
						switch ( i ) {
						case 0: pos = new Vector2(     0.0f,  m_heightWarmup * 0.8f );	break;
						case 1: pos = new Vector2(  m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
						case 2: pos = new Vector2( -m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
						}
					}
				} else {
					if ( nWeek == 0 ) {
						switch ( i ) {
						case 0: pos = new Vector2( -m_widthWarmup * 0.7f, m_heightWarmup * 0.7f );	break;
						case 1: pos = new Vector2( m_widthWarmup * 0.7f, m_heightWarmup * 0.7f );	break;
						case 2: pos = new Vector2( 0.0f, -m_heightWarmup * 0.8f );	break;
						}
					} else {
						switch ( i ) {
						case 0: pos = new Vector2(  -m_widthWarmup * 0.8f, 0.0f );	break;
						case 1: pos = new Vector2(  m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
						case 2: pos = new Vector2(  m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
						}
					}
				}
				break;
			case 4:
				// Four players stand on a diamond, except every fourth block where they move to
				// the corners of a square.
				if ( nRondo % 4 != 3 ) {
					switch ( i ) {
					case 0: pos = new Vector2(     0.0f,  m_heightWarmup * 0.8f );	break;
					case 1: pos = new Vector2( -m_widthWarmup * 0.8f,      0.0f );	break;
					case 2: pos = new Vector2(     0.0f, -m_heightWarmup * 0.8f );	break;
					case 3: pos = new Vector2(  m_widthWarmup * 0.8f,      0.0f );	break;
					}
				} else {
					switch ( i ) {
					case 0: pos = new Vector2( -m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
					case 1: pos = new Vector2( -m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
					case 2: pos = new Vector2(  m_widthWarmup * 0.7f,  m_heightWarmup * 0.7f );	break;
					case 3: pos = new Vector2(  m_widthWarmup * 0.7f, -m_heightWarmup * 0.7f );	break;
					}
				}
				break;
			case 5:
				switch ( i ) {
				case 0: pos = new Vector2( -m_widthWarmup * 0.725f,  m_heightWarmup * 0.45f );	break;
				case 1: pos = new Vector2(  m_widthWarmup * 0.15f,   m_heightWarmup * 0.8f );	break;
				case 2: pos = new Vector2(  m_widthWarmup * 0.75f,  0.0f );	break;
				case 3: pos = new Vector2(  m_widthWarmup * 0.15f,  -m_heightWarmup * 0.8f );	break;
				case 4: pos = new Vector2( -m_widthWarmup * 0.725f, -m_heightWarmup * 0.45f );	break;
				}
				break;
			}
		} else {
			// Side 1 sets fixed spots in plain units, close around the centre compared with side
			// 0's scaled ring.
			switch ( m_nPlayerCount2_[1] )
			{
			case 1:
				switch( i )
				{
				case 0: pos = new Vector2( 0, 0 );		break;
				}
				break;
			case 2:
				// When side 0 also has two players, side 1 mirrors side 0's odd-block pattern with
				// a diagonal or straight pair.
				if ( m_nPlayerCount2_[0] == 2) {
					switch ( nRondo % 8 ) {
					case 1:
					case 7:
						switch ( i ) {
						case 0: pos = new Vector2( -7.0f,  0f );	break;
						case 1: pos = new Vector2(  7.0f,  0f );	break;
						}
						break;
					case 3:
						switch ( i ) {
						case 0: pos = new Vector2(  5.0f, -5f );	break;
						case 1: pos = new Vector2( -5.0f,  5f );	break;
						}
						break;
					case 5:
						switch ( i ) {
						case 0: pos = new Vector2( 5.0f, 5f );	break;
						case 1: pos = new Vector2( -5.0f, -5f );	break;
						}
						break;
					}
				} else if ( m_widthWarmup == m_heightWarmup ) {
					switch ( nWeekTime ) {
					case 0:
						switch ( i ) {
						case 0: pos = new Vector2( 0.0f, -4 );	break;
						case 1: pos = new Vector2( 0.0f, 4 );	break;
						}
						break;
					case 1:
						switch ( i ) {
						case 0: pos = new Vector2( -3f, -3 );	break;
						case 1: pos = new Vector2( 3f, 3 );	break;
						}
						break;
					case 2:
						switch ( i ) {
						case 0: pos = new Vector2( -4, 0 );	break;
						case 1: pos = new Vector2( 4, 0 );	break;
						}
						break;
					}
				} else {
					switch ( i ) {
					case 0: pos = new Vector2( 0.0f, 4f );	break;
					case 1: pos = new Vector2( 0.0f, -4f );	break;
					}
				}
				
				// 持ちプレイが敵陣へ走る時
				if ( player.bStateSub_[8] && i == 0 ) {
					// ３人の時
					if ( m_nPlayerCount2_[0] == 3 && nWeek == 0 ) {
						pos = new Vector2( 7.0f, 0f );
					} else if ( nRondo == 1 && nWeek == 1 ) {
						// During week 1 of the second block the flagged player alternates between
						// (0, -4) and (1, 4).
						switch ( nWeekTime ) {
						case 0:
							pos = new Vector2(   0, -4 );
							break;
						case 1:
							pos = new Vector2( 1, 4 );
							break;
						case 2:
							pos = new Vector2(   0, -4 );
							break;
						}
					} else {
						switch ( nWeekTime - ( ( nRondo == 1 && nWeek == 0 ) ? 1 : 0 ) ) {
						case 0:
							pos = new Vector2( 7.0f, 0f );
							break;
						case 1:
							pos = new Vector2(-7f, 0 );
							break;
						case 2:
							pos = new Vector2( 7.0f, 0f );
							break;
						}
					}
				}
				break;
			case 3:
				switch ( i ) {
				case 0: pos = new Vector2( -5f, -3.5f );	break;
				case 1: pos = new Vector2( 5f, -3.5f );	break;
				case 2: pos = new Vector2( 0f, 6f );	break;
				}
				break;
			case 4:
				switch ( i ) {
				case 0: pos = new Vector2( -4f, -4f );	break;
				case 1: pos = new Vector2( 4f, -4f );	break;
				case 2: pos = new Vector2( 4f, 4f );	break;
				case 3: pos = new Vector2( -4f, 4f );	break;
				}
				break;
			case 5:
				switch ( i ) {
				case 0: pos = new Vector2( -4f, -4f );	break;
				case 1: pos = new Vector2( 4f, -4f );	break;
				case 2: pos = new Vector2( 4f, 4f );	break;
				case 3: pos = new Vector2( -4f, 4f );	break;
				case 4: pos = new Vector2( -6f, 0f );	break;
				}
				break;
			}
		}

		return pos;
	}

	/// <summary>
	/// ゾーンロンドフォーメーションを取得。
	/// </summary>
	/// <returns></returns>
	Vector2 GetZoneRondoPos( ref TEAM team, ref PLAYER player, int n, int i )
	{
		Vector2 pos;
		// A flagged player holds its own first base position and ignores the ball.
		if ( player.bStateSub_[8] ) {
			pos = player.posPosition_[0];
		} else if ( n == 0 ) {
			// Side 0 shifts its base spot by two fifths of the ball position. With the ball at
			// (10, 0) and base (2, 3), the target is (6, 3).
			pos.x = m_ball.pos.x * 2 / 5 + player.posPosition_[0].x;
			pos.y = m_ball.pos.y * 2 / 5 + player.posPosition_[0].y;
		} else {
			// Side 1 subtracts the base instead of adding it, so the same example gives (2, -3).
			pos.x = m_ball.pos.x * 2 / 5 - player.posPosition_[0].x;
			pos.y = m_ball.pos.y * 2 / 5 - player.posPosition_[0].y;
			
			// When nTime is 1 the whole target, ball share included, shrinks toward the origin:
			// 0.6 of it, or 0.3 when side 0 has two players. The example (2, -3) becomes (1.2,
			// -1.8) or (0.6, -0.9).
			if ( g_play.nTime == 1 ) {
				pos *= 0.6f;
				if ( m_nPlayerCount2_[0] == 2 ) {
					pos *= 0.5f;
				}
			}
		}
		
		return pos;
	}

	
	/// <summary>
	/// フリーキック時の壁の位置を設定する。
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="team"></param>
	/// <param name="player"></param>
	/// <param name="n"></param>
	/// <param name="i"></param>
	void GetWallPos( ref Vector2 pos, ref TEAM team, ref PLAYER player, int n, int i )
	{
		float a;
		// Wall spots are angled from the direction of the ball to the goal of team.n.
		float angle = GetAngle( m_ball.pos, GetGoalPos( team.n ) ), _angle;
		Vector2 vec, v, v1, v2;
		
		// v1 and v2 point from the ball toward points half a goal width either side of the goal
		// centre.
		v1 = GetUnitVector( GetAngle( m_ball.pos, GetGoalPos( team.n ) + new Vector2( -g_ct.widthGoal/2, 0 ) ) );
		v2 = GetUnitVector( GetAngle( m_ball.pos, GetGoalPos( team.n ) + new Vector2( +g_ct.widthGoal/2, 0 ) ) );
		// a is the gap between those two directions measured at the free-kick distance, so it
		// grows as the goal looks wider from the ball.
		a = GetLength( (Vector2)m_ball.pos + v1 * g_ct.lengthFreeKick, (Vector2)m_ball.pos + v2 * g_ct.lengthFreeKick );
		
		// Each 0.7 step of a adds one wall member: below 1.4 none, then 2, 3, 4 and 5 members up
		// to 4.2. At 4.2 or more no branch matches. Players whose index is not picked keep the pos
		// passed in.
		if ( a < 1.4f )
		{
			return;
		}
		else if ( a < 2.1f )
		{
			// Even counts sit at odd multiples of 0.037399914 either side of the centre line; odd
			// counts put one player on it and the rest at even multiples.
			if ( i == 4 ) { vec = GetUnitVector( angle + 0.037399914f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 5 ) { vec = GetUnitVector( angle - 0.037399914f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
		}
		else if ( a < 2.8f )
		{
			// Three members: indices 4 and 5 at twice the base step, index 1 straight on the
			// centre line.
			if ( i == 4 ) { vec = GetUnitVector( angle + 0.074799828f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 1 ) { vec = GetUnitVector( angle ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 5 ) { vec = GetUnitVector( angle - 0.074799828f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
		}
		else if ( a < 3.5f )
		{
			// Four members: indices 2 and 1 at three steps, indices 4 and 5 at one step.
			if ( i == 2 ) { vec = GetUnitVector( angle + 0.112199742f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 4 ) { vec = GetUnitVector( angle + 0.037399914f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 5 ) { vec = GetUnitVector( angle - 0.037399914f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 1 ) { vec = GetUnitVector( angle - 0.112199742f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
		}
		else if ( a < 4.2f )
		{
			// Five members: indices 2 and 3 at four steps, 4 and 5 at two, and 1 on the centre
			// line. Every spot lies on the same circle of radius lengthFreeKick around the ball.
			if ( i == 2 ) { vec = GetUnitVector( angle + 0.149599656f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 4 ) { vec = GetUnitVector( angle + 0.074799828f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 1 ) { vec = GetUnitVector( angle ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 5 ) { vec = GetUnitVector( angle - 0.074799828f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
			else if ( i == 3 ) { vec = GetUnitVector( angle - 0.149599656f ); pos = (Vector2)m_ball.pos + vec * g_ct.lengthFreeKick; }
		}
	}

	/// <summary>
	/// プレイヤーのスピードを取得する。
	/// </summary>
	/// <param name="nSpeed"></param>
	/// <param name="player"></param>
	/// <returns></returns>
	float GetDribbleSpeed( int nSpeed, ref PLAYER player )
	{
		// Levels of 3 and up go to the dash formula; GetDribbleDashSpeed sends levels below 3 back
		// here, so the two never call each other in a loop.
		if( nSpeed >= 3){
			return GetDribbleDashSpeed(nSpeed, ref player);
		}
		int nMaxDribbleSpeed = 12;
		// Only levels 1 or 2 reach this line, since zero and negatives are raised to 1. Level 2
		// adds 2 × 0.005 / 16 = 0.000625 to speedDribble1.
		return player.param.speedDribble1 + Max( 1, Min( nMaxDribbleSpeed, nSpeed ) ) * 0.005f/16f;
	}
	
	/// <summary>
	/// ドリブルダッシュの時のスピードを取得する。　引数にしたがう。
	/// </summary>
	/// <param name="nSpeed"></param>
	/// <param name="pl"></param>
	/// <returns></returns>
	float GetDribbleDashSpeed( int nSpeed, ref PLAYER pl){
		
		// Levels below 3 use the normal dribble formula instead.
		if(nSpeed < 3){ 
			return GetDribbleSpeed(nSpeed, ref pl); 
			}
		int nMaxDribbleSpeed = 12;
		// Levels are capped at 12, so the most added to speedDribble2 is 12 × 0.0065 / 16 =
		// 0.004875; level 3 adds about 0.00122.
		return pl.param.speedDribble2 +  Max( 1, Min( nMaxDribbleSpeed, nSpeed ) ) * 0.0065f/16f;
	}



	/// <summary>
	/// 蹴るためのボールスピードを取得する。
	/// </summary>
	/// <param name="nSpeed"></param>
	/// <param name="speedShot"></param>
	/// <param name="nKick"></param>
	/// <returns></returns>
	float GetKickSpeed(int nSpeed, float speedShot, int nKick)
	{
		float a,bspeed;
		// Base factor for turning a kick level into a distance-like value a.
		float _speed = 0.13125f;
		
		// Only kick type 0 is scaled by the rondo score and the power-kick setting; other types
		// keep the base factor.
		if(nKick == 0)
		{
			if(g_.nRondoScore < 150)
			{
				_speed *= 0.9f;
			}	
			// Power-kick levels 1 to 3 raise the factor by 7.5%, 25% and 42.5%. Any other value
			// lowers it by 10%, which stacks with the 10% cut for a rondo score under 150.
			if(g_.nPowerKick == 1)
			{
				_speed *= 1.075f;
			}
			else if(g_.nPowerKick == 2)
			{
				_speed *= 1.25f;
			}
			else if(g_.nPowerKick == 3)
			{
				_speed *= 1.425f;
			}
			else
			{
				_speed *= 0.9f;
			}
			//Power kick

		}
		
		// A set speedShot is used directly only for levels of 15 or more; below that, or when it
		// is zero, the level decides.
		if ( nSpeed < 15 || speedShot == 0 )
		{	
			// With the base factor, level 10 gives a = 10 × 16 × 3.5 × 0.13125 = 73.5.
			a = nSpeed * 16 * 3.5f * _speed;
			// Because of the square root, speed grows with the square root of the level: four
			// times the level gives twice the speed.
			bspeed = Mathf.Sqrt( 2 * a * g_base.speedBallDownAir ) / 71f;
		}
		else
		{
			bspeed = speedShot;
		}
		
		return bspeed;
	}

	
	/// <summary>
	/// プレイヤーの減速度を取得する。
	/// </summary>
	/// <param name="speed"></param>
	/// <param name="bspeed"></param>
	/// <returns></returns>
	float GetPlayerDSpeed( float speed, float bspeed )
	{
		int nTime;
		float dSpeed;
		
		// nTime is how many slowdown steps of the combined air and grass rates fit into the ball
		// speed, at least 1.
		nTime = Max( 1, (int)( bspeed / ( g_base.speedBallDownAir / 4000 + g_base.speedBallDownGrass / 2 / 2 ) ) );
		// nTime * nTime / 2 is integer division, so nTime 1 gives 0 and nTime 3 gives 4; the added
		// 0.001 keeps the divisor above zero.
		dSpeed = nTime * nTime / 2 + 0.001f;
		
		// With nTime 1 the result is speed × 2000, and with nTime 3 about speed / 2, so faster
		// balls give a much smaller player slowdown.
		return speed / dSpeed * 2;
	}
	
	
	/// <summary>
	/// ボールが止まるポイントを取得する。
	/// </summary>
	/// <param name="ball"></param>
	/// <returns></returns>
	Vector2 GetBallStopPos( ref BALL ball )
	{
		Vector2 pos2;
		// A stopped ball already rests where it is.
		if ( ball.speed == 0.0f ) {
			pos2 = ball.pos;
			return pos2;
		}
		
		// Projects the ball along its direction by the distance it would travel until its speed
		// reaches 0.
		pos2 = (Vector2)ball.pos + ball.vec * ( GetLengthBallMove( ball.speed, 0.0f ) );
		
		Vector2 pos;
		// The projected path is tested against the left, right, -y and +y pitch edges in that
		// order. The first edge GetCrossPoint reports as crossed gives the returned point, so a
		// path leaving through a corner returns its side-edge crossing.
		if ( GetCrossPoint( out pos, ball.pos, pos2, new Vector2( -g_ct.width/2, -g_ct.height/2 ), new Vector2( -g_ct.width/2, g_ct.height/2 ) ) ) {
			return pos;
		}
		if ( GetCrossPoint( out pos, ball.pos, pos2, new Vector2( g_ct.width/2, -g_ct.height/2 ), new Vector2( g_ct.width/2, g_ct.height/2 ) ) ) {
			return pos;
		}
		if ( GetCrossPoint( out pos, ball.pos, pos2, new Vector2( -g_ct.width/2, -g_ct.height/2 ), new Vector2( g_ct.width/2, -g_ct.height/2 ) ) ) {
			return pos;
		}
		if ( GetCrossPoint( out pos, ball.pos, pos2, new Vector2( -g_ct.width/2, g_ct.height/2 ), new Vector2( g_ct.width/2, g_ct.height/2 ) ) ) {
			return pos;
		}
		
		// Reached only when none of the four edges is crossed, so the full projected stop point is
		// used.
		return pos2;
	}
}
