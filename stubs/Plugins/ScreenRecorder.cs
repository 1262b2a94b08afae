// Stand-in for the screen recorder plugin that records the panorama view into a video file: it writes one line per recorded frame with the camera's turn.
using System.IO;

public static class ScreenRecorder
{
    static StreamWriter writer;
    static int frames;

    public static void StartRecording(string path)
    {
        writer = new StreamWriter(path);
        frames = 0;
    }

    public static void RecordFrame(float yaw)
    {
        writer.WriteLine("frame " + frames++ + " yaw " + yaw);
    }

    public static void StopRecording()
    {
        writer.Dispose();
    }
}
