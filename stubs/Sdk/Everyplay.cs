// Stand-in for the Everyplay replay-recording SDK: recording is supported, starting and stopping
// keep the state, and the last recording plays; each is printed.
public static class Everyplay
{
    static bool s_recording;
    static bool s_recorded;

    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return s_recording; }

    public static void StartRecording()
    {
        s_recording = true;
        UnityEngine.EngineLoop.Show("recording starts");
    }

    public static void StopRecording()
    {
        if (!s_recording) return;
        s_recording = false;
        s_recorded = true;
        UnityEngine.EngineLoop.Show("recording stops");
    }

    public static void SetMetadata(string key, object value)
    {
        UnityEngine.EngineLoop.Show("recording " + key + ": " + value);
    }

    public static void PlayLastRecording()
    {
        UnityEngine.EngineLoop.Show(s_recorded ? "recording replays" : "recording: nothing to replay");
    }

    internal static void Reset()
    {
        s_recording = false;
        s_recorded = false;
    }
}
