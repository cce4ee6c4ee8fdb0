/*
 * Defines a shield as an equipment technology that needs 工作技術 of at least 200 and no 冶金技術.
 * CanDevelop and the condition text both read the same 必要工作技術 value, so changing that getter
 * changes the check and the displayed text together.
 */
using System;

/// <summary>
/// カイトシールドのクラス。
/// </summary>
[Serializable]
public class カイトシールド : EquipmentTechnology {

	public カイトシールド() {
	}

	public カイトシールド(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, isOnlyRelease) {
	}

	public override int 必要工作技術 {
		get { return 200; }
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.カイトシールド; }
	}

	public override string Name {
		get { return "カイトシールド"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Passes only when the base check passes and 工作技術 is 200 or more. A clan at 199 fails and
		// a clan at 200 passes.
		return base.CanDevelop(clan) && !(clan.工作技術 < 必要工作技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "工作技術" + 必要工作技術 + "以上";
	}

	public override string Detail() {
		return "その名のとおり「凧（カイト）」のような逆三角形の外観を持った盾。" +
			"11世紀に西欧に侵入したノルマン人によりもたらされた。" +
			"縦に長い形のため、馬に乗るとどうしても防御がおろそかになりがちな下半身を防御できる盾として騎士に広く使用された。";
	}
}
