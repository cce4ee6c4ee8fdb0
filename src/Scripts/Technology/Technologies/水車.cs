/*
 * Defines the water wheel as a castle-imported technology. Development needs money for the
 * adjusted cost and 工作技術 of at least 100, while CanImport is not overridden here.
 */
using System;

/// <summary>
/// 水車のクラス。
/// </summary>
[Serializable]
public class 水車 : CastleImportationTechnology {

	public 水車() {
	}

	public 水車(int id, string effect, int 開発費用, int 開発期間, int 導入費用, int 導入期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, 導入費用, 導入期間, isOnlyRelease) {
	}

	public override int 必要工作技術 {
		get { return 100; }
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.水車; }
	}

	public override string Name {
		get { return "水車"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Bypasses base.CanDevelop and repeats the money check itself. It uses 補正後開発費用, so a clan
		// that has 高炉 pays 80 percent of the cost, and it then requires 工作技術 of at least 100.
		return clan.IsEnoughMoney( 補正後開発費用(clan) ) && !(clan.工作技術 < 必要工作技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "工作技術" + 必要工作技術 + "以上";
	}

	public override string Detail() {
		return "川の流れで回転する車輪。この水力を利用して石臼を回し、小麦を挽いたりなどの作業を効率化させることができた。" +
			"古代より存在するが、奴隷という労働力があったため、水車の需要はそれほど高くなかった。" +
			"中世では時代を下るに従い奴隷制が無くなっていったので水車の需要が非常に高かった。" +
			"小麦粉を得るのが容易になったため、ただ穀物を煮ただけの粥に代わり、焼いたパンの消費量が増大した。" +
			"領主は水車小屋を建て、領地の農民に自分の水車小屋で小麦を挽くことを強制し、粉挽き料を徴収した。" +
			"これは領主の主要な収入源の1つとなったが非難も多く、農民から度々訴訟を起こされた。" +
			"水力は小麦を挽くだけでなく、織物・製鉄など様々な産業の自動化に寄与した。" +
			"水車の亜種として潮力を利用する潮力水車や風力を利用する風車がある。";
	}
}
