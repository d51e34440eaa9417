namespace Zalmera
{
    /// <summary>
    /// Container tags that PickController targets match against.
    /// </summary>
    public enum TagName
    {
        Cake, Chamapgne, CharHandL, CharHandR, CharMouth, Characters, Decoration, FreeDecoration, Mic, OverCake, SittingArea, SleepingArea
    }
}
