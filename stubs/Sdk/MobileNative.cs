// Stand-in for the mobile native pop-up plugin (MobileNativeRateUs, MobileNativeMessage and
// MNDialogResult): a native dialog prints its texts and stays open until the host's input script
// answers it ("dialog RATED", "dialog REMIND", "dialog DECLINED", or "dialog close" for a message).
using System;
using UnityEngine;

public enum MNDialogResult
{
    RATED,
    REMIND,
    DECLINED,
}

public class MobileNativeRateUs
{
    readonly string m_title, m_message, m_yes, m_later, m_no;

    public event Action<MNDialogResult> OnComplete;

    public MobileNativeRateUs(string title, string message, string yes, string later, string no)
    {
        m_title = title;
        m_message = message;
        m_yes = yes;
        m_later = later;
        m_no = no;
    }

    public void SetAppleId(string appleId) { }
    public void SetAndroidAppUrl(string url) { }

    public void Start()
    {
        EngineLoop.Show("dialog \"" + m_title + "\": \"" + m_message + "\" [" + m_yes + "] [" + m_later + "] [" + m_no + "]");
        EngineLoop.s_dialogs.Add(answer =>
        {
            MNDialogResult result = (MNDialogResult)Enum.Parse(typeof(MNDialogResult), answer);
            EngineLoop.Show("dialog \"" + m_title + "\" answered " + result);
            if (OnComplete != null) OnComplete(result);
        });
    }
}

public class MobileNativeMessage
{
    public event Action OnComplete;

    // The plugin shows the message as it is made.
    public MobileNativeMessage(string title, string message, string ok)
    {
        EngineLoop.Show("dialog \"" + title + "\": \"" + message + "\" [" + ok + "]");
        EngineLoop.s_dialogs.Add(answer =>
        {
            EngineLoop.Show("dialog \"" + title + "\" closed");
            if (OnComplete != null) OnComplete();
        });
    }
}
