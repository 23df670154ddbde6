/*
 * NORMAL and UPPER categories, with NULL = -1 for none and MAX = 2 as their count.
 */
namespace MJM {
    public enum DaniType {
        NULL   = -1,
        NORMAL = 0,
        UPPER  = 1,
        MAX    = 2
    }
}
