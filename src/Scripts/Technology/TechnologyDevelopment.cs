/*
 * Tracks, for each clan and technology, whether development is in progress or finished. Records
 * live in one static list that is replaced on load or at start. 開発開始 creates and appends a record
 * stamped with the current year-month, and 開発完了 finds that record and marks it finished, so for a
 * given pair 開発開始 must come before 開発完了.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 技術開発のクラス。
/// </summary>
[Serializable]
public class TechnologyDevelopment {

	private static List<TechnologyDevelopment> data = new List<TechnologyDevelopment>();

	/// <summary>
	/// InitializeFromStart clears this same instance each time and installs it as the live list.
	/// </summary>
	private static List<TechnologyDevelopment> initializeData = new List<TechnologyDevelopment>();

	public enum DevelopmentState {
		開発中,
		開発済
	}

	public TechnologyDevelopment() {
	}

	public TechnologyDevelopment(int clanId, int technologyId) {
		Id = NextId();
		ClanId = clanId;
		TechnologyId = technologyId;
	}

	public static List<TechnologyDevelopment> All {
		get { return data; }
	}

	public int Id {
		get;
		set;
	}

	public int ClanId {
		get;
		set;
	}

	public int TechnologyId {
		get;
		set;
	}

	public DevelopmentState 開発状況 {
		get;
		set;
	}

	public YM 開発開始年月 {
		get;
		set;
	}

	public static void InitializeFromLoad(StoreDatum datum) {
		data = datum.TechnologyDevelopments;
	}

	public static void InitializeFromStart() {
		initializeData.Clear();
		data = initializeData;
	}

    /// <summary>
    /// 勢力と技術のIDで検索する。
    /// </summary>
	public static TechnologyDevelopment FindByClanIdAndTechnologyId(int clanId, int technologyId) {
		// Returns the first matching record, or null when the clan has no record for that
		// technology.
		return All.Find( delegate(TechnologyDevelopment develop) { return develop.ClanId == clanId && develop.TechnologyId == technologyId; } );
	}

    /// <summary>
    /// 開発開始。
    /// </summary>
	public static void 開発開始(int clanId, int technologyId) {
		// The constructor assigns the id from the current list before the record is added, so the
		// new record is not yet counted.
		TechnologyDevelopment development = new TechnologyDevelopment(clanId, technologyId);
		development.開発開始();
		All.Add(development);
	}

    /// <summary>
    /// 開発完了。
    /// </summary>
	public static void 開発完了(int clanId, int technologyId) {
		// Precondition: a record exists for the pair. With none, development is null and the call
		// throws.
		TechnologyDevelopment development = FindByClanIdAndTechnologyId(clanId, technologyId);
		development.開発完了();
	}

	private static int NextId() {
		if (data.Count == 0) {
			return 1;
		}
		// Sorting by the negated Id puts the largest Id first, so the result is the maximum plus
		// one; Ids 1, 3 and 2 give 4.
		return All.OrderBy( develop => develop.Id * -1 ).First().Id + 1;
	}

	public Technology GetTechnology() {
		return Technology.Find<Technology>(TechnologyId);
	}

	public bool Is開発中() {
		return 開発状況 == DevelopmentState.開発中;
	}

	public bool Is開発済() {
		return 開発状況 == DevelopmentState.開発済;
	}

	void 開発開始() {
		開発状況 = DevelopmentState.開発中;
		開発開始年月 = Global.CurrentYM;
	}

	void 開発完了() {
		開発状況 = DevelopmentState.開発済;
		// The start month is cleared on completion, so it is set only while development is in
		// progress.
		開発開始年月 = null;
	}
}
