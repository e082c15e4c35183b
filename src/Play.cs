/*
 * Holds the shared state of a match scene on one Unity component: ball copies, two teams of eleven
 * players, camera positions, touch and cursor input, match timers and the scene objects for the
 * ball, players, cursors and UI. The class's methods read and write these fields. The one method
 * here is an event callback. When an event string contains "HIDDENINTER", it starts background
 * music picked from GameState.nRondoScore and stamps GameState.secStartInput with the current real
 * time.
 */
using UnityEngine;

public partial class Play : MonoBehaviour
{
    /// <summary>
    /// Public, so Unity serializes it and shows it in the Inspector; a value saved in the scene
    /// replaces the 1.0f default.
    /// </summary>
    public float m_updateInterval = 1.0f;

    /// <summary>
    /// Has no initializer, so it is 0 until some code assigns it, unlike the constants next to it.
    /// </summary>
    int SPEED1;
    int ANIM_LEFT_COUNT = 15;

    // 計算時間
    int CALC_TIME = 16;				// 1 frame

    // 計算範囲
    int CALC_RANGE = 6000;			// 60m

    private string           m_sFps;

    /// <summary>
    /// All three start at 0, since C# zero-initializes int fields.
    /// </summary>
    private int              m_nRandom0;
    private int              m_nRandom1;
    private int              m_nRandom2;

    /// <summary>
    /// These three arrays have four slots each, all zero at start, unlike the two-slot team arrays
    /// below.
    /// </summary>
    private int[]            m_nPlayerCount_  = new int[4]{0, 0, 0, 0};
    private int[]            m_nPlayerCount2_ = new int[4]{0, 0, 0, 0};
    private int[]            m_nPlayerGk_     = new int[4]{0, 0, 0, 0};

    private bool             m_bClosing       = false;
    private int              m_time           = 0;
    private int              m_timeDelta      = 0;
    private int              m_index          = 0;
    private int              m_indexBallAir   = 0;
    private int              m_timeRestart    = 0;
    private int              m_timeLook       = 0;
    private int              m_timeLookEnd    = 0;
    private int              m_timeCamera     = 0;
    private int              m_timeCameraEnd  = 0;
    private bool             m_bLookGoal      = false;
    private int              m_timeChangeMode = 0;
    private int              m_nMode          = 0;
    private int              m_nDispScore     = 0;
    private int              m_nPopup         = 0;
    private bool             m_bAborted       = false;
    private bool             m_bFirstInput    = false;

    private BALL             m_ball;
    private BALL             m_ballDummy;
    private BALL             m_ballSv;
    private int              m_nBallCollide;
    /// <summary>
    /// m_team_, m_formation_ and every [2,x] array below share a first index of 0 or 1, so a value
    /// from one of them can index the others.
    /// </summary>
    private TEAM[]           m_team_          = new TEAM[2];
                               
    private FORMATION[]      m_formation_     = new FORMATION[2];
                               
    /// <summary>
    /// Each of the 2 × 11 = 22 slots starts empty and must be filled before a player is read from
    /// it.
    /// </summary>
    private PLAYER[,]        m_player_        = new PLAYER[2,11];
                               
    private Vector2[,]       m_posOffside_    = new Vector2[2,11];
                               
    // アニメーション
    private string[,]        m_sAnimation_    = new string[2,11];

    // カメラ
    private int              m_nLook          = 0;
    /// <summary>
    /// Vector3 and Vector2 fields in this group start at the zero vector until they are assigned.
    /// </summary>
    private int              m_nLookOld       = 0;
    private int              m_nLookAngleOld  = 0;
    private Vector3          m_posCamera;
    private Vector3          m_posCameraTo;
    private Vector3          m_posCameraOld;
    private Vector3          m_posCameraOldTo;
    private Vector2          m_posCameraShot;
    private Vector2          m_posCameraShotTo;
    private bool             m_bLookReverse   = false;
    private Vector2          m_posLookCursor;

    // 入力
    private INPUTDATA[]      m_input_         = new INPUTDATA[2];
    private int              m_nInputTeam     = 0;

    // 時間
    private int              m_timePlay       = 0;
    private int              m_timeAdditional = 0;
    /// <summary>
    /// Two ints, both 0 at start, the same length as the team arrays.
    /// </summary>
    private int[]            bpValues         = new int[2]{0, 0};

    // タッチ
    private int              m_nDispTime;
    private bool             m_bQuick;

    private Vector2          m_posMove;
                             
