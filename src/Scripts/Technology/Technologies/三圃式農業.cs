/*
 * Defines a farming technology that is developed per clan and then imported per castle. It is
 * chained behind 開放耕地制 at both stages: the clan must have developed 開放耕地制 before developing this,
 * and each castle must have imported it before importing this. The two description methods return
 * the matching prerequisite text.
 */
using System;

/// <summary>
/// 三圃式農業のクラス。
/// </summary>
[Serializable]
public class 三圃式農業 : CastleImportationTechnology {

	public 三圃式農業() {
	}

	public 三圃式農業(int id, string effect, int 開発費用, int 開発期間, int 導入費用, int 導入期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, 導入費用, 導入期間, isOnlyRelease) {
	}

	public override int 必要工作技術 {
		get { return 0; }
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.三圃式農業; }
	}

	public override string Name {
		get { return "三圃式農業"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Does not call base.CanDevelop. It checks affordability against the cost after any 高炉
		// discount, then checks whether the clan has developed 開放耕地制.
		return clan.IsEnoughMoney( 補正後開発費用(clan) ) && clan.Is技術開発済(Kinds.開放耕地制);
	}

    /// <summary>
	/// 導入ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanImport(Clan clan, Castle castle) {
		// Keeps the inherited importation rules and adds the per-castle prerequisite.
		return base.CanImport(clan, castle) && castle.Is技術導入済(Kinds.開放耕地制);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "開放耕地制開発済";
	}

	/// <summary>
	/// 導入の条件を説明する。
	/// </summary>
	public override string ImportationConditionDescription() {
		return "開放耕地制導入済";
	}

	public override string Detail() {
		return "農地を3つに分け、それぞれ春作物を植える箇所、秋作物を植える箇所、休耕地とする箇所とし、それを1年ずつ輪作する（3年で1セットとなる）農業方式。" +
			"休耕地には家畜を放牧することで排泄物により土地が痩せることを防いだ。12世紀頃までには西欧世界に普及した。三圃制とも呼ばれる。";
	}
}
