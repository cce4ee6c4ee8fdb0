/*
 * Defines the crossbow as an equipment technology gated on 工作技術 200. CanDevelop layers that
 * threshold on the EquipmentTechnology check, and DevelopmentConditionDescription prints it as
 * "工作技術200以上".
 */
using System;

/// <summary>
/// クロスボウのクラス。
/// </summary>
[Serializable]
public class クロスボウ : EquipmentTechnology {

	public クロスボウ() {
	}

	public クロスボウ(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, isOnlyRelease) {
	}

	public override int 必要工作技術 {
		get { return 200; }
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.クロスボウ; }
	}

	public override string Name {
		get { return "クロスボウ"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// Short-circuits: when the base check fails, 工作技術 is not read at all; otherwise a clan at
		// 200 or above passes.
		return base.CanDevelop(clan) && !(clan.工作技術 < 必要工作技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		// Builds the text from the property, so the displayed threshold cannot drift from the
		// checked one.
		return "工作技術" + 必要工作技術 + "以上";
	}

	public override string Detail() {
		return "矢を置く台座と引き金を持つのが特徴の弓で、通常の弓よりも比較的簡単に強力な矢を放てる利点がある。" +
			"反面弓を引くのに時間がかかるため発射速度は劣り、その間無防備となるため大盾を持った別の歩兵が敵の矢から射手を守るなどしていた。" +
			"11世紀にノルマン人が西欧に侵入してから戦争に使われるようになった。" +
			"当時の騎士が着用していた鎖帷子（丈の短いものはメイル、長いものはメイル・ホーバークと言う）に対し非常に有効であった。" +
			"殺傷能力の高さからキリスト教の公会議により使用を禁止する宣言がされることがあったほどである。" +
			"攻城戦において身を隠す場所のある守備側に便利な兵器であった。";
	}
}
