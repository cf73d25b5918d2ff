public enum Dynamictype
{
    wholeonce = 1,
    followText = 2
}
