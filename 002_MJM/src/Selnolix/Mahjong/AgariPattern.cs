/*
 * Holds one winning-hand result: its AGARI type, an index and a fourteen-slot pattern.
 */
namespace Selnolix.Mahjong
{    
    public class AgariPattern
    {
        public AGARI type;
        public int index;
        public int[] pattern = new int[14];
    }
}