    private Vector2          m_posCursor;
    private Vector2          m_posTouch;
    private Vector2          m_posCursorOut;
    private Vector2          m_posPanel;
    /// <summary>
    /// Each of these three arrays has two Vector2 slots, and each slot starts at (0, 0).
    /// </summary>
    private Vector2[]        m_posCursorSv_   = new Vector2[2];
    private Vector2[]        m_posScreenSv_   = new Vector2[2];
    private Vector2[]        m_posCursorSv2_  = new Vector2[2];
    private float            m_speedCursorVAngle  = 0.0f;

    private Vector2          m_posClick;
    private Vector2          m_posClickRaw;
    private int              m_nClickPlayer   = 0;
    private int              m_nClickPlayer2  = 0;
    private Vector2          m_posPlayerClick;
    private Vector2          m_posPlayerClick2;
    private Vector2          m_posUp;
    private bool             m_bClicking_0    = false;
    private int              m_nClicking      = 0;
    private int              m_nClickingSv    = 0;
    private bool             tapped           = false;
    private bool             m_bTapAuto       = false;
    private int              m_timeTapAuto    = 0;
    private bool             m_bKicking       = false;
    private bool             m_bKickingSv     = false;
    private bool             m_bJumping       = false;
    private bool             m_bRuning        = false;
    private bool             m_bEdgeing       = false;
    private int              m_nSelSv         = 0;
    private int              m_timeClick      = 0;
    private int              m_timeClickRaw   = 0;
    private int              m_nBallSpeed     = 0;
    private int              m_nIAngle        = 0;
    private float            m_angleInput     = 0.0f;
    private Vector2          m_posClickSv2;
    private int              m_timeClickSv2   = 0;
    /// <summary>
    /// Starts at 60 rather than 0, unlike most of the timers around it.
    /// </summary>
    private int              m_timeUpBegin    = 60;
    private int              m_timeDribbleAuto = 0;

    private Vector2          m_posRunClick;
    private Vector2          m_posJumpClick;

    private int              m_timeComPlay        = 0;
    private int              m_timeComPlayDribble = 0;
    private int              m_nAiCalc            = 0;
    private int              m_nAiIndex           = 0;
    private bool             m_bAiFailure         = false;
    private Autopilot        aiState;

    /// <summary>
    /// 64 int slots, all 0 until written.
    /// </summary>
    private int[]            m_nLastBallTouchPlayerSv_  = new int[64];
    private int              m_timeMarking    = 0;
    private float            m_fLineControl;
    private bool             m_bVirtual       = false;
    private int              m_nLastBallTouch;
    private int              m_nLastBallTouchSv;
    private int              m_nLastBallTouchPlayer;
    private int              m_timeLastBallTouch = 0;
    private Vector3          m_posLastBallTouch;

    // 試合
    private int              m_nScoreTeam     = 0;
    /// <summary>
    /// Starts at -1, while the counters beside it start at 0.
    /// </summary>
    private int              m_nScorePlayer   = -1;
    private int              m_nRestart       = 0;
    private int              m_nAdvantage     = 0;
    private int              m_timeAdvantage  = 0;
    private int              m_nFoul          = 0;
    private Vector2          m_posRestart;
    private int              m_nModeNext      = 0;
    private int              m_timeSuccess    = 0;
    /// <summary>
    /// The warmup area starts at 34000 by 60000, with m_nWorldWarmup at 3.
    /// </summary>
    private float            m_widthWarmup    = 34000.0f;
    private float            m_heightWarmup   = 60000.0f;
    private int              m_nWorldWarmup   = 3;

    private int              m_nRotate        = 0;
    private int              m_timePoint      = 0;
    /// <summary>
    /// Starts at -1, like m_nScorePlayer.
    /// </summary>
    private int              m_nPointPlayer   = -1;
    private int              m_nPoint         = 0;

    // UI
    private GameObject       m_uiPoint;
    private GameObject       m_uiPointStart;
    private GameObject       m_uiPointStart2;
    private GameObject       m_uiPointStart3;
    private GameObject       m_uiPointStart4;
    private GameObject       m_uiPointTry;
    private GameObject       m_uiPointClear;
    private GameObject       m_uiPointClear2;
    private GameObject       m_uiPointClear3;
    private GameObject       m_uiPointClear4;
    private GameObject       m_uiPointMiss;
    private GameObject       m_uiPointThrough;
    private GameObject       m_uiShade;
    private GameObject       m_uiTrace;
    private GameObject       m_uiFinger;
    private GameObject       m_uiFinger2;
    private GameObject       m_uiTFinger;
    private GameObject       m_uiTFinger2;

