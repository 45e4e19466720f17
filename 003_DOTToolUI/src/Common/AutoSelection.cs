/*
 * Lists two automatic selection modes, with None set to -1, below their implicit values 0 and 1.
 */
namespace DOT_Tool
{
    public enum AutoSelection
    {
        AutoProximity,
        AutoSet,
        None = -1
    }
}
