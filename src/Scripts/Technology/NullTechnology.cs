/*
 * Stands in for "no technology": an empty name and detail, the default Kind and zero 必要工作技術 and
 * 必要冶金技術, while its remaining overrides pass straight to the base class.
 */
using System;

public class NullTechnology : Technology
{
    public NullTechnology() { }
    public override int 必要工作技術 { get { return 0; } }
    public override int 必要冶金技術 { get { return 0; } } 


    public override bool CanDevelop(Clan clan)
    {
        return base.CanDevelop(clan);
    }

    public override string DevelopmentConditionDescription()
    {
        return base.DevelopmentConditionDescription();
    }

    public override string Name
    {
        get { return String.Empty; }
    }

    public override Kinds Kind
    {
        // default(Kinds) is the enum's zero value.
        get { return default(Kinds); }
    }

    public override string Detail()
    {
        return String.Empty;
    }

    public override int 補正後開発費用(Clan clan)
    {
        return base.補正後開発費用(clan);
    }
}
