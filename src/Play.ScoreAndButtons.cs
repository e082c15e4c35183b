/*
 * Runs the result and button side of a round. It switches the score, warmup, arrow and result
 * canvases for a display type, handles the result-screen buttons, and shows stage-clear and
 * rate-us dialogs built from localized XML strings. The score g_.nRondoScore encodes progress:
 * each 10 points is a round, 3 rounds make a substage (30) and 4 substages make a stage (120). For
 * example, 185 is stage 1, substage 2, round 0. Every OnButton handler returns at once while a
 * fade is running, and the popups chain through GetMsgNo and SetMsg until none is pending, ending
 * in OnButtonBack.
 */
using UnityEngine;
using g_ = GameState;
using System.Collections;
using System.Xml;


public partial class Play : MonoBehaviour
{
    /// <summary>
    /// Lays a stretched arrow between two normalized points and shows its shaft, head and circle
    /// images; DrawArrowH below does the same but hides the shaft.
    /// </summary>
    void DrawArrow(float width, float height, Vector2 pos1, Vector2 pos2, ref GameObject ui, ref GameObject uiH, ref GameObject uiC)
    {
		// Maps 0..1 coordinates to a centred range with x mirrored, e.g. width 100 and x 0.2 give
		// 30; the 2D y later becomes world z.
		Vector2 pos1b = new Vector2(-width * (pos1.x - 0.5f), height * (pos1.y - 0.5f));
		Vector2 pos2b = new Vector2(-width * (pos2.x - 0.5f), height * (pos2.y - 0.5f));
	
		float length = GetLength(pos1b, pos2b);
		// A quarter turn is added to the angle from GetAngle, then it is converted to degrees for
		// AngleAxis.
		float sita = GetAngle(pos2b, pos1b) + Mathf.PI / 2.0f;
		sita = sita * 180.0f / Mathf.PI;

		ui.GetComponent<UnityEngine.UI.Image>().enabled = true;
		// The y scale is half the distance, so the shaft image spans both points if its unit
		// height is 2.
		ui.transform.localScale = new Vector3(1.25f, length / 2.0f, 1.00f);
		// The angle is composed onto whatever rotation ui already has, so the result depends on
		// its rotation before the call.
		ui.transform.rotation *= Quaternion.AngleAxis(sita, new Vector3(0.0f, 0.0f, 1.0f));
		ui.transform.position = new Vector3((pos1b.x + pos2b.x) / 2.0f, 0.05f, (pos1b.y + pos2b.y) / 2.0f);
		
		uiH.GetComponent<UnityEngine.UI.Image>().enabled = true;
		// Dividing by the shaft's y scale cancels its stretch for a head that inherits it: length
		// 8 gives shaft y 4 and head y 0.25, which net to 1.
		uiH.transform.localScale = new Vector3(1.00f, 1.00f / ui.transform.localScale.y, 1.0f);		
		
		uiC.GetComponent<UnityEngine.UI.Image>().enabled = true;
		uiC.transform.localScale = new Vector3(1.75f, 1.75f / ui.transform.localScale.y, 1.75f);		
    }

    /// <summary>
    /// Same placement as DrawArrow, but only the head image is shown and there is no circle.
    /// </summary>
    void DrawArrowH(float width, float height, Vector2 pos1, Vector2 pos2, ref GameObject ui, ref GameObject uiH)
    {
		Vector2 pos1b = new Vector2(-width * (pos1.x - 0.5f), height * (pos1.y - 0.5f));
		Vector2 pos2b = new Vector2(-width * (pos2.x - 0.5f), height * (pos2.y - 0.5f));
	
		float length = GetLength(pos1b, pos2b);
		float sita = GetAngle(pos2b, pos1b) + Mathf.PI / 2.0f;
		sita = sita * 180.0f / Mathf.PI;

		// The shaft is still scaled, rotated and moved while hidden, so the head ends up where a
		// full arrow's head would be.
		ui.GetComponent<UnityEngine.UI.Image>().enabled = false;
		ui.transform.localScale = new Vector3(1.25f, length / 2.0f, 1.00f);
		ui.transform.rotation *= Quaternion.AngleAxis(sita, new Vector3(0.0f, 0.0f, 1.0f));
		ui.transform.position = new Vector3((pos1b.x + pos2b.x) / 2.0f, 0.05f, (pos1b.y + pos2b.y) / 2.0f);
		
		uiH.GetComponent<UnityEngine.UI.Image>().enabled = true;
		uiH.transform.localScale = new Vector3(1.00f, 1.00f / ui.transform.localScale.y, 1.0f);		
    }

