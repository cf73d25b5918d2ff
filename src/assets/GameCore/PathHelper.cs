using System;

public static class PathHelper
{
    public static string GetUIPath(string name)
    {
        return ReplaceAllSlashAsBackslash("Game/Graphics/UI/" + name);
    }

    public static string GetOtherPath(string name)
    {
        return ReplaceAllSlashAsBackslash("Game/Graphics/Other/" + name);
    }

    public static string GetButtonPath(string name)
    {
        return ReplaceAllSlashAsBackslash("Game/Graphics/Button/" + name);
    }

    public static string ReplaceAllSlashAsBackslash(string path)
    {
        path = path.Replace('\\', '/');
        while (path.Contains("//"))
            path = path.Replace("//", "/");
        return path;
    }
}
