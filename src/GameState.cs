/*
 * Holds the game's shared state as public static fields of one static class with no methods, so
 * any code can read or write them at any time and every reader sees the latest write. Nothing here
 * assigns a value: numbers start at zero, flags at false, and strings and arrays at null until
 * other code sets them. No order of writes is enforced.
 */
using UnityEngine;

public static class GameState
{
	public static bool							bInitialize;
	/// <summary>
	/// Starts null, so code must allocate it before indexing it or reading its length.
	/// </summary>
	public static int[]							nTeam_;
	public static int							nHome;
	public static int							nPlayTime;
	public static int							nOperation;
	public static int							nSound;
	public static int							nTrace;
	public static int							nRec;
	public static int							nGraphics;
	public static int							nLookL;
	public static int							LookVertical;
	public static int							nLookAngle;
	public static bool							bLookAngle;
	public static int							Reserved14;
	public static int							Reserved15;
	public static int							Reserved16;
	public static int							nStadium;
	public static int							nStage;
	public static int							nStageSv;
	public static int							nRound;
	public static int							Attempt;
	public static int							nRondoScore;
	public static int							nTopRondoScore;
	/// <summary>
	/// Like nTeam_, this array is null until something allocates it.
	/// </summary>
	public static int[]						 	nTodayRondoScore_;
	public static int							nLastRondoScore;
	public static int							nRateRondoScore;
	public static int							nStartScore;
	public static int							nStartRondoScore;
	public static bool							bWarmupClear;

	public static int							nHighSpeedMode;
	public static int							nRemoveAds;
	public static int							nPowerKick;
	public static int							nRunToSpace;

	public static int							nItemHighSpeedMode;
	public static int							nItemRemoveAds;
	public static int							nItemPowerKick;
	public static int							nItemRunToSpace;

	public static bool							bAnim;

	public static bool							bRun;
	public static bool							bRun2;

	public static int							nTopStage;
	public static int							nTopScore;
	public static int							nScore;
	public static int							nLastScore;
	public static int							nInfomation;
	public static int							nReview;
	public static int							AdSlotPrimary;
	public static int							AdSlotSecondary;

	/// <summary>
	/// These four rectangular arrays start null and must be created with both dimensions before any
	/// element is read or written.
	/// </summary>
	public static int[,]						nStageTeam_;
	public static int[,]						nRoundTeam_;
	public static int[,]						nRoundScore_;
	public static int[,]						nRoundPk_;

	public static int							nLevel;
	public static int							nExp;
	public static int[]							nMaxExp_;
	public static int							nPlaySpeed;
	public static int							OsType;

	////// device info
	public static float							DotsPerMeter;
	public static float							DotsPerMeterSecondary;
	public static float							fScale;
	public static float							fScale2;

	public static float							fRatio;

	public static int							AreaPrimary;
	public static int							IndexPrimary;
	public static int							AreaSecondary;
	public static int							IndexSecondary;

	public static int							nTeamCount;
	/// <summary>
	/// Both team_ and player_ start null. Their lengths are fixed only where they are allocated,
	/// and nothing here ties them to nTeamCount.
	/// </summary>
	public static OTHER_TEAM[]					team_;

	public static OTHER_PLAYER[,]				player_;

	public static int							nPause;

	public static int							nBallSpeed;

	/// <summary>
	/// SystemLanguage is a UnityEngine enum, which is why that namespace is imported at the top.
	/// </summary>
	public static SystemLanguage				sysLanguage;			// system language
	/// <summary>
	/// Like the other strings here, this starts null rather than empty.
	/// </summary>
	public static string						slocalId;
	public static string						sAdColonyZone;

	// record info
	public static bool							bRecorded;
	public static int							nRecordStartScore;

	public static int							secStartInput;
	public static int							secLastInput;
	public static int							secCheckMsg;

	public static int							nTest;
	public static string						sTest;
}
