/*
 * Tracks technology importation per castle, like the development records but keyed by castle
 * instead of clan. Records live in a static list that is swapped on load or at start. 導入開始 appends
 * a new in-progress record stamped with the current year-month, 導入完了 finds the castle and
 * technology pair and marks it done, and ResetTechnologyImportation removes every record belonging
 * to one castle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 技術導入のクラス。
/// </summary>
[Serializable]
public class TechnologyImportation {

	private static List<TechnologyImportation> data = new List<TechnologyImportation>();

	/// <summary>
	/// InitializeFromStart clears this same instance each time and installs it as the live list.
	/// </summary>
	private static List<TechnologyImportation> initializeData = new List<TechnologyImportation>();

	public enum ImportationState {
		導入中,
		導入済
	}

	public TechnologyImportation() {
	}

	public TechnologyImportation(int castleId, int technologyId) {
		Id = NextId();
		CastleId = castleId;
		TechnologyId = technologyId;
	}

	public static List<TechnologyImportation> All {
		get { return data; }
	}

	public int Id {
		get;
		set;
	}

	public int CastleId {
		get;
		set;
	}

	public int TechnologyId {
		get;
		set;
	}

	public ImportationState 導入状況 {
		get;
		set;
	}

	public YM 導入開始年月 {
		get;
		set;
	}

	public static void InitializeFromLoad(StoreDatum datum) {
		data = datum.TechnologyImportations;
	}

	public static void InitializeFromStart() {
		initializeData.Clear();
		data = initializeData;
	}

    /// <summary>
    /// 城とIDで検索する。
    /// </summary>
	public static TechnologyImportation FindByCastleIdAndTechnologyId(int castleId, int technologyId) {
		// Returns null when nothing matches; otherwise it returns the first record for that castle
		// and technology.
		return All.Find( delegate(TechnologyImportation importation) { return importation.CastleId == castleId && importation.TechnologyId == technologyId; } );
	}

    /// <summary>
    /// 指定された城の技術導入を全て削除する。
    /// </summary>
	public static void ResetTechnologyImportation(int castleId) {
		IEnumerable<TechnologyImportation> technologyImportations = All.Where( ti => ti.CastleId == castleId );
		// Copies the matches into a new list first, because Destroy removes items from data.
		// Removing items while lazily enumerating a Where over that same list would throw.
		new List<TechnologyImportation>(technologyImportations).ForEach( ti => ti.Destroy() );
	}

    /// <summary>
    /// 技術をインポートのキャクラスを指定されたものを作り、それを導入状況にして追加する。
    /// </summary>
	public static void 導入開始(int castleId, int technologyId) {
		// The id is taken from the list before the record is appended, so it is one greater than
		// the current maximum.
		TechnologyImportation importation = new TechnologyImportation(castleId, technologyId);
		importation.導入開始();
		All.Add(importation);
	}

    /// <summary>
    /// 指定された導入状況の技術クラスの状況を導入済にする。
    /// </summary>
	public static void 導入完了(int castleId, int technologyId) {
		// Precondition: 導入開始 has already run for this castle and technology. Otherwise importation
		// is null and the call throws.
		TechnologyImportation importation = FindByCastleIdAndTechnologyId(castleId, technologyId);
        importation.導入完了();
	}

	private static int NextId() {
		if (data.Count == 0) {
			return 1;
		}
		// Sorting by the negated Id puts the largest first; Ids 2 and 5 give a next id of 6, and
		// an empty list gives 1.
		return All.OrderBy( importation => importation.Id * -1 ).First().Id + 1;
	}

	public Technology GetTechnology() {
		return Technology.Find<Technology>(TechnologyId);
	}

	public bool Is導入中() {
		return 導入状況 == ImportationState.導入中;
	}

	public bool Is導入済() {
		return 導入状況 == ImportationState.導入済;
	}

    /// <summary>
    /// 導入状況を導入中にする。
    /// </summary>
	void 導入開始() {
		導入状況 = ImportationState.導入中;
		導入開始年月 = Global.CurrentYM;
	}

    /// <summary>
    /// 導入状況を導入済にする。
    /// </summary>
	void 導入完了() {
		導入状況 = ImportationState.導入済;
		// The start month is cleared when importation completes, so it is set only while the
		// record is 導入中.
		導入開始年月 = null;
	}

    /// <summary>
    /// 導入一覧から削除する。
    /// </summary>
	public void Destroy() {
		// List.Remove relies on Equals, which this class does not override, so only this exact
		// instance is removed.
		data.Remove(this);
	}
}