	void DrawScore(int nType)
    {
		DrawRondoScore(nType);
    }

	/// <summary>
	/// Display types used here: 0 and 1 are play, which hides the cursor under operation 2; 2 and 3
	/// show it; 4 is the result screen; 5 is the warmup-select screen, which also hides the lines
	/// and cones.
	/// </summary>
	void DrawRondoScore(int nType)
    {
        // While paused, types 0 to 2 are ignored and types 3 to 5 still redraw.
        if (g_.nPause != 0)
            if (nType < 3)
                return;
        // m_nPopup counts consecutive changes into type 4 or 5: going 0 to 4 gives 1, then 4 to 5
        // gives 2, and any lower type resets it to 0; OnButtonResume reads it.
        if (m_nDispScore != nType)
        {
            if (nType >= 4)
                m_nPopup += 1;
            else
                m_nPopup = 0;
        }
        GameObject.Find("cvsScore_4").GetComponent<Canvas>().enabled = (nType == 4);
        GameObject.Find("cvsScore_4_1").GetComponent<Canvas>().enabled = (nType == 4);
        GameObject.Find("cvsScore_4_2").GetComponent<Canvas>().enabled = (nType == 4);
        // The result screen shows Play at the start of a substage (round 0) and Continue in the
        // middle of one.
        GameObject.Find("cvsScore_4_1/btnPlay/imgPlay").GetComponent<UnityEngine.UI.Image>().enabled = (nType == 4 && (g_.nRondoScore / 10) % 3 == 0);
        GameObject.Find("cvsScore_4_1/btnPlay/imgContinue").GetComponent<UnityEngine.UI.Image>().enabled = (nType == 4 && (g_.nRondoScore / 10) % 3 != 0);

        GameObject.Find("cvsPoint").GetComponent<Canvas>().enabled = (nType != 4 && nType != 5);
        GameObject.Find("cvsWarmup").GetComponent<Canvas>().enabled = (nType != 4 && nType != 5);
        GameObject.Find("cvsWarmup_1").GetComponent<Canvas>().enabled = (nType == 5);
        m_line_[0].renderer.enabled = (nType != 5);
        m_line_[1].renderer.enabled = (nType != 5);
        m_line_[2].renderer.enabled = (nType != 5);
        m_line_[3].renderer.enabled = (nType != 5);
        m_cone_[0].renderer.enabled = (nType != 5);
        m_cone_[1].renderer.enabled = (nType != 5);
        m_cone_[2].renderer.enabled = (nType != 5);
        m_cone_[3].renderer.enabled = (nType != 5);

        // The arrow canvas is only updated while g_play.nTime is 1. It is shown for the early
        // tutorial positions in stages 0 and 1, and never on the warmup screen.
        if (g_play.nTime == 1)
        {
            int nStage = g_.nRondoScore / 120;
            int nSubStage = (g_.nRondoScore / 30) % 4;
            int nRound = (g_.nRondoScore / 10) % 3;
            Canvas canvasArrow = GameObject.Find("cvsArrow").GetComponent<Canvas>();
            bool bShowArrow;
            if (nType != 5)
                bShowArrow = (nStage == 0 && nSubStage == 0) || (nStage == 0 && nSubStage == 2) || (nStage == 1 && nSubStage == 0) || nStage == 0 && nSubStage == 1 && nRound == 0 || nStage == 1 && nSubStage == 1 && nRound == 0 || nStage == 1 && nSubStage == 1 && nRound == 1 || nStage == 1 && nSubStage == 2 && nRound == 0;
            else
                bShowArrow = false;
            canvasArrow.enabled = bShowArrow;
        }
        // Stored after the popup count above has compared against the previous type.
        m_nDispScore = nType;
        if (g_.nOperation == 2)
        {
            switch (nType)
            {
                case 0:
                case 1:
                    Screen.showCursor = false;
                    Screen.lockCursor = true;
                    break;
                case 2:
                case 3:
                case 4:
                    Screen.showCursor = true;
                    Screen.lockCursor = false;
                    break;
            }
        }
        // Clear stars follow the round: round 1 shows one and round 2 shows two. Round 0 shows
        // three only when nTime is 3 or 7, and is empty otherwise.
        GameObject.Find("cvsWarmup/txtScore").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRondoScore;
        switch ((g_.nRondoScore / 10) % 3)
        {
            case 0:
                if (g_play.nTime == 3 || g_play.nTime == 7)
                {
                    GameObject.Find("cvsWarmup/txtClear").GetComponent<UnityEngine.UI.Text>().text = "★★★";
                    break;
                }
                GameObject.Find("cvsWarmup/txtClear").GetComponent<UnityEngine.UI.Text>().text = "";
                break;
            case 1:
                GameObject.Find("cvsWarmup/txtClear").GetComponent<UnityEngine.UI.Text>().text = "★";
                break;
            case 2:
                GameObject.Find("cvsWarmup/txtClear").GetComponent<UnityEngine.UI.Text>().text = "★★";
                break;
        }
        DrawWarmupSel();
        if (nType != 4)
            return;
        // Overrides the earlier enabling of both result sub-canvases so that exactly one shows,
        // picked by whether the game is paused.
        GameObject.Find("cvsScore_4_1").GetComponent<Canvas>().enabled = (g_.nPause == 0);
        GameObject.Find("cvsScore_4_2").GetComponent<Canvas>().enabled = (g_.nPause > 0);
        GameObject.Find("cvsScore_4/txtResult").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRondoScore;
        // The three stored daily scores fill the result panel in index order.
        GameObject.Find("cvsScore_4/Image/txtResult1").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nTodayRondoScore_[0];
        GameObject.Find("cvsScore_4/Image/txtResult2").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nTodayRondoScore_[1];
        GameObject.Find("cvsScore_4/Image/txtResult3").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nTodayRondoScore_[2];
    }