    // ウォームアップ
    private GameObject       m_uiWarmupMsg;
    /// <summary>
    /// Eight line slots and 32 cone slots, each null until an object is stored in it.
    /// </summary>
    private GameObject[]     m_line_          = new GameObject[8];
    private GameObject[]     m_cone_          = new GameObject[32];

    // タッチ
    private float            m_lengthThroughBall = 0.0f;
    private int              m_timeThroughBallBegin = 30;
    private int              m_timeThroughBall = 60;
    private Vector2          m_posThroughBall;

    private GameObject       m_planeCursorArrow;

    private GameObject       m_planeCursorPoint;
    private GameObject       m_planeCursorPoint2;
    private GameObject       m_planeCursorPointSd;

    private GameObject       m_planeCursorTrace;

    private GameObject       m_planeCursorDribble;
    private GameObject       m_planeCursorDribble2;
    /// <summary>
    /// This array is never allocated here, so it is null until assigned and indexing it before then
    /// throws.
    /// </summary>
    private GameObject[]     m_planeCursorDribbleRv_;

    private GameObject       m_planeCursorMove;
    private GameObject       m_planeCursorMove2;

    private GameObject[]     m_planeCursorRun_  = new GameObject[2];
    private GameObject[]     m_planeCursorRun2_ = new GameObject[2];

    private GameObject       m_planeCursorDribbleAuto;
    private GameObject       m_planeCursorDribbleAuto2;

    private GameObject       m_meshCursorRun;

    private GameObject       m_meshBall;
    private GameObject       m_meshBallSd;

    private GameObject       m_particleBallAir;
    private GameObject       m_particleBallAirSd;

    private GameObject       m_particleCollide;
    private GameObject       m_particleSlide;
    private GameObject       m_particleBallFire;
    private Vector3          m_posBallFire;

    /// <summary>
    /// Null until assigned.
    /// </summary>
    private Mesh mesh;
    /// <summary>
    /// The eight [2,11] object arrays line up with m_player_, giving one mesh, face and bone set
    /// per team and slot.
    /// </summary>
    private GameObject[,]    m_meshPlayer_    = new GameObject[2,11];
    private GameObject[,]    m_meshPlayer2_   = new GameObject[2,11];
    private GameObject[,]    m_meshFace_      = new GameObject[2,11];
    private GameObject[,]    m_boneRoot_      = new GameObject[2,11];
    private GameObject[,]    m_boneSpine1_    = new GameObject[2,11];
    private GameObject[,]    m_bonePelvis_    = new GameObject[2,11];
    private GameObject[,]    m_boneHead_      = new GameObject[2,11];
    private GameObject[,]    m_boneHand_      = new GameObject[2,11];

    // ライト
    private GameObject       m_lightDirect;
    private GameObject       m_cameraMain;

    private int              m_nTest;
    private int              m_nTest2;
    private int              m_nTest3;
    private float            m_fTest;
    private float            m_fTest2;
    private string           m_sTest;

    private Vector2          m_posTest;
    private Vector2          m_posTest2;
    private Vector2          m_posTest3;

    private int              m_timeCursorAuto;
    private Vector2          m_posCursorAuto;
    /// <summary>
    /// Starts at 999 rather than 0.
    /// </summary>
    private int              m_timeDribbleDashBegin = 999;
    private int              m_timeKickPointBegin = 0;

    /// <summary>
    /// Handles an event string. Only strings containing "HIDDENINTER" cause any effect; every other
    /// string is ignored.
    /// </summary>
    void onAppLovinEventReceived(string ev) {
	    // string.Contains is an ordinal, case-sensitive match, so "hiddeninter" does not match. A
	    // null ev throws here.
	    if (ev.Contains("HIDDENINTER"))
	    {
             // Track number = nRondoScore / 10 % 6 + 1 with integer division. A score of 47 gives
             // 4 % 6 = 4, so track 5, and 130 gives 13 % 6 = 1, so track 2. A non-negative score
             // always lands on 1 to 6.
             SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("BoxyKu Future City Loop "+(GameState.nRondoScore / 10 % 6 + 1), 1000, 1.0f);
            // realtimeSinceStartup counts real seconds and is not affected by Time.timeScale. The
            // cast to int drops the fraction, so 12.9 s is stored as 12.
            GameState.secStartInput = (int)Time.realtimeSinceStartup;
        }
    }
}
