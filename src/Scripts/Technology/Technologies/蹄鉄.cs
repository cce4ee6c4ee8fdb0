/*
 * Defines horseshoes as a castle-imported technology gated on 冶金技術 100. 重量有輪鋤 checks this
 * technology as a prerequisite at both the development and the importation stage.
 */
using System;

/// <summary>
/// 蹄鉄のクラス。
/// </summary>
[Serializable]
public class 蹄鉄 : CastleImportationTechnology {

	public 蹄鉄() {
	}

	public 蹄鉄(int id, string effect, int 開発費用, int 開発期間, int 導入費用, int 導入期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, 導入費用, 導入期間, isOnlyRelease) {
	}

	public override int 必要冶金技術 {
		get { return 100; }
	}

	public override int 必要工作技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.蹄鉄; }
	}

	public override string Name {
		get { return "蹄鉄"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Requires the discounted cost to be affordable and 冶金技術 of 100 or more. A clan at 99
		// fails.
		return clan.IsEnoughMoney( 補正後開発費用(clan) ) && !(clan.冶金技術 < 必要冶金技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "冶金技術" + 必要冶金技術 + "以上";
	}

	public override string Detail() {
		return "馬の蹄に釘で打ち付けるU字型の道具。9～10世紀頃にアジアから伝わった。" +
			"重い荷物を引いても蹄の摩耗を防ぐことができるようになった。" +
			"古代では労働用家畜として主に牛が使用されていたが、蹄鉄の登場により、牛よりも足が早く、また長く働ける馬が農業用や運搬用の家畜として使われるようになった。";
	}
}
