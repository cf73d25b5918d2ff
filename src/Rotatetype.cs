public enum Rotatetype
{
    center = 1,
    leftop = 2,
    point = 3
}
