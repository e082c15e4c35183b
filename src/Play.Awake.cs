/*
 * Builds the play scene when the Play component wakes: it hides the score and warm-up canvases,
 * reads player counts and teams from shared state, clamps the input mode per platform, and spawns
 * or looks up the cursor planes, player rigs, ground, boundary lines and cones. The pitch
 * dimensions and motion constants are written into shared static state here, and the scene's texts
 * are filled from a language XML resource. Most of the objects created or cached here are stored
 * in fields for other parts of the class to use. The two DrawArrow overloads map a pair of
 * normalized points onto the ground plane and orient a UI image between them.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public partial class Play : MonoBehaviour
{
	/// <summary>
	/// Order matters throughout: the player counts must be set before any array is sized from them,
	/// and each player clone must be renamed before the path lookups that find its bones.
	/// </summary>
	void Awake()
	{
        m_nDispScore = -1;

        // Only the Canvas component is disabled, not the GameObject, so the later GameObject.Find
        // calls on child paths such as "cvsPoint/txtPoint" still resolve, because Find skips
        // inactive objects.
        GameObject.Find("cvsLT").GetComponent<Canvas>().enabled = false;
        GameObject.Find("cvsScore_1").GetComponent<Canvas>().enabled = false;
        GameObject.Find("cvsScore_3").GetComponent<Canvas>().enabled = false;
		GameObject.Find("cvsPoint").GetComponent<Canvas>().enabled = false;
		GameObject.Find("cvsWarmup").GetComponent<Canvas>().enabled = false;
		GameObject.Find("cvsScore_4").GetComponent<Canvas>().enabled = false;
        GameObject.Find("cvsScore_4_1").GetComponent<Canvas>().enabled = false;
        GameObject.Find("cvsScore_4_2").GetComponent<Canvas>().enabled = false;
		GameObject.Find("cvsWarmup_1").GetComponent<Canvas>().enabled = false;
		
        // Derives the second side's team index from the score, e.g. nRondoScore 95 gives 95 / 30 =
        // 3, then 3 % 32 = 3.
        GameState.nTeam_[1] = (GameState.nRondoScore / 30 ) % 32;

        m_nPlayerCount_ = new int[2];
        m_nPlayerCount2_ = new int[2];
        m_nPlayerGk_ = new int[2];
        // nTime equal to 1 takes the first-set counts; any other value takes the second-set
        // counts.
        if (g_play.nTime == 1)
        {
            m_nPlayerCount_[0] = g_play.nPlayerCount1st_[0];
            m_nPlayerCount_[1] = g_play.nPlayerCount1st_[1];
            // m_nPlayerGk_ holds the last slot index of each side, e.g. a count of 5 gives 4.
            m_nPlayerGk_[0] = m_nPlayerCount_[0] - 1;
            m_nPlayerGk_[1] = m_nPlayerCount_[1] - 1;
        }
        else
        {
            m_nPlayerCount_[0] = g_play.nPlayerCount2nd_[0];
            m_nPlayerCount_[1] = g_play.nPlayerCount2nd_[1];
            m_nPlayerGk_[0] = m_nPlayerCount_[0] - 1;
            m_nPlayerGk_[1] = m_nPlayerCount_[1] - 1;
        }
        // m_nPlayerCount2_ starts as a copy of the counts so other code can change one array and
        // keep the other.
        m_nPlayerCount2_[0] = m_nPlayerCount_[0];
        m_nPlayerCount2_[1] = m_nPlayerCount_[1];

        m_time = 0;
        m_timeDelta = 0;

        m_index = 0;
        m_bLookReverse = true;
                
		// Start_header runs after the player counts are known and before any cursor or player
		// object exists.
		Start_header();

        if (GameState.OsType == 3 || GameState.OsType == 1)
        {
            Application.targetFrameRate = 60;
        }

        // The cases force the input mode: platforms 0 and 2 are always set to mode 2, platforms 1
        // and 3 change mode 2 to 0, and any other platform always gets mode 0.
        switch (GameState.OsType)
        {
            case 1:         // Android で マウスは不可
                if (GameState.nOperation == 2)
                    GameState.nOperation = 0;
                break;
            case 2:         // WP8 は マウスまたはパッドのみ
                if (GameState.nOperation != 2)
                    GameState.nOperation = 2;
                break;
            case 0:         // iphone  は マウスまたはパッドのみ
                if (GameState.nOperation != 2)
                    GameState.nOperation = 2;
                break;
            case 3:         // android tv は マウスは不可
                if (GameState.nOperation == 2)
                    GameState.nOperation = 0;
                break;
            default:
                GameState.nOperation = 0;
                break;
        }        

        // In debug builds SPEED1 keeps its declared value and the stored play speed is ignored.
        if (!Debug.isDebugBuild)
        {
            SPEED1 = GameState.nPlaySpeed;
        }        
        
		m_nInputTeam = 0;               // 操作チーム未定
		
		// Runs after the platform switch above, so the cursor is only hidden and locked when mode
		// 2 survives that clamping.
		if (GameState.nOperation == 2)
        {            
    		Screen.showCursor = false;
			Screen.lockCursor = true;
        }
		
		m_cameraMain = new GameObject();	
        m_meshCursorRun = new GameObject();
        
        // Per-player arrays are sized to the larger of the two counts so both sides can share one
        // index range; on the smaller side the trailing slots stay null.
        m_planeCursorRun_ = new GameObject[Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_planeCursorRun2_ = new GameObject[Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_planeCursorDribbleRv_ = new GameObject[4];
        
        m_meshBall = new GameObject();
		m_meshBallSd = new GameObject();
		m_particleBallAir = new GameObject();
		m_particleBallAirSd = new GameObject();
		m_particleCollide = new GameObject();

        m_meshPlayer_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_meshPlayer2_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_boneRoot_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_boneSpine1_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_bonePelvis_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_boneHead_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_boneHand_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        m_meshFace_ = new GameObject[2, Max(m_nPlayerCount_[0], m_nPlayerCount_[1])];
        
    	m_lightDirect = GameObject.Find("Directional light");

        // Graphics level 0 turns off the directional light and uses full white ambient light, so
        // materials are lit evenly without it.
        if (GameState.nGraphics == 0)
        {
            m_lightDirect.light.enabled = false;
            RenderSettings.ambientLight = new Color(1f, 1f, 1f, 1f);
        }

		m_cameraMain = GameObject.Find("Main Camera");

        // Each cursor plane is cloned from the "plane3" resource 0.1 above the ground and turned
        // -90 degrees about X so it lies flat; SetTextureUv then receives that plane's own pair of
        // vectors, and several planes share the same pair.
        m_planeCursorArrow = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorArrow.SetActive(true);
        SetTextureUv(ref m_planeCursorArrow, new Vector2(0.125f, 0.125f), new Vector2(0.25f, 0.25f));

        m_planeCursorMove = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorMove.SetActive(true);
        SetTextureUv(ref m_planeCursorMove, new Vector2(0.125f, 0.125f), new Vector2(0.25f, 0.25f));

        m_planeCursorMove2 = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorMove2.SetActive(true);
        SetTextureUv(ref m_planeCursorMove2, new Vector2(0.125f, 0.25f), new Vector2(0.875f, 0.25f));

        m_planeCursorDribbleAuto = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorDribbleAuto.SetActive(true);
        SetTextureUv(ref m_planeCursorDribbleAuto, new Vector2(0.125f, 0.125f), new Vector2(0.625f, 0.375f));

        m_planeCursorDribbleAuto2 = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorDribbleAuto2.SetActive(true);
        SetTextureUv(ref m_planeCursorDribbleAuto2, new Vector2(0.125f, 0.25f), new Vector2(0.875f, 0.25f));
		
        m_planeCursorTrace = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorTrace.SetActive(true);
        SetTextureUv(ref m_planeCursorTrace, new Vector2(0.125f, 0.125f), new Vector2(0.875f, 0.25f));
        
        // The trace cursor stays active but is not drawn until its renderer is turned back on.
        m_planeCursorTrace.renderer.enabled = false;
				
        // Only the first side's count is used here, so if the second side has more players, the
        // extra run-cursor slots stay null.
        for (int i = 0; i < m_nPlayerCount_[0]; ++i)
		{
            m_planeCursorRun_[i] = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
            m_planeCursorRun2_[i] = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));

            m_planeCursorRun_[i].SetActive(true);
            m_planeCursorRun2_[i].SetActive(true);

            SetTextureUv(ref m_planeCursorRun_[i], new Vector2(0.125f, 0.125f), new Vector2(0.25f, 0.25f));
            SetTextureUv(ref m_planeCursorRun2_[i], new Vector2(0.125f, 0.25f), new Vector2(0.875f, 0.25f));
		}

        m_planeCursorDribble = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorDribble.SetActive(true);
        SetTextureUv(ref m_planeCursorDribble, new Vector2(0.125f, 0.125f), new Vector2(0.25f, 0.25f));

        m_planeCursorDribble2 = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorDribble2.SetActive(true);
        SetTextureUv(ref m_planeCursorDribble2, new Vector2(0.125f, 0.125f), new Vector2(0.625f, 0.375f));

        for (int i = 0; i < 4; ++i)
		{
            m_planeCursorDribbleRv_[i] = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
            m_planeCursorDribbleRv_[i].SetActive(true);
            SetTextureUv(ref m_planeCursorDribbleRv_[i], new Vector2(0.125f, 0.125f), new Vector2(0.625f, 0.25f));
		}

		m_planeCursorPoint = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorPoint.SetActive(true);
        SetTextureUv(ref m_planeCursorPoint, new Vector2(0.125f, 0.125f), new Vector2(0.5f, 0.25f));

        m_planeCursorPoint2 = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorPoint2.SetActive(true);
        SetTextureUv(ref m_planeCursorPoint2, new Vector2(0.125f, 0.125f), new Vector2(0.75f, 0.25f));
        // Like the trace cursor, this second point cursor is created active but is not drawn.
        m_planeCursorPoint2.renderer.enabled = false;

        m_planeCursorPointSd = (GameObject)Instantiate(Resources.Load("plane3"), new Vector3(0f, 0.1f, 0f), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_planeCursorPointSd.SetActive(true);
        SetTextureUv(ref m_planeCursorPointSd, new Vector2(0.125f, 0.125f), new Vector2(0.75f, 0.25f));
		
		// UI elements are cached once here so later code does not need to search the scene for
		// them by path.
		m_uiTrace = GameObject.Find("cvsTrace/imgTrace");		
		m_uiTFinger = GameObject.Find("cvsPoint/imgTFinger");
		m_uiTFinger2 = GameObject.Find("cvsPoint/imgTFinger/imgTFinger2");

    	m_meshBall = GameObject.Find("meshBall");
    	m_meshBallSd = GameObject.Find("meshBallSd");

        int field;
        // For a non-negative score the remainder is 0 to 3 and maps to the same field index, e.g.
        // 250 / 120 = 2, and 2 % 4 = 2 gives field 2. A negative score gives a negative remainder,
        // which falls to default, field 0.
        switch (GameState.nRondoScore / 120 % 4)
        {
            case 0: field = 0; break;
            case 1: field = 1; break;
            case 2: field = 2; break;
            case 3: field = 3; break;

            case 4: field = 0; break;
            case 5: field = 2; break;

            case 6: field = 0; break;
            default: field = 0; break;
        }

        for (int k = 0; k < 4; ++k )
        {
            // Turns on the renderers of the four planes of the chosen field; these planes must be
            // active in the scene, or Find returns null.
            GameObject.Find("meshGround/Plane" + field + "_" + k).renderer.enabled = true;
        }

        // Every other field's four planes are deactivated; the chosen field is skipped so its
        // planes stay active.
        for (int j = 0; j < 4; ++j)
        {
            for (int k = 0; k < 4; ++k )
            {
                if ( j == field)  continue;

                GameObject.Find("meshGround/Plane" + j + "_" + k).SetActive(false);
            }
        }
        
        for (int i = 0; i < 2; ++i)
        {
            for (int j = 0; j < m_nPlayerCount_[i]; ++j)
            {
                // The prefab is picked by the player's nMesh in the team table, read through
                // nTeam_ for this side: 0 loads "meshPlayerLt" and any other value loads
                // "meshBody".
                if (GameState.player_[GameState.nTeam_[i], j].nMesh == 0)
                {
                    m_meshPlayer_[i, j] = (GameObject)Instantiate(Resources.Load("meshPlayerLt"), new Vector3(0, 0.85f, 0), Quaternion.identity);
                }
                else
                {
                    m_meshPlayer_[i, j] = (GameObject)Instantiate(Resources.Load("meshBody"), new Vector3(0, 0.85f, 0), Quaternion.identity);
                }
                // The unique name makes the path lookups below resolve to this clone; with the
                // default clone name, all players would share one name and the paths would be
                // ambiguous.
                m_meshPlayer_[i, j].name = "meshPlayer_" + i + "_" + j + "(Clone)";

                m_boneRoot_[i, j] = GameObject.Find("meshPlayer_" + i + "_" + j + "(Clone)/Armature/BodyRoot");
                m_boneSpine1_[i, j] = GameObject.Find("meshPlayer_" + i + "_" + j + "(Clone)/Armature/BodyRoot/Spine1");
                m_bonePelvis_[i, j] = GameObject.Find("meshPlayer_" + i + "_" + j + "(Clone)/Armature/BodyRoot/Pelvis");
                m_boneHead_[i, j] = GameObject.Find("meshPlayer_" + i + "_" + j + "(Clone)/Armature/BodyRoot/Spine1/Spine2/Neck/Head");
                m_boneHand_[i, j] = GameObject.Find("meshPlayer_" + i + "_" + j + "(Clone)/Armature/BodyRoot/Spine1/Spine2/Clavicle_L/UpArm_L/LowArm_L/Hand_L");
                
                m_meshPlayer2_[i, j] = GameObject.Find("meshPlayer_" + i + "_" + j + "(Clone)/Player");

                // Only players with a nonzero nMesh get a face, loaded by number, e.g. nMesh 3
                // loads "meshFace_3"; otherwise m_meshFace_ stays null for that slot.
                if (GameState.player_[GameState.nTeam_[i], j].nMesh != 0)
                {
                    m_meshFace_[i, j] = (GameObject)Instantiate(Resources.Load("meshFace_" + GameState.player_[GameState.nTeam_[i], j].nMesh), new Vector3(0, 0.85f, 0), Quaternion.identity);
                    m_meshFace_[i, j].name = "meshFace_" + i + "_" + j + "(Clone)";
                }
            }
        }
        
        g_base.speedBallDownAir = 0.0107421875f;
        g_base.speedBallDownGrass = 3.2806397e-06f;
        g_base.fBallSkidRatio = 0.4f;
        g_base.speedBallFall = 7.6171873e-06f;
        g_base.speedRun = 0.004375f;
        g_base.speedRun2 = 0.0046875f;
        // Both run speeds are raised by 2.5%: 0.004375 becomes 0.004484375 and 0.0046875 becomes
        // 0.0048046875.
        g_base.speedRun *= 1.025f;
        g_base.speedRun2 *= 1.025f;
        g_base.fBallBoundRatio = 0.75f;
        g_base.fBallSize = 0.26f;

        // Pitch lengths for cases -1, 0, 1, 2 and 3 are case 4 scaled by 0.35, 0.375, 0.5, 0.6 and
        // 0.9, e.g. 70 × 0.375 = 26.25. The goal size is the same in every case. The wall-area
        // values follow the same ratio except in cases -1 and 0. Any other stadium value leaves
        // PitchDimensions as it was.
        switch (GameState.nStadium)
        {
            case -1: // ミニコート
                PitchDimensions.width = 24.5f; PitchDimensions.height = 36.399998f; PitchDimensions.lengthFreeKick = 3.2024999f; PitchDimensions.radiusCircle = 3.2024999f;
                PitchDimensions.widthPenaltyArea = 14.1119995f; PitchDimensions.heightPenaltyArea = 5.775f;
                PitchDimensions.widthGoalArea = 6.4119997f; PitchDimensions.heightGoalArea = 1.925f; PitchDimensions.lengthPenaltySpot = 3.85f;
                PitchDimensions.widthWallArea = 24.5f; PitchDimensions.heightWallArea = 46.199997f; PitchDimensions.lengthWallArea = 1.5f;
                PitchDimensions.widthGoal = 7.32f; PitchDimensions.heightGoal = 2.44f; PitchDimensions.lengthGoal = 2.44f;
                break;
            case 0: // 小フィールド
                PitchDimensions.width = 26.25f; PitchDimensions.height = 39.0f; PitchDimensions.lengthFreeKick = 3.4312499f; PitchDimensions.radiusCircle = 3.4312499f;
                PitchDimensions.widthPenaltyArea = 15.12f; PitchDimensions.heightPenaltyArea = 6.1875f;
                PitchDimensions.widthGoalArea = 6.87f; PitchDimensions.heightGoalArea = 2.0625f; PitchDimensions.lengthPenaltySpot = 4.125f;
                PitchDimensions.widthWallArea = 30.0f; PitchDimensions.heightWallArea = 49.2f; PitchDimensions.lengthWallArea = 0.615f;
                PitchDimensions.widthGoal = 7.32f; PitchDimensions.heightGoal = 2.44f; PitchDimensions.lengthGoal = 2.44f;
                break;
            case 1:
                PitchDimensions.width = 35.0f; PitchDimensions.height = 52.0f; PitchDimensions.lengthFreeKick = 4.575f; PitchDimensions.radiusCircle = 4.575f;
                PitchDimensions.widthPenaltyArea = 20.16f; PitchDimensions.heightPenaltyArea = 8.25f;
                PitchDimensions.widthGoalArea = 9.16f; PitchDimensions.heightGoalArea = 2.75f; PitchDimensions.lengthPenaltySpot = 5.5f;
                PitchDimensions.widthWallArea = 40.0f; PitchDimensions.heightWallArea = 60.0f; PitchDimensions.lengthWallArea = 0.75f;
                PitchDimensions.widthGoal = 7.32f; PitchDimensions.heightGoal = 2.44f; PitchDimensions.lengthGoal = 2.44f;
                break;
            case 2:
                PitchDimensions.width = 42.0f; PitchDimensions.height = 62.4f; PitchDimensions.lengthFreeKick = 5.49f; PitchDimensions.radiusCircle = 5.49f;
                PitchDimensions.widthPenaltyArea = 24.192001f; PitchDimensions.heightPenaltyArea = 9.900001f;
                PitchDimensions.widthGoalArea = 10.992001f; PitchDimensions.heightGoalArea = 3.3000002f; PitchDimensions.lengthPenaltySpot = 6.6000004f;
                PitchDimensions.widthWallArea = 48.0f; PitchDimensions.heightWallArea = 72.0f; PitchDimensions.lengthWallArea = 0.90000004f;
                PitchDimensions.widthGoal = 7.32f; PitchDimensions.heightGoal = 2.44f; PitchDimensions.lengthGoal = 2.44f;
                break;
            case 3: // 大フィールド
                PitchDimensions.width = 63.0f; PitchDimensions.height = 93.6f; PitchDimensions.lengthFreeKick = 8.235f; PitchDimensions.radiusCircle = 8.235f;
                PitchDimensions.widthPenaltyArea = 36.288f; PitchDimensions.heightPenaltyArea = 14.849999f;
                PitchDimensions.widthGoalArea = 16.487999f; PitchDimensions.heightGoalArea = 4.95f; PitchDimensions.lengthPenaltySpot = 9.9f;
                PitchDimensions.widthWallArea = 72.0f; PitchDimensions.heightWallArea = 108.0f; PitchDimensions.lengthWallArea = 1.3499999f;
                PitchDimensions.widthGoal = 7.32f; PitchDimensions.heightGoal = 2.44f; PitchDimensions.lengthGoal = 2.44f;
                break;
            case 4: // 特大フィールド(FIFA使用 105*68) 16×16.84
                PitchDimensions.width = 70.0f; PitchDimensions.height = 104.0f; PitchDimensions.lengthFreeKick = 9.15f; PitchDimensions.radiusCircle = 9.15f;
                PitchDimensions.widthPenaltyArea = 40.32f; PitchDimensions.heightPenaltyArea = 16.5f;
                PitchDimensions.widthGoalArea = 18.32f; PitchDimensions.heightGoalArea = 5.5f; PitchDimensions.lengthPenaltySpot = 11f;
                PitchDimensions.widthWallArea = 80.0f; PitchDimensions.heightWallArea = 120.0f; PitchDimensions.lengthWallArea = 1.5f;
                PitchDimensions.widthGoal = 7.32f; PitchDimensions.heightGoal = 2.44f; PitchDimensions.lengthGoal = 2.44f;
                break;
        }

        // The warm-up world is only chosen when nTime is 1, e.g. a score of 250 gives world 2; for
        // other values the field keeps its earlier value.
        if (g_play.nTime == 1)
        {
            m_nWorldWarmup = GameState.nRondoScore / 120;
        }

        // GetRondoStageField fills the width and height by reference, and the lines and cones
        // below are placed from them.
        GetRondoStageField(ref m_widthWarmup, ref m_heightWarmup);

        // The four boundary lines sit 0.05 above the ground at plus and minus half the height
        // along Z and half the width along X, and are scaled to the full side length with 0.13
        // thickness. For example, width 10 and height 20 puts lines at z of -10 and 10, each 10
        // long.
        m_line_ = new GameObject[4];
        m_line_[0] = (GameObject)Instantiate(Resources.Load("line"), new Vector3(0, 0.05f, m_heightWarmup / -2), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_line_[1] = (GameObject)Instantiate(Resources.Load("line"), new Vector3(0, 0.05f, m_heightWarmup / 2), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_line_[2] = (GameObject)Instantiate(Resources.Load("line"), new Vector3(m_widthWarmup / -2, 0.05f, 0), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_line_[3] = (GameObject)Instantiate(Resources.Load("line"), new Vector3(m_widthWarmup / 2, 0.05f, 0), Quaternion.AngleAxis(-90, new Vector3(1, 0, 0)));
        m_line_[0].transform.localScale = new Vector3(m_widthWarmup, 0.13f, 1.0f);
        m_line_[1].transform.localScale = new Vector3(m_widthWarmup, 0.13f, 1.0f);
        m_line_[2].transform.localScale = new Vector3(0.13f, m_heightWarmup, 1.0f);
        m_line_[3].transform.localScale = new Vector3(0.13f, m_heightWarmup, 1.0f);
        // The lines are built hidden; they appear only when something later enables their
        // renderers.
        m_line_[0].renderer.enabled = false;
        m_line_[1].renderer.enabled = false;
        m_line_[2].renderer.enabled = false;
        m_line_[3].renderer.enabled = false;

        m_cone_ = new GameObject[4];
        m_cone_[0] = GameObject.Find("meshCone_0");
        m_cone_[1] = GameObject.Find("meshCone_1");
        m_cone_[2] = GameObject.Find("meshCone_2");
        m_cone_[3] = GameObject.Find("meshCone_3");

        // The cones mark the four corners of the same rectangle, e.g. (±5, 0, ±10) for width 10
        // and height 20, and they also start hidden.
        m_cone_[0].transform.position = new Vector3(m_widthWarmup / -2, 0, m_heightWarmup / -2);
        m_cone_[1].transform.position = new Vector3(m_widthWarmup / 2, 0, m_heightWarmup / -2);
        m_cone_[2].transform.position = new Vector3(m_widthWarmup / -2, 0, m_heightWarmup / 2);
        m_cone_[3].transform.position = new Vector3(m_widthWarmup / 2, 0, m_heightWarmup / 2);
        m_cone_[0].renderer.enabled = false;
        m_cone_[1].renderer.enabled = false;
        m_cone_[2].renderer.enabled = false;
        m_cone_[3].renderer.enabled = false;

        // ここで 言語用xmlドキュメントを得る //
        TextAsset textXml = (TextAsset)Resources.Load("values" + GameState.slocalId + "/strings");
        XmlDocument xmlDoc = new XmlDocument();
        // With a null resolver, the XML loader does not fetch any external resources referenced by
        // the document.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textXml.text);

        // シーンノードを見つける
        XmlNodeList sceneNodes = xmlDoc.GetElementsByTagName("scene");
        foreach (XmlNode node in sceneNodes)
        {
            // シーンIDがscenePlayのシーンかどうかを確認する
            if (node.Attributes.GetNamedItem("id").Value != "scenePlay")
            {
                continue;
            }

            // ノードを探査してリアルタイムでオブジェクトの文字列を変更する
            XmlNode tmpNode = node.FirstChild;
            // Each child of the matching scene node names a scene object in its "name" attribute,
            // and its first child's value becomes that object's Text. A child without that
            // attribute, or one whose named object is missing or has no Text, throws and stops the
            // rest of Awake.
            for (int i = 0; ; ++i)
            {
                // 100回で処理を抜ける(無限ループ防止)
                if (i >= 100) { break; }
                
                // テキストオブジェクトの名前
                string nameTemp = tmpNode.Attributes.GetNamedItem("name").Value;

                // 言語設定ファイルの値を入れる
                GameObject.Find(nameTemp).GetComponent<Text>().text = tmpNode.FirstChild.Value;
                
                // 次のノードへ
                XmlNode nextNode = tmpNode.NextSibling;
                if (nextNode == null) { break; }
                tmpNode = nextNode;
            }
        }
        // SetLocalize is called after the XML pass, for two mission texts on the warm-up canvas.
        SingletonMonoBehaviour<GameManager>.Instance.SetLocalize("cvsWarmup_1/txtMission_");
        SingletonMonoBehaviour<GameManager>.Instance.SetLocalize("cvsWarmup_1/txtMission2_");

		m_uiPoint = GameObject.Find("cvsPoint/txtPoint");
        m_uiPointStart = GameObject.Find("cvsPoint/txtPointStart_");
        m_uiPointStart2 = GameObject.Find("cvsPoint/txtPointStart2_");
        m_uiPointStart3 = GameObject.Find("cvsPoint/txtPointStart3_");
        m_uiPointStart4 = GameObject.Find("cvsPoint/txtPointStart4_");
        m_uiPointTry = GameObject.Find("cvsPoint/txtPointTry");
        m_uiPointClear = GameObject.Find("cvsPoint/txtPointClear_");
        m_uiPointClear2 = GameObject.Find("cvsPoint/txtPointClear2_");
        m_uiPointClear3 = GameObject.Find("cvsPoint/txtPointClear3_");
        m_uiPointClear4 = GameObject.Find("cvsPoint/txtPointClear4_");
        m_uiPointMiss = GameObject.Find("cvsPoint/txtPointMiss_");
        m_uiPointThrough = GameObject.Find("cvsPoint/txtPointThrough_");
        m_uiWarmupMsg = GameObject.Find("cvsWarmup/txtMsg_");

        // The particle objects are looked up last; the earlier placeholder objects assigned to
        // these fields are replaced here.
        m_particleBallAir = GameObject.Find("meshBall/airBall");
        m_particleBallAirSd = GameObject.Find("meshBallSd/airBall");        
        m_particleCollide = GameObject.Find("airBall2");
        m_particleBallFire = GameObject.Find("airBall4");
        m_particleSlide = GameObject.Find("airSlide");
	}

	/// <summary>
	/// Maps two points from the 0–1 range onto the ground plane, e.g. width 40, height 60 and point
	/// (0.25, 0.75) give x = -40 × (-0.25) = 10 and z = 60 × 0.25 = 15, mirroring X. The image is
	/// turned to face from one point to the other and centred between them at height 0.05. The
	/// angle is multiplied onto the current rotation rather than replacing it, so repeated calls
	/// add up unless the caller resets the rotation first.
	/// </summary>
	private void DrawArrow(float width, float height, Vector2 pos1, Vector2 pos2, ref GameObject ui)
	{
		Vector2 pos3 = new Vector2(-width * (pos1.x - 0.5f), height * (pos1.y - 0.5f));
		Vector2 pos4 = new Vector2(-width * (pos2.x - 0.5f), height * (pos2.y - 0.5f));

		float angle = (GetAngle(pos4, pos3) + Mathf.PI / 2) * 180.0f / Mathf.PI;

        ui.GetComponent<Image>().enabled = true;
        ui.transform.rotation *= Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
        ui.transform.position = new Vector3((pos3.x + pos4.x) / 2, 0.05f, (pos3.y + pos4.y) / 2);
    }

    /// <summary>
    /// Works like the other overload, and also stretches ui's Y scale to half the distance between
    /// the points. uiH gets the reciprocal Y scale, which cancels the stretch if uiH sits under ui.
    /// When the two points are equal, the length is 0, so ui's Y scale becomes 0 and uiH's becomes
    /// infinite.
    /// </summary>
    private void DrawArrow(float width, float height, Vector2 pos1, Vector2 pos2, ref GameObject ui, ref GameObject uiH)
    {
        Vector2 pos3 = new Vector2(-width * (pos1.x - 0.5f), height * (pos1.y - 0.5f));
        Vector2 pos4 = new Vector2(-width * (pos2.x - 0.5f), height * (pos2.y - 0.5f));

        float length = GetLength(pos3, pos4);
        float angle = (GetAngle(pos4, pos3) + Mathf.PI / 2) * 180.0f / Mathf.PI;

        ui.GetComponent<Image>().enabled = true;
        ui.transform.localScale = new Vector3(1.25f, length / 2.0f, 1);
        ui.transform.rotation *= Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
        ui.transform.position = new Vector3((pos3.x + pos4.x) / 2, 0.05f, (pos3.y + pos4.y) / 2);

        uiH.GetComponent<Image>().enabled = true;
        uiH.transform.localScale = new Vector3(1.0f, 1.0f / ui.transform.localScale.y, 1);
    }
}
