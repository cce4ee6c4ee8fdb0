/*
 * Defines the iron longsword as an equipment technology. Unlike the other equipment technologies
 * shown, it skips the base check and tests affordability and 冶金技術 150 directly.
 */
using System;

/// <summary>
/// 鉄製長剣のクラス。
/// </summary>
[Serializable]
public class 鉄製長剣 : EquipmentTechnology {

	public 鉄製長剣() {
	}

	public 鉄製長剣(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, isOnlyRelease) {
	}

	public override int 必要冶金技術 {
		get { return 150; }
	}

	public override int 必要工作技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.鉄製長剣; }
	}

	public override string Name {
		get { return "鉄製長剣"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Money is tested against 補正後開発費用, so the 高炉 discount applies. A clan with 冶金技術 149 fails
		// and one with 150 passes.
		return clan.IsEnoughMoney( 補正後開発費用(clan) ) && !(clan.冶金技術 < 必要冶金技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		// Produces "冶金技術150以上".
		return "冶金技術" + 必要冶金技術 + "以上";
	}

	public override string Detail() {
		return "「はだ焼き」された2枚の鉄板を重ね合わせ作られた剣。" +
			"はだ焼きとは鉄を再加熱することで炭素を染み込ませ、表面を固くする処理のことである。" +
			"中世の鍛冶屋はこの現象を経験的には知っていたが、どうしてそうなるのかは知らなかった。構造上重量が増すためその対策として、中央部分に溝を設けていた。" +
			"鉄そのものが高価な時代、鉄製長剣は非常に高価で、8～9世紀頃1本で牛3頭分の価格だったようである。" +
			"刃金が作れるようになると薄くても強力な剣を作れるようになり、中央の溝が設けられることはなくなった。";
	}
}
