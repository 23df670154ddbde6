/*
 * Bundles one game mode's settings: whether the mode and its slow table are open, the deposit,
 * rate and fee amounts, whether card items may be used, and a config hash. ToString turns these
 * into one line of text.
 */
namespace MJM.Network.Playdata
{
    /// <summary>
    /// Because this is a struct, assigning it or reading it from a property gives a copy, so
    /// setting a property on that copy leaves the original unchanged.
    /// </summary>
    public struct GameModeSetting
    {
        public bool IsOpen
        {
            get;
            set;
        }

        public bool IsOpenSlowTable
        {
            get;
            set;
        }

        public GameMode GameMode
        {
            get;
            set;
        }

        public int Deposit
        {
            get;
            set;
        }

        public int Rate
        {
            get;
            set;
        }

        public int Fee
        {
            get;
            set;
        }

        public bool CanUseCardItem
        {
            get;
            set;
        }

        public string ConfigHash
        {
            get;
            set;
        }

        public override string ToString()
        {
            // IsOpenSlowTable is not printed, and each doubled brace prints as a single brace,
            // giving text such as "Mode : {Deposit : 100, Rate : 1, ...}".
            return string.Format("{0} : {{Deposit : {1}, Rate : {2}, Fee : {3}, IsOpen : {4}, CanUseCardItem : {5}, ConfigHash : {6}}}",
                this.GameMode, this.Deposit, this.Rate, this.Fee, this.IsOpen, this.CanUseCardItem, this.ConfigHash);
        }
    }
}
