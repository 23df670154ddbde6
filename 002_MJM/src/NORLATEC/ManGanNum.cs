/*
 * ManganNum ranks mangan through yakuman after MN_NULL at 0. GyakutenType lists one tsumo and
 * three ron sources, with MAX = 4 as their count.
 */
namespace NORLATEC {
    public enum ManganNum {
        MN_NULL,                // 未選択
        MN_MANGAN,              // 子のツモ上がりの満貫受け取り
        MN_HANEMAN,
        MN_BAIMAN,
        MN_SANBAIMAN,
        MN_YAKUMAN
    }

    public enum GyakutenType {
        TUMO,
        SHIMOCHA_RON,
        TOIMEN_RON,
        KAMICHA_RON,

        MAX
    }
}
