using System;

public class STitle : SBase
{
    private bool isFirst;

    public STitle(bool isFirst)
        : base(isFirst)
    {
    }

    public override void build(object o)
    {
        this.isFirst = (bool)o;
    }

    public override void Init() { throw new NotImplementedException(); }

    public override void update() { throw new NotImplementedException(); }

    public override void dispose() { throw new NotImplementedException(); }
}
