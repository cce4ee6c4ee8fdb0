/*
 * Defines the ballista, the siege weapon with the lowest threshold shown. It can be developed once
 * 工作技術 reaches 100 and the NoImportationTechnology base check passes, and its condition text reads
 * "工作技術100以上".
 */
using System;

/// <summary>
/// バリスタのクラス。
/// </summary>
[Serializable]
public class バリスタ : NoImportationTechnology {

	public バリスタ() {
	}

	public バリスタ(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, isOnlyRelease) {
	}

	public override int 必要工作技術 {
		get { return 100; }
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.バリスタ; }
	}

	public override string Name {
		get { return "バリスタ"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Equivalent to requiring 工作技術 of at least 100, in addition to the base condition.
		return base.CanDevelop(clan) && !(clan.工作技術 < 必要工作技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "工作技術" + 必要工作技術 + "以上";
	}

	public override string Detail() {
		return "巨大な弓または石を発射する古代より使用されてきた攻城兵器。毛髪やひもをねじった束の弾性を利用して発射する。" +
			"野戦で使用する小型のものもあった。";
	}
}
