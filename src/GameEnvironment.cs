public enum GameEnvironment
{
    Release,
    Debug,
    Online
}
