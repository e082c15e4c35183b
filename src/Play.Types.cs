/*
 * Declares, inside Play, the data records of the match (ball, player, team, player and team
 * tuning, formation, input and an AI snapshot) and the enums and constant classes that name its
 * mode, state, look and input numbers. Most records pair a Clone, which copies another instance
 * field by field into this object's own preallocated arrays and nested objects, with an Initialize
 * that zeros every field in place, so a fixed set of objects can be copied and reset without
 * reallocating. TEAM owns its BALL, four queued BALLs and INPUTDATAs and a TEAM_PARAM; PLAYER owns
 * a PLAYER_PARAM; Autopilot owns a PLAYER. Many constants rename ID_ enum values, so one number
 * can carry several names.
 */
using UnityEngine;

public partial class Play : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////////
    //  インプレー移行
    ////////////////////////////////////////////////////////////////////////////////
    void SetModePlayon( int n )
    {
        // Only a change of mode does anything: calling this while m_nMode is already _PLAYON
        // leaves m_timeChangeMode at the earlier switch time and leaves the camera alone.
        if( m_nMode != (int)ID_MODE._PLAYON ){
            m_nMode = (int)ID_MODE._PLAYON;
            m_timeChangeMode = m_time;
            // Look1 to Look4 are 0 to 3 and stay as they are; any later look is changed back.
            // Example: m_nLook _THROWIN1 (8) is above 3, so ChangeCamera runs; m_nLook Look3 (2)
            // is not, so it does not.
            if( m_nLook > (int)ID_LOOK.Look4 ){
                // GameState.nLookAngle picks the look to return to: 1 uses GameState.nLookL, any
                // other value GameState.LookVertical; the angle itself is passed on in both cases.
                if( GameState.nLookAngle == 1 ){
                    ChangeCamera( GameState.nLookL, GameState.nLookAngle, DURATION_CHANGECAMERA, true );
                } else {
                    ChangeCamera( GameState.LookVertical, GameState.nLookAngle, DURATION_CHANGECAMERA, true );
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  思考
    ////////////////////////////////////////////////////////////////////////////////
    public class Autopilot
    {
        /// <summary>
        /// Autopilot's PLAYER and its 2 by 11 position grid are allocated once in the constructor,
        /// so Clone can fill them in place.
        /// </summary>
        public float fSuccess;
        public int nPlayer;
        public int nVAngle;
        public Vector2 pos;
        /// <summary>
        /// The first dimension, 2, equals TEAM.NUM.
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
            player = new PLAYER();
        }
        /// <summary>
        /// Copies every field from ai; the grid entries and player go into this object's own array
        /// and PLAYER, so the two Autopilots share no arrays or objects afterwards.
        /// </summary>
        public void Clone( ref Autopilot ai )
        {
            fSuccess = ai.fSuccess;
            nPlayer = ai.nPlayer;
            nVAngle = ai.nVAngle;
            pos = ai.pos;
            // The bounds are fixed at 2 and 11, so ai.posPlayer_ must be at least that size or the
            // copy throws IndexOutOfRangeException.
            for( int a = 0; a < 2; ++a ){
                for( int b = 0; b < 11; ++b ){
                    posPlayer_[a,b] = ai.posPlayer_[a,b];
                }
            }
            posKick = ai.posKick;
            vecTouch = ai.vecTouch;
            // ai.player must not be null; PLAYER.Clone copies into this.player rather than
            // replacing the reference.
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
        /// <summary>
        /// Thirteen int fields, zero on construction as well as after Initialize; Clone and
        /// Initialize each list every one, so a new field has to be added to both.
        /// </summary>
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
        /// <summary>
        /// Twenty tuning values per player, seventeen floats followed by three ints; Clone and
        /// Initialize list every field, so a new one has to be added to both.
        /// </summary>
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
        /// Every member is a value type, so after this copy the two parameter sets change
        /// independently.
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
        /// <summary>
        /// Four value fields; Clone copies them and Initialize sets them to 0 and false.
        /// </summary>
        public int nTeam;
        public bool bHome;
        public bool bHomeGk;
        public int nFormation;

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
        /// <summary>
        /// Eleven rows, the length of nPosition_, each with twenty points, the length of
        /// PLAYER.posPosition_.
        /// </summary>
        public Vector2[,] posPosition_;
        public int[] nPosition_;
        /// <summary>
        /// The constructor does not set sFormation, so it stays null until assigned.
        /// </summary>
        public string sFormation;

        /// <summary>
        /// Only the arrays are allocated, and FORMATION has no Clone or Initialize: assigning one
        /// to another variable shares the same arrays.
        /// </summary>
        public FORMATION( )
        {
            posPosition_ = new Vector2[11,20];
            nPosition_ = new int[11];
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  ボール
    ////////////////////////////////////////////////////////////////////////////////
    public class BALL
    {
        // The lift of a dribble touch, as CalcPlayerStay's automatic dribble gives it.
        public const float JUMP = 0.00084374996f;

        public Vector3 pos;
        public Vector2 vec;
        public float jump;
        public float speed;
        public float curve;
        public float drive;
        public float angleRoll;
        /// <summary>
        /// Two entries, as many as TEAM.NUM.
        /// </summary>
        public int[] nInGoal_;
        public int nKick;
        public int timeKick;

        public BALL( )
        {
            nInGoal_ = new int[2];
        }
        /// <summary>
        /// Full copy; the two nInGoal_ entries are copied into this ball's own array.
        /// </summary>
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
        /// Copies only pos, vec, jump and speed; curve, drive, angleRoll, nInGoal_, nKick and
        /// timeKick of this ball keep their own values. Example: a ball with nKick 2 still has
        /// nKick 2 after Clone2 from a ball whose nKick is 0.
        /// </summary>
        public void Clone2( ref BALL bl )
        {
            pos = bl.pos;
            vec = bl.vec;
            jump = bl.jump;
            speed = bl.speed;
        }
        /// <summary>
        /// Zeros in place: nInGoal_ is reused, not reallocated, so any other reference to that
        /// array sees the reset.
        /// </summary>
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
        /// <summary>
        /// nState, the ID_STATE numbers. Below 27 CalcPlayerAction acts once and hands
        /// the player on; from 27 CalcPlayerStay holds him until it hands him back.
        /// </summary>
        public static class STATE
        {
            public const int IDLE = 0;                  // _FREE_RUN_BEGIN, to RUN
            public const int POSITIONING = 1;           // _FOLLOW_THROUGH_BEGIN, to TURN
            public const int PASS = 3;                  // _DRIBBLE_BEGIN: a dribble touch queued
            public const int SLIDING = 4;               // _DRIBBLE_BEGIN2: the next queued touch is due
            public const int RECEIVE = 5;               // _DRIBBLE_KICK: a dribble touch
            public const int HARDRECEIVE = 6;           // _SLIDING_KICK: a touch in a slide
            public const int TRAP = 7;                  // _SLIDING_TOUCH: a deflection
            public const int KICK = 8;                  // _LOOK_UP_BEGIN2
            public const int KICK2 = 9;                 // _LOOK_UP_BEGIN3, after SHOOT2
            public const int SHOT = 10;                 // _SWING_BEGIN
            public const int SHOT3 = 11;                // _RECEIVE_SWING_BEGIN
            public const int THROW = 12;                // _KICK: the ball is kicked
            public const int GETTO = 13;                // _AUTO_RECEIVE_BEGIN: the pass's receiver
            public const int SHOT2 = 14;                // _RECEIVE_LOOK_UP_BEGIN2
            public const int LASTCHANCE = 15;           // _RECEIVE_BEGIN: run to meet a moving ball
            public const int DRAGIN = 16;               // _PRESS_BEGIN
            public const int DRAGPASS = 17;             // _PRESS_BEGIN2
            public const int CHASECOVER2 = 18;          // _SLIDING_BEGIN
            public const int CHASECOVER1 = 19;          // _SLIDE_BEGIN
            public const int KEEPER2 = 20;              // _LOST_BEGIN: the ball is lost
            public const int MOVEFULLSIZECAM = 22;      // _RUN_BEGIN: a run by the input's angle
            public const int MOVEHALFSIZECAM = 23;      // _RUN_BEGIN2: a run by the team's next vector
            public const int DRIBBLE = 24;              // _RUN_SLOW_BEGIN
            public const int MOVESHOTCAM = 25;          // _PLAYOFF_BEGIN: stop
            public const int RELEASED = 26;             // _PLAYOFF2_BEGIN
            public const int RUN = 27;                  // _FREE_RUN
            public const int TURN = 28;                 // _FOLLOW_THROUGH
            public const int RUNTO = 30;                // _DRIBBLE_SWING
            public const int RUNIMPACT = 31;            // _DRIBBLE_RUN
            public const int SHOOT = 32;                // _SWING
            public const int SHOOT2 = 33;               // _SWING_WAIT
            public const int KEEPER = 34;               // _RECEIVE_KICK_SWING
            public const int STANDUP = 35;              // _AUTO_RECEIVE_RUN
            public const int CHASECOVER = 36;           // _RECEIVE_SWING
            public const int DRAGGING = 37;             // _PRESS_SWING
            public const int STAND = 38;                // _SLIDING_SWING
            public const int HOLD = 39;                 // _SLIDING_FOLLOW_THROUGH
            public const int FULLCHASECOVER = 40;       // _SLIDE_SWING
            public const int KEEPER3 = 41;              // _LOST_SWING
            public const int MOVENEXTCAM = 44;          // _RUN
            public const int DRAG = 45;                 // _RUN_SLOW
            public const int MOVEINCAM = 46;            // _PLAYOFF
            public const int RELEASED2 = 47;            // _PLAYOFF2
        }
        /// <summary>
        /// Indexes of bStateSub_, as ID_STATESUB.
        /// </summary>
        public static class FLAGSUB
        {
            /// <summary>
            /// Each index addresses bStateSub_, which has 16 entries, one for each ID_STATESUB
            /// member from _FAKE (0) to _FILLER_16 (15).
            /// </summary>
            public const int KEEPER = 3;                // _SHOT: a shot on goal, for the keeper
            public const int BALLINTIME = 5;            // the ball is at the foot, the kick comes sooner
            public const int SEND = 6;                  // _SHOTED: kicked while the own team had the ball
            public const int STOP = 8;                  // _STAY
        }
        /// <summary>
        /// SUB reuses ID_STATESUB numbers as well: KEEPER 3 is _SHOT and BREAK 5 is _PUSH.
        /// </summary>
        public enum SUB :int
        {
            KEEPER = 3,
            BREAK = 5,
            RESPAWN = 11,                               // _DISABLE: left out of this round
        }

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
        /// <summary>
        /// Sixteen flags indexed by ID_STATESUB numbers, also named through FLAGSUB, SUB,
        /// PLAYERSTATESUB and STATE_SUB; an index outside 0 to 15 throws.
        /// </summary>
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
        /// <summary>
        /// Twenty points, the same count as a row of FORMATION.posPosition_.
        /// </summary>
        public Vector2[] posPosition_;
        /// <summary>
        /// Created by the constructor and only copied into by Clone, so Clone never makes two
        /// players share one PLAYER_PARAM.
        /// </summary>
        public PLAYER_PARAM param;

        public PLAYER( )
        {
            bStateSub_ = new bool[16];
            posPosition_ = new Vector2[20];
            param = new PLAYER_PARAM();
        }
        /// <summary>
        /// Copies all fields; bStateSub_ and posPosition_ are filled element by element and param
        /// through PLAYER_PARAM.Clone, so nothing is shared with pl afterwards. pl's arrays must
        /// hold at least 16 and 20 entries.
        /// </summary>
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
            for( int b = 0; b < 20; ++b ) posPosition_[b] = pl.posPosition_[b];
            param.Clone( ref pl.param );
        }
        public void Initialize( )
        {
            n = 0;
            i = 0;
            // new Quaternion() has all four components zero, whose w is 0, which differs from
            // Quaternion.identity, whose w is 1.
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
            for( int b = 0; b < 20; ++b ) posPosition_[b] = Vector2.zero;
            // param is reset too, so the player's tuning values are cleared along with its state.
            param.Initialize();
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  チーム
    ////////////////////////////////////////////////////////////////////////////////
    public class TEAM
    {
        // the two sides
        public const int NUM = 2;

        public int n;
        /// <summary>
        /// Each slot of ballNext_ and inputNext_ is its own object made in the constructor, so
        /// Clone and Initialize work slot by slot and never swap the arrays.
        /// </summary>
        public BALL[] ballNext_;
        public INPUTDATA[] inputNext_;
        /// <summary>
        /// The team's own ball, a separate object from every entry of ballNext_.
        /// </summary>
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

        /// <summary>
        /// Allocates every array and nested object once; Clone and Initialize rely on them existing
        /// and never replace them.
        /// </summary>
        public TEAM( )
        {
            ballNext_ = new BALL[4];
            for( int a = 0; a < 4; ++a ) ballNext_[a] = new BALL();
            inputNext_ = new INPUTDATA[4];
            for( int b = 0; b < 4; ++b ) inputNext_[b] = new INPUTDATA();
            ball = new BALL();
            param = new TEAM_PARAM();
            timeInterval_ = new int[4];
        }
        /// <summary>
        /// A deep copy: the four queued BALLs and INPUTDATAs, ball and param are copied into this
        /// team's own objects and timeInterval_ element by element, so the two teams share nothing
        /// afterwards. Each of tm's arrays must hold at least four entries.
        /// </summary>
        public void Clone( ref TEAM tm )
        {
            n = tm.n;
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
            param.Clone( ref tm.param );
            nComPlay = tm.nComPlay;
        }
        /// <summary>
        /// Resets every field and nested object in place; the BALLs go through BALL.Initialize,
        /// which clears their nInGoal_ as well.
        /// </summary>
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
        /// Each _L entry sits 15 after its counterpart: _KICK is 10 and _KICK_L 25, _HEADING 15 and
        /// _HEADING_L 30, the pair ANIM.HEAD1 and HEAD2 name.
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
        /// Twenty members, 0 to 19, the same count as the second dimension of
        /// FORMATION.posPosition_.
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
        Look1,
        Look2,
        Look3,
        Look4,
        /// <summary>
        /// From LookAlt1 (4) upward, SetModePlayon changes the camera back when play resumes.
        /// </summary>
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
        _PLAYON,
        /// <summary>
        /// Throw-ins, goal kicks and corners come as 1 and 2, each LEFT and RIGHT: _THROWIN1_LEFT
        /// is 1 and _CORNERKICK2_RIGHT 12. _TIMEUP, the last member, is 29.
        /// </summary>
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
        /// <summary>
        /// Forty-eight members, 0 to 47, split at 27 between the states STATE's summary calls acted
        /// on once and the held ones; STATE, PLAYERSTATE and MOTION give other names to parts of
        /// these numbers.
        /// </summary>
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
        /// <summary>
        /// Sixteen members, one for each entry of PLAYER.bStateSub_; the four _FILLER names
        /// complete that count.
        /// </summary>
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
        _FILLER_13,
        _FILLER_14,
        _FILLER_15,
        _FILLER_16,
    }
    enum ID_TIME :int
    {
        /// <summary>
        /// Ten members, 0 to 9; PLAY reuses 1, 2, 3 and 9, which are _OPENING, _FIRST_HALF,
        /// _HALFTIME and _ENDING.
        /// </summary>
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

    ////////////////////////////////////////////////////////////////////////////////
    //  The names the play code gives these numbers
    ////////////////////////////////////////////////////////////////////////////////
    const float PI = Mathf.PI;
    // how long the camera takes to change back to the player's look
    const int DURATION_CHANGECAMERA = 2500;
    // GameState.nOperation: 2 mouse, 0 touch (Awake turns 2 into 0 on Android)
    const int OP_WINDOWS = 2;
    const int OP_ANDROID = 0;

    /// <summary>
    /// m_nMode in CalcPlayerAction: ID_MODE where the name has one. The free kicks past the two of
    /// ID_MODE are set pieces the rondo never plays, numbered past ID_MODE.
    /// </summary>
    static class MODE
    {
        /// <summary>
        /// Several names share a number: PLAYON and BATTLE are both 0, _PLAYON, and RETRY and
        /// TIMEOVER are both 29, _TIMEUP, so either name matches the same mode value.
        /// </summary>
        public const int PLAYON = 0;
        public const int RESTART1 = 1;          // the throw-ins, modes 1 to 4
        public const int RESTART2 = 2;
        public const int RESTART3 = 3;
        public const int RESTART4 = 4;
        /// <summary>
        /// CORNER1 to CORNER4 are _CORNERKICK1_LEFT (9) to _CORNERKICK2_RIGHT (12); the goal kicks,
        /// 5 to 8, get no name here.
        /// </summary>
        public const int CORNER1 = 9;
        public const int CORNER2 = 10;
        public const int CORNER3 = 11;
        public const int CORNER4 = 12;
        public const int KICKOFF1 = 13;
        public const int KICKOFF2 = 14;
        /// <summary>
        /// FREEKICK1 is _FREEKICK1 (15), the value BATTLE_READY and GAME.MODE_PLAY_FREEKICK also
        /// hold.
        /// </summary>
        public const int FREEKICK1 = 15;
        public const int FREEKICK2 = 16;
        public const int RETRY = 29;            // as Update_mode after a failure: _TIMEUP
        /// <summary>
        /// Numbering resumes at 30, one past _TIMEUP; 41 lies between FREEKICK13 and FREEKICK15
        /// without a name.
        /// </summary>
        public const int FREEKICK3 = 30;
        public const int FREEKICK4 = 31;
        public const int FREEKICK5 = 32;
        public const int FREEKICK6 = 33;
        public const int FREEKICK7 = 34;
        public const int FREEKICK8 = 35;
        public const int FREEKICK9 = 36;
        public const int FREEKICK10 = 37;
        public const int FREEKICK11 = 38;
        public const int FREEKICK12 = 39;
        public const int FREEKICK13 = 40;
        public const int FREEKICK15 = 42;
        public const int FREEKICK16 = 43;
        // InputMain's filter: open play, the rondo's ready mode 15 and the time-up mode; the
        // match modes the rondo never enters are numbered past ID_MODE.
        public const int BATTLE = 0;
        public const int BATTLE_READY = 15;
        public const int TIMEOVER = 29;
        public const int THROWIN = 50;
        public const int THROWIN_READY = 51;
        public const int THROW_SHOOT = 52;
        /// <summary>
        /// 54, between CORNER and CORNER2_READY, is GAME.MODE_NOPLAY_SLIDE.
        /// </summary>
        public const int CORNER = 53;
        public const int CORNER2_READY = 55;
        public const int FREEKICK = 56;
        public const int FK = 57;
        public const int FK_READY = 58;
        public const int GOALKICK = 59;
        public const int KICKOFF = 60;
        public const int KICKOFF_START = 61;
        public const int KICKOFF_END = 62;
        public const int GOAL = 63;
        public const int GOAL_END = 64;
        public const int HALFTIME = 65;
        public const int HALFTIME_END = 66;
        public const int NEXT = 67;
        public const int NEXT_OT = 68;
        public const int OT = 69;
        public const int OT_END = 70;
        public const int PENALTY_CHANCE = 71;
        public const int PENALTY_PRE = 72;
        public const int PENALTY_SHOOT = 73;
        public const int PENALTY_SHOOT_NEXT = 74;
        public const int PENALTY_SHOOT_READY = 75;
    }
    // m_nMode in GetInputData
    static class GAME
    {
        /// <summary>
        /// MODE_PLAY_FREEKICK is ID_MODE._FREEKICK1 and MODE_NOPLAY_KICKOFF is _KICKOFF1;
        /// MODE_NOPLAY_SLIDE, 54, lies in MODE's range past ID_MODE.
        /// </summary>
        public const int MODE_PLAY_FREEKICK = 15;
        public const int MODE_NOPLAY_KICKOFF = 13;
        public const int MODE_NOPLAY_SLIDE = 54;
    }
    /// <summary>
    /// nState as InputMain sets and reads it: the actions it hands to CalcPlayerAction, and the
    /// states that keep an action going.
    /// </summary>
    enum PLAYERSTATE :int
    {
        /// <summary>
        /// STAND and CANCEL share 0, so a switch over PLAYERSTATE can use only one of them as a
        /// case label.
        /// </summary>
        STAND = 0,              // IDLE: back to free running and marking
        CANCEL = 0,
        DRIBBLE = 3,            // PASS
        BREAK = 6,              // a touch in a slide is due
        GET = 8,                // KICK
        FEEL_SHOOT = 14,        // SHOT2: a one-touch kick
        RUN = 15,               // LASTCHANCE
        DRIBBLE_ALL = 5,        // a dribble touch is due
        SHOOT = 12,             // the kick is due
        RUNBALL = 22,           // MOVEFULLSIZECAM
        NEXTJUMP = 23,          // MOVEHALFSIZECAM
        STOP = 25,              // MOVESHOTCAM
        PASS = 32,              // SHOOT: running in to kick
        SHOOT_WAIT = 33,        // SHOOT2
        GET5 = 34,              // KEEPER: running in to kick a moving ball
        FEEL = 35,              // STANDUP: receiving a pass
        FEEL2 = 36,             // CHASECOVER: meeting a moving ball
    }
    /// <summary>
    /// nState where GetSlidingPos and GetKickPosAndIndex look ahead: the states CalcPlayerStay
    /// hands back at a touch, a slide or a lost ball, and the states a run toward the ball starts in.
    /// </summary>
    enum MOTION :int
    {
        /// <summary>
        /// Each value is an ID_STATE number: HEADER_CORNER 0 is _FREE_RUN_BEGIN, GK_CATCH 5
        /// _DRIBBLE_KICK, FALL1 6 _SLIDING_KICK, GOAL3 7 _SLIDING_TOUCH and GOAL2 12 _KICK.
        /// </summary>
        HEADER_CORNER = 0,
        GK_CATCH = 5,
        FALL1 = 6,
        GOAL3 = 7,
        GOAL2 = 12,
        /// <summary>
        /// HEADER 17 to HEADER_JUMP 24 are _PRESS_BEGIN2, _SLIDING_BEGIN, _SLIDE_BEGIN, _LOST_BEGIN
        /// and _RUN_SLOW_BEGIN.
        /// </summary>
        HEADER = 17,
        ACROBAT_START = 18,
        ACROBAT_JUMP = 19,
        HEADER_END = 20,
        HEADER_JUMP = 24,
        /// <summary>
        /// From 30 on the names fall on held states: FALL3 _DRIBBLE_SWING, JUMP _SWING, GK_CATCH3
        /// _RECEIVE_KICK_SWING, GK_CATCH5 _RECEIVE_SWING, GK_CATCH1 _SLIDING_SWING and GK_CATCH2
        /// _SLIDE_SWING.
        /// </summary>
        FALL3 = 30,
        JUMP = 32,
        GK_CATCH3 = 34,
        GK_CATCH5 = 36,
        GK_CATCH1 = 38,
        GK_CATCH2 = 40,
    }
    // input.nState as InputMain reads it: ID_INPUT
    enum INPUT :int
    {
        /// <summary>
        /// Same numbers and order as ID_INPUT from _NULL to _RUN; _LINECONTROL (10) has no name
        /// here.
        /// </summary>
        NONE = 0,
        BALLDRIBBLE = 1,
        BALLDRIBBLEJOY = 2,
        PLAYERSELL = 3,
        BALLKICK = 4,
        BALLCANCEL = 5,
        BALLFAKE = 6,
        BALLDRIBBLEFAKE = 7,
        BALLJUMP = 8,
        PLAYRUN = 9,
    }
    // input.nState as GetInputData writes it from a gesture: the INPUT it stands for
    static class STATE
    {
        /// <summary>
        /// This STATE is a member of Play, so inside Play's own code an unqualified STATE means
        /// this class and PLAYER's needs the PLAYER prefix.
        /// </summary>
        public const int STAND = 0;             // nothing: the input point follows the cursor
        public const int THROW = 1;             // a tap: dribble or pass to the point
        public const int DOUBLEKICK = 2;        // two taps: the dribble dash
        public const int DIVE = 3;              // pick a player
        public const int KICK2 = 4;             // a flick: kick
        public const int KICK1 = 5;             // a press: calls off the kick that is coming
        public const int RUNKICK = 7;           // a flick turned back: dribble feint
        public const int JUMP = 8;
        /// <summary>
        /// RUN and RUNLONGPASS are both 9, ID_INPUT._RUN; 6, _FAKE, has no name in this class.
        /// </summary>
        public const int RUN = 9;
        public const int RUNLONGPASS = 9;       // run to space
    }
    // input.nState as the defenders' AI writes it
    enum STATE_INPUT :int
    {
        /// <summary>
        /// RECEIVE 1 is ID_INPUT._DRIBBLE, PASS 4 _KICK and RUN 9 _RUN.
        /// </summary>
        RECEIVE = 1,
        PASS = 4,
        RUN = 9,
    }
    // indexes of bStateSub_ in InputMain
    enum PLAYERSTATESUB :int
    {
        /// <summary>
        /// FAKE 0 is ID_STATESUB._FAKE, DIVE 4 _TUMBLE, CONTROLED 8 _STAY and DRIBBLEFAKE 9
        /// _DRIBBLE.
        /// </summary>
        FAKE = 0,
        DIVE = 4,
        CONTROLED = 8,
        DRIBBLEFAKE = 9,
    }
    // indexes of bStateSub_ in the AI
    enum STATE_SUB :int
    {
        /// <summary>
        /// DESIGNATED_FLOOR 8 is _STAY, the same flag as CONTROLED and FLAGSUB.STOP; AVOIDING 11 is
        /// _DISABLE, the same as SUB.RESPAWN.
        /// </summary>
        DESIGNATED_FLOOR = 8,
        AVOIDING = 11,
    }
    // m_nLook: ID_LOOK
    static class LOOK
    {
        /// <summary>
        /// GOAL1 22 is ID_LOOK._GOAL1.
        /// </summary>
        public const int GOAL1 = 22;
        public const int AREA21 = 24;           // _SHOT1, the play view a tap leaves
        public const int DRIBBLE = 25;          // _SHOT11
    }
    // nAnimMotion: ID_ANIM
    static class ANIM
    {
        public const int HEAD1 = 15;
        public const int HEAD2 = 30;
    }
    // g_play.nTime (ID_TIME) and m_nPoint in the rondo
    static class PLAY
    {
        public const int STAGESTART = 1;
        public const int WARMUPIN = 2;
        public const int STAGEEND = 3;
        public const int STAGEFAILED = 9;
        /// <summary>
        /// 11 lies past _ENDING (9), the last ID_TIME member.
        /// </summary>
        public const int CLEAR = 11;
    }
    // the team's queue of touches: ballNext_, inputNext_ and timeInterval_ hold NUM + 1
    static class RECIEVE
    {
        /// <summary>
        /// Changing NUM does not resize TEAM's arrays, which the constructor, Clone and Initialize
        /// size with the literal 4.
        /// </summary>
        public const int NUM = 3;
        public const int TIME = 400;            // ms, as a double tap in GetInputData
    }
    // the wait passed to GetKickPosAndIndex, and the kick times it is checked against (ms)
    static class KICK
    {
        public const int TIME_NONE = 0;
        public const int TIME_KICK1TO3 = 250;
        public const int LIMIT_KICK4 = 500;
    }
    // nVAngle, the loft of a kick: low kicks are 2 or less
    enum VANGLE :int
    {
        LOW = 0,
        MEDIUM = 2,
    }
    // nIAngle: 8 is straight ahead
    enum IANGLE :int
    {
        FRONT = 8,
    }
    // ball.nKick of a shot
    enum TOUCH :int
    {
        TEAM = 2,
    }
    // bScope of GetLength: to the segment, or to the whole line
    static class REALLINE
    {
        public const bool YES = true;
        public const bool NO = false;
    }
    // a throw-in holds the ball over the head, as CalcPlayerStay does
    static class POS
    {
        public const float HEAD = 0.15f;
        public const float HEADHEIGHT = 1.1f;
    }
}