	/// <summary>
	/// Positions a GUI texture around the screen centre: x is scaled by fRatio and fScale2, y by
	/// fScale2 only, e.g. x 0.75, fRatio 0.5, fScale2 1 give 0.625. The pixel inset is centred on
	/// that point.
	/// </summary>
	void MoveGui(ref GameObject go, float x, float y, float width, float height)
	{
		go.transform.position = new Vector3(0.5f + (x - 0.5f) * g_.fRatio * g_.fScale2, 0.5f + (y - 0.5f) * g_.fScale2, 0.0f);
		go.gameObject.guiTexture.pixelInset = new Rect(-width * g_.fScale * g_.fScale2 / 2.0f, -height * g_.fScale * g_.fScale2 / 2.0f, width * g_.fScale * g_.fScale2, height * g_.fScale * g_.fScale2);	}

    void OnButtonMenu()
    {
        // m_bClicking_0 is set even when a close is already under way, but m_bClosing stops the
        // config write and level load from running twice.
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        m_bClicking_0 = true;
        if (m_bClosing) return;

        GameManager.Instance.WriteConfig();
        AudioManager.Instance.StopBGM(1000);
        g_.bRecorded = false;
        FadeManager.Instance.LoadLevel("sceneRondo", 0.25F, 1);
        m_bClosing = true;
    }

    /// <summary>
    /// Returns 0 unless the stage (score/120) has risen since nStartRondoScore. Otherwise it
    /// returns the first pending reward: 1 for run-to-space at 120, 2 for power kick at 240, 3 for
    /// the rating prompt at 360. For example, with start 110, score 250 and run-to-space already
    /// owned, it returns 2.
    /// </summary>
    int GetMsgNo()
    {
        int n = 0;
        if (g_.nStartRondoScore / 120 < g_.nRondoScore / 120)
        {
            if (g_.nItemRunToSpace == 0 && g_.nRondoScore >= 120)
                n = 1;
            else if (g_.nItemPowerKick == 0 && g_.nRondoScore >= 240)
                n = 2;
            else if (g_.nReview == 0 && g_.nRondoScore >= 360)
                n = 3;
        }
        return n;
    }

