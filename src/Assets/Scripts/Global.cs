/*
 * Holds game-wide state: the player's clan, the current year-month and the starting year-month.
 * Initialize sets them for a new game or from a save, and GoNextMonth then advances them one month
 * at a time.
 */
using UnityEngine;

[ExecuteInEditMode]
public static class Global
{
    public static Clan Player { get; private set; }
    public static YM CurrentYM { get; private set; }
    public static YM StartYM { get; private set; }

    ///<summary>一回のみ。コンテンツ読み込みロジックで使われる</summary>
    public static void Initialize(StoreDatum datum = null)
    {
        if (datum == null)
        {
            // On a new game, a player already chosen through SetPlayer is kept.
            if (Global.Player == null)
            {
                Global.Player = Clan.FindByLordName("マクデブラウ");
            }
            Global.CurrentYM = new YM("1001/01");
            Global.StartYM = Global.CurrentYM;
        }
        else
        {
            Global.Player = Clan.Find(datum.Player.Id);
            Global.CurrentYM = datum.CurrentYM;
            Global.StartYM = new YM("1001/01");
        }
    }

    public static void GoNextMonth()
    {
        Global.CurrentYM = Global.CurrentYM.AddMonths(1);
    }

    public static void SetPlayer(Clan clan)
    {
        Global.Player = clan;
    }
}
