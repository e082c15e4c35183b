using g_ = GameState;

public partial class Play {
	/// <summary>
	/// Sets the rondo stage.
	/// </summary>
	private void SetRondoStage() {
		// nRondoScore packs three counters in mixed radix: tens digit steps nRound (0-2), every
		// 30 steps nSubStage (0-3), every 120 steps nStage. Example: 275 gives nStage 2, nSubStage
		// 1, nRound 0.
		int nStage = g_.nRondoScore / (4 * 3 * 10);
		int nSubStage = g_.nRondoScore / (3 * 10) % 4;
		int nRound = g_.nRondoScore / 10 % 3;
		int nPlayerCount0 = 0;
		int nPlayerCount1 = 0;

		// The first stage is a fixed table of side sizes; bStateSub_[8] is set on listed players,
		// and only ever set to true here, never cleared.
		if (nStage == 0) {
			switch (nSubStage) {
			case 0:
				switch (nRound) {
				case 0:
					nPlayerCount0 = 2;
					nPlayerCount1 = 3;
					break;
				case 1:
					nPlayerCount0 = 2;
					nPlayerCount1 = 2;
					break;
				case 2:
					nPlayerCount0 = 2;
					nPlayerCount1 = 2;
					break;
				}
				// The first sub-stage of stage 0 marks all five slots of both sides, so at least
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
				switch (nRound) {
				case 0:
					nPlayerCount0 = 2;
					nPlayerCount1 = 1;
					break;
				case 1:
					nPlayerCount0 = 3;
					nPlayerCount1 = 1;
					break;
				case 2:
					nPlayerCount0 = 5;
					nPlayerCount1 = 1;
					break;
				}
				break;
			case 2:
				switch (nRound) {
				case 0:
					nPlayerCount0 = 4;
					nPlayerCount1 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					m_player_[1, 1].bStateSub_[8] = true;
					break;
				case 1:
					nPlayerCount0 = 4;
					nPlayerCount1 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					m_player_[1, 1].bStateSub_[8] = true;
					break;
				case 2:
					nPlayerCount0 = 4;
					nPlayerCount1 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					break;
				}
				break;
			case 3:
				nPlayerCount0 = 5;
				switch (nRound) {
				case 0:
					nPlayerCount1 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					break;
				case 1:
					nPlayerCount1 = 2;
					m_player_[1, 0].bStateSub_[8] = true;
					break;
				case 2:
					nPlayerCount1 = 2;
					break;
				}
				break;
			}
		} else if ((nStage == 1) && (nSubStage == 0)) {
					switch (nRound) {
					case 0:
						nPlayerCount0 = 2;
						nPlayerCount1 = 3;
						break;
					case 1:
						nPlayerCount0 = 2;
						nPlayerCount1 = 5;
						break;
					case 2:
						nPlayerCount0 = 3;
						nPlayerCount1 = 5;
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
			switch (nSubStage) {
			case 0:
				// Even and odd stages alternate between a smaller and a larger side 0 for
				// sub-stages 0 to 2.
				if (nStage % 2 == 0) {
					switch (nRound) {
					case 0:
						nPlayerCount0 = 3;
						nPlayerCount1 = 1;
						break;
					case 1:
						nPlayerCount0 = 3;
						nPlayerCount1 = 2;
						break;
					case 2:
						nPlayerCount0 = 3;
						nPlayerCount1 = 2;
						break;
					}
				} else {
					switch (nRound) {
					case 0:
						nPlayerCount0 = 4;
						nPlayerCount1 = 1;
						break;
					case 1:
						nPlayerCount0 = 4;
						nPlayerCount1 = 2;
						break;
					case 2:
						nPlayerCount0 = 4;
						nPlayerCount1 = 2;
						break;
					}
				}
				// Only stages 1 and 2 mark player 1,0 here; this branch is reached only for stage
				// 2, or stage 1 with sub-stage above 0 handled below.
				if ((nStage == 1) || (nStage == 2)) {
					if (nRound != 0) {
						m_player_[1, 0].bStateSub_[8] = true;
					}
				}
				break;
			case 1:
				if (nStage % 2 == 0) {
					nPlayerCount0 = 3;
				}
				else {
					nPlayerCount0 = 4;
				}
				nPlayerCount1 = 2;
				if ((nStage == 1) || (nStage == 2)) {
					m_player_[1, 0].bStateSub_[8] = true;
				}
				break;
			case 2:
				if (nStage % 2 == 0) {
					nPlayerCount0 = 5;
				} else {
					nPlayerCount0 = 2;
				}
				nPlayerCount1 = 2;
				// nPlayerCount0 is 2 only for odd stages, so this marks player 1,0 just for stage
				// 1.
				if ((nPlayerCount0 == 2) && (nStage == 1)) {
					m_player_[1, 0].bStateSub_[8] = true;
				}
				break;
			case 3:
				// Stages 0 to 7 and stages 8 and up each use their own eight-entry cycle of side
				// sizes keyed by nStage % 8.
				if (nStage < 8) {
					switch (nStage % 8) {
					case 0:
						nPlayerCount0 = 5;
						nPlayerCount1 = 2;
						break;
					case 1:
						nPlayerCount0 = 4;
						nPlayerCount1 = 2;
						break;
					case 2:
						nPlayerCount0 = 5;
						nPlayerCount1 = 3;
						break;
					case 3:
						nPlayerCount0 = 4;
						nPlayerCount1 = 3;
						break;
					case 4:
						nPlayerCount0 = 5;
						nPlayerCount1 = 4;
						break;
					case 5:
						nPlayerCount0 = 4;
						nPlayerCount1 = 4;
						break;
					case 6:
						nPlayerCount0 = 5;
						nPlayerCount1 = 5;
						break;
					case 7:
						nPlayerCount0 = 3;
						nPlayerCount1 = 4;
						break;
					}
				} else {
					switch (nStage % 8) {
					case 0:
						nPlayerCount0 = 5;
						nPlayerCount1 = 3;
						break;
					case 1:
						nPlayerCount0 = 4;
						nPlayerCount1 = 3;
						break;
					case 2:
						nPlayerCount0 = 5;
						nPlayerCount1 = 4;
						break;
					case 3:
						nPlayerCount0 = 4;
						nPlayerCount1 = 4;
						break;
					case 4:
						nPlayerCount0 = 5;
						nPlayerCount1 = 5;
						break;
					case 5:
						nPlayerCount0 = 3;
						nPlayerCount1 = 4;
						break;
					case 6:
						nPlayerCount0 = 4;
						nPlayerCount1 = 5;
						break;
					case 7:
						nPlayerCount0 = 3;
						nPlayerCount1 = 5;
						break;
					}
				}
				break;
			}
			// For stages whose nStage % 8 is 5 to 7 in the first two sub-stages, a side 1 of two
			// against three or four grows to three.
			if ((nSubStage < 2) && (nPlayerCount1 == 2) && ((nStage % 8) > 4)) {
				if ((nPlayerCount0 == 3) || (nPlayerCount0 == 4)) {
					nPlayerCount1 = 3;
				}
			}
		}

		// Slots at or past the fielded count get bStateSub_[11] set, and those below get it
		// cleared; a count of zero sets it on every slot.
		for (int i = 0; i < m_nPlayerCount_[0]; i++) {
			m_player_[0, i].bStateSub_[(int)PLAYER.SUB.RESPAWN] = (nPlayerCount0 <= i);
		}
		// m_nPlayerCount2_ keeps the fielded count while m_nPlayerCount_ stays the full roster
		// size.
		m_nPlayerCount2_[0] = nPlayerCount0;
		
		for (int i = 0; i < m_nPlayerCount_[1]; i++) {
			m_player_[1, i].bStateSub_[(int)PLAYER.SUB.RESPAWN] = (nPlayerCount1 <= i);
		}
		m_nPlayerCount2_[1] = nPlayerCount1;
	}
}
