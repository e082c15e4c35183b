using g_ = GameState;

public partial class Play {
	/// <summary>
	/// Sets the rondo stage.
	/// </summary>
	private void SetRondoStage() {
		// nRondoScore packs three counters in mixed radix: tens digit steps nPenalty (0-2), every
		// 30 steps nIteration (0-3), every 120 steps nCup. Example: 275 gives nCup 2, nIteration
		// 1, nPenalty 0.
		int nCup = g_.nRondoScore / (4 * 3 * 10);
		int nIteration = g_.nRondoScore / (3 * 10) % 4;
		int nPenalty = g_.nRondoScore / 10 % 3;
		int nPlayer2 = 0;
		int nPlayer3 = 0;

		// The first cup is a fixed table of side sizes; bStateSub_[8] is set on listed players,
		// and only ever set to true here, never cleared.
		if (nCup == 0) {
			switch (nIteration) {
			case 0:
				switch (nPenalty) {
				case 0:
					nPlayer2 = 2;
					nPlayer3 = 3;
					break;
				case 1:
					nPlayer2 = 2;
					nPlayer3 = 2;
					break;
				case 2:
					nPlayer2 = 2;
					nPlayer3 = 2;
					break;
				}
				// The first iteration of cup 0 marks all five slots of both sides, so at least
				// five players per side must exist.
				m_player_[0, 0].bStateSub_[8] = true;
				m_player_[0, 1].bStateSub_[8] = true;
				m_player_[0, 2].bStateSub_[8] = true;
				m_player_[0, 3].bStateSub_[8] = true;
				m_player_[0, 4].bStateSub_[8] = true;
				m_player_[1, 0].bStateSub_[8] = true;
				m_player_[1, 1].bStateSub_[8] = true;
				m_player_[1, 2].bStateSub_[8] = true;
				m_player_[1, 3].bStateSub_[8] = true;
				m_player_[1, 4].bStateSub_[8] = true;
				break;
			case 1:
				switch (nPenalty) {
				case 0:
					nPlayer2 = 2;
					nPlayer3 = 1;
					break;
				case 1:
					nPlayer2 = 3;
					nPlayer3 = 1;
					break;
				case 2:
					nPlayer2 = 5;
					nPlayer3 = 1;
					break;
				}
				break;
			case 2:
				switch (nPenalty) {
				case 0:
					nPlayer2 = 4;
					nPlayer3 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					m_player_[1, 1].bStateSub_[8] = true;
					break;
				case 1:
					nPlayer2 = 4;
					nPlayer3 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					m_player_[1, 1].bStateSub_[8] = true;
					break;
				case 2:
					nPlayer2 = 4;
					nPlayer3 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					break;
				}
				break;
			case 3:
				nPlayer2 = 5;
				switch (nPenalty) {
				case 0:
					nPlayer3 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					break;
				case 1:
					nPlayer3 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					break;
				case 2:
					nPlayer3 = 2;
					break;
				}
				break;
			}
		} else if ((nCup == 1) && (nIteration == 0)) {
					switch (nPenalty) {
					case 0:
						nPlayer2 = 2;
						nPlayer3 = 3;
						break;
					case 1:
						nPlayer2 = 2;
						nPlayer3 = 5;
						break;
					case 2:
						nPlayer2 = 3;
						nPlayer3 = 5;
						break;
					}
					m_player_[0, 0].bStateSub_[8] = true;
					m_player_[0, 1].bStateSub_[8] = true;
					m_player_[0, 2].bStateSub_[8] = true;
					m_player_[0, 3].bStateSub_[8] = true;
					m_player_[0, 4].bStateSub_[8] = true;
					m_player_[1, 0].bStateSub_[8] = true;
					m_player_[1, 1].bStateSub_[8] = true;
					m_player_[1, 2].bStateSub_[8] = true;
					m_player_[1, 3].bStateSub_[8] = true;
					m_player_[1, 4].bStateSub_[8] = true;
		} else {
			switch (nIteration) {
			case 0:
				// Even and odd cups alternate between a smaller and a larger side 0 for iterations
				// 0 to 2.
				if (nCup % 2 == 0) {
					switch (nPenalty) {
					case 0:
						nPlayer2 = 3;
						nPlayer3 = 1;
						break;
					case 1:
						nPlayer2 = 3;
						nPlayer3 = 2;
						break;
					case 2:
						nPlayer2 = 3;
						nPlayer3 = 2;
						break;
					}
				} else {
					switch (nPenalty) {
					case 0:
						nPlayer2 = 4;
						nPlayer3 = 1;
						break;
					case 1:
						nPlayer2 = 4;
						nPlayer3 = 2;
						break;
					case 2:
						nPlayer2 = 4;
						nPlayer3 = 2;
						break;
					}
				}
				// Only cups 1 and 2 mark player 1,0 here; this branch is reached only for cup 2,
				// or cup 1 with iteration above 0 handled below.
				if ((nCup == 1) || (nCup == 2)) {
					if (nPenalty != 0) {
						m_player_[1, 0].bStateSub_[8] = true;
					}
				}
				break;
			case 1:
				if (nCup % 2 == 0) {
					nPlayer2 = 3;
				}
				else {
					nPlayer2 = 4;
				}
				nPlayer3 = 2;
				if ((nCup == 1) || (nCup == 2)) {
					m_player_[1, 0].bStateSub_[8] = true;
				}
				break;
			case 2:
				if (nCup % 2 == 0) {
					nPlayer2 = 5;
				} else {
					nPlayer2 = 2;
				}
				nPlayer3 = 2;
				// nPlayer2 is 2 only for odd cups, so this marks player 1,0 just for cup 1.
				if ((nPlayer2 == 2) && (nCup == 1)) {
					m_player_[1, 0].bStateSub_[8] = true;
				}
				break;
			case 3:
				// Cups 0 to 7 and cups 8 and up each use their own eight-entry cycle of side sizes
				// keyed by nCup % 8.
				if (nCup < 8) {
					switch (nCup % 8) {
					case 0:
						nPlayer2 = 5;
						nPlayer3 = 2;
						break;
					case 1:
						nPlayer2 = 4;
						nPlayer3 = 2;
						break;
					case 2:
						nPlayer2 = 5;
						nPlayer3 = 3;
						break;
					case 3:
						nPlayer2 = 4;
						nPlayer3 = 3;
						break;
					case 4:
						nPlayer2 = 5;
						nPlayer3 = 4;
						break;
					case 5:
						nPlayer2 = 4;
						nPlayer3 = 4;
						break;
					case 6:
						nPlayer2 = 5;
						nPlayer3 = 5;
						break;
					case 7:
						nPlayer2 = 3;
						nPlayer3 = 4;
						break;
					}
				} else {
					switch (nCup % 8) {
					case 0:
						nPlayer2 = 5;
						nPlayer3 = 3;
						break;
					case 1:
						nPlayer2 = 4;
						nPlayer3 = 3;
						break;
					case 2:
						nPlayer2 = 5;
						nPlayer3 = 4;
						break;
					case 3:
						nPlayer2 = 4;
						nPlayer3 = 4;
						break;
					case 4:
						nPlayer2 = 5;
						nPlayer3 = 5;
						break;
					case 5:
						nPlayer2 = 3;
						nPlayer3 = 4;
						break;
					case 6:
						nPlayer2 = 4;
						nPlayer3 = 5;
						break;
					case 7:
						nPlayer2 = 3;
						nPlayer3 = 5;
						break;
					}
				}
				break;
			}
			// For cups whose nCup % 8 is 5 to 7 in the first two iterations, a side 1 of two
			// against three or four grows to three.
			if ((nIteration < 2) && (nPlayer3 == 2) && ((nCup % 8) > 4)) {
				if ((nPlayer2 == 3) || (nPlayer2 == 4)) {
					nPlayer3 = 3;
				}
			}
		}

		// Slots at or past the fielded count get bStateSub_[11] set, and those below get it
		// cleared; a count of zero sets it on every slot.
		for (int i = 0; i < m_nPlayerCount_[0]; i++) {
			m_player_[0, i].bStateSub_[11] = (nPlayer2 <= i);
		}
		// m_nPlayerCount2_ keeps the fielded count while m_nPlayerCount_ stays the full roster
		// size.
		m_nPlayerCount2_[0] = nPlayer2;
		
		for (int i = 0; i < m_nPlayerCount_[1]; i++) {
			m_player_[1, i].bStateSub_[11] = (nPlayer3 <= i);
		}
		m_nPlayerCount2_[1] = nPlayer3;
	}
}
