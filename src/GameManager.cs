using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kept across scenes. When it wakes it gives GameState its first values: the arrays, the team
/// data, the device values and what was saved. The Write methods save through PlayerPrefs.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		GameState.nTeam_ = new int[2];
		GameState.nStageTeam_ = new int[7, 8];
		// Rows 0-6 are the seven matches of a cup and [7,0] its champion.
		GameState.nRoundTeam_ = new int[8, 2];
		GameState.nRoundScore_ = new int[8, 2];
		GameState.nRoundPk_ = new int[8, 2];
		GameState.nTodayRondoScore_ = new int[3];
		// Experience needed to leave each level: 50 at level 1, 10 more per level.
		GameState.nMaxExp_ = new int[100];
		for (int i = 0; i < GameState.nMaxExp_.Length; i++) {
			GameState.nMaxExp_[i] = 40 + 10 * i;
		}
		ReadTeams();

		// OsType takes Play's ID_OS values.
		switch (Application.platform) {
		case RuntimePlatform.WindowsPlayer:	GameState.OsType = 0; break;
		case RuntimePlatform.Android:		GameState.OsType = 1; break;
		case RuntimePlatform.OSXPlayer:		GameState.OsType = 2; break;
		case RuntimePlatform.IPhonePlayer:	GameState.OsType = 3; break;
		default:							GameState.OsType = 4; break;
		}
		// Screen.dpi is dots per inch; an inch is 0.0254 m.
		GameState.DotsPerMeter = Screen.dpi / 0.0254f;
		GameState.sysLanguage = Application.systemLanguage;
		// Only the default strings (values/strings) ship, for every language.
		GameState.slocalId = string.Empty;

		// The match clock's minutes per half, as the cup plays its matches.
		GameState.nPlayTime = 3;

		ReadConfig();
		ReadScore(GameState.nTeam_[0]);
	}

	/// <summary>
	/// Reads Resources/teams: a team line and its 11 player lines per team id, then a stage line
	/// per stage of the cup.
	/// </summary>
	void ReadTeams()
	{
		GameState.team_ = new OTHER_TEAM[32];
		GameState.player_ = new OTHER_PLAYER[32, 11];
		int nTeam = -1, nPlayer = 0, nStage = 0;
		foreach (string sLine in ((TextAsset)Resources.Load("teams")).text.Split('\n')) {
			string[] s = sLine.Trim().Split(';');
			switch (s[0]) {
			case "team":
				nTeam++;
				nPlayer = 0;
				GameState.team_[nTeam] = new OTHER_TEAM {
					sTeam = s[1], sTeamShort = s[2], nFormation = int.Parse(s[3]), nSkinUv = int.Parse(s[4]),
					nColor_1 = int.Parse(s[5]), nBrightness_1 = int.Parse(s[6]), nColor_2 = int.Parse(s[7]), nBrightness_2 = int.Parse(s[8]),
					nColorGk_1 = int.Parse(s[9]), nBrightnessGk_1 = int.Parse(s[10]) };
				break;
			case "player":
				GameState.player_[nTeam, nPlayer++] = new OTHER_PLAYER {
					nMesh = int.Parse(s[1]), nSpeed = int.Parse(s[2]), nLengthAnim = int.Parse(s[3]),
					nAccelerate = int.Parse(s[4]), nDribble = int.Parse(s[5]), nShot = int.Parse(s[6]) };
				break;
			case "stage":
				for (int i = 0; i < 8; i++) {
					GameState.nStageTeam_[nStage, i] = int.Parse(s[i + 1]);
				}
				nStage++;
				break;
			}
		}
	}

	void ReadConfig()
	{
		GameState.nTeam_[0] = PlayerPrefs.GetInt("Team", 1);
		GameState.nSound = PlayerPrefs.GetInt("Sound", 2);
		GameState.nTrace = PlayerPrefs.GetInt("Trace", 0);
		GameState.nRec = PlayerPrefs.GetInt("Rec", -1);
		GameState.nGraphics = PlayerPrefs.GetInt("Graphics", 0);
		GameState.nLookL = PlayerPrefs.GetInt("LookL", 0);
		GameState.LookVertical = PlayerPrefs.GetInt("LookVertical", 0);
		GameState.nLookAngle = PlayerPrefs.GetInt("LookAngle", 0);
		GameState.nOperation = PlayerPrefs.GetInt("Operation", 0);
		GameState.nRunToSpace = PlayerPrefs.GetInt("RunToSpace", 0);
		GameState.nPowerKick = PlayerPrefs.GetInt("PowerKick", 0);
		GameState.nReview = PlayerPrefs.GetInt("Review", 0);
		GameState.nRemoveAds = PlayerPrefs.GetInt("RemoveAds", 0);
		GameState.nRondoScore = PlayerPrefs.GetInt("RondoScore", 0);
		// The ad slots are saved by the ad settings, not by the game: seconds between ads, 0 is off.
		GameState.AdSlotPrimary = PlayerPrefs.GetInt("AdSlotPrimary", 0);
		GameState.AdSlotSecondary = PlayerPrefs.GetInt("AdSlotSecondary", 0);
		GameState.sAdColonyZone = PlayerPrefs.GetString("AdColonyZone", string.Empty);

		GameState.nItemRunToSpace = PlayerPrefs.GetInt("ItemRunToSpace", 0);
		GameState.nItemPowerKick = PlayerPrefs.GetInt("ItemPowerKick", 0);

		GameState.nTopRondoScore = PlayerPrefs.GetInt("TopRondoScore", 0);
		GameState.nLastRondoScore = PlayerPrefs.GetInt("LastRondoScore", 0);
		// Today's scores are kept only on the day they were made.
		if (PlayerPrefs.GetString("TodayRondoDate", string.Empty) == DateTime.Today.ToString("yyyy-MM-dd")) {
			for (int i = 0; i < 3; i++) {
				GameState.nTodayRondoScore_[i] = PlayerPrefs.GetInt("TodayRondoScore" + i, 0);
			}
		}
	}

	void ReadScore(int nTeam)
	{
		GameState.nStage = PlayerPrefs.GetInt("Stage" + nTeam, 0);
		GameState.nTopStage = PlayerPrefs.GetInt("TopStage" + nTeam, 0);
		GameState.nLevel = PlayerPrefs.GetInt("Level" + nTeam, 1);
		GameState.nExp = PlayerPrefs.GetInt("Exp" + nTeam, 0);
		GameState.nScore = PlayerPrefs.GetInt("Score" + nTeam, 0);
		GameState.nLastScore = PlayerPrefs.GetInt("LastScore" + nTeam, 0);
		GameState.nTopScore = PlayerPrefs.GetInt("TopScore" + nTeam, 0);
	}

	/// <summary>
	/// The settings, and the rondo score the next start goes on from.
	/// </summary>
	public void WriteConfig()
	{
		PlayerPrefs.SetInt("Team", GameState.nTeam_[0]);
		PlayerPrefs.SetInt("Sound", GameState.nSound);
		PlayerPrefs.SetInt("Trace", GameState.nTrace);
		PlayerPrefs.SetInt("Rec", GameState.nRec);
		PlayerPrefs.SetInt("Graphics", GameState.nGraphics);
		PlayerPrefs.SetInt("LookL", GameState.nLookL);
		PlayerPrefs.SetInt("LookVertical", GameState.LookVertical);
		PlayerPrefs.SetInt("LookAngle", GameState.nLookAngle);
		PlayerPrefs.SetInt("Operation", GameState.nOperation);
		PlayerPrefs.SetInt("RunToSpace", GameState.nRunToSpace);
		PlayerPrefs.SetInt("PowerKick", GameState.nPowerKick);
		PlayerPrefs.SetInt("Review", GameState.nReview);
		PlayerPrefs.SetInt("RemoveAds", GameState.nRemoveAds);
		PlayerPrefs.SetInt("RondoScore", GameState.nRondoScore);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The items the warm-up unlocks.
	/// </summary>
	public void WriteWarmupConfig()
	{
		PlayerPrefs.SetInt("ItemRunToSpace", GameState.nItemRunToSpace);
		PlayerPrefs.SetInt("ItemPowerKick", GameState.nItemPowerKick);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The rondo score just made: today's top three, the top score and the last score.
	/// </summary>
	public void WriteRondoScore()
	{
		PlayerPrefs.SetString("TodayRondoDate", DateTime.Today.ToString("yyyy-MM-dd"));
		for (int i = 0; i < 3; i++) {
			PlayerPrefs.SetInt("TodayRondoScore" + i, GameState.nTodayRondoScore_[i]);
		}
		PlayerPrefs.SetInt("TopRondoScore", Mathf.Max(GameState.nTopRondoScore, GameState.nRondoScore));
		PlayerPrefs.SetInt("LastRondoScore", GameState.nRondoScore);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The cup progress of one team.
	/// </summary>
	public void WriteScore(int nTeam)
	{
		PlayerPrefs.SetInt("Stage" + nTeam, GameState.nStage);
		PlayerPrefs.SetInt("TopStage" + nTeam, GameState.nTopStage);
		PlayerPrefs.SetInt("Level" + nTeam, GameState.nLevel);
		PlayerPrefs.SetInt("Exp" + nTeam, GameState.nExp);
		PlayerPrefs.SetInt("Score" + nTeam, GameState.nScore);
		PlayerPrefs.SetInt("LastScore" + nTeam, GameState.nLastScore);
		PlayerPrefs.SetInt("TopScore" + nTeam, GameState.nTopScore);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the Text at the path to its string in the strings XML.
	/// </summary>
	public void SetLocalize(string sPath)
	{
		TextAsset textAsset = (TextAsset)Resources.Load("values" + GameState.slocalId + "/strings");
		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		document.LoadXml(textAsset.text);
		foreach (XmlNode node in document.GetElementsByTagName("string")) {
			if (node.Attributes.GetNamedItem("name").Value == sPath) {
				GameObject.Find(sPath).GetComponent<Text>().text = node.FirstChild.Value;
				return;
			}
		}
	}
}
