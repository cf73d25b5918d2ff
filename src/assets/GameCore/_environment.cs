public enum _environment
{
    Release,
    Debug,
    Online
}