    /// <summary>
    /// Grants the reward for the number from GetMsgNo, saves both configs and opens the matching
    /// dialog; 3 opens the rating prompt instead.
    /// </summary>
    void SetMsg(int n)
    {
        switch (n)
        {
            case 1:
                g_.nItemRunToSpace = 1;
                g_.nRunToSpace = 1;
                GameManager.Instance.WriteWarmupConfig();
                GameManager.Instance.WriteConfig();
                StageClearMsg(0, "cvsMode1/btnRunToSpace/Text_");
                break;
            case 2:
                g_.nItemPowerKick = 1;
                g_.nPowerKick = 1;
                GameManager.Instance.WriteWarmupConfig();
                GameManager.Instance.WriteConfig();
                StageClearMsg(1, "cvsMode2/btnPowerKick/Text_");
                break;
            case 3:
                RateUsMsg();
                break;
        }
        // The start score is moved up only once nothing else is pending, or after the rating
        // prompt. If granting run-to-space leaves power kick due at 240, the start score stays so
        // OnMessageClose can show the next dialog.
        if (n > 0 && GetMsgNo() == 0 || n == 3)        
            g_.nStartRondoScore = g_.nRondoScore;
    }

    /// <summary>
    /// Started from OnButtonAbort with bMenu true; m_bAborted tells OnRatePopUpClose to leave via
    /// OnButtonBack afterwards.
    /// </summary>
    IEnumerator coSetPopUpMsg(bool bMenu)
    {
        // Waits one frame before looking at scores.
        yield return null;
        m_bAborted = bMenu;
        int n = 0;
        if (g_.nStartRondoScore / 120 < g_.nRondoScore / 120)
        {
            n = GetMsgNo();
            if (n > 0)
            {
                // Outside the menu path, isFading is held true for three seconds, which makes
                // every OnButton handler ignore input until the dialog appears.
                if (!bMenu)
                {
                    FadeManager.Instance.isFading = true;
                    yield return new WaitForSeconds(3.0f);
                    FadeManager.Instance.isFading = false;
                }
                SetMsg(n);
            }
            else if (bMenu)
                OnButtonMenu();
        }
        else if (bMenu)
            OnButtonMenu();
    }

    /// <summary>
    /// Builds the stage-clear dialog from the strings resource selected by g_.slocalId. The
    /// reward's display name comes from the sceneRondo scene entry whose name equals sText, and the
    /// frame text comes from the StageClearMsg msg entry.
    /// </summary>
    void StageClearMsg(int nStage, string sText)
    {
        string title = "";
        string msg0 = "";
        string msg1 = "";
        string msg2 = "";
        string msg3 = "";
        string msg4 = "";
        Debug.Log("sLanguage = [" + g_.sysLanguage.ToString() + "]");
        TextAsset textAsset = (TextAsset)Resources.Load("values" + g_.slocalId + "/strings");
        XmlDocument document = new XmlDocument();
        // With no resolver, no external DTDs or entities are fetched while the string file is
        // parsed.
        document.XmlResolver = null;
        document.LoadXml(textAsset.text);
        foreach (XmlNode sceneNode in document.GetElementsByTagName("scene"))
        {
            Debug.Log("id : " + sceneNode.Attributes.GetNamedItem("id").Value);
            XmlNode node = sceneNode.FirstChild;
            int i = 0;
            do
            {
                // Scenes with other ids are still walked sibling by sibling, because continue
                // jumps to the while test; the counter caps the matching scene at 100 nodes.
                if (sceneNode.Attributes.GetNamedItem("id").Value != "sceneRondo")
                    continue;
                i += 1;
                if (i > 100)
                    break;
                if (node.Attributes.GetNamedItem("name").Value == sText)
                {
                    msg0 = node.FirstChild.Value;
                    break;
                }
            }
            while ((node = node.NextSibling) != null);
        }
        // Same walk as above for msg elements, collecting the title parts, body texts and close
        // label by their name attribute.
        foreach (XmlNode msgNode in document.GetElementsByTagName("msg"))
        {
            Debug.Log("id : " + msgNode.Attributes.GetNamedItem("id").Value);
            XmlNode node = msgNode.FirstChild;
            int i = 0;
            do
            {
                if (msgNode.Attributes.GetNamedItem("id").Value != "StageClearMsg")
                    continue;
                i += 1;
                if (i > 100)
                    break;
                switch (node.Attributes.GetNamedItem("name").Value)
                {
                    case "title":
                        title = node.FirstChild.Value;
                        break;
                    case "title2":
                        msg1 = node.FirstChild.Value;
                        break;
                    case "msg":
                        msg2 = node.FirstChild.Value;
                        break;
                    case "msg2":
                        msg3 = node.FirstChild.Value;
                        break;
                    case "close":
                        msg4 = node.FirstChild.Value;
                        break;
                }
            }
            while ((node = node.NextSibling) != null);
        }
        // The stage number is shown 1-based, so nStage 0 builds "title 1 title2" from the two
        // title strings.
        title = title + " " + (nStage + 1) + " " + msg1;
        if (g_.sysLanguage == SystemLanguage.Japanese)
        {
            // For Japanese, single spaces are removed and double spaces become one space, using @
            // as a placeholder: "ab  c d" becomes "ab cd". Any @ already in the text also turns
            // into a space.
            msg0 = msg0.Replace("  ", "@");
            msg0 = msg0.Replace(" ", string.Empty);
            msg0 = msg0.Replace("@", " ");
        }
        msg0 = msg0.Replace("\n", " ");
        string message = msg2 + " [" + msg0 + "] " + msg3;
        MobileNativeMessage messageDialog = new MobileNativeMessage(title, message, msg4);
        // Closing the dialog continues the popup chain through OnMessageClose.
        messageDialog.OnComplete += () => OnMessageClose();
    }

