public enum LangType
{
    NONE,
    CN,
    TW,
    EN,
    JP,
    CN_TW
}
