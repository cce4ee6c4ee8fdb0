/*
 * Defines a siege weapon as a technology without castle importation that needs 工作技術 200 to
 * develop. The same threshold feeds both the CanDevelop check and the text shown as its condition.
 */
using System;

/// <summary>
/// カタパルトのクラス。
/// </summary>
[Serializable]
public class カタパルト : NoImportationTechnology {

	public カタパルト() {
	}

	public カタパルト(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, isOnlyRelease) {
	}

	public override int 必要工作技術 {
		get { return 200; }
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.カタパルト; }
	}

	public override string Name {
		get { return "カタパルト"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// The negated less-than is a greater-or-equal test, combined with whatever the
		// NoImportationTechnology base requires.
		return base.CanDevelop(clan) && !(clan.工作技術 < 必要工作技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "工作技術" + 必要工作技術 + "以上";
	}

	public override string Detail() {
		return "バリスタと同じくねじり束の弾性を利用して石を発射する攻城兵器。" +
			"バリスタとの違いは、バリスタが2つの束を使用するのに対し、カタパルトは1つの束を使用するところである。" +
			"トレバシェットが登場するまで使われた。ねじり束方式の攻城兵器はトレバシェットが登場すると姿を消すこととなる。";
	}
}
