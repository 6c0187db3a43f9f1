/// <summary>
/// Lists full-screen modes and quality levels, each enum ending with Size, whose value equals the
/// number of members before it.
/// </summary>
public enum CustomFullScreenMode { ExclusiveFullScreen, FullScreenWindow, Windowed, Size }

public enum CustomQualityLevel { Low, Medium, High, Ultra, Size }
