/*
 * Keeps the static table of specialties, each with an id, name, rank and probability, taken from
 * saved data or from a scenario's XML. It offers lookup by id and a random pick within a rank
 * range. ShuffledAll builds a new randomly ordered list on each read by sorting on fresh Guids,
 * and Random takes the first shuffled entry whose Rank lies in the range. The equality operators
 * compare Ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Specialty
{
    static List<Specialty> data;
    public static List<Specialty> All
    {
        get
        {
            return data;
        }
        private set
        {
            Specialty.data = value;
        }
    }

    public static List<Specialty> ShuffledAll
    {
        get
        {
            // Each read sorts on new Guids, so two reads give independent orders and All itself is
            // not reordered.
            return new List<Specialty>(All.OrderBy(i => Guid.NewGuid()));
        }
    }

    public int Id { get; set; }
    public string Name { get; set; }
    public int Rank { get; set; }
    public int Probability { get; set; }

    public Specialty() { }
    public Specialty(int id, string name, int rank, int probability)
    {
        this.Id = id;
        this.Name = name;
        this.Rank = rank;
        this.Probability = probability;
    }

    public static void InitializeFromLoad(StoreDatum datum = null)
    {
        // Takes the saved list; datum is read without a check, so callers must pass one.
        data = datum.Specialties;
    }

    public static void InitializeFromStart(int scenarioNumber)
    {
        data = InitializeDataSerializer.DeserializeAllDataFromXML<Specialty>(scenarioNumber);
    }

    public static void ClearData()
    {
        if (data != null)
        {
            data.Clear();
        }
    }

    public static Specialty Find(int id)
    {
        // Returns the first specialty with the id, or null when none has it.
        return All.Find(delegate(Specialty specialty) { return specialty.Id == id; });
    }


    /// <summary>Rankでレンジを指定しRankがレンジ内にあるSpecialty</summary>
    /// <param name="minRank"> レンジの下限</param>
    /// <param name="maxRank"> レンジの上限 </param>
    /// <returns> ShuffledAllから和集合したSpecialtyのうち最初に出たものを返却 </returns>
    public static Specialty Random(int minRank = 1, int maxRank = 10)
    {
        ///--------------
        /// 例外処理
        ///--------------
        if (minRank > maxRank)
            throw new ArgumentException("maxRankよりminRankのが大きいのぜ");
        // Valid ranks run from 1 to 10, so e.g. Random(3, 5) passes these checks and Random(0, 5)
        // throws.
        if (minRank < 1)
            throw new ArgumentException("minRankが1より小さいのぜ");
        if (maxRank > 10)
            throw new ArgumentException("maxRankが10より大きいのぜ");

        Specialty result = null;
        List<Specialty> shuffled = ShuffledAll;

        while (result == null)
        {
            // Since the order is random, any in-range specialty can come first; Probability is not
            // read here.
            result = shuffled.Find(specialty => specialty.Rank >= minRank && specialty.Rank <= maxRank);
        }

        return result;
    }

    #region 等価演算子の実装
    /// <summary>
    /// Equal by reference, including both null. Exactly one null gives false, and otherwise Ids are
    /// compared.
    /// </summary>
    public static bool operator ==(Specialty object1, Specialty object2)
    {
        // 参照比較の場合はこれを使って比較
        // 参照比較の場合は「==」使ってはいけない。
        if (object.ReferenceEquals(object1, object2))
        {
            return true;
        }
        if ((object)object1 == null || (object)object2 == null)
        {
            return false;
        }

        return (object1.Id == object2.Id);
    }

    public static bool operator !=(Specialty object1, Specialty object2)
    {
        // 参照比較の場合はこれを使って比較
        // 参照比較の場合は「==」使ってはいけない。
        if (object.ReferenceEquals(object1, object2))
        {
            return false;
        }
        if ((object)object1 == null || (object)object2 == null)
        {
            return true;
        }

        return !(object1.Id == object2.Id);
    }
    #endregion
}
