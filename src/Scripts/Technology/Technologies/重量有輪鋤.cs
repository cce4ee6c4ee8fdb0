/*
 * Defines the heavy plough, the most demanding castle-imported technology shown. Development needs
 * the adjusted cost, both 工作技術 and 冶金技術 at 200 or more, and 蹄鉄 already developed by the clan.
 * Importation into a castle needs 蹄鉄 already imported there, and the description strings spell out
 * the same requirements.
 */
using System;

/// <summary>
/// 重量有輪鋤のクラス。
/// </summary>
[Serializable]
public class 重量有輪鋤 : CastleImportationTechnology {

	public 重量有輪鋤() {
	}

	public 重量有輪鋤(int id, string effect, int 開発費用, int 開発期間, int 導入費用, int 導入期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, 導入費用, 導入期間, isOnlyRelease) {
	}

	public override int 必要冶金技術 {
		get { return 200; }
	}

	public override int 必要工作技術 {
		get { return 200; }
	}

	public override Kinds Kind {
		get { return Kinds.重量有輪鋤; }
	}

	public override string Name {
		get { return "重量有輪鋤"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// All four conditions must hold. A clan with 200 工作技術 and 199 冶金技術 fails even when 蹄鉄 is
		// developed.
		return clan.IsEnoughMoney( 補正後開発費用(clan) ) && clan.工作技術 >= 必要工作技術 && clan.冶金技術 >= 必要冶金技術 && clan.Is技術開発済(Kinds.蹄鉄);
	}

    /// <summary>
	/// 導入ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanImport(Clan clan, Castle castle) {
		// With the non-short-circuit & both operands are evaluated, and the result is true only
		// when both are true.
		return base.CanImport(clan, castle) & castle.Is技術導入済(Kinds.蹄鉄);
	}

	/// <summary>
	/// 導入の条件を説明する。
	/// </summary>
	public override string ImportationConditionDescription() {
		return "蹄鉄導入済";
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		// Yields "工作技術200以上  冶金技術200以上  蹄鉄開発済", with two spaces between the parts.
		return "工作技術" + 必要工作技術 + "以上" + "  冶金技術" + 必要冶金技術 + "以上"  + "  蹄鉄開発済";
	}

	public override string Detail() {
		return "数頭の牛か馬に引かせる「重い」鋤。ゲルマン犁とも呼ばれる。6～8世紀に登場したようである。" +
			"重量があるため固い土壌でも耕すことができた。そのため森林を切り開き、新たな農地の開拓が促進された。" +
			"また深く耕せるので畝を作るのに効率が良かった。古代から労働力として使われていた牛に加え、蹄鉄と新型のハーネスにより馬も鋤を引かせる家畜として使用することが可能となった。" +
			"主に力のある牛は新たな農地の開拓に、馬は従来の畑を耕すのに使われた。";
	}
}
