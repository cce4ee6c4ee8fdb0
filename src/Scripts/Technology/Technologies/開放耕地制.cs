/*
 * Defines open-field farming as a castle-imported technology with no skill thresholds. Its only
 * development requirement is affordability, and 三圃式農業 checks this technology when it is developed
 * and when it is imported.
 */
using System;

/// <summary>
/// 開放耕地制のクラス。
/// </summary>
[Serializable]
public class 開放耕地制 : CastleImportationTechnology {

	public 開放耕地制() {
	}

	public 開放耕地制(int id, string effect, int 開発費用, int 開発期間, int 導入費用, int 導入期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, 導入費用, 導入期間, isOnlyRelease) {
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override int 必要工作技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.開放耕地制; }
	}

	public override string Name {
		get { return "開放耕地制"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Only money matters here, measured against the cost after any 高炉 discount.
		// DevelopmentConditionDescription is not overridden in this class.
		return clan.IsEnoughMoney( 補正後開発費用(clan) );
	}

	public override string Detail() {
		return "個々の農民が自分所有の耕地のみで農業をするのではなく、村落共同体で全体的に土地を管理し、農地と収穫の割り当てをする制度。10～11世紀頃に始まった。" +
			"領主などの命令ではなく、農民の間で自主的に行われた制度であることを大きな特徴とする。" +
			"重量有輪鋤を誰もが所有していたわけではないため、協力の必要性が増したことがこの制度の後押しとなったようである。" +
			"この制度と相反すると言えるのがイギリスで起こった土地の囲い込み（エンクロージャー）であり、これは激しく避難された。";
	}
}
