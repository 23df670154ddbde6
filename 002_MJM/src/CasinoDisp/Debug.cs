/*
 * Class with no state or behavior beyond an empty constructor.
 */
namespace CasinoDisp
{
    public class Debug
    {
        public Debug() { }
    }
}
