using UnityEngine;

public partial class Play : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////////
    //  インプレー移行
    ////////////////////////////////////////////////////////////////////////////////
    void SetModePlayon( int n )
    {
        // Only a change into play-on does anything. Repeat calls leave m_timeChangeMode at the
        // moment play first resumed, not at the latest call.
        if( m_nMode != (int)ID_MODE._PLAYON ){
            m_nMode = (int)ID_MODE._PLAYON;
            m_timeChangeMode = m_time;
            // Look1 to Look4 are kept as they are. Any higher value, meaning an alternate or
            // set-piece view, is replaced. This test relies on those four being the first ID_LOOK
            // members.
            if( m_nLook > (int)ID_LOOK.Look4 ){
                // With nLookAngle 1 the camera goes back to nLookL, otherwise to LookVertical. The
                // stored angle is passed in both cases.
                if( GameState.nLookAngle == 1 ){
                    ChangeCamera( GameState.nLookL, GameState.nLookAngle, 2500, true );
                } else {
                    ChangeCamera( GameState.LookVertical, GameState.nLookAngle, 2500, true );
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  思考
    ////////////////////////////////////////////////////////////////////////////////
    public class Autopilot
    {
        public float fSuccess;
        public int nPlayer;
        public int nVAngle;
        public Vector2 pos;
        /// <summary>
        /// Indexed [side, player], 2 by 11. Clone walks exactly these bounds, so changing the size
        /// here means changing that loop too.
        /// </summary>
        public Vector2[,] posPlayer_;
        public Vector2 posKick;
        public Vector3 vecTouch;
        public PLAYER player;
        public int timeKick;
        public float lengthNear;

        public Autopilot( )
        {
            posPlayer_ = new Vector2[2,11];
            // Allocated up front because Clone copies into this PLAYER instead of taking the
            // source's reference.
            player = new PLAYER();
        }
        /// <summary>
        /// Copies values into this instance, so the source's arrays and PLAYER are not shared
        /// afterwards. ai must be fully constructed.
        /// </summary>
        public void Clone( ref Autopilot ai )
        {
            fSuccess = ai.fSuccess;
            nPlayer = ai.nPlayer;
            nVAngle = ai.nVAngle;
            pos = ai.pos;
            for( int a = 0; a < 2; ++a ){
                for( int b = 0; b < 11; ++b ){
                    posPlayer_[a,b] = ai.posPlayer_[a,b];
                }
            }
            posKick = ai.posKick;
            vecTouch = ai.vecTouch;
            player.Clone( ref ai.player );
            timeKick = ai.timeKick;
            lengthNear = ai.lengthNear;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  入力
    ////////////////////////////////////////////////////////////////////////////////
    public class INPUTDATA
    {
        public int nState;
        public int nX;
        public int nY;
        public int nMAngle;
        public int nMSpeed;
        public int nDribbleAngle;
        public int nVAngle;
        public int nSpeed;
        public int nCurve;
        public int nDrive;
        public int nIAngle;
        public int nPlayer;
        public int nOperation;

        /// <summary>
        /// Every field is listed by hand. A new field must be added here and in Initialize, or
        /// copies and resets will carry stale values.
        /// </summary>
        public void Clone( ref INPUTDATA id )
        {
            nState = id.nState;
            nX = id.nX;
            nY = id.nY;
            nMAngle = id.nMAngle;
            nMSpeed = id.nMSpeed;
            nDribbleAngle = id.nDribbleAngle;
            nVAngle = id.nVAngle;
            nSpeed = id.nSpeed;
            nCurve = id.nCurve;
            nDrive = id.nDrive;
            nIAngle = id.nIAngle;
            nPlayer = id.nPlayer;
            nOperation = id.nOperation;
        }
        public void Initialize( )
        {
            nState = 0;
            nX = 0;
            nY = 0;
            nMAngle = 0;
            nMSpeed = 0;
            nDribbleAngle = 0;
            nVAngle = 0;
            nSpeed = 0;
            nCurve = 0;
            nDrive = 0;
            nIAngle = 0;
            nPlayer = 0;
            nOperation = 0;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  選手パラメータ
    ////////////////////////////////////////////////////////////////////////////////
    public class PLAYER_PARAM
    {
        public float height;
        public float jump1;
        public float speed1;
        public float speed2;
        public float speed3;
        public float rhythm1;
        public float rhythm2;
        public float accelerate1;
        public float accelerate2;
        public float speedShot;
        public float lengthAnim1;
        public float lengthAnim2;
        public float lengthAnim3;
        public float speedDribble1;
        public float speedDribble2;
        public float lengthDribble;
        public float lengthDefence;
        public int nMesh;
        public int nTexture;
        public int nNumber;

        /// <summary>
        /// Field-by-field copy. Keep it in step with Initialize and the field list when adding
        /// members.
        /// </summary>
        public void Clone( ref PLAYER_PARAM pp )
        {
            height = pp.height;
            jump1 = pp.jump1;
            speed1 = pp.speed1;
            speed2 = pp.speed2;
            speed3 = pp.speed3;
            rhythm1 = pp.rhythm1;
            rhythm2 = pp.rhythm2;
            accelerate1 = pp.accelerate1;
            accelerate2 = pp.accelerate2;
            speedShot = pp.speedShot;
            lengthAnim1 = pp.lengthAnim1;
            lengthAnim2 = pp.lengthAnim2;
            lengthAnim3 = pp.lengthAnim3;
            speedDribble1 = pp.speedDribble1;
            speedDribble2 = pp.speedDribble2;
            lengthDribble = pp.lengthDribble;
            lengthDefence = pp.lengthDefence;
            nMesh = pp.nMesh;
            nTexture = pp.nTexture;
            nNumber = pp.nNumber;
        }
        public void Initialize( )
        {
            height = 0.0f;
            jump1 = 0.0f;
            speed1 = 0.0f;
            speed2 = 0.0f;
            speed3 = 0.0f;
            rhythm1 = 0.0f;
            rhythm2 = 0.0f;
            accelerate1 = 0.0f;
            accelerate2 = 0.0f;
            speedShot = 0.0f;
            lengthAnim1 = 0.0f;
            lengthAnim2 = 0.0f;
            lengthAnim3 = 0.0f;
            speedDribble1 = 0.0f;
            speedDribble2 = 0.0f;
            lengthDribble = 0.0f;
            lengthDefence = 0.0f;
            nMesh = 0;
            nTexture = 0;
            nNumber = 0;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  チームパラメータ
    ////////////////////////////////////////////////////////////////////////////////
    public class TEAM_PARAM
    {
        public int nTeam;
        public bool bHome;
        public bool bHomeGk;
        public int nFormation;

        /// <summary>
        /// Field-by-field copy. Keep it in step with Initialize when adding members.
        /// </summary>
        public void Clone( ref TEAM_PARAM tp )
        {
            nTeam = tp.nTeam;
            bHome = tp.bHome;
            bHomeGk = tp.bHomeGk;
            nFormation = tp.nFormation;
        }
        public void Initialize( )
        {
            nTeam = 0;
            bHome = false;
            bHomeGk = false;
            nFormation = 0;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  フォーメーション
    ////////////////////////////////////////////////////////////////////////////////
    public class FORMATION
    {
        public Vector2[,] posPosition_;
        public int[] nPosition_;
        public string sFormation;

        /// <summary>
        /// Unlike its neighbours, this type has no Clone or Initialize. sFormation stays null until
        /// assigned.
        /// </summary>
        public FORMATION( )
        {
            // 11 rows of 20. The 20 matches the number of ID_FORMATION members, as does
            // PLAYER.posPosition_.
            posPosition_ = new Vector2[11,20];
            nPosition_ = new int[11];
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  ボール
    ////////////////////////////////////////////////////////////////////////////////
    public class BALL
    {
        public Vector3 pos;
        public Vector2 vec;
        public float jump;
        public float speed;
        public float curve;
        public float drive;
        public float angleRoll;
        public int[] nInGoal_;
        public int nKick;
        public int timeKick;

        public BALL( )
        {
            // Two counters. Clone and Initialize loop over exactly two entries.
            nInGoal_ = new int[2];
        }
        public void Clone( ref BALL bl )
        {
            pos = bl.pos;
            vec = bl.vec;
            jump = bl.jump;
            speed = bl.speed;
            curve = bl.curve;
            drive = bl.drive;
            angleRoll = bl.angleRoll;
            for( int a = 0; a < 2; ++a ) nInGoal_[a] = bl.nInGoal_[a];
            nKick = bl.nKick;
            timeKick = bl.timeKick;
        }
        /// <summary>
        /// Copies only pos, vec, jump and speed. Curve, drive, angleRoll, nInGoal_, nKick and
        /// timeKick keep this ball's own values.
        /// </summary>
        public void Clone2( ref BALL bl )
        {
            pos = bl.pos;
            vec = bl.vec;
            jump = bl.jump;
            speed = bl.speed;
        }
        public void Initialize( )
        {
            pos = Vector3.zero;
            vec = Vector2.zero;
            jump = 0.0f;
            speed = 0.0f;
            curve = 0.0f;
            drive = 0.0f;
            angleRoll = 0.0f;
            for( int a = 0; a < 2; ++a ) nInGoal_[a] = 0;
            nKick = 0;
            timeKick = 0;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  選手
    ////////////////////////////////////////////////////////////////////////////////
    public class PLAYER
    {
        public int n;
        public int i;
        public Quaternion qWorld;
        public Quaternion qHand;
        public Vector3 posHand;
        public Quaternion qLook;
        public Quaternion qTop;
        public Quaternion qBottom;
        public Vector3 pos;
        public Vector2 move;
        public Vector2 vec;
        public Vector2 vecAccelerate;
        public int nState;
        public bool[] bStateSub_;
        public float accelerate;
        public Vector2 vecLean;
        public float angleLean;
        public float angleLeanMove;
        public float angleLook;
        public float speed;
        public float jump;
        public int nMarker;
        public int nPosition;
        public float heightCatch;
        public int timeNear;
        public int timeTumble;
        public int timeLost;
        public Vector2 posKickTo;
        public Vector2 posMoveTo;
        public Vector3 vecTouch;
        public int timeSliding;
        public int nAnimMotion;
        public int timeAnimBegin;
        public int timeAnimKick;
        public int timeAnimEnd;
        public float lengthAnim;
        public float speedAdjustTrack;
        public float angleAdjust;
        public Vector2 vecMotionLean;
        public float fAnimKickTime;
        public int nAnimTrack;
        public float fAnimTime;
        public Vector2[] posPosition_;
        public PLAYER_PARAM param;

        public PLAYER( )
        {
            // One flag per ID_STATESUB member, 16 in all including the four fillers. Clone and
            // Initialize loop to 16.
            bStateSub_ = new bool[16];
            // 20 entries, one per ID_FORMATION member.
            posPosition_ = new Vector2[20];
            param = new PLAYER_PARAM();
        }
        public void Clone( ref PLAYER pl )
        {
            n = pl.n;
            i = pl.i;
            qWorld = pl.qWorld;
            qHand = pl.qHand;
            posHand = pl.posHand;
            qLook = pl.qLook;
            qTop = pl.qTop;
            qBottom = pl.qBottom;
            pos = pl.pos;
            move = pl.move;
            vec = pl.vec;
            vecAccelerate = pl.vecAccelerate;
            nState = pl.nState;
            for( int a = 0; a < 16; ++a ) bStateSub_[a] = pl.bStateSub_[a];
            accelerate = pl.accelerate;
            vecLean = pl.vecLean;
            angleLean = pl.angleLean;
            angleLeanMove = pl.angleLeanMove;
            angleLook = pl.angleLook;
            speed = pl.speed;
            jump = pl.jump;
            nMarker = pl.nMarker;
            nPosition = pl.nPosition;
            heightCatch = pl.heightCatch;
            timeNear = pl.timeNear;
            timeTumble = pl.timeTumble;
            timeLost = pl.timeLost;
            posKickTo = pl.posKickTo;
            posMoveTo = pl.posMoveTo;
            vecTouch = pl.vecTouch;
            timeSliding = pl.timeSliding;
            nAnimMotion = pl.nAnimMotion;
            timeAnimBegin = pl.timeAnimBegin;
            timeAnimKick = pl.timeAnimKick;
            timeAnimEnd = pl.timeAnimEnd;
            lengthAnim = pl.lengthAnim;
            speedAdjustTrack = pl.speedAdjustTrack;
            angleAdjust = pl.angleAdjust;
            vecMotionLean = pl.vecMotionLean;
            fAnimKickTime = pl.fAnimKickTime;
            nAnimTrack = pl.nAnimTrack;
            fAnimTime = pl.fAnimTime;
            for( int b = 0; b < 6; ++b ) posPosition_[b] = pl.posPosition_[b];
            // Copies into this player's own PLAYER_PARAM, so the two players never share one.
            param.Clone( ref pl.param );
        }
        public void Initialize( )
        {
            n = 0;
            i = 0;
            // new Quaternion() is all zeros, not Quaternion.identity. These must be assigned
            // before they are used to rotate anything.
            qWorld = new Quaternion();
            qHand = new Quaternion();
            posHand = Vector3.zero;
            qLook = new Quaternion();
            qTop = new Quaternion();
            qBottom = new Quaternion();
            pos = Vector3.zero;
            move = Vector2.zero;
            vec = Vector2.zero;
            vecAccelerate = Vector2.zero;
            nState = 0;
            for( int a = 0; a < 16; ++a ) bStateSub_[a] = false;
            accelerate = 0.0f;
            vecLean = Vector2.zero;
            angleLean = 0.0f;
            angleLeanMove = 0.0f;
            angleLook = 0.0f;
            speed = 0.0f;
            jump = 0.0f;
            nMarker = 0;
            nPosition = 0;
            heightCatch = 0.0f;
            timeNear = 0;
            timeTumble = 0;
            timeLost = 0;
            posKickTo = Vector2.zero;
            posMoveTo = Vector2.zero;
            vecTouch = Vector3.zero;
            timeSliding = 0;
            nAnimMotion = 0;
            timeAnimBegin = 0;
            timeAnimKick = 0;
            timeAnimEnd = 0;
            lengthAnim = 0.0f;
            speedAdjustTrack = 0.0f;
            angleAdjust = 0.0f;
            vecMotionLean = Vector2.zero;
            fAnimKickTime = 0.0f;
            nAnimTrack = 0;
            fAnimTime = 0.0f;
            for( int b = 0; b < 6; ++b ) posPosition_[b] = Vector2.zero;
            param.Initialize();
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  チーム
    ////////////////////////////////////////////////////////////////////////////////
    public class TEAM
    {
        public int n;
        public BALL[] ballNext_;
        public INPUTDATA[] inputNext_;
        public BALL ball;
        public int nNext;
        public int timeNext;
        public int[] timeInterval_;
        public float fBallJumpNext;
        public float fBallSpeedNext;
        public float fBallCurveNext;
        public float fBallDriveNext;
        public float angleEye;
        public float speedPlayerDown;
        public float fPlayerDownSpeedValue;
        public int nSel;
        public int timeClick;
        public int timeSwing;
        public int timePress;
        public bool bDribbleAuto;
        public int nCatchAuto;
        public Vector2 vecPlayerNext;
        public float speedPlayerNext;
        public int nDefenseLeader;
        public float fOffsideLine;
        public float speedLineControl;
        public int dwLineControl;
        public float angleJump;
        public bool bCatching;
        public int nFormation;
        public int nOldState;
        public int nKickerPlayer;
        public int nSide;
        public TEAM_PARAM param;
        public int nComPlay;

        public TEAM( )
        {
            // Every slot is filled here because Clone and Initialize call methods on each element
            // with no null check. All three arrays hold 4, and the loops hard-code 4.
            ballNext_ = new BALL[4];
            for( int a = 0; a < 4; ++a ) ballNext_[a] = new BALL();
            inputNext_ = new INPUTDATA[4];
            for( int b = 0; b < 4; ++b ) inputNext_[b] = new INPUTDATA();
            ball = new BALL();
            param = new TEAM_PARAM();
            timeInterval_ = new int[4];
        }
        public void Clone( ref TEAM tm )
        {
            n = tm.n;
            // Element-wise Clone keeps this team's own BALL and INPUTDATA objects. The source's
            // objects are never aliased.
            for( int a = 0; a < 4; ++a ) ballNext_[a].Clone( ref tm.ballNext_[a] );
            for( int b = 0; b < 4; ++b ) inputNext_[b].Clone( ref tm.inputNext_[b] );
            ball.Clone( ref tm.ball );
            nNext = tm.nNext;
            timeNext = tm.timeNext;
            for( int c = 0; c < 4; ++c ) timeInterval_[c] = tm.timeInterval_[c];
            fBallJumpNext = tm.fBallJumpNext;
            fBallSpeedNext = tm.fBallSpeedNext;
            fBallCurveNext = tm.fBallCurveNext;
            fBallDriveNext = tm.fBallDriveNext;
            angleEye = tm.angleEye;
            speedPlayerDown = tm.speedPlayerDown;
            fPlayerDownSpeedValue = tm.fPlayerDownSpeedValue;
            nSel = tm.nSel;
            timeClick = tm.timeClick;
            timeSwing = tm.timeSwing;
            timePress = tm.timePress;
            bDribbleAuto = tm.bDribbleAuto;
            nCatchAuto = tm.nCatchAuto;
            vecPlayerNext = tm.vecPlayerNext;
            speedPlayerNext = tm.speedPlayerNext;
            nDefenseLeader = tm.nDefenseLeader;
            fOffsideLine = tm.fOffsideLine;
            speedLineControl = tm.speedLineControl;
            dwLineControl = tm.dwLineControl;
            angleJump = tm.angleJump;
            bCatching = tm.bCatching;
            nFormation = tm.nFormation;
            nOldState = tm.nOldState;
            nKickerPlayer = tm.nKickerPlayer;
            nSide = tm.nSide;
            // Deep copy into this team's own TEAM_PARAM.
            param.Clone( ref tm.param );
            nComPlay = tm.nComPlay;
        }
        public void Initialize( )
        {
            n = 0;
            for( int a = 0; a < 4; ++a ) ballNext_[a].Initialize();
            for( int b = 0; b < 4; ++b ) inputNext_[b].Initialize();
            ball.Initialize();
            nNext = 0;
            timeNext = 0;
            for( int c = 0; c < 4; ++c ) timeInterval_[c] = 0;
            fBallJumpNext = 0.0f;
            fBallSpeedNext = 0.0f;
            fBallCurveNext = 0.0f;
            fBallDriveNext = 0.0f;
            angleEye = 0.0f;
            speedPlayerDown = 0.0f;
            fPlayerDownSpeedValue = 0.0f;
            nSel = 0;
            timeClick = 0;
            timeSwing = 0;
            timePress = 0;
            bDribbleAuto = false;
            nCatchAuto = 0;
            vecPlayerNext = Vector2.zero;
            speedPlayerNext = 0.0f;
            nDefenseLeader = 0;
            fOffsideLine = 0.0f;
            speedLineControl = 0.0f;
            dwLineControl = 0;
            angleJump = 0.0f;
            bCatching = false;
            nFormation = 0;
            nOldState = 0;
            nKickerPlayer = 0;
            nSide = 0;
            param.Initialize();
            nComPlay = 0;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  定数
    ////////////////////////////////////////////////////////////////////////////////
    enum ID_ANIM :int
    {
        _RUN,
        _WALK,
        _BACKRUN,
        _BACKWALK,
        _DEFENCE,
        _DEFENCE_R,
        _DEFENCE_L,
        _SIDESTEP,
        _SIDESTEP_L,
        _CHARGED,
        _KICK,
        _SIDE_KICK,
        _OUTSIDE_KICK,
        _PUSH_KICK,
        _VOLLEY_KICK,
        _HEADING,
        _THROWIN,
        _DRIBBLE,
        _SIDE_DRIBBLE,
        _OUTSIDE_DRIBBLE,
        _SLIDING,
        _SHORT_SLIDING,
        _LOW_CATCH,
        _CATCH,
        _HIGH_CATCH,
        /// <summary>
        /// The _L block lists the same moves in the same order as _KICK through _HIGH_CATCH, so
        /// each is its counterpart plus 15 (_KICK 10, _KICK_L 25). Inserting into only one block
        /// breaks that offset.
        /// </summary>
        _KICK_L,
        _SIDE_KICK_L,
        _OUTSIDE_KICK_L,
        _PUSH_KICK_L,
        _VOLLEY_KICK_L,
        _HEADING_L,
        _THROWIN_L,
        _DRIBBLE_L,
        _SIDE_DRIBBLE_L,
        _OUTSIDE_DRIBBLE_L,
        _SLIDING_L,
        _SHORT_SLIDING_L,
        _LOW_CATCH_L,
        _CATCH_L,
        _HIGH_CATCH_L,
    }
    enum ID_COMPLAY :int
    {
        _FREE_RUN,
        _DRIBBLE,
        _KICK,
    }
    enum ID_FORMATION :int
    {
        /// <summary>
        /// 20 members, matching the 20-wide posPosition_ arrays in FORMATION and PLAYER.
        /// </summary>
        _DEFENCE,
        _OFFENCE,
        _OFFENCE_L,
        _OFFENCE_R,
        _OFFENCE2_L,
        _OFFENCE2_R,
        _BLO,
        _BLD,
        _TLO,
        _TLD,
        _TLO2,
        _TLD2,
        _BRO,
        _BRD,
        _TRO,
        _TRD,
        _TRO2,
        _TRD2,
        _DBR,
        _DBL,
    }
    enum ID_FOUL :int
    {
        _KICKING,
        _OFFSIDE,
    }
    enum ID_INPUT :int
    {
        _NULL,
        _DRIBBLE,
        _DRIBBLE_DASH,
        _SELECT,
        _KICK,
        _KICK_CANCEL,
        _FAKE,
        _DRIBBLE_FAKE,
        _JUMP,
        _RUN,
        _LINECONTROL,
    }
    enum ID_LOOK :int
    {
        /// <summary>
        /// These four must stay first. SetModePlayon treats anything above Look4 as a view to
        /// replace.
        /// </summary>
        Look1,
        Look2,
        Look3,
        Look4,
        LookAlt1,
        LookAlt2,
        LookAlt3,
        LookAlt4,
        _THROWIN1,
        _THROWIN2,
        _GOALKICK1,
        _GOALKICK2,
        _CORNERKICK1,
        _CORNERKICK2,
        _KICKOFF1,
        _KICKOFF2,
        _FREEKICK1,
        _FREEKICK2,
        _PENALTYKICK1,
        _PENALTYKICK2,
        _PANTKICK1,
        _PANTKICK2,
        _GOAL1,
        _GOAL2,
        _SHOT1,
        _SHOT11,
        _SHOT2,
        _PLAYOFF,
    }
    enum ID_MODE :int
    {
        /// <summary>
        /// Stored as int in m_nMode, so reordering members changes what stored values mean.
        /// </summary>
        _PLAYON,
        _THROWIN1_LEFT,
        _THROWIN1_RIGHT,
        _THROWIN2_LEFT,
        _THROWIN2_RIGHT,
        _GOALKICK1_LEFT,
        _GOALKICK1_RIGHT,
        _GOALKICK2_LEFT,
        _GOALKICK2_RIGHT,
        _CORNERKICK1_LEFT,
        _CORNERKICK1_RIGHT,
        _CORNERKICK2_LEFT,
        _CORNERKICK2_RIGHT,
        _KICKOFF1,
        _KICKOFF2,
        _FREEKICK1,
        _FREEKICK2,
        _PENALTYKICK1,
        _PENALTYKICK2,
        _PANTKICK1,
        _PANTKICK2,
        _GOAL1,
        _GOAL2,
        _WAIT1,
        _WAIT2,
        _START_WAIT1,
        _START_WAIT2,
        _PLAYOFF,
        _PLAYOFF2,
        _TIMEUP,
    }
    enum ID_OPERATION :int
    {
        _STYLUS,
        _TOUCH,
        _MOUSE,
        _TOUCH2,
    }
    enum ID_OS :int
    {
        _WINDOWS,
        _ANDROID,
        _MAC,
        _IOS,
        _OTHER,
    }
    enum ID_POSITION :int
    {
        _FW,
        _MF,
        _DF,
        _GK,
    }
    enum ID_STATE :int
    {
        _FREE_RUN_BEGIN,
        _FOLLOW_THROUGH_BEGIN,
        _LINECONTROL_BEGIN,
        _DRIBBLE_BEGIN,
        _DRIBBLE_BEGIN2,
        _DRIBBLE_KICK,
        _SLIDING_KICK,
        _SLIDING_TOUCH,
        _LOOK_UP_BEGIN2,
        _LOOK_UP_BEGIN3,
        _SWING_BEGIN,
        _RECEIVE_SWING_BEGIN,
        _KICK,
        _AUTO_RECEIVE_BEGIN,
        _RECEIVE_LOOK_UP_BEGIN2,
        _RECEIVE_BEGIN,
        _PRESS_BEGIN,
        _PRESS_BEGIN2,
        _SLIDING_BEGIN,
        _SLIDE_BEGIN,
        _LOST_BEGIN,
        _DEFENCE_RUN_BEGIN,
        _RUN_BEGIN,
        _RUN_BEGIN2,
        _RUN_SLOW_BEGIN,
        _PLAYOFF_BEGIN,
        _PLAYOFF2_BEGIN,
        _FREE_RUN,
        _FOLLOW_THROUGH,
        _LINECONTROL,
        _DRIBBLE_SWING,
        _DRIBBLE_RUN,
        _SWING,
        _SWING_WAIT,
        _RECEIVE_KICK_SWING,
        _AUTO_RECEIVE_RUN,
        _RECEIVE_SWING,
        _PRESS_SWING,
        _SLIDING_SWING,
        _SLIDING_FOLLOW_THROUGH,
        _SLIDE_SWING,
        _LOST_SWING,
        _DEFENCE_RUN_WAIT,
        _DEFENCE_RUN,
        _RUN,
        _RUN_SLOW,
        _PLAYOFF,
        _PLAYOFF2,
    }
    enum ID_STATESUB :int
    {
        _FAKE,
        _OFFSIDE,
        _FOUL,
        _SHOT,
        _TUMBLE,
        _PUSH,
        _SHOTED,
        _COLLIDE,
        _STAY,
        _DRIBBLE,
        _LOST,
        _DISABLE,
        /// <summary>
        /// The fillers pad the count to 16 to match PLAYER.bStateSub_.
        /// </summary>
        _FILLER_13,
        _FILLER_14,
        _FILLER_15,
        _FILLER_16,
    }
    enum ID_TIME :int
    {
        _NULL,
        _OPENING,
        _FIRST_HALF,
        _HALFTIME,
        _SECOND_HALF,
        _OVERTIME,
        _FIRST_HALF_EX,
        _HALFTIME_EX,
        _SECOND_HALF_EX,
        _ENDING,
    }
}
