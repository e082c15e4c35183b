/*
 * Sets up both sides of a match and picks each side's kit. Start_team assigns the two formation
 * slots, then runs InitTeam for each side, and only after that runs SetWearColor, once per side
 * with the two teams swapped. GetColorGap scores how far apart two colour and brightness pairs
 * are, and SetWearColor uses that score for outfield and keeper kits. Update_team runs CalcTeam on
 * both teams every frame.
 */
using UnityEngine;

public partial class Play : MonoBehaviour {

	private void Start_team() {

		// When g_play.nTime is 3, m_nRestart is set and side 0 gets slot 0. Otherwise the slots
		// are swapped, so side 0 gets 1 and side 1 gets 0.
		if (g_play.nTime == 3) {
			m_nRestart = 1;
			m_team_[0].nFormation = 0;
			m_team_[1].nFormation = 1;
		} else {
			m_team_[0].nFormation = 1;
			m_team_[1].nFormation = 0;
		}

		InitTeam(ref m_team_[0], ref m_formation_[0], GameState.nTeam_[0], 0);
		InitTeam(ref m_team_[1], ref m_formation_[1], GameState.nTeam_[1], 1);
		
		SetWearColor(ref m_team_[0], ref m_team_[1], GameState.nTeam_[0], GameState.nTeam_[1], 0);
		SetWearColor(ref m_team_[1], ref m_team_[0], GameState.nTeam_[1], GameState.nTeam_[0], 1);
	}

	private void Update_team() {
		for(int i=0; i<2; i++) {
			CalcTeam(ref m_team_[i]);
		}
	}

	/// <summary>
	/// Returns 0 to 3, where higher means easier to tell apart. For example, equal colour with
	/// brightness 2 and 3 gives 1, and colours 3 and 5 at equal brightness give 2. Any pair not
	/// listed, or brightness differing by 2 or more, gives 3.
	/// </summary>
	private int GetColorGap(int nColor, int nColor2, int nBrightness, int nBrightness2) {
	    if(nColor == nColor2 && nBrightness == nBrightness2) {
            return 0;
        }
        // Checked before the brightness branches, so an equal colour one step apart in brightness
        // always scores 1.
        if(nColor == nColor2 && Mathf.Abs(nBrightness - nBrightness2) == 1) {
            return 1;
        }
        if(nBrightness == nBrightness2) {
            if(nColor == 3 && nColor2 == 2 || nColor2 == 3 && nColor == 2) {
                return 2;
            }
            if(nColor == 3 && nColor2 == 4 || nColor2 == 3 && nColor == 4) {
                return 2;
            }
            if(nColor == 3 && nColor2 == 5 || nColor2 == 3 && nColor == 5) {
                return 2;
            }
            if(nColor == 5 && nColor2 == 4 || nColor2 == 5 && nColor == 4) {
                return 2;
            }
            if(nColor == 5 && nColor2 == 7 || nColor2 == 5 && nColor == 7) {
                return 2;
            }
            if(nColor == 0) {
                if(nColor2 == 3 || nColor2 == 5 || nColor2 == 7) {
                    return 1;
                }
            }
            if(nColor2 == 0) {
                if(nColor == 3 || nColor == 5 || nColor == 7) {
                    return 1;
                }
            }
            if(nColor == 1) {
                if(nColor2 == 2 || nColor2 == 4 || nColor2 == 6) {
                    return 1;
                }
            }
            if(nColor2 == 1) {
                if(nColor == 2 || nColor == 4 || nColor == 6) {
                    return 1;
                }
            }
		} else if(Mathf.Abs(nBrightness - nBrightness2) == 1) {
			if(nColor == 0) {
                if(nColor2 == 3 || nColor2 == 5 || nColor2 == 7) {
                    return 1;
                }
            }
            if(nColor2 == 0) {
                if(nColor == 3 || nColor == 5 || nColor == 7) {
                    return 1;
                }
            }
            if(nColor == 1) {
                if(nColor2 == 2 || nColor2 == 4 || nColor2 == 6) {
                    return 2;
                }
            }
            if(nColor2 == 1) {
                if(nColor == 2 || nColor == 4 || nColor == 6) {
                    return 2;
                }
            }
		}
		return 3;
	}

	private void SetWearColor(ref TEAM team, ref TEAM team2, int nTeam, int nTeam2, int n) {
		// Both flags are cleared first, so values from an earlier call never survive.
		team.param.bHome = false;
		team.param.bHomeGk = false;

		if(GameState.nHome == n) {
			team.param.bHome = true;
		} else {
		    // Both of this team's kits are measured against the opponent's first kit. For example,
		    // nGap 2 and nGap2 3 makes this side wear its second kit.
		    int nGap = GetColorGap(GameState.team_[nTeam].nColor_1, GameState.team_[nTeam2].nColor_1, GameState.team_[nTeam].nBrightness_1, GameState.team_[nTeam2].nBrightness_1);
			int nGap2 = GetColorGap(GameState.team_[nTeam].nColor_2, GameState.team_[nTeam2].nColor_1, GameState.team_[nTeam].nBrightness_2, GameState.team_[nTeam2].nBrightness_1);
            
            // On a tie, the first kit is kept.
            if(nGap >= nGap2) {
				team.param.bHome = true;
			}
		}
		// The keeper's first kit is used only when its gap is 2 or 3.
		if(GetColorGap(GameState.team_[nTeam].nColorGk_1, GameState.team_[nTeam2].nColor_1, GameState.team_[nTeam].nBrightnessGk_1, GameState.team_[nTeam2].nBrightness_1) > 1) {
			team.param.bHomeGk = true;
        }
    }
	
	private void InitTeam(ref TEAM team, ref FORMATION formation, int nTeam, int n) {
        if(n == 0) {
			team.param.nTeam = 0;
			team.param.nFormation = 0;
			SetFormation(ref formation, GameState.team_[nTeam].nFormation, n);
        } else {
			team.param.nTeam = 1;
			team.param.nFormation = 0;
			SetFormation(ref formation, GameState.team_[nTeam].nFormation, n);
        }
		team.n = n;
		// Set to -1, which lies outside any array index.
		team.nKickerPlayer = -1;
    }
}