    /// <summary>
    /// Shows the next pending reward if one remains; otherwise it saves the score and returns to
    /// the menu through OnButtonBack.
    /// </summary>
    void OnMessageClose()
    {
        int n = GetMsgNo();
        if (n > 0)
            SetMsg(n);
        else
            OnButtonBack();
    }

    /// <summary>
    /// Rated and declined both set nReview, so GetMsgNo never offers the prompt again; remind
    /// leaves it pending for a later stage rise.
    /// </summary>
    void OnRatePopUpClose(MNDialogResult result)
    {

        switch (result)
        {
            case MNDialogResult.RATED:
                g_.nReview = 1;
                break;
            case MNDialogResult.REMIND:
                break;
            case MNDialogResult.DECLINED:
                g_.nReview = 1;
                break;
        }
        // Only a flow started from the abort button continues to the menu here.
        if (m_bAborted)
            OnButtonBack();
    }

    /// <summary>
    /// Reads the RateUs strings the same way StageClearMsg reads its entries, then opens the native
    /// rating dialog, whose result goes to OnRatePopUpClose.
    /// </summary>
    void RateUsMsg()
    {
        string title = "";
        string msg = "";
        string yes = "";
        string later = "";
        string close = "";
        Debug.Log("sLanguage = [" + g_.sysLanguage.ToString() + "]");
        TextAsset textAsset = (TextAsset)Resources.Load("values" + g_.slocalId + "/strings");
        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(textAsset.text);
        foreach (XmlNode msgNode in document.GetElementsByTagName("msg"))
        {
            Debug.Log("id : " + msgNode.Attributes.GetNamedItem("id").Value);
            XmlNode node = msgNode.FirstChild;
            int i = 0;
            do
            {
                if (msgNode.Attributes.GetNamedItem("id").Value != "RateUs")
                    continue;
                i += 1;
                if (i > 100)
                    break;
                Debug.Log(node.Name + " : " + node.Attributes.GetNamedItem("name").Value + " : " + node.FirstChild.Value);
                switch (node.Attributes.GetNamedItem("name").Value)
                {
                    case "title":
                        title = node.FirstChild.Value;
                        break;
                    case "msg":
                        msg = node.FirstChild.Value;
                        break;
                    case "yes":
                        yes = node.FirstChild.Value;
                        break;
                    case "later":
                        later = node.FirstChild.Value;
                        break;
                    case "close":
                        close = node.FirstChild.Value;
                        break;
                }
            }
            while ((node = node.NextSibling) != null);
        }
        MobileNativeRateUs mnRateUs = new MobileNativeRateUs(title, msg, yes, later, close);
        mnRateUs.SetAppleId("YOUR_APPLE_APP_ID");
        mnRateUs.SetAndroidAppUrl("https://play.google.com/store/apps/details?id=com.example.rondo");
        mnRateUs.OnComplete += OnRatePopUpClose;
        // The store identifiers and completion handler are set before Start.
        mnRateUs.Start();
    }

