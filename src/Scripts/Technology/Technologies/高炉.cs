/*
 * Defines the blast furnace as a technology without castle importation, gated on 冶金技術 200. Once a
 * clan has developed it, Technology.補正後開発費用 lowers that clan's development cost for every
 * technology to 80 percent.
 */
using System;

/// <summary>
/// 高炉のクラス。
/// </summary>
[Serializable]
public class 高炉 : NoImportationTechnology {
	public 高炉() {
	}

	public 高炉(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, isOnlyRelease) {
	}

	public override int 必要冶金技術 {
		get { return 200; }
	}

	public override int 必要工作技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.高炉; }
	}

	public override string Name {
		get { return "高炉"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Also checks the cost through 補正後開発費用. For a clan that has not yet developed 高炉, this is
		// the full 開発費用.
		return clan.IsEnoughMoney( 補正後開発費用(clan) ) && !(clan.冶金技術 < 必要冶金技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "冶金技術" + 必要冶金技術 + "以上";
	}

	public override string Detail() {
		return "13～14世紀頃に登場した新型の製鉄炉である。" +
			"従来の製鉄は、鉄鉱石を加熱して多孔塊鉄とし、それをハンマーなどで叩き錬鉄にしていた。" +
			"叩く工程に水車を使用するなどはあったものの手間のかかる作業であり、鉄の生産量は低く従って価格も高かった。" +
			"高炉は水力を空気を送り込むふいごに使用することで炉の温度を高温にする。" +
			"すると鉄鉱石は鋳鉄を経て銑鉄となる。銑鉄を精錬炉にかけることで錬鉄を生産する。" +
			"鋳鉄は融点が低く液体にできるため、型に流し込むだけで整形できるので、一度型を作れば同じ物をいくらでも作ることが出来た。" +
			"こうして製鉄にかかる労力が大幅に少なくなったことで大量生産が可能となり、鉄の価格が安くなった。";
	}
}
