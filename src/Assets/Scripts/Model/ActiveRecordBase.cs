/*
 * Deletion is soft: Destroy only stamps DeletedYM with the current month, and IsDeleted checks for
 * that stamp.
 */
using System;

[Serializable]
///<summary>ActiveRecordのように振舞うクラス</summary>
public class ActiveRecordBase
{
    public YM DeletedYM { get; set; }

    public bool IsDeleted(){ return this.DeletedYM != null; }

    /// <summary>
    /// 削除。 実際には、削除月を設定するのみ。
    /// </summary>
    public void Destroy()
    {
        this.DeletedYM = Global.CurrentYM;
    }
}
