/// <summary>そのClanがCastleを導入できる条件</summary>
[System.Serializable]
public abstract class CastleImportationTechnology : Technology
{
    public CastleImportationTechnology() { }

    /// <summary>
    /// Besides the shared base fields, stores the import cost and duration; IsOnlyRelease defaults
    /// to true.
    /// </summary>
    public CastleImportationTechnology(int id, string effect, int 開発費用, int 開発期間, int 導入費用, int 導入期間, bool isOnlyRelease = true)
    {
        this.Id = id;
        this.Effect = effect;
        this.開発費用 = 開発費用;
        this.開発期間 = 開発期間;
        this.導入費用 = 導入費用;
        this.導入期間 = 導入期間;
        this.IsOnlyRelease = isOnlyRelease;
    }
    public int 導入費用 { get; set; }
    public int 導入期間 { get; set; }

    /// <summary>
    /// Importing needs enough money for 導入費用 and this technology's Kind already developed by the
    /// clan.
    /// </summary>
    public virtual bool CanImport(Clan clan, Castle castle)
    {
        return clan.IsEnoughMoney(this.導入費用) && clan.Is技術開発済(this.Kind);
    }

    public virtual string ImportationConditionDescription()
    {
        return "なし";
    }
}


[System.Serializable]
public abstract class EquipmentTechnology : NoImportationTechnology
{
    public EquipmentTechnology() { }
    /// <summary>
    /// Passes every argument to NoImportationTechnology and adds no state.
    /// </summary>
    public EquipmentTechnology(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
        : base(id, effect, 開発費用, 開発期間, isOnlyRelease) {  }
}

[System.Serializable]
public abstract class NoImportationTechnology : Technology
{
    public NoImportationTechnology() { }
    /// <summary>
    /// Sets the same base fields as CastleImportationTechnology but has no import cost or duration.
    /// </summary>
    public NoImportationTechnology(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
    {
        this.Id = id;
        this.Effect = effect;
        this.開発費用 = 開発費用;
        this.開発期間 = 開発期間;
        this.IsOnlyRelease = isOnlyRelease;
    }
}
