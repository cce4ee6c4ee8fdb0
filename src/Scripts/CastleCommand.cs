/*
 * Abstract base command that declares the enumeration of castle command kinds.
 */
using UnityEngine;

public abstract class CastleCommand : Command
{
    public enum Commands {
        荘園発展,
        開墾,
        技術導入,
        騎士育成,
    }


    protected CastleCommand() {

    }
}
