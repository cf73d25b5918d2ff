using System;

public static class PathHelper
{
    public static string GetUIPath(string name)
    {
        return ReplaceAllBackslashWithSlash("Game/Graphics/UI/" + name);
    }

    public static string GetOtherPath(string name)
    {
        return ReplaceAllBackslashWithSlash("Game/Graphics/Other/" + name);
    }

    public static string GetButtonPath(string name)
    {
        return ReplaceAllBackslashWithSlash("Game/Graphics/Button/" + name);
    }

    public static string ReplaceAllBackslashWithSlash(string path)
    {
        path = path.Replace('\\', '/');
        while (path.Contains("//"))
            path = path.Replace("//", "/");
        return path;
    }
}