    void OnButtonResume()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        // After two consecutive changes into the result or warmup screens, resume opens the warmup
        // screen in pause state 1 instead of resuming play.
        if (m_nPopup == 2)
        {
            m_nPopup = 0;
            g_.nPause = 1;
            DrawScore(5);
        }
        else
            OnButtonPlay();
    }

    /// <summary>
    /// Ends the run: reports a new best to the leaderboard, records the daily and last scores,
    /// raises the stored best, then leaves for the menu scene.
    /// </summary>
    void OnButtonBack()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        if (g_.nTopRondoScore < g_.nRondoScore)
            Social.ReportScore(g_.nRondoScore, "YOUR_LEADERBOARD_ID", success => { });
        SetTodayRondoScore(g_.nRondoScore);
        // The write happens before nTopRondoScore and nLastRondoScore are updated in memory.
        GameManager.Instance.WriteRondoScore();
        g_.nTopRondoScore = Max(g_.nTopRondoScore, g_.nRondoScore);
        g_.nLastRondoScore = g_.nRondoScore;
        OnButtonMenu();
    }
    
    /// <summary>
    /// Saves exactly as OnButtonBack does, but leaves through the popup coroutine so a pending
    /// reward or rating dialog appears before the menu.
    /// </summary>
    void OnButtonAbort()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        if (g_.nTopRondoScore < g_.nRondoScore)
            Social.ReportScore(g_.nRondoScore, "YOUR_LEADERBOARD_ID", success => { });
        SetTodayRondoScore(g_.nRondoScore);
        GameManager.Instance.WriteRondoScore();
        g_.nTopRondoScore = Max(g_.nTopRondoScore, g_.nRondoScore);
        g_.nLastRondoScore = g_.nRondoScore;
        StartCoroutine("coSetPopUpMsg", true);
    }

	void OnButtonPlay()
	{
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        // In nTime 9, play restarts from the last score. At round 0 it rewinds to the substage
        // start and sets nTime 1; otherwise it rewinds to the round start and sets nTime 7. For
        // example, last score 167 gives 150 or 160.
        if (g_play.nTime == 9)
        {
            if ((g_.nRondoScore / 10) % 3 == 0)
            {
                g_.nRondoScore = (g_.nLastRondoScore / 30) * 30;
                g_play.nTime = 1;
            }
            else
            {
                g_.nRondoScore = (g_.nLastRondoScore / 10) * 10;
                g_play.nTime = 7;
            }
            // Music track number cycles 1 to 6 with the round index (score/10), and the scene
            // index is the stadium plus one.
            AudioManager.Instance.PlayBGM("BoxyKu Future City Loop " + ((g_.nRondoScore / 10) % 6 + 1), 1000, 1f);
            FadeManager.Instance.LoadLevel("scenePlay" + (g_.nStadium + 1), 0.5F, -1);
        }
        else if (g_play.nTime != 2 || g_.nPause == 0)
        {
            // Outside state 2, the current score becomes the baseline that GetMsgNo compares
            // stages against.
            if (g_play.nTime != 2)
                g_.nStartRondoScore = g_.nRondoScore;
            // Crossing into a new substage since the last run reloads the scene in nTime 7, except
            // in mode 0.
            if ((g_.nRondoScore / 30 != g_.nLastRondoScore / 30) && (m_nMode != 0))
            {
                g_play.nTime = 7;
                AudioManager.Instance.PlayBGM("BoxyKu Future City Loop " + ((g_.nRondoScore / 10) % 6 + 1), 1000, 1f);
                FadeManager.Instance.LoadLevel("scenePlay" + (g_.nStadium + 1), 0.5f, -1);
            }
            else
            {
                int nStage = g_.nRondoScore / 120;
                int nSubStage = (g_.nRondoScore / 30) % 4;
                int nRound = (g_.nRondoScore / 10) % 3;
                // The stage caption shows only at round 0, and finger demos run only for the early
                // tutorial positions. The run-to-space demo plays at exactly 180, and only when
                // that move is enabled.
                if (nRound == 0)
                    StartCoroutine("coShowStageText");
                if (nStage == 0 && nSubStage == 0)
                {
                    StartCoroutine("coMoveRondoFinger" + (nRound + 1));
                    StartCoroutine("coDrawFinger");
                }
                else if (nStage == 0 && nSubStage == 1 && nRound == 0)
                {
                    StartCoroutine("coMoveRondoFinger4");
                    StartCoroutine("coDrawFinger");
                }
                else if (nStage == 1 && nSubStage == 0)
                {
                    StartCoroutine("coMoveRondoFinger" + (nRound + 1) + "_");
                    StartCoroutine("coDrawFinger");
                }
                else if (nStage == 1 && nSubStage == 1 && nRound == 0)
                {
                    StartCoroutine("coMoveRondoFinger4_");
                    StartCoroutine("coDrawFinger");
                }
                else if (nStage == 1 && nSubStage == 1 && nRound == 1)
                {
                    StartCoroutine("coMoveRondoFinger4__");
                    StartCoroutine("coDrawFinger");
                }
                else if (g_.nRunToSpace == 1 && g_.nRondoScore == 180)
                {
                    StartCoroutine("coMoveRondoFinger5");
                    StartCoroutine("coDrawFinger");
                }
            }
        }
        m_bClicking_0 = true;
        // m_bQuick is set from the pause state before it is cleared, so it is true only when play
        // did not come from a pause.
        if (g_.nPause == 0)
            m_bQuick = true;
        g_.nPause = 0;
		// DrawScore(0) is called after the pause is cleared, because types below 3 are ignored
		// while paused.
		DrawScore(0);
        m_timeCameraEnd = 0;
        m_timeLookEnd = 0;
	}

    void OnButtonMusic()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        // nSound 2 means music on. Any other value switches it to 2, so the toggle only turns
        // music off from 2.
        if (g_.nSound == 2)
        {
            g_.nSound = 1;
            GameObject.Find("cvsScore_4/btnMusic/Text").GetComponent<UnityEngine.UI.Text>().color = new Color32(191, 191, 191, byte.MaxValue);
            GameObject.Find("cvsScore_4/btnMusic/txtMark").GetComponent<UnityEngine.UI.Text>().enabled = true;
            AudioManager.Instance.m_bBGMEnabled = false;
            AudioManager.Instance.StopBGM(1000);
        }
        else
        {
            g_.nSound = 2;
            GameObject.Find("cvsScore_4/btnMusic/Text").GetComponent<UnityEngine.UI.Text>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
            GameObject.Find("cvsScore_4/btnMusic/txtMark").GetComponent<UnityEngine.UI.Text>().enabled = false;
            AudioManager.Instance.m_bBGMEnabled = true;
            // Mode 29 keeps music silent even when it is switched back on.
            if (m_nMode != 29)
                AudioManager.Instance.PlayBGM("BoxyKu Future City Loop " + ((g_.nRondoScore / 10) % 6 + 1), 1000, 1f);
		}
	}

    void OnButtonTrace()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        m_nClicking = 0;
        // Turning trace on also hides both finger images.
        if (g_.nTrace == 1)
        {
            g_.nTrace = 0;
            GameObject.Find("cvsScore_4/btnTrace/imgTrace").GetComponent<UnityEngine.UI.Image>().enabled = false;
            GameObject.Find("cvsTrace").GetComponent<Canvas>().enabled = false;
        }
        else
        {
            g_.nTrace = 1;
            GameObject.Find("cvsScore_4/btnTrace/imgTrace").GetComponent<UnityEngine.UI.Image>().enabled = true;
            GameObject.Find("cvsTrace").GetComponent<Canvas>().enabled = true;
            m_uiTFinger.GetComponent<UnityEngine.UI.Image>().enabled = false;
            m_uiTFinger2.GetComponent<UnityEngine.UI.Image>().enabled = false;
        }
    }

    void OnButtonRec()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        m_nClicking = 0;
        // On devices without recording support, the button does nothing beyond resetting
        // m_nClicking.
        if (!Everyplay.IsRecordingSupported())
            return;
        if (g_.nRec == 2)
        {
            g_.nRec = 0;
            GameObject.Find("cvsScore_4/btnRec/txtMark").GetComponent<UnityEngine.UI.Text>().enabled = true;
        }
        else
        {
            g_.nRec = 2;
            GameObject.Find("cvsScore_4/btnRec/txtMark").GetComponent<UnityEngine.UI.Text>().enabled = false;
        }
        // Any toggle discards the previous recording, so the replay button and its score label are
        // hidden.
        g_.bRecorded = false;
        GameObject.Find("cvsRT/btnRecPlay").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
        GameObject.Find("cvsRT/btnRecPlay/Image").GetComponent<UnityEngine.UI.Image>().enabled = g_.bRecorded;
        GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().enabled = g_.bRecorded;
        GameObject.Find("cvsRT/btnRecPlay/txtScore").GetComponent<UnityEngine.UI.Text>().text = "" + g_.nRecordStartScore;
    }

    void OnButtonPrev()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        // The warmup world index stays between 0 and the highest stage reached: a best of 250
        // allows 0 to 2.
        if (m_nWorldWarmup <= 0)
            return;
        --m_nWorldWarmup;
        DrawWarmupSel();
    }

    void OnButtonNext()
    {
        if (SingletonMonoBehaviour<FadeManager>.Instance.isFading) return;
        if (m_nWorldWarmup >= g_.nTopRondoScore / 120)
            return;
        ++m_nWorldWarmup;
        DrawWarmupSel();
    }

	/// <summary>
	/// Mode 0 uses pause state 2 and other modes use 1. The result screen is drawn only if it isn't
	/// already up.
	/// </summary>
	void SetPause()
	{
        if (m_nMode == 0)
            g_.nPause = 2;
        else
            g_.nPause = 1;
        if (m_nDispScore != 4)
            DrawScore(4);
	}

    void Start()
    {
        // The first draw uses type 2, which shows the cursor under operation 2, before the timers
        // reset and the subsystems start in this fixed order.
        DrawScore(2);
        m_timePlay = 0;
        m_timeAdditional = 0;
        m_nDispTime = 0;
        Start_input();
        // AppLovin tells this object when its ad has closed (onAppLovinEventReceived).
        AppLovin.SetUnityAdListener(gameObject.name);
		Start_ai();
        Start_mode();
        Start_ball();
        Start_team();
        Start_player();
        Start_draw();
        Start_camera();
    }

    IEnumerator coShowBallFire()
    {
        // Waits one frame, then plays the effect at the stored position with its y and z swapped
        // into world axes.
        yield return null;
        var ps = m_particleBallFire.GetComponent<ParticleSystem>();

        ps.transform.position = new Vector3(m_posBallFire.x, m_posBallFire.z, m_posBallFire.y);
        ps.Play();
    }

    /// <summary>
    /// Shows the caption as 1-based stage and substage, e.g. score 185 shows "2-3", and hides it
    /// after three seconds.
    /// </summary>
    IEnumerator coShowStageText()
    {
        yield return null;
        int nStage = g_.nRondoScore / 120;
        int nSubStage = (g_.nRondoScore / 30) % 4;
        int nRound = (g_.nRondoScore / 10) % 3;
        m_uiWarmupMsg.GetComponent<UnityEngine.UI.Text>().enabled = true;
        GameObject.Find("cvsWarmup/txtStage").GetComponent<UnityEngine.UI.Text>().text = "" + (nStage + 1) + "-" + (nSubStage + 1);
        GameObject.Find("cvsWarmup/txtStage").GetComponent<UnityEngine.UI.Text>().enabled = true;
        yield return new WaitForSeconds(3.0f);
        m_uiWarmupMsg.GetComponent<UnityEngine.UI.Text>().enabled = false;
        GameObject.Find("cvsWarmup/txtStage").GetComponent<UnityEngine.UI.Text>().enabled = false;
    }

    IEnumerator coShowStartText(bool bQuick)
    {
        yield return null;
        int nStage = g_.nRondoScore / 120;
        int nSubStage = (g_.nRondoScore / 30) % 4;
        int nRound = (g_.nRondoScore / 10) % 3;

        // Waits three seconds before round 0 and one second before other rounds, or not at all
        // when bQuick is set.
        if (nRound == 0)
        {
            if (!bQuick)
                yield return new WaitForSeconds(3.0f);
        }
        else if (!bQuick)
            yield return new WaitForSeconds(1.0f);
       
      // A score 10 short of a multiple of 120 (110, 230, ...) is the last round of a stage and
      // gets its own start text instead of the per-round one.
      if ((g_.nRondoScore + 10) % 120 == 0)
            m_uiPointStart4.GetComponent<UnityEngine.UI.Text>().enabled = true;
        else
        {
            switch (g_.nRondoScore / 10 % 3)
            {
                case 0:
                    m_uiPointStart.GetComponent<UnityEngine.UI.Text>().enabled = true;
                    break;
                case 1:
                    m_uiPointStart2.GetComponent<UnityEngine.UI.Text>().enabled = true;
                    break;
                case 2:
                    m_uiPointStart3.GetComponent<UnityEngine.UI.Text>().enabled = true;
                    break;
            }
        }
    }
}
