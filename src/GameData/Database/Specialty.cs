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
        data = datum.Specialties;
    }

    public static void InitializeFromStart(int scenarioNumber)
    {
        data = InitializeDataSerializer.DeserializeAllDataToXML<Specialty>(scenarioNumber);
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
        if (minRank < 1)
            throw new ArgumentException("minRankが1より小さいのぜ");
        if (maxRank > 10)
            throw new ArgumentException("maxRankが10より大きいのぜ");

        Specialty Main = null;
        List<Specialty> ShuffledSp = ShuffledAll;

        while (Main == null)
        {
            Main = ShuffledSp.Find(specialty => specialty.Rank >= minRank && specialty.Rank <= maxRank);
        }

        return Main;
    }

    #region 重複削除のmerge講座で言われたやつ
    public static bool operator ==(Specialty position1, Specialty position2)
    {
        // 参照比較の場合はこれを使って比較
        // 参照比較の場合は「==」使ってはいけない。
        if (object.ReferenceEquals(position1, position2))
        {
            return true;
        }
        if ((object)position1 == null || (object)position2 == null)
        {
            return false;
        }

        return (position1.Id == position2.Id);
    }

    public static bool operator !=(Specialty position1, Specialty position2)
    {
        // 参照比較の場合はこれを使って比較
        // 参照比較の場合は「==」使ってはいけない。
        if (object.ReferenceEquals(position1, position2))
        {
            return false;
        }
        if ((object)position1 == null || (object)position2 == null)
        {
            return true;
        }

        return !(position1.Id == position2.Id);
    }
    #endregion
}
