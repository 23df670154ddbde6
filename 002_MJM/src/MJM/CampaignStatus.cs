/*
 * Campaign states with explicit codes 0 to 3; Unknown is 0, the enum default.
 */
namespace MJM {
    public enum CampaignStatus {
        Unknown = 0,            // 不明
        CAMPAIGN_NOT_BEEN = 1,  // キャンペーン中でない
        CAMPAIGN_NOW = 2,       // キャンペーン中
        CAMPAIGN_SOON_END = 3   // キャンペーン間もなく終了
    }
}
