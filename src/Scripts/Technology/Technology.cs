/*
 * Holds the abstract base for every technology together with a static registry of all technology
 * definitions. The registry is filled either from scenario XML at game start or from a save at
 * load time. It must be filled before Find, the filtered lists or the maxima are used. Subclasses
 * supply names, kinds, skill thresholds and descriptions, while the base supplies the cost
 * adjustment and the default development rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// 技術クラス。
/// </summary>
[Serializable]
public abstract class Technology {
	/// <summary>
	/// Shared by every static lookup; it stays null until InitializeFromLoad or InitializeFromStart
	/// runs.
	/// </summary>
	private static List<Technology> data;

	/// <summary>
	/// Numbering starts at 1, so a default zero Kinds value matches no member.
	/// </summary>
	public enum Kinds {
		水車 = 1,
		重量有輪鋤,
		開放耕地制,
		三圃式農業,
		蹄鉄,
		バリスタ,
		カタパルト,
		トレバシェット,
		クロスボウ,
		鉄製長剣,
		カイトシールド,
		高炉
	}

	/// <summary>
	/// Passed to the XML loader in InitializeFromStart as the set of types it may produce. It lists
	/// the abstract bases as well as each concrete subclass shown.
	/// </summary>
	public static readonly Type[] types = new Type[]{
		typeof(Technology),
		typeof(CastleImportationTechnology),
		typeof(NoImportationTechnology),
		typeof(EquipmentTechnology),
		typeof(カイトシールド),
		typeof(カタパルト),
		typeof(クロスボウ),
		typeof(トレバシェット),
		typeof(バリスタ),
		typeof(開放耕地制),
		typeof(高炉),
		typeof(三圃式農業),
		typeof(重量有輪鋤),
		typeof(蹄鉄),
		typeof(水車),
		typeof(鉄製長剣)
	};

	public static List<Technology> All {
		get { return data; }
		private set { data = value; }
	}

	public static List<CastleImportationTechnology> CastleImportationTechnologies {
		// Builds a new list on each call, so callers can add or remove items without changing the
		// registry, though the items are the same technology objects.
		get { return new List<CastleImportationTechnology>(data.FindAll(technology => technology is CastleImportationTechnology).Cast<CastleImportationTechnology>()); }
	}

	public static List<NoImportationTechnology> NoImportationTechnologies {
		// Works the same way as CastleImportationTechnologies, but for technologies that are never
		// imported into castles.
		get { return new List<NoImportationTechnology>(data.FindAll(technology => technology is NoImportationTechnology).Cast<NoImportationTechnology>()); }
	}

	public int Id {
		get;
		set;
	}

	public string Effect {
		get;
		set;
	}
		
    public int 開発費用 {
		get;
		set;
	}

	public int 開発期間 {
		get;
		set;
	}

	/// <summary>
	/// XmlIgnore excludes this flag from XML serialization.
	/// </summary>
	[XmlIgnore]
	public bool IsOnlyRelease {
		get;
		set;
	}

	public abstract int 必要冶金技術 {
		get;
	}

	public abstract int 必要工作技術 {
		get;
	}

	public abstract string Name {
		get;
	}

	public abstract Kinds Kind {
		get;
	}

	public static void InitializeFromLoad(StoreDatum datum) {
		data = datum.Technologies;
	}

	public static void InitializeFromStart(int scenarioNumber)
    {
        data = InitializeDataSerializer.DeserializeSubtypeAllDataFromXML<Technology>(types,scenarioNumber);
    }

    /// <summary>
    /// 指定されたIDを持つ技術を見つける。
    /// </summary>
	public static TResult Find<TResult>(int id) where TResult : Technology {
		// Returns null both when no entry has the id and when the match is not a TResult, because
		// of the as cast.
		return All.Find(technology => technology.Id == id) as TResult;
	}

    /// <summary>
    /// 指定された名前を持つ技術を見つける。
    /// </summary>
	public static TResult FindByName<TResult>(string name) where TResult : Technology {
		// Returns null rather than searching when the registry has not been initialized yet.
		if (All == null) {
			return null;
		}
		return All.Find(technology => technology.Name == name) as TResult;
	}

    /// <summary>
    /// 冶金技術の必要数が最も大きい技術を取得。
    /// </summary>
    /// <returns>The max 必要冶金技術.</returns>
    public static Technology GetMax必要冶金技術()
    {
        // Among the shown subclasses the highest value is 200, which 重量有輪鋤 and 高炉 share.
        return All.MaxBy(tec => tec.必要冶金技術);
    }

    /// <summary>
    /// 工作技術の必要数が最も大きい技術を取得
    /// </summary>
    /// <returns>The max 必要工作技術.</returns>
    public static Technology GetMax必要工作技術()
    {
        return All.MaxBy(tec => tec.必要工作技術);
    }

    /// <summary>
    /// 開発ができる条件を満たしているかを取得する。
    /// </summary>
    public virtual bool CanDevelop(Clan clan) {
		// Default rule: the clan can afford the discounted cost; subclasses add skill or
		// prerequisite checks.
		return clan.IsEnoughMoney( 補正後開発費用(clan) );
	}

    /// <summary>
    /// 開発の条件を説明する。
    /// </summary>
    public virtual string DevelopmentConditionDescription() {
		return "なし";
	}

    /// <summary>
    /// 工作技術、冶金技術必要数を表記。
    /// </summary>
    public virtual string necessary冶金Or工作(Clan clan)
    {
        return string.Empty;
    }
    /// <summary>
    /// 技術の説明。
    /// </summary>
    public abstract string Detail();

    /// <summary>
    /// 補正後の開発費用を取得
    /// </summary>
    /// <returns>The 補正後開発費用.</returns>
    /// <param name="clan">Clan.</param>
    public virtual int 補正後開発費用(Clan clan)
    {
        // Example: a 開発費用 of 1001 with 高炉 developed gives 800.8, which the cast truncates to 800;
        // without 高炉 the cost stays 1001.
        float amount = 開発費用;
        if (clan.Is技術開発済(Technology.Kinds.高炉))
            amount *= 0.8f;
        return (int)amount;
    }
}
