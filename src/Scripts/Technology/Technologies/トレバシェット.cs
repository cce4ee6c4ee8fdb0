/*
 * Defines the trebuchet as a technology without castle importation. Its 工作技術 threshold of 250 is
 * the highest among the siege weapons shown, and CanDevelop and the condition text both use it.
 */
using System;

/// <summary>
/// トレバシェットのクラス。
/// </summary>
[Serializable]
public class トレバシェット : NoImportationTechnology {
	public トレバシェット() {
	}

	public トレバシェット(int id, string effect, int 開発費用, int 開発期間, bool isOnlyRelease = true)
		: base(id, effect, 開発費用, 開発期間, isOnlyRelease) {
	}

	public override int 必要工作技術 {
		get { return 250; }
	}

	public override int 必要冶金技術 {
		get { return 0; }
	}

	public override Kinds Kind {
		get { return Kinds.トレバシェット; }
	}

	public override string Name {
		get { return "トレバシェット"; }
	}

    /// <summary>
	/// 開発ができる条件を満たしているかを取得する。
	/// </summary>
	public override bool CanDevelop(Clan clan) {
		// A clan with 工作技術 249 fails and one with 250 passes, provided the base check also passes.
		return base.CanDevelop(clan) && !(clan.工作技術 < 必要工作技術);
	}

    /// <summary>
	/// 開発の条件を説明する。
	/// </summary>
	public override string DevelopmentConditionDescription() {
		return "工作技術" + 必要工作技術 + "以上";
	}

	public override string Detail() {
		return "人力もしくは平衡重りを利用して、より大きな石（ねじり束方式の約5倍の重さ）を飛ばすことができる攻城兵器。" +
			"人力式は12世紀の頃、平衡重り式は13世紀に登場した。前者をマンゴネルと称する資料もある（どの資料だったかは失念）" +
			"が、カタパルトの亜種をマンゴネルと称する資料もありはっきりしない。" +
			"後者の方式は、平衡重りの重さを変えることで飛距離を変えることができ、同じ重さの重りを用いれば同じ箇所を続けて攻撃できることをある程度期待できた。";
	}
}
