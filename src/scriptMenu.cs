/*
 * Drives the tournament bracket screen shown between matches. Eight teams play seven matches:
 * matches 0–3 are the first round, 4–5 the semifinals and 6 the final, and each winner is copied
 * forward in GameState.nRoundTeam_ up to slot [7, 0] for the champion. GameState.nRound holds the
 * last decided match (-1 before any), so nRound + 1 is the next one to play. Start reads
 * g_play.nTime to tell a fresh visit from a return after a played match or an abandoned run, then
 * redraws everything from the shared GameState arrays. The play button runs coroutines that
 * shuffle the draw, simulate matches without the player's team and load the match scene when that
 * team is due, and PlayWin folds the real result back in; bAnim is raised during these so the
 * guarded handlers ignore input.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Xml;
using g_ = GameState;

public class scriptMenu : MonoBehaviour
{
	/// <summary>
	/// Phases of a match kept in g_play.nTime. The values follow declaration order, so _OPENING is
	/// 1 and _ENDING is 9, the value StageInit tests for when the match scene hands control back.
	/// </summary>
	enum ID_TIME
	{
		_NULL,
		_OPENING,				// オープニング
		_FIRST_HALF,			// 前半
		_HALFTIME,				// ハーフタイム
		_SECOND_HALF,			// 後半
		_OVERTIME,				// 延長戦
		_FIRST_HALF_EX,			// 前半（延長）
		_HALFTIME_EX,			// ハーフタイム（延長）
		_SECOND_HALF_EX,		// 後半（延長）
		_ENDING,				// エンディング
	};

	/**
	 * Use this for initialization
	 */
	void Start ()
	{
		// Cleared here because every guarded handler returns early while bAnim is set, and a stale
		// true would leave the screen unresponsive.
		g_.bAnim = false;
		DrawStageTitle ();
		DrawLevel ();
		// GameObject.Find only returns active objects, so the stage canvas is switched on before
		// StageInit and the draw helpers look up its children by path.
		GameObject.Find ("cvsStage").SetActive (true);

		StageInit ();

		// Drawn after StageInit because the button states depend on bRun and nRound, which
		// StageInit may change.
		DrawPlay ();
		DrawScore ();
	}

	/**
	 * Button.Play
	 */
	void OnClickBtnPlay1 ()
	{
		// Only refreshes the buttons and score text from the current GameState. Unlike
		// OnClickBtnPlay, it starts no coroutine and does not check bAnim.
		DrawPlay ();
		DrawScore ();
	}

	/**
	 * Button.Play
	 */
	void OnClickBtnPlay2 ()
	{
		// Same refresh as OnClickBtnPlay1.
		DrawPlay ();
		DrawScore ();
	}

	/**
	 * Button.Play
	 */
	void OnClickBtnPlay3 ()
	{
		DrawPlay ();
		DrawScore ();
	}

	/// <summary>
	/// Returns the larger argument and is used as Max(0, x) to keep computed scores from going
	/// negative.
	/// </summary>
	int Max (int n1, int n2)
	{
		if (n1 > n2) {
			return n1;
		}
		return n2;
	}

	/// <summary>
	/// Rebuilds the bracket when the menu scene loads, with three cases on g_play.nTime. Value 0 is
	/// a fresh visit, set by OnClickBtnPrev and OnClickBtnNext; 9 (_ENDING) means a match was
	/// played; any other value is treated as an abandoned run.
	/// </summary>
	void StageInit ()
	{
		GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = string.Empty;
		GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = string.Empty;
		GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;

		// The cup sprite index cycles with the stage: for nStage 9, 9 % 7 = 2 gives sprite 33. The
		// initial 32 only stays if no case matches, which a negative nStage would cause.
		int nEmblem = 32;
		switch (g_.nStage % 7) {
		case 0:
			nEmblem = 34;
			break;
		case 1:
			nEmblem = 32;
			break;
		case 2:
			nEmblem = 33;
			break;
		case 3:
			nEmblem = 34;
			break;
		case 4:
			nEmblem = 32;
			break;
		case 5:
			nEmblem = 33;
			break;
		case 6:
			nEmblem = 34;
			break;
		}
					 
		Sprite[] sprites = Resources.LoadAll<Sprite>("guiEmblem");
		// imgCup is shown and imgCup2 hidden here; UpdateRound6 swaps them once the final is
		// decided.
		GameObject.Find ("cvsStage/imgCup").GetComponent<Image> ().sprite = sprites[nEmblem];
		GameObject.Find ("cvsStage/imgCup").GetComponent<Image>().enabled = true;
		GameObject.Find ("cvsStage/imgCup2").GetComponent<Image> ().sprite = sprites[nEmblem];
		GameObject.Find ("cvsStage/imgCup2").GetComponent<Image>().enabled = false;

		// On a fresh visit the bracket shows the stage's fixed seeding from InitRound, not a
		// shuffle. RandomRound only runs when play starts.
		if (g_play.nTime == 0) {
			// -1 means no match decided yet, which also keeps DrawRoundImage from placing the
			// player's ▲ marker.
			g_.nRound = -1;
			g_.bRun = false;
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;
			DrawRoundInit ();
			InitRound ();
			DrawRoundImage ();

			// score
			g_.nScore = Max (0, g_.nStage * 30);
			g_.nLastScore = g_.nScore;

			// bgm
			int nStart = (g_.nScore / 10) % 3 * 2 + 1;
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("BoxyKu Future City Loop " + nStart, 1000, 0.75f);
		} else if (g_play.nTime == 9) {
			int nRound = g_.nRound + 1;

			// nRoundScorePk
			if (g_.nRoundScore_ [nRound, 0] == g_.nRoundScore_ [nRound, 1]) {
				g_.nRoundPk_ [nRound, 0] = Random.Range (0, 5);
				g_.nRoundPk_ [nRound, 1] = Random.Range (0, 5);
				// Starts from two draws in 0..4 and, while they tie, adds 0 or 1 to each until
				// they differ, so 3-3 can become 4-3. The values may exceed 4.
				while (g_.nRoundPk_ [nRound, 0] == g_.nRoundPk_ [nRound, 1]) {
					g_.nRoundPk_ [nRound, 0] += Random.Range (0, 2);
					g_.nRoundPk_ [nRound, 1] += Random.Range (0, 2);
				}
			}

			// Redraws the bracket from the shared arrays, then replays each decided match's
			// winner, score text and line colours up to g_.nRound.
			DrawRoundInit ();
			DrawRoundImage ();

			for (int i = 0; i < g_.nRound + 1; i++) {
				UpdateRound3 (i);
				UpdateRound4 (i);
				UpdateRound5 (i);
				UpdateRound6 (i);
			}

			// Heading for the next match: 0–3 show first round, 4–5 semifinal, 6 final, and
			// anything else clears it.
			switch (g_.nRound + 1) {
			case 0:
			case 1:
			case 2:
			case 3:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "1回戦";
				break;
			case 4:
			case 5:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "準決勝";
				break;
			case 6:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "決 勝";
				break;
			default:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;
				break;
			}

			// After a win by the player's team, shows an ad with a one-in-four chance. It is
			// skipped when nRemoveAds is 1 or no ad is ready.
			if (g_.nRemoveAds != 1
				&& g_play.nGoal_ [1] < g_play.nGoal_ [0]
          		&& Random.Range (0, 4) == 0
				&& Advertisement.isReady ()) {
				Advertisement.Show ();
			}

			// Started by name, so the string must match the PlayWin coroutine. The rest of the
			// result handling happens there, after its short waits.
			StartCoroutine ("PlayWin");
		} else {
			// Abandoned run: both run flags drop, the score is written, the music stops, and the
			// bracket is redrawn as far as it got, with the interrupted message.
			g_.bRun2 = false;
			g_.bRun = false;
			SingletonMonoBehaviour<GameManager>.Instance.WriteScore (g_.nTeam_ [0]);
			SingletonMonoBehaviour<AudioManager>.Instance.StopBGM (1000);

			// draw round
			DrawRoundInit ();
			DrawRoundImage ();

			// 結果
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = "中断しました";
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text>().color = new Color32(255, 255, 255, 255);

			// Replays every decided match so the bracket shows the state at the moment the run
			// stopped.
			for (int i = 0; i < g_.nRound + 1; i++) {
				UpdateRound3 (i);
				UpdateRound4 (i);
				UpdateRound5 (i);
				UpdateRound6 (i);
			}
		}
	}

	/**
	 * UpdateRound09
	 */
	void UpdateRound09 ()
	{
		// Parameterless overloads in this class act on the last decided match, g_.nRound.
		UpdateRound09 (g_.nRound);
	}

	/**
	 * UpdateRound09
	 */
	void UpdateRound09 (int nRound)
	{
		// Highlights the two tiles of a match by scaling them to 1.1, and UpdateRound39 scales
		// them back. Matches 0–5 map their teams to first-round tiles through GetRoundTeamIndex,
		// while the final enlarges the two semifinal-winner tiles.
		if (nRound < 6) {
			GameObject.Find ("cvsStage/imgTeam" + GetRoundTeamIndex (nRound, true)).transform.localScale = new Vector3 (1.1f, 1.1f, 1);
			GameObject.Find ("cvsStage/imgTeam" + GetRoundTeamIndex (nRound, false)).transform.localScale = new Vector3 (1.1f, 1.1f, 1);
		} else {
			GameObject.Find ("cvsStage/imgTeamWin4").transform.localScale = new Vector3 (1.1f, 1.1f, 1);
			GameObject.Find ("cvsStage/imgTeamWin5").transform.localScale = new Vector3 (1.1f, 1.1f, 1);
		}
	}

	/// <summary>
	/// Returns the first-round tile (imgTeam0–7) showing a team of match nRound. For matches 0–3
	/// the tile is fixed: left is 2 * nRound, right is 2 * nRound + 1. Later matches scan the first
	/// round for the team ID; if nRoundTeam_[5, 1] equals nRoundTeam_[3, 0], the result is 6. An ID
	/// not found gives 0.
	/// </summary>
	int GetRoundTeamIndex (int nRound, bool bLeft)
	{
		int i;
		int n = 0;
		if (nRound < 4) {
			if (bLeft) {
				n = nRound * 2;
			} else {
				n = nRound * 2 + 1;
			}
		} else {
			for (i = 0; i < 4; i++) {
				if (bLeft) {
					if (g_.nRoundTeam_ [nRound, 0] == g_.nRoundTeam_ [i, 0]) {
						n = i * 2;
					} else if (g_.nRoundTeam_ [nRound, 0] == g_.nRoundTeam_ [i, 1]) {
						n = i * 2 + 1;
					}
				} else {
					if (!bLeft && g_.nRoundTeam_ [nRound, 1] == g_.nRoundTeam_ [i, 0]) {
						n = i * 2;
					} else if (!bLeft && g_.nRoundTeam_ [nRound, 1] == g_.nRoundTeam_ [i, 1]) {
						n = i * 2 + 1;
					}
				}
			}
		}
		return n;
	}

	/**
	 * プレイ設定
	 */
	void UpdateRound21 ()
	{
		UpdateRound21 (g_.nRound);
	}

	/**
	 * プレイ設定
	 */
	void UpdateRound21 (int nRound)
	{
		// The opponent is whichever side of the next match is not the player's team. If neither
		// side is, nTeam_[1] becomes the right-hand team.
		if (g_.nRoundTeam_ [nRound + 1, 0] == g_.nTeam_[0]) {
			g_.nTeam_ [1] = g_.nRoundTeam_ [nRound + 1, 1];
		} else {
			g_.nTeam_ [1] = g_.nRoundTeam_ [nRound + 1, 0];
		}
		// Fixed settings for every tournament game; the existing note marks nStadium as the
		// background graphic.
		g_.nHome = 0;
		g_.nPlayTime = 3;
		g_.nStadium = 1;	// 背景グラフィック
		g_.nOperation = 0;

		g_play.Initialize ();
		// Five players per side in both halves, then the phase is set to _OPENING before the play
		// scene loads.
		g_play.nPlayerCount1st_ [0] = 5;
		g_play.nPlayerCount1st_ [1] = 5;
		g_play.nPlayerCount2nd_ [0] = 5;
		g_play.nPlayerCount2nd_ [1] = 5;
		g_play.nTime = (int)ID_TIME._OPENING;
		// With nStadium fixed at 1, this loads scenePlay2.
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("scenePlay" + (g_.nStadium + 1), 0.25f, -1);
	}

	/**
	 * データ設定
	 */
	void UpdateRound22 ()
	{
		UpdateRound22 (g_.nRound);
	}

	/**
	 * データ設定
	 */
	void UpdateRound22 (int nRound)
	{
		int i;

		// レベル差
		int nLevelGap = GetTeamLevel (g_.nRoundTeam_ [nRound, 0], 0) - GetTeamLevel (g_.nRoundTeam_ [nRound, 1], 1);
		int nCount = (5 + nLevelGap) * 2;
		for (i = 0; i < nCount; i++) {
	  		if (Random.Range (0, 5) == 0) {
				// Adds to the stored score, so the entry must start at zero; RandomRound clears
				// it.
				g_.nRoundScore_ [nRound, 0]++;
	  		}
		}
		nCount = (5 - nLevelGap) * 2;
		for (i = 0; i < nCount; i++) {
	  		if (Random.Range (0, 5) == 0) {
				g_.nRoundScore_ [nRound, 1]++;
	  		}
		}
		// nRoundScorePk
		if (g_.nRoundScore_ [nRound, 0] == g_.nRoundScore_ [nRound, 1]) {
			g_.nRoundPk_ [nRound, 0] = Random.Range (0, 5);
			g_.nRoundPk_ [nRound, 1] = Random.Range (0, 5);
			while (g_.nRoundPk_ [nRound, 0] == g_.nRoundPk_ [nRound, 1]) {
				g_.nRoundPk_ [nRound, 0] += Random.Range (0, 2);
				g_.nRoundPk_ [nRound, 1] += Random.Range (0, 2);
			}
		}
	}

	/**
	 * 勝ち負け 更新
	 */
	void UpdateRound3 ()
	{
		UpdateRound3 (g_.nRound);
	}

	/**
	 * 勝ち負け 更新
	 */
	void UpdateRound3 (int nRound)
	{
		int nWin;
		// Decides the winner by goals, then by penalties. The switch then copies the winner
		// forward: matches 0 and 1 feed semifinal 4, matches 2 and 3 feed 5, matches 4 and 5 feed
		// the final 6, and the final's winner lands in [7, 0], which the champion checks read.
		if (g_.nRoundScore_ [nRound, 0] > g_.nRoundScore_ [nRound, 1]) {
			nWin = g_.nRoundTeam_ [nRound, 0];
		} else if (g_.nRoundScore_ [nRound, 0] < g_.nRoundScore_ [nRound, 1]) {
			nWin = g_.nRoundTeam_ [nRound, 1];
		} else if (g_.nRoundPk_ [nRound, 0] > g_.nRoundPk_ [nRound, 1]) {
			nWin = g_.nRoundTeam_ [nRound, 0];
		} else {
			nWin = g_.nRoundTeam_ [nRound, 1];
		}
		switch (nRound) {
		case 0:
			g_.nRoundTeam_ [4, 0] = nWin;
			break;
		case 1:
			g_.nRoundTeam_ [4, 1] = nWin;
			break;
		case 2:
			g_.nRoundTeam_ [5, 0] = nWin;
			break;
		case 3:
			g_.nRoundTeam_ [5, 1] = nWin;
			break;
		case 4:
			g_.nRoundTeam_ [6, 0] = nWin;
			break;
		case 5:
			g_.nRoundTeam_ [6, 1] = nWin;
			break;
		case 6:
			g_.nRoundTeam_ [7, 0] = nWin;
			break;
		}
	}

	/**
	 * スコアを表示する
	 */
	void UpdateRound4 ()
	{
		UpdateRound4 (g_.nRound);
	}

	/**
	 * スコアを表示する
	 */
	void UpdateRound4 (int nRound)
	{
		// Plain score text such as 2-1. UpdateRound5 is called right after this in each shown use
		// and overwrites the same label.
		string s = string.Empty + g_.nRoundScore_ [nRound, 0] + "-" + g_.nRoundScore_ [nRound, 1];
		GameObject.Find ("cvsStage/txtScore" + nRound).GetComponent<Text> ().text = s;
	}

	/**
	 * PK を表示する
	 */
	void UpdateRound5 ()
	{
		UpdateRound5 (g_.nRound);
	}

	/**
	 * PK を表示する
	 */
	void UpdateRound5 (int nRound)
	{
		string s = string.Empty + g_.nRoundScore_ [nRound, 0] + "-" + g_.nRoundScore_ [nRound, 1];
		// Level scores get the penalty result appended, on the same line for the final and on a
		// second line otherwise, e.g. 1-1 followed by (PK 4-3).
		if (g_.nRoundScore_ [nRound, 0] == g_.nRoundScore_ [nRound, 1]) {
			if (nRound == 6) {
				s += " (PK " + g_.nRoundPk_ [nRound, 0] + "-" + g_.nRoundPk_ [nRound, 1] + ")";
			} else {
				s += "\n(PK " + g_.nRoundPk_ [nRound, 0] + "-" + g_.nRoundPk_ [nRound, 1] + ")";
			}
		}
		GameObject.Find ("cvsStage/txtScore" + nRound).GetComponent<Text> ().text = s;
	}

	/**
	 * アクション終了
	 */
	void UpdateRound39 ()
	{
		UpdateRound39 (g_.nRound);
	}

	/**
	 * アクション終了
	 */
	void UpdateRound39 (int nRound)
	{
		// Undoes UpdateRound09's 1.1 scale for the same match's tiles.
		if (nRound < 6) {
			GameObject.Find ("cvsStage/imgTeam" + GetRoundTeamIndex (nRound, true)).transform.localScale = new Vector3 (1, 1, 1);
			GameObject.Find ("cvsStage/imgTeam" + GetRoundTeamIndex (nRound, false)).transform.localScale = new Vector3 (1, 1, 1);
		} else {
			GameObject.Find ("cvsStage/imgTeamWin4").transform.localScale = new Vector3 (1, 1, 1);
			GameObject.Find ("cvsStage/imgTeamWin5").transform.localScale = new Vector3 (1, 1, 1);
		}
	}

	/**
	 * グラフィック設定
	 */
	void UpdateRound51 ()
	{
		UpdateRound51 (g_.nRound);
	}

	/**
	 * グラフィック設定
	 */
	void UpdateRound51 (int nRound)
	{
		bool bWin;
		// Same winner rule as UpdateRound3, reduced to whether the left side won. Passing true to
		// GetRoundTeamIndex selects the left tile, and the final enlarges imgTeamWin instead.
		if (g_.nRoundScore_ [nRound, 0] > g_.nRoundScore_ [nRound, 1]) {
			bWin = true;
		} else if (g_.nRoundScore_ [nRound, 0] < g_.nRoundScore_ [nRound, 1]) {
			bWin = false;
		} else if (g_.nRoundPk_ [nRound, 0] > g_.nRoundPk_ [nRound, 1]) {
			bWin = true;
		} else {
			bWin = false;
		}
		if (nRound < 6) {
			GameObject.Find ("cvsStage/imgTeam" + GetRoundTeamIndex (nRound, bWin)).transform.localScale = new Vector3 (1.1f, 1.1f, 1);
		} else {
			GameObject.Find ("cvsStage/imgTeamWin").transform.localScale = new Vector3 (1.1f, 1.1f, 1);
		}
	}

	/**
	 * グラフィック設定
	 */
	void UpdateRound6 ()
	{
		UpdateRound6 (g_.nRound);
	}

	/**
	 * グラフィック設定
	 */
	void UpdateRound6 (int nRound)
	{
		// Paints the result of match nRound on the bracket. Bright cyan lines trace the winner's
		// path while the rest stay white at alpha 100, the loser of a first-round match is greyed,
		// and winners of later matches fill the semifinal and champion tiles. The winner test
		// repeated in the blocks below gives the same answer each time.
		int i, nTeam;
		if (g_.nRoundScore_ [nRound, 0] > g_.nRoundScore_ [nRound, 1]) {
			nTeam = g_.nRoundTeam_ [nRound, 0];
		} else if (g_.nRoundScore_ [nRound, 0] < g_.nRoundScore_ [nRound, 1]) {
			nTeam = g_.nRoundTeam_ [nRound, 1];
		} else if (g_.nRoundPk_ [nRound, 0] > g_.nRoundPk_ [nRound, 1]) {
			nTeam = g_.nRoundTeam_ [nRound, 0];
		} else {
			nTeam = g_.nRoundTeam_ [nRound, 1];
		}
		bool bWin;
		if (g_.nRoundScore_ [nRound, 0] > g_.nRoundScore_ [nRound, 1]) {
			bWin = true;
		} else if (g_.nRoundScore_ [nRound, 0] < g_.nRoundScore_ [nRound, 1]) {
			bWin = false;
		} else if (g_.nRoundPk_ [nRound, 0] > g_.nRoundPk_ [nRound, 1]) {
			bWin = true;
		} else {
			bWin = false;
		}

		// First-round matches own five line pieces: _0 and _1 light when the left team wins, _2
		// and _3 when the right team wins, and _4 lights either way. Later matches own three
		// pieces: _0 for a left win, _1 for a right win, and _2 either way.
		switch (nRound) {
  			case 0:
  			case 1:
  			case 2:
  			case 3:
			if (bWin) {
				GameObject.Find ("cvsStage/line" + nRound + "_0").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
				GameObject.Find ("cvsStage/line" + nRound + "_1").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
				GameObject.Find ("cvsStage/line" + nRound + "_2").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + nRound + "_3").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + nRound + "_4").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
			} else {
				GameObject.Find ("cvsStage/line" + nRound + "_0").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + nRound + "_1").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + nRound + "_2").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
				GameObject.Find ("cvsStage/line" + nRound + "_3").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
				GameObject.Find ("cvsStage/line" + nRound + "_4").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
			}
			break;
  			case 4:
  			case 5:
  			case 6:
			if (bWin) {
				GameObject.Find ("cvsStage/line" + nRound + "_0").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
				GameObject.Find ("cvsStage/line" + nRound + "_1").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + nRound + "_2").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
			} else {
				GameObject.Find ("cvsStage/line" + nRound + "_0").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + nRound + "_1").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
				GameObject.Find ("cvsStage/line" + nRound + "_2").GetComponent<Image> ().color = new Color32 (0, 255, 255, 255);
			}
			break;
		}

		// In this block nTeam holds the team that lost match nRound, and only that team's
		// first-round tile is greyed.
		if (nRound < 4) {
			// TEAM 色表示
			if (g_.nRoundScore_ [nRound, 0] > g_.nRoundScore_ [nRound, 1]) {
				nTeam = g_.nRoundTeam_ [nRound, 1];
			} else if (g_.nRoundScore_ [nRound, 0] < g_.nRoundScore_ [nRound, 1]) {
				nTeam = g_.nRoundTeam_ [nRound, 0];
			} else if (g_.nRoundPk_ [nRound, 0] > g_.nRoundPk_ [nRound, 1]) {
				nTeam = g_.nRoundTeam_ [nRound, 1];
			} else {
				nTeam = g_.nRoundTeam_ [nRound, 0];
			}
			// Because this block runs only for matches 0–3, a team losing a semifinal or the final
			// keeps its normal tile colour.
			for (i = 0; i < 4; i++) {
				if (g_.nRoundTeam_ [i, 0] == nTeam) {
					GameObject.Find ("cvsStage/imgTeam" + i * 2).GetComponent<Image> ().color = new Color32 (127, 127, 127, 255);
					GameObject.Find ("cvsStage/imgTeam" + i * 2 + "/txtTeam").GetComponent<Text> ().color = new Color32 (127, 127, 127, 255);
					GameObject.Find ("cvsStage/imgTeam" + i * 2 + "/txtStar").GetComponent<Text> ().color = new Color32 (63, 63, 63, 255);
				} else if (g_.nRoundTeam_ [i, 1] == nTeam) {
					GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1)).GetComponent<Image> ().color = new Color32 (127, 127, 127, 255);
					GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1) + "/txtTeam").GetComponent<Text> ().color = new Color32 (127, 127, 127, 255);
					GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1) + "/txtStar").GetComponent<Text> ().color = new Color32 (63, 63, 63, 255);
				}
			}
		}

		// Round 表示
		if (g_.nRoundScore_ [nRound, 0] > g_.nRoundScore_ [nRound, 1]) {
			nTeam = g_.nRoundTeam_ [nRound, 0];
		} else if (g_.nRoundScore_ [nRound, 0] < g_.nRoundScore_ [nRound, 1]) {
			nTeam = g_.nRoundTeam_ [nRound, 1];
		} else if (g_.nRoundPk_ [nRound, 0] > g_.nRoundPk_ [nRound, 1]) {
			nTeam = g_.nRoundTeam_ [nRound, 0];
		} else {
			nTeam = g_.nRoundTeam_ [nRound, 1];
		}
		if (g_.nRoundScore_ [nRound, 0] > g_.nRoundScore_ [nRound, 1]) {
			bWin = true;
		} else if (g_.nRoundScore_ [nRound, 0] < g_.nRoundScore_ [nRound, 1]) {
			bWin = false;
		} else if (g_.nRoundPk_ [nRound, 0] > g_.nRoundPk_ [nRound, 1]) {
			bWin = true;
		} else {
			bWin = false;
		}
		// Emblems are indexed by team ID in the same guiEmblem sheet used for the tiles and the
		// player's badge.
		Sprite[] sprites = Resources.LoadAll<Sprite>("guiEmblem");
		switch (nRound) {
		// Semifinal winners get their own tiles: the winner of match 4 goes in imgTeamWin4 and the
		// winner of match 5 in imgTeamWin5. First-round matches fall through with nothing more to
		// draw.
		case 4:
			GameObject.Find ("cvsStage/imgTeamWin" + nRound).GetComponent<Image> ().enabled = true;
			GameObject.Find ("cvsStage/imgTeamWin" + nRound + "/txtTeam").GetComponent<Text> ().enabled = true;
			GameObject.Find ("cvsStage/imgTeamWin" + nRound).GetComponent<Image> ().sprite = sprites [nTeam];
			GameObject.Find ("cvsStage/imgTeamWin" + nRound + "/txtTeam").GetComponent<Text> ().text = g_.team_ [nTeam].sTeam;
			break;
		case 5:
			GameObject.Find ("cvsStage/imgTeamWin" + nRound).GetComponent<Image> ().enabled = true;
			GameObject.Find ("cvsStage/imgTeamWin" + nRound + "/txtTeam").GetComponent<Text> ().enabled = true;
			GameObject.Find ("cvsStage/imgTeamWin" + nRound).GetComponent<Image> ().sprite = sprites [nTeam];
			GameObject.Find ("cvsStage/imgTeamWin" + nRound + "/txtTeam").GetComponent<Text> ().text = g_.team_ [nTeam].sTeam;
			break;
		case 6:
			// When the final is decided, the finalist who lost is hidden. Which tile to hide is
			// chosen by side: a left win hides imgTeamWin5. The cup then switches to its second
			// image.
			if (!bWin) {
				GameObject.Find ("cvsStage/imgTeamWin4").GetComponent<Image> ().enabled = false;
				GameObject.Find ("cvsStage/imgTeamWin4/txtTeam").GetComponent<Text> ().enabled = false;
			} else {
				GameObject.Find ("cvsStage/imgTeamWin5").GetComponent<Image> ().enabled = false;
				GameObject.Find ("cvsStage/imgTeamWin5/txtTeam").GetComponent<Text> ().enabled = false;
			}
			GameObject.Find ("cvsStage/imgTeamWin").GetComponent<Image> ().enabled = true;
			GameObject.Find ("cvsStage/imgTeamWin/txtTeam").GetComponent<Text> ().enabled = true;

			GameObject.Find ("cvsStage/imgTeamWin").GetComponent<Image> ().sprite = sprites [nTeam];
			GameObject.Find ("cvsStage/imgTeamWin/txtTeam").GetComponent<Text> ().text = g_.team_ [nTeam].sTeam;
			GameObject.Find ("cvsStage/imgCup").GetComponent<Image> ().enabled = false;
			GameObject.Find ("cvsStage/imgCup2").GetComponent<Image> ().enabled = true;
			break;
		}
	}

	/// <summary>
	/// Starts a run: shuffles the draw, reveals the tiles one by one and sets the stage base score.
	/// It then sets bRun and hands over to PlayContinue, which simulates matches without the
	/// player's team up to the player's first one.
	/// </summary>
	IEnumerator 
	PlayBegin ()
	{
		g_.bAnim = true;

		// 前処理
		g_.nRound = -1;
		DrawRoundInit ();
		ShowRoundImage (false);
		GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;

		yield return new WaitForSeconds (0.125f);

		// 組み合せランダム
		GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "( 組み合せ )";

		yield return new WaitForSeconds (0.25f);

		RandomRound ();
		DrawRoundImage ();

		// 組み合せ ランダム表示
		for (int i = 0; i < 8; i++) {
			// Tile i shows match i / 2, side i % 2, and the player's team gets the ▲ marker as it
			// appears.
			GameObject.Find ("cvsStage/imgTeam" + i).GetComponent<Image> ().enabled = true;
			GameObject.Find ("cvsStage/imgTeam" + i + "/txtTeam").GetComponent<Text> ().enabled = true;
			GameObject.Find ("cvsStage/imgTeam" + i + "/txtStar").GetComponent<Text> ().enabled = true;
			if (g_.nRoundTeam_ [i / 2, i % 2] == g_.nTeam_ [0]) {
				GameObject.Find ("cvsStage/imgTeam" + i + "/txtMark").GetComponent<Text> ().text = "▲";
				GameObject.Find ("cvsStage/imgTeam" + i + "/txtMark").GetComponent<Text> ().enabled = true;
			}

			// The reveal delay shrinks by 0.01 s per tile, from 0.1 s for the first tile to 0.03 s
			// for the eighth.
			yield return new WaitForSeconds (0.1f - 0.01f * i);
		}

		// score
		g_.nScore = Max (0, g_.nStage * 3) * 10;
		// The score just set equals nStage * 30, as in StageInit; stage index 2 gives 60.
		DrawScore ();

		GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = string.Empty;
		GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = string.Empty;
		GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;

		yield return new WaitForSeconds (0.25f);

		// 1回戦
		GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "1回戦";

		yield return new WaitForSeconds (0.5f);

		// bRun turns true only here, after the draw is shown. DrawPlay then locks stage navigation
		// and shows the stop label.
		g_.bRun = true;

		DrawPlay ();

		g_.bAnim = false;

		// The coroutine runs until its first yield inside this call and raises bAnim again, so
		// input stays blocked while the first matches are simulated.
		StartCoroutine ("PlayContinue");
	}

	/// <summary>
	/// Runs when the player's team is in the next match. It briefly enlarges that match's tiles,
	/// restores them, then loads the match scene through UpdateRound21. PlayWin handles the result
	/// when the menu returns.
	/// </summary>
	IEnumerator 
	Play ()
	{
		// 開始目印点滅
		UpdateRound09 (g_.nRound + 1);

		yield return new WaitForSeconds (0.25f);

		// 直前結果3
		UpdateRound39 (g_.nRound + 1);

		yield return new WaitForSeconds (0.25f);

		// プレイ選択
		UpdateRound21 (g_.nRound);
	}

	/// <summary>
	/// Simulates consecutive matches that do not involve the player's team, one per step with short
	/// waits. It stops when the next match involves the player or all seven are decided.
	/// </summary>
	IEnumerator 
	PlayContinue ()
	{
		g_.bAnim = true;

		while (g_.nRound + 1 < 7) {
			// When the player is due, ★ marks that match's score slot and △ marks the opponent's
			// tile. The flag passed to GetRoundTeamIndex is false when the player is on the left,
			// which picks the opposing right-hand tile.
			if (g_.nRoundTeam_ [g_.nRound + 1, 0] == g_.nTeam_ [0] || g_.nRoundTeam_ [g_.nRound + 1, 1] == g_.nTeam_ [0]) {
				GameObject.Find ("cvsStage/txtScore" + (g_.nRound + 1)).GetComponent<Text> ().text = "★";
				int nIndex = GetRoundTeamIndex (g_.nRound + 1, !(g_.nRoundTeam_ [g_.nRound + 1, 0] == g_.nTeam_ [0]));
				GameObject.Find ("cvsStage/imgTeam" + nIndex + "/txtMark").GetComponent<Text> ().text = "△";
				GameObject.Find ("cvsStage/imgTeam" + nIndex + "/txtMark").GetComponent<Text> ().enabled = true;
				break;
			}
			// 勝ち負け 更新
			g_.nRound++;
			// nRound is already advanced here, so the calls work on the match just simulated:
			// random score, winner carried forward, then score text.
			UpdateRound22 (g_.nRound);
			UpdateRound3 (g_.nRound);
			UpdateRound4 (g_.nRound);
			UpdateRound5 (g_.nRound);

			// 開始目印点滅
			UpdateRound09 ();

			yield return new WaitForSeconds (0.25f);

			// 直前結果3
			UpdateRound39 (g_.nRound);
			// グラフィック設定
			UpdateRound6 (g_.nRound);

			// Waits 0.375 s so each simulated result stays visible before the next match begins.
			yield return new WaitForSeconds (0.25f + 0.125f);

			switch (g_.nRound + 1) {
			case 0:
			case 1:
			case 2:
			case 3:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "1回戦";
				break;
			case 4:
			case 5:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "準決勝";
				break;
			case 6:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "決 勝";
				break;
			default:
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;
				break;
			}
		}

		// Reached by the break or once nRound + 1 reaches 7, and the buttons are redrawn for
		// whichever case applies.
		DrawPlay ();

		g_.bAnim = false;
	}

	/// <summary>
	/// Folds the played match back in. It advances nRound onto that match, stores the goals, grants
	/// experience and score, and draws the result. It then either continues simulating to the
	/// player's next match or ends the run on a loss.
	/// </summary>
	IEnumerator 
	PlayWin ()
	{
		g_.bAnim = true;

		g_.nRound++;

		yield return new WaitForSeconds (0.25f);

		// g_play.nGoal_[0] is taken as the player's goals and [1] as the opponent's, stored on
		// whichever bracket side the player's team occupies.
		if (g_.nRoundTeam_ [g_.nRound, 0] == g_.nTeam_ [0]) {
			g_.nRoundScore_ [g_.nRound, 0] = g_play.nGoal_ [0];
			g_.nRoundScore_ [g_.nRound, 1] = g_play.nGoal_ [1];
		} else {
			g_.nRoundScore_ [g_.nRound, 1] = g_play.nGoal_ [0];
			g_.nRoundScore_ [g_.nRound, 0] = g_play.nGoal_ [1];
		}
		// 経験
		if (g_play.nGoal_ [1] < g_play.nGoal_ [0]) {
			g_.nExp += 10;
		} else if (g_play.nGoal_ [1] == g_play.nGoal_ [0]) {
			g_.nExp += 5;
		} else {
			g_.nExp += 3;
		}
		// The experience added above is 10 for a win, 5 for a draw on goals and 3 for a loss. At
		// most one level is gained per match: with nMaxExp_[nLevel] at 100 and nExp at 105, nExp
		// becomes 5 and nLevel rises by one. Exactly 100 is not enough because the test is strict.
		if (g_.nMaxExp_ [g_.nLevel] < g_.nExp) {
			g_.nExp -= g_.nMaxExp_ [g_.nLevel];
			g_.nLevel++;
		}

		// score
		if (g_play.nGoal_ [1] < g_play.nGoal_ [0]) {
			// The bonus counts only for a win on goals: 1, 2 or 3 tens for the first round,
			// semifinal and final. At stage index 2, a semifinal win gives 2 * 30 + 2 * 10 = 80,
			// which replaces the current score rather than adding to it.
			int nScore = 0;
			switch (g_.nRound) {
			case 0:
			case 1:
			case 2:
			case 3:
				nScore = 1;
				break;
			case 4:
			case 5:
				nScore = 2;
				break;
			case 6:
				nScore = 3;
				break;
			}
			g_.nScore = Max (0, g_.nStage * 30 + nScore * 10);
			if (g_.nTopScore < g_.nScore) {
				g_.nTopScore = g_.nScore;
				// Only a new best is reported, through Unity's Social API, and the callback takes
				// no action on the outcome.
				Social.ReportScore (g_.nTopScore, "LEADERBOARD_ID", (bool success) => {
					if (success) {
						// ランキング登録成功
					}
				});
			}
			g_.nLastScore = g_.nScore;

			// bgm
			int nStart = (g_.nScore / 10) % 3 * 2 + 1;
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("BoxyKu Future City Loop " + nStart, 1000, 0.75f);
		}

		// Redraws the level panel with the experience just granted.
		DrawLevel ();
		GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = string.Empty;
		GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = string.Empty;

		// 勝ち負け 更新
		UpdateRound3 (g_.nRound);
		UpdateRound4 (g_.nRound);
		UpdateRound5 (g_.nRound);

		// 開始目印点滅
		UpdateRound09 (g_.nRound);

		yield return new WaitForSeconds (0.25f);

		// 直前結果3
		UpdateRound39 (g_.nRound);
		// グラフィック設定
		UpdateRound6 (g_.nRound);

		yield return new WaitForSeconds (0.25f + 0.125f);

		bool bLeft;
		if (g_.nRoundTeam_ [g_.nRound, 0] == g_.nTeam_ [0]) {
			bLeft = true;
		} else {
			bLeft = false;
		}
		// Decides whether the player's team won, comparing from its own bracket side: goals first,
		// then penalties when goals are level. Because the stored penalty pair is used, a drawn
		// match can still count as won.
		if (g_.nRoundScore_ [g_.nRound, bLeft ? 1 : 0] < g_.nRoundScore_ [g_.nRound, bLeft ? 0 : 1]
			|| (g_.nRoundScore_ [g_.nRound, bLeft ? 1 : 0] == g_.nRoundScore_ [g_.nRound, bLeft ? 0 : 1]
			    && g_.nRoundPk_ [g_.nRound, bLeft ? 1 : 0] < g_.nRoundPk_ [g_.nRound, bLeft ? 0 : 1])) {

			// 書込
			SingletonMonoBehaviour<GameManager>.Instance.WriteScore (g_.nTeam_ [0]);

			switch (g_.nRound + 1) {
				case 0:
				case 1:
				case 2:
				case 3:
					GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "1回戦";
					break;
				case 4:
				case 5:
					GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "準決勝";
					break;
				case 6:
					GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "決 勝";
					break;
				default:
					GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;
					break;
			}

			// 次のプレイ
			while (g_.nRound + 1 < 7) {
				// Same steps as PlayContinue's loop, run inline. It stops at the player's next
				// match with the ★ and △ markers, or otherwise simulates one more match.
				if (g_.nRoundTeam_ [g_.nRound + 1, 0] == g_.nTeam_ [0] || g_.nRoundTeam_ [g_.nRound + 1, 1] == g_.nTeam_ [0]) {
					GameObject.Find ("cvsStage/txtScore" + (g_.nRound + 1)).GetComponent<Text> ().text = "★";
					int nIndex = GetRoundTeamIndex (g_.nRound + 1, !(g_.nRoundTeam_ [g_.nRound + 1, 0] == g_.nTeam_ [0]));
					GameObject.Find ("cvsStage/imgTeam" + nIndex + "/txtMark").GetComponent<Text> ().text = "△";
					GameObject.Find ("cvsStage/imgTeam" + nIndex + "/txtMark").GetComponent<Text> ().enabled = true;
					break;
				}
				// 勝ち負け 更新
				g_.nRound++;
				UpdateRound22 (g_.nRound);
				UpdateRound3 (g_.nRound);
				UpdateRound4 (g_.nRound);
				UpdateRound5 (g_.nRound);

				// 開始目印点滅
				UpdateRound09 (g_.nRound);

				yield return new WaitForSeconds (0.25f);

				// 直前結果3
				UpdateRound39 (g_.nRound);
				// グラフィック設定
				UpdateRound6 (g_.nRound);

				yield return new WaitForSeconds (0.25f + 0.125f);

				switch (g_.nRound + 1) {
					case 0:
					case 1:
					case 2:
					case 3:
						GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "1回戦";
						break;
					case 4:
					case 5:
						GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "準決勝";
						break;
					case 6:
						GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = "決 勝";
						break;
					default:
						GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;
						break;
				}
			}

			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = string.Empty;

			// 優勝
			if (g_.nRound >= 6) {
				// Champion: nRound reaches 6 here only when the player's team won the final. The
				// next stage unlocks by raising nTopStage to nStage + 1, which DrawPlay's lock
				// marker and OnClickBtnNext read.
				if (g_.nTopStage <= g_.nStage) {
					g_.nTopStage = g_.nStage + 1;
				}
				GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = "おめでとう!";
				GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = "優勝!";
				GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text>().color = new Color32(255, 255, 127, 255);
				GameObject.Find ("cvsBase/txtResult").GetComponent<Text>().color = new Color32(255, 255, 127, 255);
				GameObject.Find ("cvsStage/txtMsg").GetComponent<Text> ().text = string.Empty;

				g_.bRun = false;
			}
		} else {
			// Loss: bRun2 drops so the next press of play records a new nStartScore. The message
			// names the stage the team lost in, and coSetPopUpMsg_ may then offer a reward based
			// on the score gained over the run.
			g_.bRun2 = false;

			switch (g_.nRound) {
			case 0:
			case 1:
			case 2:
			case 3:
				GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = "ざんねん..";
				GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = "1回戦敗退..";
				break;
			case 4:
			case 5:
				GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = "あと少し";
				GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = "準決勝敗退";
				break;
			case 6:
				GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = "おしいっ!";
				GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = "決勝敗退";
				break;
			}
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text>().color = new Color32(0, 255, 255, 255);
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text>().color = new Color32(0, 255, 255, 255);

			g_.bRun = false;
			StartCoroutine ("coSetPopUpMsg_");
		}

		DrawPlay ();
		DrawScore ();

		g_.bAnim = false;
	}

	/// <summary>
	/// Main play button. A champion moves on to the next stage. Otherwise the coroutine chosen
	/// depends on bRun and on whether the player's team plays next.
	/// </summary>
	void OnClickBtnPlay ()
	{
		if (g_.bAnim) {
			return;
		}

		if (g_.nRound >= 6 && g_.nRoundTeam_ [7, 0] == g_.nTeam_ [0]) {
			OnClickBtnNext ();
			return;
		}
		// bRun2 stays true across stages until a loss or an abandoned run in StageInit clears it,
		// so nStartScore is taken only at the first press of such a run.
		if (!g_.bRun2) {
			g_.bRun2 = true;
			g_.nStartScore = g_.nScore;
		}

		// When not running, restarts the music and begins a new draw. When running, either the
		// player's match is next (Play) or more matches must be simulated first (PlayContinue).
		if (!g_.bRun) {
			// bgm
			int nStart = (g_.nScore / 10) % 3 * 2 + 1;
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("BoxyKu Future City Loop " + nStart, 1000, 0.75f);

			StartCoroutine ("PlayBegin");
		} else if (g_.nRoundTeam_ [g_.nRound + 1, 0] == g_.nTeam_ [0] || g_.nRoundTeam_ [g_.nRound + 1, 1] == g_.nTeam_ [0]) {
			StartCoroutine ("Play");
		} else {
			StartCoroutine ("PlayContinue");
		}
	}

	void DrawRoundInit ()
	{
		// Resets each bracket element to its neutral look: faded lines, empty score labels, white
		// tiles with light-grey stars, cleared markers, hidden winner tiles and the first cup
		// image. Only the display is touched; the GameState arrays keep their values.
		for (int i = 0; i < 7; i++) {
			switch (i) {
				case 0:
				case 1:
				case 2:
				case 3:
				GameObject.Find ("cvsStage/line" + i + "_0").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + i + "_1").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + i + "_2").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + i + "_3").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + i + "_4").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				break;
				case 4:
				case 5:
				case 6:
				GameObject.Find ("cvsStage/line" + i + "_0").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + i + "_1").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				GameObject.Find ("cvsStage/line" + i + "_2").GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
				break;
			}
			GameObject.Find ("cvsStage/txtScore" + i).GetComponent<Text> ().text = string.Empty;
		}
		for (int i = 0; i < 8; i++) {
			GameObject.Find ("cvsStage/imgTeam" + i).GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
			GameObject.Find ("cvsStage/imgTeam" + i + "/txtTeam").GetComponent<Text> ().color = new Color32 (255, 255, 255, 255);
			GameObject.Find ("cvsStage/imgTeam" + i + "/txtStar").GetComponent<Text> ().color = new Color32 (223, 223, 223, 255);
			GameObject.Find ("cvsStage/imgTeam" + i + "/txtMark").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("cvsStage/imgTeam" + i + "/txtMark").GetComponent<Text> ().enabled = false;
		}
		GameObject.Find ("cvsStage/imgTeamWin4").GetComponent<Image> ().enabled = false;
		GameObject.Find ("cvsStage/imgTeamWin4/txtTeam").GetComponent<Text> ().enabled = false;
		GameObject.Find ("cvsStage/imgTeamWin5").GetComponent<Image> ().enabled = false;
		GameObject.Find ("cvsStage/imgTeamWin5/txtTeam").GetComponent<Text> ().enabled = false;
		GameObject.Find ("cvsStage/imgTeamWin").GetComponent<Image> ().enabled = false;
		GameObject.Find ("cvsStage/imgTeamWin/txtTeam").GetComponent<Text> ().enabled = false;
		GameObject.Find ("cvsStage/imgCup").GetComponent<Image> ().enabled = true;
		GameObject.Find ("cvsStage/imgCup2").GetComponent<Image> ().enabled = false;
	}

	/**
	 * Round random
	 */
	void RandomRound ()
	{
		// Clears all seven matches, then places eight teams into the four first-round matches at
		// random free slots.
		for (int i = 0; i < 7; i++) {
			g_.nRoundTeam_ [i, 0] = 0;
			g_.nRoundScore_ [i, 0] = 0;
			g_.nRoundPk_ [i, 0] = 0;
			g_.nRoundTeam_ [i, 1] = 0;
			g_.nRoundScore_ [i, 1] = 0;
			g_.nRoundPk_ [i, 1] = 0;
		}

		// 必ず一チーム勝ち上がり
		int nBreak = Random.Range (0, 8);
		// If the player's team is not among the stage's eight, table position nBreak is replaced
		// by it. If it is among them, nBreak becomes -1 and the table is used as is.
		for (int i = 0; i < 8; i++) {
			if (g_.nTeam_ [0] == g_.nStageTeam_ [g_.nStage % 7, i]) {
				nBreak = -1;
			}
		}
		for (int i = 0; i < 8; i++) {
			// Retries random slots until a free one turns up; a slot counts as free while it holds
			// 0. With eight teams and eight slots, the last team has one place left.
			int a, b;
			do {
				a = Random.Range (0, 4);
				b = Random.Range (0, 2);
			} while (g_.nRoundTeam_ [a, b] != 0);
			// At position nBreak the player's team takes the place that stage team would have had,
			// and that team sits out.
			if (nBreak == i) {
				g_.nRoundTeam_ [a, b] = g_.nTeam_ [0];
			} else {
				g_.nRoundTeam_ [a, b] = g_.nStageTeam_ [g_.nStage % 7, i];
			}
		}
	}

	void InitRound ()
	{
		// Fills the first round from the stage's team table in order: entry i goes to match i / 2,
		// side i % 2, with scores cleared. Semifinal and final slots are left as they are.
		for (int i = 0; i < 4; i++) {
			g_.nRoundTeam_ [i, 0] = g_.nStageTeam_ [g_.nStage % 7, i * 2];
			g_.nRoundScore_ [i, 0] = 0;
			g_.nRoundPk_ [i, 0] = 0;
			g_.nRoundTeam_ [i, 1] = g_.nStageTeam_ [g_.nStage % 7, i * 2 + 1];
			g_.nRoundScore_ [i, 1] = 0;
			g_.nRoundPk_ [i, 1] = 0;
		}
	}

	/**
	 * Button.Team
	 */
	void OnClickBtnTeam ()
	{
		if (g_.bAnim) {
			return;
		}
	}

	/// <summary>
	/// Sets button and message visibility from bRun and the bracket. While running, back shows the
	/// stop label and stage navigation and the team button are disabled. When stopped, the next
	/// button shows the lock marker while nStage &gt;= nTopStage.
	/// </summary>
	void DrawPlay ()
	{
		// btnPls
		if (!g_.bRun) {
			GameObject.Find ("cvsBase/btnBack/imgBack").GetComponent<Image> ().enabled = true;
			GameObject.Find ("cvsBase/btnBack/txtStop").GetComponent<Text> ().enabled = false;
			GameObject.Find ("cvsBase/btnPrev").GetComponent<Button>().enabled = true;
			GameObject.Find ("cvsBase/btnPrev/Text").GetComponent<Text>().color = new Color32 (255, 255, 255, 255);
			GameObject.Find ("cvsBase/btnNext").GetComponent<Button>().enabled = true;
			GameObject.Find ("cvsBase/btnNext/Text").GetComponent<Text>().color = new Color32 (255, 255, 255, 255);
			GameObject.Find ("cvsBase/btnNext/txtLock").GetComponent<Text> ().enabled = (g_.nStage >= g_.nTopStage);
			GameObject.Find ("cvsBase/panelLv/btnTeam").GetComponent<Button>().enabled = true;
		} else {
			GameObject.Find ("cvsBase/btnBack/imgBack").GetComponent<Image> ().enabled = false;
			GameObject.Find ("cvsBase/btnBack/txtStop").GetComponent<Text> ().enabled = true;
			GameObject.Find ("cvsBase/btnPrev").GetComponent<Button>().enabled = false;
			GameObject.Find ("cvsBase/btnPrev/Text").GetComponent<Text>().color = new Color32 (191, 191, 191, 255);
			GameObject.Find ("cvsBase/btnNext").GetComponent<Button>().enabled = false;
			GameObject.Find ("cvsBase/btnNext/Text").GetComponent<Text>().color = new Color32 (191, 191, 191, 255);
			GameObject.Find ("cvsBase/btnNext/txtLock").GetComponent<Text> ().enabled = false;
			GameObject.Find ("cvsBase/panelLv/btnTeam").GetComponent<Button>().enabled = false;
		}
		// The play button shows the ball only while running with the player's team in the next
		// match. Otherwise, including after winning the cup, it shows the next image.
		if(g_.nRound >= 6 && g_.nRoundTeam_ [7, 0] == g_.nTeam_ [0]) {
			GameObject.Find ("cvsBase/btnPlay/imgBall").GetComponent<Image> ().enabled = false;
			GameObject.Find ("cvsBase/btnPlay/imgNext").GetComponent<Image> ().enabled = true;
		} else if (g_.bRun && (g_.nRoundTeam_ [g_.nRound + 1, 0] == g_.nTeam_ [0] || g_.nRoundTeam_ [g_.nRound + 1, 1] == g_.nTeam_ [0])) {
			GameObject.Find ("cvsBase/btnPlay/imgBall").GetComponent<Image> ().enabled = true;
			GameObject.Find ("cvsBase/btnPlay/imgNext").GetComponent<Image> ().enabled = false;
		} else {
			GameObject.Find ("cvsBase/btnPlay/imgBall").GetComponent<Image> ().enabled = false;
			GameObject.Find ("cvsBase/btnPlay/imgNext").GetComponent<Image> ().enabled = true;
		}

		// Message
		if (!g_.bRun) {
			// Result text is hidden during a run and shown once it stops.
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().enabled = true;
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().enabled = true;
		} else {
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().enabled = false;
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().enabled = false;
		}
	}

	/// <summary>
	/// Toggles the eight first-round tiles with their name and star labels, and PlayBegin hides
	/// them before the shuffle.
	/// </summary>
	void ShowRoundImage (bool bShow)
	{
		for (int i = 0; i < 4; i++) {
			GameObject.Find ("cvsStage/imgTeam" + i * 2).GetComponent<Image> ().enabled = bShow;
			GameObject.Find ("cvsStage/imgTeam" + i * 2 + "/txtTeam").GetComponent<Text> ().enabled = bShow;
			GameObject.Find ("cvsStage/imgTeam" + i * 2 + "/txtStar").GetComponent<Text> ().enabled = bShow;
			GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1)).GetComponent<Image> ().enabled = bShow;
			GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1) + "/txtTeam").GetComponent<Text> ().enabled = bShow;
			GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1) + "/txtStar").GetComponent<Text> ().enabled = bShow;
		}
	}

	/**
	 * TEAM LEVEL SET
	 */
	int 
	GetTeamLevel (int nTeam, int n)
	{
		// Team strength is the mean speed of players 0–4, truncated: speeds 3, 4, 4, 5 and 5 sum
		// to 21, and 21 / 5 = 4.2 gives 4.
		int i, nLevel = 0;
		for (i = 0; i < 5; i++) {
			nLevel += g_.player_ [nTeam, i].nSpeed;
		}
		return (int)(nLevel / 5f);
	}

	void DrawRoundImage ()
	{
		// Draws the first round from nRoundTeam_: emblem, full name and a column of stars per
		// tile. Levels map to stars as 2 → one, 3–4 → two, 5 → three, 6–7 → four, 8–9 → five; 1
		// and any other value show none.
		int i;
		string s;
		Sprite[] sprites = Resources.LoadAll<Sprite>("guiEmblem");
		for (i = 0; i < 4; i++) {
			GameObject.Find ("cvsStage/imgTeam" + i * 2).GetComponent<Image> ().sprite = sprites[g_.nRoundTeam_ [i, 0]];
			GameObject.Find ("cvsStage/imgTeam" + i * 2 + "/txtTeam").GetComponent<Text> ().text = g_.team_ [g_.nRoundTeam_ [i, 0]].sTeam;
			GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1)).GetComponent<Image> ().sprite = sprites[g_.nRoundTeam_ [i, 1]];
			GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1) + "/txtTeam").GetComponent<Text> ().text = g_.team_ [g_.nRoundTeam_ [i, 1]].sTeam;
			switch (GetTeamLevel (g_.nRoundTeam_ [i, 0], 0)) {
			default:
				s = string.Empty;
				break;
			case 1:
				s = string.Empty;
				break;
			case 2:
				s = "★";
				break;
			case 3:
			case 4:
				s = "★\n★";
				break;
			case 5:
				s = "★\n★\n★";
				break;
			case 6:
			case 7:
				s = "★\n★\n★\n★";
				break;
				case 8:
				case 9:
				s = "★\n★\n★\n★\n★";
				break;
			}
			GameObject.Find ("cvsStage/imgTeam" + i * 2 + "/txtStar").GetComponent<Text> ().text = s;
			switch (GetTeamLevel (g_.nRoundTeam_ [i, 1], 1)) {
			default:
				s = string.Empty;
				break;
			case 1:
				s = string.Empty;
				break;
			case 2:
				s = "★";
				break;
			case 3:
			case 4:
				s = "★\n★";
				break;
			case 5:
				s = "★\n★\n★";
				break;
			case 6:
			case 7:
				s = "★\n★\n★\n★";
				break;
			case 8:
			case 9:
				s = "★\n★\n★\n★\n★";
				break;
			}
			GameObject.Find ("cvsStage/imgTeam" + (i * 2 + 1) + "/txtStar").GetComponent<Text> ().text = s;
		}

		// The ▲ marker for the player's team is added only once a run has a decided match. At -1
		// no marker is drawn here, and PlayBegin adds its own while revealing.
		if (g_.nRound != -1) {
			for (i = 0; i < 8; i++) {
				if (g_.nRound != -1 && g_.nRoundTeam_ [i / 2, i % 2] == g_.nTeam_ [0]) {
					GameObject.Find ("cvsStage/imgTeam" + i + "/txtMark").GetComponent<Text> ().text = "▲";
					GameObject.Find ("cvsStage/imgTeam" + i + "/txtMark").GetComponent<Text> ().enabled = true;
				}
			}
		}
	}

	void DrawScore ()
	{
		// score
		GameObject.Find ("cvsBase/txtScore").GetComponent<Text> ().text = string.Empty + g_.nScore;
	}

	void DrawStageTitle ()
	{
		// The stage number is shown 1-based, and the region title repeats every seven stages: Asia
		// & Oceania, North & Central America and Caribbean, Europe part 1, Africa, South America,
		// Europe part 2, Top 8.
		GameObject.Find ("cvsBase/txtStage").GetComponent<Text> ().text = string.Empty + (g_.nStage + 1);
		string s = string.Empty;
		switch (g_.nStage % 7) {
		case 0:
			s = "アジア & オセアニア";
			break;
		case 1:
			s = "北中米カリブ";
			break;
		case 2:
			s = "ヨーロッパ その１";
			break;
		case 3:
			s = "アフリカ";
			break;
		case 4:
			s = "南 米";
			break;
		case 5:
			s = "ヨーロパ その２";
			break;
		case 6:
			s = "トップ８";
			break;
		}
		GameObject.Find ("cvsBase/txtTitle").GetComponent<Text> ().text = s;
	}

	/**
	 * Update Lv
	 */
	void DrawLevel ()
	{
		// Fills the level panel from the player's team: emblem, short name, level, experience over
		// the current level's threshold, and a slider whose maximum is that threshold.
		Sprite[] sprites = Resources.LoadAll<Sprite>("guiEmblem");
		GameObject.Find ("cvsBase/panelLv/btnTeam/imgTeam").GetComponent<Image> ().sprite = sprites[g_.nTeam_ [0]];
		GameObject.Find ("cvsBase/panelLv/txtTeam").GetComponent<Text> ().text = g_.team_ [g_.nTeam_ [0]].sTeamShort;
		GameObject.Find ("cvsBase/panelLv/txtLv").GetComponent<Text> ().text = "LV." + g_.nLevel;
		GameObject.Find ("cvsBase/panelLv/txtValue").GetComponent<Text> ().text = string.Empty + g_.nExp + " / " + g_.nMaxExp_ [g_.nLevel];
		GameObject.Find ("cvsBase/panelLv/sliderLv").GetComponent<Slider> ().minValue = 0;
		GameObject.Find ("cvsBase/panelLv/sliderLv").GetComponent<Slider> ().maxValue = g_.nMaxExp_ [g_.nLevel];
		GameObject.Find ("cvsBase/panelLv/sliderLv").GetComponent<Slider> ().value = g_.nExp;

		GameObject.Find ("cvsBase/panelLv/txtLv").GetComponent<Text> ().enabled = true;
		GameObject.Find ("cvsBase/panelLv/txtValue").GetComponent<Text> ().enabled = true;
		GameObject.Find ("cvsBase/panelLv/sliderLv/Background").GetComponent<Image> ().enabled = true;
		GameObject.Find ("cvsBase/panelLv/sliderLv/Fill Area/Fill").GetComponent<Image> ().enabled = true;
	}
		
	// Update is called once per frame
	void Update ()
	{
		// The Escape key returns to the title at any time, without the bAnim check that
		// OnClickBtnBack makes.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("sceneTitle", 0.25f, 0);
		}
	}

	void OnClickBtnBack ()
	{
		if (g_.bAnim) {
			return;
		}
		// When stopped, back leaves for the title. When running, back abandons the run: it saves
		// via WriteScore and shows the interrupted message while the bracket stays as drawn. bRun2
		// is not cleared here, unlike the abandoned-run path in StageInit.
		if (!g_.bRun) {
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("sceneTitle", 0.25f, 0);
		} else {

			g_.bRun = false;

			// 書込
			SingletonMonoBehaviour<GameManager>.Instance.WriteScore (g_.nTeam_ [0]);

			// 結果
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text> ().text = "中断しました";
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("cvsBase/txtResultSub").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
			GameObject.Find ("cvsBase/txtResult").GetComponent<Text>().color = new Color32(255, 255, 255, 255);

			DrawPlay ();
		}
	}

	void OnClickBtnPrev ()
	{
		if (g_.bAnim) {
			return;
		}
		// The stage index does not go below 0. nTime is reset to 0 so StageInit treats the
		// reloaded menu as a fresh visit.
		if (g_.nStage > 0) {
			g_.nStage -= 1;
		}
		g_play.nTime = 0;
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("sceneMenu", 0.25f, 0);		
	}

	void OnClickBtnNext ()
	{
		if (g_.bAnim) {
			return;
		}
		// Only unlocked stages can be entered, which requires nStage below nTopStage; a cup win
		// raises nTopStage.
		if (g_.nStage >= g_.nTopStage) {
			return;
		}
		g_.nStage += 1;
		if (g_.nTopStage < g_.nStage) {
			g_.nTopStage = g_.nStage;
		}
		// Same reset of nTime as in OnClickBtnPrev before reloading the menu.
		g_play.nTime = 0;
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("sceneMenu", 0.25f, 0);		
	}

	IEnumerator
	coSetPopUpMsg_ ()
	{
		// ポップアップメッセージ表示
		int nMsg = 0;
		// Offers a reward only when the run's score crossed a multiple of 30; a start of 60 and a
		// score of 90 give 2 < 3. The first reward not yet granted is chosen: the run-to-space
		// item from 30 points, the power-kick item from 60, and the rating prompt from 90.
		if (g_.nStartScore / 30 < g_.nScore / 30) {
			if (g_.nItemRunToSpace == 0 && g_.nScore >= 30) {
				nMsg = 1;
			} else if (g_.nItemPowerKick == 0 && g_.nScore >= 60) {
				nMsg = 2;
			} else if (g_.nReview == 0 && g_.nScore >= 90) {
				nMsg = 3;
			}
			if (nMsg > 0) {
				// The reward is applied three seconds later, with FadeManager.isFading held true
				// during the wait.
				SingletonMonoBehaviour<FadeManager>.Instance.isFading = true;
				yield return new WaitForSeconds (3.0f);
				SingletonMonoBehaviour<FadeManager>.Instance.isFading = false;
				switch (nMsg) {
    			case 1:
					// Both the unlock flag and the feature switch are set, then the warm-up and
					// main configs are written through GameManager.
					g_.nItemRunToSpace = 1;
					g_.nRunToSpace = 1;	// boost on
        			SingletonMonoBehaviour<GameManager>.Instance.WriteWarmupConfig ();
					SingletonMonoBehaviour<GameManager>.Instance.WriteConfig ();
					break;
    			case 2:
					g_.nItemPowerKick = 1;
					g_.nPowerKick = 1;	// powerkick on
        			SingletonMonoBehaviour<GameManager>.Instance.WriteWarmupConfig ();
					SingletonMonoBehaviour<GameManager>.Instance.WriteConfig ();
					break;
    			case 3:
					RateUsMsg_();
					break;
    			default:
        			break;
				}
			}
		}
	}

	///////////////////
	/// ポップアップメッセージ表示

	private void OnMessageClose ()
	{
		// Grants the power kick above 60 points if not yet owned. Otherwise it acts as the back
		// button, so exactly 60 points takes the back path.
		if (g_.nItemPowerKick == 0 && g_.nScore > 60) {
			g_.nItemPowerKick = 1;
			g_.nPowerKick = 1;	// powerkick on
		} else {
			OnClickBtnBack ();
		}
	}

	///////////////////
	/// ポップアップメッセージ表示

	private void OnRatePopUpClose (MNDialogResult result)
	{
		// RATED and DECLINED both set nReview to 1, so coSetPopUpMsg_ no longer picks the rating
		// prompt. REMIND leaves it at 0, so a later score crossing can show the prompt again.
		switch (result) {
		case MNDialogResult.RATED:
			// GoTo app store rating page
			g_.nReview = 1;			// Reviewification
			break;
		case MNDialogResult.REMIND:
			// Later button pressed
			break;
		case MNDialogResult.DECLINED:
			// No, thanks button pressed
			g_.nReview = 1;			// Reviewification
			break;
		}
	}
	
	private void RateUsMsg_ ()
	{
		string sTitle = string.Empty;
		string sMsg = string.Empty;
		string sYes = string.Empty;
		string sLater = string.Empty;
		string sClose = string.Empty;
	
		Debug.Log ("sLanguage = [" + g_.sysLanguage + "]");

		// 各国語取得
		TextAsset ta = (TextAsset)Resources.Load ("values" + g_.slocalId + "/strings");
		// The XML comes from a Resources text asset chosen by g_.slocalId. With XmlResolver null,
		// external entities or DTDs are not resolved while parsing.
		XmlDocument doc = new XmlDocument ();
		doc.XmlResolver = null;
		doc.LoadXml (ta.text);
		// Only the msg element with id RateUs is used: its children are read by their name
		// attribute into the five popup strings, and a name not present leaves that string empty.
		// nLoop stops after 100 children. Each msg element needs at least one child, and each
		// RateUs child needs a name attribute and text.
		foreach (XmlNode node in doc.GetElementsByTagName ("msg")) {
			Debug.Log ("id : " + node.Attributes.GetNamedItem ("id").Value);
			XmlNode xn = node.FirstChild;
			int nLoop = 0;
			do {
				if (node.Attributes.GetNamedItem ("id").Value == "RateUs") {
					if (++nLoop > 100) {
						break;
					}
					Debug.Log (xn.Name + " : " + xn.Attributes.GetNamedItem ("name").Value + " : " + xn.FirstChild.Value);
					switch (xn.Attributes.GetNamedItem ("name").Value) {
					case "title":
						sTitle = xn.FirstChild.Value;
						break;
					case "msg":
						sMsg = xn.FirstChild.Value;
						break;
					case "yes":
						sYes = xn.FirstChild.Value;
						break;
					case "later":
						sLater = xn.FirstChild.Value;
						break;
					case "close":
						sClose = xn.FirstChild.Value;
						break;
					}
				}
				xn = xn.NextSibling;
			} while (xn != null);
		}

		MobileNativeRateUs popup = new MobileNativeRateUs (sTitle, sMsg, sYes, sLater, sClose);
		popup.SetAppleId ("9999999999");
		popup.SetAndroidAppUrl ("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
		// OnRatePopUpClose is attached before Start so the user's choice reaches it and can update
		// nReview.
		popup.OnComplete += OnRatePopUpClose;
		popup.Start ();
	}

}
