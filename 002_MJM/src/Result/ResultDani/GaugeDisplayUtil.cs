/*
 * Shows the gauge title that matches a gauge type: each helper looks up an exp layer and a water
 * layer by name, hides every one it finds, then shows only the layer whose type matches. A layer
 * that cannot be found is skipped, and a type matching neither leaves both hidden.
 */
namespace Result.ResultDani
{
    using AE      = DraveBex.AEFunctions;
    using FileSet = DraveBex.FileSets.RESULT.GAUGE.CompList;
    using AEU     = DraveBex;
    public static class GaugeDisplayUtil
    {
        /// <summary>
        /// Works on the GAUGE_EXP and GAUGE_WATER layers; GaugeDisplay calls it on its gauge part
        /// in Start and in Renew.
        /// </summary>
        public static void SetTitle( DraveBex.AEPlayer player, GaugeStatus.Type type )
        {
            var gagelayer = AE.FindLayer( player, "GAUGE_EXP" );
            var waterlayer = AE.FindLayer( player, "GAUGE_WATER" );
            if ( gagelayer != null )
            {
                gagelayer.videoActive = false;
                if ( type == GaugeStatus.Type.Exp )
                {
                    gagelayer.videoActive = true;
                }
            }
            if ( waterlayer != null )
            {
                waterlayer.videoActive = false;
                if ( type == GaugeStatus.Type.Water )
                {
                    waterlayer.videoActive = true;
                }
            }
        }
        /// <summary>
        /// The same hide-then-show rule applied to the EXP and GEN_WATER layers instead of the
        /// title layers.
        /// </summary>
        public static void SetHendExpName( DraveBex.AEPlayer player, GaugeStatus.Type type )
        {
            var gagelayer = AE.FindLayer( player, "EXP" );
            var waterlayer = AE.FindLayer( player, "GEN_WATER" );
            if ( gagelayer != null )
            {
                gagelayer.videoActive = false;
                if ( type == GaugeStatus.Type.Exp )
                {
                    gagelayer.videoActive = true;
                }
            }
            if ( waterlayer != null )
            {
                waterlayer.videoActive = false;
                if ( type == GaugeStatus.Type.Water )
                {
                    waterlayer.videoActive = true;
                }
            }
        }
    }
}
