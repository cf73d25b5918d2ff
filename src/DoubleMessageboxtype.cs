public enum DoubleMessageboxtype
{
    top,
    middle,
    bottom,
    normal
}
